/*
 * Floating damage number that follows a target's world position on screen and animates its text's
 * alpha, scale and anchored position along curves. HpUIRoot hands out pooled instances, and Init
 * binds a target and text. Update then repositions the number and advances the animation every
 * frame. On completion the object deactivates and returns itself to the HpUIRoot pool. Show must
 * run before PlayAnimation, because it caches _rectTrans and sets IsPlaying.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DamageTxt : MonoBehaviour
{
    public Transform transRoot;
    public TextMeshProUGUI txtMesh;

    [Space]
    public bool PlayAlphaAnim;
    public bool PlayScaleAnim;
    public bool PlayPosAnim;

    public float AnimTime;
    public float DelayTime = 0;
    public AnimationCurve AlphaAnim;
    public AnimationCurve PosXAnim;
    public AnimationCurve PosYAnim;
    public AnimationCurve ScaleAnim;
    public Vector2 StartPosXY;
    public Vector2 EndPosXY;
    public float StartAlpha;
    public float EndAlpha;
    [Range(0, int.MaxValue)]
    public float StartScale;
    [Range(0, int.MaxValue)]
    public float EndScale;

    public bool IsPlaying { get; private set; }

    protected Transform owner;
    protected RectTransform _rectTrans;
    Vector3 screenPos;
    private float _curTime;
    private float _curveTime;
    private bool _isCompleted;
    protected Color ColorOnHurt = new Color(1, 111f / 255f, 108f / 255f, 1);

    public void RefreshPos(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        // Projects a point 2.5 units above the target, then converts that screen point into this
        // canvas's local UI space.
        screenPos = Camera.main.WorldToScreenPoint(trans.position + Vector3.up * 2.5f);
        transform.localPosition = FightUIMgr.instance.ScreenPointToUIPoint(screenPos);
    }

    private void Update()
    {
        // Runs before the animation step so a moving target is tracked each frame; a null owner
        // leaves the last position in place.
        RefreshPos(owner);
        PlayAnimation();
    }

    // 是不是自己受创
    public void Init(Transform target, string text, bool isMainPlayer, bool isCrit)
    {
        owner = target;
        RefreshPos(owner);
        // Drawing last among siblings keeps the newest number on top of older ones.
        transform.SetAsLastSibling();
        if (!isMainPlayer)
        {
            Show(text);
            txtMesh.color = Color.white;
            txtMesh.fontSizeMax = 46;
        }
        else
        {
            Show("-" + text);
            txtMesh.color = ColorOnHurt;
            txtMesh.fontSizeMax = 23;
        }

        if (isCrit)
        {
            // A critical hit raises the maximum font size by 10 over the branch's base, e.g. 23
            // becomes 33.
            txtMesh.fontSizeMax += 10;
        }
    }

    private void Show(string text)
    {
        _curTime = 0;
        _rectTrans = txtMesh.transform as RectTransform;
        if (PlayPosAnim)
        {
            _rectTrans.anchoredPosition = StartPosXY;
        }
        if (PlayScaleAnim)
        {
            _rectTrans.localScale = Vector3.one * EndScale;
        }
        if (PlayAlphaAnim)
        {
            txtMesh.color = new Color(txtMesh.color.r, txtMesh.color.g, txtMesh.color.b, StartAlpha);
        }
        gameObject.SetActive(true);
        txtMesh.SetText(text);
        IsPlaying = true;
    }

    private void PlayAnimation()
    {
        if (!IsPlaying)
        {
            return;
        }
        // Time is counted from Show; nothing changes until DelayTime has passed.
        _curTime += Time.deltaTime;
        if (_curTime < DelayTime)
        {
            return;
        }
        // Normalised curve time: DelayTime 0.2 and AnimTime 1 at _curTime 0.7 give 0.5. With
        // AnimTime 0, the check below marks the animation complete on the first frame past the
        // delay.
        _curveTime = (_curTime - DelayTime) / AnimTime;
        _isCompleted = (_curTime - DelayTime) >= AnimTime;

        // Alpha has no end snap, so its final value is whatever the curve gave on the last frame.
        if (PlayAlphaAnim && StartAlpha != EndAlpha)
        {
            txtMesh.color = new Color(txtMesh.color.r, txtMesh.color.g, txtMesh.color.b, Mathf.Lerp(StartAlpha, EndAlpha, AlphaAnim.Evaluate(_curveTime)));
        }
        if (PlayScaleAnim)
        {
            if (_isCompleted)
            {
                _rectTrans.localScale = Vector3.one * EndScale;
            }
            else
            {
                _rectTrans.localScale = Vector3.one * Mathf.Lerp(StartScale, EndScale, ScaleAnim.Evaluate(_curveTime));
            }
        }
        if (PlayPosAnim && StartPosXY != EndPosXY)
        {
            if (_isCompleted)
            {
                _rectTrans.anchoredPosition = EndPosXY;
            }
            else
            {
                _rectTrans.anchoredPosition = new Vector2(Mathf.Lerp(StartPosXY.x, EndPosXY.x, PosXAnim.Evaluate(_curveTime)), Mathf.Lerp(StartPosXY.y, EndPosXY.y, PosYAnim.Evaluate(_curveTime)));
            }
        }
        if (_isCompleted)
        {
            IsPlaying = false;
            // Completion runs once, because IsPlaying is cleared first and the early return above
            // stops later frames.
            AnimationOnCompleted();
        }
    }

    private void AnimationOnCompleted()
    {
        gameObject.SetActive(false);
        HpUIRoot.Instance.DequeueDamage(this);
    }
}
