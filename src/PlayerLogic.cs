/*
 * Tracks Hp for a character driven by APRController. Damage that brings Hp to zero lays the
 * character down with balance off, and five seconds later Update restores full Hp and balance.
 */
using UnityEngine;
using Battlehub.Dispatcher;
using CatProject;
public class PlayerLogic : MonoBehaviour
{
    public Transform RootTrans{ get; private set; }
    [HideInInspector]
    public PlayerState State;
    /// <summary>
    /// True only while Hp is zero, which is the knockdown window.
    /// </summary>
    public bool CanBeCatch {
        get {
            if (Hp == 0)
            {
                return true;
            }
            return false;
        }
    }
    public int Hp;
	private APRController APR;
    public bool RightHandAtking;
    public bool LeftHandAtking;

    // Use this for initialization
    void Start()
    {
        APR = GetComponent<APRController>();
        RootTrans = APR.Root.transform;
        Hp = 100;
    }
    private bool _resuming = false;
    float _resumeTime = 5;
    private void Update()
    {
        // The countdown advances only while State is LieDown; if State changes elsewhere, the
        // timer pauses while _resuming stays set.
        if (_resuming && State == PlayerState.LieDown)
        {
            _resumeTime -= Time.deltaTime;
            if (_resumeTime <= 0)
            {
                _resuming = false;
                Hp = 100;
				State = PlayerState.Balance; 
                APR.SetBalance(true);
            }
        }
    }

    /// <summary>
    /// Every hit that leaves Hp at zero restarts the five-second timer, so repeated hits keep the
    /// character down.
    /// </summary>
    public void OnDamage(int damage)
    {
        Hp = Mathf.Max(0, Hp - damage);
        if (Hp == 0)
        {
            _resuming = true;
            _resumeTime = 5f;
            State = PlayerState.LieDown;
            APR.SetBalance(false);
        }
    }
}
