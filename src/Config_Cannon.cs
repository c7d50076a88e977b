/*
 * Runs a timed arena round: once a configured time has passed, the ground shakes, falls and is
 * hidden. A countdown is shown ten seconds before the fall. The class also answers AI point
 * queries: the nearest climb or throw point, a point next to the nearest cannonball avoid point,
 * and random points around editor-generated patrol positions.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Config_Cannon : SceneConfigBase
{
    [Header("震动参数")] public float ShakeDuration = 0.5f; //震动时间
    public float ShakeStrength = 0.6f; //震动强度
    [Header("掉落参数")] public float FallDuration = 5; //掉下时间
    public float FallEndValue = -110f; //掉落位置
    public float GameTime;

    [Header("大炮")] public Cannon Cannon;

    [Header("路径点")] public float PointCount = 1; //巡逻点数量

    public float PointRadius = 0.5f;
    public float PointAxiaY = 1f;

    public List<Vector2> Paths = new List<Vector2>();
    public Transform Ground;

    public float Radius = 1f; //巡逻点半径 

    /// <summary>
    /// Seconds counted in Normal mode only, compared against GameTime.
    /// </summary>
    private float _gameTime;
    private List<Cannonball> AvoidPoints = new List<Cannonball>();
    private bool showCountDown;
    private bool isfalling = false;

    private ClimbPointConfig[] climbConfigs;
    private ThrowPointConfig[] throwPointConfig;

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Once 10 seconds or less remain, this opens the countdown once and returns for that frame.
    /// The countdown's callback triggers the drop. If the UI is missing, the drop still fires when
    /// _gameTime reaches GameTime.
    /// </summary>
    private void Update()
    {
        if (GameModeManager.Instance.Mode != Mode.Normal)
            return;
        _gameTime += Time.deltaTime;

        if (!showCountDown && FightUIMgr.instance != null && GameTime - _gameTime <= 10)
        {
            showCountDown = true;
            FightUIMgr.instance.countDown.Open(10, GroundDrop);
            return;
        }

        if (_gameTime >= GameTime)
        {
            GroundDrop();
        }
    }

    /// <summary>
    /// The isfalling guard makes the countdown callback and the timer check share one drop. The
    /// ground shakes, then eases down with InQuint to FallEndValue, then is hidden.
    /// </summary>
    private void GroundDrop()
    {
        if (isfalling)
            return;
        isfalling = true;
        Ground.DOShakePosition(ShakeDuration, ShakeStrength).OnComplete(() =>
        {
            Ground.DOLocalMoveY(FallEndValue, FallDuration).SetEase(Ease.InQuint).OnComplete(() =>
            {
                Ground.SetVisible(false);
            });
        });
    }


    public override Vector3 GetClimbPoints(Vector3 pos, float range, ref bool usePath)
    {
        // The search is cached on the first call, so configs created later are never seen.
        if (climbConfigs == null)
        {
            climbConfigs = FindObjectsOfType(typeof(ClimbPointConfig)) as ClimbPointConfig[];
        }

        // Any inactive config is skipped. If no point lies closer than 99999, the method returns
        // Vector3.zero.
        float dis;
        float temp = 99999;
        Vector3 closePoint = Vector3.zero;
        for (int i = 0; i < climbConfigs.Length; i++)
        {
            ClimbPointConfig point = climbConfigs[i];
            if (!point.gameObject.activeSelf)
            {
                continue;
            }

            for (int j = 0, len = point.ClimbPoints.Length; j < len; j++)
            {
                dis = Vector3.Distance(pos, point.ClimbPoints[j].position);
                if (temp > dis)
                {
                    temp = dis;
                    closePoint = point.ClimbPoints[j].position;
                }
            }
        }

        return closePoint;
    }

    public override Vector3 GetDropPoint(PlayerCtrl ctrl, float range = 20f)
    {
        // Same cached lookup and nearest search as GetClimbPoints, measured from the player's
        // transform.
        if (throwPointConfig == null)
        {
            throwPointConfig = FindObjectsOfType(typeof(ThrowPointConfig)) as ThrowPointConfig[];
        }

        float dis;
        float temp = 99999;
        Vector3 closePoint = Vector3.zero;
        Vector3 startPos = ctrl.Trans.position;
        for (int i = 0; i < throwPointConfig.Length; i++)
        {
            ThrowPointConfig point = throwPointConfig[i];
            if (!point.gameObject.activeSelf)
            {
                continue;
            }

            for (int j = 0, len = point.ThrowPoints.Length; j < len; j++)
            {
                dis = Vector3.Distance(startPos, point.ThrowPoints[j].position);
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

    public override Vector3 GetSafePoint(Vector3 pos)
    {
        float dis;
        float minDis = 99999;

        Vector3 result = pos;

        // Destroyed or null cannonballs are skipped. Distance ignores height (y = 0), and the
        // squared value avoids a square root. If no avoid point exists, pos itself goes to
        // GetClosestPoint.
        for (int i = 0, length = AvoidPoints.Count; i < length; i++)
        {
            Cannonball cannonball = AvoidPoints[i];
            if (cannonball == null)
                continue;
            for (int j = 0, jLength = cannonball.AvoidPoints.Count; j < jLength; j++)
            {
                Vector3 temp = pos - cannonball.AvoidPoints[j].position;
                temp.y = 0;
                dis = temp.sqrMagnitude;
                if (minDis > dis)
                {
                    minDis = dis;
                    result = cannonball.AvoidPoints[j].position;
                }
            }
        }

        return GetClosestPoint(result);
    }

    public override Vector3 GetRandomPoint(Vector3 pos, ref bool usePath)
    {
        // The pos argument is replaced. A random patrol point is lifted to height PointAxiaY, then
        // offset in a random yaw direction (0 to 359 degrees) by up to Radius.
        Vector2 info = Paths[RandomTool.Range(0, Paths.Count)];
        pos = new Vector3(info.x, PointAxiaY, info.y);
        return GetNearestPoint(pos + Quaternion.Euler(0, Random.Range(0, 360), 0) * Vector3.forward * Random.Range(0, Radius),
            ref usePath);
    }


    [ContextMenu("路径设置")]
    public void GetPathPoints()
    {
        if (Paths != null)
        {
            Paths.Clear();
        }

        float sector = 360f / PointCount; //单点扇区

        for (int i = 0; i < PointCount; i++)
        {
            float x = PointRadius * Mathf.Sin(sector * i * Mathf.Deg2Rad);
            float z = PointRadius * Mathf.Cos(sector * i * Mathf.Deg2Rad);
            Paths.Add(new Vector2(x, z));
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (Paths == null)
        {
            return;
        }

        Gizmos.color = Color.green;
        foreach (var point in Paths)
        {
            // Each sphere shows the area GetRandomPoint can offset into.
            Gizmos.DrawSphere(new Vector3(point.x, PointAxiaY, point.y), Radius);
        }
    }

    /// <summary>
    /// No duplicate check, and entries are never removed; GetSafePoint reads every entry.
    /// </summary>
    public void RegistAvoidPoints(Cannonball cannonball)
    {
        AvoidPoints.Add(cannonball);
    }
}
