/*
 * Streams a level along the X axis out of pooled module instances, each given a pooled trap group,
 * and recycles them as trigger detectors report them leaving. StartGenerate or
 * StartGenerateTutorial resets to the first zone and lays modules from m_startPosX until
 * m_currentPosX reaches m_endPosXonStart. Once SetTriggers has subscribed, the create detector
 * adds one module per exit of the newest module, and the destroy detector sends modules back to
 * their pools. Zones are used in order and supply the module prefabs, while trap groups come from
 * a weighted difficulty pick or a tutorial list. Traps and eggs are loaded by Resources path and
 * pooled the same way.
 */
#define ENABLE_DISABLE_POOL_OBJECTS

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using Random = UnityEngine.Random;

public class LevelGenerator : SingletonGameObject<LevelGenerator>
{
    /// <summary>
    /// Several entries may share a difficulty; RandomizeTrapGroup picks one matching entry, then
    /// one group in it.
    /// </summary>
    [Serializable]
    private class TrapsDifficulties
    {
        [SerializeField]
        public ZoneWithDifficulty.ZoneDifficulty m_difficulty;
        [SerializeField]
        public List<TrapsGroup> m_trapGroups = new List<TrapsGroup>();
    }

    [SerializeField]
    private float m_startPosX = 0;
    [SerializeField]
    private float m_endPosXonStart = 30;

    [SerializeField]
    private List<ZoneWithDifficulty> m_zones = new List<ZoneWithDifficulty>();
    [SerializeField]
    private List<ZoneWithDifficulty> m_tutorialZones = new List<ZoneWithDifficulty>();

    [SerializeField]
    private List<TrapsGroup> m_tutorialTrapGroupModules = new List<TrapsGroup>();
    [SerializeField]
    private List<TrapsDifficulties> m_trapGroupModules = new List<TrapsDifficulties>();

    /// <summary>
    /// The Generated dictionaries map each live instance's GameObject to its prefab, so the
    /// instance can go back into that prefab's pool bucket.
    /// </summary>
    private DictionaryPool<Module, Module> m_modulesPool = new DictionaryPool<Module, Module>();
    private Dictionary<GameObject, Module> m_modulesGenerated = new Dictionary<GameObject, Module>();

    private DictionaryPool<TrapsGroup, TrapsGroup> m_trapGroupsPool = new DictionaryPool<TrapsGroup, TrapsGroup>();
    private Dictionary<GameObject, TrapsGroup> m_trapGroupsGenerated = new Dictionary<GameObject, TrapsGroup>();

    private Dictionary<string, TrapSaw> m_trapsPrefabs = new Dictionary<string, TrapSaw>();
    private DictionaryPool<TrapSaw, TrapSaw> m_trapsPool = new DictionaryPool<TrapSaw, TrapSaw>();
    private Dictionary<GameObject, TrapSaw> m_trapsGenerated = new Dictionary<GameObject, TrapSaw>();

    private Dictionary<string, Egg> m_eggsPrefabs = new Dictionary<string, Egg>();
    private DictionaryPool<Egg, Egg> m_eggsPool = new DictionaryPool<Egg, Egg>();
    private Dictionary<GameObject, Egg> m_eggsGenerated = new Dictionary<GameObject, Egg>();

    private Transform m_trapsHolder;
    private Transform m_trapGroupsHolder;
    private Transform m_eggsHolder;

    /// <summary>
    /// Index into Zones of the zone supplying prefabs; m_currentPosX is where the next module's
    /// left edge goes.
    /// </summary>
    private int m_currentZone = 0;
    private float m_currentPosX;

    /// <summary>
    /// Only this module's exit from the create detector generates the next one.
    /// </summary>
    private GameObject m_lastGeneratedGameObject = null;

    /// <summary>
    /// Module.Init applies this block to each module's line; its _Color is set whenever a zone
    /// starts.
    /// </summary>
    private MaterialPropertyBlock m_linePropertyBlock = new MaterialPropertyBlock();

