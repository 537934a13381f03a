/*
 * Forwards this object's physics trigger enter and exit callbacks to public delegate fields,
 * skipping the call when nothing is subscribed.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Collider))]
public class TriggerDetecter : MonoBehaviour
{
    public Action<Collider> EventTriggerEnter;
    public Action<Collider> EventTriggerExit;
    
    private void OnTriggerEnter(Collider collider)
    {
        if (EventTriggerEnter != null)
        {
            EventTriggerEnter.Invoke(collider);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (EventTriggerExit != null)
        {
            EventTriggerExit.Invoke(collider);
        }
    }
}
