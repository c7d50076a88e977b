/*
 * Drives the role screen: a grid of every role from the role table, a dance model of the selected
 * role, its attributes and score, and buttons to upgrade the player level or to improve, unlock or
 * switch to a role. OnOpen rebuilds the grid, and the grid's item callback auto-selects the
 * current role. Selection sets data, and RefreshLocalText then rebuilds all texts and button
 * states from it. Each purchase handler spends its cost through a CommonFunction helper and
 * refreshes in the callback. Level ups set playScoreAni so the score coroutine animates the
 * change.
 */
using DG.Tweening;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 角色界面
/// </summary>
public class WndRole : BaseWndSingleton<WndRole, WndRoleMono>
{
    private UIModelRenderer modelRenderer;
    /// <summary>
    /// Role selected in the grid; null after InitRoleScrollView until the grid builds the current
    /// role's item. Every refresh and button handler reads it.
    /// </summary>
    private RoleData data;
    /// <summary>
    /// Player attributes from the last RefreshLocalText with the selected role's main attribute
    /// merged in; also passed to the detail window.
    /// </summary>
    private List<PlayerBag.Attr> _attrs;
    /// <summary>
    /// Attributes shown in mono.txtAttr, by index.
    /// </summary>
    private List<AttrType> _attrShown = new List<AttrType>()
    {
        AttrType.Health,
        AttrType.Attack,
        AttrType.Vitality
    };
    /// <summary>
    /// All roles from the role table, copied on first open and kept; grid indices map directly into
    /// it.
    /// </summary>
    private List<RoleData> Data;
    private WndItemRole lastItem;
    public override void OnInit(WndRoleMono _T2)
    {
        base.OnInit(_T2);

        //创建3D模型渲染器
        modelRenderer = UIModelRenderer.Create(mono.goModelRoot, 460, 615);

        //注册按钮事件
        mono.btnImprove.SetClickEvent(ImproveOnClick);
        // The click argument picks the upgrade path: 0 spends experience, -1 watches an ad, 1
        // spends 50 of another currency. UpgradeOnClick branches on its sign.
        mono.btnUpgrade.SetClickEvent(UpgradeOnClick, 0);
        mono.goAdsUpgrade.SetClickEvent(UpgradeOnClick, -1);
        mono.goDiamondUpgrade.SetClickEvent(UpgradeOnClick, 1);
        mono.btnSwitch.SetClickEvent(SwitchOnClick);
        mono.btnUnlock.SetClickEvent(UnlockOnClick);
        mono.btnBag.SetClickEvent(BaseWndSingleton<WndBag, WndBagMono>.Instance.OnOpen);

        mono.btnDetail.SetClickEvent(() =>
        {
            WndRoleDeatil.Instance.Open(_attrs);
        });
        mono.btnDetail.SetVisible(false);
    }
    protected override void AddListener()
    {
        base.AddListener();
        Messenger.AddListener("RefreshLocalText", RefreshLocalText);
        // A currency change runs the same full refresh, so costs and red dots follow the new
        // balances.
        Messenger.AddListener("RefreshCurrency", RefreshLocalText);
        Messenger<int>.AddListener("RefreshPlayerScore", RefreshPlayerScore);
    }
    protected override void RemoveListener()
    {
        base.RemoveListener();
        Messenger.RemoveListener("RefreshLocalText", RefreshLocalText);
        Messenger.RemoveListener("RefreshCurrency", RefreshLocalText);
        Messenger<int>.RemoveListener("RefreshPlayerScore", RefreshPlayerScore);
    }
    public override void OnOpen()
    {
        base.OnOpen();
        InitRoleScrollView();
    }

    public void SetModel()
    {
        //引导期间不加载待机角色
        if (WndToutorial.FristLogin)
        {
            return;
        }

        // Loads the asset named Model + _Dance. The callback may run later, so it re-checks the
        // asset and the renderer before instantiating a copy and handing it to the renderer.
        AddressableLoader.Load<GameObject>(data.Model + "_Dance", (GameObject model) =>
        {
            if (model == null || modelRenderer == null)
            {
                return;
            }
            model = Object.Instantiate(model, Vector3.zero, Quaternion.identity);

            //设置模型
            modelRenderer.SetModel(model, 5);
        });
    }

