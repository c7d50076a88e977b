/*
 * Debug panel. At start it sets itself as the static Instance, wires Btn to toggle HasHandFeedBack
 * and relabel the button, then hides its own GameObject. While TestFeedBack is on and a TestTarget
 * is assigned, releasing U, I, K or M does one of four things: a random horizontal impulse to the
 * head, a random horizontal impulse to the left hand, a torque on the right hand, or switching the
 * target to HitFly and kicking its root.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestUI : MonoBehaviour
{
    public Text RoleStateTxt;
    public Text EnemyStateTxt;
    public Text BtnText;
    public GameObject Btn;
    public bool HasHandFeedBack;    
    public int FeedBackForce = 6000;

    public bool TestFeedBack;
    public PlayerCtrl TestTarget;

    public static TestUI Instance;
    public float Mass;
    void Start()
    {
        Instance = this;
        // Forces the toggle off regardless of the Inspector value. The label is only set by the
        // first click.
        HasHandFeedBack = false;
        CommonFunction.SetButtonClick(Btn.gameObject, (go) => {
            HasHandFeedBack = !HasHandFeedBack;
            if (HasHandFeedBack)
            {
                BtnText.text = "拳头慢镜头";
            }
            else
            {
                BtnText.text = "无拳头慢镜头";
            }
        });
        
        // Once hidden, this object's Update no longer runs until something reactivates the
        // GameObject.
        this.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (TestTarget && TestFeedBack)
        {
            if (Input.GetKeyUp(KeyCode.U))
            {
                // Each horizontal component lies in [-1, 1] before scaling, so the impulse
                // magnitude is at most about 141 (100 times the square root of 2).
                TestTarget.JointComp.Head.Rigid.AddForce(new Vector3(Random.Range(-1f, 1f), 0 , Random.Range(-1f, 1f)) * 100, ForceMode.Impulse);
            }
            if (Input.GetKeyUp(KeyCode.I))
            {
                TestTarget.JointComp.Hand_L.Rigid.AddForce(new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)) * 200, ForceMode.Impulse);
            }
            if (Input.GetKeyUp(KeyCode.K))
            {
                // Lifting the angular velocity cap lets the torque spin the hand past Unity's
                // default limit.
                TestTarget.JointComp.Hand_R.Rigid.maxAngularVelocity = Mathf.Infinity;
                // Scaling by Time.deltaTime makes the kick depend on frame rate, about 83 at 60
                // fps.
                TestTarget.JointComp.Hand_R.Rigid.AddTorque(Vector3.left * 5000 * Time.deltaTime, ForceMode.Impulse);
            }
            if (Input.GetKeyUp(KeyCode.M))
            {
                // The state switch comes before the kick, so the target is already in HitFly when
                // the impulse lands.
                TestTarget.SetBalanceState(PlayerState.HitFly, null, null);
                // A random horizontal push of up to 200 per axis, plus a fixed upward 20, lifts
                // the root off the ground.
                TestTarget.JointComp.Root.Rigid.AddForce(new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)) * 200 + Vector3.up * 20, ForceMode.Impulse);
            }
        }
    }

    
}
