// Stand-in for the Unity engine's object model (part of the engine stand-in, not the engine):
// objects, components, transforms, the MonoBehaviour lifecycle and the host's frame step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model for a host that drives frames itself. A GameObject keeps its
    /// Transform as its first component, and == treats destroyed objects as null. Constructing or
    /// instantiating an object registers it and its children with Engine and calls Awake; Destroy
    /// only queues the object. Each Engine.Step advances Time, calls Start, the 0.02 s fixed steps,
    /// Update, due Invokes and LateUpdate by reflection, then destroys the queued objects.
    /// Engine.Reset destroys every root and sets the clock back to zero.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class Object
    {
        internal bool m_Destroyed;
        public virtual string name { get; set; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Returns only the name, while Unity's ToString adds the type in parentheses.
        /// </summary>
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>A fresh copy of the whole hierarchy, serialized fields copied and references inside it remapped.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject or Component can be copied here, and any other Object fails this
            // cast, while Unity also instantiates other assets such as ScriptableObjects.
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(source, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            Engine.MakeLive(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform, false);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.m_Components.Skip(1))
            {
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (var child in source.transform.m_Children)
            {
                CloneTree(child.gameObject, map).transform.AttachTo(copy.transform);
            }
            return copy;
        }

        static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            foreach (var field in Engine.Fields(source.GetType()))
            {
                var type = field.FieldType;
                // Only value types, strings and Object references are copied. Arrays, lists and
                // [Serializable] classes keep their constructor defaults in the copy, whereas
                // Unity copies those too.
                if (!(field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    || !(type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type)))
                {
                    continue;
                }
                var value = field.GetValue(source);
                field.SetValue(copy, value is Object o && map.TryGetValue(o, out var mapped) ? mapped : value);
            }
        }

        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                Engine.s_Doomed.Add(obj);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_Live;
        public int layer;
        /// <summary>
        /// Any string is accepted as a tag, while Unity throws when given a tag that is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), true)
        {
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        internal GameObject(string name, bool rect, bool live)
        {
            this.name = name;
            transform = (Transform)Attach(rect ? new RectTransform() : new Transform());
            if (live)
            {
                Engine.MakeLive(this);
            }
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            m_Components.Add(component);
            return component;
        }

        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Switches the object on or off, calling OnDisable or (after a first Awake) OnEnable on the behaviours it affects.</summary>
        public void SetActive(bool value)
        {
            if (value == m_ActiveSelf)
            {
                return;
            }
            var wasActive = m_Live ? GetComponentsInChildren<Behaviour>() : new Behaviour[0];
            m_ActiveSelf = value;
            Engine.Awaken(this);
            // OnEnable or OnDisable reaches every behaviour found, including those whose enabled
            // is false, while Unity calls them only on enabled behaviours.
            foreach (var behaviour in value && m_Live ? GetComponentsInChildren<Behaviour>() : wasActive)
            {
                Engine.Call(behaviour, value ? "OnEnable" : "OnDisable");
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = Attach((Component)Activator.CreateInstance(type, true));
            // Only Awake runs here and in MakeLive. Unity follows Awake with OnEnable for an
            // active, enabled behaviour, which this stub calls only from SetActive.
            Engine.Awaken(this);
            return component;
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return new T[0];
            }
            return m_Components.OfType<T>()
                .Concat(transform.m_Children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }

        /// <summary>
        /// Parents are searched whatever their active state, while Unity's GetComponentInParent by
        /// default returns only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Awoken, m_Started;
        /// <summary>
        /// This is a plain field, so switching it calls neither OnEnable nor OnDisable, unlike
        /// Unity's property.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.s_Invokes.Add((this, methodName, Time.time + time));
        public bool IsInvoking(string methodName) => Engine.s_Invokes.Exists(c => c.Target == this && c.Method == methodName);
        public void CancelInvoke(string methodName) => Engine.s_Invokes.RemoveAll(c => c.Target == this && c.Method == methodName);
    }

    public class Transform : Component
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        [SerializeField] Vector3 m_LocalPosition;
        [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] Vector3 m_LocalScale = Vector3.one;

        public Transform parent { get => m_Parent; set => SetParent(value); }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 position = this.position, scale = lossyScale;
            Quaternion rotation = this.rotation;
            AttachTo(parent);
            if (worldPositionStays)
            {
                this.rotation = rotation;
                this.position = position;
                var parentScale = parent == null ? Vector3.one : parent.lossyScale;
                m_LocalScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
        }

        internal void AttachTo(Transform parent)
        {
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
        public Vector3 eulerAngles => rotation.eulerAngles;

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 lossyScale
        {
            get
            {
                var s = m_Parent == null ? Vector3.one : m_Parent.lossyScale;
                return new Vector3(s.x * m_LocalScale.x, s.y * m_LocalScale.y, s.z * m_LocalScale.z);
            }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

        /// <summary>A child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t?.m_Children.FirstOrDefault(c => c.name == part);
            }
            return t;
        }
    }

    /// <summary>A UI transform with its pivot in the centre; the anchored position is the local position.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    /// <summary>The host's side of the engine: the frame step that the player and the tests call.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour Target, string Method, float Time)> s_Invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> s_Doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static float s_FixedTime;

        public static IEnumerable<GameObject> Roots => s_Objects.Where(o => o.transform.parent == null);

        internal static void MakeLive(GameObject obj)
        {
            foreach (var t in obj.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.m_Live = true;
                s_Objects.Add(t.gameObject);
            }
            Awaken(obj);
        }

        /// <summary>Calls Awake on the behaviours of an active live object and its children that have not had it.</summary>
        internal static void Awaken(GameObject obj)
        {
            if (!obj.m_Live)
            {
                return;
            }
            foreach (var behaviour in obj.GetComponentsInChildren<Behaviour>())
            {
                if (!behaviour.m_Awoken)
                {
                    behaviour.m_Awoken = true;
                    Call(behaviour, "Awake");
                }
            }
        }

        /// <summary>Runs one frame: Start, the due FixedUpdates (0.02 s steps), Update, due Invokes, LateUpdate, then end-of-frame destruction.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            ForEachActive(b => !b.m_Started, b => { b.m_Started = true; Call(b, "Start"); });
            while (s_FixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                s_FixedTime += Time.fixedDeltaTime;
                ForEachActive(b => b.m_Started, b => Call(b, "FixedUpdate"));
            }
            ForEachActive(b => b.m_Started, b => Call(b, "Update"));
            s_Invokes.RemoveAll(c => c.Target == null);
            while (s_Invokes.Count > 0)
            {
                var next = s_Invokes.OrderBy(c => c.Time).First();
                if (next.Time > Time.time)
                {
                    break;
                }
                s_Invokes.Remove(next);
                if (next.Target != null)
                {
                    Call(next.Target, next.Method);
                }
            }
            ForEachActive(b => b.m_Started, b => Call(b, "LateUpdate"));
            FlushDestroyed();
            Input.EndFrame();
        }

        /// <summary>Destroys every object at once and sets the clock back, so a test starts from an empty scene.</summary>
        public static void Reset()
        {
            s_Doomed.AddRange(Roots);
            FlushDestroyed();
            s_Invokes.Clear();
            Time.time = s_FixedTime = 0;
            Input.Reset();
        }

        static void ForEachActive(Func<Behaviour, bool> filter, Action<Behaviour> action)
        {
            foreach (var obj in s_Objects.ToArray())
            {
                foreach (var behaviour in obj.m_Components.OfType<Behaviour>().ToArray())
                {
                    if (!behaviour.m_Destroyed && behaviour.isActiveAndEnabled && filter(behaviour))
                    {
                        action(behaviour);
                    }
                }
            }
        }

        static void FlushDestroyed()
        {
            while (s_Doomed.Count > 0)
            {
                var obj = s_Doomed[0];
                s_Doomed.RemoveAt(0);
                if (obj != null)
                {
                    Kill(obj);
                }
            }
        }

        static void Kill(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.m_Children.ToArray())
                {
                    Kill(child.gameObject);
                }
                foreach (var component in go.m_Components.ToArray())
                {
                    Kill(component);
                }
                go.transform.AttachTo(null);
                s_Objects.Remove(go);
            }
            else if (obj is Component component)
            {
                if (component is Behaviour behaviour && behaviour.m_Awoken)
                {
                    // Only OnDestroy is called, while Unity first calls OnDisable on a behaviour
                    // that is active and enabled.
                    Call(behaviour, "OnDestroy");
                }
                // A Transform is removed like any other component, while Unity refuses to destroy
                // a Transform by itself.
                component.gameObject.m_Components.Remove(component);
            }
            obj.m_Destroyed = true;
        }

        /// <summary>Calls a parameterless method by name, found on the most derived type first, private ones included.</summary>
        internal static void Call(object target, string method)
        {
            var type = target.GetType();
            if (!s_Methods.TryGetValue((type, method), out var info))
            {
                for (var t = type; t != null && info == null; t = t.BaseType)
                {
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                s_Methods[(type, method)] = info;
            }
            try
            {
                info?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return field;
                }
            }
        }

        /// <summary>Sets a field (private [SerializeField] ones included) or property by name, as the editor wires a scene.</summary>
        public static void SetField(object target, string name, object value)
        {
            var field = Fields(target.GetType()).FirstOrDefault(f => f.Name == name);
            if (field != null)
            {
                field.SetValue(target, value);
            }
            else
            {
                target.GetType().GetProperty(name).SetValue(target, value);
            }
        }
    }
}
