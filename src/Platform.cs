/*
 * Toggles a moving platform when a player's hand holds it. During contact, if either hand's
 * FixedJoint connects to this body, forward flips once and pressed blocks further flips until a
 * collider exits. Update then drives the ConfigurableJoint's target position to z 50 when forward
 * and to z 0 otherwise.
 */
using UnityEngine;

public class Platform : MonoBehaviour
{
    public ConfigurableJoint platformJoint;

    public APRController controller;

    bool forward;

    bool pressed; 

    void OnCollisionStay(Collision col)
    {
        // The right hand is checked before the left. If both hold the platform in the same call,
        // the left check sees pressed already set and does not flip it back.
        if (controller.RightHand.GetComponent<FixedJoint>() != null)
        {
            if (controller.RightHand.GetComponent<FixedJoint>().connectedBody == gameObject.GetComponent<Rigidbody>())
            {
                if (forward)
                {
                    if (!pressed)
                    {
                        forward = false;
                        pressed = true;
                    }
                }
                else if (!forward)
                {
                    if (!pressed)
                    {
                        forward = true;
                        pressed = true;
                    }
                }
            }
        }
        if (controller.LeftHand.GetComponent<FixedJoint>() != null)
        {
            if (controller.LeftHand.GetComponent<FixedJoint>().connectedBody == gameObject.GetComponent<Rigidbody>())
            {
                if (forward)
                {
                    if (!pressed)
                    {
                        forward = false;
                        pressed = true;
                    }
                }
                else if (!forward)
                {
                    if (!pressed)
                    {
                        forward = true;
                        pressed = true;
                    }
                }
            }
        }
    }
    void OnCollisionExit(Collision col)
    {
        if (pressed)
        {
            // Any collider leaving clears pressed, which rearms the toggle for the next held
            // contact.
            pressed = false;
        }
    }

    void Update()
    {
        if (forward)
        {
            // The target is written every frame, so the joint keeps pulling toward whichever end
            // forward selects.
            platformJoint.targetPosition = new Vector3(0, 0, 50);
        }
        else if (!forward)
        {
            platformJoint.targetPosition = new Vector3(0, 0, 0);
        }
    }
}
