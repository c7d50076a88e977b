/*
 * Averages per-frame rates over half-second windows and draws the last average in large white text
 * with OnGUI while isShow is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
    public static ShowFPS instance;
    private int frames = 0;
    private string fps;

    private float accum;
    private float timeLeft;
    private float updateInterval = 0.5f;
    public bool isShow = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        timeLeft = updateInterval;
    }

    void Update()
    {
        timeLeft -= Time.deltaTime;
        // Adds timeScale/deltaTime, so a 0.02s frame at scale 1 adds 50; the result is the average
        // of these per-frame rates.
        accum += (Time.timeScale / Time.deltaTime);
        ++frames;
        if (timeLeft <= 0.0f)
        {
            fps = (accum / frames).ToString("f2");
            timeLeft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }

    void OnGUI()
    {
        if (isShow)
        {
            GUIStyle labelStyle = new GUIStyle();
            labelStyle.fontSize = 60;
            labelStyle.normal.textColor = Color.white;
            GUILayout.Label("FPS:" + fps, labelStyle);
        }
    }
}
