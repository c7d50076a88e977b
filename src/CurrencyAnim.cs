/*
 * Moves its GameObject in a straight line to a target over a set time, driven by Update, then runs
 * a callback and destroys the object. DOMove only records the start position, target, duration and
 * callback, so the motion begins on the next frame.
 */
using UnityEngine;
using DG.Tweening;
using static DG.Tweening.DOTweenModuleAudio;

public class CurrencyAnim : MonoBehaviour {
    private bool isPlay = false;
    public Vector3 End;
    public TweenCallback Callback;
    public float duration = 0;
    private float time = 0;
    private Vector3 start;

    public void DOMove(Vector3 end, float time, TweenCallback cb)
    {
        start = transform.position;
        End = end;
        duration = time;
        Callback = cb;
        isPlay = true;
    }

    void Update () {
        if (!isPlay) return;
        time += Time.deltaTime;

        // Vector3.Lerp clamps its fraction at 1, so with duration 0.5 the object sits exactly on
        // End once 0.5 s have elapsed.
        transform.position = Vector3.Lerp(start, End, time / duration);
        
        if (time >= duration)
        {
            Callback?.Invoke();
            Destroy(gameObject);
            isPlay = false; 
        }
    }
}
