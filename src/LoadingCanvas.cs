using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoadingCanvas : MonoBehaviour
{
    protected static LoadingCanvas instance;
    public static LoadingCanvas Instance
    {
        get
        {
            if (instance == null)
            {
                // Instance assumes a LoadingCanvas exists in the scene; FindObjectOfType returns
                // null otherwise, and DontDestroyOnLoad then fails.
                instance = FindObjectOfType<LoadingCanvas>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
    public GameObject Panel;
    public GameObject goWait;
    public GameObject txtGameTip;
    public GameObject goMatch;
    public GameObject goMatchStatus;
    public TextMeshProUGUI text;
    public TextMeshProUGUI txtPlayer;
    public TextMeshProUGUI txtCount;
    public WaterfallGameMap Waterfall;
    public GameToutorial Guide;
    int playerCount;
    public GameObject adWait;
    public TextMeshProUGUI txtAdWait;
    Coroutine coroutineAd;
    Callback adLoaded;
    float timeout;
    public void Open()
    {
        Panel.SetActive(true);
        goMatch.SetActive(true);
        Waterfall.Open();
        goMatchStatus.SetActive(true);
        Guide.SetVisible(false);
        txtGameTip.SetVisible(false);
        goWait.SetActive(false);
        text.SetTxt(1079);
        text.font = MgrUIText.Instance.GetFont();
        txtPlayer.font= MgrUIText.Instance.GetFont();
        txtPlayer.SetTxt(2220, BasePrefData<PlayerRank>.Instance.Name);
        MgrMusic.Instance.BGMPlay("BGM_Fight", 1f);
        playerCount = 0;
        RefreshCount();
    }
    public void Close()
    {
        Panel.SetActive(false);
        Waterfall.SetSplash(false);
    }
    public void AddPlayer(string player)
    {
        txtPlayer.SetTxt(2220, player);
        RefreshCount();
    }
    void RefreshCount()
    {
        // Adds one every call and shows it out of a fixed 8; Open resets to 0 and shows 1 for the
        // local player.
        txtCount.SetTxt("{0}/{1}", ++playerCount, 8);
    }
    public void OpenGuide()
    {
        if (WndToutorial.FristLogin)
        {
            // Runs only on first login. At the first combat it loads the game scene; before it,
            // it shows the wait panel and loads the guide.
            if (WndToutorial.IsFristCombat)
            {
                SetWait(false);
                SingletonManager.Ins.LoadGameScene();
            }
            else
            {
                SetWait(true);
                SingletonManager.Ins.LoadGuideScene();
            }
        }
    }
    public void SetWait(bool value)
    {
        Panel.SetActive(value);
        goWait.SetActive(value);
        txtGameTip.SetVisible(value);
        goMatch.SetActive(false);
        Guide.SetVisible(false);
    }

    /// <summary>
    /// Any earlier wait is closed first, which can invoke the earlier callback.
    /// </summary>
    public void OpenAdLoad(float timeout,Callback callback)
    {
        CloseAdLoad();
        adLoaded = callback;
        AdsManager.instance.LoadAdAndCheck(0.1f);
        coroutineAd = StartCoroutine(WaitAdLoading(timeout));
    }
    public void CloseAdLoad()
    {
        // The callback runs only when a wait is still showing and its coroutine is still stored.
        // When the coroutine finishes by itself it hides adWait and runs the callback itself if the
        // ad got ready, so a later CloseAdLoad returns early and the callback does not run twice.
        if (!adWait.activeSelf)
            return;
        if (coroutineAd != null)
        {
            StopCoroutine(coroutineAd);
            coroutineAd = null;
            adWait.SetActive(false);
            adLoaded?.Invoke();
        }
    }
    IEnumerator WaitAdLoading(float sec)
    {
        timeout = 0;
        adWait.SetActive(true);
        while (!AdsManager.instance.IsRewardVideoReady())
        {
            yield return new WaitForEndOfFrame();

            // Time is added after each frame wait, so a reward ad that is ready at once skips the
            // loop without waiting. Unscaled, as the revive and the result wait here with the game paused.
            timeout += Time.unscaledDeltaTime;
            if (timeout >= sec)
            {
                break;
            }
        }
        adWait.SetActive(false);
        // Shows hint 2092 when the wait reached the timeout; a ready ad is shown through the callback.
        if (timeout >= sec)
        {
            WndHint.Instance.Show(2092);
        }
        else adLoaded?.Invoke();
    }
}
