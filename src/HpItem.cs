/*
 * Overhead health bar for a PlayerCtrl that follows the player on screen and reacts to its
 * notifications. Init picks the self or enemy layout, points Hp at that layout's bar image, and
 * subscribes to power, grab-state and damage events, plus weapon events for the role only. SetHp
 * and OnDamage read HP from the controller, and OnDamage also asks HpUIRoot for a pooled
 * DamageTxt. SetCell lays divider cells across the bar. Update keeps the bar positioned each frame
 * and hides it while the player is dead.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HpItem : HpItemBase<PlayerCtrl>
{
    public GameObject goEnemy;
    public TextMeshProUGUI txtEnemy;
    public TextMeshProUGUI txtEnemy2;
    public Image imgHpEnemy;

    public GameObject goSelf;
    public TextMeshProUGUI txtSelf;
    public Image imgHpSelf;

    public Image imgPower;

    [Header("WponTime")]
    public GameObject WponTimeObj;

    public Image WponTimeFg;

    public GameObject goGrab;

    [Space]
    public Image Hp;
    public Image HpBg;
    public TextMeshProUGUI HpText;
    private RectTransform _rectTrans;

    public bool IsHpBar;

    [HideInInspector]
    public int _backupMaxHealth = 0;

    public bool NeedCell;
    public Transform CellParent;
    public GameObject CellPrefab;

    public GameObject BulletObj;
    public Image BulletBar;

    Vector3 screenPos;
    private Queue<GameObject> _queue = new Queue<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        _rectTrans = transform as RectTransform;
    }


    public override void Init(PlayerCtrl pc)
    {
        base.Init(pc);
        goGrab.SetActive(false);
        if (pc.IsRole)
        {
            goEnemy.SetVisible(false);
            goSelf.SetVisible(true);
            txtSelf.SetTxt("You");
            // Later bar updates in SetHp, OnDamage, SetCell and OnRevived all act on whichever
            // image is assigned here.
            Hp = imgHpSelf;
            pc.Notify.add<PlayerCtrl>((ushort)PlayerNotifyID.OnPowerChange, ctrl => imgPower.fillAmount = _ctrl.BalanceComp.Power / _ctrl.BalanceComp.TotalPower);
        }
        else
        {
            goEnemy.SetVisible(!string.IsNullOrEmpty(pc.Name));
            txtEnemy.SetTxt(pc.Name);
            txtEnemy2.SetTxt("");
            goSelf.SetVisible(false);

            // 监听抓人状态
            pc.Notify.add<PlayerState>((ushort)PlayerNotifyID.OnPlayerState,
                playerState => { goGrab.SetActive(playerState == PlayerState.LieDown); });

            Hp = imgHpEnemy;
        }

        pc.Notify.add<PlayerCtrl, int, bool>((ushort)PlayerNotifyID.OnDamage, OnDamage);

        if (pc.IsRole)
        {
            pc.Notify.add<int>((ushort)PlayerNotifyID.OnChangeWeapon, EquipWpon);
            pc.Notify.add<float>((ushort)PlayerNotifyID.OnWeaponTimeChanged, OnWponTimeChange);
        }
    }

    void EquipWpon(int cellCount)
    {
        // A positive count shows a full bullet bar split into that many cells; zero or less hides
        // it.
        if (cellCount > 0)
        {
            BulletBar.fillAmount = 1;
            BulletObj.SetActive(true);
            SetCell(cellCount);
        }
        else
            BulletObj.SetActive(false);
    }

    void OnWponTimeChange(float fillAmount)
    {
        if (fillAmount == 0)
            BulletObj.SetActive(false);
        BulletBar.fillAmount = fillAmount;
    }

    public void SetCell(int cellCount)
    {
        int childCount = CellParent.childCount;
        // Existing cells are all hidden and queued for reuse. Any left over after layout stay
        // hidden, and new ones are instantiated only when the queue runs out.
        _queue.Clear();
        for (int i = 0; i < childCount; i++)
        {
            GameObject child = CellParent.GetChild(i).gameObject;
            child.SetActive(false);
            _queue.Enqueue(child);
        }

        float hpBarWidth = (Hp.rectTransform.transform.parent as RectTransform).sizeDelta.x;
        // Only cellCount - 1 dividers are placed, one at each internal boundary. A 200-wide bar
        // with 4 cells gives width 50 and dividers at -50, 0 and +50 from the bar's local
        // position.
        float width = hpBarWidth / cellCount;
        Vector3 posxStart = Hp.rectTransform.localPosition - new Vector3(hpBarWidth * 0.5f, 0, 0);
        for (int i = 0; i < cellCount - 1; i++)
        {
            Transform cell = null;
            if (_queue.Count > 0)
            {
                cell = _queue.Dequeue().transform;
            }
            else
            {
                cell = Instantiate<GameObject>(CellPrefab).transform;
            }

            cell.gameObject.SetActive(true);
            cell.SetParent(CellParent);
            cell.localScale = Vector3.one;
            cell.localPosition = posxStart + new Vector3(width * (i + 1), 0, 0);
        }
    }

    public override void SetHp()
    {
        if (!IsHpBar)
        {
            var pos = Hp.rectTransform.anchoredPosition3D;
            // In this mode the image moves vertically instead of filling: HP 50 of 100 puts it at
            // y = 72.5, between 15 and 130.
            pos.y = Mathf.Lerp(15, 130, (_ctrl.HP * 1.0f) / _ctrl.TotalHP);
            Hp.rectTransform.anchoredPosition3D = pos;
        }
        else
        {
            Hp.fillAmount = (_ctrl.HP * 1.0f) / _ctrl.TotalHP;
            if (_ctrl.IsRole)
            {
                HpText.text = _ctrl.HP.ToString();
            }
        }
    }

    public override void PlayHitAnim()
    {
    }

    public override void RefreshPos(Transform trans)
    {
        // A missing controller, a dead player or no main camera hides the item; OnRevived shows it
        // again.
        if (_ctrl == null || _ctrl.HasDead || Camera.main == null)
        {
            Active(false);
            return;
        }
        
        screenPos =  Camera.main.WorldToScreenPoint(trans.position + Vector3.up * 3.5f);
        transform.localPosition = FightUIMgr.instance.ScreenPointToUIPoint(screenPos);
    }

    private void Update()
    {
        if (_ctrl != null)
        {
            RefreshPos(_ctrl.JointComp.COMP);
        }
    }

    private void OnDamage(PlayerCtrl atker, int damage, bool isCrit)
    {
        // The bar fill is updated even when damage text is disabled or skipped below.
        Hp.fillAmount = _ctrl.HP * 1.0f / _ctrl.TotalHP;

        if (HpUIRoot.Instance.EnableHpBarTxt)
        {
            if (damage == 0)
            {
                return;
            }

            bool isHitEnemy = false;
            if (atker == null)
            {
                return;
            }

            // Numbers appear only when the role is the attacker or the victim. When a non-role
            // attacker hits the role, isHitEnemy is true and DamageTxt shows the minus-prefixed
            // hurt style.
            if (!atker.IsRole && !_ctrl.IsRole)
            {
                return;
            }
            isHitEnemy = !atker.IsRole;
            HpUIRoot.Instance.GetDamageItem().Init(_ctrl.JointComp.COMP, damage.ToString(), isHitEnemy, isCrit);
        }
    }

    public void OnRevived()
    {
        Active(true);
        goGrab.SetActive(false);
        Hp.fillAmount = 1;
        imgPower.fillAmount = 1;
    }
}
