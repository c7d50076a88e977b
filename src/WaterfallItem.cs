/*
 * Renders one map tile in the scrolling wall: its sprite, plus a lock overlay and grayscale effect
 * when the map is locked.
 */
using Coffee.UIEffects;
using UnityEngine;
using UnityEngine.UI;
using static BaseMono;

public class WaterfallItem : MonoBehaviour
{
    public Image imgItem;
    public UIEffect uIEffect;
    public GameObject goLock;

    public void SetData(WaterfallGameMap.Map data)
    {
        imgItem.SetSprite(data.Sprite);
        goLock.SetActive(data.Lock);
        uIEffect.effectMode = data.Lock ? EffectMode.Grayscale : EffectMode.None;
    }
}
