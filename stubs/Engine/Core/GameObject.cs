// Stands in for the Unity engine (UnityEngine.dll): GameObject, its hierarchy, activation and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object in the scene: a name, an active flag, a Transform, components and children.
    /// </summary>
    public sealed class GameObject : Object
    {
        [EngineState] internal readonly List<Component> _components = new List<Component>();
        [EngineState] internal readonly List<GameObject> _children = new List<GameObject>();
        [EngineState] internal GameObject _parent;
        [EngineState] internal bool _activeSelf = true;
        [EngineState] internal bool _dontDestroyOnLoad;
        [EngineState] internal bool _constructing;
        private Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool rectTransform, bool constructing)
        {
            this.name = name;
            _constructing = constructing;
            _transform = rectTransform ? new RectTransform() : new Transform();
            Attach(_transform);
            EngineLoop.AddRoot(this);
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        /// <summary>
        /// Any string is kept as a tag in this stub, unlike Unity, whose tag setter throws for a
        /// tag not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return !_destroyed && _activeSelf && (_parent == null || _parent.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (_constructing)
            {
                return;
            }
            if (!wasActive && activeInHierarchy)
            {
                ActivateTree(this);
            }
            else if (wasActive && !activeInHierarchy)
            {
                DeactivateTree(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (!(_transform is RectTransform))
                {
                    var rect = new RectTransform();
                    rect._gameObject = this;
                    rect.CopyFrom(_transform);
                    int index = _components.IndexOf(_transform);
                    _transform._destroyed = true;
                    _transform = rect;
                    _components[index] = rect;
                    return rect;
                }
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return null;
            }
            // Only the first type named by each RequireComponent is added in this stub, unlike
            // Unity, where the attribute can name up to three types and each one that is missing
            // is added.
            foreach (RequireComponent require in (RequireComponent[])Attribute.GetCustomAttributes(componentType, typeof(RequireComponent), true))
            {
                if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (!_constructing && activeInHierarchy && component is MonoBehaviour behaviour)
            {
                behaviour.Activate();
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                EngineLoop.Register(behaviour);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T found && !c._destroyed)
                {
                    return found;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            CollectOwn(list);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive, true);
            return list.Count > 0 ? list[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive, false);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (GameObject go = this; go != null; go = go._parent)
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    T found = go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        private void CollectOwn<T>(List<T> list)
        {
            foreach (Component c in _components)
            {
                if (c is T found && !c._destroyed)
                {
                    list.Add(found);
                }
            }
        }

        private static bool Collect<T>(GameObject go, List<T> list, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return false;
            }
            go.CollectOwn(list);
            if (firstOnly && list.Count > 0)
            {
                return true;
            }
            foreach (GameObject child in go._children.ToArray())
            {
                if (Collect(child, list, includeInactive, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Runs Awake and OnEnable on the scripts of an object that has just become active, and below it.</summary>
        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour behaviour && !c._destroyed && go.activeInHierarchy)
                {
                    behaviour.Activate();
                }
            }
            foreach (GameObject child in go._children.ToArray())
            {
                ActivateTree(child);
            }
        }

        /// <summary>Runs OnDisable on the scripts of an object that has just become inactive, and below it.</summary>
        internal static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour behaviour)
                {
                    behaviour.Deactivate(true);
                }
            }
            foreach (GameObject child in go._children.ToArray())
            {
                if (child._activeSelf)
                {
                    DeactivateTree(child);
                }
            }
        }
    }
}