    /// <summary>
    /// Central refresh for the selected role: texts, attribute values, main attribute, button
    /// states and the role tab red dot. It dereferences data, so it needs a selection first.
    /// </summary>
    private void RefreshLocalText()
    {
        mono.StopAllCoroutines();

        mono.txtRole.SetTxt("Lv." + (BasePrefData<PlayerData>.Instance.Level).ToString());
        mono.txtName.SetTxt(data.Name_Local);
        mono.txtRoleView.SetTxt(1007.GetTxt());

        //属性信息
        _attrs = BasePrefData<PlayerRole>.Instance.GetPlayerAttr();
        mono.StopAllCoroutines();
        // Stopping coroutines first cancels a score animation still running from an earlier
        // refresh.
        mono.StartCoroutine(SetAttrScore(_attrs.GetScore()));
        for (int i = 0; i < mono.txtAttr.Length; i++)
        {
            if (i < _attrShown.Count)
            {
                AttrType attrType = _attrShown[i];
                var attr = _attrs.Find(a => a.Id == (int)attrType);
                var per = _attrs.GetPerVal(attrType);
                // The flat value is scaled by its percent bonus and rounded: Val 200 with 15
                // percent gives 230. A missing attribute shows 0.
                var val = attr != null ? Mathf.RoundToInt(attr.Val * (1 + per * 0.01f)) : 0;
                mono.txtAttr[i].SetTxt(val.ToString());
            }
            else
            {
                mono.txtAttr[i].SetTxt(string.Empty);
            }
        }

        //主属性
        var info = BasePrefData<PlayerRole>.Instance.Get(data.Id);
        // A role the player does not own shows its main attribute at quality 1.
        int quality = 1;
        if (info != null)
        {
            quality = info.Quality;
        }
        var mainAttr = data.GetMainAttr(quality);
        if (mainAttr != null)
        {
            // The localized attribute line is filled with the value, and its spaces become plus
            // signs.
            mono.txtMainAttr.SetTxt(2283.GetTxt(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(1300 + (int)mainAttr.Id, mainAttr.Val).Replace(" ", "+")));
            // The score was already computed above, so this merge only changes what the detail
            // window lists: the value is added to a matching entry or appended as a new one.
            var mainAttr2 = _attrs.Find(i => i.Id == mainAttr.Id);
            if (mainAttr2 != null)
            {
                mainAttr2.Val += mainAttr.Val;
            }
            else
            {
                _attrs.Add(mainAttr);
            }
        }
        else
        {
            mono.txtMainAttr.SetTxt(string.Empty);
        }

        //功能按钮
        if (info != null)
        {
            mono.btnImprove.SetVisible(true);
            SetImproveState(info);
        }
        else
        {
            mono.btnImprove.SetVisible(false);
        }
        // The current role gets the level up buttons, another owned role gets the switch button,
        // and an unowned role gets the unlock button with its cost.
        if (data.Id == BasePrefData<PlayerRole>.Instance.Current)
        {
            SetUpgradeState(info);
            mono.txtBag.SetTxt(2200.GetTxt());
            mono.goRedPointBag.SetVisible(false);
            mono.btnSwitch.SetVisible(false);
            mono.btnUnlock.SetVisible(false);
        }
        else
        {
            mono.btnUpgrade.SetVisible(false);
            mono.goAdsUpgrade.SetVisible(false);
            mono.goDiamondUpgrade.SetVisible(false);
            if (info != null)
            {
                mono.btnSwitch.SetVisible(true);
                mono.btnUnlock.SetVisible(false);
                mono.txtSwitch.SetTxt(2206.GetTxt());
            }
            else
            {
                mono.btnSwitch.SetVisible(false);
                mono.btnUnlock.SetVisible(true);
                SetUnlockState();
            }
        }

        //红点
        if (Data != null)
        {
            // The red dot is lit when experience covers the next level, or when any unowned role
            // has enough copies to unlock at the same half-of-Improve cost used in SetUnlockState.
            // The first match broadcasts and returns.
            if (BasePrefData<PlayerData>.Instance.InfiniteExp >= BasePrefData<PlayerData>.Instance.GetUpgradeCost(0))
            {
                Messenger<string>.Broadcast("RefreshRedDot_ROLE", "1");
                return;
            }
            foreach (var item in Data)
            {
                if (!BasePrefData<PlayerRole>.Instance.Exists(item.Id))
                {
                    int count = BasePrefData<PlayerBag>.Instance.GetCount(item.Id);
                    int cost = Mathf.CeilToInt(item.Improve * 0.5f);
                    if (count >= cost)
                    {
                        Messenger<string>.Broadcast("RefreshRedDot_ROLE", "1");
                        return;
                    }
                }
            }
        }
        // Otherwise the red dot is cleared with an empty string.
        Messenger<string>.Broadcast("RefreshRedDot_ROLE", "");
    }
    private void InitRoleScrollView()
    {
        if (Data == null)
        {
            Data = new List<RoleData>();
            Data.AddRange(BaseRefDataSingleton<RefRoleList, RoleData>.Instance.refList);
        }

        // Clearing the selection lets the grid callback auto-select the current role when its item
        // is built.
        data = null;
        mono.LoopListView.InitGridView(Data.Count, OnGetItemByRowColumn);
        mono.LoopListView.RefreshAllShownItem();
    }
    public void RefreshRoleView()
    {
        mono.LoopListView.RefreshAllShownItem();
    }
    private SuperScrollView.LoopGridViewItem OnGetItemByRowColumn(SuperScrollView.LoopGridView gridView, int index, int row, int column)
    {
        if (index < 0 || index >= Data.Count)
        {
            return null;
        }
        var item = gridView.NewListViewItem(gridView.ItemPrefabDataList[0].mItemPrefab.name);
        var roleData = Data[index];
        var wndRoleItem = item.GetComponent<WndItemRole>();
        wndRoleItem.SetData(roleData);
        // The handler is registered once per pooled item and passes the item itself, so a click
        // selects whatever role SetData last gave that item.
        if (!item.IsInitHandlerCalled)
        {
            item.IsInitHandlerCalled = true;
            wndRoleItem.SetClickEvent(ItemOnSelect, wndRoleItem);
        }

        // Only while data is still null, so just the first build of the current role's item
        // selects it.
        if (data == null && roleData.Id == BasePrefData<PlayerRole>.Instance.Current)
        {
            ItemOnSelect(wndRoleItem);
        }
        // Items are recycled, so the highlight is recomputed on every build.
        wndRoleItem.goSelect.SetActive(data != null && wndRoleItem.Data == data);
        return item;
    }
    private void ItemOnSelect(object obj)
    {
        if (lastItem != null)
        {
            // Clicking the already selected item does nothing.
            if (lastItem == obj as WndItemRole && data != null && lastItem.Data == data)
            {
                return;
            }
            lastItem.goSelect.SetActive(false);
        }
        lastItem = obj as WndItemRole;
        if (lastItem == null)
        {
            return;
        }
        lastItem.goSelect.SetActive(true);
        data = lastItem.Data;

        RefreshLocalText();
        SetModel();
    }
    private void SetImproveState(PlayerRole.Info info)
    {
        // Quality 5 hides the improve button entirely.
        if (info.Quality == 5)
        {
            mono.btnImprove.SetVisible(false);
            return;
        }
        int cost = info.GetImproveCost(data);

        int count = BasePrefData<PlayerBag>.Instance.GetCount(data.Id);
        mono.txtImproveCost.SetTxt(count + "/" + cost);

        mono.imgImprove.SetSprite(BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(data.Id).IconName);
        mono.txtImproveCost.transform.parent.ForceRebuildLayout();

        // Each quality step needs 40 player levels. At level 85, floor(85/40) = 2, so quality 1 or
        // 2 can improve; quality 3 shows text 2067 with level 120 and no red dot.
        if (Mathf.FloorToInt(BasePrefData<PlayerData>.Instance.Level / 40f) >= info.Quality)
        {
            mono.btnImprove.SetVisible(true);
            mono.txtImprove.SetTxt(2066.GetTxt());
            mono.goRedPointImprove.SetVisible(count >= cost);
        }
        else
        {
            mono.txtImprove.SetTxt(2067.GetTxt(info.Quality * 40));

            mono.goRedPointImprove.SetVisible(false);
        }
    }
    private void SetUpgradeState(PlayerRole.Info info)
    {
        // At every tenth level, such as 30, only the ad button is shown.
        if (BasePrefData<PlayerData>.Instance.Level % 10 == 0)
        {
            mono.btnUpgrade.SetVisible(false);
            mono.goAdsUpgrade.SetVisible(true);
            mono.txtAdsUpgrade.SetTxt(2068.GetTxt());
            mono.txtAdsUpgrade.transform.parent.ForceRebuildLayout();
            mono.goDiamondUpgrade.SetVisible(false);
            return;
        }
        mono.goAdsUpgrade.SetVisible(false);
        mono.goDiamondUpgrade.SetVisible(false);
        mono.btnUpgrade.SetVisible(true);
        mono.txtUpgrade.SetTxt(2205.GetTxt());
        InfiniteNumber cost = BasePrefData<PlayerData>.Instance.GetUpgradeCost(0);
        // The red dot shows when stored experience covers the next level's cost.
        mono.goRedPointUpgrade.SetVisible(BasePrefData<PlayerData>.Instance.InfiniteExp >= cost);
        mono.txtUpgradeCost.SetTxt(cost.ToKMG());
        mono.txtUpgradeCost.ForceRebuildLayout(true);
    }
    private void SetUnlockState()
    {
        mono.txtUnlock.SetTxt(2207.GetTxt());

        // Unlocking costs half the role's Improve value rounded up: Improve 15 costs 8 copies.
        int cost = Mathf.CeilToInt(data.Improve * 0.5f);

        int count = BasePrefData<PlayerBag>.Instance.GetCount(data.Id);
        mono.txtUnlockCost.SetTxt(count + "/" + cost);

        mono.imgUnlock.SetSprite(BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(data.Id).IconName);
        mono.imgUnlock.transform.parent.ForceRebuildLayout();

        mono.goRedPointUnlock.SetVisible(count >= cost);
    }

