// Stands in for the Unity engine (UnityEngine.dll): Component, Behaviour, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject.</summary>
    public class Component : Object
    {
        [EngineState] internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject?.transform; }
        }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        internal override string GetName()
        {
            return _gameObject != null ? _gameObject.name : base.GetName();
        }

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

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return _gameObject.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return _gameObject.GetComponentInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return _gameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return _gameObject.GetComponentInParent<T>(false);
        }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        [EngineState] internal bool _enabled = true;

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
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; }
        }

        internal virtual void OnEnabledChanged()
        {
        }
    }

    /// <summary>Position, rotation, scale and place in the hierarchy of a GameObject.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            _localRotation = other._localRotation;
            _localScale = other._localScale;
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        internal virtual Vector3 GetLocalPosition()
        {
            return _localPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            _localPosition = value;
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.eulerAngles; }
            set { _localRotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parent != null ? parent.lossyScale : Vector3.one;
                return Vector3.Scale(p, _localScale);
            }
        }

        public Quaternion rotation
        {
            get { return parent != null ? parent.rotation * _localRotation : _localRotation; }
            set { _localRotation = parent != null ? Quaternion.Inverse(parent.rotation) * value : value; }
        }

        public Vector3 position
        {
            get { return parent != null ? parent.TransformPoint(localPosition) : localPosition; }
            set { localPosition = parent != null ? parent.InverseTransformPoint(value) : value; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        /// <summary>
        /// This stub makes InverseTransformPoint internal, so scripts cannot call it, while Unity's
        /// Transform.InverseTransformPoint is public.
        /// </summary>
        internal Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(s.x != 0f ? local.x / s.x : 0f, s.y != 0f ? local.y / s.y : 0f, s.z != 0f ? local.z / s.z : 0f);
        }

        public void Translate(Vector3 translation)
        {
            position += rotation * translation;
        }

        public void Rotate(Vector3 eulers)
        {
            _localRotation = _localRotation * Quaternion.Euler(eulers);
        }

        public Transform parent
        {
            get { return _gameObject._parent?.transform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                GameObject go = _gameObject;
                while (go._parent != null)
                {
                    go = go._parent;
                }
                return go.transform;
            }
        }

        public int childCount
        {
            get { return _gameObject._children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _gameObject._children.Count)
            {
                throw new UnityException("Transform child out of bounds");
            }
            return _gameObject._children[index].transform;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            GameObject go = _gameObject;
            GameObject newParent = p?._gameObject;
            if (go._parent == newParent)
            {
                return;
            }
            for (GameObject a = newParent; a != null; a = a._parent)
            {
                if (a == go)
                {
                    return;
                }
            }
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = go.activeInHierarchy;
            SiblingList().Remove(go);
            go._parent = newParent;
            SiblingList().Add(go);
            if (worldPositionStays)
            {
                rotation = worldRotation;
                Vector3 parentScale = p != null ? p.lossyScale : Vector3.one;
                _localScale = new Vector3(
                    parentScale.x != 0f ? worldScale.x / parentScale.x : 0f,
                    parentScale.y != 0f ? worldScale.y / parentScale.y : 0f,
                    parentScale.z != 0f ? worldScale.z / parentScale.z : 0f);
                position = world;
            }
            if (go._constructing)
            {
                return;
            }
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive)
            {
                GameObject.ActivateTree(go);
            }
            else if (wasActive && !isActive)
            {
                GameObject.DeactivateTree(go);
            }
        }

        private List<GameObject> SiblingList()
        {
            return _gameObject._parent != null ? _gameObject._parent._children : EngineLoop.RootList;
        }

        public int GetSiblingIndex()
        {
            return SiblingList().IndexOf(_gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            List<GameObject> list = SiblingList();
            list.Remove(_gameObject);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), _gameObject);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (GameObject child in current._gameObject._children)
                {
                    if (child.name == part)
                    {
                        next = child.transform;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (GameObject child in _gameObject._children.ToArray())
            {
                yield return child.transform;
            }
        }
    }

    /// <summary>The Transform of a UI element: anchors, pivot and size.</summary>
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        internal Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 _sizeDelta = new Vector2(100f, 100f);
        internal Vector2 _pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 _anchoredPosition;

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { SetSizing(ref _anchorMin, value); }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { SetSizing(ref _anchorMax, value); }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { SetSizing(ref _sizeDelta, value); }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return _anchoredPosition; }
            set { _anchoredPosition = value; }
        }

        /// <summary>The local position follows the anchors: anchoredPosition is what is kept.</summary>
        internal override Vector3 GetLocalPosition()
        {
            Vector2 p = _anchoredPosition + AnchorReference();
            return new Vector3(p.x, p.y, _localPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            _anchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
            _localPosition.z = value.z;
        }

        /// <summary>Sets an anchor or the size; when the rect's size changes, the scripts hear of it.</summary>
        private void SetSizing(ref Vector2 field, Vector2 value)
        {
            if (field.x == value.x && field.y == value.y)
            {
                return;
            }
            Vector2 before = rect.size;
            field = value;
            if (rect.size != before)
            {
                NotifyDimensionsChanged(this);
            }
        }

        /// <summary>
        /// Sends OnRectTransformDimensionsChange to the active scripts of the object, and of the children
        /// whose stretched anchors make their size follow it.
        /// </summary>
        private static void NotifyDimensionsChanged(RectTransform rectTransform)
        {
            GameObject go = rectTransform._gameObject;
            if (go == null || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go._components.ToArray())
            {
                if (c is MonoBehaviour behaviour && behaviour.isActiveAndEnabled)
                {
                    EngineLoop.SendMessage(behaviour, "OnRectTransformDimensionsChange");
                }
            }
            foreach (GameObject child in go._children.ToArray())
            {
                if (child.transform is RectTransform r && (r._anchorMin.x != r._anchorMax.x || r._anchorMin.y != r._anchorMax.y))
                {
                    NotifyDimensionsChanged(r);
                }
            }
        }

        /// <summary>Where the anchors put the pivot in the parent's space, before anchoredPosition.</summary>
        private Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p))
            {
                return Vector2.zero;
            }
            Rect r = p.rect;
            Vector2 anchor = new Vector2(
                Mathf.Lerp(_anchorMin.x, _anchorMax.x, _pivot.x),
                Mathf.Lerp(_anchorMin.y, _anchorMax.y, _pivot.y));
            return new Vector2(r.x + r.width * anchor.x, r.y + r.height * anchor.y);
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 p = anchoredPosition;
                return new Vector3(p.x, p.y, _localPosition.z);
            }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                _localPosition.z = value.z;
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta = _sizeDelta - offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta = _sizeDelta + offset;
                anchoredPosition += Vector2.Scale(offset, _pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = _sizeDelta;
                if (parent is RectTransform p)
                {
                    Vector2 parentSize = p.rect.size;
                    size += Vector2.Scale(parentSize, _anchorMax - _anchorMin);
                }
                else if (GetComponent<Canvas>() is Canvas canvas && canvas.renderMode != RenderMode.WorldSpace)
                {
                    // A root canvas drawn on the screen covers the screen.
                    size = new Vector2(Screen.width, Screen.height) / canvas.scaleFactor;
                }
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = _sizeDelta;
            float parentSize = parent is RectTransform p ? p.rect.size[i] : 0f;
            delta[i] = size - parentSize * (_anchorMax[i] - _anchorMin[i]);
            sizeDelta = delta;
        }

        /// <summary>
        /// A null array, or one with fewer than four slots, throws here (and so in GetWorldCorners,
        /// which starts with this call); Unity's GetLocalCorners and GetWorldCorners log an error
        /// and return instead.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
            {
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
            }
        }
    }
}
