/*
 * Physics projectile that Shot launches with an impulse along its forward direction. After
 * MaxDuration seconds of fixed steps, or after a hit when it has no Rigidbody, it disables itself,
 * moves to the Die layer and destroys its object four seconds later.
 */
using System.Collections;
using UnityEngine;

public class Bullet_Normal : BulletBase {

    public Rigidbody Rigidbody;
    public float ShotForce;//发射力量
    public float MaxDuration;//最大飞行时间

    private float _duration;//时间

    void FixedUpdate()
    {
        _duration += Time.fixedDeltaTime;
        // Destroy disables this component, which stops FixedUpdate, so the timeout starts the
        // coroutine only once.
        if (MaxDuration < _duration)
        {
            StartCoroutine(Destroy());
        }
    }

    public override bool Shot()
    {
        base.Shot();
        Rigidbody.AddForce(_dir * ShotForce, ForceMode.Impulse);
        return true;
    }
    bool canAttack = true;
    protected override void OnHit(Transform trans)
    {
        // Only the first contact reaches the damage logic.
        if (!canAttack)
            return;
        canAttack = false;
        base.OnHit(trans);
        if (Rigidbody == null)
        {
            StartCoroutine(Destroy());
        }
    }
    private IEnumerator Destroy()
    {
        this.enabled = false;
        transform.gameObject.layer = LayerManager.Die;
        if (Rigidbody)
            Rigidbody.velocity = Vector3.up * -0.1f;
        yield return new WaitForSeconds(4);
        Destroy(this.gameObject);
    }
}
