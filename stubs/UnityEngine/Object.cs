// Stand-in for Unity's UnityEngine.Object, GameObject, Component, Behaviour and MonoBehaviour:
// plain objects in a live-object registry, with Unity's messages sent by reflection. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();
        internal bool _destroyed;
        private string _name;

        public virtual string name { get { return _name; } set { _name = value; } }

        public Object() { }

        internal virtual bool IsAsset { get { return false; } }

        /// <summary>
        /// Only the short type name is printed, whereas Unity prints the full type name, such as
        /// UnityEngine.GameObject.
        /// </summary>
        public override string ToString() { return (name ?? "") + " (" + GetType().Name + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a._destroyed;
            bool bNull = ReferenceEquals(b, null) || b._destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o == null); }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && this == null); }
        public override int GetHashCode() { return base.GetHashCode(); }

        //---------------------------------------
        // Registry

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in live.ToArray())
                if (type.IsInstanceOfType(o) && o.IsFindable) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            return live.Where(o => type.IsInstanceOfType(o) && o.IsFindable).ToArray();
        }

        internal virtual bool IsFindable { get { return !_destroyed; } }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj._destroyed) return;
            if (t > 0f) { Host.Schedule(t, () => Destroy(obj)); return; }
            // A zero delay destroys the object at once, while Unity's Destroy always waits until
            // after the current frame's update loop.
            obj.DestroyNow();
        }

        internal virtual void DestroyNow()
        {
            _destroyed = true;
            live.Remove(this);
        }

        //---------------------------------------
        // Instantiate

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays); }
        public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false); }
    }

    //---------------------------------------
    // GameObject

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _asset;
        private Transform _transform;

        /// <summary>
        /// Any string can be assigned as tag, unlike Unity, which throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept as layer, while Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var c in components) AddComponent(c);
        }
        internal GameObject(string name, bool asset) : this(name, asset, false) { }
        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            _asset = asset || Cloner.creatingAsset;
            if (!_asset) live.Add(this);
            _transform = rect ? new RectTransform() : new Transform();
            AttachComponent(_transform, false);
        }

        internal override bool IsAsset { get { return _asset; } }
        internal override bool IsFindable { get { return !_destroyed && !_asset && activeInHierarchy; } }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return _transform; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy
        {
            get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool isActive = activeInHierarchy;
            if (wasActive != isActive) Messages.HierarchyActivationChanged(this, isActive);
        }

        internal void ReplaceTransform(Transform t)
        {
            components.Remove(_transform);
            _transform = t;
            components.Insert(0, t);
            t._gameObject = this;
        }

        internal void AttachComponent(Component c, bool sendMessages)
        {
            c._gameObject = this;
            components.Add(c);
            if (!_asset) live.Add(c);
            if (sendMessages && !_asset && activeInHierarchy) Messages.Awaken(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(_transform is RectTransform))
            {
                var rt = new RectTransform();
                rt.CopyFrom(_transform);
                ReplaceTransform(rt);
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            if (!Cloner.creatingAsset) Cloner.CreateSerializedClasses(c);
            AttachComponent(c, true);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return _transform.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _transform.GetComponentsInChildren<T>(includeInactive); }

        /// <summary>
        /// Components with no method of that name are skipped silently, while Unity's SendMessage
        /// requires a receiver by default and logs an error when no component has the method.
        /// </summary>
        public void SendMessage(string methodName) { foreach (var c in components.ToArray()) Messages.Send(c, methodName); }

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            foreach (Transform child in _transform.Children.ToArray()) child.gameObject.DestroyNow();
            bool wasActive = activeInHierarchy;
            foreach (var c in components.ToArray()) c.DestroyComponent(wasActive);
            if (_transform.parent != null) _transform.parent.RemoveChild(_transform);
            base.DestroyNow();
        }
    }

    //---------------------------------------
    // Component

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject == null ? null : _gameObject.transform; } }
        public override string name { get { return _gameObject == null ? base.name : _gameObject.name; } set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }

        internal override bool IsAsset { get { return _gameObject != null && _gameObject.IsAsset; } }
        internal override bool IsFindable { get { return !_destroyed && _gameObject != null && _gameObject.IsFindable; } }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
        public void SendMessage(string methodName) { _gameObject.SendMessage(methodName); }

        internal void DestroyComponent(bool wasActive)
        {
            if (_destroyed) return;
            if (this is Behaviour b) b.OnDestroyBehaviour(wasActive);
            _destroyed = true;
            live.Remove(this);
        }

        internal override void DestroyNow()
        {
            // Destroying a Transform destroys its whole GameObject here, while Unity refuses, logs
            // an error and leaves the object in place.
            if (this is Transform) { _gameObject.DestroyNow(); return; }
            if (_destroyed) return;
            DestroyComponent(_gameObject.activeInHierarchy);
            _gameObject.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        internal bool _awoken;
        internal bool _started;
        internal bool _onEnableSent;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (_gameObject == null || IsAsset || !_gameObject.activeInHierarchy || !_awoken) return;
                if (value) Messages.Enable(this); else Messages.Disable(this);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy && !_destroyed; } }

        internal void OnDestroyBehaviour(bool wasActive)
        {
            if (_onEnableSent) Messages.Disable(this);
            if (_awoken) Messages.Send(this, "OnDestroy");
            if (this is MonoBehaviour mb) Host.StopCoroutinesOf(mb);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (gameObject == null || !gameObject.activeInHierarchy)
                throw new InvalidOperationException("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return Host.StartCoroutine(this, routine);
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Messages.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, new object[0]));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Host.StopCoroutine(routine); }
        public void StopAllCoroutines() { Host.StopCoroutinesOf(this); }
    }

    //---------------------------------------
    // Messages

    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue((type, name), out var cached)) return cached;
                MethodInfo found = null;
                for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                             .Where(m => m.Name == name && !m.IsGenericMethodDefinition)
                             .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                }
                _cache[(type, name)] = found;
                return found;
            }
        }

        internal static object Send(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            object[] call = ps.Length == 0 ? new object[0] : (args.Length >= ps.Length ? args.Take(ps.Length).ToArray() : ps.Select((p, i) => i < args.Length ? args[i] : p.DefaultValue).ToArray());
            object result;
            try { result = m.Invoke(c, call); }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator routine && c is MonoBehaviour mb && !mb._destroyed) Host.StartCoroutine(mb, routine);
            return result;
        }

        private static readonly Dictionary<Type, int> _executionOrders = new Dictionary<Type, int>();

        internal static int ExecutionOrder(Type t)
        {
            if (_executionOrders.TryGetValue(t, out var order)) return order;
            var attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(t, typeof(DefaultExecutionOrder), true);
            return _executionOrders[t] = attr == null ? 0 : attr.order;
        }

        internal static void Awaken(Component c)
        {
            if (!(c is Behaviour b) || c.IsAsset) return;
            if (Host.Defer(b)) return;
            if (!b._awoken)
            {
                b._awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b._destroyed && b.gameObject.activeInHierarchy && !b._onEnableSent) Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            b._onEnableSent = true;
            Send(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            b._onEnableSent = false;
            Send(b, "OnDisable");
            if (b is MonoBehaviour mb) Host.StopCoroutinesOf(mb);
        }

        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            if (go.IsAsset) return;
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                {
                    if (!(c is Behaviour b) || c._destroyed) continue;
                    if (active) Awaken(b);
                    else if (b._onEnableSent) Disable(b);
                }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.Children.ToArray())
                if (child.gameObject.activeSelf) Collect(child.gameObject, all);
        }
    }
}
