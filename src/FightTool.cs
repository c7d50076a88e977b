/*
 * Static helpers for combat math on flat ground: distance and angle with height ignored, and
 * whether a weapon animation type fits a melee or a ranged check.
 */
using UnityEngine;

public class FightTool : MonoBehaviour
{
    public static float GetDisSqrXZ(Vector3 a, Vector3 b)
    {
        // Height is zeroed on the local copies only, so (0,5,0) and (3,0,4) give 25, the squared
        // XZ distance.
        a.y = 0;
        b.y = 0;
        return Vector3.SqrMagnitude(a - b);
    }

    public static float Angle(Vector3 a, Vector3 b)
    {
        a.y = 0;
        b.y = 0;
        return Vector3.Angle(a, b);
    }

    public static bool CheckWponNear(bool isNear, EquipAnim type)
    {
        if (isNear)
            return type == EquipAnim.TwoHands || type == EquipAnim.SingleHand_Finger || type == EquipAnim.SingleHand_Pan;
        else
            return type == EquipAnim.Ranged;
    }
}
