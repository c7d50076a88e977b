/// <summary>
/// Layer管理
/// </summary>
using UnityEngine;

/// <summary>
/// Unity layer indices; shift one into a bit to make a mask for physics calls, so 1 &lt;&lt; Ground
/// is 16384.
/// </summary>
public class LayerManager : MonoBehaviour {
    public static readonly int Water = 4;
    public static readonly int Weapon = 8;
    public static readonly int Die = 9;
    public static readonly int Player = 10;
    public static readonly int PlayerBody = 11;
    public static readonly int Ground = 14;
    public static readonly int ThrowPoint = 15;
    public static readonly int ClimbPoint = 16;
    public static readonly int Push = 17;
    public static readonly int Push_Hammer = 18;
}