    public MaterialPropertyBlock LinePropertyBlock
    {
        get
        {
            return m_linePropertyBlock;
        }
    }

    private List<ZoneWithDifficulty> Zones
    {
        get
        {
            return m_isTutorial ? m_tutorialZones : m_zones;
        }
    }

    private int m_tutorialTrapGroupIndex = -1;

    private bool m_isTutorial;

    protected override void Init()
    {
        m_trapsHolder = new GameObject("TrapsHolder").transform;
        m_trapsHolder.SetParent(transform);

        m_trapGroupsHolder = new GameObject("TrapGroupsHolder").transform;
        m_trapGroupsHolder.SetParent(transform);

        m_eggsHolder = new GameObject("EggsHolder").transform;
        m_eggsHolder.SetParent(transform);
    }

    protected override void DeInit()
    {
        // Live modules and trap groups go back into their pools before ClearPool runs the destroy
        // callbacks.
        DestroyCurrentLevel();

        m_modulesPool.ClearPool(ClearModuleInPool);
        m_trapGroupsPool.ClearPool(ClearTrapGroupInPool);
        m_trapsPool.ClearPool(ClearTrapInPool);

        base.DeInit();
    }

    public void SetTriggers(TriggerDetecter createDetecter, TriggerDetecter destroyDetecter)
    {
        createDetecter.EventTriggerExit += OnTriggerExitCreate;
        destroyDetecter.EventTriggerExit += OnTriggerExitDestroy;
    }

    public void UnSetTriggers(TriggerDetecter createDetecter, TriggerDetecter destroyDetecter)
    {
        createDetecter.EventTriggerExit -= OnTriggerExitCreate;
        destroyDetecter.EventTriggerExit -= OnTriggerExitDestroy;
    }

    public void StartGenerateTutorial()
    {
        m_isTutorial = true;
        m_tutorialTrapGroupIndex = 0;
        GenerateStartModules();
    }

    [ContextMenu("StartGenerate")]
    public void StartGenerate()
    {
        m_isTutorial = false;
        GenerateStartModules();
    }

    /// <summary>
    /// Example: start 0, end 30 and modules 10 wide give three modules, leaving m_currentPosX at
    /// 30. The loop ends only if every Width is positive.
    /// </summary>
    private void GenerateStartModules()
    {
        m_currentZone = 0;
        m_currentPosX = m_startPosX;
        Zones[m_currentZone].ResetGenerator();
        m_linePropertyBlock.SetColor("_Color", Zones[m_currentZone].LineColor);

        while (m_currentPosX < m_endPosXonStart)
        {
            GenerateNextModule();
        }
    }

    public void DestroyCurrentLevel()
    {
        // DestroyModule removes the entry, so taking the first key each pass drains the
        // dictionary. The Module is fetched from the GameObject because the stored value is the
        // prefab.
        while (m_modulesGenerated.Count > 0)
        {
            var firstElement = m_modulesGenerated.First();
            GameObject go = firstElement.Key;
            Module module = go.GetComponent<Module>();

            DestroyModule(module);
        }

        m_modulesGenerated.Clear();
        m_trapGroupsGenerated.Clear();
        m_trapsGenerated.Clear();
        m_currentZone = 0;
    }

    /// <summary>
    /// Pool clearing callback: the component is disabled, then its GameObject is destroyed. The two
    /// below do the same for trap groups and traps.
    /// </summary>
    private void ClearModuleInPool(Module prototype, Module module)
    {
        module.enabled = false;
        Destroy(module.gameObject);
    }

    private void ClearTrapGroupInPool(TrapsGroup prototype, TrapsGroup trapsGroup)
    {
        trapsGroup.enabled = false;
        Destroy(trapsGroup.gameObject);
    }

    private void ClearTrapInPool(TrapSaw prototype, TrapSaw trapSaw)
    {
        trapSaw.enabled = false;
        Destroy(trapSaw.gameObject);
    }

