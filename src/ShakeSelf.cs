/*
 * Exposes a Transform to shake through the Inspector, with ActiveShake as the entry point taking
 * an on/off flag.
 */
using UnityEngine;
using DG.Tweening;

public class ShakeSelf : MonoBehaviour {

    public Transform Shake_T;
    private Tweener shakeTweener;

    public void ActiveShake(bool active)
    {

    }
}
