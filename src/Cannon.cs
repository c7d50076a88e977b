/*
 * Spins a cannon and fires a Cannonball in whatever direction it faces at the moment of firing.
 * Start creates a hidden, loaded copy of the Bullet template as a child of the cannon, so the copy
 * turns with it. Update counts down the firing interval and then the reload time, and then starts
 * the Fire coroutine. Fire releases the loaded bullet, shows the muzzle effect and waits
 * ReloadTime. It then picks a new random interval and loads the next copy.
 */
using System.Collections;
using UnityEngine;

//大炮
public class Cannon : MonoBehaviour
{
    public Animator animator;
    public string AtkAnim;
    public GameObject ShootFx;
    public Cannonball Bullet;

    [Range(0f, 10000f), Tooltip("旋转速度")]
    public float RotationSpeed;
    [Range(0f, 10000f), Tooltip("子弹速度")]
    public float BulletSpeed;
    [Range(0f, 10f), Tooltip("发射最小间隔")]
    public float FiringIntervalMin;
    [Range(0f, 10f), Tooltip("发射最大间隔")]
    public float FiringIntervalMax;
    [Range(0f, 10f), Tooltip("装弹时间")]
    public float ReloadTime;

    private float _fireTime;
    private float _loadBulletTime;
    private bool _isFire;
    private Cannonball _lastBullet;

    void Awake()
    {
        Extensions.SetVisible(ShootFx, false);
        Extensions.SetVisible(Bullet, false);
        // The first shot waits a fixed 3 seconds plus ReloadTime.
        _fireTime = 3.0f;
        _loadBulletTime = ReloadTime;
    }

    void Start()
    {
        _lastBullet = CreateBullet();
    }

    void Update()
    {
        if (_fireTime > 0.0f)
        {
            // The interval only counts down when there is no fight UI or the mode is in Start.
            // Rotation continues either way.
            if (FightUIMgr.instance == null || GameModeManager.Instance.GameMode.ModeState1 == GameModeBase.ModeState.Start)
            {
                _fireTime -= Time.deltaTime;
            }
            transform.Rotate(Vector3.up * RotationSpeed * Time.deltaTime);
        }
        else
        {
            if (_loadBulletTime > 0.0f)
            {
                _loadBulletTime -= Time.deltaTime;
                // _isFire stops a second coroutine from starting while one is running, and a
                // destroyed or missing bullet blocks firing.
                if (_lastBullet && _loadBulletTime <= 0.0f && _isFire == false)
                {
                    Extensions.SetVisible(ShootFx, false);
                    StartCoroutine(Fire());
                }
            }
        }
    }

    IEnumerator Fire()
    {
        _isFire = true;
        animator.Play(AtkAnim);
        // 武器开火
        yield return new WaitForSeconds(0.1f);
        MgrMusic.Instance?.SoundPlayShot("Clip_CanonFire");
        // Moving the bullet under the cannon's parent detaches it from the spin, so it flies
        // straight along the facing it had at launch.
        _lastBullet.transform.parent = transform.parent;
        _lastBullet.SetActive(true);
        Extensions.SetVisible(ShootFx, true);
        // 开火特效
        TimerSystem.Inst.AddTimer(500, () =>
        {
            Extensions.SetVisible(ShootFx, false);
        });
        // Shots end up spaced by ReloadTime, then the random interval, then ReloadTime again, plus
        // the 0.1 second delay.
        yield return new WaitForSeconds(ReloadTime);
        _fireTime = RandomTool.Range(FiringIntervalMin, FiringIntervalMax);
        _lastBullet = CreateBullet();
        _loadBulletTime = ReloadTime;
        _isFire = false;
    }

    //创建子弹
    Cannonball CreateBullet()
    {
        // The copy keeps the template's world position and rotation but is parented to the cannon.
        // Cannonball.SetActive(false) leaves its GameObject active with its script disabled, so it
        // waits without moving.
        Cannonball bullet = Instantiate(Bullet);
        bullet.transform.parent = transform;
        bullet.transform.localScale = Vector3.one;
        bullet.transform.position = Bullet.transform.position;
        bullet.transform.rotation = Bullet.transform.rotation;
        bullet.Speed = BulletSpeed;
        bullet.SetActive(false);
        return bullet;
    }
}
