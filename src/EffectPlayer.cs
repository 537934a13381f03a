/*
 * Abstract base for effect components: Play parents the object without keeping its world pose,
 * places it in local space, then activates it; Stop deactivates it, detaches it and clears the
 * flag.
 */
using System;
using UnityEngine;
using GraphicEffects;

/// <summary>
/// Базовый класс эффектов
/// </summary>
[Serializable]
public abstract class EffectPlayer : MonoBehaviour 
{
    public virtual void Play(Transform parent, Vector3 pos, Quaternion rot)
    {
        IsPlaying = true;

        transform.SetParent(parent, false);
        transform.localPosition = pos;
        transform.localRotation = rot;

        gameObject.SetActive(true);
    }

    public virtual void Stop()
    {
        gameObject.SetActive(false);

        transform.SetParent(null, false);

        IsPlaying = false;
    }

    public virtual bool IsPlaying
    {
        protected set;
        get;
    }
}
