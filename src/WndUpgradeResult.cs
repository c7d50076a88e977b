/*
 * Shows a before-and-after comparison after a relic, role or bag item upgrade, with an optional
 * reward row. Each Open_ method fills wndItemOld and wndItemNew, sets the title and calls OnOpen,
 * which hides the reward row. SetReward must therefore run after opening for the row to stay
 * visible.
 */
using UnityEngine;

public class WndUpgradeResult : BaseWndSingleton<WndUpgradeResult, WndUpgradeResultMono>
{
    public override void OnInit(WndUpgradeResultMono _T2)
    {
        base.OnInit(_T2);
        mono.btnClose.SetClickEvent(OnClose);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        CommonFunction.SetTxt(mono.txtClose, 1107);
        mono.goReward.SetActive(false);
    }

    private void OnOpenImprove()
    {
        CommonFunction.SetTxt(mono.txtTilte, 2215);
        OnOpen();
    }

    private void OnOpenUpgrade()
    {
        CommonFunction.SetTxt(mono.txtTilte, 2214);
        OnOpen();
    }

    public void Open_Normal(RelicData data)
    {
        var info = BasePrefData<PlayerRelic>.Instance.Get(data.Id);

        mono.wndItemNew.SetData(info);
        // The old view is rebuilt from current progress with one level less, e.g. Level 21 is
        // compared with 20.
        var infoOld = new PlayerRelic.Info()
        {
            Id = info.Id,
            Level = info.Level-1,
            Quality = info.Quality
        };
        mono.wndItemOld.SetData(infoOld);
        OnOpenUpgrade();
    }

    public void Open_Improve(RelicData data)
    {
        var info = BasePrefData<PlayerRelic>.Instance.Get(data.Id);
        mono.wndItemNew.SetData(info);
        // For an improve the level stays the same and quality drops by one, e.g. Quality 3 is
        // compared with 2.
        var infoOld = new PlayerRelic.Info()
        {
            Id = info.Id,
            Level = info.Level,
            Quality = info.Quality-1
        };
        mono.wndItemOld.SetData(infoOld);

        OnOpenImprove();
    }

    public void Open_Normal(RoleData data)
    {
        var info = BasePrefData<PlayerRole>.Instance.Get(data.Id);
        // Role levels come from the player's level, not from the role's saved info.
        mono.wndItemNew.SetData(info, BasePrefData<PlayerData>.Instance.Level, info.Quality);
        mono.wndItemOld.SetData(info, BasePrefData<PlayerData>.Instance.Level - 1, info.Quality);
        OnOpenUpgrade();
    }

    public void Open_Improve(RoleData data)
    {
        var info = BasePrefData<PlayerRole>.Instance.Get(data.Id);
        mono.wndItemNew.SetImproveData(info, BasePrefData<PlayerData>.Instance.Level, info.Quality);
        mono.wndItemOld.SetImproveData(info, BasePrefData<PlayerData>.Instance.Level, info.Quality - 1);

        OnOpenImprove();
    }

    public void Open_Normal(PlayerBag.Item data)
    {
        mono.wndItemOld.SetData(data);
        // The old side shows the item as passed in; the new side shows the bag's current entry
        // found by its Uid.
        mono.wndItemNew.SetData(BasePrefData<PlayerBag>.Instance.Get(data.Uid));
        CommonFunction.SetTxt(mono.txtTilte, 2216);
        OnOpen();
    }

    public void SetReward(InfiniteNumber exp, InfiniteNumber gold)
    {
        mono.goReward.SetActive(true);

        CommonFunction.SetTxt(mono.txtRewardTip, 2219);

        // Gold takes precedence: when both are positive, only gold is shown and granted.
        if (gold > 0)
        {
            CommonFunction.SetSprite(mono.imgReward, "Icon_Gold");
            mono.txtRewardNum.SetText(gold.ToKMG());
            CommonFunction.ProcessingPlayerGold(gold, true);
        }
        else if (exp > 0)
        {
            CommonFunction.SetTxt(mono.txtRewardTip, 2219);
            CommonFunction.SetSprite(mono.imgReward, "Icon_Exp");
            mono.txtRewardNum.SetText(exp.ToKMG());
            CommonFunction.ProcessingPlayerExp(exp, true);
        }
        mono.txtRewardNum.ForceRebuildLayout();
    }
}
