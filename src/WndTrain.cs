/*
 * Controls the training window. On open it builds one WndItemTrain row per relic entry, then keeps
 * the rows, the training red dot and the score text current. Rows redraw on "RefreshLocalText" and
 * "RefreshCurrency" broadcasts. CheckRedPoint scans the rows and ends by refreshing the score.
 * SetScore restarts a coroutine that either writes the score at once or tweens it from the last
 * shown value over half a second.
 */
using Newtonsoft.Json.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WndTrain : BaseWndSingleton<WndTrain, WndTrainMono>
{
    /// <summary>
    /// Rows are kept in relic list order; GetWndItem reads them by the same index.
    /// </summary>
    private List<WndItemTrain> lstTrains = new List<WndItemTrain>();

    /// <summary>
    /// The score last written by SetAttrScore. It is the start value for the next tween, and 0
    /// skips the tween.
    /// </summary>
    private int lastScore;
    public override void OnOpen()
    {
        base.OnOpen();
        mono.goScore.SetActive(false);
        lstTrains.Clear();
        var datas = BaseRefDataSingleton<RefRelicList, RelicData>.Instance.refList;
        for (int i = 0; i < datas.Count; i++)
        {
            var item = CommonFunction.GetNewItem(ref lstTrains, i, mono.scrollRect.content);
            item.SetData(datas[i]);
        }

        CheckRedPoint();
    }

    protected override void AddListener()
    {
        base.AddListener();
        Messenger.AddListener("RefreshLocalText", RefreshLocalText);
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

    private void RefreshLocalText()
    {
        foreach (var item in lstTrains)
        {
            item.RefreshLocalText();
        }
        CheckRedPoint();
    }

    public void CheckRedPoint()
    {
        var isRedPoint = false;

        foreach (var item in lstTrains)
        {
            // Stops after the first row that qualifies; later rows are not checked.
            if (isRedPoint)
                break;
            if (item.Data == null)
                continue;

            //判断升级
            var data = BasePrefData<PlayerRelic>.Instance.Get(item.Data.Id);

            if (data is null)
                continue;

            // Levels divisible by ten count even without gold, since a video upgrade is offered
            // there.
            if (data.Level % 10 == 0)
            {
                isRedPoint = true;
            }
            else if (BasePrefData<PlayerData>.Instance.InfiniteGold >= data.GetUpgradeCost(item.Data))
            {
                isRedPoint = true;
            }

            //判断突破
            if (data.Quality == 5)
                continue;
            // Uses the same improve rule as WndItemTrain.SetImproveState: level divided by 40 and
            // floored reaches the quality, and diamonds cover the cost.
            if (Mathf.FloorToInt(data.Level / 40f) >= data.Quality
                && BasePrefData<PlayerData>.Instance.Diamond >= data.GetImproveCost(item.Data))
            {
                isRedPoint = true;
            }
        }

        //设置小红点
        Messenger<string>.Broadcast("RefreshRedDot_TRAIN", isRedPoint ? "↑" : string.Empty);

        SetScore(false);
    }
    public WndItemTrain GetWndItem(int index = 0)
    {
        // Returns null for any index past the built rows.
        if (index < lstTrains.Count)
        {
            return lstTrains[index];
        }
        return null;
    }

    public void SetScore(bool playAni)
    {
        var score = BasePrefData<PlayerRole>.Instance.GetPlayerAttr().GetScore();
        // Stopping every coroutine on mono cancels a running tween before the new one starts.
        mono.StopAllCoroutines();
        mono.StartCoroutine(SetAttrScore(score, playAni));
    }

    IEnumerator SetAttrScore(int score, bool playAni)
    {
        if (playAni)
        {
            Messenger<int>.Broadcast("RefreshPlayerScore", score);
        }
        var deltaTime = 0f;
        // Example: with lastScore 1000 and score 1200, at 0.25 s the text shows 1100. Once 0.5 s
        // is reached it waits 0.2 s, and the line after the loop writes 1200.
        while (lastScore > 0 & playAni && deltaTime < 0.5f)
        {
            deltaTime += Time.deltaTime;
            CommonFunction.SetTxt(mono.txtScore, 2240, $"<color=#FF69D3FF>{Mathf.RoundToInt(Mathf.Lerp(lastScore, score, deltaTime / 0.5f))}</color>");
            yield return new WaitForEndOfFrame();
            if (deltaTime >= 0.5f)
            {
                yield return new WaitForSeconds(0.2f);
            }
        }
        CommonFunction.SetTxt(mono.txtScore, 2240, $"<color=#FF69D3FF>{score}</color>");
        lastScore = score;
    }

    private void RefreshPlayerScore(int score)
    {
        // Writes the bare score, without the colour tag used by SetAttrScore.
        CommonFunction.SetTxt(mono.txtScore, 2240, score.ToString());
    }
}
