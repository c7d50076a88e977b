/*
 * Runs a step-by-step onboarding overlay. CheckStep reads the saved HandGuideLevel, and a few
 * other saved values, to pick which guide chain to resume. Each chain walks the player through the
 * real UI: it clones the button to press onto this window, points an animated hand and optional
 * text at it, and forwards the clone's click to the real button. Steps are chained through
 * callbacks, with coroutines waiting for tab scrolling or for another window to open, close or
 * build its items. Progress is saved with SetGuideStep at checkpoints, so a later CheckStep
 * resumes from the last saved level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Window singleton whose mono supplies the hand (rectPoint), the step text panel (rectStep,
/// txtStep) and the parent for cloned guide buttons.
/// </summary>
public class WndToutorial : BaseWndSingleton<WndToutorial,WndToutorialMono>
{
#region 新手引导
    /// <summary>
    /// 第一个检查是否拥有的装备
    /// </summary>
    public const int FristEquipId = 112002;
    /// <summary>
    /// 滚动条滚动时间
    /// </summary>
    public const float Smooth_Time = 0.3f;
    /// <summary>
    /// 第一个日常显示的任务
    /// </summary>
    public const int FristDailyTask = 4004;
    /// <summary>
    /// 第一个非新手训练
    /// </summary>
    public const int Step_CombatGuide = 6;
    /// <summary>
    /// 学习天赋
    /// </summary>
    public const int Step_LearnTalent = 7;
    /// <summary>
    /// 使用皮肤
    /// </summary>
    public const int Step_UseSkin = 8;
    /// <summary>
    /// 打开宝箱 温和型
    /// </summary>
    public const int Step_OpenChest=9;
    /// <summary>
    /// 使用装备
    /// </summary>
    public const int Step_UseEquip=10;
    /// <summary>
    /// 武器引导
    /// </summary>
    public const int Step_WeaponGuide=11;
    /// <summary>
    /// 打开商店宝箱
    /// </summary>
    public const int Step_OpenShopChest=12;
    /// <summary>
    /// 一键装备
    /// </summary>
    public const int Step_OneKeyEquip=13;
    /// <summary>
    /// Set by SetGuideText: true while a step text is showing, which tells KeepPosition to keep
    /// placing rectStep next to the followed clone each frame.
    /// </summary>
    private bool setRectPos;
    /// <summary>
    /// Scratch counter of bag items per item Id, shared by all calls to CheckEquipUpgradeStep and
    /// cleared at the start of each count.
    /// </summary>
    private static Dictionary<int,int> dicItems=new Dictionary<int, int>();
    /// <summary>
    /// Saved flag under the key "EquipUpgraded". CheckEquipUpgradeStep creates it lazily, and the
    /// weapon-upgrade guide's last button sets it true so that guide is not offered again.
    /// UpgradeWeapon_Step2 writes it without creating it; that step is reached through CheckStep
    /// only after CheckEquipUpgradeStep has created it.
    /// </summary>
    public static PrefValue<bool> IsEquipUpgraded;
    /// <summary>
    /// 刚碰装备
    /// </summary>
    public static bool IsFristCombat=> BasePrefData<PlayerData>.Instance.HandGuideLevel==5;
    /// <summary>
    /// 可以进行第一次引导
    /// </summary>
    public static bool FristLogin => BasePrefData<PlayerData>.Instance.HandGuideLevel < 6;
    /// <summary>
    /// Together with FristLogin (below 6) and IsFristCombat (exactly 5), this splits HandGuideLevel
    /// into the ranges CheckStep branches on; 6 equals Step_CombatGuide.
    /// </summary>
    public static bool CombatGuideOver => BasePrefData<PlayerData>.Instance.HandGuideLevel == 6;
    /// <summary>
    /// 检查引导
    /// </summary>
    public static void CheckStep()
    {
        // Branch order matters. Levels below 6 go to the loading canvas's own guide, and 6, 7, 8,
        // 9, 11 and 12 each resume a specific chain. Any other level, for example 10 or 13, falls
        // through to the equip-upgrade check, and only if that is not due does the month-card
        // reward check run.
        if (FristLogin)
        {
            LoadingCanvas.Instance.OpenGuide();
        }
        else if(CombatGuideOver)
        {
            // At level 6, a player still at Level 1 starts with the role upgrade, which itself
            // continues into the talent step. Otherwise the chain starts at the talent step.
            if (BasePrefData<PlayerData>.Instance.Level==1)
            {
                BaseWndSingleton<WndToutorial, WndToutorialMono>.Instance.OpenGuide().UpgardeRole_Start();
                return;
            }
            BaseWndSingleton<WndToutorial,WndToutorialMono>.Instance.OpenGuide().LearnTalent_Start();
        }
        else if (BasePrefData<PlayerData>.Instance.HandGuideLevel == Step_LearnTalent)
        {
            BaseWndSingleton<WndToutorial,WndToutorialMono>.Instance.OpenGuide().EnterGame_Start();
            return;
        }
        else if (BasePrefData<PlayerData>.Instance.HandGuideLevel == Step_UseSkin)
        {
            BaseWndSingleton<WndToutorial,WndToutorialMono>.Instance.OpenGuide().OpenGameChest_Step1();
            return;
        }
        else if (BasePrefData<PlayerData>.Instance.HandGuideLevel == Step_OpenChest)
        {
            BaseWndSingleton<WndToutorial,WndToutorialMono>.Instance.OpenGuide().UseBagEqiup_Start();
            return;
        }
        else if (BasePrefData<PlayerData>.Instance.HandGuideLevel ==Step_WeaponGuide)
        {
            // Level 11 leads to the shop-chest guide only when the shop is unlocked. Otherwise no
            // guide opens and the game scene loads straight away, after the loading wait state is
            // cleared.
            if (BasePrefData<PlayerData>.Instance.IsShopUnLock)
            {
                BaseWndSingleton<WndToutorial,WndToutorialMono>.Instance.OpenGuide().OpenShopChest_Start();
                return;
            }
            LoadingCanvas.Instance.SetWait(false);
            SingletonManager.Ins.LoadGameScene();
            return;
        }
        else if (BasePrefData<PlayerData>.Instance.HandGuideLevel == Step_OpenShopChest)
        {
            BaseWndSingleton<WndToutorial,WndToutorialMono>.Instance.OpenGuide().OneKeyEqiup_Start();

            return;
        }else if (CheckEquipUpgradeStep())
        {
            BaseWndSingleton<WndToutorial,WndToutorialMono>.Instance.OpenGuide().UpgradeWeapon_Start();
            return;
        }
        // Reached only when no guide chain was started above.
        BaseWndSingleton<WndAdShop,WndAdShopMono>.Instance.CheckMonthCardReward();
    }

    /// <summary>
    /// Returns true when the weapon-upgrade guide is due: the saved flag is not set and the bag
    /// holds at least three items with one Id. Counting stops at the first Id to reach three; for
    /// example, bag Ids 5, 7, 5, 5 return true at the fourth item. An empty bag, or one where no Id
    /// appears three times, returns false.
    /// </summary>
    public static bool CheckEquipUpgradeStep()
    {
        if (IsEquipUpgraded==null)
        {
            IsEquipUpgraded=new PrefValue<bool>("EquipUpgraded");
        }

        if (IsEquipUpgraded.Value)
        {
            return false;
        }
        
        dicItems.Clear();
        foreach (PlayerBag.Item item in BasePrefData<PlayerBag>.Instance.Data)
        {
            if (dicItems.ContainsKey(item.Id))
            {
                dicItems[item.Id] += 1;
            }
            else
            {
                dicItems.Add(item.Id,1);
            }

            if (dicItems[item.Id] >= 3)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Each opening clears the step text (which also sets setRectPos false) and hides the hand, so
    /// a chain starts without leftovers from an earlier step.
    /// </summary>
    public override void OnOpen()
    {
        base.OnOpen();
        SetGuideText(0, Vector3.zero);
        SetGuideHand(false);
    }

    /// <summary>
    /// Closes the offline-reward window first, then reopens this window and returns it so CheckStep
    /// can chain the first step call onto it.
    /// </summary>
    public WndToutorial OpenGuide()
    {
        BaseWndSingleton<WndOfflineReward, WndOfflineRewardMono>.Instance.OnClose();
        OnOpen();
        return this;
    }

    private void DailyTask_Step1()
    {
        // Chains start this way: first bring the section's bottom tab into view, then run the
        // first step inside that section.
        CreateScrollClicker("Battle", DailyTask_Step2);
    }
    /// <summary>
    /// If the main window has no daily-task button, the tutorial just closes. The click records
    /// guide data for daily tasks, opens that window and waits until the FristDailyTask item has
    /// been built before the next step.
    /// </summary>
    private void DailyTask_Step2()
    {
        GameObject btnGuide = BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.mono.btnDailyTask;
        if (btnGuide == null)
        {
            OnClose();
            return;
        }
        Transform btnDailyTask = CreateGuideButton(btnGuide.transform);

        Extensions.SetClickEvent(btnDailyTask, () =>
        {
            btnDailyTask.gameObject.SetActive(false);
            BasePrefData<DailyTaskData>.Instance.SetGuideData();
            BaseWndSingleton<WndDailyTask, WndDailyTaskMono>.Instance.OnOpen();
            //等待引导新手开启完成
            mono.StartCoroutine(WaitUntil(() =>
            {
                return BaseWndSingleton<WndDailyTask, WndDailyTaskMono>.Instance.GetWndItem(FristDailyTask) != null;
            }, DailyTask_Step3));
        });
        SetGuideHandAni(btnDailyTask.transform, Vector3.zero, Vector3.down * 160f, Vector2.up * 10f, .5f);
    }
    /// <summary>
    /// Points at the claim object of the FristDailyTask item. The click closes the tutorial and
    /// triggers the item's "RecvOnClick" through SendMessage, passing the item as the click
    /// argument.
    /// </summary>
    private void DailyTask_Step3()
    {
        WndItemDailyTask tempItem = BaseWndSingleton<WndDailyTask, WndDailyTaskMono>.Instance.GetWndItem(FristDailyTask);
        if (tempItem == null)
        {
            OnClose();
            return;
        }

        Transform btnGuide = CreateGuideButton(tempItem.goGet.transform);
        Extensions.SetClickEvent(btnGuide, (object obj) =>
        {
            btnGuide.gameObject.SetActive(false);
            SetGuideHand(false);
            OnClose();
            tempItem.SendMessage("RecvOnClick");
            // The wait for the daily-task window to close runs on MgrMainUI.Ins rather than mono,
            // because this window was closed a moment earlier.
            MgrMainUI.Ins.StartCoroutine(WaitUntil(() =>
            {
                return !BaseWndSingleton<WndDailyTask, WndDailyTaskMono>.Instance.isOpen;
            },DailyBonus_Step1));
       }, tempItem);
        SetGuideHandAni(btnGuide.transform, Vector3.zero, Vector3.down * 160f, Vector2.up*10f, .5f);
    }

    private void DailyBonus_Step1()
    {
    }
    
    
    //3 改名
    private void ChangeName_Step1()
    {
        // Points at the player-name area on the main window. The clone's Image is tinted white,
        // and the tutorial closes if the area is missing.
        GameObject btnGuide = BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.mono.goPlayerName;
        if (btnGuide == null)
        {
            OnClose();
            return;
        }
        Transform btnName = CreateGuideButton(btnGuide.transform);
        Image tempImage = (btnName).GetComponent<Image>();
        if (tempImage)
        {
            tempImage.color=Color.white;
        }
        ClickEventListener.Get(btnName.gameObject).RegistOnClick(
            (object obj) =>
            {
                btnName.gameObject.SetActive(false);
            SetGuideHand(false);
            // Raises the input-edit window's CustomDepth order to 400 before opening it, then
            // waits until that window reports open.
            BaseWndSingleton<WndInputEdit, WndInputEditMono>.Instance.mono.GetComponent<CustomDepth>().order=400;
            BaseWndSingleton<WndInputEdit, WndInputEditMono>.Instance.OnOpen();
            mono.StartCoroutine(WaitUntil(() =>
            {
                return BaseWndSingleton<WndInputEdit, WndInputEditMono>.Instance.isOpen;
            }, ChangeName_Step2));
            });
        SetGuideHandAni(btnName.transform, Vector3.zero, Vector3.down * 160f, Vector2.up*10f, .5f);
    }
    /// <summary>
    /// Waits on MgrMainUI.Ins until the input-edit window closes, then goes straight to the
    /// battle-button step without switching tabs.
    /// </summary>
    private void ChangeName_Step2()
    {
        MgrMainUI.Ins.StartCoroutine(WaitUntil(() =>
        {
            return !BaseWndSingleton<WndInputEdit, WndInputEditMono>.Instance.isOpen;
        }, EnterGame_Step1));
    }
    //4 升级角色  
    private void UpgardeRole_Start()
    {
        CreateScrollClicker("Role", UpgardeRole_Step1);
    }
    /// <summary>
    /// The click clears the text, adds 1 to InfiniteExp, fires a pointer click on the real upgrade
    /// button, and moves on to the talent tab in the same session. No guide step is saved here.
    /// </summary>
    private void UpgardeRole_Step1()
    {
        
        var target = BaseWndSingleton<WndRole,WndRoleMono>.Instance.mono.btnUpgrade;
        Transform btnUpgrade = CreateGuideButton(target.transform);
        Extensions.SetClickEvent(btnUpgrade, () =>
        {
             SetGuideText(0, Vector3.zero);
            btnUpgrade.gameObject.SetActive(false);
            BasePrefData<PlayerData>.Instance.InfiniteExp +=1;
            target.gameObject.ExecuteHandler(ExecuteEvents.pointerClickHandler);
            LearnTalent_Start();
        });
        SetGuideText(2331, Vector3.right * 400f);
        SetGuideHandAni(btnUpgrade.transform, Vector3.zero, Vector3.down * 160f, Vector2.up*10f, .5f);
    }

    //5 学习天赋
    private void LearnTalent_Start()
    {
        CreateScrollClicker("Train", LearnTalent_Step1);
    }
    /// <summary>
    /// Uses the first train item (index 0) and closes the tutorial if it is not built. The click
    /// forwards to the real upgrade button, saves level 7 (Step_LearnTalent) and continues to the
    /// battle button, so a restart at level 7 resumes at EnterGame_Start.
    /// </summary>
    private void LearnTalent_Step1()
    {
        WndItemTrain tempTrain = BaseWndSingleton<WndTrain,WndTrainMono>.Instance.GetWndItem(0);
        if (tempTrain == null)
        {
            OnClose();
            return;
        }
        Transform btnGuide = CreateGuideButton(tempTrain.btnUpgrade.transform);
        Extensions.SetClickEvent(btnGuide.gameObject, () =>
        {
            SetGuideText(0, Vector3.zero);
            btnGuide.gameObject.SetActive(false);
            tempTrain.btnUpgrade.gameObject.ExecuteHandler(ExecuteEvents.pointerClickHandler);
            BasePrefData<PlayerData>.Instance.SetGuideStep(Step_LearnTalent, "天赋训练");
            EnterGame_Start();
        });
        SetGuideText(2332, Vector3.left * 400f);
		SetGuideHandAni(btnGuide.transform, Vector3.zero, Vector3.down * 100f, Vector2.up*10f, .5f);
    }

    //点击进入游戏
    private void EnterGame_Start()
    {
        CreateScrollClicker("Battle", EnterGame_Step1);
    }
    /// <summary>
    /// Last step of this chain: the click closes the tutorial and calls the ad-buff confirmation
    /// window's OpenRole with 1002. No step is saved here.
    /// </summary>
    private void EnterGame_Step1()
    {
        Transform btnBattle = BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.mono.btnBattle.transform;
        Transform btnGuide = CreateGuideButton(btnBattle);
        Extensions.SetClickEvent(btnGuide, () =>
        {
            btnGuide.gameObject.SetActive(false);
            OnClose();
            BaseWndSingleton<WndAdBuffConfirmation, WndAdConfirmationMono>.Instance.OpenRole(1002);
        });
        SetGuideHandAni(btnGuide.transform, Vector3.zero, Vector3.down * 200f, Vector2.up*10f, .5f);
    }

    //打开宝箱
    private void OpenGameChest_Step1()
    {
        // Reached at level 8. The chest item on the main window is cloned, with the hand turned
        // 180 degrees and placed 220 above it. On click, an active goOpen means the chest can open
        // now, so the tutorial closes and level 9 is saved. Otherwise the code waits for the chest
        // window to open and continues with the countdown step.
        WndItemGameChest chest = BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.mono.itemGameChest;
        Transform invite = CreateGuideButton(chest.transform);
        Extensions.SetClickEvent(invite, () =>
        {
            invite.gameObject.SetActive(false);
            SetGuideHand(false);
            if (chest.goOpen.activeSelf)
            {
                OnClose();
                BasePrefData<PlayerData>.Instance.SetGuideStep(Step_OpenChest, "打开宝箱");
            }
            else
            {
                mono.StartCoroutine(WaitUntil(() =>
                {
                    return BaseWndSingleton<WndGameChest, WndGameChestMono>.Instance.isOpen;
                },OpenGameChest_Step2));
            }
            // The real chest is clicked only after goOpen was read above, so that check sees the
            // state before the click.
            chest.gameObject.ExecuteHandler(ExecuteEvents.pointerClickHandler);

        });
       SetGuideHandAni(invite.transform, Vector3.forward * 180f, Vector3.up * 220f, Vector2.up*10f, .5f);
    }

    /// <summary>
    /// 点击倒计时按钮开启宝箱
    /// </summary>
    private void OpenGameChest_Step2()
    {
       // Clones the chest window's countdown button. Its click shows text 2333 centred on the
       // overlay and sends a new pointer click to the real button. It then waits for the main
       // window's chest to show goOpen and returns to OpenGameChest_Step1, which takes the open
       // branch this time and saves level 9.
       var target = BaseWndSingleton<WndGameChest,WndGameChestMono>.Instance.mono.btnCountdown;
       Transform btnCountdown = CreateGuideButton(target.transform);
       Extensions.SetClickEvent(btnCountdown.gameObject, () =>
       {
           btnCountdown.gameObject.SetActive(false);
            SetGuideHand(false);
            // rectStep is placed directly here rather than through SetGuideText, so setRectPos is
            // left unchanged; while it is false, KeepPosition does not move this panel.
            CommonFunction.SetTxt(mono.txtStep, (int)2333);
            mono.rectStep.gameObject.SetActive(true);
            mono.rectStep.localPosition=Vector3.zero;
            ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            mono.StartCoroutine(WaitUntil(() =>
            {
                return BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.mono.itemGameChest.goOpen.activeSelf;
            },(() =>
            {
                SetGuideText(0, Vector3.zero);
                OpenGameChest_Step1();
            })));
       });
       // The countdown label on the clone is filled only once chest data exists; it takes the
       // second TextMeshProUGUI under the clone (still hidden then, so inactive ones count) and
       // throws if there is fewer than two.
       mono.StartCoroutine(WaitUntil(() =>
           {
               return BaseWndSingleton<WndGameChest,WndGameChestMono>.Instance.Data!=null;
           },() =>
           {
               string unlockTime = CommonFunction.ParseSecondsToString(BaseWndSingleton<WndGameChest,WndGameChestMono>.Instance.Data.ChestUnlockSec());
               ((TextMeshProUGUI)btnCountdown.GetComponentsInChildren<TextMeshProUGUI>(true)[1]).SetText(unlockTime);
           }));
        SetGuideHandAni(btnCountdown.transform, Vector3.zero, Vector3.down * 160f, Vector2.up*10f, .5f);
    }

    /// <summary>
    /// 使用新的武器
    /// </summary>
    private void UseNewEqiup_Start()
    {
        CreateScrollClicker("Equip", UseNewEqiup_Step1);
    }
    /// <summary>
    /// GetEquipItem fills pos with the slot of the item it returns. pos is later passed to the
    /// equip list so the list opens for that slot.
    /// </summary>
    private void UseNewEqiup_Step1()
    {
        string pos = string.Empty;
        WndItemEquip tempTarget = BaseWndSingleton<WndEquip,WndEquipMono>.Instance.GetEquipItem(ref pos);
        if (tempTarget==null)
        {
            OnClose();
            return;
        }
        // The clone is resized to its own rect through SetSizeWithCurrentAnchors and refilled with
        // the original's Item via SetData. Its click is bound to the clone's imgQuality object,
        // not its root.
        RectTransform btnEquip = CreateGuideButton(tempTarget.transform) as RectTransform;
        Rect temp = btnEquip.rect;
        btnEquip.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, temp.width);
        btnEquip.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, temp.height);
        var item = btnEquip.GetComponent<WndItemEquip>();
        item.SetData(tempTarget.Item);
        Extensions.SetClickEvent(item.imgQuality.gameObject, () =>
        {
            btnEquip.gameObject.SetActive(false);
            SetGuideHand(false);
            BaseWndSingleton<WndEquipList, WndEquipListMono>.Instance.Open(pos);
            mono.StartCoroutine(WaitUntil(() =>
            {
                return BaseWndSingleton<WndEquipList, WndEquipListMono>.Instance.GetWndItem(0) != null;
            }, UseNewEqiup_Step2));
        });
        SetGuideHandAni(btnEquip.transform, Vector3.zero, Vector3.down * 190f, Vector2.up*10f, .5f);
    }
    
    /// <summary>
    /// Uses the first entry of the equip list. The click closes the tutorial, has the list window
    /// handle a click on the real entry, and saves level 10 (Step_UseEquip).
    /// </summary>
    private void UseNewEqiup_Step2()
    {
        WndItemBag tempTarget = BaseWndSingleton<WndEquipList,WndEquipListMono>.Instance.GetWndItem(0);
        if (tempTarget==null)
        {
            OnClose();
            return;
        }
        Transform btnUse= CreateGuideButton(tempTarget.btnUse.transform);
        ClickEventListener.Get(btnUse.gameObject).RegistOnClick((object obj) =>
        {
            btnUse.gameObject.SetActive(false);
            SetGuideHand(false);
            OnClose();
            BaseWndSingleton<WndEquipList,WndEquipListMono>.Instance.ItemOnClick(tempTarget);
            BasePrefData<PlayerData>.Instance.SetGuideStep(Step_UseEquip, "穿戴装备");
        }, tempTarget);
        SetGuideHandAni(btnUse.transform, Vector3.zero, Vector3.down * 160f, Vector2.up*10f, .5f);
    }
    
    
    /// <summary>
    /// 打开商店宝箱
    /// </summary>
    private void OpenShopChest_Start()
    {
        CreateScrollClicker("Shop", OpenShopChest_Step1);
    }
    /// <summary>
    /// Reached at level 11 with the shop unlocked. The click closes the tutorial, opens the
    /// chest-reward window with the chest from GetNewBeeChest(4), saves level 12 and calls
    /// SetIAPActive on the shop window.
    /// </summary>
    private void OpenShopChest_Step1()
    {
        WndItemAdsGift tempAds=BaseWndSingleton<WndAdShop, WndAdShopMono>.Instance.mono.gameChestAd;
        Transform button=CreateGuideButton(tempAds.goBtnAdOpen.transform);
        Extensions.SetClickEvent(button.gameObject, () =>
        {
            button.gameObject.SetActive(false);
            OnClose();
            BaseWndSingleton<WndChestReward, WndChestRewardMono>.Instance.OpenGameChest(BaseRefDataSingleton<RefItemList,ItemData>.Instance.GetNewBeeChest(4));
            BasePrefData<PlayerData>.Instance.SetGuideStep(Step_OpenShopChest, "打开商店宝箱");
            BaseWndSingleton<WndAdShop, WndAdShopMono>.Instance.SetIAPActive();
        });
        SetGuideHandAni(button.transform, Vector3.zero, Vector3.down * 100f, Vector2.up*10f, .5f);
    }
    
    /// <summary>
    /// 一键装备
    /// </summary>
    private void OneKeyEqiup_Start()
    {
        CreateScrollClicker("Equip", OneKeyEqiup_Step1);
    }
    /// <summary>
    /// Reached at level 12. It points at the equip window's btnUse with text 2336 to its left; the
    /// click forwards to that button and saves level 13.
    /// </summary>
    private void OneKeyEqiup_Step1()
    {
        var  target = BaseWndSingleton<WndEquip, WndEquipMono>.Instance.mono.btnUse;
        Transform button=CreateGuideButton(target.transform);
        Extensions.SetClickEvent(button, () =>
        {
            SetGuideText(0, Vector3.zero);
            button.gameObject.SetActive(false);
            OnClose();
            target.gameObject.ExecuteHandler( ExecuteEvents.pointerClickHandler);
            BasePrefData<PlayerData>.Instance.SetGuideStep(Step_OneKeyEquip, "一键装备");
        });
        SetGuideText(2336, Vector3.left * 460f);
        SetGuideHandAni(button.transform, Vector3.forward * 180f, Vector3.up * 120f, Vector2.up*10f, .5f);
    }

    /// <summary>
    /// 升级武器
    /// </summary>
    private void UpgradeWeapon_Start()
    {
        CreateScrollClicker("Equip", UpgradeWeapon_Step1);
    }
    //选中武器
    private void UpgradeWeapon_Step1()
    {
        //选中武器
        BaseWndSingleton<WndEquip, WndEquipMono>.Instance.mono.toggles[0].isOn = true;
        // GetUpgardeItem returns either a WndItemBag or a WndItemEquip, and null closes the
        // tutorial. For a bag entry the click is forwarded to the item itself; for an equipped
        // entry it goes to the item's imgQuality object. Either way, the detail window's upgrade
        // button is guided next.
        MonoBehaviour bag= BaseWndSingleton<WndEquip, WndEquipMono>.Instance.GetUpgardeItem();
        if (bag==null)
        {
            OnClose();
            return;
        }
        Transform button=CreateGuideButton(bag.transform);
        Extensions.SetClickEvent(button.gameObject, () =>
        {
            SetGuideText(0, Vector3.zero);
            button.gameObject.SetActive(false);
            if (bag is WndItemBag itemBag)
            {
                ((MonoBehaviour) itemBag).gameObject.ExecuteHandler( ExecuteEvents.pointerClickHandler);
            }
            else
            {
                var item = ((WndItemEquip) bag);
                  item.imgQuality.gameObject.ExecuteHandler( ExecuteEvents.pointerClickHandler);
            }
            UpgradeWeapon_Step2();
        });
        // Bag entries get the hand from above and the text 85 below the centre. For an equipped
        // entry, the clone's root graphic becomes a raycast target and its imgQuality does not, so
        // the child image does not catch the root's click. That entry gets the hand below and the
        // text 200 below the centre.
        if (bag is WndItemBag)
        {
            SetGuideHandAni(button.transform, Vector3.forward * 180f, new Vector3(125f, 20,0), Vector2.up * 10, .5f);
            mono.rectStep.localPosition=Vector3.down*85f;
        }
        else
        {
            ((MaskableGraphic) button.GetComponent<MaskableGraphic>()).raycastTarget = true;
            ((MaskableGraphic)button.GetComponent<WndItemEquip>().imgQuality).raycastTarget = false;
            SetGuideHandAni(button.transform, Vector3.zero, Vector3.down * 200f, Vector2.up*10f, .5f);
            mono.rectStep.localPosition=Vector3.down*200f;
        }  
        // Text 2337 is set and shown directly. OnOpen, called via CheckStep, has left setRectPos
        // false, so KeepPosition does not move rectStep.
        CommonFunction.SetTxt(mono.txtStep, (int)2337);
        mono.rectStep.gameObject.SetActive(true);
    }
    
    //点击升级
    private void UpgradeWeapon_Step2()
    {
        // Final step of the upgrade guide. The click sets IsEquipUpgraded, so
        // CheckEquipUpgradeStep returns false from then on, then forwards to the real upgrade
        // button. No HandGuideLevel step is saved.
        var target = BaseWndSingleton<WndEquipDetail, WndEquipDetailMono>.Instance.mono.btnUpgrade;
        Transform button=CreateGuideButton(target.transform);
        Extensions.SetClickEvent(button.gameObject, () =>
        {
            SetGuideText(0, Vector3.zero);
            button.gameObject.SetActive(false);
            OnClose();
            IsEquipUpgraded.Value = true;
            target.gameObject.ExecuteHandler(ExecuteEvents.pointerClickHandler);
        });
        SetGuideText(2338, Vector3.left * 450f);
        SetGuideHandAni(button.transform, Vector3.zero, Vector3.down * 160f, Vector2.up*10f, .5f);
    }

    
    /// <summary>
    /// 使用背包装备
    /// </summary>
    private void UseBagEqiup_Start()
    {
        CreateScrollClicker("Equip", UseBagEqiup_Step1);
    }
    private void UseBagEqiup_Step1()
    {
        //选中武器
        BaseWndSingleton<WndEquip, WndEquipMono>.Instance.mono.toggles[0].isOn = true;
        //引导查看装备详情
        WndItemBag bagItem= BaseWndSingleton<WndEquip, WndEquipMono>.Instance.GetBagItem();
        // Reached at level 9 after the first equip tab is selected. GetBagItem supplies the bag
        // entry to open, and null closes the tutorial.
        if (bagItem==null)
        {
            OnClose();
            return;
        }
        // The click opens the real entry's detail window and goes straight to its use button. Text
        // 2334 is placed down and to the right.
        Transform btnDetail=CreateGuideButton(bagItem.transform);
        Extensions.SetClickEvent(btnDetail.gameObject, () =>
        {
            SetGuideText(0, Vector3.zero);
            btnDetail.gameObject.SetActive(false);
            bagItem.gameObject.ExecuteHandler( ExecuteEvents.pointerClickHandler);
            UseBagEqiup_Step2();
        });
        SetGuideText(2334, new Vector3(490,-170,0));
        SetGuideHandAni(btnDetail.transform, Vector3.forward * 180f, new Vector3(125f, 20,0), Vector2.up * 10, .5f);
    }
    //点击装备
    private void UseBagEqiup_Step2()
    {
      // The click closes the tutorial, forwards to the detail window's use button and saves level
      // 10, the same level that UseNewEqiup_Step2 saves.
      var target = BaseWndSingleton<WndEquipDetail, WndEquipDetailMono>.Instance.mono.btnUse;
      Transform btnUse = CreateGuideButton(target.transform);
      Extensions.SetClickEvent(btnUse.gameObject, () =>
        {
            SetGuideText(0, Vector3.zero);
            btnUse.gameObject.SetActive(false);
            OnClose();
            target.gameObject.ExecuteHandler(ExecuteEvents.pointerClickHandler);
            BasePrefData<PlayerData>.Instance.SetGuideStep(Step_UseEquip, "穿戴装备");
        });
        SetGuideText(2335, Vector3.right * 450f);
        SetGuideHandAni(btnUse.transform, Vector3.zero, Vector3.down * 160f, Vector2.up*10f, .5f);
    }
     #endregion
    #region 实现方法
    /// <summary>
    /// Brings up the bottom scroll tab named by key, lowercased for the lookup ("Equip" becomes
    /// "equip"). If the tab is already selected, nextStep runs at once and no clone is made.
    /// Otherwise the tab's red point is hidden, its first child's icon is set to "Icon_{key}2" (for
    /// example "Icon_Equip2"), and a clone stretched to the bottom bar's height is offered for
    /// pressing.
    /// </summary>
    private void CreateScrollClicker(string key,Action nextStep)
    {
        ScrollButton scrollButton= ScrollPanel.instance.GetBtnTransform(key.ToLower());
        Transform target=scrollButton.transform;
        if (scrollButton.selected)
        {
            nextStep?.Invoke();
            return;
        }
        Extensions.SetVisible(target.Find("RedPoint"),false);
        string resName = $"Icon_{key}2";
        CommonFunction.SetSprite(target.GetChild(0).GetComponent<Image>(), resName);
        Transform guideBtn= CreateGuideButton(target);
        if (guideBtn==null)
        {
            OnClose();
            return;
        }
        (guideBtn as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (ScrollPanel.instance.rectBottom as RectTransform).rect.height);
        ClickEventListener.Get(guideBtn.gameObject).RegistOnClick(
            (object obj) =>
            {
            guideBtn.gameObject.SetActive(false);
                SetGuideHand(false);
                target.gameObject.ExecuteHandler(ExecuteEvents.pointerClickHandler);
                // After forwarding the click to the real tab, waits Smooth_Time (0.3 s) for the
                // scroll panel to settle before the next step looks up the section's controls.
                mono.StartCoroutine(WaitForSeconds(Smooth_Time, nextStep));
            });
        // The hand is flipped 180 degrees and sits half the bar height plus 40 above the clone; a
        // 200-high bar puts it 140 up.
        SetGuideHandAni(guideBtn.transform, Vector3.forward*180f, Vector3.up * ((ScrollPanel.instance.rectBottom as RectTransform).rect.height*0.5f+40), Vector2.up*10f, .5f);
    }

    /// <summary>
    /// Unlike WaitUntil below, a null callback is allowed here.
    /// </summary>
    private IEnumerator WaitForSeconds(float delay,Action callback)
    {
        yield return new WaitForSeconds(delay);
        callback?.Invoke();
    }

    //创建一个引导按钮
    Transform CreateGuideButton(Transform target)
    {
        // Copies target under this window so the copy shows above the real UI. It returns null
        // only for a null target.
        if (target == null) return null;
        Transform newBtn = UnityEngine.Object.Instantiate<Transform>(target, target.position, Quaternion.identity,mono.transform);
        // The copy starts hidden and at scale 1. KeepPosition shows it two frame ends later, once
        // it has been snapped onto the original.
        newBtn.gameObject.SetActive(false);
        newBtn.position = target.position;
        newBtn.localScale = Vector3.one;
        mono.StartCoroutine(KeepPosition(newBtn, target));
        // Turns off any BtnScaleMono on the copy so the copy does not run its own press-scale
        // effect.
        var temp = newBtn.GetComponent<BtnScaleMono>();
        if (temp)
        {
            temp.enabled=false;
        }
        return newBtn;
    }

    /// <summary>
    /// Keeps target (the clone) over follow (the original) each frame until the clone is
    /// deactivated, which every click handler here does. While setRectPos is true, it also shows
    /// rectStep: at the local origin when the offset is zero, or else at the clone's local position
    /// plus the offset. For example, a clone at (100, -300) with offset (400, 0) gives (500, -300).
    /// </summary>
    IEnumerator KeepPosition(Transform target, Transform follow)
    {
        yield return new WaitForEndOfFrame();
        target.position = follow.position;
        yield return new WaitForEndOfFrame();
        target.gameObject.SetActive(true);
        while (target.gameObject.activeSelf)
        {
            target.position = follow.position;
            if (setRectPos)
            {
                mono.rectStep.gameObject.SetActive(true);
                if (rectStepOffset == Vector3.zero)
                {
                    mono.rectStep.localPosition = rectStepOffset;
                }
                else
                {
                    mono.rectStep.localPosition = target.localPosition+rectStepOffset;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Offset from the last SetGuideText call; zero means the text is centred rather than placed
    /// relative to the clone.
    /// </summary>
    private Vector3 rectStepOffset;
    /// <summary>
    /// The single hand tween. Each SetGuideHandAni kills the previous one, so only one bob runs at
    /// a time.
    /// </summary>
    private DG.Tweening.Tweener tweener;
    /// <summary>
    /// Current bob offset, written by the tween and read back as its start value.
    /// </summary>
    private Vector2 diffMove;

    /// <summary>
    /// 引导按钮偏移动画
    /// </summary>
    /// <param name="target">按钮</param>
    /// <param name="rotation">旋转角度</param>
    /// <param name="offset">位置偏移</param>
    /// <param name="move">偏移大小</param>
    /// <param name="duration">偏移时间</param>
    void SetGuideHandAni(Transform target, Vector3 rotation, Vector3 offset, Vector2 move,float duration=.5f)
    {
        // Places the hand at the clone's local position plus offset with the given rotation, then
        // starts an endless yoyo tween from zero to move. Each update re-reads the clone's
        // position, so the hand follows it, and adds the tween value on top. With move (0, 10) and
        // 0.5 s, the hand rises 10 units and returns, taking 0.5 s each way. It is made visible
        // only in updates where the clone is active.
        diffMove = Vector2.zero;
        mono.rectPoint.localEulerAngles = rotation;
        mono.rectPoint.localPosition = target.localPosition + offset;
        if (tweener != null)
        {
            tweener.Kill();
        }
        tweener= DOTween.To(() => diffMove, x=>
        {
            if (target.gameObject.activeSelf)
            {
                SetGuideHand(true);
            }
            mono.rectPoint.localPosition = target.localPosition + offset;
            mono.rectPoint.anchoredPosition += x;  // 作为偏移量叠加
            diffMove = x;
        }, move, duration).SetLoops(-1,LoopType.Yoyo);
    }


    /// <summary>
    /// Waits until predicate is true, checked each frame by Unity's WaitUntil, then invokes cb. cb
    /// must not be null.
    /// </summary>
    IEnumerator WaitUntil(Func<bool> predicate, Action cb) {
        yield return new WaitUntil(predicate);
        cb.Invoke();
    }

    /// <summary>
    /// lang is a text id for txtStep. 0 clears and hides the text panel and stops KeepPosition from
    /// placing it; any other id shows the text with setRectPos true. The offset is stored in both
    /// cases.
    /// </summary>
    void SetGuideText(int lang,Vector3 offset)
    {
        rectStepOffset = offset;
        if(lang == 0)
        {
            setRectPos = false;
            CommonFunction.SetTxt(mono.txtStep,string.Empty);
            mono.rectStep.gameObject.SetActive(false);
            return;
        }
        setRectPos = true;
        CommonFunction.SetTxt(mono.txtStep,lang);
    }
    /// <summary>
    /// Shows or hides the pointing hand only; the running tween is left as it is.
    /// </summary>
    void SetGuideHand(bool value)
    {
        mono.rectPoint.gameObject.SetVisible(value);
    }
    #endregion
}
