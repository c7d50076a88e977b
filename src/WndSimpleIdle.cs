/*
 * Drives the simple idle window. On init it builds one render texture shown in a RawImage, and
 * BindSceneCamera makes a scene camera render into it. Each open refreshes currency, texts, the
 * tutorial button and the award badge. The same refresh methods are subscribed to Messenger events
 * while the window listens, so data changes update the view.
 */
using UnityEngine;
using DG.Tweening;

public class WndSimpleIdle : BaseWndSingleton<WndSimpleIdle, WndSimpleIdleMono>
{
    protected RenderTexture texture;
    public override void OnInit(WndSimpleIdleMono _T2)
    {
        base.OnInit(_T2);

        mono.goAward.SetActive(false);
        mono.goAward.SetClickEvent(BaseWndSingleton<WndIdleAward, WndIdleAwardMono>.Instance.OnOpen);

        mono.btnSystem.SetClickEvent(BaseWndSingleton<WndIdleSystem, WndIdleSystemMono>.Instance.OnOpen);
        mono.btnTutorial.SetClickEvent(BaseWndSingleton<WndIdleTutorial, WndIdleTutorialMono>.Instance.OnOpen);

        // Texture width is one grid cell plus the horizontal spacing, and height is one cell; for
        // example, a 200x300 cell with 20 spacing gives 220x300.
        Vector2 rect = ScrollPanel.instance.gridPanel.cellSize;
        rect.x += ScrollPanel.instance.gridPanel.spacing.x;
        // Created only once, so a repeated OnInit reuses the existing texture.
        if (texture == null)
        {
            texture = new RenderTexture((int)rect.x, (int)rect.y, 24);
            texture.name = "SimpleIdle";
            texture.antiAliasing = 2;
            texture.useMipMap = false;
            texture.filterMode = FilterMode.Trilinear;
        }
        mono.imgRender.texture = texture;
        mono.imgRender.rectTransform.sizeDelta = rect;
        mono.imgRender.rectTransform.localScale = Vector3.one;
    }

    public override void OnOpen()
    {
        base.OnOpen();

        RefreshCurreny();
        RefreshLocalText();
        RefreshMissionState();
        RefreshAward();
    }

    public void BindSceneCamera(Camera camera)
    {
        mono.SceneCamera = camera;
        camera.targetTexture = texture;
        // Scales the field of view by the screen's height-to-width ratio relative to 16:9; 60
        // degrees on a 1080x2340 screen gives 60 / 1.778 * 2.167 ≈ 73.1. It acts on the current
        // value, so each call scales again.
        camera.fieldOfView = camera.fieldOfView / (16f / 9f)* ((float)Screen.height / (float)Screen.width);
    }

    protected override void AddListener()
    {
        base.AddListener();
        Messenger.AddListener("RefreshLocalText", RefreshLocalText);
        Messenger.AddListener("RefreshIdleCurrency", RefreshCurreny);
        Messenger.AddListener("RefreshIdleMission", RefreshMissionState);
        Messenger.AddListener("RefreshIdleAward", RefreshAward);
    }

    protected override void RemoveListener()
    {
        base.RemoveListener();
        // Removes the same method groups that AddListener added, so the handlers match.
        Messenger.RemoveListener("RefreshLocalText", RefreshLocalText);
        Messenger.RemoveListener("RefreshIdleCurrency", RefreshCurreny);
        Messenger.RemoveListener("RefreshIdleMission", RefreshMissionState);
        Messenger.RemoveListener("RefreshIdleAward", RefreshAward);
    }

    private void RefreshLocalText()
    {
        CommonFunction.SetTxt(mono.txtAwardTitle, 2441);
        CommonFunction.SetTxt(mono.txtSystem, 2401);
    }

    private void RefreshCurreny()
    {
        CommonFunction.SetTxt(mono.txtGood, BasePrefData<IdleData>.Instance.Gold.ToKMG(1));
        CommonFunction.SetTxt(mono.txtVip, BasePrefData<IdleData>.Instance.Vip.ToString());
    }

    private void RefreshAward()
    {
        var count = BasePrefData<IdleData>.Instance.PlaceAward;
        // The award badge shows only when at least one award is pending.
        mono.goAward.SetActive(count > 0);
        CommonFunction.SetTxt(mono.txtAwardNum, count.ToString());
    }

    private void RefreshMissionState()
    {
        var tutorial = BasePrefData<IdleData>.Instance.Tutorial;
        // No tutorial, or an Id of zero or less, hides the button; otherwise exactly one of the
        // complete and new markers shows.
        if (tutorial == null || tutorial.Id <= 0)
        {
            mono.btnTutorial.SetActive(false);
        }
        else
        {
            mono.goTutorialRecv.SetActive(tutorial.IsComplete);
            mono.goTutorialNew.SetActive(!tutorial.IsComplete);
            mono.btnTutorial.SetActive(true);
        }
    }
}
