/*
 * Renders a 3D model offscreen into a RenderTexture that a RawImage on a UI target displays.
 * Create places each renderer 1000 units further along x at height 2000, builds an inactive
 * orthographic camera that draws only layer 5, and wires its texture into the RawImage. SetModel
 * then parents the model, moves the model and its children onto layer 5, and frames it. Update
 * turns the camera object on or off depending on whether the target rect falls inside the UI
 * camera's view. Once RandomIdel has filled the idle range, Update also triggers a new random idle
 * each time the wait runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用于角色的渲染
/// </summary>
public class UIModelRenderer : MonoBehaviour
{
    public RenderTexture Texture { get; private set; }
    public GameObject Model => m_goModel;
    public Camera Camera => m_camera;
    /// <summary>
    /// Turning culling off forces the camera on; turning it back on leaves the decision to Update.
    /// </summary>
    public bool EnableCulling { set { cameraCulling = value; if (!value) m_goCamera.SetActive(true); } }

    private Camera m_camera;
    private GameObject m_goCamera;
    private GameObject m_goModel;
    private Animator m_animator;
    private string m_defaultClip;

    private RectTransform rectTexture;
    /// <summary>
    /// Shared by all instances, so renderers are spread along x: the first sits at 0, the next at
    /// 1000, then 2000.
    /// </summary>
    private static float offset = 0;

    public static UIModelRenderer Create(GameObject target, int width = 512, int height = 512, float imgScale = 1, bool raycast=false)
    {
        GameObject item = new GameObject("UIModelRenderer");
        item.transform.position = new Vector3(offset, 2000, 0);
        offset += 1000;
        UIModelRenderer r = item.GetComponent<UIModelRenderer>();
        if (r == null)
            r = item.AddComponent<UIModelRenderer>();
        r.SetCameraTexture(width, height);
        r.rectTexture = target.transform as RectTransform;
        RawImage img = target.GetComponent<RawImage>();
        if (img == null)
            img = target.AddComponent<RawImage>();
        img.raycastTarget = raycast;
        // The image size is the texture size times imgScale: 512 by 512 at 0.5 gives 256 by 256.
        img.rectTransform.sizeDelta = new Vector2(width, height) * imgScale;
        img.transform.localScale = Vector3.one;
        img.texture = r.Texture;
        return r;
    }

    public void SetCameraTexture(int width, int height)
    {
        Texture = new RenderTexture(width, height, 16, RenderTextureFormat.ARGB32);
        Texture.antiAliasing = 2;
        Texture.useMipMap = false;
        Texture.filterMode = FilterMode.Bilinear;

        m_goCamera = new GameObject("Camera");
        m_goCamera.SetActive(false);
        m_goCamera.transform.parent = transform;
        m_goCamera.transform.up = Vector3.up;
        // SetModel puts the camera on local +z, so looking back along -forward it faces the front
        // of the model at the origin.
        m_goCamera.transform.forward = -transform.forward;
        m_camera = m_goCamera.AddComponent<Camera>();
        m_camera.clearFlags = CameraClearFlags.SolidColor;
        m_camera.backgroundColor = new Color(0f, 0f, 0f, 0f);
        // SetModel moves every model transform to this layer so the camera can see it.
        m_camera.cullingMask = 1 << 5;
        m_camera.farClipPlane = 1000;
        m_camera.nearClipPlane = 0.3f;
        m_camera.depth = -2;
        m_camera.orthographic = true;
        m_camera.targetTexture = Texture;
        // The camera stays disabled until SetModel gives it a model.
        m_camera.enabled = false;
    }

    public void SetModel(GameObject model, float modelHeight = 5, float scale = 1f, float offsetY = 0, float offsetZ = 5)
    {
        // A null model disables the camera and destroys the current model.
        if (model == null)
        {
            m_camera.enabled = false;
            Destroy(m_goModel);
            return;
        }
        if (m_goModel)
            Destroy(m_goModel);
        model.transform.SetParent(transform);
        model.transform.localScale = Vector3.one * scale;
        model.transform.localPosition = Vector3.zero;
        model.transform.localRotation = Quaternion.identity;
        m_goModel = model;
        m_animator = model.GetComponent<Animator>();
        // Passing true includes inactive children, so they also land on the camera's layer.
        var arr = model.GetComponentsInChildren<Transform>(true);
        foreach (var item in arr)
        {
            item.gameObject.layer = 5;
        }
        // The camera is centred on half the model height: with modelHeight 5 and offsetY 0, it
        // sits at y 2.5, five units out, with an orthographic size of 2.5 covering heights 0 to 5.
        m_goCamera.transform.localPosition = new Vector3(0, modelHeight / 2 + offsetY, offsetZ);
        m_camera.orthographicSize = modelHeight / 2;
        m_camera.enabled = true;
    }

    public void SetCameraOrthographic(bool value)
    {
        m_camera.orthographic = value;
    }

    public void SetCameraRotation(Vector3 v3)
    {
        m_camera.transform.localEulerAngles = v3;
    }
    public void SetCameraFieldOfView(float value)
    {
        m_camera.fieldOfView = value;
    }
    /// <summary>
    /// Clears the camera's target as the texture is destroyed, then destroys the model and this
    /// object.
    /// </summary>
    public void Destroy()
    {
        if (Texture != null)
            Destroy(Texture);

        if (m_camera != null)
            m_camera.targetTexture = null;

        Texture = null;
        m_animator = null;
        Destroy(m_goModel);
        Destroy(gameObject);
    }

    public void SetDefaultClip(string clip) { m_defaultClip = clip; }
    public void Play(string clip = null)
    {
        if (m_animator != null)
        {
            // A null or empty clip falls back to the name set by SetDefaultClip.
            m_animator.Play(string.IsNullOrEmpty(clip) ? m_defaultClip : clip);
        }
    }

    private int curIdel;

    private List<int> range = new List<int>();
    private float nextTime;
    /// <summary>
    /// Appends min through max to range, 1 to 6 by default. A nonempty range switches on the idle
    /// cycle in Update, and because nextTime is still 0, the next Update picks the first idle.
    /// </summary>
    public void RandomIdel(int min = 1, int max = 6)
    {
        for (int i = min; i <= max; i++)
        {
            range.Add(i);
        }
        Play("Samba Dancing");
    }
    private void PlayIdel()
    {
        // The current idle is left out of the candidates: with range 1 to 6 and current 3, the
        // pick comes from 1, 2, 4, 5 and 6.
        List<int> randomTemp = new List<int>();
        foreach (int item in range)
        {
            if (item != curIdel)
                randomTemp.Add(item);
        }
        curIdel = randomTemp[RandomTool.Range(0, randomTemp.Count)];
        // Eight seconds is the wait used when there is no Animator.
        nextTime = 8f;
        if (m_animator != null)
        {
            m_animator.SetTrigger("RandomTrigger");
            m_animator.SetInteger("RandomIlde", curIdel);
            // The current state's length is a first estimate, which GetNextClipLength replaces
            // once the transition starts.
            nextTime = m_animator.GetCurrentAnimatorStateInfo(0).length;
            StartCoroutine(GetNextClipLength());
        }
    }
    IEnumerator GetNextClipLength()
    {
        while (!m_animator.IsInTransition(0))
        {
            yield return null;
        }
        // The wait becomes the next state's length minus the transition's normalized progress, so
        // a 3-second state at progress 0.2 gives 2.8.
        nextTime = m_animator.GetNextAnimatorStateInfo(0).length - m_animator.GetAnimatorTransitionInfo(0).normalizedTime;
    }

    void GetUICamera()
    {
        // Takes the first canvas that has a world camera and caches it in the static uiCamera that
        // every renderer shares.
        Canvas[] cvs = FindObjectsOfType<Canvas>();
        foreach (var item in cvs)
        {
            if (item.worldCamera != null)
            {
                uiCamera = item.worldCamera;
                break;
            }
        }
    }
    void Update()
    {
        if (range.Count > 0)
        {
            if(nextTime <= 0)
            {
                PlayIdel();
            }
            nextTime -= Time.deltaTime;
            
        }
        if (rectTexture != null && cameraCulling)
        {
            if (uiCamera == null)
            {
                GetUICamera();
                // Without a UI camera, the model camera stays on instead of being culled.
                if (uiCamera == null)
                    m_goCamera.SetActive(true);
            }
            else
            {
                // Receives the four corners of the target rect in world space.
                corners = new Vector3[4];
                rectTexture.GetWorldCorners(corners);
                m_goCamera.SetActive(IsVisible(uiCamera, corners));
            }
        }
    }
    Vector3[] corners;
    static Camera uiCamera;
    bool IsVisible(Camera camera, Vector3[] worldPositions)
    {
        // A corner is visible when x, y and z each lie strictly between -w and w in clip space;
        // one visible corner keeps the camera on, as does a rect whose corners span the viewport.
        Matrix4x4 view = camera.cullingMatrix;
        float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
        foreach (var worldPosition in worldPositions)
        {
            Vector4 clipPosition = worldPosition;
            clipPosition.w = 1;
            Vector4 pos = view * clipPosition;
            if (pos.w > pos.x && -pos.w < pos.x
                && pos.w > pos.y && -pos.w < pos.y
                && pos.w > pos.z && -pos.w < pos.z)
            {
                return true;
            }
            if (pos.w > 0 && pos.w > pos.z && -pos.w < pos.z)
            {
                minX = Mathf.Min(minX, pos.x / pos.w); maxX = Mathf.Max(maxX, pos.x / pos.w);
                minY = Mathf.Min(minY, pos.y / pos.w); maxY = Mathf.Max(maxY, pos.y / pos.w);
            }
        }
        // Overlap test against the -1 to 1 square: corners at x -2 and 2 give minX -2 < 1 and maxX
        // 2 > -1. If no corner qualified, the bounds stay at their extremes and the test returns
        // false.
        return minX < 1 && maxX > -1 && minY < 1 && maxY > -1;
    }

    bool cameraCulling = true;
}
