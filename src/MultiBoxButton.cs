/*
 * Adds itself once to its controller's pressedButtons while a collider stays in its trigger and
 * removes itself on exit. The pressed flag keeps the count from changing twice for one state.
 */
using UnityEngine;

public class MultiBoxButton : MonoBehaviour
{
    public MultiBoxDoorButton controller;

    bool pressed;

    void OnTriggerStay(Collider col)
    {
        if (!pressed)
        {
            pressed = true;
            controller.pressedButtons = controller.pressedButtons + 1;
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (pressed)
        {
            pressed = false;
            // Any collider leaving clears the press, even if another collider is still inside,
            // until the next OnTriggerStay.
            controller.pressedButtons = controller.pressedButtons - 1;
        }
    }
}
