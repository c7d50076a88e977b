/*
 * Holds a weapon's colliders and logic reference; collision entry does nothing.
 */
using UnityEngine;

public class PlayerWpon : MonoBehaviour
{
    public Collider[] Colliders;
    public WponLogicBase WponLogic;

    void OnCollisionEnter(Collision col)
    {
        
    }
}
