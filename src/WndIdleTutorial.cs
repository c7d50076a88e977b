/*
 * Shows the current tutorial mission from IdleData with its progress and reward, and closes at
 * once if there is none. The single action button claims a completed mission. For an incomplete
 * mission it sends the player to where the Action can be done: the detail panel, the battle or
 * role tab, or the award window. In every case the window closes afterwards.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LANLARO.CloudSaveScripts;
using LANLARO.DataClass;
using LANLARO.DataClass.JsonTemplates;

public class WndIdleTutorial : BaseWndSingleton<WndIdleTutorial, WndIdleTutorialMono>
{
    /// <summary>
    /// Set in OnOpen and read by the button handler.
    /// </summary>
    protected IdleData.Mission Mission;
    public override void OnInit(WndIdleTutorialMono _T2)
    {
        base.OnInit(_T2);

        mono.btnClose.SetClickEvent(OnClose);
        mono.btnRecv.SetClickEvent(BtnOnClick);
    }

    void BtnOnClick()
    {
        if (Mission.IsComplete)
        {
            IdleData.Instance.MissionComplete();
        }
        else
        {
            // Action is stored as a string and compared against the enum member names.
            if (Mission.Data.Action == IdleTutorialMissionData.ActionConditionType.PurchaseDec.ToString())
            {
                var dec = RefIdleDecorateList.Instance.Get(Mission.Data.Type);
                if (dec != null)
                {
                    WndIdleItemDetails.Instance.Open(dec);
                }
            }
            else if(Mission.Data.Action == IdleTutorialMissionData.ActionConditionType.PurchaseGame.ToString())
            {
                var game = RefIdleTrainingList.Instance.Get(Mission.Data.Type);
                if (game != null)
                {
                    WndIdleItemDetails.Instance.Open(game);
                }
            }
            else if (Mission.Data.Action == IdleTutorialMissionData.ActionConditionType.Fight.ToString()
                     || Mission.Data.Action == IdleTutorialMissionData.ActionConditionType.Rank.ToString())
            {
                ScrollPanel.instance.SendBtnClick("battle");
            }
            else if (Mission.Data.Action == IdleTutorialMissionData.ActionConditionType.Power.ToString())
            {
                ScrollPanel.instance.SendBtnClick("role");
            }
            else if (Mission.Data.Action == IdleTutorialMissionData.ActionConditionType.PlaceAward.ToString()
                     && IdleData.Instance.PlaceAward > 0)
            {
                WndIdleAward.Instance.OnOpen();
            }
        }
        OnClose();
    }


    public override void OnOpen()
    {
        base.OnOpen();

        Mission = IdleData.Instance.Tutorial;
        if (Mission == null)
        {
            OnClose();
            return;
        }

        mono.txtTitle.SetTxt($"{Mission.Id}# {Mission.Data.Name_Local}");
        mono.txtDesc.SetTxt(Mission.Data.Desc_Local);
        if (Mission.Data.Action == IdleTutorialMissionData.ActionConditionType.Rank.ToString())
        {
            // Rank missions show progress as 0/1 or 1/1, based only on completion.
            mono.txtProgress.SetTxt((int)Txt.IdleSystem_50, Mission.IsComplete? 1 : 0, 1);
        }
        else
        {
            mono.txtProgress.SetTxt((int)Txt.IdleSystem_50, Mission.Num, Mission.Data.Value);
        }
        mono.txtReward.SetTxt(2031);

        // The reward icon and count come from the mission's Awards data.
        IdleCurrencyInfo award = new IdleCurrencyInfo(Mission.Data.Awards);
        mono.imgReward.SetSprite(award.Goods);
        mono.txtNum.SetTxt(award.Num.ToString());

        // The button label follows IsComplete, matching the branch the handler takes.
        mono.txtRecv.SetTxt(Mission.IsComplete ? 1014 : (int)Txt.IdleSystem_51);
    }
}
