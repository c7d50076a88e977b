/*
 * Gives a UI element press feedback. Pressing shrinks it to 0.9 scale over 0.05 s. Releasing, or
 * leaving while pressed, springs it back to 1 over 0.5 s with an elastic ease. Each press or
 * release first kills the stored tween so the old and new scale tweens do not overlap, and
 * SetUpdate(true) runs both on unscaled time.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
public class BtnScaleMono : MonoBehaviour ,IPointerExitHandler,IPointerDownHandler,IPointerUpHandler
{
    private Tweener _tweener = null;
    private bool _isPointerDown = false;

    public void Start()
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // The restore only happens while a press is active, so moving out without pressing does
        // not bounce the element.
        if (_isPointerDown)
        {
            OnPointerUp(eventData);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_tweener != null)
        {
            _tweener.Kill(false);
        }
        _tweener = transform.DOScale(0.9f, 0.05f).SetUpdate(true);
        _isPointerDown = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (_tweener != null)
        {
            _tweener.Kill(false);
        }
        _tweener = transform.DOScale(1f, 0.5f).SetEase(Ease.OutElastic).SetUpdate(true);
        _isPointerDown = false;
    }
}
