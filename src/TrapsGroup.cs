/*
 * Holds the positions and resource paths for one module's traps and eggs. `Init` asks the level
 * generator to create each one at its tag and keeps what it returns. `DeInit` gives those objects
 * back to the generator and empties the lists, so `Init` can run again later. `Add` adds another
 * trap position and path.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrapsGroup : MonoBehaviour
{
    /// <summary>
    /// Traps
    /// </summary>
    [Serializable]
    private class TrapWithTag
    {
        [SerializeField]
        public Transform m_trapTag;

        [SerializeField]
        [ResourcesPath(typeof(TrapSaw))]
        public string m_trapPath = string.Empty;
    }

    /// <summary>
    /// Eggs
    /// </summary>
    [Serializable]
    private class EggWithTag
    {
        [SerializeField]
        public Transform m_eggTag;

        [SerializeField]
        [ResourcesPath(typeof(Egg))]
        public string m_eggPath = string.Empty;
    }

    /// <summary>
    /// Traps and paths for them
    /// </summary>
    [SerializeField]
    private List<TrapWithTag> m_traps = new List<TrapWithTag>();

    [SerializeField]
    private List<EggWithTag> m_eggs = new List<EggWithTag>();

    private List<TrapSaw> m_createdTraps = new List<TrapSaw>();

    private List<Egg> m_createdEggs = new List<Egg>();

    /// <summary>
    /// Level to set on
    /// </summary>
    /// <param name="levelGenerator"></param>
    public void Init(LevelGenerator levelGenerator)
    {
        for (int i = 0; i < m_traps.Count; i++)
        {
            TrapWithTag trapWithTag = m_traps[i];
            // The created trap is stored so that `DeInit` can hand the same instance back.
            TrapSaw trap = levelGenerator.CreateTrapInTag(trapWithTag.m_trapPath, trapWithTag.m_trapTag);
            m_createdTraps.Add(trap);
        }

        for (int i = 0; i < m_eggs.Count; i++)
        {
            EggWithTag eggWithTag = m_eggs[i];
            Egg egg = levelGenerator.CreateEggInTag(eggWithTag.m_eggPath, eggWithTag.m_eggTag);
            m_createdEggs.Add(egg);
        }
    }

    /// <summary>
    /// When our level:
    ///     - is not Current (but still not destroyed)
    ///     - is completed
    /// </summary>
    /// <param name="levelGenerator"></param>
    public void DeInit(LevelGenerator levelGenerator)
    {
        for (int i = 0; i < m_createdTraps.Count; i++)
        {
            TrapSaw trap = m_createdTraps[i];
            levelGenerator.DestroyTrap(trap);
        }
        // Emptied so that a later `Init` does not return old objects a second time.
        m_createdTraps.Clear();

        for (int i = 0; i < m_createdEggs.Count; i++)
        {
            Egg egg = m_createdEggs[i];
            levelGenerator.DestroyEgg(egg);
        }
        m_createdEggs.Clear();
    }

    /// <summary>
    /// From single-traps-editor
    /// </summary>
    /// <param name="trapTag"></param>
    /// <param name="trapPath"></param>
    public void Add(Transform trapTag, string trapPath)
    {
        // Only the trap list changes; nothing is created until the next `Init`.
        TrapWithTag trapWithTag = new TrapWithTag() { m_trapTag = trapTag, m_trapPath = trapPath };
        m_traps.Add(trapWithTag);
    }

    public int TrapsCount
    {
        get
        {
            // Counts configured trap entries, not created ones, so it is correct even before
            // `Init` runs.
            return m_traps.Count;
        }
    }
}
