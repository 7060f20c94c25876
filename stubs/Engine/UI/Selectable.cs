// Stands in for Unity's UI package (com.unity.ugui, UnityEngine.UI): Selectable with its navigation,
// Button, Toggle, ToggleGroup, Slider, Scrollbar and InputField. Values and events work for real.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Where the arrow keys go from a Selectable.</summary>
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }

    }

    /// <summary>A UI element that can be selected, with navigation between elements.</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        protected enum SelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Selected = 3,
            Disabled = 4
        }

        private static readonly List<Selectable> Selectables = new List<Selectable>();
        private Navigation _navigation = new Navigation { mode = Navigation.Mode.Automatic };
        private bool _interactable = true;
        private bool _hasSelection;
        private bool _isPointerInside;
        private bool _isPointerDown;

        public static List<Selectable> allSelectables
        {
            get { return new List<Selectable>(Selectables); }
        }

        public Navigation navigation
        {
            get { return _navigation; }
            set { _navigation = value; }
        }

        public bool interactable
        {
            get { return _interactable; }
            set
            {
                _interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
            }
        }

        public Animator animator
        {
            get { return GetComponent<Animator>(); }
        }

        /// <summary>
        /// The state is only worked out when read. This stub applies no colour tint, sprite swap or
        /// animator trigger for it, unlike Unity, which transitions the visuals on each change.
        /// </summary>
        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable())
                {
                    return SelectionState.Disabled;
                }
                if (_isPointerDown)
                {
                    return SelectionState.Pressed;
                }
                if (_hasSelection)
                {
                    return SelectionState.Selected;
                }
                return _isPointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        /// <summary>False when this or a CanvasGroup above it is not interactable.</summary>
        public virtual bool IsInteractable()
        {
            if (!_interactable)
            {
                return false;
            }
            // Every CanvasGroup up to the root is checked here. Unity stops the walk at a group
            // with ignoreParentGroups set, and this loop never looks at that flag.
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Selectables.Add(this);
        }

        protected override void OnDisable()
        {
            Selectables.Remove(this);
            _isPointerDown = false;
            _isPointerInside = false;
            _hasSelection = false;
            base.OnDisable();
        }

        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting)
            {
                return;
            }
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            return Find(_navigation.selectOnLeft, Navigation.Mode.Horizontal, new Vector3(-1f, 0f, 0f));
        }

        public virtual Selectable FindSelectableOnRight()
        {
            return Find(_navigation.selectOnRight, Navigation.Mode.Horizontal, new Vector3(1f, 0f, 0f));
        }

        public virtual Selectable FindSelectableOnUp()
        {
            return Find(_navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up);
        }

        public virtual Selectable FindSelectableOnDown()
        {
            return Find(_navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down);
        }

        private Selectable Find(Selectable explicitTarget, Navigation.Mode axis, Vector3 direction)
        {
            if (_navigation.mode == Navigation.Mode.Explicit)
            {
                return explicitTarget;
            }
            return (_navigation.mode & axis) != 0 ? FindSelectable(transform.rotation * direction) : null;
        }

        /// <summary>The interactable Selectable that lies most nearly in the direction, as Unity scores it.</summary>
        private Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            // Distances are measured from this element's centre. Unity starts from the point on
            // this element's rect edge that faces the direction, so close or overlapping
            // neighbours can rank differently.
            Vector3 pos = Center(this);
            float maxScore = float.NegativeInfinity;
            Selectable best = null;
            foreach (Selectable sel in Selectables)
            {
                if (sel == this || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                Vector3 vector = Center(sel) - pos;
                float dot = dir.x * vector.x + dir.y * vector.y + dir.z * vector.z;
                if (dot <= 0f)
                {
                    continue;
                }
                float score = dot / vector.sqrMagnitude;
                if (score > maxScore)
                {
                    maxScore = score;
                    best = sel;
                }
            }
            return best;
        }

        private static Vector3 Center(Selectable s)
        {
            var rect = s.transform as RectTransform;
            return rect != null ? rect.TransformPoint(rect.rect.center) : s.transform.position;
        }

        /// <summary>
        /// Any pointer button selects the element and sets the pressed flag here. Unity's
        /// Selectable returns at once unless the button is the left one.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
            _isPointerDown = true;
        }

        /// <summary>
        /// The class does not declare IPointerUpHandler, unlike Unity's Selectable, which does.
        /// Unity also clears the pressed flag only for the left button, while this clears it for
        /// any.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            _isPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            _isPointerInside = true;
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            _isPointerInside = false;
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            _hasSelection = true;
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            _hasSelection = false;
        }
    }

    /// <summary>A button: a click or a submit invokes onClick.</summary>
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        private void Press()
        {
            if (IsActive() && IsInteractable())
            {
                _onClick.Invoke();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }
    }

    /// <summary>An on/off switch, optionally in a ToggleGroup.</summary>
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                _group?.Unregister(this);
                _group = value;
                if (IsActive())
                {
                    JoinGroup();
                }
            }
        }

        private void JoinGroup()
        {
            if (_group == null)
            {
                return;
            }
            _group.Register(this);
            if (_isOn)
            {
                _group.NotifyToggleOn(this);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            JoinGroup();
        }

        protected override void OnDisable()
        {
            _group?.Unregister(this);
            base.OnDisable();
        }

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, true); }
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (_isOn == value)
            {
                return;
            }
            _isOn = value;
            if (_group != null && IsActive())
            {
                if (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff))
                {
                    _isOn = true;
                    _group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(_isOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    /// <summary>Keeps at most one of its toggles on.</summary>
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        internal bool allowSwitchOff { get; set; }

        internal void Register(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        internal void Unregister(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        /// <summary>
        /// A toggle that is not registered in this group is accepted, and the others are still
        /// switched off. Unity throws an ArgumentException for it.
        /// </summary>
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle other in _toggles.ToArray())
            {
                if (other != toggle)
                {
                    if (sendCallback)
                    {
                        other.isOn = false;
                    }
                    else
                    {
                        other.Set(false, false);
                    }
                }
            }
        }

        internal bool AnyTogglesOn()
        {
            return _toggles.Exists(t => t.isOn);
        }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool oldAllowSwitchOff = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle toggle in _toggles.ToArray())
            {
                if (sendCallback)
                {
                    toggle.isOn = false;
                }
                else
                {
                    toggle.Set(false, false);
                }
            }
            allowSwitchOff = oldAllowSwitchOff;
        }
    }

    /// <summary>A value between minValue and maxValue.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _minValue;
        private float _maxValue = 1f;
        private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return _minValue; }
            set { _minValue = value; Set(_value, true); }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Set(_value, true); }
        }

        /// <summary>
        /// Setting this leaves the stored value alone and sends no callback. Unity's setter passes
        /// the value through Set again, so turning it on rounds 0.4 to 0 and invokes
        /// onValueChanged.
        /// </summary>
        public bool wholeNumbers { get; set; }

        public virtual float value
        {
            get { return wholeNumbers ? Mathf.Round(_value) : _value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(_minValue, _maxValue) ? 0f : Mathf.Clamp01((value - _minValue) / (_maxValue - _minValue)); }
            set { this.value = Mathf.Lerp(_minValue, _maxValue, value); }
        }

        private void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp(input, Mathf.Min(_minValue, _maxValue), Mathf.Max(_minValue, _maxValue));
            if (wholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }
            if (_value == newValue)
            {
                return;
            }
            _value = newValue;
            if (sendCallback)
            {
                onValueChanged.Invoke(newValue);
            }
        }
    }

    /// <summary>A scroll bar: a value and a handle size between 0 and 1.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Scrollbar : Selectable
    {
        private float _value;
        private float _size = 0.2f;

        public float value
        {
            get { return _value; }
            // The value is only clamped to 0..1, and this stub has no onValueChanged. Unity's
            // Scrollbar invokes that event when the value changes and also snaps it to
            // numberOfSteps.
            set { _value = Mathf.Clamp01(value); }
        }

        public float size
        {
            get { return _size; }
            set { _size = Mathf.Clamp01(value); }
        }
    }

    /// <summary>A text entry field. Its text and events work; no keyboard feeds it.</summary>
    public class InputField : Selectable, ISubmitHandler
    {
        public enum ContentType
        {
            DecimalNumber = 3
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string _text = string.Empty;
        private int _characterLimit;

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public OnValidateInput onValidateInput { get; set; }

        public Graphic placeholder { get; set; }

        public ContentType contentType { get; set; }

        public bool wasCanceled { get; private set; }

        public bool isFocused { get; private set; }

        public int characterLimit
        {
            get { return _characterLimit; }
            set
            {
                _characterLimit = Math.Max(0, value);
                text = _text;
            }
        }

        public string text
        {
            get { return _text; }
            set { SetText(value, true); }
        }

        /// <summary>
        /// Neither onValidateInput nor contentType is applied, so DecimalNumber lets letters
        /// through. Unity's InputField feeds each character of new text through the validator and
        /// drops those it rejects. Only null and characterLimit are handled here, so with a limit
        /// of 3, "abcd" is stored as "abc".
        /// </summary>
        private void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (_characterLimit > 0 && value.Length > _characterLimit)
            {
                value = value.Substring(0, _characterLimit);
            }
            if (_text == value)
            {
                return;
            }
            _text = value;
            if (sendCallback)
            {
                onValueChanged.Invoke(value);
            }
        }

        private void ActivateInputField()
        {
            isFocused = true;
            wasCanceled = false;
        }

        private void DeactivateInputField()
        {
            if (isFocused)
            {
                isFocused = false;
                onEndEdit.Invoke(_text);
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable() && !isFocused)
            {
                ActivateInputField();
            }
        }
    }
}
