/*
 * Zone definition used by LevelGenerator: it supplies module prefabs, difficulty weights for
 * random trap groups, a fixed trap group for checkpoints and the zone's line color. After
 * ResetGenerator, each zone yields a checkpoint first, then m_modulesInZone random modules, then
 * null. LevelGenerator takes that null as the signal to move to the next zone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ZoneWithDifficulty
{
    public enum ZoneDifficulty
    {
        Low,
        Medium,
        Hight
    }

    [Serializable]
    public class Difficulty
    {
        [SerializeField]
        public ZoneDifficulty m_difficulty;
        /// <summary>
        /// Relative weights rather than shares that must sum to 1; LevelGenerator draws over their
        /// total.
        /// </summary>
        [SerializeField, Range(0, 1)]
        public float m_procents = 1;

    }

    [SerializeField]
    private ZoneType m_type = ZoneType.Laboratory;
    private int m_currentGenerated = 0;
    [SerializeField]
    private int m_modulesInZone = 10;

    [SerializeField]
    private List<Module> m_checkPoints = new List<Module>(1);
    [SerializeField]
    private List<Module> m_modules = new List<Module>(1);

    [SerializeField]
    private List<Difficulty> m_difficultes = new List<Difficulty>()
    {
        new Difficulty() { m_difficulty = ZoneDifficulty.Low, m_procents = 1 },
        new Difficulty() { m_difficulty = ZoneDifficulty.Medium, m_procents = 0.3f },
        new Difficulty() { m_difficulty = ZoneDifficulty.Hight, m_procents = 0.1f }
    };

    [SerializeField]
    private TrapsGroup m_checkPointEggs;

    [SerializeField]
    private Color m_lineColor = new Color(106/255f, 136/255f, 197/255f);

    private bool m_checkPointGenerated;

    public ZoneType ZoneType
    {
        get
        {
            return m_type;
        }
    }

    public ZoneWithDifficulty(ZoneType zoneType = ZoneType.None, int modulesInZone = 1, ZoneDifficulty difficulty = ZoneDifficulty.Low)
    {
        m_type = zoneType;
        m_modulesInZone = modulesInZone;
    }

    public void ResetGenerator()
    {
        m_currentGenerated = 0;
        m_checkPointGenerated = false;
    }

    /// <summary>
    /// With m_modulesInZone 10, a full pass returns 11 prefabs. The flag is written on the shared
    /// prefab each time, so LevelGenerator can read it right after this call.
    /// </summary>
    public Module GetNextPrefab()
    {
        if (!m_checkPointGenerated)
        {
            m_checkPointGenerated = true;
            Module module = m_checkPoints[UnityEngine.Random.Range(0, m_checkPoints.Count)];
            module.IsCheckPoint = true;
            return module;
        }


        if (m_currentGenerated >= m_modulesInZone)
        {
            return null;
        }

        m_currentGenerated++;

        Module modulee = m_modules[UnityEngine.Random.Range(0, m_modules.Count)];
        modulee.IsCheckPoint = false;
        return modulee;
    }

    public List<Difficulty> Difficultes
    {
        get
        {
            return m_difficultes;
        }
    }

    /// <summary>
    /// May be null, in which case the checkpoint module gets no trap group.
    /// </summary>
    public TrapsGroup GetCheckpointTrapGroup()
    {
        return m_checkPointEggs;
    }

    public Color LineColor
    {
        get
        {
            return m_lineColor;
        }
    }
}
