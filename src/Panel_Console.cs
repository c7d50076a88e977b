/*
 * In-battle control panel that shows a struggle button while the main player is downed or grabbed,
 * plus a score board with countdown text. Init must run before any click, because BreakOnClick
 * reads the stored player. Init also subscribes to state and break-progress notifications.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Panel_Console : MonoBehaviour
{
    [Header("游戏操作")]
    public GameObject goBreak;
    public Image imgBreak;
    public GameObject btnBreak;   // 挣扎按钮
    public GameObject maskBreak;  // 在不在滚动的时候响应按钮
    public TextMeshProUGUI txtBreak;  // 挣扎文字

    [Header("积分赛")]
    public GameObject goScored;
    public TextMeshProUGUI txtCountdown;
    public ScoreItem[] scoreItems;

    private PlayerCtrl MainPlayer;

    private void Awake()
    {
        goScored.SetActive(false);
        goBreak.SetActive(false);
        btnBreak.SetClickEvent(BreakOnClick);
        maskBreak.SetClickEvent(BreakOnClick);
        txtBreak.SetTxt(2231);
    }

    private void BreakOnClick()
    {
        // Downed, caught or airborne states speed recovery with FastResume(0.6f). A
        // balanced-but-caught player adds struggle force instead, and any other state ignores the
        // click.
        if (MainPlayer.State == PlayerState.LieDown || MainPlayer.State == PlayerState.BeCatching || MainPlayer.State == PlayerState.ThrowInAir)
        {
            MainPlayer.BalanceComp.FastResume(0.6f);
            MgrMusic.Instance?.SoundPlayShot("Clip_CombatClick", MgrMusic.PlayType.Normal, 1f);
        }
        else if(MainPlayer.State == PlayerState.BalanceButBeCatching)
        {
            MainPlayer.BalanceComp.AddStruggleForce();
            MgrMusic.Instance?.SoundPlayShot("Clip_CombatClick", MgrMusic.PlayType.Normal, 1f);
        }
    }

    public void Init(PlayerCtrl pc)
    {
        MainPlayer = pc;
        MainPlayer.Notify.add<PlayerState>((ushort)PlayerNotifyID.OnPlayerState,  SetBalanceState);
        MainPlayer.Notify.add<float, float>((ushort)PlayerNotifyID.OnBreak, OnBreak);
    }

    // 设置平衡状态
    private void SetBalanceState(PlayerState playerState)
    {
        if (playerState == PlayerState.BalanceButBeCatching || playerState == PlayerState.LieDown || playerState == PlayerState.BeCatching)
        {
            // The fill resets only when the panel first opens, so repeated state events keep the
            // current progress.
            if (!goBreak.activeSelf)
            {
                goBreak.SetActive(true);
                JoystickManager.Instance.gameObject.SetActive(false);
                imgBreak.fillAmount = 0;
            } 
        }
        else if(playerState!= PlayerState.ThrowInAir)
        {
            // Reached for any state except the three above and ThrowInAir; ThrowInAir leaves both
            // the panel and the joystick as they were.
            JoystickManager.Instance.gameObject.SetActive(true);
            goBreak.SetActive(false);
        }
    }

    private void OnBreak(float value, float max)
    {
        // For example, value 3 of max 4 gives a fill of 0.75.
        imgBreak.fillAmount = value / max;
    }

    // 显示 时间 和 积分榜
    public void EnableScorePanel(bool value)
    {
        goScored.SetActive(value);
    }

    // 设置 时间
    public void SetGameTime(int sec)
    {
        int second = sec % 60;
        // For example, 125 seconds gives minute 2 and second 5, shown as 02:05.
        int minute = (sec - second) / 60;
        txtCountdown.SetText(minute.ToString("d2") + ":" + second.ToString("d2"));
    }

    // 设置 积分榜
    public void RefreshScoreList(List<GameModeScore.ScoreData> data)
    {
        for (int i = 0; i < scoreItems.Length; i++)
        {
            if (i < data.Count)
            {
                // The last flag is true only when DeathTime is below float.MaxValue.
                scoreItems[i].SetData(data[i].PlayerName, data[i].Score.ToString(), data[i].DeathTime < float.MaxValue);
            }
            else
            {
                // Rows beyond the data get a placeholder name and an empty score.
                scoreItems[i].SetData("------", "", false);
            }
        }
    }
}
