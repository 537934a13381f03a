// Stand-in for the Unity engine (UnityEngine): objects, GameObjects, components, transforms and the
// attributes the scripts carry. Only what the game's scripts and the example call, behaving as Unity
// does where the game depends on it. The frame loop and messages are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int s_lastId;
        internal readonly int m_id = ++s_lastId;
        internal bool m_destroyed;

        public virtual string name { get; set; }

        // As in Unity, a destroyed object compares equal to null.
        public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.m_destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => base.Equals(other);
        public override int GetHashCode() => m_id;

        public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original);

        /// <summary>Destroys a GameObject at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
                Engine.s_toDestroy.Add(go);
            else if (obj)
                obj.m_destroyed = true;
        }

        /// <summary>Keeps the object's root across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.m_keep = true;
        }

        /// <summary>The first component of type T on an active GameObject of the scenes.</summary>
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.s_objects.Where(go => !go.m_destroyed && go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        /// <summary>0: an asset (a prefab), 1: built into a scene and not woken yet, 2: live.</summary>
        internal int m_state = Engine.s_newState;
        internal bool m_keep;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { m_gameObject = this };
            m_components.Add(transform);
            if (m_state != 0)
                Engine.s_objects.Add(this);
        }

        public Transform transform { get; }
        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when the tag is not defined in the
        /// project's tags.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Woken, not destroyed and active: its scripts get messages, its colliders touch.</summary>
        internal bool IsLive => m_state == 2 && !m_destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            m_activeSelf = value;
            Engine.UpdateActive(this);
        }

        public T AddComponent<T>() where T : Component
        {
            // RequireComponent attributes on T are not read, so no required component is added,
            // unlike Unity.
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.m_gameObject = this;
            m_components.Add(component);
            Engine.UpdateActive(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in m_components)
            {
                if (component is T found && !component.m_destroyed)
                    return found;
            }
            return default(T);
        }

        /// <summary>Components in this hierarchy, of active GameObjects only unless includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            foreach (Component component in t.gameObject.m_components)
            {
                if (component is T c)
                    found.Add(c);
            }
            foreach (Transform child in t.m_children)
                Collect(child, found, includeInactive);
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                m_Enabled = value;
                EnabledChanged();
            }
        }

        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_onEnabled;

        /// <summary>Runs the routine to its first yield now; it does not start on an inactive GameObject.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);

        /// <summary>Calls the named method after time seconds of game time.</summary>
        public void Invoke(string methodName, float time) => Engine.s_invokes.Add((this, methodName, Time.time + time));

        internal override void EnabledChanged() => Refresh();

        /// <summary>Sends OnEnable or OnDisable when the script's live, active and enabled state changes.</summary>
        internal void Refresh()
        {
            bool on = m_awoken && enabled && !m_destroyed && gameObject.IsLive;
            if (on == m_onEnabled)
                return;
            m_onEnabled = on;
            Engine.Send(this, on ? "OnEnable" : "OnDisable");
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Transform : Component
    {
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Transform parent => m_parent;
        public Transform root => m_parent == null ? this : m_parent.root;
        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value.normalized; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value.normalized;
        }

        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            bool keep = root.gameObject.m_keep;

            m_parent?.m_children.Remove(this);
            m_parent = parent;
            parent?.m_children.Add(this);
            // A root stays in the scene it was in.
            gameObject.m_keep = keep;

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(worldScale.x / parentScale.x, worldScale.y / parentScale.y, worldScale.z / parentScale.z);
            }
            Engine.UpdateActive(gameObject);
        }

        /// <summary>The direct child with this name.</summary>
        public Transform FindChild(string name) => m_children.Find(child => child.gameObject.name == name);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    public enum RuntimeInitializeLoadType
    {
        BeforeSceneLoad
    }

    /// <summary>The engine calls such static methods once, when the first scene's objects exist but are not awake yet.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethod : Attribute
    {
        public RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType loadType) { }
    }
}
