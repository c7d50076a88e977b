/*
 * Shows and aims the kick arrow, Bow, at the role's root horizontally and at COMP's height, with
 * each coordinate rounded to one decimal. onMoveStart places it and points it along the role's
 * facing, or at the nearest player at guide level 3. OnMove turns it with the stick, and OnUpdate
 * eases it after the role. Both act only while KickBtn's background is fully opaque, as
 * Joystick.ActiveCollider(true) sets it, and OnUpdate hides the arrow otherwise.
 */
using UnityEngine;
using System;

[Serializable]
public class KickPointer : PointerBase
{
    RaycastHit _hit;
    /// <summary>
    /// 显示鼠标指针
    /// </summary>
    public override void onMoveStart()
    {
        base.onMoveStart();
        Vector3 dir = PlayerCtrl.Role.Trans.forward;
        dir.y = 0;
        var root = PlayerCtrl.Role.JointComp.Root;
        var pos = root.trans.position;
        var comp = PlayerCtrl.Role.JointComp.COMP;
        pos.y = comp.position.y;          
        // Rounding goes through ToString("F1") and float.Parse, so 3.14159 becomes 3.1.
        pos = new Vector3(float.Parse(pos.x.ToString("F1")), float.Parse(pos.y.ToString("F1")), float.Parse(pos.z.ToString("F1")));
        Bow.transform.position = pos;
        Active(true, dir);
    }

    public override void OnTouchStart()
    {

    }
    protected override void Active(bool active, Vector3 dir)
    {
        _active = active;
        Bow.SetActive(active);
        if (active && dir != Vector3.zero)
        {
            if (GameModeManager.IsGuide && BasePrefData<PlayerData>.Instance.HandGuideLevel == 3)
            {
                var data = PlayerManager.Instance.GetNearPlayer(PlayerCtrl.Role.JointComp.COMP, PlayerCtrl.Role.JointComp.Root.trans, 999, false, 70);
                // The guide aims at the nearest player only while that player is alive; otherwise
                // it falls back to dir.
                if (data.State == StateFight.Alive)
                {
                    var target = (data.Trans.position - PlayerCtrl.Role.Trans.position).normalized;
                    target.y = 0;
                    Bow.transform.rotation = Quaternion.LookRotation(target);
                }
                else
                {
                    Bow.transform.rotation = Quaternion.LookRotation(dir);
                }
            }
            else
            {
                Bow.transform.rotation = Quaternion.LookRotation(dir);
            }
        }
    }

    public override void OnMove(Vector2 dir)
    {
        base.OnMove(dir);
        if (JoystickManager.Instance.KickBtn.bgImage.color.a == 1)
        {
            Active(true, Vector3.zero);
            // Active(true, Vector3.zero) only shows the arrow; the stick vector is turned by the
            // camera's yaw, so pushing up aims where the camera faces.
            Bow.transform.rotation = Quaternion.LookRotation(Quaternion.Euler(0, Camera.main.transform.eulerAngles.y, 0) * new Vector3(dir.x, 0, dir.y));
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (JoystickManager.Instance.KickBtn.bgImage.color.a != 1)
        {
            Active(false, Vector3.zero);
            return;
        }
        var root = PlayerCtrl.Role.JointComp.Root;
        var pos = root.trans.position;

        var comp = PlayerCtrl.Role.JointComp.COMP;
        pos.y = comp.position.y;
        pos = new Vector3(float.Parse(pos.x.ToString("F1")), float.Parse(pos.y.ToString("F1")), float.Parse(pos.z.ToString("F1")));

        // The arrow moves 30% of the remaining way each frame instead of snapping.
        Bow.transform.position = Vector3.Lerp(Bow.transform.position, pos, 0.3f);
    }
}
