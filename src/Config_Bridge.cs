/*
 * Sets up a stage whose ground falls away first and whose drawbridge falls later, and gives AI
 * movement targets that depend on which has happened. Update advances a clock only while the game
 * mode is in Start. At FallTimeTick it calls GroundDrop, which sets GroundIsValid and blocks the
 * ground's bounds on the A* graph. Near FallTimeTick2 it calls BridgeDrop, through a countdown or
 * directly when there is no fight UI, and BridgeDrop sets BridgeIsValid. GetSafePoint,
 * GetClimbPoints and GetDropPoint read GroundIsValid to choose between ground-phase and
 * bridge-phase points.
 */
using UnityEngine;
using DG.Tweening;
using Pathfinding;

//百步天涯
public class Config_Bridge : SceneConfigBase
{
    [Header("场景物件")]
    public BasculeBridge Bridge;
    [Header("地面")]
    public Transform Ground;
    public MeshRenderer GroundMesh;
    [Header("吊桥")]
    public Transform Drawbridge;

    [Header("安全区中心点")]
    public Transform[] SafeAreaCenter_Ground;
    public Transform[] SafeAreaCenter_Bridge;
    public float SafeAreaSize_Ground = 23f;
    public float SafeAreaSize_Bridge = 8f;

    [Header("掉落前震动参数")]
    public float ShakeDuration = 0.5f;
    public float ShakeStrength = 0.6f;
    public float FallTimeTick = 60f;
    public float FallDuration = 5;
    public float FallEndValue = -110;

    public float FallTimeTick2 = 120f;
    public float FallDuration2 = 5;
    public float FallEndValue2 = -100;
    float _timeClock;
    bool _showCountDown;
    public bool GroundIsValid { get; private set; }
    public bool BridgeIsValid { get; private set; }
    protected override void Start()
    {
        base.Start();
    }

    public override Vector3 GetSafePoint(Vector3 pos)
    {
        Vector3 closestPosition = Bridge.transform.position;
        // Before the ground drops, the ground centers and SafeAreaSize_Ground are used; afterwards
        // the bridge centers and SafeAreaSize_Bridge are used.
        Transform[] safeCenters = !GroundIsValid ? SafeAreaCenter_Ground : SafeAreaCenter_Bridge;
        closestPosition = safeCenters[RandomTool.Range(0, safeCenters.Length)].position;
        //在中心点随机区域坐标
        if (!GroundIsValid)
        {
            // The offset runs from 0 to the size on X and Z only, so the area is a square
            // extending from the center in the positive directions. For example, with size 8 and a
            // center at (10,0,10), the point lands between (10,0,10) and (18,0,18) before
            // GetClosestPoint.
            closestPosition += new Vector3(RandomTool.Range(0f, SafeAreaSize_Ground), 0, RandomTool.Range(0f, SafeAreaSize_Ground));
        }
        else
        {
            closestPosition += new Vector3(RandomTool.Range(0f, SafeAreaSize_Bridge), 0, RandomTool.Range(0f, SafeAreaSize_Bridge));
        }
        return GetClosestPoint(closestPosition);
    }

    public override Vector3 GetNearestPoint(Vector3 pos,ref bool usePath)
    {
        // Nearest-point requests always ask the caller to path to the returned point.
        usePath = true;
        return GetClosestPoint(pos);
    }

    public override Vector3 GetRandomPoint(Vector3 pos, ref bool usePath)
    {
        return GetSafePoint(pos);
    }

