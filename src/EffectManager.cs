using System.Collections.Generic;
using UnityEngine;
using GraphicEffects;

/// <summary>
/// Plays the effects that the EffectsProperties asset lists, reusing the instances of their
/// prefabs: at most MaxCount instances of one effect, the oldest first in its list.
/// </summary>
public class EffectManager : SingletonGameObject<EffectManager>
{
    private const string PropertiesPath = "EffectsProperties";
    private const string PrefabsPath = "Effects/";

    private EffectsProperties m_properties;
    private Dictionary<string, List<EffectPlayer>> m_players = new Dictionary<string, List<EffectPlayer>>();

    protected override void Init()
    {
        base.Init();
        m_properties = Resources.Load<EffectsProperties>(PropertiesPath);
    }

    public EffectPlayer PlayEffect(string effectName, GamePlace gamePlace, Transform parent, int layer)
    {
        return PlayEffect(effectName, gamePlace, parent, Vector3.zero, Quaternion.identity, layer);
    }

    /// <summary>
    /// Position and rotation are local to the parent. Returns null for an effect unknown at this
    /// place, or when MaxCount of it play already and its priority is Low.
    /// </summary>
    public EffectPlayer PlayEffect(string effectName, GamePlace gamePlace, Transform parent = null, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion), int layer = 0)
    {
        EffectProperty property = m_properties.Find(p => p.EffectName == effectName && p.GamePlace == gamePlace);
        if (property == null)
        {
            return null;
        }

        List<EffectPlayer> players;
        if (!m_players.TryGetValue(effectName, out players))
        {
            players = new List<EffectPlayer>();
            m_players.Add(effectName, players);
        }

        EffectPlayer player = players.Find(p => !p.IsPlaying);
        if (player == null)
        {
            if (players.Count < property.MaxCount)
            {
                player = Instantiate(Resources.Load<EffectPlayer>(PrefabsPath + effectName));
            }
            else if (property.PriorityType == PriorityType.High)
            {
                player = players[0];
                player.Stop();
            }
            else
            {
                return null;
            }
        }

        players.Remove(player);
        players.Add(player);

        player.gameObject.layer = layer;
        player.Play(parent, position, rotation);
        return player;
    }

    /// <summary>
    /// Stops every effect and takes it back under the manager, which outlives scene loads.
    /// </summary>
    public void CollectAllEffects()
    {
        foreach (List<EffectPlayer> players in m_players.Values)
        {
            foreach (EffectPlayer player in players)
            {
                if (player.IsPlaying)
                {
                    player.Stop();
                }
                player.transform.SetParent(transform, false);
            }
        }
    }
}