    private void GenerateNextModule()
    {
        // Null means the zone is used up. The index moves on, clamped to the last zone, so the
        // final zone is reset and repeated; with three zones it goes 0, 1, 2, 2.
        Module nextPrefab = Zones[m_currentZone].GetNextPrefab();
        if (nextPrefab == null)
        {
            m_currentZone++;
            m_currentZone = Mathf.Min(m_currentZone, Zones.Count - 1);
            Zones[m_currentZone].ResetGenerator();
            m_linePropertyBlock.SetColor("_Color", Zones[m_currentZone].LineColor);
            nextPrefab = Zones[m_currentZone].GetNextPrefab();
        }

        Module module = m_modulesPool.GetFromPool(nextPrefab, UnityEngine.Object.Instantiate);
        module.transform.SetParent(transform, true);

        // Placed by center: m_currentPosX 20 and Width 10 put the center at 25 and move
        // m_currentPosX to 30. Y and Z keep the instance's values.
        Vector3 position = module.transform.position;
        position.x = m_currentPosX + module.Width / 2;
        module.transform.position = position;

        m_currentPosX += module.Width;

        m_modulesGenerated.Add(module.gameObject, nextPrefab);

        TrapsGroup trapGroup = null;

        // IsCheckPoint is read from the prefab, which ZoneWithDifficulty.GetNextPrefab flags just
        // before returning it. Checkpoints use the zone's fixed group, possibly null, instead of a
        // random one.
        if (!nextPrefab.IsCheckPoint)
        {
            trapGroup = CreateTrapGroup(module, Zones[m_currentZone]);
        }
        else
        {
            trapGroup = Zones[m_currentZone].GetCheckpointTrapGroup();
            if (trapGroup != null)
            {
                TrapsGroup trapInstance = m_trapGroupsPool.GetFromPool(trapGroup, UnityEngine.Object.Instantiate);

                SetActivePoolObject(trapInstance.gameObject, true);

                m_trapGroupsGenerated.Add(trapInstance.gameObject, trapGroup);

                SetInTag(trapInstance.transform, module.transform, trapGroup.transform);

                // trapGroup now holds the instance, so Module.Init and later DestroyTrapGroup work
                // on the live object.
                trapGroup = trapInstance;
            }
        }

        // Activated only after its trap group is attached. It becomes the newest module last, so
        // the create trigger follows it.
        SetActivePoolObject(module.gameObject, true);
        module.Init(this, trapGroup);

        m_lastGeneratedGameObject = module.gameObject;
    }

    /// <summary>
    /// Takes a pooled instance of a randomly chosen prototype, records the prototype and places the
    /// instance under the module, using the prototype's transform as offset.
    /// </summary>
    private TrapsGroup CreateTrapGroup(Module forModule, ZoneWithDifficulty zoneWithDifficulty)
    {
        TrapsGroup trapGroupPrototype = RandomizeTrapGroup(zoneWithDifficulty);

        TrapsGroup trapGroup = m_trapGroupsPool.GetFromPool(trapGroupPrototype, UnityEngine.Object.Instantiate);

        SetActivePoolObject(trapGroup.gameObject, true);

        m_trapGroupsGenerated.Add(trapGroup.gameObject, trapGroupPrototype);

        SetInTag(trapGroup.transform, forModule.transform, trapGroupPrototype.transform);

        return trapGroup;
    }

