/*
 * Shrinks the RectTransform from the top by the height that UIAdapt.GetOffsetHeight reports, and
 * applies new offsets only when that height differs from the last one used.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleUIAdapt:MonoBehaviour
{
    public RectTransform _rectInfo_2;//（一级）
    float offset;

    // Start is called before the first frame update
    void Start()
    {
    }

    protected void OnRectTransformDimensionsChange()
    {
        if (_rectInfo_2 == null)
            _rectInfo_2 = transform as RectTransform;
      
        float colse = UIAdapt.GetOffsetHeight();

        // offset starts at 0, so a first reported height of 0 leaves the rect untouched.
        if (offset != colse)
        {
            offset = colse;
            _rectInfo_2.offsetMin = new Vector2(0, 0);
            _rectInfo_2.offsetMax = new Vector2(0, -offset);
        }
    }
}