    private void ButtonSetActive(GameObject go, bool value)
    {
        go.GetComponent<MaskableGraphic>().raycastTarget = value;
    }
    private void ImproveOnClick()
    {
        // The improve button is visible only for owned roles, so Get is expected to find the role
        // here. Too few copies shows hint 2320.
        if (BasePrefData<PlayerRole>.Instance.Get(data.Id).GetImproveCost(data) > BasePrefData<PlayerBag>.Instance.GetCount(data.Id))
        {
            WndHint.Instance.Show(2320);
            return;
        }
        int count = BasePrefData<PlayerRole>.Instance.Get(data.Id).GetImproveCost(data);
        // The callback runs Improve, then refreshes this window and the grid item before showing
        // the result window.
        CommonFunction.ProcessingPlayerItem(data.Id, count, false, () =>
        {
            BasePrefData<PlayerRole>.Instance.Improve(data.Id);
            RefreshLocalText();
            if (lastItem != null)
            {
                lastItem.SetData(data);
            }
            WndUpgradeResult.Instance.Open_Improve(data);
            MgrMusic.Instance.SoundPlayShot("Clip_LevelUp", MgrMusic.PlayType.Normal, 1);
        });
    }
    private void UpgradeOnClick(object obj)
    {
        // obj is the boxed int given at registration in OnInit.
        int type = (int)obj;

        //看广告
        if (type < 0)
        {
            AdsManager.instance.ShowRewardVideo(ADType.Ads_Role_LevelUp, new Callback(() =>
            {
                OnLevelUp(true);
            }));
            return;
        }

        //花钱1%突破
        if (type > 0)
        {
            CommonFunction.ProcessingPlayerCT(50, false, () =>
            {
                OnLevelUp(true);
            });
            
            return;
        }

        //升级
        CommonFunction.ProcessingPlayerExp(BasePrefData<PlayerData>.Instance.GetUpgradeCost(0), false, () =>
        {
            OnLevelUp(false);
        });
    }

