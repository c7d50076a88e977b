/*
 * InitKickPointer(true) attaches KickP's handlers to the joystick KickBtn events, and
 * InitKickPointer(false) detaches them.
 */
using UnityEngine;

[System.Serializable]
public class PointerComponent
{
    public KickPointer KickP;

    public void InitKickPointer(bool active)
    {
        if (active)
        {
            JoystickManager.Instance.KickBtn.onMoveStart += KickP.onMoveStart;
            JoystickManager.Instance.KickBtn.onMove += KickP.OnMove;
            // OnUpdate is assigned only when it is empty, so it gets at most this one handler. The
            // false branch leaves that handler attached.
            if (JoystickManager.Instance.KickBtn.OnUpdate == null)
            {
                JoystickManager.Instance.KickBtn.OnUpdate += KickP.OnUpdate;
            }
            JoystickManager.Instance.KickBtn.onTouchEnd += KickP.OnTouchEnd;
        }
        else
        {
            JoystickManager.Instance.KickBtn.onMoveStart -= KickP.onMoveStart;
            JoystickManager.Instance.KickBtn.onMove -= KickP.OnMove;
            JoystickManager.Instance.KickBtn.onTouchEnd -= KickP.OnTouchEnd;
        }
    }

}
