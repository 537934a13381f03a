using System;
using UnityEngine;

public static class EffectPlayerUtil
{
    /// <summary>
    /// An effect by name and the transform it plays at.
    /// </summary>
    [Serializable]
    public class EffectConfig
    {
        public string m_effectName;
        public Transform m_parent;

        public EffectConfig(string effectName)
        {
            m_effectName = effectName;
        }
    }
}
