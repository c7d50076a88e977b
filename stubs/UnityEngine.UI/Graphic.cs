// Stand-in for uGUI's graphics (engine not available here): Graphic, MaskableGraphic, Image, RawImage,
// Text. Nothing is drawn; each keeps what is set (colour, sprite, fill, text settings) and gives it back.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct UIVertex { }

    [RequireRectTransform]
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;

        public RectTransform rectTransform => transform as RectTransform;
        public Rect GetPixelAdjustedRect() => rectTransform.rect;

        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
        /// <summary>The old (Unity 5.1) mesh hook; no mesh is ever built here, so nothing calls it.</summary>
        protected virtual void OnFillVBO(List<UIVertex> vbo) { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1f;

        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        /// <summary>Sizes the rect to the sprite's size in pixels.</summary>
        public void SetNativeSize()
        {
            if (sprite == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public float lineSpacing = 1f;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10;
        public int resizeTextMaxSize = 40;
        public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;
        public VerticalWrapMode verticalOverflow = VerticalWrapMode.Truncate;

        /// <summary>
        /// No font is rendered: each character is taken as fontSize wide and each line as fontSize x
        /// lineSpacing high, wrapping at the rect's width when horizontal wrap is on.
        /// </summary>
        public float preferredHeight
        {
            get
            {
                int perLine = horizontalOverflow == HorizontalWrapMode.Wrap ? Mathf.Max(1, (int)(rectTransform.rect.width / Mathf.Max(1, fontSize))) : int.MaxValue;
                int lines = 0;
                foreach (string line in (text ?? "").Split('\n')) lines += line.Length == 0 ? 1 : (line.Length - 1) / perLine + 1;
                return lines * fontSize * lineSpacing;
            }
        }
    }
}