    private TrapsGroup RandomizeTrapGroup(ZoneWithDifficulty zoneWithDifficulty)
    {
        // Tutorial groups cycle in list order, regardless of zone: with three groups the indices
        // go 0, 1, 2, 0.
        if (m_isTutorial)
        {
            var currentTutorialTrapGroupModule = m_tutorialTrapGroupModules[m_tutorialTrapGroupIndex];
            m_tutorialTrapGroupIndex++;
            m_tutorialTrapGroupIndex = m_tutorialTrapGroupIndex % m_tutorialTrapGroupModules.Count;

            return currentTutorialTrapGroupModule;
        }


        // Weighted difficulty pick. The default weights 1, 0.3 and 0.1 total 1.4. A draw of 1.2
        // passes Low's running sum 1 and stops at Medium's 1.3, and draws above 1.3 give Hight.
        float totalProcents = 0;

        for (int i = 0; i < zoneWithDifficulty.Difficultes.Count; i++)
        {
            ZoneWithDifficulty.Difficulty difficulty = zoneWithDifficulty.Difficultes[i];
            totalProcents += difficulty.m_procents;
        }

        var rnd = Random.Range(0f, totalProcents);

        totalProcents = 0;
        ZoneWithDifficulty.Difficulty targetDifficulty = null;
        for (int i = 0; i < zoneWithDifficulty.Difficultes.Count; i++)
        {
            ZoneWithDifficulty.Difficulty difficulty = zoneWithDifficulty.Difficultes[i];
            totalProcents += difficulty.m_procents;

            // The > 0 test keeps a draw of exactly 0 off a leading zero-weight entry.
            if (totalProcents > 0 && rnd <= totalProcents)
            {
                targetDifficulty = difficulty;
                break;
            }
        }

        // Int Random.Range excludes its upper bound, so both picks below stay within their lists
        // when the lists are not empty.
        List<TrapsDifficulties> trapsDifficulties = m_trapGroupModules.FindAll((tg) => { return tg.m_difficulty == targetDifficulty.m_difficulty; });

        TrapsDifficulties randomTrapsDifficulty = trapsDifficulties[Random.Range(0, trapsDifficulties.Count)];

        TrapsGroup trapGroupPrototype = randomTrapsDifficulty.m_trapGroups[Random.Range(0, randomTrapsDifficulty.m_trapGroups.Count)];

        return trapGroupPrototype;
    }

    /// <summary>
    /// The prototype is looked up before the instance is deactivated, parked under the holder and
    /// pooled.
    /// </summary>
    private void DestroyTrapGroup(TrapsGroup trapGroup)
    {
        TrapsGroup trapGroupPrototype = m_trapGroupsGenerated[trapGroup.gameObject];

        SetActivePoolObject(trapGroup.gameObject, false);
        trapGroup.transform.SetParent(m_trapGroupsHolder);

        m_trapGroupsPool.PushToPool(trapGroupPrototype, trapGroup);
        m_trapGroupsGenerated.Remove(trapGroup.gameObject);
    }

    /// <summary>
    /// Exits of older modules are ignored, so each exit of the newest module adds one module.
    /// </summary>
    private void OnTriggerExitCreate(Collider obj)
    {
        if (m_lastGeneratedGameObject != obj.gameObject)
        {
            return;
        }

        GenerateNextModule();
    }

    private void DestroyModule(Module module)
    {
        Module prototype = m_modulesGenerated[module.gameObject];

        // Read before module.DeInit, which clears CurTrapsGroup. The group is pooled first, then
        // the module is deinitialised, deactivated and pooled.
        TrapsGroup trapGroup = module.CurTrapsGroup;
        if (trapGroup != null)
        {
            DestroyTrapGroup(trapGroup);
        }

        module.DeInit(this);

        SetActivePoolObject(module.gameObject, false);

        m_modulesGenerated.Remove(module.gameObject);

        m_modulesPool.PushToPool(prototype, module);
    }

    private void OnTriggerExitDestroy(Collider obj)
    {
        // Generated modules are recycled; any other object leaving the destroy detector is
        // destroyed unless tagged Egg.
        if (m_modulesGenerated.ContainsKey(obj.gameObject))
        {
            Module module = obj.gameObject.GetComponent<Module>();

            DestroyModule(module);

            return;
        }

        if (obj.gameObject.tag != "Egg")
            Destroy(obj.gameObject);
    }

    /// <summary>
    /// Calls are compiled only while ENABLE_DISABLE_POOL_OBJECTS is defined, as it is at the top of
    /// this file. Without it, nothing is activated or deactivated here.
    /// </summary>
    [System.Diagnostics.Conditional("ENABLE_DISABLE_POOL_OBJECTS")]
    private void SetActivePoolObject(GameObject go, bool setIsActive)
    {
        go.SetActive(setIsActive);
    }

