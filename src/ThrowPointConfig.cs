using UnityEngine;

/// <summary>
/// 投掷点配置: points a fighter carrying an enemy heads for to throw it off.
/// </summary>
public class ThrowPointConfig : MonoBehaviour
{
    public Transform[] ThrowPoints;
}
