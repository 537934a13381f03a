/*
 * Holds per-effect settings (name, static flag, game place, priority, starting count) and a
 * ScriptableObject asset that keeps a list of them. The list can be searched by predicate or
 * indexed. The settings come from the inspector or from the four-argument constructor, and the
 * properties only read them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace GraphicEffects
{
    /// <summary>
    /// Свойства эффекта
    /// </summary>
    [System.Serializable]
    public class EffectProperty
    {
        /// <summary> имя эффекта</summary>
        [SerializeField]
        private string m_effectName;
        /// <summary> статика или нет</summary>
        [SerializeField]
        private bool m_isStatic;
        /// <summary> Место игры, для которой эффект нужен</summary>
        [SerializeField]
        private GamePlace m_gamePlace;
        /// <summary> Приоритет (использовать ли обрезку или нет)</summary>
        [SerializeField]
        private PriorityType m_priority;
        /// <summary> исходный "остаток"</summary>
        [SerializeField]
        private int m_maxCount = 3;

        /// <summary>
        /// Keeps the field initializer values, so MaxCount is 3 and IsStatic is false.
        /// </summary>
        public EffectProperty() { }

        /// <summary>
        /// m_isStatic is not assigned here, so an effect built this way reports IsStatic false.
        /// maxCount defaults to 1 here, not the field's 3, and priority defaults to the enum value
        /// 0.
        /// </summary>
        public EffectProperty(string effectName, GamePlace gamePlace, int maxCount = 1, PriorityType priority = 0)
        {
            m_effectName = effectName;
            m_gamePlace = gamePlace;
            m_maxCount = maxCount;
            m_priority = priority;
        }

        public bool IsStatic
        { get { return m_isStatic; } }

        public GamePlace GamePlace
        { get { return m_gamePlace; } }

        public string EffectName
        { get { return m_effectName; } }

        public PriorityType PriorityType
        { get { return m_priority; } }

        public int MaxCount
        { get { return m_maxCount; } }
    }

    /// <summary>
    /// Список свойств эффектов игры
    /// </summary>
    [System.Serializable]
    public class EffectsProperties : ScriptableObject
    {
        [SerializeField]
        private List<EffectProperty> m_effectProperties = new List<EffectProperty>();

        public void Add(EffectProperty effectProperty)
        { m_effectProperties.Add(effectProperty); }

        /// <summary>
        /// Returns the first entry the predicate accepts, or null when none does, as List.Find does
        /// for a reference type.
        /// </summary>
        public EffectProperty Find(Predicate<EffectProperty> match)
        { return m_effectProperties.Find(match); }

        /// <summary>
        /// An index outside 0..Count-1 throws ArgumentOutOfRangeException, as List indexing does.
        /// </summary>
        public EffectProperty this[int index]
        { get { return m_effectProperties[index]; } }

        public int Count
        { get { return m_effectProperties.Count; } }
    }
}
