/*
 * Data for one order: model name, equipment type, play time and gold; WaitQueue fills Player when
 * it assigns one.
 */
using UnityEngine;

/// <summary>
/// 健身订单
/// </summary>
public class FitnessOrder
{
    public string ModelName;
    public FitnessType Type;
    public float PlayTime;
    public int Gold;
    public FitnessPlayer Player;
    public FitnessOrder(string modelName, FitnessType type, float playTime, int gold)
    {
        ModelName = modelName;
        Type = type;
        PlayTime = playTime;
        Gold = gold;

    }
}
