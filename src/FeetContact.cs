/*
 * Links a body part to its APRController, and its collision handler changes nothing.
 */
using UnityEngine;

public class FeetContact : MonoBehaviour
{
    public APRController APR_Player;

    private void OnCollisionEnter(Collision col)
    {
    }
}
