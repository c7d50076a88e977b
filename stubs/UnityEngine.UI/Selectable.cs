// Stand-in for uGUI's controls (engine not available here): Selectable, Button, Toggle, ToggleGroup, Slider,
// Scrollbar, InputField, Dropdown. A pointer click (ExecuteEvents) on an active, interactable Button
// invokes onClick and on a Toggle flips isOn; value changes raise onValueChanged as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireRectTransform]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>The target graphic: the button's own Image.</summary>
        public Image image => GetComponent<Image>();

        /// <summary>Active, enabled and interactable, and no enabled CanvasGroup above it switches interaction off.</summary>
        protected bool Usable()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            foreach (CanvasGroup g in GetComponentsInParent<CanvasGroup>())
                if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData) => OnSubmit(eventData);
        public virtual void OnSubmit(BaseEventData eventData) { if (Usable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool m_IsOn;
        ToggleGroup m_Group;

        /// <summary>The group that it belongs to (set by the scene table, as a scene file sets it), or null.</summary>
        public ToggleGroup group { get => m_Group; set { m_Group = value; value.toggles.Add(this); } }

        /// <summary>
        /// As in Unity, in an active group one turned on turns the others off before its own listeners run, and the
        /// last one on stays on (its listeners still hear the tap, with true).
        /// </summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled && (m_IsOn || !m_Group.toggles.Exists(t => t.m_IsOn)))
                {
                    m_IsOn = true;
                    foreach (Toggle other in m_Group.toggles) if (other != this) other.isOn = false;
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) => OnSubmit(eventData);
        public virtual void OnSubmit(BaseEventData eventData) { if (Usable()) isOn = !isOn; }
    }

    /// <summary>Toggles of which one is on at a time (switching off is never allowed): see Toggle.isOn.</summary>
    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;

        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }

        /// <summary>Clamped to the min and max values; a change raises onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set
            {
                value = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;

        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int characterLimit;
        [SerializeField] string m_Text = "";

        /// <summary>Cut to characterLimit (when above 0); a change raises onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable { }
}
