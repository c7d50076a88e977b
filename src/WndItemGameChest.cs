/*
 * Shows one chest slot: empty text when no item is set, otherwise the chest icon plus one of three
 * states driven by the item's Exp timestamp. A zero timestamp shows the unlock duration, a future
 * one runs a countdown that updates every second, and a past one shows the open button. Clicking
 * an openable chest removes it from the bag and shows its rewards. Clicking any other filled slot
 * opens the chest detail window.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemGameChest : MonoBehaviour
{
    public TextMeshProUGUI txtEmpty;

    public GameObject goChest;
    public Image imgChest;

    // 解锁状态
    public GameObject goUnlock;
    public TextMeshProUGUI txtUnlock;
    public TextMeshProUGUI txtUnlockTime;

    // 倒计时状态
    public GameObject goCountdown;
    public TextMeshProUGUI txtCountdown;

    // 广告开启按钮
    public GameObject goAdOpen;
    public TextMeshProUGUI txtAdOpen;

    [Space(10)]
    public GameObject goOpen;
    public TextMeshProUGUI txtOpen;

    protected PlayerBag.Item Data;
    /// <summary>
    /// Copied from the item's Exp. 0 means unlocking has not started; any other value is the moment
    /// the chest becomes openable, compared against CommonFunction.GetLongTime of the current time.
    /// </summary>
    private long timeStamp = 0;

    void Awake()
    {
        gameObject.SetClickEvent(ItemOnClick);
    }

    public void SetData(PlayerBag.Item data)
    {
        Data = data;
        // Stops a countdown left over from the previous item so it cannot keep rewriting this
        // slot.
        StopAllCoroutines();
        if (data == null)
        {
            goChest.SetActive(false);
            CommonFunction.SetTxt(txtEmpty, 2278);
        }
        else
        {
            var cfg = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(data.Id);
            CommonFunction.SetSprite(imgChest, cfg.IconName);

            timeStamp = data.Exp;
            if (timeStamp == 0)
            {
                goUnlock.SetActive(true);
                CommonFunction.SetTxt(txtUnlock, 2287);
                CommonFunction.SetTxt(txtUnlockTime, CommonFunction.ParseSecondsToString(cfg.ChestUnlockSec()));
                goAdOpen.SetActive(false);
                goCountdown.SetActive(false);
                goOpen.SetActive(false);
            }
            else
            {
                StartCoroutine(CountDown());
            }
            goChest.SetActive(true);
        }
    }

    private System.Collections.IEnumerator CountDown()
    {
        goUnlock.SetActive(false);
        // Remaining time is treated as seconds; if it is already zero or less, the loop is skipped
        // and the slot goes straight to the open state.
        long seconds = timeStamp - CommonFunction.GetLongTime(System.DateTime.Now);
        if (seconds > 0)
        {
            goOpen.SetActive(false);
            CommonFunction.SetTxt(txtAdOpen, 2279);
            goAdOpen.SetActive(true);
            goCountdown.SetActive(true);
            while (seconds > 0)
            {
                // For example, 3725 seconds prints as 01:02:05.
                System.TimeSpan ts = new System.TimeSpan(0, 0, (int)seconds);
                CommonFunction.SetTxt(txtCountdown, ts.ToString());
                // A realtime wait keeps the countdown independent of Time.timeScale, and the
                // remainder is recomputed from the clock rather than decremented.
                yield return new WaitForSecondsRealtime(1.0f);
                seconds = timeStamp - CommonFunction.GetLongTime(System.DateTime.Now);
            }
        }
        goCountdown.SetActive(false);
        goAdOpen.SetActive(false);
        goOpen.SetActive(true);
        CommonFunction.SetTxt(txtOpen, 2279);
    }

    public void ItemOnClick()
    {
        // goOpen is turned on only at the end of CountDown, so it marks a chest whose time has run
        // out.
        if (goOpen.activeSelf)
        {
            OpenChest();
            return;
        }
        if (Data == null)
        {
            return;
        }
        BaseWndSingleton<WndGameChest, WndGameChestMono>.Instance.OnOpen(Data.Uid);
    }

    private void OpenChest()
    {
        // The guard is repeated here because ItemOnClick tests goOpen before it tests Data.
        if (Data == null)
        {
            return;
        }
        // The chest leaves the bag first; then the reward window opens and the main window's chest
        // display refreshes.
        BasePrefData<PlayerBag>.Instance.RemoveChest(Data.Uid);
        // 宝箱开启
        BaseWndSingleton<WndChestReward, WndChestRewardMono>.Instance.OpenGameChest(Data.Id);
        BaseWndSingleton<WndNewMain, WndNewMainMono>.Instance.SetGameChest();
    }
}
