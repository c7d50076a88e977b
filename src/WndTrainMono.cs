/*
 * Holds the training window's scroll list, row template and score text. On open as an MDI window
 * it starts WndTrain and registers drag handling for the scroll view.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndTrainMono : BaseMono
{
    public ScrollRect scrollRect;
    public WndItemTrain itemTrain;

    public GameObject goScore;
    public TextMeshProUGUI txtScore;

    public override void OpenAsMdiWnd()
    {
        base.OpenAsMdiWnd();
        BaseWndSingleton<WndTrain, WndTrainMono>.Instance.OnOpen();

        ScrollRepeater.RegistOnDrag(this, scrollRect, true);
    }
}
