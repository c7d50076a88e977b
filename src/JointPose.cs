/*
 * Serializable pose data. An AnimationEntity holds a list of per-joint rotations plus DelayTime
 * and CheckAtk, and each PoseEntity pairs a JointName with a Quaternion that defaults to identity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[Serializable]
public class AnimationEntity
{
    public List<PoseEntity> PoseList = new List<PoseEntity>();
    public float DelayTime;
    public bool CheckAtk;
}
[Serializable]
public class PoseEntity
{
    /// <summary>
    /// Builds C# source text for the rotation using invariant culture, so decimals always print
    /// with a dot.
    /// </summary>
    public string GetQuaStr()
    {
        return "new Quaternion(" + Qua.x.ToString(CultureInfo.InvariantCulture) + "f, " + Qua.y.ToString(CultureInfo.InvariantCulture) + "f, " + Qua.z.ToString(CultureInfo.InvariantCulture) + "f, " + Qua.w.ToString(CultureInfo.InvariantCulture) + "f)";
    }

    public JointName JointName;

    public Quaternion Qua = new Quaternion(0, 0, 0, 1);
}
