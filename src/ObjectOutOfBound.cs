/*
 * Moves any object with a Rigidbody that enters this trigger to objResetPoint, unless it is on the
 * Player_1 layer; its velocity is left as it was.
 */
using UnityEngine;

public class ObjectOutOfBound : MonoBehaviour
{
    public Transform objResetPoint;

    Rigidbody rb;

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.layer != LayerMask.NameToLayer("Player_1"))
        {
            if (col.gameObject.GetComponent<Rigidbody>() != null)
            {
                rb = col.gameObject.GetComponent<Rigidbody>();
                rb.transform.position = objResetPoint.position;
            }
        }
    }
}
