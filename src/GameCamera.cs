/*
 * Follow camera that eases towards a target and stays a fixed distance behind it and a fixed
 * height above it along its current yaw. Start sizes the orthographic view to the screen shape,
 * may shrink the viewport, and creates a "Shake" child whose local position is added as an offset
 * every FixedUpdate. FixedUpdate smooths a tracked point towards the target, places the camera
 * behind and above it, looks at it, then sets the distance along the view direction.
 */
using UnityEngine;

/// <summary>
/// 游戏相机
/// </summary>
public class GameCamera : MonoBehaviour
{
    public static GameCamera instance;
    public Transform target;
    public bool IsWindowShow;
    [HideInInspector]
    public Camera cam;
    [HideInInspector]
    public Transform camTransform;
    public Vector3 InitPos;
    private Vector3 lerpTargetPos;
    public Transform shake_T;
    private float curCameraSize;
    public static float CameraNearClip;

    public float distance = 10f;
    public float OrthographicSize = 10f;
    public float height = 5f;
    [Tooltip("跟随目标速度插值x，0<x<1，越大越快跟上")]
    public float FollowLerpSpeed = 0.1f;

    public enum SkillShakeType
    {
        Cast = 0,
        Fire = 1,
        Hit = 2,
    }

    private void Awake()
    {
        instance = this;
        CameraNearClip = 30f;
    }
    private void Start()
    {
        WindowShow();
        cam = GetComponent<Camera>();
        cam.orthographicSize = 15f;
        // This captures 15 before the aspect-scaled size below replaces it.
        curCameraSize = cam.orthographicSize;
        camTransform = transform;
        lerpTargetPos = InitPos;
        // The factor is 0.5625 times height over width; a 1080x1920 screen gives exactly 1, so the
        // size stays at OrthographicSize.
        OrthographicSize *= 0.5625f / Screen.width * Screen.height;
        cam.orthographicSize = OrthographicSize;
        if (shake_T == null)
        {
            shake_T = new GameObject("Shake").transform;
            shake_T.parent = transform;
            shake_T.localPosition = Vector3.zero;
            shake_T.localRotation = Quaternion.identity;
        }
    }
    private void FixedUpdate()
    {
        if (!target)
        {
            return;
        }
        // The factor uses unscaled delta time, so following ignores Time.timeScale; with 0.1 and a
        // 0.02 s step, 0.2% of the gap closes per step.
        lerpTargetPos = Vector3.Lerp(lerpTargetPos, target.position, FollowLerpSpeed * Time.unscaledDeltaTime);
        Quaternion rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
        Vector3 pos = lerpTargetPos;
        pos -= rotation * Vector3.forward * Mathf.Abs(distance);
        pos.y = lerpTargetPos.y + Mathf.Abs(height);
        transform.position = pos;
        transform.LookAt(lerpTargetPos);
        // After LookAt, the camera is moved back along its own forward, so the straight-line
        // distance to the point equals distance rather than only the horizontal offset.
        transform.position = lerpTargetPos - transform.forward * Mathf.Abs(distance);
        transform.position += shake_T.localPosition;
    }
    /// <summary>
    /// 按屏幕比例设置相机视口
    /// </summary>
    private void WindowShow()
    {
        if (IsWindowShow)
        {
            float ratio = 0.5625f / Screen.width * Screen.height;
            if (ratio > 1f)
            {
                // Above 1 the viewport keeps width 0.818 and divides the height by the ratio; a
                // ratio of 2 gives height 0.387, centred at y 0.3065.
                GetComponent<Camera>().rect = new Rect((1f - 0.818f) * 0.5f, (1f - 0.774f / ratio) * 0.5f, 0.818f, 0.774f / ratio);
                return;
            }
            GetComponent<Camera>().rect = new Rect((1f - 0.818f * ratio) * 0.5f, (1f - 0.774f) * 0.5f, 0.818f * ratio, 0.774f);
        }
    }
    public void SetTarget(Transform t)
    {
        target = t;
    }
}
