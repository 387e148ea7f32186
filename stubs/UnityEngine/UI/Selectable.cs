// Stand-in for Unity's UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, InputField),
// written from the scripts' calls. A host presses a control as a pointer would: OnPointerClick,
// OnPointerDown/OnDrag (Slider), or sets isOn/value/text. Select makes it the EventSystem's selection.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Controls are driven only through their pointer handlers and setters; no colour transitions
    /// or keyboard navigation are modelled.
    /// </summary>
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        protected override void Awake() { if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }

        /// <summary>interactable, and no enabled CanvasGroup above says otherwise.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }

        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Any pointer button clicks in this stub, unlike Unity, whose Button clicks only for the
        /// left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public ToggleGroup group { get => m_Group; set => m_Group = value; }

        // In a group turning one on turns the others off; without allowSwitchOff the one that is on stays on.
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value || (!value && m_Group != null && !m_Group.allowSwitchOff)) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.TurnOffOthers(this);
                onValueChanged.Invoke(value);
            }
        }

        internal void TurnOff() { m_IsOn = false; onValueChanged.Invoke(false); }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        internal void TurnOffOthers(Toggle toggle)
        {
            foreach (var t in FindObjectsOfType<Toggle>())
                if (t != toggle && t.group == this && t.isOn) t.TurnOff();
        }
    }

    public class Slider : Selectable, IPointerDownHandler, IDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }

        public virtual void OnPointerDown(PointerEventData eventData) => SetFromPointer(eventData);
        public virtual void OnDrag(PointerEventData eventData) => SetFromPointer(eventData);

        // Left to right across the slider's own screen rectangle.
        private void SetFromPointer(PointerEventData eventData)
        {
            // Any pointer button moves the value in this stub, unlike Unity's Slider, which reacts
            // only to the left button.
            if (!IsActive() || !IsInteractable()) return;
            var r = UIGeometry.ScreenRect(GetComponent<RectTransform>());
            if (r.width > 0f) value = Mathf.Lerp(m_MinValue, m_MaxValue, (eventData.position.x - r.xMin) / r.width);
        }
    }

    public class InputField : Selectable
    {
        public Text textComponent;
        public Graphic placeholder;
        [SerializeField] protected string m_Text = string.Empty;

        public string text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? string.Empty;
                if (textComponent != null) textComponent.text = m_Text;
                if (placeholder != null) placeholder.enabled = m_Text.Length == 0;
            }
        }
    }
}
