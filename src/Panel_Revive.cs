/*
 * Offers a revive after health runs out. Open stores the countdown length and the revive callback
 * and shows the panel, and Update drains the radial fill and number each frame, treating zero as
 * cancel. Reviving shows a rewarded ad, except on first login, then invokes the callback, hides
 * the panel and reports state 5. Cancelling hides the panel and ends the game, and the panel also
 * hides itself once the mode has ended.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 血量耗光之后，是否复活
/// </summary>
public class Panel_Revive : MonoBehaviour
{
    public TextMeshProUGUI txtResult;

    public Image imgCountdown;
    public TextMeshProUGUI txtCountdown;

    [Space]
    public GameObject btnRevive;
    public TextMeshProUGUI txtRevive;
    public GameObject btnCancel;
    public TextMeshProUGUI txtCancel;

    protected Callback callbackRevive;

    protected float countdown;
    protected float totalTime;

    private void Awake()
    {
        CommonFunction.SetTxt(txtResult, 2270);

        btnRevive.SetClickEvent(ReviveOnClick);
        CommonFunction.SetTxt(txtRevive, 1115);


        CommonFunction.SetTxt(txtCancel, 1109);
        btnCancel.SetClickEvent(CancelOnClick);
    }

    private void Start()
    {
        // Start runs after Awake, so on first login the button gets a handler that revives
        // directly without an ad. Child 0 is hidden and the label moved to the centre.
        if(WndToutorial.FristLogin)
        {
            btnRevive.SetClickEvent(() =>
            {
                callbackRevive.Invoke();

                gameObject.SetActive(false);
                GameModeManager.Instance.ReportGameState(5);
            });

            btnRevive.transform.GetChild(0).SetVisible(false);
            txtRevive.transform.localPosition = Vector3.zero;
        }
    }

    private void ReviveOnClick()
    {
        // Time stops while the ad plays and is restored in the completion callback.
        Time.timeScale = 0f;
        AdsManager.instance.ShowRewardVideo(ADType.Ads_Combat_Revive, new Callback(() =>
        {
            Time.timeScale = 1f;
            callbackRevive.Invoke();

            gameObject.SetActive(false);
            GameModeManager.Instance.ReportGameState(5);
        }));
    }

    private void CancelOnClick()
    {
        gameObject.SetActive(false);
        GameModeManager.Instance.GameMode.GameOver();
    }

    public void Open(float time, Callback confirm)
    {
        // Both values start equal, so the fill begins at 1.
        countdown = totalTime = time;
        callbackRevive = confirm;
        gameObject.SetActive(true);
    }

    //-----------
    private void Update()
    {
        if (GameModeManager.Instance.GameMode.ModeState1 == GameModeBase.ModeState.End)
        {
            gameObject.SetActive(false);
            return;
        }

        countdown -= Time.deltaTime;
        // E.g. total 5 and countdown 2.3 give fill 0.46 and the label "3".
        imgCountdown.fillAmount = countdown / totalTime;
        txtCountdown.SetText(Mathf.CeilToInt(countdown).ToString());

        // The countdown uses Time.deltaTime, so it stalls while timeScale is 0.
        if (countdown <= 0)
        {
            CancelOnClick();
        }
    }
}
