/*
 * Serializable zone picker that returns a random module prefab from its list up to m_modulesInZone
 * times, then null until ResetGenerator starts it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Zone
{
    [SerializeField]
    private ZoneType m_type;
    private int m_currentGenerated = 0;

    [SerializeField]
    private int m_modulesInZone = 1;

    [SerializeField]
    private List<Module> m_modules = new List<Module>();

    public ZoneType ZoneType
    {
        get
        {
            return m_type;
        }
    }

    public Zone(ZoneType zoneType = ZoneType.Laboratory, int modulesInZone = 1)
    {
        m_type = zoneType;
        m_modulesInZone = modulesInZone;
    }

    public void ResetGenerator()
    {
        m_currentGenerated = 0;
    }

    public Module GetNextPrefab()
    {
        if (m_currentGenerated >= m_modulesInZone)
        {
            return null;
        }

        m_currentGenerated++;

        // Picks with repetition: with modulesInZone 3 and two modules, the same prefab may come
        // back all three times.
        Module module = m_modules[UnityEngine.Random.Range(0, m_modules.Count)];

        return module;
    }
}
