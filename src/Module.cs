/*
 * Base piece of the level, with a fixed width, an optional line renderer and a list of effects
 * played at tags. LevelGenerator calls Init with itself and a trap group, which the module
 * initialises and keeps, and the shared line property block is applied to the line. DeInit stops
 * the effects and deinitialises and drops the trap group so the pooled module can be reused.
 * OnValidate measures the width in the editor.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Module : MonoBehaviour
{
    [Serializable]
    private class EffectConfig
    {
        [SerializeField]
        public string m_effectName;
        [SerializeField]
        public Transform m_effectTag;
    }

    [SerializeField]
    private float m_width;
    [SerializeField]
    private MeshRenderer m_line;

    private TrapsGroup m_curTrapsGroup;

    [SerializeField]
    private List<EffectConfig> m_effects = new List<EffectConfig>();
    private List<EffectPlayer> m_curEffects = new List<EffectPlayer>();

    public float Width
    {
        get
        {
            return m_width;
        }
    }

    /// <summary>
    /// Set on prefabs by ZoneWithDifficulty.GetNextPrefab and read by LevelGenerator to choose the
    /// trap group.
    /// </summary>
    public bool IsCheckPoint { get; set; }

    public TrapsGroup CurTrapsGroup
    {
        get
        {
            return m_curTrapsGroup;
        }
    }

    public MeshRenderer Line
    {
        get
        {
            return m_line;
        }
    }

    public virtual void Init(LevelGenerator levelGenerator, TrapsGroup traps)
    {
        m_curTrapsGroup = traps;
        if (m_curTrapsGroup != null)
        {
            m_curTrapsGroup.Init(levelGenerator);
        }

        if (m_line)
        {
            m_line.SetPropertyBlock(levelGenerator.LinePropertyBlock);
        }

        InstantiateEffects();
    }

    public virtual void DeInit(LevelGenerator levelGenerator)
    {
        StopAllEffects();

        if (m_curTrapsGroup != null)
        {
            m_curTrapsGroup.DeInit(levelGenerator);
            m_curTrapsGroup = null;
        }
    }

    private void StopAllEffects()
    {
        for (int i = 0; i < m_curEffects.Count; i++)
        {
            EffectPlayer player = m_curEffects[i];
            player.Stop();
        }

        // Cleared so a reused module starts its next Init with no stale players.
        m_curEffects.Clear();
    }

    private void InstantiateEffects()
    {
        for (int i = 0; i < m_effects.Count; i++)
        {
            EffectConfig effect = m_effects[i];

            EffectPlayer player = EffectManager.Instance.PlayEffect(effect.m_effectName, GraphicEffects.GamePlace.Game, effect.m_effectTag, 0);
            // Null players are skipped, so StopAllEffects only sees players that were returned.
            if (player != null)
            {
                m_curEffects.Add(player);
            }
        }
    }

    [ContextMenu("LogBounds")]
    protected virtual void OnValidate()
    {
        Renderer renderer = GetComponent<Renderer>();
        // Width is the renderer's world X extent: bounds from -5 to 5 give 10. The object needs a
        // Renderer, or this line throws.
        m_width = renderer.bounds.max.x - renderer.bounds.min.x;

        if (m_line == null)
        {
            // When unassigned, a child named Line is adopted and set to render without shadows or
            // probes.
            Transform lineTransform = transform.FindChild("Line");
            if (lineTransform != null)
            {
                m_line = lineTransform.GetComponent<MeshRenderer>();

                m_line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                m_line.receiveShadows = false;
                m_line.useLightProbes = false;
                m_line.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
            }
        }
    }
}