    ClimbPointConfig[] climbConfigs;
    public override Vector3 GetClimbPoints(Vector3 pos, float range, ref bool usePath)
    {
        // The climb configs are found once and cached, so configs created later are not seen.
        if (climbConfigs == null)
        {
            climbConfigs = FindObjectsOfType(typeof(ClimbPointConfig)) as ClimbPointConfig[];
        }

        float dis;
        float minDis = 99999f;
        Vector3 targetPos = Vector3.zero;
        // Every config is considered while the ground has not dropped; after the drop, only
        // configs with two or fewer climb points are.
        foreach (var item in climbConfigs)
        {
            //如果桥断开了，或者不是最高点
            if (!GroundIsValid || item.ClimbPoints.Length <= 2)
            {
                //最内沿 center 
                Vector3 destination = Vector3.zero;
                if (item.Center)
                {
                    destination = item.Center.position;
                    destination.y = GameModeManager.Instance.SurfaceY;
                    RaycastHit hitInfo;
                    // The center is moved to the surface height, and a Ground-layer ray from pos
                    // toward it, limited to range, gives the inner-edge candidate at the hit
                    // point, set to pos's height.
                    if (Physics.Raycast(pos, destination - pos, out hitInfo, range, 1 << LayerManager.Ground))
                    {
                        destination = hitInfo.point;
                        destination.y = pos.y;
                        dis = Vector3.Distance(pos, destination);
                        if (minDis > dis)
                        {
                            minDis = dis;
                            targetPos = destination;
                        }
                    }
                }
                //外沿
                foreach (Transform item2 in item.ClimbPoints)
                {
                    destination = item2.position;
                    // Outer points are compared at pos's height, so vertical separation does not
                    // count toward range.
                    destination.y = pos.y;
                    dis = Vector3.Distance(pos, destination);
                    if (dis > range)
                        continue;
                    if (minDis > dis)
                    {
                        minDis = dis;
                        targetPos = destination;
                    }
                }
            }
        }

        // Vector3.zero comes back when no point qualified; usePath is not changed here.
        return targetPos;
    }

    ThrowPointConfig[] throwConfigs;
    public override Vector3 GetDropPoint(PlayerCtrl ctrl, float range = 20f)
    {
        float dis;
        float minDis = 99999f;
        Vector3 targetPos = Vector3.zero;
        // The graph probe runs once the ground has dropped or while the player is above the
        // drawbridge's height; otherwise the nearest configured throw point is used.
        Vector3 ctrlPos = ctrl.Trans.position;
        //如果还未下桥
        if (GroundIsValid || ctrlPos.y > Drawbridge.position.y)
        {
            // ctrlPos is reset each step, so every probe offsets from the player.
            for (int i = 0; i < 8; i++)
            {
                ctrlPos = ctrl.Trans.position;
                if (i == 0)
                {
                    ctrlPos += ctrl.Trans.forward * range;
                }
                else if (i == 1)
                {
                    ctrlPos -= ctrl.Trans.forward * range;
                }
                else if (i == 2)
                {
                    ctrlPos += ctrl.Trans.right * range;
                }
                else if (i == 3)
                {
                    ctrlPos -= ctrl.Trans.right * range;
                }
                else if (i == 4)
                {
                    // The diagonal probes add forward and right without normalizing, so they lie
                    // range times √2 away, about 28.3 units when range is 20.
                    ctrlPos += (ctrl.Trans.forward + ctrl.Trans.right) * range;
                }
                else if (i == 5)
                {
                    ctrlPos -= (ctrl.Trans.forward + ctrl.Trans.right) * range;
                }
                else if (i == 6)
                {
                    ctrlPos += (ctrl.Trans.forward - ctrl.Trans.right) * range;
                }
                else if (i == 7)
                {
                    ctrlPos -= (ctrl.Trans.forward - ctrl.Trans.right) * range;
                }
                NNInfo closestPoint = AstarPath.active.GetNearest(ctrlPos);
                // The returned point is the graph node nearest to a probe that lies closest to the
                // player, not the probe point itself.
                dis = Vector3.SqrMagnitude(ctrl.Trans.position - closestPoint.position);
                if (minDis > dis)
                {
                    minDis = dis;
                    targetPos = closestPoint.position;
                }
            }
        }
        else
        {
            if (throwConfigs == null)
            {
                // The throw configs are found once and cached, like the climb configs.
                throwConfigs = FindObjectsOfType(typeof(ThrowPointConfig)) as ThrowPointConfig[];
            }

            foreach (var item in throwConfigs)
            {
                foreach (Transform item2 in item.ThrowPoints)
                {
                    // This distance is squared, so it is compared against the squared range.
                    dis = FightTool.GetDisSqrXZ(ctrlPos, item2.position);
                    if (dis > range * range)
                        continue;
                    if (minDis > dis)
                    {
                        minDis = dis;
                        targetPos = item2.position;
                    }
                }
            }
        }
        // Without a throw point inside range, this is Vector3.zero.
        return targetPos;
    }