    /// <summary>
    /// Takes a trap made by CreateTrapInTag back to its prefab's pool and parks it, inactive, under
    /// the traps holder.
    /// </summary>
    public void DestroyTrap(TrapSaw trap)
    {
        TrapSaw prototype = m_trapsGenerated[trap.gameObject];
        m_trapsPool.PushToPool(prototype, trap);

        SetActivePoolObject(trap.gameObject, false);
        trap.transform.SetParent(m_trapsHolder);

        m_trapsGenerated.Remove(trap.gameObject);
    }

    /// <summary>
    /// Loads or reuses the prefab, takes a pooled instance, records its prefab for DestroyTrap and
    /// places it at trapTag.
    /// </summary>
    public TrapSaw CreateTrapInTag(string prefabPath, Transform trapTag)
    {
        TrapSaw prefab = GetTrapPrefab(prefabPath);

        TrapSaw trap = m_trapsPool.GetFromPool(prefab, Instantiate);

        SetActivePoolObject(trap.gameObject, true);

        m_trapsGenerated.Add(trap.gameObject, prefab);

        SetInTag(trap.transform, trapTag, prefab.transform);

        return trap;
    }

    /// <summary>
    /// Applies the prefab root's position, rotation and lossy scale as local values under the tag,
    /// so they act as an offset. For example, a prefab at (0, 1, 0) ends at local (0, 1, 0) under
    /// the tag.
    /// </summary>
    public static void SetInTag(Transform objTransform, Transform tagTransform, Transform prefabTransform)
    {
        objTransform.SetParent(tagTransform);

        objTransform.localPosition = prefabTransform.position;
        objTransform.localRotation = prefabTransform.rotation;
        objTransform.localScale = prefabTransform.lossyScale;
    }

    public static void SetInTag(Transform objTransform, Transform tagTransform)
    {
        objTransform.SetParent(tagTransform);

        objTransform.localPosition = Vector3.zero;
        objTransform.localRotation = Quaternion.identity;
        objTransform.localScale = Vector3.one;
    }

    private TrapSaw GetTrapPrefab(string prefabTrapPath)
    {
        if (!m_trapsPrefabs.ContainsKey(prefabTrapPath))
        {
            TrapSaw prefab = Resources.Load<TrapSaw>(prefabTrapPath);
            m_trapsPrefabs.Add(prefabTrapPath, prefab);
            return prefab;
        }

        return m_trapsPrefabs[prefabTrapPath];
    }

    public Egg CreateEggInTag(string eggPath, Transform eggTag)
    {
        Egg prefab = GetEggPrefab(eggPath);

        Egg egg = m_eggsPool.GetFromPool(prefab, Instantiate);

        SetActivePoolObject(egg.gameObject, true);

        m_eggsGenerated.Add(egg.gameObject, prefab);

        SetInTag(egg.transform, eggTag, prefab.transform);

        return egg;
    }

    /// <summary>
    /// The egg must come from CreateEggInTag, or the dictionary lookup throws.
    /// </summary>
    public void DestroyEgg(Egg egg)
    {
        Egg prefab = m_eggsGenerated[egg.gameObject];
        m_eggsPool.PushToPool(prefab, egg);

        SetActivePoolObject(egg.gameObject, false);
        egg.transform.SetParent(m_eggsHolder);

        m_eggsGenerated.Remove(egg.gameObject);
    }

    private Egg GetEggPrefab(string prefabEggPath)
    {
        if (!m_eggsPrefabs.ContainsKey(prefabEggPath))
        {
            Egg prefab = Resources.Load<Egg>(prefabEggPath);
            m_eggsPrefabs.Add(prefabEggPath, prefab);
            return prefab;
        }

        return m_eggsPrefabs[prefabEggPath];
    }
}
