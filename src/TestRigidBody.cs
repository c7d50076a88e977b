/*
 * Compares Unity's four ForceMode values. Four rigidbodies of mass 2 each get the same vector once
 * at start, one per mode. Then every physics step they get the same downward impulse and their
 * velocities are logged.
 */
using UnityEngine;

public class TestRigidBody : MonoBehaviour
{
    public Vector3 forces = new Vector3(0, 0, 10);
    public Rigidbody A;
    public Rigidbody B;
    public Rigidbody C;
    public Rigidbody D;
    public float DownForce;

    void Start()
    {
        A.mass = 2;
        B.mass = 2;
        C.mass = 2;
        D.mass = 2;

        // A receives the vector twice in Force mode, once by default and once explicitly. With a
        // 0.02 s fixed step and forces (0,0,10): Force adds 10/2*0.02 = 0.1 per call, so A gets
        // 0.2; Acceleration gives 0.2; Impulse gives 10/2 = 5; VelocityChange gives 10.
        A.AddForce(forces);
        A.AddForce(forces, ForceMode.Force);
        B.AddForce(forces, ForceMode.Acceleration);
        C.AddForce(forces, ForceMode.Impulse);
        D.AddForce(forces, ForceMode.VelocityChange);
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime equals the fixed step, so each body loses
        // DownForce*0.02/2 of vertical speed per step.
        A.AddForce(-Vector3.up * DownForce * Time.deltaTime, ForceMode.Impulse);
        B.AddForce(-Vector3.up * DownForce * Time.deltaTime, ForceMode.Impulse);
        C.AddForce(-Vector3.up * DownForce * Time.deltaTime, ForceMode.Impulse);
        D.AddForce(-Vector3.up * DownForce * Time.deltaTime, ForceMode.Impulse);

        Debug.Log("ForceMode.Force作用方式下A每帧增加的速度：" + A.velocity);
        Debug.Log("ForceMode.Acceleration作用方式下B每帧增加的速度：" + B.velocity);
        Debug.Log("ForceMode.Impulse作用方式下C每帧增加的速度：" + C.velocity);
        Debug.Log("ForceMode.VelocityChange作用方式下D每帧增加的速度：" + D.velocity);
    }
}