    /// <param name="isBreak">1%突破，属性显示变化</param>
    private void OnLevelUp(bool isBreak)
    {
        // Set before the refresh so that SetAttrScore animates from the old score and broadcasts
        // the new one.
        playScoreAni = true;
        BasePrefData<PlayerData>.Instance.Upgrade();
        RefreshLocalText();
        MgrMusic.Instance.SoundPlayShot("Clip_LevelUp", MgrMusic.PlayType.Normal, 1);
        if (isBreak)
        {
            // Only ad and currency level ups open the result window.
            WndUpgradeResult.Instance.Open_Normal(data);
        }
    }

    private void SwitchOnClick()
    {
        if (!BasePrefData<PlayerRole>.Instance.Exists(data.Id))
        {
            return;
        }
        // The previous current role is kept so its grid item can be redrawn after the switch.
        int lastId = BasePrefData<PlayerRole>.Instance.Current;
        BasePrefData<PlayerRole>.Instance.SetCurrent(data.Id);
        WndNewMain.Instance.SetModel();
        RefreshLocalText();

        mono.LoopListView.RefreshItemByItemIndex(Data.FindIndex(i => i.Id == lastId));
        if (lastItem != null)
        {
            lastItem.SetData(data);
        }
    }
    private void UnlockOnClick()
    {
        if (BasePrefData<PlayerRole>.Instance.Exists(data.Id))
        {
            return;
        }
        // Same cost rule as SetUnlockState and the red dot check.
        int cost = Mathf.CeilToInt(data.Improve * 0.5f);
        if (BasePrefData<PlayerBag>.Instance.GetCount(data.Id) < cost)
        {
            WndHint.Instance.Show(2320);
            return;
        }
        CommonFunction.ProcessingPlayerItem(data.Id, cost, false, () =>
        {
            BasePrefData<PlayerRole>.Instance.Unlock(data.Id);
            RefreshLocalText();
            if (lastItem != null)
            {
                lastItem.SetData(data);
            }
        });
    }
    /// <summary>
    /// Score shown last; it is 0 before the first display, which skips the animation.
    /// </summary>
    private int lastScore;
    private bool playScoreAni = false;
    /// <summary>
    /// When playScoreAni is set, animates the score from lastScore to score over 0.5 seconds: from
    /// 1000 to 1200, a quarter second in shows 1100. It always ends on the final score and clears
    /// the flag.
    /// </summary>
    public IEnumerator SetAttrScore(int score)
    {
        if (playScoreAni)
        {
            // RefreshPlayerScore in this window also listens to this message.
            Messenger<int>.Broadcast("RefreshPlayerScore", score);
        }

        var unitTime = 0.5f;
        float deltaTime = 0;
        while (lastScore > 0 && playScoreAni && deltaTime < unitTime)
        {
            deltaTime += Time.deltaTime;
            var num = Mathf.RoundToInt(Mathf.Lerp(lastScore, score, deltaTime / unitTime));
            mono.txtScore.SetTxt(2240.GetTxt(num.ToString()));
            yield return new WaitForEndOfFrame();
        }
        mono.txtScore.SetTxt(2240.GetTxt(score.ToString()));
        lastScore = score;
        playScoreAni = false;
    }
    /// <summary>
    /// Writes a broadcast score into this window's score text.
    /// </summary>
    private void RefreshPlayerScore(int score)
    {
        mono.txtScore.SetTxt(2240.GetTxt(score.ToString()));
    }
}
