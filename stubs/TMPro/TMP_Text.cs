// Stand-in for TextMeshPro (package not available here): the text components keep their text and
// settings and give them back; nothing is laid out or drawn. TMP_InputField works like uGUI's InputField.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028 }
    /// <summary>
    /// TextMeshPro also defines Ellipsis, Masking, ScrollRect, Page and Linked, but only these two
    /// exist here.
    /// </summary>
    public enum TextOverflowModes { Overflow = 0, Truncate = 3 }

    public abstract class TMP_Text : MaskableGraphic
    {
        /// <summary>
        /// This is a plain field, unlike TextMeshPro's property, whose setter marks the text for
        /// relayout.
        /// </summary>
        public string text = "";
        public TMP_FontAsset font;
        public float fontSize = 36f;
        public float fontSizeMin = 18f;
        public float fontSizeMax = 72f;
        public bool enableAutoSizing;
        public bool enableWordWrapping = true;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public TextOverflowModes overflowMode = TextOverflowModes.Overflow;
        public float lineSpacing;

        public void SetText(string sourceText) => text = sourceText;
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    public class TMP_InputField : Selectable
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
}
