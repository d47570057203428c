// Stand-in for the Unity engine (no renderer, no sound device): the object model — Object, GameObject, components,
// behaviours, the Transform hierarchy and the coroutine yield types. The machinery behind them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal string _name = "";
        internal bool _destroyed, _destroyPending;
        internal long _seq;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string value) => _name = value ?? "";

        internal Object CloneRaw() => (Object)MemberwiseClone();
        // Instantiate of an asset (not a GameObject or component): a copy that shares no mutable state.
        internal virtual Object CloneAsset() => CloneRaw();

        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original);
        public static Object FindObjectOfType(Type type) => Engine.FindObjectOfType(type);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?._go;
            if (go is null) return;
            if (go._transform._parent is not null) { Engine.LogError("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go._ddol = true;
        }

        static bool IsNull(Object o) => o is null || o._destroyed;

        public static implicit operator bool(Object exists) => !IsNull(exists);

        // Unity's rule: a destroyed object equals null; two live references compare by identity.
        public static bool operator ==(Object x, Object y)
        {
            if (x is null || y is null) return IsNull(x) && IsNull(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other)
        {
            if (other is null) return _destroyed;
            return other is Object o && this == o;
        }

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => $"{name} ({GetType().FullName})";
    }

    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject => _go;
        public Transform transform => _go?._transform;
        public T GetComponent<T>() => _go is null ? default : _go.GetComponent<T>();

        internal override string GetName() => _go is null ? base.GetName() : _go._name;
        internal override void SetName(string value) { if (_go is null) base.SetName(value); else _go.SetName(value); }

        // Called on a fresh copy made by Instantiate, to drop run-time state that a clone doesn't inherit.
        internal virtual void OnCloned() { }
    }

    /// <summary>
    /// Unlike Unity's Behaviour, this stub has no public enabled or isActiveAndEnabled property;
    /// the enabled state lives only in the internal fields.
    /// </summary>
    public class Behaviour : Component
    {
        internal bool _awoken, _enabled, _started, _startQueued;

        internal virtual void SendAwake() { }
        internal virtual void SendOnEnable() { }
        internal virtual void SendOnDisable() { }
        internal virtual bool Ticks => false;
        internal virtual void Tick(float dt) { }
    }

    public class MonoBehaviour : Behaviour
    {
        Messages _messages;
        internal Messages Msg => _messages ??= Messages.For(GetType());

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
        public static void print(object message) => Debug.Log(message);

        internal override void SendAwake() => Engine.Call(this, Msg.Awake);
        internal override void SendOnEnable() => Engine.Call(this, Msg.OnEnable);
        internal override void SendOnDisable() => Engine.Call(this, Msg.OnDisable);
        internal override void OnCloned() => _messages = null;
    }

    // Message methods found by reflection (any visibility, no parameters), most derived first; cached per type.
    internal sealed class Messages
    {
        /// <summary>
        /// Only these seven messages are found; Unity also sends others, such as LateUpdate,
        /// FixedUpdate and OnDestroy, which this stub never looks up.
        /// </summary>
        public MethodInfo Awake, OnEnable, Start, Update, OnDisable, OnGUI, OnApplicationQuit;
        public bool NeedsStart => Start is not null || Update is not null || OnGUI is not null;

        static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();

        public static Messages For(Type type)
        {
            if (cache.TryGetValue(type, out var m)) return m;
            m = new Messages
            {
                Awake = Find(type, "Awake"), OnEnable = Find(type, "OnEnable"), Start = Find(type, "Start"),
                Update = Find(type, "Update"), OnDisable = Find(type, "OnDisable"), OnGUI = Find(type, "OnGUI"),
                OnApplicationQuit = Find(type, "OnApplicationQuit"),
            };
            cache[type] = m;
            return m;
        }

        static MethodInfo Find(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (m is not null) return m;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal bool _activeSelf = true, _aih, _ddol;
        internal Transform _transform;
        internal readonly List<Component> _components = new List<Component>();

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            _name = name ?? "";
            // Unlike Unity, where only UI objects carry a RectTransform, each GameObject here gets
            // one as its first component.
            _transform = new RectTransform { _go = this };
            _components.Add(_transform);
            if (register) { _aih = true; Engine.RegisterObject(this); }
        }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _aih;
        public Transform transform => _transform;
        public GameObject gameObject => this;
        public IReadOnlyList<Component> Components => _components;

        public void SetActive(bool value) => Engine.SetActive(this, value);

        public T GetComponent<T>()
        {
            foreach (var c in _components)
                if (c is T t && !c._destroyed) return t;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);
        public Vector3 localEulerAngles { get; set; }

        /// <summary>
        /// Unity's parent setter and one-argument SetParent keep the world position and adjust the
        /// local values; this stub keeps the local values instead.
        /// </summary>
        public Transform parent { get => _parent; set => SetParent(value); }
        // Appends as the last child. Local position, scale and rotation are kept as they are.
        public void SetParent(Transform parent) => Engine.SetParent(this, parent);
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
    }

    // Every GameObject's transform is a RectTransform, so a UI Graphic's rectTransform is simply its transform.
    public sealed class RectTransform : Transform
    {
        internal RectTransform() { }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal int _doneFrame;
        internal AsyncOperation() { }
        public bool isDone => Engine.frame >= _doneFrame;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int wait;              // 0 next frame, 1 seconds, 2 end of frame, 3 async operation
        internal int frame;             // earliest frame to resume in
        internal double until;          // WaitForSeconds: game time to resume at
        internal AsyncOperation op;
        internal Coroutine() { }
    }
}
