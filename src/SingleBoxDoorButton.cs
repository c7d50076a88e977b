/*
 * Opens its doors while anything stays in the trigger and closes them when a collider leaves.
 * Update then moves each Animator's state float by 0.02 per frame, toward 1 when open and toward 0
 * when closed.
 */
using UnityEngine;

public class SingleBoxDoorButton : MonoBehaviour
{
    public Animator[] door;

    void OnTriggerStay(Collider col)
    {
        foreach (Animator anims in door)
        {
            if (!anims.GetBool("open"))
            {
                anims.SetBool("open", true);
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        // One collider leaving closes the doors even if another remains inside, until the next
        // OnTriggerStay reopens them.
        foreach (Animator anims in door)
        {
            if (anims.GetBool("open"))
            {
                anims.SetBool("open", false);
            }
        }
    }

    void Update()
    {
        foreach (Animator anims in door)
        {
            if (anims.GetBool("open"))
            {
                if (anims.GetFloat("state") < 1)
                {
                    // Without a clamp, state can end slightly above 1 or below 0 by less than one
                    // 0.02 step.
                    anims.SetFloat("state", anims.GetFloat("state") + 0.02f);
                }
            }
            else if (!anims.GetBool("open"))
            {
                if (anims.GetFloat("state") > 0)
                {
                    anims.SetFloat("state", anims.GetFloat("state") - 0.02f);
                }
            }
        }
    }
}
