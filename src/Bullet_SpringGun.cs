/*
 * Moves a spring gun's bullet part in its parent's space. Shot sets a target MaxDistance ahead
 * along local forward, and FixedUpdate eases toward it with SmoothDamp. It then eases back to the
 * rest position with half the smooth time. A hit on the way out starts the return early. While
 * returning it tells the gun to relax the body pose, and once home it tells the gun to restore its
 * colliders, which ends the shot.
 */
using UnityEngine;

public class Bullet_SpringGun : BulletBase
{
	public float SmoothTime = 0.5F;
	private Vector3 velocity = Vector3.zero;

    public float MaxDistance;
    private Vector3 startPos;
    private Vector3 endPos;
    private bool needBack;
    private bool isMove;

    private RangedWpon_SpringGun springGun;

    void Awake()
    {
        this.startPos = this.transform.localPosition;
        this.MaxDistance = this.Weapon.AttackRange;
        this.springGun = this.Weapon as RangedWpon_SpringGun;
    }

    public override bool Shot()
    {
        if(this.isMove || this.needBack)
        {
            return false;
        }
        base.Shot();
        // E.g. MaxDistance 3 with the part resting at (0,0,0) gives a target of (0,0,3).
        this.endPos = this.transform.localPosition + Vector3.forward * this.MaxDistance;
        this.needBack = false;
        this.isMove = true;
        return true;
    }

    void FixedUpdate()
    {
        if(!this.isMove)
        {
            return;
        }
        if(this.needBack)
        {
            this.transform.localPosition = Vector3.SmoothDamp(this.transform.localPosition, this.startPos, ref velocity, this.SmoothTime * 0.5F);
            this._dis = Vector3.Distance(this.transform.localPosition, this.startPos);
            // Being within 0.01 of a target counts as arrival; the same velocity is carried from
            // the outgoing leg into the return.
            if(this._dis < 0.01)
            {
                this.needBack = this.isMove = false;
                this.springGun.ActivePartCollider(false);
            }
            else if(this._dis < this.MaxDistance * 0.5F)
            {
                this.springGun.SetAtkToIdlePose();
                
            }
        } else
        {
            this.transform.localPosition = Vector3.SmoothDamp(this.transform.localPosition, endPos, ref velocity, this.SmoothTime);
            if(Vector3.Distance(this.transform.localPosition, this.endPos) < 0.01)
            {
                this.needBack = true;
            }
        }
    }

    protected override void OnHit(Transform trans)
    {
        if(!this.isMove || this.needBack)
        {
            return;
        }
        this.needBack = true;
        base.OnHit(trans);
    }

    private float _time;
    private float _dis;

}
