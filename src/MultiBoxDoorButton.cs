/*
 * Opens doors only while every button reports pressed. Update compares pressedButtons with the
 * number of buttons, syncs each door Animator's open bool to match, then eases that Animator's
 * state float toward 1 or 0.
 */
using UnityEngine;

public class MultiBoxDoorButton : MonoBehaviour
{
    public MultiBoxButton[] buttons;
    public Animator[] door;

    [HideInInspector]
    public int pressedButtons;

    bool open;

    void Update()
    {
        if (!open)
        {
            // Equality with buttons.Length is required; e.g. with three buttons the doors open at
            // 3 and close again when the count drops to 2.
            if (pressedButtons == buttons.Length)
            {
                open = true;
            }
        }
        else if (open)
        {
            if (pressedButtons != buttons.Length)
            {
                open = false;
            }
        }

        if (open)
        {
            foreach (Animator anims in door)
            {
                if (!anims.GetBool("open"))
                {
                    anims.SetBool("open", true);
                }
            }
        }
        if (!open)
        {
            foreach (Animator anims in door)
            {
                if (anims.GetBool("open"))
                {
                    anims.SetBool("open", false);
                }
            }
        }

        foreach (Animator anims in door)
        {
            if (anims.GetBool("open"))
            {
                if (anims.GetFloat("state") < 1)
                {
                    // State moves 0.02 per frame, so a full swing takes about 50 frames. There is
                    // no clamp, so it can pass 1 or 0 by less than one step.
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
