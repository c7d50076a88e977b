/*
 * Drives the buff pick-one-of-three window on the shared WndAdConfirmationMono view, hiding the
 * weapon template. OnOpen clears Data and deals three random buffs. The player either taps one
 * card, which makes WndItemBuffMono call Choose, or watches a reward video to take all three
 * through GetAll. Both paths add to Data, record the task, report the choice and close, and
 * closing always loads the game scene. OpenRole reuses the same view for a role card instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static CommonFunction;

public class WndAdBuffConfirmation : BaseWndSingleton<WndAdBuffConfirmation, WndAdConfirmationMono>
{
    /// <summary>
    /// Collected buffs as type/value pairs; cleared on each OnOpen, so it holds only the picks from
    /// the latest opening.
    /// </summary>
    public List<PlayerBag.Attr> Data { get; private set; } = new List<PlayerBag.Attr>();

    List<WndItemBuffMono> lstItem;

    public override void OnInit(WndAdConfirmationMono _wnd)
    {
        base.OnInit(_wnd);
        mono.btnClose.SetClickEvent(OnClose);
        mono.btnRandom.SetClickEvent(GetAll);
        lstItem = new List<WndItemBuffMono>();
        mono.wndItemWeapon.SetVisible(false);
    }

    public override void OnOpen()
    {
        Data.Clear();
        SetTxt(mono.txtTitle, 2268);
        SetTxt(mono.txtClose, 2269);
        SetBuffGrid();
        mono.transGrid.SetVisible(true);
        mono.goDesc.SetActive(false);
        mono.btnRandom.SetActive(true);
        SetTxt(mono.txtRandom, 2076); //全要
        mono.goTitle.SetActive(false);
        mono.btnClose.SetActive(false);
        mono.goRole.SetActive(false);
        base.OnOpen();
    }

    public override void OnClose()
    {
        base.OnClose();
        SingletonManager.Ins.LoadGameScene();
    }

    /// <summary>
    /// Draws without repeats: each picked buff is removed from the candidate list, so the three
    /// cards differ and the list needs at least three entries with Quality above zero.
    /// </summary>
    public void SetBuffGrid()
    {
        mono.goGuide.SetActive(false);
        // The scene's template card is seeded once as the first entry of lstItem.
        if (lstItem.Count == 0)
        {
            lstItem.Add(mono.wndItemBuff);
        }

        List<AdsBuffData> list = BaseRefDataSingleton<RefAdsBuffList, AdsBuffData>.Instance.
            refList.FindAll(i => i.Quality > 0);

        for (int i = 0; i < 3; i++)
        {
            AdsBuffData data = list[RandomTool.Range(0, list.Count)];
            list.Remove(data);
            WndItemBuffMono item = GetNewItem(ref lstItem, i, mono.transGrid, mono.wndItemBuff);
            item.SetData(data);
            item.SetDisable(false);
        }
    }

    private void GetAll()
    {
        AdsManager.instance.ShowRewardVideo(ADType.Ads_GetAllBuff, new Callback(() =>
        {
            // Takes every card in lstItem, which after SetBuffGrid holds the three dealt buffs.
            for (int i = 0; i < lstItem.Count; i++)
            {
                var data = lstItem[i].Data;
                Data.Add(new PlayerBag.Attr() { Id = data.TypeInt, Val = data.Value });
            }
            // Counts three buffs towards the task, against one in Choose.
            MgrTask.Record(MgrTask.TaskType.GetBuff, string.Empty, 3); //B2-1，选择增益次数，任意正增益数
            // Reports 0 as the final choice because all three were taken; the indexed reads need
            // lstItem to hold three cards.
            EventReportManager.Ins.ReportMelravan("melravan_game_battlechoose",
            new KeyValuePair<string, object>("battletype", "武器三选一"), //战斗类型
            new KeyValuePair<string, object>("mapid", 0), //地图id
            new KeyValuePair<string, object>("chooseid1", lstItem[0].Data?.ID), //选择序号id1
            new KeyValuePair<string, object>("chooseid2", lstItem[1].Data?.ID), //选择序号id2
            new KeyValuePair<string, object>("chooseid3", lstItem[2].Data?.ID), //选择序号id3
            new KeyValuePair<string, object>("finalchoose", 0) //最终选择序号id
            );

            OnClose();
        }));
    }

    /// <summary>
    /// Switches the view to a role card: grid and buttons are hidden and the role becomes
    /// MainPlayerRole. Its first main attribute is shown from language entry 1300 + attribute id,
    /// with spaces replaced by "+".
    /// </summary>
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

        // Tapping the role closes through base.OnClose and loads the game scene directly.
        mono.goRole.SetClickEvent(() =>
        {
            base.OnClose();
            SingletonManager.Ins.LoadGameScene();
        });
        base.OnOpen();
    }

    /// <summary>
    /// Called by a buff card's click after the card has checked that it is not masked.
    /// </summary>
    public void Choose(AdsBuffData data)
    {
        MgrTask.Record(MgrTask.TaskType.GetBuff, string.Empty, 1); //B2-1，选择增益次数，任意正增益数
        Data.Add(new PlayerBag.Attr() { Id = data.TypeInt, Val = data.Value });
        EventReportManager.Ins.ReportMelravan("melravan_game_battlechoose",
            new KeyValuePair<string, object>("battletype", "武器三选一"), //战斗类型
            new KeyValuePair<string, object>("mapid", 0), //地图id
            new KeyValuePair<string, object>("chooseid1", lstItem[0].Data?.ID), //选择序号id1
            new KeyValuePair<string, object>("chooseid2", lstItem[1].Data?.ID), //选择序号id2
            new KeyValuePair<string, object>("chooseid3", lstItem[2].Data?.ID), //选择序号id3
            new KeyValuePair<string, object>("finalchoose", data.ID) //最终选择序号id
            );
        OnClose();
    }
}
