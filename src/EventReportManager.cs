/*
 * Relays analytics. It starts TapDB in Awake, forwards game events to TapDB as property
 * dictionaries, and forwards others to FenvaDex.Union.LGLogManager as a hand-built JSON string.
 * Outside the Windows editor, Start sends a first-run event and stores LoginDays in PlayerPrefs,
 * which AdsManager reads for its daily ad stats. Per-ad-type play counts are also kept in
 * PlayerPrefs, and a logout event is sent on pause and on quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class EventReportManager : MonoBehaviour
{
    static EventReportManager ins;

    /// <summary>构建一次StringBuilder对象,每次上传数据重新赋值append即可</summary>
    StringBuilder sb = new StringBuilder();
    /// <summary>
    /// Returns the instance set in Awake, or searches the scene when accessed before that Awake has
    /// run.
    /// </summary>
    public static EventReportManager Ins
    {
        get
        {
            if(ins ==null)
                ins = FindObjectOfType<EventReportManager>();

            return ins;
        }
    }

    private void Awake()
    {
        ins = this;

        //TapDB初始化
        TapDB.onStart("YOUR_TAPDB_APP_ID", GlobalSetting.Instance.Channel, "");

    }

    IEnumerator Start()
    {
        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            yield break;
        }

        // Scaled-time delay, so this part of Start waits while timeScale is zero.
        yield return new WaitForSeconds(1F);

        // 888 is only the unset default; once the event is sent the key holds 1, so it fires on
        // the first run that gets past the editor check.
        if (PlayerPrefs.GetInt("ReportType_Init_Game", 888) == 888)
        {
            Report(ReportType.Init_Game, "Game");
            PlayerPrefs.SetInt("ReportType_Init_Game", 1);
        }


        // The whole-day gap between now and RegisterDate is recalculated and overwritten on each
        // launch.
        int ltdays = CommonFunction.GetDays(CommonFunction.GetLongTime(DateTime.Now), BasePrefData<PlayerData>.Instance.RegisterDate);
        PlayerPrefs.SetInt("LoginDays", ltdays);
    }


    #region 数据上报 UI操作
    /// <summary>
    /// 简单的打点数据上报
    /// </summary>
    /// <param name="reportType"></param>
    /// <param name="param1"></param>
    public void Report(ReportType reportType, object param1)
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("param", param1);
        TapDB.onEvent(reportType.ToString(), properties);
    }

    /// <summary>
    /// 简单的打点数据上报
    /// </summary>
    /// <param name="code"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void Report(string code, string key, object value)
    {
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add(key, value);
        TapDB.onEvent(code, properties);
    }

    /// <summary>
    /// 游戏打点(有多个参数情况)
    /// </summary>
    /// <param name="code"></param>
    /// <param name="dic"></param>
    public void ReportTapDB(string code, params KeyValuePair<string, object>[] dic)
    {
        // Dictionary.Add throws on a repeated key, so each pair passed in needs a distinct key.
        Dictionary<string, object> properties = new Dictionary<string, object>();
        foreach (var p in dic)
        {
            properties.Add(p.Key, p.Value);
        }
        TapDB.onEvent(code, properties);
    }


    /// <summary>
    /// 游戏打点(具有对应的参数)
    /// </summary>
    /// <param name="label"></param>
    /// <param name="dic"></param>
    public void ReportMelravan(string label,params KeyValuePair<string, object>[] dic)
    {
        // The shared builder is cleared and reused; int values are written bare and any other
        // value is quoted through its ToString, so (initid,1),(initname,x) gives
        // {"initid":1,"initname":"x"}, and no pairs gives {}.
        sb.Clear();
        sb.Append("{");
        for (int i = 0; i < dic.Length; i++)
        {
            if (i > 0) sb.Append(',');
            var item = dic[i];
            sb.AppendFormat("\"{0}\":", item.Key);
            if(item.Value is int)
            {
                sb.Append(item.Value);
            }
            else
            {
                sb.AppendFormat("\"{0}\"", item.Value);
            }
        }
        sb.Append("}");
        FenvaDex.Union.LGLogManager.OnEventV3(label, sb.ToString());
    }

    public void ReportAdsCountByType(ADType type)
    {
        // The enum name serves as both the PlayerPrefs counter key and the event name; a stored 4
        // becomes 5, reported under Ads_TypeCount as that key with 5, then under the type's own
        // event as param 1 and total 5.
        string key = type.ToString();
        int count = PlayerPrefs.GetInt(key, 0);
        count++;
        PlayerPrefs.SetInt(key, count);
        //统计总类型
        ReportTapDB(ReportType.Ads_TypeCount.ToString(), new KeyValuePair<string, object>(key, count));
        //统计单独类型
        ReportTapDB(key, new KeyValuePair<string, object>("param", 1), new KeyValuePair<string, object>("total", count));
    }

    public void ReportUser(string id)
    {
        TapDB.setUser(id);
        FenvaDex.Union.LGLogManager.SetUserUniqueID(id);
    }

    public void ReportLevel(int lvl)
    {
        TapDB.setLevel(lvl);
        Report(ReportType.Data_PlayerLevel, lvl);
    }
    #endregion


    /// <summary>
    /// 切到后台/回到前台
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            // Time.time is scaled seconds since startup, floored to an int before it is sent.
            Ins.ReportMelravan("melravan_game_logout",new KeyValuePair<string, object>("onlinetime", Mathf.FloorToInt(Time.time)));
            TapDB.onStop();
        }else
        {
            TapDB.onResume();
        }
    }

    private void OnApplicationQuit()
    {
        Ins.ReportMelravan("melravan_game_logout", new KeyValuePair<string, object>("onlinetime", Mathf.FloorToInt(Time.time)));
        TapDB.onStop();
    }
}
