/*
 * Start-of-battle countdown: Open stores the seconds and callback and starts a coroutine that
 * ticks once per second. When the count reaches zero, the coroutine hides the panel and invokes
 * the callback.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// 战斗开始倒计时
/// </summary>
public class Panel_CountDown : MonoBehaviour
{
    public TextMeshProUGUI txtTime;
    public Image[] imgTime;

    public TextMeshProUGUI ModeTimeTxt;

    private int countDown;
    private System.Action action;

    private int _preSecond;

    public void RefreshTime(int second)
    {
        // Writes only when the second changes; _preSecond starts at 0.
        if(_preSecond!=second)
        {
            gameObject.SetActive(true);
            _preSecond = second;
            ModeTimeTxt.text = second.ToString();
            ModeTimeTxt.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 开始倒数
    /// </summary>
    /// <param name="sec">倒数时间</param>
    /// <param name="cb">回调</param>
    public void Open(int sec, System.Action cb)
    {
        countDown = sec;
        action = cb;
        this.gameObject.SetActive(true);
        StartCoroutine(CountDown());
    }

    IEnumerator CountDown()
    {
        while(countDown>0)
        {
            // Counts above the number of images show as text, and the rest use imgTime[countDown -
            // 1]. With 3 images and sec 5, the text shows 5 and 4, then images appear for 3, 2 and
            // 1.
            if(countDown>imgTime.Length)
            {
                RefreshTime(countDown);
                yield return new WaitForSeconds(1);
                ModeTimeTxt.SetVisible(false);
            }
            else
            {
                Image fx = imgTime[countDown - 1];
                fx.SetVisible(true);
                fx.transform.localScale = Vector3.one * 5;
                // SetUpdate(true) runs the 5-to-1 shrink on unscaled time, while the
                // WaitForSeconds steps follow scaled time.
                fx.transform.DOScale(1, 0.3f).SetUpdate(true);
                if (countDown <= 3)
                {
                    MgrMusic.Instance?.SoundPlayShot("Clip_CountDown" + countDown, MgrMusic.PlayType.Normal, 1f);
                }
                yield return new WaitForSeconds(1);
                fx.SetVisible(false);
            }
            countDown--;
        }
        this.gameObject.SetActive(false);
        action?.Invoke();
    }
}
