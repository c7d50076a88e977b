/*
 * Holds the simple idle window's references. When opened as an MDI window, it refreshes the window
 * logic and looks up the UI camera from the first Canvas under the root. It also starts a
 * coroutine that advances the idle place-award tally once per real second.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndSimpleIdleMono : BaseMono
{
    public RawImage imgRender;

    [Space(10)]
    public TextMeshProUGUI txtGood;
    public TextMeshProUGUI txtVip;

    [Space(10)]
    public GameObject goAward;
    public TextMeshProUGUI txtAwardTitle;
    public TextMeshProUGUI txtAwardNum;

    [Space(10)]
    public GameObject btnSystem;
    public TextMeshProUGUI txtSystem;

    public GameObject btnTutorial;
    public GameObject goTutorialNew;
    public GameObject goTutorialRecv;

    [HideInInspector] public Camera SceneCamera;
    private Vector3[] corners;
    private Camera UICamera;

    public override void OpenAsMdiWnd()
    {
        base.OpenAsMdiWnd();
        WndSimpleIdle.Instance.OnOpen();
        Canvas canvas = gameObject.transform.root.GetComponentInChildren<Canvas>();
        UICamera = canvas?.worldCamera;
        
        StartCoroutine(CalcPlaceAward());
    }

    private void Update()
    {
    }

    /// <summary>
    /// Clip-space test: a point is inside when -w &lt; x, y, z &lt; w after multiplying by
    /// cullingMatrix; for w = 5, x = 3 passes and x = 6 fails. Returns true as soon as any point is
    /// inside.
    /// </summary>
    private bool IsVisible(Camera camera, Vector3[] worldPositions)
    {
        Matrix4x4 worldToCameraMatrix = camera.cullingMatrix;
        foreach (var worldPosition in worldPositions)
        {
            Vector4 positionInCameraSpace = worldPosition;
            positionInCameraSpace.w = 1f;

            positionInCameraSpace = worldToCameraMatrix * positionInCameraSpace; // Columns based multiplication

            if (positionInCameraSpace.w > positionInCameraSpace.x & - positionInCameraSpace.w < positionInCameraSpace.x
             && positionInCameraSpace.w > positionInCameraSpace.y & - positionInCameraSpace.w < positionInCameraSpace.y
             && positionInCameraSpace.w > positionInCameraSpace.z & - positionInCameraSpace.w < positionInCameraSpace.z)
            {
                return true;
            }
        }
        return false;
    }

    private IEnumerator CalcPlaceAward()
    {
        // Loops until the coroutine is stopped, which Unity does when this object is disabled or
        // destroyed.
        while (true)
        {
            BasePrefData<IdleData>.Instance.CalcPlaceAwardTick();
            yield return new WaitForSecondsRealtime(1.0f);
        }
    }
}
