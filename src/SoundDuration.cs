/*
 * Returns this object's AudioSource to MgrMusic after a delay; each call restarts the timer, and a
 * delay of zero or less only cancels it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundDuration : MonoBehaviour
{
    public float _destroyTime = 0;

    public void DestroyDelay(float delay)
    {
        base.StopCoroutine("Destroy");
        _destroyTime = delay;
        if (_destroyTime > 0)
        {
            StartCoroutine("Destroy");
        }
    }

    IEnumerator Destroy()
    {
        yield return new WaitForSeconds(_destroyTime);
        MgrMusic.Instance.RecycleSound(GetComponent<AudioSource>());
    }
}
