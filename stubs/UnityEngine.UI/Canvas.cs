// Stand-in for Unity's Canvas, CanvasGroup, RectTransformUtility and the text layout enums (engine not
// available here). Nothing is drawn: a canvas keeps its settings, a group its alpha and switch.
namespace UnityEngine
{
    [RequireRectTransform]
    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen pixels are world units here (an overlay canvas), so this is the rect's inverse transform.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap }
    public enum VerticalWrapMode { Truncate, Overflow }
}
