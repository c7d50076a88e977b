/*
 * Drives an on-screen stick or button from Unity pointer events and, when UseUnityAxis is on, from
 * the Horizontal and Vertical input axes. The down, up and drag handlers share a finger count, the
 * thumb's local offset and the flags _isInitDrag and _isOutOfRange. SetDraggedPosition turns that
 * offset into a direction no longer than 1, and Update passes it to onMove every frame while a
 * drag is active. A release is sorted into double click, fast click or kick, and the thumb and
 * background then go back to rest, which Update animates. Callers listen through the public Action
 * fields and can force a reset with ResetJoyStick or ResetMoveStick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {
    [Tooltip("使用WASD方向键控制行走的开关，建议不勾选，在手机上没有作用，电脑测试用")]
    public bool UseUnityAxis;
    [Tooltip("背景框图片")]
    public GameObject goActive;
    public Image bgImage;
    public Image fgImage;
    public NoDrawingRayCast Collider;
    /// <summary>
    /// 隐藏背景框图片
    /// </summary>
    [Tooltip("不使用摇杆时隐藏背景框")]
    public bool HideBgWhenNotActive = true;
    public RectTransform AreaImage;
    [Tooltip("摇杆按钮RectTransform，模式居中置零")]
    public RectTransform thumbTransform;
    bool isReturnning;
    bool inDrag;
    public bool IsSkillBtn;
    public bool _isInitDrag = false;
    public bool _isOutOfRange = false;
    public bool isDrag = true;
    public bool disableTouchEnd = false;
    bool inReset = false;
    /// <summary>
    /// 默认复位位置
    /// </summary>
    public Vector3 ResetPos=new Vector3(-157,-266,0);//右侧遥感-157 -266
    float radius;
    float _dragRadius;
    RectTransform bgRectTrans;
    Vector3 draggingDir;
    private Vector2 unityAxisV2 = Vector2.zero;
    private Vector3 MaxZone = new Vector3(Screen.width * 0.5f, Screen.height, 0);
    private Vector3 MinZone = new Vector3(0, 0, 0);
    /// <summary>
    /// 可拖拽圆钮
    /// </summary>
    public bool CanDragThumb=true;
    //PointerDown PointerUp 为true ，拖拉为false
    public bool _isUnityAxis = false;
    bool _isPointerDown = false;

    public Action onTouchStart;
    public Action onTouchEnd;
    public Action<Vector2> onTouchEndv2;
    public Action onDragEnd;
    public Action onMoveStart;
    public Action OnLongPress; //长按
    public Action<Vector2> onMove;
    public Action OnUpdate;
    public Action<bool> OnCancelSkill;
    public Action DoubleClick;
    public Action<Vector3> KickLogic;
    public Action FastClick;//快速单击
    const string unityAxisX = "Horizontal";
    const string unityAxisY = "Vertical";
    float _skillRadius;
    /// <summary>
    /// Fingers counted as pressing, plus the held keyboard in axis mode; drag handling works only
    /// when this is exactly 1, and a finished release sets it back to 0.
    /// </summary>
    int _clickAxisFingerCount = 0;
    bool _longPressTriggered;
    float _timePressStarted;
    /// <summary>
    /// Seconds a press must last before OnLongPress fires.
    /// </summary>
    float _pressThreshold = 0.8f;
    float _pointDownTime = 0;
    Vector2 _fingerStartPos = Vector2.zero;
    private void Awake()
    {
        // All three radii scale with the background width: for a width of 200, radius and
        // _skillRadius are 60 and _dragRadius is 30, so a drag counts as started only after the
        // thumb passes 30 units.
        bgRectTrans = bgImage.GetComponent<RectTransform>();
        radius = bgRectTrans.sizeDelta.x * 0.3f;
        _dragRadius = bgRectTrans.sizeDelta.x * 0.15f;//圆盘拖拽交替显示技能释放
        _skillRadius = bgRectTrans.sizeDelta.x * 0.3f;
        if (UseUnityAxis)
        {
            MaxZone= new Vector3(bgRectTrans.position.x+AreaImage.rect.width * 0.5f-130, bgRectTrans.position.y + AreaImage.rect.height * 0.5f-70, 0);
            MinZone= new Vector3(bgRectTrans.position.x- AreaImage.rect.width * 0.5f+150, bgRectTrans.position.y - AreaImage.rect.height * 0.5f+230, 0);
        }
        if (HideBgWhenNotActive)
        {
            bgImage.enabled = false;
            fgImage.enabled = false;
        }
        thumbTransform.localPosition = Vector3.zero;
    }
    //按钮影响是否考虑
    public void ActiveCollider(bool active,bool activeFx =false)
    {
        // Enabled shows at full opacity and disabled at alpha 0.3; KickPointer checks
        // KickBtn.bgImage.color.a == 1 to decide whether to show its arrow, so these exact alphas
        // matter.
        if(active)
        {
            goActive.SetVisible(activeFx);
            bgImage.color = UnityEngine.Color.white;
            fgImage.color = UnityEngine.Color.white;
        }
        else
        {
            goActive.SetVisible(false);
            bgImage.color = new UnityEngine.Color(1, 1, 1, 0.3f);
            fgImage.color = new UnityEngine.Color(1, 1, 1, 0.3f);
        }
    }
    private void Update()
    {
        if (isReturnning)
        {
            // Each frame halves the distance to rest and snaps once it is under 9 units: a thumb
            // 40 units out goes to 20, then 10, then 5, which snaps to zero. The steps are per
            // frame, so the return speed follows the frame rate.
            thumbTransform.localPosition = Vector3.Lerp(thumbTransform.localPosition, Vector3.zero, 0.5f);
            if (thumbTransform.localPosition.magnitude < 9 && thumbTransform.localPosition != Vector3.zero)
            {
                thumbTransform.localPosition = Vector3.zero;
            }
            bgRectTrans.localPosition = Vector3.Lerp(bgRectTrans.localPosition, ResetPos, 0.5f);
            if ((bgRectTrans.localPosition - ResetPos).magnitude < 9)
            {
                if (bgRectTrans.localPosition != ResetPos)
                {
                    bgRectTrans.localPosition = ResetPos;
                }
                // Returning ends only when the background is at ResetPos and the thumb is at zero.
                if (thumbTransform.localPosition == Vector3.zero)
                {
                    isReturnning = false;
                }
            }
        }
        // Fires once per press after 0.8 s; in touch mode, pushing the thumb past _skillRadius
        // clears _isPointerDown and so cancels a pending long press.
        if (_isPointerDown && !_longPressTriggered)
        {
            if (Time.time - _timePressStarted > _pressThreshold)
            {
                _longPressTriggered = true;
                if (OnLongPress != null)
                {
                    OnLongPress();
                }
            }
        }
        // onMove gets draggingDir on every frame of a drag, not only when the pointer moves, so a
        // held stick keeps sending its direction.
        if (inDrag && onMove != null)
        {
            onMove(draggingDir);
        }
        if (OnUpdate != null)
        {
            OnUpdate();
        }
        if (UseUnityAxis)
        {
            // The keyboard acts as one more finger: _clickKeyboard lets it add to
            // _clickAxisFingerCount once per hold, and a zero unityAxisV2 marks the first frame of
            // a hold, which starts a drag.
            if (Input.GetButton(unityAxisX) || Input.GetButton(unityAxisY))
            {
                if (!_clickKeyboard)
                {
                    _clickAxisFingerCount++;
                    _clickKeyboard = true;
                }
                if (unityAxisV2 == Vector2.zero)
                {
                    OnBeginDrag(null);
                }
                unityAxisV2 = new Vector2(Input.GetAxis(unityAxisX), Input.GetAxis(unityAxisY));
                SetDraggedPosition(unityAxisV2);
            }
            // Letting go of both axes removes the keyboard finger and goes through
            // OnPointerUp(null), so the same release logic runs as for touch.
            if ((!Input.GetButton(unityAxisX) && !Input.GetButton(unityAxisY)) && unityAxisV2 != Vector2.zero)
            {
                if (_clickKeyboard)
                {
                     _clickAxisFingerCount--;
                    _clickKeyboard = false;
                }
                OnPointerUp(null);
                unityAxisV2 = Vector2.zero;
            }
        }
    }
    /// <summary>
    /// In axis mode any focus change releases the stick, so it is not left held.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (UseUnityAxis)
        {
            OnPointerUp(null);
        }
    }
    public void SetEnable(bool b)
    {
        thumbTransform.GetComponent<Image>().raycastTarget = b;
    }
    /// <summary>
    /// 重置摇杆
    /// </summary>
    public void ResetMoveStick()
    {
        // ResetJoyStick sets inReset so the next OnPointerUp is swallowed; this method clears it
        // at once, so that release is handled normally.
        ResetJoyStick();
        inReset = false;
    }
    public void ResetJoyStick()
    {
        if (HideBgWhenNotActive)
        {
            bgImage.enabled = false;
            fgImage.enabled = false;
        }
        inDrag = false;
        _clickAxisFingerCount = 0;
        _isInitDrag = false;
        _isOutOfRange = false;
        // The thumb goes back through the Update animation here, while OnDisable snaps both parts
        // to rest.
        isReturnning = true;
        inReset = true;
    }
    public void OnDisable()
    {
        thumbTransform.localPosition = Vector3.zero;
        isReturnning = false; _isInitDrag = false; _isOutOfRange = false;
        inDrag = false; inReset = false;
        _clickAxisFingerCount = 0;
        // Update, which animates the return, does not run on a disabled component, so everything
        // is put at rest directly and radius is read again from the current background size.
        bgRectTrans = bgImage.GetComponent<RectTransform>();
        radius = bgRectTrans.sizeDelta.x * 0.3f;
        if (HideBgWhenNotActive)
        {
            bgImage.enabled = false;
            fgImage.enabled = false;
        }
        bgRectTrans.localPosition = ResetPos;
        draggingDir = Vector3.zero; 
    }

    #region EventSystem functions
    public void OnPointerDown(PointerEventData eventData)
    {
        _pointDownTime = Time.time;
        _timePressStarted = Time.time;
        _isPointerDown = true;//长按时间判断
        _longPressTriggered = false;
        _clickAxisFingerCount++;
        // In axis mode only the first finger records the start position and fires onTouchStart,
        // but every finger restarts the press timing.
        if(UseUnityAxis&&_clickAxisFingerCount!=1)
        {
            return;
        }
        _fingerStartPos = eventData.position;
        if (onTouchStart != null)
        {
            onTouchStart();
        }
    }
    //参数使用双击事件中，非正常逻辑
    public void OnPointerUp(PointerEventData eventData)
    {
        _isPointerDown = false;
        // After ResetJoyStick a release only lowers the finger count, never below 0, and fires
        // nothing.
        if (inReset)
        {
            inReset = false;
            _clickAxisFingerCount = Math.Max(0, _clickAxisFingerCount - 1);
            return;
        }
        // Touch end fires when the drag never passed _dragRadius, on skill buttons, or while other
        // fingers are still down; onTouchEndv2 needs a real event for its screen position.
        if ((!_isInitDrag || IsSkillBtn || _clickAxisFingerCount > 1))
        {
            if (!disableTouchEnd)
            {
                onTouchEnd?.Invoke();
            }
            if (eventData != null)
            {
                onTouchEndv2?.Invoke(eventData.position);
            }
        }
        _clickAxisFingerCount--;
        // In touch mode every release finishes the gesture; in axis mode only the release of the
        // last finger does.
        if (!UseUnityAxis ||_clickAxisFingerCount<=0)
        {

            //双击
            if (Time.time - _clickTime <= 0.3f && !_isOutOfRange)
            {
                if (DoubleClick != null)
                {
                    DoubleClick();
                }
            }
            else
            {
                _clickTime = Time.time;
            }
            //单击
            if (Time.time - _pointDownTime <= 0.2f)
            {
                if (_isOutOfRange)//摇杆场景切换背景框位置--若触发踢动，则闪烁箭头-大小控制单次或两次连续踢动
                {
                    if (KickLogic != null)
                    {
                        KickLogic(eventData.position - _fingerStartPos);
                    }
                }
                else
                {
                    if (FastClick != null)
                    {
                        FastClick();
                    }
                }
            }
            _fingerStartPos = Vector2.zero;
            //-1. 箭头消失-复位
            if (HideBgWhenNotActive)
            {
                bgImage.enabled = false;
                fgImage.enabled = false;
            }
            inDrag = false;
            //-2.finger置0复位
            _clickAxisFingerCount = 0;
            //-3. 摇杆/中心点复位
            isReturnning = true;
            // The background snaps to ResetPos here, so Update only has to animate the thumb.
            bgRectTrans.localPosition = ResetPos;
            _isInitDrag = false;
            _isOutOfRange = false;
        }
    }
    bool _clickKeyboard;
    float _clickTime = 0;//2次时间间隔判断双击与单击
    float _delta = 0;//是否有移动

    public void OnBeginDrag(PointerEventData eventData)
    {
        // inDrag gates OnDrag and the per-frame onMove; in axis mode Update calls this with null
        // when a key hold starts.
        inDrag = true;
        if (onMoveStart != null)
        {
            onMoveStart();
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (!inDrag)
        {
            return;
        }
        if (!isDrag)
        {
            return;
        }
        SetDraggedPosition(eventData);
    }
    public Action<Vector2> Drag;
    void SetDraggedPosition(PointerEventData eventData)
    {
        // Ignored unless exactly one finger is counted, so a second finger freezes the stick.
        if (_clickAxisFingerCount != 1)
        { return; }
        _delta = eventData.delta.magnitude;//判断是否有移动
        if (CanDragThumb)//按钮小圆实时跟随手指运动--可控制开关是否存在小圆跟随
        {
            // The thumb follows the finger in screen space, and its local offset from the
            // background centre is then clamped and read back.
            thumbTransform.position = eventData.position;
        }
        if (Drag != null)
        {
            Drag(eventData.position);
        }

        Vector2 moveDirection = Vector2.zero;

        if (UseUnityAxis)
        {
            // Axis mode clamps to radius and sets _isOutOfRange, which turns a quick release into
            // a kick; with radius 60, an offset of (90,0) becomes (60,0) and the direction (1,0).
            if (thumbTransform.localPosition.magnitude > radius)
            {
                thumbTransform.localPosition = thumbTransform.localPosition.normalized * radius;
                _isOutOfRange = true;
            }
            else
            {
                _isOutOfRange = false;
            }
            moveDirection = new Vector2((thumbTransform.localPosition.x) / radius, (thumbTransform.localPosition.y) / radius);
        }
        else
        {
            // Touch mode clamps to _skillRadius instead and leaves _isOutOfRange unchanged.
            if (thumbTransform.localPosition.magnitude > _skillRadius)
            {
                _isPointerDown = false;
                thumbTransform.localPosition = thumbTransform.localPosition.normalized * _skillRadius;
            }
            moveDirection = new Vector2((thumbTransform.localPosition.x) / _skillRadius, (thumbTransform.localPosition.y) / _skillRadius);
        }
        // Until the offset first passes _dragRadius, draggingDir is not updated, so small offsets
        // do not reach onMove. After that, every drag event updates it and fires
        // OnCancelSkill(false) while the thumb is beyond _dragRadius.
        if (_isInitDrag)
        {
            draggingDir = moveDirection;
            if (thumbTransform.localPosition.magnitude > _dragRadius)
            {
                if (OnCancelSkill != null)
                {
                    OnCancelSkill(false);
                }
            }
        }
        else
        {
            if (thumbTransform.localPosition.magnitude > _dragRadius)
            {
                _isInitDrag = true;
                // With _isUnityAxis set, the background jumps under the finger when the drag
                // starts.
                if (_isUnityAxis)
                {
                    bgRectTrans.position = eventData.position;
                }
                if (HideBgWhenNotActive)
                {
                    fgImage.enabled = true;
                    bgImage.enabled = true;
                }
            }
        }
    }
    void SetDraggedPosition(Vector2 dirV2)
    {
        if (_clickAxisFingerCount != 1)
        { return; }
        // Axis values are scaled by radius and clamped, so diagonals are no longer than straight
        // pushes: (1,1) with radius 60 gives (60,60), length about 84.9, clamped to about
        // (42.4,42.4), direction about (0.71,0.71).
        thumbTransform.localPosition = new Vector3(dirV2.x * radius, dirV2.y * radius, 0);
        if (thumbTransform.localPosition.magnitude > radius)
        {
            thumbTransform.localPosition = thumbTransform.localPosition.normalized * radius;
        }
        draggingDir = new Vector2(thumbTransform.localPosition.x / radius, thumbTransform.localPosition.y / radius);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (onDragEnd != null)
        {
            onDragEnd();
        }
    }
    #endregion
}
