/*
 * Holds a snapshot of a legacy UI Text's content, styling and rect size, captured by SetData.
 * Restore applies that snapshot to a TextMeshProUGUI, translating best fit, wrap modes and anchor
 * alignment into their TextMesh Pro counterparts. The fields are public and serialized by Unity,
 * so the snapshot can stay on the object between SetData and Restore.
 */
using UnityEngine;
using UnityEngine.UI;


public class TextDataCache : MonoBehaviour
{
    public string Text;
    public Color Color;
    public float Size;
    public float LineSpacing;

    public bool BestFit;
    public float MinSzie;
    public float MaxSize;

    public HorizontalWrapMode horizontalOverflow;
    public VerticalWrapMode verticalOverflow;
    public TextAnchor Align;

    public Vector2 sizeDelta;
    public void SetData(Text txt)
    {
        Text = txt.text;
        Color = txt.color;
        // Text's integer font size is stored as a float to match TextMeshProUGUI.fontSize.
        Size = txt.fontSize;
        LineSpacing = txt.lineSpacing;
        BestFit = txt.resizeTextForBestFit;
        MinSzie = txt.resizeTextMinSize;
        MaxSize = txt.resizeTextMaxSize;
        horizontalOverflow = txt.horizontalOverflow;
        verticalOverflow = txt.verticalOverflow;
        Align = txt.alignment;
        // The Text's transform is expected to be a RectTransform.
        sizeDelta = (txt.transform as RectTransform).sizeDelta;
    }
    public void Restore(TMPro.TextMeshProUGUI txt)
    {
        // Raycast targeting is turned off regardless of what the captured Text had.
        txt.raycastTarget = false;
        txt.text = Text;
        txt.color = Color;
        txt.fontSize = Size;
        txt.lineSpacing = LineSpacing;
        txt.enableAutoSizing = BestFit;
        // Min and max sizes are copied only when auto sizing is on; otherwise the TextMesh Pro
        // values keep whatever they were.
        if (BestFit)
        {
            txt.fontSizeMin = MinSzie;
            txt.fontSizeMax = MaxSize;
        }
        // Horizontal wrap gives word wrapping; only wrap with free vertical overflow keeps Overflow,
        // every other combination truncates.
        txt.enableWordWrapping = horizontalOverflow == HorizontalWrapMode.Wrap;
        txt.overflowMode = (horizontalOverflow == HorizontalWrapMode.Wrap && verticalOverflow == VerticalWrapMode.Overflow) ? TMPro.TextOverflowModes.Overflow : TMPro.TextOverflowModes.Truncate;

        (txt.transform as RectTransform).sizeDelta = sizeDelta;


        // Each of the nine TextAnchor values maps to the matching option, and the middle row
        // becomes plain Left, Center and Right.
        switch (Align)
        {
            case TextAnchor.UpperLeft: txt.alignment = TMPro.TextAlignmentOptions.TopLeft; break;
            case TextAnchor.UpperCenter: txt.alignment = TMPro.TextAlignmentOptions.Top; break;
            case TextAnchor.UpperRight: txt.alignment = TMPro.TextAlignmentOptions.TopRight; break;

            case TextAnchor.MiddleLeft: txt.alignment = TMPro.TextAlignmentOptions.Left; break;
            case TextAnchor.MiddleCenter: txt.alignment = TMPro.TextAlignmentOptions.Center; break;
            case TextAnchor.MiddleRight: txt.alignment = TMPro.TextAlignmentOptions.Right; break;

            case TextAnchor.LowerLeft: txt.alignment = TMPro.TextAlignmentOptions.BottomLeft; break;
            case TextAnchor.LowerCenter: txt.alignment = TMPro.TextAlignmentOptions.Bottom; break;
            case TextAnchor.LowerRight: txt.alignment = TMPro.TextAlignmentOptions.BottomRight; break;
        }
    }
}
