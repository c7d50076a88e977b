/*
 * Reacts to collisions on an APR body part. If impact knockout is enabled and the relative speed
 * exceeds requiredForceToBeKO, it activates the ragdoll and plays a random hit clip. Separately,
 * any contact faster than ImpactForce plays a random impact clip. Clips only start while the sound
 * source is idle.
 */
using UnityEngine;

public class ImpactContact : MonoBehaviour
{
    public APRController APR_Player;

    private void OnCollisionEnter(Collision col)
    {
        if (APR_Player == null)
        {
            return;
        }

        if (APR_Player.canBeKnockoutByImpact)
        {
            if (col.relativeVelocity.magnitude > APR_Player.requiredForceToBeKO)
            {
                APR_Player.ActivateRagdoll();

                if (APR_Player.SoundSource != null && !APR_Player.SoundSource.isPlaying)
                {
                    if (APR_Player.Hits != null)
                    {
                        // Random.Range with integers excludes the upper bound, so the index runs
                        // from 0 to Length − 1.
                        int randomSound = UnityEngine.Random.Range(0, APR_Player.Hits.Length);
                        APR_Player.SoundSource.clip = APR_Player.Hits[randomSound];
                        APR_Player.SoundSource.Play();
                    }
                }
            }
        }


        // This check is independent of the knockout branch, so one collision can meet both
        // thresholds.
        if (col.relativeVelocity.magnitude > APR_Player.ImpactForce)
        {
            if (APR_Player.SoundSource != null && !APR_Player.SoundSource.isPlaying)
            {
                if (APR_Player.Impacts != null)
                {
                    int randomSound = UnityEngine.Random.Range(0, APR_Player.Impacts.Length);
                    APR_Player.SoundSource.clip = APR_Player.Impacts[randomSound];
                    APR_Player.SoundSource.Play();
                }
            }
        }
    }
}
