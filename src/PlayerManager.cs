/*
 * Scene singleton, set in Awake, that holds the PlayerCtrl list and answers spatial queries over
 * it. It reports whether a player in a given state is near and in front, which eligible player is
 * nearest, and which throw or climb point lies closest to a position. Player distances ignore
 * height by zeroing y, while point searches use full 3D distance. RefreshAI broadcasts an event
 * through every player's Notify.
 */
using System.Collections.Generic;
using GameScript;
using UnityEngine;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager Instance;
    public List<PlayerCtrl> PlayerList;
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// 是否有玩家处于XXX状态
    /// </summary>
    /// <returns></returns>
    public bool HavePlayerByState(PlayerState state, Transform trans, Transform rotationTrans, float range, bool face, float faceAngle = 70)
    {
        int len = PlayerList.Count;
        PlayerCtrl playerCtrl = null;
        for (int i = 0; i < len; i++)
        {
            playerCtrl = PlayerList[i];
            if (trans == playerCtrl.JointComp.COMP || playerCtrl.HasDead || playerCtrl.State != state || PlayerStateCheck.IsInWater(playerCtrl))
                continue;
            Vector3 tempV3 = trans.position - playerCtrl.JointComp.COMP.position;
            tempV3.y = 0;
            if (tempV3.sqrMagnitude > range * range)
            {
                continue;
            }
            if (face)
            {
                // The dot product rejects players behind or exactly beside the facing direction
                // before the angle test runs.
                if (!(Vector3.Dot(rotationTrans.forward, playerCtrl.JointComp.COMP.position - rotationTrans.position) > 0))
                    continue;
                if (!(FightTool.Angle(rotationTrans.forward, playerCtrl.JointComp.COMP.position - rotationTrans.position) <= faceAngle))
                    continue;
                return true;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the closest player on the horizontal plane within range. It skips the caller, the
    /// dead, players in water and those thrown in air, climbing, hit flying, being caught or
    /// swimming, and returns null when none qualifies. The facing test here uses a strict less-than
    /// on faceAngle, unlike HavePlayerByState.
    /// </summary>
    public PlayerCtrl GetNearPlayer(Transform trans, Transform rotationTrans, float range = 999, bool face = false, float faceAngle = 70)
    {
        float nearDisSqrt = 99999;
        int len = PlayerList.Count;
        PlayerCtrl findPlayer = null;
        PlayerCtrl player = null;
        float tempFloat;
        for (int i = 0; i < len; i++)
        {
            player = PlayerList[i];
            if (trans == player.JointComp.COMP || player.HasDead || player.State == PlayerState.ThrowInAir ||
                player.State == PlayerState.Climb || player.State == PlayerState.HitFly || player.State == PlayerState.BeCatching || player.State == PlayerState.SwimBalance || PlayerStateCheck.IsInWater(player))
                continue;
            Vector3 tempV3 = trans.position - player.JointComp.COMP.position;
            tempV3.y = 0;
            tempFloat = tempV3.sqrMagnitude;
            // With >=, a later player at exactly the same distance replaces an earlier one.
            if (nearDisSqrt >= tempFloat && tempFloat <= range * range)
            {
                if (face)
                {
                    if (!(Vector3.Dot(rotationTrans.forward, player.JointComp.COMP.position - rotationTrans.position) > 0))
                        continue;
                    if (!(Vector3.Angle(rotationTrans.forward, player.JointComp.COMP.position - rotationTrans.position) < faceAngle))
                        continue;
                    findPlayer = PlayerList[i];
                    nearDisSqrt = tempFloat;
                }
                else
                {
                    findPlayer = PlayerList[i];
                    nearDisSqrt = tempFloat;
                }
            }
        }

        return findPlayer;
    }

    ///寻找场景中合适的投掷点
    public Vector3 GetDropPoint(Vector3 pos, float range = 10f)
    {
        Collider[] cols = Physics.OverlapSphere(pos, range, 1 << LayerManager.ThrowPoint);
        int len = cols.Length;
        if (len > 0)
        {
            float d0 = 99999;
            float d1;
            int mini = 0, minj = 0;
            for (int i = 0; i < len; i++)
            {
                Transform t = cols[i].transform;
                d1 = Vector3.SqrMagnitude(pos - t.position);
                if (d0 > d1)
                {
                    d0 = d1;
                    mini = i;
                }
            }
            d0 = 99999;
            Transform[] list = cols[mini].GetComponent<ThrowPointConfig>().ThrowPoints;
            len = list.Length;
            for (int i = 0; i < len; i++)
            {
                d1 = Vector3.SqrMagnitude(pos - list[i].position);
                if (d0 > d1)
                {
                    d0 = d1;
                    minj = i;
                }
            }
            return list[minj].position;
        }
        return Vector3.zero;
    }

    ///获取爬架投掷点
    public Vector3 GetClimbPoints(Vector3 pos, float range = 10f)
    {
        Collider[] cols = Physics.OverlapSphere(pos, range, 1 << LayerManager.ClimbPoint);
        int len = cols.Length;
        if (len > 0)
        {
            float d0 = 99999;
            float d1;
            int mini = 0, minj = 0;
            for (int i = 0; i < len; i++)
            {
                Transform t = cols[i].transform;
                d1 = Vector3.SqrMagnitude(pos - t.position);
                if (d0 > d1)
                {
                    d0 = d1;
                    mini = i;
                }
            }
            d0 = 99999;
            Transform[] list = cols[mini].GetComponent<ClimbPointConfig>().ClimbPoints;
            len = list.Length;
            for (int i = 0; i < len; i++)
            {
                d1 = Vector3.SqrMagnitude(pos - list[i].position);
                if (d0 > d1)
                {
                    d0 = d1;
                    minj = i;
                }
            }
            return list[minj].position;
        }
        return Vector3.zero;
    }

    /// <summary>
    ///  战斗结束后某些条件变化时刷新Boss行为树
    /// </summary>
    public void RefreshAI()
    {
        int len = PlayerList.Count;
        for (int i = 0; i < len; i++)
        {
            PlayerList[i].Notify.broadcast((ushort)NotifyID.PlayerRefreshAI);
        }
    }
}
