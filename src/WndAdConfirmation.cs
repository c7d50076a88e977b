/*
 * Runs the weapon pick-one-of-three window on the shared view, hiding the buff template. A
 * persisted counter, WeaponFreeCount, starts at 2 and decides the mode. At the full count a fixed
 * guided set is shown, with only the middle weapon selectable and preselected. While free picks
 * remain the cards are free; after that each card needs a reward video, unless a reroll video is
 * watched, which makes all cards free. Closing spends one free pick and loads the guide weapon
 * scene or the game scene, depending on the static Guide flag set when the grid was built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static CommonFunction;

public class WndAdConfirmation : BaseWndSingleton<WndAdConfirmation, WndAdConfirmationMono>
{
    List<WndItemWeaponMono> lstItem;
    const int WeaponFreeCount = 2;
    /// <summary>
    /// Stored across sessions; copied into count once at OnInit and written back only when OnClose
    /// decrements it.
    /// </summary>
    PrefValue<int> freeCount = new PrefValue<int>("WeaponFreeCount", WeaponFreeCount);
    int count = 0;

    public override void OnInit(WndAdConfirmationMono _wnd)
    {
        base.OnInit(_wnd);
        mono.btnClose.SetClickEvent(OnClose);
        mono.btnRandom.SetClickEvent(OnRandom);
        lstItem = new List<WndItemWeaponMono>();
        mono.wndItemBuff.SetVisible(false);
        count = freeCount.Value;
    }

    public override void OnOpen()
    {
        SetTxt(mono.txtTitle, 2268);
        SetTxt(mono.txtClose, 2269);
        SetWeaponGrid();

        // With free picks left, the description replaces the title, close button and reroll
        // button. For example, count 1 shows text 2280 and no reroll, while count 0 shows the
        // title, close button and reroll labelled 2074.
        if (count > 0)
        {
            mono.goDesc.SetActive(true);
            SetTxt(mono.txtDesc, 2280);
            mono.btnRandom.SetActive(false);
        }
        else
        {
            mono.goDesc.SetActive(false);
            mono.btnRandom.SetActive(true);
            SetTxt(mono.txtRandom, 2074);
        }
        mono.goTitle.SetActive(!mono.goDesc.activeSelf);
        mono.btnClose.SetActive(!mono.goDesc.activeSelf);
        mono.goRole.SetActive(false);
        base.OnOpen();
    }

    public override void OnClose()
    {
        base.OnClose();

        // Spends a free pick only while some remain, so count never goes below zero.
        if (count > 0)
        {
            count--;
            freeCount.Value = count;
        }

        // Guide reflects the grid built on this opening, since SetWeaponGrid set it before the
        // decrement above.
        if (Guide)
        {
            LoadingCanvas.Instance.SetWait(true);
            SingletonManager.Ins.LoadGuideWponScene();
        }
        else
        {
            SingletonManager.Ins.LoadGameScene();
        }
       
    }

    /// <summary>
    /// Static so other code can read it; reset to false every time the grid is built.
    /// </summary>
    public static bool Guide = false;
    public void SetWeaponGrid()
    {
        Guide = false;
        if (lstItem.Count == 0)
        {
            lstItem.Add(mono.wndItemWeapon);
        }
        // Only the opening with no free pick spent shows the guided set of weapon ids 2, 3 and 5.
        if (count == WeaponFreeCount)
        {
            Guide = true;
            int[] wpons = new int[] { 2, 3, 5 };
            for (int i = 0; i < 3; i++)
            {
                AdsWeaponData data = BaseRefDataSingleton<RefAdsWeaponList, AdsWeaponData>.Instance.Get(wpons[i]);
                WndItemWeaponMono item = GetNewItem(ref lstItem, i, mono.transGrid, mono.wndItemWeapon);
                item.SetData(data);
                item.goAd.SetActive(false);
                // Side cards are masked, so the middle weapon is the only tap target and is
                // already the selected weapon.
                if (i != 1)
                {
                    item.SetDisable(true);
                }
                else
                {
                    item.SetDisable(false);
                    SingletonManager.Ins.MainPlayerWeapon = data.Model;
                }
            }
            mono.goGuide.SetActive(true);
        }
        else
        {
            mono.goGuide.SetActive(false);
            List<AdsWeaponData> list = BaseRefDataSingleton<RefAdsWeaponList, AdsWeaponData>.Instance.GetUnlockData();
            for (int i = 0; i < 3; i++)
            {
                // Fewer than three unlocked weapons leave fewer cards filled.
                if (list.Count == 0) { break; }
                AdsWeaponData data = list[RandomTool.Range(0, list.Count)];
                list.Remove(data);
                WndItemWeaponMono item = GetNewItem(ref lstItem, i, mono.transGrid);
                item.SetData(data);
                // Ad markers appear only once the free picks are used up.
                item.goAd.SetActive(count <= 0);
                item.SetDisable(false);
            }
        }
    }

    private void OnRandom()
    {
        AdsManager.instance.ShowRewardVideo(ADType.Ads_RefreshWeapon, new Callback(() =>
        {
            SetWeaponGrid();
            // Clears every ad marker after the reroll video, making all cards free.
            for (int i = 0; i < lstItem.Count; i++)
            {
                lstItem[i].goAd.SetActive(false); //All free
            }
        }));
    }

    public void OpenRole(int roleId = 1002)
    {
        mono.goDesc.SetActive(true);
        SetTxt(mono.txtDesc, 2286);
        mono.goTitle.SetActive(false);
        mono.btnClose.SetActive(false);
        mono.btnRandom.SetActive(false);
        mono.transGrid.SetVisible(false);
        mono.goGuide.SetActive(true);
        mono.goRole.SetActive(true);
        RoleData data = BaseRefDataSingleton<RefRoleList, RoleData>.Instance.Get(roleId);
        mono.txtRoleName.SetText(data.Name_Local);
        var attr = data.GetMainAttr(1);
        SetTxt(mono.txtRoleAttr, 2283, BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(1300 + attr.Id, attr.Val).Replace(" ", "+"));
        SingletonManager.Ins.MainPlayerRole = roleId;

        // base.OnClose skips the free-pick decrement and the guide-scene branch of OnClose.
        mono.goRole.SetClickEvent(() =>
        {
            base.OnClose();
            SingletonManager.Ins.LoadGameScene();
        });
        base.OnOpen();
    }

    /// <summary>
    /// WndItemWeaponMono calls this before OnClose, so during the guided round count still equals
    /// WeaponFreeCount and nothing is reported; a report also needs exactly three cards.
    /// </summary>
    public void ReportChoose(int id)
    {
        if (count == WeaponFreeCount) return;
        if (lstItem.Count != 3) return;
        EventReportManager.Ins.ReportMelravan("melravan_game_battlechoose",
            new KeyValuePair<string, object>("battletype", "武器三选一"), //战斗类型
            new KeyValuePair<string, object>("mapid", 0), //地图id
            new KeyValuePair<string, object>("chooseid1", lstItem[0].Data?.ID), //选择序号id1
            new KeyValuePair<string, object>("chooseid2", lstItem[1].Data?.ID), //选择序号id2
            new KeyValuePair<string, object>("chooseid3", lstItem[2].Data?.ID), //选择序号id3
            new KeyValuePair<string, object>("finalchoose", id) //最终选择序号id
            );
    }
}
