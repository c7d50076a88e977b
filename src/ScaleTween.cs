/*
 * On every enable, takes the current localScale as the target, flattens z to 0, and then
 * interpolates linearly back to the target over tweenerTime seconds. x and y stay fixed, so only
 * depth grows in.
 */
using UnityEngine;

public class ScaleTween : MonoBehaviour
{
    private Vector3 startScale;

    private Vector3 endScale;

    private float timeCounter;

    private void OnEnable()
    {
        endScale = transform.localScale;
        startScale = new Vector3(endScale.x, endScale.y, 0f);
        transform.localScale = startScale;

        timeCounter = 0.0f;
    }

    private void Update()
    {
        if (timeCounter < tweenerTime)
        {
            timeCounter += Time.deltaTime;
            // The factor can pass 1 on the last step, but Vector3.Lerp clamps it. Example:
            // tweenerTime 1 with 0.3 s frames gives 0.3, 0.6, 0.9, then 1.2, which is clamped so
            // the scale ends exactly at endScale.
            float lerpFactor = timeCounter / tweenerTime;

            transform.localScale = Vector3.Lerp(startScale, endScale, lerpFactor);
        }
    }

    public void SetTweenerTime(float t)
    {
        // Update reads this value every frame, so a change also affects a tween already running.
        tweenerTime = t;
    }

    private float tweenerTime = 1f;
}
