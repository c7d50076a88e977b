/*
 * Spins the object about its local axes at mySpeeds degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RotateAnimation : MonoBehaviour
{
    public Vector3 mySpeeds = new Vector3(0f, 100f, 0f);
    private void Update()
    {
        transform.Rotate(mySpeeds * Time.deltaTime, Space.Self);
    }
}
