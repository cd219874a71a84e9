// Stand-in for the Unity engine (UnityEngine), written for this game: objects, game objects,
// components and behaviours, with the lifecycle the host's frame loop drives (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; }

    [Flags] public enum HideFlags { None = 0, HideAndDontSave = 61 }

    public class Object
    {
        string objName = "";
        internal bool destroyed;
        public HideFlags hideFlags;

        public virtual string name { get => objName; set => objName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Serialization.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Serialization.Clone(original, null, (position, rotation));

        /// <summary>
        /// Destruction happens at once here, unlike Unity, which delays it to the end of the
        /// current frame. A Transform passed in is only marked destroyed here, while Unity refuses
        /// to destroy a Transform and logs an error.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) go.DestroyObject();
            else if (obj is Component c && !(c is Transform)) c.gameObject.RemoveComponent(c);
            else if (obj != null) obj.destroyed = true;
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which keeps the target alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var go in EngineHost.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is T t) return t;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AttachTransform(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            EngineHost.objects.Add(this);
            foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        /// <summary>Used by Instantiate: builds an object with no components and no lifecycle calls.</summary>
        internal GameObject(string name, Transform transform, bool active)
        {
            this.name = name;
            this.active = active;
            AttachTransform(transform);
            EngineHost.objects.Add(this);
        }

        void AttachTransform(Transform t)
        {
            t.gameObject = this;
            components.Add(t);
            transform = t;
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool before = activeInHierarchy;
            active = value;
            EngineHost.HierarchyChanged(this, before);
        }

        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Serialization.Fill(c);
            AddExisting(c);
            if (c is Behaviour b && activeInHierarchy) EngineHost.Activate(b);
            return c;
        }

        internal void AddExisting(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            EngineHost.Register(c);
        }

        internal void RemoveComponent(Component c)
        {
            if (!components.Remove(c)) return;
            EngineHost.Deactivate(c, true);
            c.destroyed = true;
            EngineHost.Unregister(c);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>Searches this object and all its children, inactive ones included.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = true) =>
            transform.Walk().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        /// <summary>
        /// Inactive objects are searched here too, since GetComponentsInChildren ignores
        /// includeInactive. In Unity, both methods skip inactive objects unless includeInactive is
        /// true.
        /// </summary>
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Matches the whole name only, unlike Unity, which also reads a name containing '/' as a
        /// path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) =>
            EngineHost.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>Calls the named method on every behaviour of this object that has it.</summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                EngineHost.Invoke(b, methodName, value);
        }

        internal void DestroyObject()
        {
            if (destroyed) return;
            var all = transform.Walk().ToList();
            SetActive(false);
            foreach (var t in all)
                foreach (var b in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (b.awoken) EngineHost.Invoke(b, "OnDestroy");
            transform.SetParent(null, true);
            foreach (var t in all)
            {
                t.gameObject.destroyed = true;
                EngineHost.objects.Remove(t.gameObject);
                foreach (var c in t.gameObject.components)
                {
                    c.destroyed = true;
                    EngineHost.Unregister(c);
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get => gameObjectRef; internal set => gameObjectRef = value; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = true) => gameObject.GetComponentsInChildren<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, started, enabledCalled;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject == null || !gameObject.activeInHierarchy || !awoken) return;
                if (value) EngineHost.Activate(this);
                else EngineHost.Deactivate(this, false);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => EngineHost.coroutines.RemoveAll(c => c.root == routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.Fill(so);
            // The instance is named after its type here, unlike Unity, which leaves a new
            // instance's name empty.
            so.name = type.Name;
            return so;
        }
    }
}
