// Stand-in for Unity's engine: Object, GameObject, Component, Behaviour and MonoBehaviour, without rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DisallowMultipleComponent : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    public class Object
    {
        private string _name = string.Empty;
        internal bool _destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() => _name;

        internal virtual void SetName(string value)
        {
            _name = value ?? string.Empty;
        }

        public static void Destroy(Object obj)
        {
            if (obj)
            {
                World.PendingDestroy.Add(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go._keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in World.Objects.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    return go;
                }
                Component c = go.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original);

        private static Object Clone(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject asset = original as GameObject ?? (original as Component)?.gameObject;
            if (asset == null)
            {
                // Here a non-GameObject is copied with MemberwiseClone, a shallow copy that shares
                // reference fields with the original, whereas Unity builds the clone through
                // serialization.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            // Unity also clones live scene objects, but this stub throws for any GameObject that
            // has no prefab path, so only objects from Resources.Load can be instantiated.
            if (asset._prefabPath == null)
            {
                throw new NotSupportedException("Instantiate of a live GameObject is not supported by the stand-in; instantiate a prefab from Resources.Load.");
            }
            GameObject clone = Resources.BuildPrefab(asset);
            if (original is Component)
            {
                return clone.GetComponent(original.GetType());
            }
            return clone;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object obj) => !IsNull(obj);

        private static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj._destroyed;

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && _destroyed;
        }

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal readonly Transform _transform;
        internal bool _activeSelf = true;
        internal bool _live;
        internal bool _keepOnLoad;
        internal bool _destroying;
        internal string _prefabPath;
        [ThreadStatic]
        internal static GameObject _ownerGameObject;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity rejects a tag that is not defined in
        /// the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here, while Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            _transform = new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (live)
            {
                _live = true;
                World.Objects.Add(this);
                World.Components.Add(_transform);
                _transform._awakeState = Component.Awoken;
            }
        }

        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (!_live || _destroyed)
                {
                    return false;
                }
                for (Transform t = _transform; t != null; t = t._parent)
                {
                    if (!t._gameObject._activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            _activeSelf = value;
            if (_live && before != activeInHierarchy)
            {
                World.ActivationChanged(this);
            }
        }

        public bool CompareTag(string value) => tag == value;

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in World.Objects.ToArray())
            {
                if (go.activeInHierarchy && MatchesPath(go, parts, rooted))
                {
                    return go;
                }
            }
            return null;
        }

        private static bool MatchesPath(GameObject go, string[] parts, bool rooted)
        {
            Transform t = go._transform;
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                if (i > 0)
                {
                    t = t._parent;
                }
            }
            return !rooted || t._parent == null;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (!c._destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() => _components.Where(c => !c._destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in _transform.Subtree())
            {
                if (includeInactive || go.activeInHierarchy || !_live)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// This stub also searches inactive GameObjects up the chain, while Unity's
        /// GetComponentInParent without includeInactive skips components on inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                T c = t._gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type.Name + "' is not a component type that can be added.");
                return null;
            }
            if (type == typeof(Transform) || (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null))
            {
                Debug.LogWarning("Can't add component '" + type.Name + "' to " + name + " because it doesn't allow multiple instances of the same type.");
                return null;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component component;
            try
            {
                _ownerGameObject = this;
                component = (Component)Activator.CreateInstance(type, true);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                _ownerGameObject = null;
            }
            component._gameObject = this;
            _components.Add(component);
            if (_live)
            {
                World.Components.Add(component);
                World.Added(component);
            }
            return component;
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in _components.ToArray())
                {
                    if (c is MonoBehaviour && !c._destroyed)
                    {
                        received |= Messages.SendAny(c, methodName, value);
                    }
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        internal const int NotAwoken = 0;
        internal const int AwakePending = 1;
        internal const int Awoken = 2;

        internal GameObject _gameObject;
        internal int _awakeState;
        internal bool _enabledSent;
        internal bool _started;
        internal bool _destroying;

        public Component()
        {
            _gameObject = GameObject._ownerGameObject;
        }

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?._transform;

        /// <summary>
        /// There is only a getter here, while Unity's Component.tag can also be set, which changes
        /// the GameObject's tag.
        /// </summary>
        public string tag
        {
            get { return _gameObject.tag; }
        }

        internal override string GetName() => _gameObject != null ? _gameObject.name : base.GetName();

        internal override void SetName(string value)
        {
            if (_gameObject != null)
            {
                _gameObject.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        internal virtual bool IsEnabled => true;

        public bool CompareTag(string value) => _gameObject.CompareTag(value);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                World.Refresh(this);
            }
        }

        internal override bool IsEnabled => _enabled;

        public bool isActiveAndEnabled => _enabled && _gameObject.activeInHierarchy;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _waitingFor;
        internal int _waitFrame;
        internal int _version;
        internal bool _done;
        internal readonly List<Coroutine> _parents = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
            _stack.Push(routine);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            System.Reflection.MethodInfo method = Messages.FindForCoroutine(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 1 ? new[] { value } : null;
            IEnumerator routine = (IEnumerator)Messages.Invoke(method, this, args);
            return routine == null ? null : Coroutines.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (ReferenceEquals(c._routine, routine))
                {
                    Coroutines.Stop(c);
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                Coroutines.Stop(c);
            }
        }
    }
}
