/*
 * Scene singleton that holds the fight-screen joysticks, sets their starting state and shows a
 * click effect where the move stick is released. Awake sets Instance and keeps MoveJoy, KickBtn
 * and ThrowBtn in a list, which AllPointerUp releases through OnPointerUp(null). It also dims
 * ThrowBtn and Atk2Btn and hides Atk2Btn.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class JoystickManager : MonoBehaviour
{
    public enum FightBtnName
    {
        CommonLogic,
        Kick
    }
    public static JoystickManager Instance;

    public Joystick MoveJoy;
    public Joystick FightCommonBtn;
    public Joystick KickBtn;
    public Joystick CatchBtn;
    public Joystick ThrowBtn;
    public Joystick Atk2Btn;
    List<Joystick> _fightBtnList;
    public GameObject FxClick;
    public bool UsingSkill;//使用主技能中
    Canvas canvas;
    Vector2 loaclPos;
    GameObject clickFx;
    private void Awake()
    {
        Instance = this;
        _fightBtnList = new List<Joystick>();
        _fightBtnList.Add(MoveJoy);
        _fightBtnList.Add(KickBtn);
        _fightBtnList.Add(ThrowBtn);
        ThrowBtn.ActiveCollider(false);
        Atk2Btn.ActiveCollider(false);
        Atk2Btn.gameObject.SetActive(false);
        MoveJoy.onTouchEndv2 += ShowClickFx;
        HideUI();
    }
    public void AllPointerUp()
    {
        for (int i = 0, cnt = _fightBtnList.Count; i < cnt; i++)
        {
            _fightBtnList[i].OnPointerUp(null);
        }
    }
    public void HideUI()
    {
    }
    void ShowClickFx(Vector2 v2)
    {
        // The effect shows only at guide level 2 or above; the canvas is looked up once and then
        // reused.
        if (BasePrefData<PlayerData>.Instance.HandGuideLevel < 2)
        {
            return;
        }
        if (canvas == null)
        {
            canvas = FightUIMgr.instance?.GetComponentInParent<Canvas>();
        }
        if (canvas == null)
        {
            return;
        }
        DestroyClickFx();
        // Only one effect exists at a time. The release point is converted to canvas-local
        // coordinates with a null camera, as for a screen-space overlay canvas, and used as the
        // effect's local position under this object.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, v2, null, out loaclPos))
        {
            clickFx = Instantiate(FxClick);
            clickFx.transform.parent = transform;
            clickFx.transform.localScale = UnityEngine.Vector3.one;
            clickFx.transform.localPosition = loaclPos;
            clickFx.SetVisible(true);
        }
    }

    public void DestroyClickFx()
    {
        if (clickFx)
        {
            Destroy(clickFx);
        }
    }
}
