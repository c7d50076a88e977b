/*
 * Moves a cannonball straight along its forward axis and replaces it with an explosion effect
 * after MaxDistance. A player it touches is knocked back with an impulse, limited to once per 0.4
 * seconds per player name. GetAvoidPoints is a context-menu tool that raycasts down from points
 * along the Coverage transform and stores a pair of points on either side for each ground hit.
 * OnDrawGizmosSelected draws those points.
 */
using System.Collections.Generic;
using UnityEngine;

//炮弹
public class Cannonball : MonoBehaviour
{
    public Transform Coverage;
    public GameObject BoomFx;
    public List<Transform> AvoidPoints = new List<Transform>();
    public float Speed;
    public float MaxDistance = 5;

    [Space]
    public float IntervalX = 4f;
    public float IntervalZ = 3f;

    [Space]
    public float Force = 450f;
    public float ForceUP = 250f;

    Transform _trans;
    float _dis;

    /// <summary>
    /// Holds, for each player name, the time before which another hit from this ball is ignored.
    /// </summary>
    private Dictionary<string, float> dic = new Dictionary<string, float>();
    void Awake()
    {
        _trans = transform;
        Extensions.SetVisible(Coverage, false);
    }

    /// <summary>
    /// The GameObject is always switched on. value only enables or disables this script, so Update,
    /// and with it the movement, runs only when value is true.
    /// </summary>
    public void SetActive(bool value)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        this.enabled = value;
    }

    void Update()
    {
        _trans.position += transform.forward * Speed * Time.deltaTime;
        // Distance grows by Speed per second. With Speed 10 and MaxDistance 5, the ball explodes
        // after about half a second.
        _dis += Speed * Time.deltaTime;

        if (MaxDistance < _dis)
        {
            GameObject fx = Instantiate(BoomFx);
            // The effect is placed under the scene root and outlives the ball by being destroyed
            // separately after 0.5 seconds.
            fx.transform.parent = transform.root;
            fx.transform.localScale = Vector3.one;
            fx.transform.position = transform.position;
            fx.SetActive(true);
            Destroy(fx, 0.5f);
            Destroy(gameObject);
        }
    }

    //获取躲避点
    [ContextMenu("获取躲避点")]
    public void GetAvoidPoints()
    {
        AvoidPoints.Clear();

        Vector3 due = this.Coverage.position;
        // The length is the floored Z scale of Coverage, and sampling starts at its back end. For
        // example, a scale of 10.7 gives z = 10, and with IntervalZ 3 samples sit at 0, 3, 6 and
        // 9. That is four rays and up to eight points.
        int z = Mathf.FloorToInt(this.Coverage.transform.lossyScale.z);
        due -= this.Coverage.forward * z * 0.5f;
        RaycastHit hitInfo;
        for (float i = 0; i < z; i += IntervalZ)
        {
            Vector3 center = due + this.Coverage.forward * i;
            //鱼骨状
            if (Physics.Raycast(center, Vector3.down, out hitInfo, 999f, 1 << LayerManager.Ground))
            {
                GameObject point = new GameObject("AvoidPoint");
                point.SetActive(false);
                point.transform.parent = Coverage.transform;
                // The two points of each pair sit IntervalX to the right and left of the hit along
                // Coverage's right axis. They are inactive children of Coverage, so they only
                // serve as stored positions.
                point.transform.position = hitInfo.point + this.Coverage.right * IntervalX;
                AvoidPoints.Add(point.transform);

                GameObject point2 = new GameObject("AvoidPoint");
                point2.SetActive(false);
                point2.transform.parent = Coverage.transform;
                point2.transform.position = hitInfo.point - this.Coverage.right * IntervalX;
                AvoidPoints.Add(point2.transform);
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        if (this.AvoidPoints == null)
            return;

        Gizmos.color = Color.green;
        foreach (Transform trans in this.AvoidPoints)
        {
            Gizmos.DrawCube(trans.position, Vector3.one);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerManager.Weapon)
            return;
        
        // The player is looked up on the collided object's root, so a hit on any child collider
        // counts.
        PlayerCtrl ctrl = collision.transform.root.GetComponent<PlayerCtrl>();
        if (ctrl != null)
        {
            bool sentInfo = false;
            // The first hit on a name always counts. Later hits count only once Time.time passes
            // the stored time, and each counting hit renews it for another 0.4 seconds.
            if (!dic.ContainsKey(ctrl.name))
            {
                sentInfo = true;
                dic.Add(ctrl.name, Time.time + 0.4f);
            }
            else if (Time.time > dic[ctrl.name])
            {
                sentInfo = true;
                dic[ctrl.name] = Time.time + 0.4f;
            }

            if (sentInfo) // 避免多次命中
            {
                //膝盖中弹
                if (ctrl.State != PlayerState.Weak && ctrl.State != PlayerState.LieDown && ctrl.State!= PlayerState.ThrowInAir)
                {
                    ctrl.SetBalanceState(PlayerState.HitFly);
                }
                // The impulse goes to the joint root's rigidbody. With the defaults it is 450
                // along the ball's forward plus 250 up.
                ctrl.JointComp.Root.Rigid.AddForce(transform.forward * Force + Vector3.up * ForceUP, ForceMode.Impulse);
            }

        }
    }
}
