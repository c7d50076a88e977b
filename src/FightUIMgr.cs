using UnityEngine;

/// <summary>
/// The Fight scene's UI root (under its Canvas): holds the fight panels.
/// </summary>
public class FightUIMgr : MonoBehaviour
{
    public static FightUIMgr instance;

    public Panel_Toutorial toutorial;
    public Panel_CountDown countDown;
    public Panel_Console console;
    public Panel_Revive revive;
    public Panel_Result result;

    [Space]
    public WndNewConfirmationMono wndNewConfirmationMono;
    public WndHintMono wndNewHintMono;

    private void Awake()
    {
        instance = this;
        // The dialogs that the fight opens are bound to this scene's copies, as MgrMainUI binds the lobby's.
        BaseWndSingleton<WndNewConfirmation, WndNewConfirmationMono>.Instance.OnInit(wndNewConfirmationMono);
        BaseWndSingleton<WndHint, WndHintMono>.Instance.OnInit(wndNewHintMono);
        // The panels open themselves when needed; Panel_Result.Open does nothing while it is shown.
        toutorial.gameObject.SetActive(false);
        countDown.gameObject.SetActive(false);
        revive.gameObject.SetActive(false);
        result.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// A screen point as a local position in this full-screen UI (an overlay canvas lays UI out in
    /// screen pixels), for labels that follow fighters.
    /// </summary>
    public Vector3 ScreenPointToUIPoint(Vector3 screenPos)
    {
        Vector3 point = transform.InverseTransformPoint(new Vector3(screenPos.x, screenPos.y, 0));
        point.z = 0;
        return point;
    }
}
