/*
 * Holds tuning values as an editable asset: AI behavior trees, power costs of special moves,
 * stepping and punch forces, HP drain timing, climbing drain, power recovery, the water surface
 * height, sprint preparation time and the top AI level. It has no logic of its own; other code
 * reads and applies the numbers.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public class JointConfig : ScriptableObject
{
    [Header("AI配置文件")]
    public ExternalBehavior[] Behaviors;

    [Header("特殊动作消耗")]
    public int PowerCast_HeadAtk;

    public int PowerCast_JumpKick;
    public int PowerCast_SprintPunch;

    public float StepDuration = 0.2f;
    public float StepHeight = 1.7f;
    public float FeetMountForce = 25f;

    [Header("攻击力度")]
    public float PunchForce = 50;

    [Header("掉血数值")]
    public float DecreaseHpInterval = 0.05f;    //多久扣一回血

    public float DecreaseHpTotalSecs = 5f;

    [Header("攀爬消耗")]
    public float DecreasePowerInterval_Climb = 0.05f;

    public float DecreasePowerPerTime_ClimbPercent = 0.02f;

    [Header("体力恢复")]
    public float ResumePowerInveral = 0.05f;

    public float ResumePowerPerTime = 0.1f;
    public float DelayResumePowerTime = 1f;

    [Header("使用特殊动作后体力不得低于该值")]
    public int UsePowerMin = 10;

    [Header("水平线的Y值")]
    public float WaterFaceY = -11.67749f;

    [Header("冲刺跑预备时间")]
    public float FastRunReadyTime = 6f;

    [Header("AI最高难度")]
    public int MaxAILevel = 5;
}
