// Stand-in for the Unity engine: objects, components, the transform hierarchy and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A small in-process object model: each GameObject owns a component list whose first entry is
    /// always its Transform. Creation, activation, enabling and component adds report to Host,
    /// which tracks live objects and runs coroutines. Transforms form a parent/child tree and
    /// derive world position, rotation and scale by walking up it.
    /// </summary>
    public class Object
    {
        internal bool m_destroyed;
        public string name;

        static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original, null, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Host.Clone(original, position, rotation); }
        /// <summary>
        /// Only a GameObject reaches Host.Destroy, because passing a component gives null through
        /// the as cast, whereas Unity removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) { Host.Destroy(obj as GameObject, t); }
        public static void DontDestroyOnLoad(Object obj) { ((obj as GameObject) ?? ((Component)obj).gameObject).m_keep = true; }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Host.Live().SelectMany(g => g.GetComponents<T>()).ToArray(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_active_self = true;
        internal bool m_keep;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            Host.s_objects.Add(this);
            foreach (Type t in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(t);
            }
        }

        internal Component Attach(Component c)
        {
            c.m_game_object = this;
            m_components.Add(c);
            return c;
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public bool activeSelf { get { return m_active_self; } }
        public bool activeInHierarchy { get { return m_active_self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            m_active_self = value;
            Host.Refresh(this);
        }

        public bool CompareTag(string t) { return tag == t; }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            Host.Refresh(this);
            return c;
        }

        public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }

        /// <summary>
        /// This object's components and its active descendants', as the engine gives them by default.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            return GetComponents<T>().Concat(transform.m_children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public static GameObject Find(string name) { return Host.Live().FirstOrDefault(g => g.name == name); }
        public static GameObject FindGameObjectWithTag(string tag) { return Host.Live().FirstOrDefault(g => g.tag == tag); }
    }

    public class Component : Object
    {
        internal GameObject m_game_object;

        public GameObject gameObject { get { return m_game_object; } }
        public Transform transform { get { return m_game_object.transform; } }
        public T GetComponent<T>() { return m_game_object.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_game_object.GetComponents<T>(); }
        public bool CompareTag(string t) { return m_game_object.CompareTag(t); }

        internal Component CloneBare() { return (Component)MemberwiseClone(); }
    }

    public class Transform : Component
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return m_parent; } }
        public int childCount { get { return m_children.Count; } }
        public Transform GetChild(int index) { return m_children[index]; }
        public int GetSiblingIndex() { return m_parent == null ? 0 : m_parent.m_children.IndexOf(this); }

        /// <summary>
        /// The child at a path of names such as "a/b", active or not.
        /// </summary>
        public Transform FindChild(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t?.m_children.FirstOrDefault(c => c.gameObject.name == part);
            }
            return t;
        }

        /// <summary>
        /// Keeps the world position and rotation, as the engine does by default.
        /// </summary>
        public void SetParent(Transform p)
        {
            // Only position and rotation are restored and localScale is kept, so world scale
            // changes under a scaled parent, whereas Unity also adjusts local scale to keep it.
            Vector3 pos = position;
            Quaternion rot = rotation;
            SetParentLocal(p);
            position = pos;
            rotation = rot;
        }

        internal void SetParentLocal(Transform p)
        {
            m_parent?.m_children.Remove(this);
            m_parent = p;
            p?.m_children.Add(this);
        }

        Vector3 lossyScale { get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossyScale, localPosition); }
            set
            {
                if (m_parent == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 s = m_parent.lossyScale;
                Vector3 p = Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position);
                localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
    }

    /// <summary>
    /// Adds nothing to Transform here, unlike Unity's, which carries anchors, pivot and size.
    /// </summary>
    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                m_enabled = value;
                Host.Refresh(gameObject);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_on;
        internal bool m_started;

        /// <summary>
        /// Both overloads return void, unlike Unity's, which return a Coroutine that can be passed
        /// to StopCoroutine.
        /// </summary>
        public void StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Host.Method(GetType(), methodName);
            StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
        }

        public void StartCoroutine(IEnumerator routine) { Host.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { Host.s_routines.RemoveAll(r => r.Owner == this); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public class WaitForFixedUpdate : YieldInstruction
    {
    }
}
