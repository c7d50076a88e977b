/*
 * Controls a stage of fan-equipped ground tiles with two timers. Every FanInterval seconds, fans
 * open on up to two random remaining grounds. In Normal mode, every DropTime seconds the next
 * ground in a fixed order drops and leaves the live list. Safe points are rebuilt from grounds
 * whose fan is not open, and the AI point queries search the throw, climb and safe lists kept
 * here.
 */
using System.Collections.Generic;
using UnityEngine;

public class Config_Fan : SceneConfigBase
{
    public List<FanGround> Grounds;
    public List<ThrowPointConfig> ThrowConfigs;
    public List<ClimbPointConfig> ClimbConfigs;
    public List<Transform> SafePointConfig;

    public float FanInterval; //风扇间隔时间
    public float DropTime; //坠落间隔时间

    /// <summary>
    /// Initial timer values, copied in Start and used to restart each timer after it fires.
    /// </summary>
    private float _dropTimeBackup;
    private float _fanIntervalBackup;

    private int _groundIndex;
    /// <summary>
    /// Drop order, as indexes into GroundBackup, so at least five grounds are needed and at most
    /// five drops can happen.
    /// </summary>
    private int[] _groundSequnce = new int[] {0, 4, 1, 3, 2};

    private List<FanGround> GroundBackup;

    private bool _showCountDown;

    protected override void Start()
    {
        base.Start();
        // ThrowConfigs starts fresh, but climb points are appended to whatever the inspector list
        // already holds.
        ThrowConfigs = new List<ThrowPointConfig>();
        for (int i = Grounds.Count, j = 0; j < i; j++)
        {
            ThrowConfigs.AddRange(Grounds[j].ThrowPoints);
            ClimbConfigs.AddRange(Grounds[j].ClimbPoints);
        }

        // A snapshot, so _groundSequnce keeps indexing the original positions while Grounds
        // shrinks.
        GroundBackup = new List<FanGround>(Grounds);
        _fanIntervalBackup = FanInterval;
        _dropTimeBackup = DropTime;
    }

    private void GetNextDrop()
    {
        // Reads from the snapshot, then removes the ground from the live list so fan and
        // safe-point logic stop using it.
        FanGround ground = GroundBackup[_groundSequnce[_groundIndex]];
        _groundIndex++;
        ground.GroundDrop();
        Grounds.Remove(ground);
        RefreshSafePoint();
    }

    public void RefreshSafePoint()
    {
        // Only grounds still in the list whose fan is closed add their safe points.
        SafePointConfig.Clear();
        for (int i = Grounds.Count, j = 0; j < i; j++)
        {
            if (!Grounds[j].Fan.Open)
            {
                SafePointConfig.AddRange(Grounds[j].SafePoints);
            }
        }
    }

    private void SetFanOpen()
    {
        // The first pick is removed from a copy, so the second pick is always a different ground.
        // Update calls this only while Grounds is non-empty.
        List<FanGround> groundTemp = new List<FanGround>(Grounds);
        int index = Random.Range(0, groundTemp.Count);
        FanGround first = groundTemp[index];
        first.Fan.OpenFan();
        groundTemp.Remove(first);

        if (groundTemp.Count > 0)
        {
            index = Random.Range(0, groundTemp.Count);
            first = groundTemp[index];
            first.Fan.OpenFan();
        }

        RefreshSafePoint();
    }

    private void Update()
    {
        // The fan timer runs in any game state except Nogame, while the drop timer below runs only
        // in Normal mode.
        if (GameModeManager.Instance.GameMode.ModeState1 == State1.Nogame)
            return;

        FanInterval -= Time.deltaTime;

        if (FanInterval <= 0 && Grounds.Count > 0)
        {
            FanInterval = _fanIntervalBackup;
            SetFanOpen();
        }

        if (GameModeManager.Instance.Mode != Mode.Normal)
            return;

        DropTime -= Time.deltaTime;

        // When one ground is left, the countdown shows whole seconds while 3 or more remain (7.2
        // shows 8). Below 3, a single 3-second countdown opens, and its callback drops the last
        // ground. While one ground is left, the else-if branch is never reached.
        if (DropTime <= 10 && Grounds.Count == 1)
        {
            if (DropTime >= 3)
            {
                FightUIMgr.instance.countDown.RefreshTime(Mathf.CeilToInt(DropTime));
            }
            else
            {
                if (!_showCountDown)
                {
                    FightUIMgr.instance.countDown.ModeTimeTxt.gameObject.SetActive(false);
                    _showCountDown = true;
                    FightUIMgr.instance.countDown.Open(3, GetNextDrop);
                }
            }
        }
        else if (DropTime <= 0 && Grounds.Count > 0)
        {
            DropTime = _dropTimeBackup;
            GetNextDrop();
        }
    }

