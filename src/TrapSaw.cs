/*
 * Sends any collision picked up by the child collision detectors to MainManager as a runner death,
 * passing the other object. Handlers are added on enable and removed on disable, so re-enabling
 * the trap never adds a second handler.
 */
using UnityEngine;

public class TrapSaw : MonoBehaviour
{
    [SerializeField]
    private CollisionDetecter[] m_childCollisions = new CollisionDetecter[0];

    private void OnEnable()
    {
        for (int i = 0; i < m_childCollisions.Length; i++)
        {
            m_childCollisions[i].EventCollisionEnter += OnCollisionEnter;
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < m_childCollisions.Length; i++)
        {
            m_childCollisions[i].EventCollisionEnter -= OnCollisionEnter;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        SingletonGameObject<MainManager>.Instance.RunnerDead(collision.gameObject);
    }
}
