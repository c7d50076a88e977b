/*
 * Replays pose data set up in the inspector on a player's joints, and can also print that same
 * data as C# statements. PlayIdle applies Anim_Idle at once. PlayAtk is a coroutine that walks
 * AtkList step by step, waiting each step's DelayTime before it sets the weapon damage flag and
 * applies that step's poses. Both play paths go through PlayJoint, which maps each pose's
 * JointName to a joint on Ctrl. Export_Idle and Export_Atk follow the same order as the play
 * methods, but they add a text line per pose and write the result to the Unity log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AnimationTest : MonoBehaviour
{
    /// <summary>
    /// Player whose JointComp, CurWpon and AnimatorComp receive every pose; it must be assigned
    /// before any play method runs, because none of them checks it for null.
    /// </summary>
    public PlayerCtrl Ctrl;

    /// <summary>
    /// Idle pose set; its PoseList is applied in list order, so a later entry for the same joint is
    /// sent after an earlier one.
    /// </summary>
    public AnimationEntity Anim_Idle = new AnimationEntity();
    /// <summary>
    /// Attack sequence with one AnimationEntity per step; each step's DelayTime, CheckAtk and
    /// PoseList drive both PlayAtk and Export_Atk.
    /// </summary>
    public List<AnimationEntity> AtkList = new List<AnimationEntity>();
    private void Start()
    {
    }
    public void PlayIdle()
    {
        for (int i = 0, length = Anim_Idle.PoseList.Count; i < length; i++)
        {
            var poseEntity = Anim_Idle.PoseList[i];
            PlayJoint(poseEntity);
        }

    }

    /// <summary>
    /// As an IEnumerator this does nothing until something drives it, such as StartCoroutine. Waits
    /// happen only between steps, so a step with a DelayTime of zero or less runs in the same frame
    /// as the step before it. CallBack runs once after the last step and is skipped when null.
    /// </summary>
    public IEnumerator PlayAtk(Callback CallBack)
    {
        var jointTypes = System.Enum.GetValues(typeof(JointName));
        int length = AtkList.Count;

        float time = Time.time;
        for (int i =0;i<length;i++)
        {
            List<PoseEntity> pose = AtkList[i].PoseList;

            int count = pose.Count;

            // Example: a DelayTime of 0.3 pauses this step for 0.3 s of scaled time before its
            // flag and poses are applied.
            if( AtkList[i].DelayTime > 0)
                yield return new WaitForSeconds(AtkList[i].DelayTime);
            // The damage flag is set from the step's CheckAtk before its poses are applied, and it
            // keeps that value until a later step or other code changes it.
            Ctrl.AnimatorComp.WponCheckingDmg(AtkList[i].CheckAtk);
            for (int j = 0; j < count; j++)
            {
                var poseEntity = pose[j];
                PlayJoint(poseEntity);
            }
        }

        if (CallBack != null)
        {
            CallBack();
        }
    }

    /// <summary>
    /// Sends a pose to the matching joint; the weapon is skipped when Ctrl has no CurWpon, and
    /// joint names without a case are ignored.
    /// </summary>
    private void PlayJoint(PoseEntity entity)
    {
        switch (entity.JointName)
        {
            case JointName.Wpon:
                if (Ctrl.CurWpon != null)
                    Ctrl.CurWpon.SetTargetRotation(entity.Qua);
                break;
            case JointName.Root:
                SetTargetRotaion(Ctrl.JointComp.Root, entity.Qua);
                break;
            case JointName.Body:
                SetTargetRotaion(Ctrl.JointComp.Body, entity.Qua);
                break;
            case JointName.Head:
                SetTargetRotaion(Ctrl.JointComp.Head, entity.Qua);
                break;
            case JointName.UpperArm_R:
                SetTargetRotaion(Ctrl.JointComp.UpperArm_R, entity.Qua);
                break;
            case JointName.LowerArm_R:
                SetTargetRotaion(Ctrl.JointComp.LowerArm_R, entity.Qua);
                break;
            case JointName.UpperArm_L:
                SetTargetRotaion(Ctrl.JointComp.UpperArm_L, entity.Qua);
                break;
            case JointName.LowerArm_L:
                SetTargetRotaion(Ctrl.JointComp.LowerArm_L, entity.Qua);
                break;
            case JointName.UpperLeg_R:
                SetTargetRotaion(Ctrl.JointComp.UpperLeg_R, entity.Qua);
                break;
            case JointName.LowerLeg_R:
                SetTargetRotaion(Ctrl.JointComp.LowerLeg_R, entity.Qua);
                break;
            case JointName.UpperLeg_L:
                SetTargetRotaion(Ctrl.JointComp.UpperLeg_L, entity.Qua);
                break;
            case JointName.LowerLeg_L:
                SetTargetRotaion(Ctrl.JointComp.LowerLeg_L, entity.Qua);
                break;
            case JointName.Foot_R:
                SetTargetRotaion(Ctrl.JointComp.Foot_R, entity.Qua);
                break;
            case JointName.Foot_L:
                SetTargetRotaion(Ctrl.JointComp.Foot_L, entity.Qua);
                break;
            case JointName.Hand_R:
                SetTargetRotaion(Ctrl.JointComp.Hand_R, entity.Qua);
                break;
            case JointName.Hand_L:
                SetTargetRotaion(Ctrl.JointComp.Hand_L, entity.Qua);
                break;
            default:
                break;
        }
    }

    private void SetTargetRotaion(JointEntity joint, Quaternion qua)
    {
        joint.SetTargetRotation(qua);
    }


    /// <summary>
    /// Prints the idle poses to the log as one C# statement per line, with CRLF between lines.
    /// </summary>
    private void Export_Idle()
    {
        int lenght = Anim_Idle.PoseList.Count;

        System.Text.StringBuilder strBuild = new System.Text.StringBuilder();

        for(int i =0;i< lenght;i++)
        {
            var poseEntity = Anim_Idle.PoseList[i];
            strBuild.Append(Export_PlayJoint(poseEntity));
            strBuild.Append("\r\n");
        }
        Debug.Log(strBuild.ToString());
    }

    private void Export_Atk()
    {
        System.Text.StringBuilder strBuild = new System.Text.StringBuilder();

        int length = AtkList.Count;

        for (int i = 0; i < length; i++)
        {
            List<PoseEntity> pose = AtkList[i].PoseList;
            int count = pose.Count;
            if (AtkList[i].DelayTime > 0)
            {
                // The DelayTime is written with an f suffix so the printed text is a float
                // literal; for example, 0.3 becomes WaitForSeconds(0.3f).
                strBuild.Append("yield return new WaitForSeconds(" + AtkList[i].DelayTime + "f);");
                strBuild.Append("\r\n");
            }
            // bool.ToString gives True or False, so ToLower turns it into the C# literal true or
            // false.
            strBuild.Append("_ctrl.AnimatorComp.WponCheckingDmg(" + AtkList[i].CheckAtk.ToString().ToLower() + ");");
            strBuild.Append("\r\n");
            for (int j = 0; j < count; j++)
            {
                var poseEntity = pose[j];
                strBuild.Append(Export_PlayJoint(poseEntity));
                strBuild.Append("\r\n");
            }
        }
        Debug.Log(strBuild.ToString());
    }

    /// <summary>
    /// Builds the statement text for one pose, using _ctrl as the receiver name and GetQuaStr for
    /// the rotation. Joint names without a case give an empty string, and the callers still add a
    /// line break after it.
    /// </summary>
    private string Export_PlayJoint(PoseEntity entity)
    {
        string str = "";
        switch (entity.JointName)
        {
            case JointName.Wpon:
                // The weapon line keeps the same null check as PlayJoint and spans two lines.
                str = "if(_ctrl.CurWpon != null) \r\n    _ctrl.CurWpon.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.Root:
                str = "_ctrl.JointComp.Root.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.Body:
                str = "_ctrl.JointComp.Body.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.Head:
                str = "_ctrl.JointComp.Head.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.UpperArm_R:
                str = "_ctrl.JointComp.UpperArm_R.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.LowerArm_R:
                str = "_ctrl.JointComp.LowerArm_R.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.UpperArm_L:
                str = "_ctrl.JointComp.UpperArm_L.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.LowerArm_L:
                str = "_ctrl.JointComp.LowerArm_L.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.UpperLeg_R:
                str = "_ctrl.JointComp.UpperLeg_R.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.LowerLeg_R:
                str = "_ctrl.JointComp.LowerLeg_R.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.UpperLeg_L:
                str = "_ctrl.JointComp.UpperLeg_L.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.LowerLeg_L:
                str = "_ctrl.JointComp.LowerLeg_L.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.Foot_R:
                str = "_ctrl.JointComp.Foot_R.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.Foot_L:
                str = "_ctrl.JointComp.Foot_L.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.Hand_R:
                str = "_ctrl.JointComp.Hand_R.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            case JointName.Hand_L:
                str = "_ctrl.JointComp.Hand_L.SetTargetRotation(" + entity.GetQuaStr() + ");";
                break;
            default:
                break;
        }

        return str;
    }

}