    public void RemoveGroundPoints(FanGround ground)
    {
        // The pathfinding graph is rescanned before the ground's points are removed and each
        // player is notified.
        AstarPath.active.Scan();

        int length = ground.ThrowPoints.Count;
        for (int i = 0; i < length; i++)
        {
            ThrowConfigs.Remove(ground.ThrowPoints[i]);
        }

        length = ground.ClimbPoints.Count;
        for (int i = 0; i < length; i++)
        {
            ClimbConfigs.Remove(ground.ClimbPoints[i]);
        }

        length = PlayerManager.Instance.PlayerList.Count;
        for (int i = 0; i < length; i++)
        {
            PlayerManager.Instance.PlayerList[i].Notify.broadcast(watch.UPDATE_FAN_POINT);
        }
    }

    /// <summary>
    /// Nearest active climb point by FightTool.GetDisSqrXZ. If none is found, the result is
    /// Vector3.zero.
    /// </summary>
    public override Vector3 GetClimbPoints(Vector3 pos, float range, ref bool usePath)
    {
        float dis;
        float temp = 99999;
        Vector3 closePoint = Vector3.zero;
        for (int i = 0, len = ClimbConfigs.Count; i < len; i++)
        {
            ClimbPointConfig point = ClimbConfigs[i];
            if (!point.gameObject.activeSelf)
            {
                continue;
            }

            for (int j = 0, lenJ = point.ClimbPoints.Length; j < lenJ; j++)
            {
                dis = FightTool.GetDisSqrXZ(pos, point.ClimbPoints[j].position);
                if (temp > dis)
                {
                    temp = dis;
                    closePoint = point.ClimbPoints[j].position;
                }
            }
        }

        return closePoint;
    }

    /// <summary>
    /// Same search over ThrowConfigs, measured from the player's position.
    /// </summary>
    public override Vector3 GetDropPoint(PlayerCtrl ctrl, float range = 10f)
    {
        float dis;
        float temp = 99999;
        Vector3 closePoint = Vector3.zero;
        Vector3 startPos = ctrl.Trans.position;
        for (int i = 0, len = ThrowConfigs.Count; i < len; i++)
        {
            ThrowPointConfig point = ThrowConfigs[i];
            if (!point.gameObject.activeSelf)
            {
                continue;
            }

            for (int j = 0, lenJ = point.ThrowPoints.Length; j < lenJ; j++)
            {
                dis = FightTool.GetDisSqrXZ(startPos, point.ThrowPoints[j].position);
                if (temp > dis)
                {
                    temp = dis;
                    closePoint = point.ThrowPoints[j].position;
                }
            }
        }

        return closePoint;
    }

    public override Vector3 GetNearestPoint(Vector3 pos, ref bool needAstar)
    {
        needAstar = true;
        return base.GetNearestPoint(pos, ref needAstar);
    }

    public override Vector3 GetRandomPoint(Vector3 pos, ref bool usePath)
    {
        // pos is ignored. The target is picked around the local role, 3 to 14 units away in a
        // random direction, and goes straight to the base query.
        usePath = true;
        return base.GetNearestPoint(PlayerCtrl.Role.Trans.position + Quaternion.Euler(0, Random.Range(0, 360), 0) * Vector3.forward *
            Random.Range(3, 15), ref usePath);
    }

    public override Vector3 GetSafePoint(Vector3 pos)
    {
        float dis;
        float minDis = 99999;
        Vector3 result = Vector3.zero;

        // With no safe points, a random point is used instead. If no entry is active, the result
        // stays Vector3.zero.
        if (SafePointConfig.Count > 0)
        {
            foreach (var points in SafePointConfig)
            {
                if (!points.gameObject.activeSelf)
                    continue;

                foreach (var point in SafePointConfig)
                {
                    dis = FightTool.GetDisSqrXZ(pos, point.position);
                    if (minDis > dis)
                    {
                        minDis = dis;
                        result = point.position;
                    }
                }
            }
        }
        else
        {
            bool temp = true;
            result = GetRandomPoint(pos, ref temp);
        }

        return result;
    }
}
