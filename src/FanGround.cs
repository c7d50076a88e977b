using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// One floor of the fan map with its fan and the points on it; dropping it takes its points out of
/// Config_Fan once it has fallen.
/// </summary>
[System.Serializable]
public class FanGround
{
    public Transform Ground;
    public Fan Fan;
    public List<ClimbPointConfig> ClimbPoints;
    public List<ThrowPointConfig> ThrowPoints;
    public List<Transform> SafePoints;

    public float ShakeDuration = 0.5f;
    public float ShakeStrength = 0.6f;
    public float FallDuration = 5;
    public float FallEndValue = -110f;

    public void GroundDrop()
    {
        Ground.DOShakePosition(ShakeDuration, ShakeStrength).OnComplete(() =>
        {
            Ground.DOLocalMoveY(FallEndValue, FallDuration).SetEase(Ease.InQuint).OnComplete(() =>
            {
                Ground.SetVisible(false);
                Object.FindObjectOfType<Config_Fan>().RemoveGroundPoints(this);
            });
        });
    }
}
