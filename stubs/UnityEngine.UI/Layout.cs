// Stand-in for uGUI's layout and canvas components (engine not available here). There is no layout
// engine: each component keeps its settings; LayoutRebuilder has nothing to rebuild.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireRectTransform]
    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = Vector2.zero;
    }

    [RequireRectTransform]
    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight = -1f;
    }

    [RequireRectTransform]
    public class ContentSizeFitter : UIBehaviour { }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight;
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour { }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
