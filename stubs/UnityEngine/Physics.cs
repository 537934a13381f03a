// Stand-in for the Unity engine's physics (UnityEngine): colliders are axis-aligned boxes, a rigidbody's
// velocity moves it each fixed step (constraints honoured, no forces, no collision response), and
// overlaps beginning or ending send OnTriggerEnter/Exit or OnCollisionEnter/Exit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionY = 4,
        FreezePositionZ = 8
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        [field: SerializeField]
        public RigidbodyConstraints constraints { get; set; }
        [field: SerializeField]
        public bool isKinematic { get; set; }
    }

    /// <summary>A Behaviour here, for its enabled switch.</summary>
    public class Collider : Behaviour
    {
        internal override void EnabledChanged()
        {
            if (!enabled)
                Physics.Forget(this);
        }

        [field: SerializeField]
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (t.GetComponent<Rigidbody>() is Rigidbody body)
                        return body;
                }
                return null;
            }
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField]
        public Vector3 center { get; set; }
        [field: SerializeField]
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                // The size ignores the transform's rotation, unlike Unity, whose bounds enclose
                // the rotated box, so a box turned 90 degrees about y keeps its x and z extents.
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)));
            }
        }
    }

    public class Collision
    {
        /// <summary>The other body's GameObject, or the other collider's when it has no rigidbody.</summary>
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        private static readonly bool[,] s_ignored = new bool[32, 32];
        private static readonly HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

        /// <summary>Whether Raycast and OverlapSphere see trigger colliders.</summary>
        public static bool queriesHitTriggers = true;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            s_ignored[layer1, layer2] = ignore;
            s_ignored[layer2, layer1] = ignore;
        }

        /// <summary>The nearest box that the ray enters; a box holding the origin, or that the ray leaves, is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray, out RaycastHit _, maxDistance, layerMask);

        private static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider collider in Queried(layerMask))
            {
                Bounds box = collider.bounds;
                float near = float.NegativeInfinity, far = maxDistance;
                for (int axis = 0; axis < 3; axis++)
                {
                    float origin = Axis(ray.origin, axis), direction = Axis(ray.direction, axis), min = Axis(box.min, axis), max = Axis(box.max, axis);
                    if (Math.Abs(direction) < 1e-6f)
                    {
                        if (origin < min || origin > max)
                            far = -1;
                        continue;
                    }
                    float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near < hitInfo.distance)
                    hitInfo.distance = near;
            }
            return !float.IsPositiveInfinity(hitInfo.distance);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Queried(layerMask).Where(collider =>
            {
                Bounds box = collider.bounds;
                float distance = 0;
                for (int axis = 0; axis < 3; axis++)
                {
                    float p = Axis(position, axis), d = Math.Max(Axis(box.min, axis) - p, Math.Max(0, p - Axis(box.max, axis)));
                    distance += d * d;
                }
                return distance <= radius * radius;
            }).ToArray();
        }

        private static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        private static IEnumerable<Collider> Queried(int layerMask) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));

        private static List<Collider> Colliders()
        {
            var colliders = new List<Collider>();
            foreach (GameObject go in Engine.s_objects)
            {
                if (!go.IsLive)
                    continue;
                foreach (Component component in go.m_components)
                {
                    if (component is Collider collider && collider.enabled)
                        colliders.Add(collider);
                }
            }
            return colliders;
        }

        /// <summary>A disabled or deactivated collider leaves its overlaps without an Exit message, as in Unity.</summary>
        internal static void Forget(Collider collider) => s_touching.RemoveWhere(pair => pair.Item1 == collider || pair.Item2 == collider);

        internal static void Reset()
        {
            Array.Clear(s_ignored, 0, s_ignored.Length);
            s_touching.Clear();
            queriesHitTriggers = true;
        }

        internal static void Simulate(float deltaTime)
        {
            foreach (GameObject go in Engine.s_objects.ToArray())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body == null || body.isKinematic || !go.IsLive)
                    continue;
                Vector3 move = body.velocity * deltaTime;
                if ((body.constraints & RigidbodyConstraints.FreezePositionY) != 0)
                    move.y = 0;
                if ((body.constraints & RigidbodyConstraints.FreezePositionZ) != 0)
                    move.z = 0;
                body.transform.position += move;
            }

            List<Collider> colliders = Colliders();
            // Only pairs with a rigidbody on at least one side touch, as in Unity.
            Bounds[] boxes = colliders.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            var touching = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (bodies[i] == null)
                    continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    // A kinematic body pairs here with static colliders and with other kinematic
                    // bodies, whereas Unity sends no collision messages for such pairs unless a
                    // trigger is involved.
                    if (j == i || bodies[j] == bodies[i] || bodies[j] != null && j < i || s_ignored[colliders[i].gameObject.layer, colliders[j].gameObject.layer] || !boxes[i].Intersects(boxes[j]))
                        continue;
                    touching.Add(colliders[i].m_id < colliders[j].m_id ? (colliders[i], colliders[j]) : (colliders[j], colliders[i]));
                }
            }

            foreach ((Collider, Collider) pair in s_touching.Except(touching).ToArray())
            {
                if (s_touching.Remove(pair))
                    Report(pair.Item1, pair.Item2, "Exit");
            }
            // Only Enter and Exit are reported, unlike Unity, which also sends OnTriggerStay or
            // OnCollisionStay each fixed step while an overlap lasts.
            foreach ((Collider, Collider) pair in touching)
            {
                if (Alive(pair.Item1) && Alive(pair.Item2) && s_touching.Add(pair))
                    Report(pair.Item1, pair.Item2, "Enter");
            }
        }

        private static bool Alive(Collider collider) => collider.enabled && !collider.m_destroyed && collider.gameObject.activeInHierarchy;

        /// <summary>Sends the message to each side's GameObject and to the GameObject of the body it belongs to.</summary>
        private static void Report(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                Rigidbody otherBody = other.attachedRigidbody;
                object arg = trigger ? other : (object)new Collision { gameObject = otherBody != null ? otherBody.gameObject : other.gameObject };
                string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
                Engine.SendToGameObject(self.gameObject, message, arg);
                Rigidbody selfBody = self.attachedRigidbody;
                if (selfBody != null && selfBody.gameObject != self.gameObject)
                    Engine.SendToGameObject(selfBody.gameObject, message, arg);
            }
        }
    }
}