    void Update()
    {
        // The clock pauses whenever the mode is not in Start.
        if (GameModeManager.Instance.GameMode.ModeState1 != GameModeBase.ModeState.Start)
        {
            return;
        }
        _timeClock += Time.deltaTime;
        if (!GroundIsValid)
        {
            if (_timeClock >= FallTimeTick)
            {
                // GroundDrop sets GroundIsValid at once, so it is called on a single frame.
                GroundDrop();
            }
        }
        else if (FightUIMgr.instance != null)
        {
            // FallTimeTick2 is measured on the same clock as FallTimeTick, from the start. With
            // the clock at 112.4 and FallTimeTick2 120, timeDown is 7.6 and the display shows 8.
            float timeDown = FallTimeTick2 - _timeClock;
            if (timeDown <= 10.0f)
            {
                if (timeDown >= 3.0f)
                {
                    FightUIMgr.instance.countDown.RefreshTime(Mathf.CeilToInt(timeDown));
                }
                else if (_showCountDown == false)
                {
                    // Below 3 seconds the timer text is hidden and a 3-second countdown opens a
                    // single time, guarded by _showCountDown. Its callback, BridgeDrop, ends this
                    // phase.
                    FightUIMgr.instance.countDown.ModeTimeTxt.gameObject.SetActive(false);
                    _showCountDown = true;
                    FightUIMgr.instance.countDown.Open(3, BridgeDrop);
                }
            }
        }
        else if (_timeClock >= FallTimeTick2)
        {
            // Without a fight UI this runs every frame past FallTimeTick2, and BridgeDrop's early
            // return makes the later calls do nothing.
            BridgeDrop();
        }
    }

    //桥断开
    void GroundDrop()
    {
        // The fall tween starts only when the shake completes. The ground is hidden and AI
        // refreshed only after it reaches FallEndValue, eased with InQuint so it starts slowly and
        // speeds up.
        Ground.DOShakePosition(ShakeDuration, ShakeStrength).OnComplete(() =>
        {
            Ground.DOLocalMoveY(FallEndValue, FallDuration).SetEase(Ease.InQuint).OnComplete(() =>
            {
                Ground.SetVisible(false);
                PlayerManager.Instance?.RefreshAI();
            });
        });
        GroundIsValid = true;
        GameState = 1;
        //钢板阻挡
        GraphUpdateObject guo = new GraphUpdateObject(GroundMesh.bounds);
        guo.modifyWalkability = true;
        guo.setWalkability = false;
        guo.updatePhysics = false;
        guo.updateErosion = true;
        guo.modifyTag = false;
        AstarPath.active.UpdateGraphs(guo);
    }

    //吊桥有效
    void BridgeDrop()
    {
        // This guard makes repeated calls, from the countdown or from Update, run the drop only
        // once.
        if (BridgeIsValid)
            return;
        Drawbridge.DOShakePosition(ShakeDuration, ShakeStrength).OnComplete(() =>
        {
            Drawbridge.DOLocalMoveY(FallEndValue2, FallDuration2).SetEase(Ease.InQuint).OnComplete(() =>
            {
                Drawbridge.SetVisible(false);
            });
        });
        BridgeIsValid = true;
    }
}
