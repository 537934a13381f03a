using UnityEngine;
using System;

/// <summary>
/// Детектор столкновений
/// </summary>
[RequireComponent(typeof(Collider))]
public class CollisionDetecter : MonoBehaviour 
{
    /// <summary> Событие: вход в коллизию </summary>
    public Action<Collision> EventCollisionEnter;

    /// <summary> Событие: выход из коллизии</summary>
    public Action<Collision> EventCollisionExit;

    /// <summary> обработка входа в коллизию </summary>
    private void OnCollisionEnter(Collision collision)
    {
        // Unity calls this only when one of the colliding objects has a Rigidbody. Subscribe with
        // +=, since assigning with = drops other handlers.
        EventCollisionEnter.SafeInvoke(collision);
    }

    /// <summary> обработка выхода из коллизии </summary>
    private void OnCollisionExit(Collision collision)
    {
        EventCollisionExit.SafeInvoke(collision);
    }
}
