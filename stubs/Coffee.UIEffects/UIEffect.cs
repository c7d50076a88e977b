// Stand-in for UIEffect (mob-sakai's Coffee.UIEffects; package not available here): the effect component
// keeps its mode and factor; nothing is drawn.
using UnityEngine;

namespace Coffee.UIEffects
{
    public enum EffectMode { None = 0, Grayscale = 1 }

    [RequireRectTransform]
    public class UIEffect : MonoBehaviour
    {
        public EffectMode effectMode;
        public float effectFactor = 1f;
    }
}

namespace Coffee.UIEffectInternal { }
