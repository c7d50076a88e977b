/*
 * Shows a frame rate on the attached TextMeshPro label, averaged over quarter-second windows, and
 * locks and hides the cursor at start.
 */
using UnityEngine;
using TMPro;

public class FPSCounter : MonoBehaviour
{
    TextMeshProUGUI fpsText;

    float frameCount = 0;
    float dt = 0.0f;
    float fps = 0.0f;
    float updateRate = 4.0f;  // 4 updates per sec.

    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        fpsText = GetComponent<TextMeshProUGUI>();
    }
    void Update()
    {
        frameCount++;
        dt += Time.deltaTime;
        if (dt > 1.0 / updateRate)
        {
            fps = frameCount / dt;
            frameCount = 0;
            // The window length is subtracted rather than zeroed, so leftover time carries over;
            // e.g. dt 0.27 leaves 0.02 for the next window.
            dt -= 1.0f / updateRate;

            fps = Mathf.RoundToInt(fps);

            fpsText.text = $"50 APR Players - FPS: {fps.ToString()}";


        }
    }
}
