/*
 * A gym visitor that walks with AIPath, either along a saunter route or to a piece of equipment.
 * Saunter visits each given point in turn, idles 2 to 4 seconds at each, and then calls GoOut.
 * MoveToUse walks to the item's seat and calls item.Use on arrival, and Update calls Leave once
 * PlayTime has counted down below zero. GoOut walks back to the manager's BornTrans and hands the
 * player to RecyclePlayer for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 健身者
/// </summary>
public class FitnessPlayer : MonoBehaviour
{
    public Transform Trans;
    public Transform BarbellPoint;
    public Animator Anima;
    public AINodePath AIPath;
    public float PlayTime;

    protected FitnessItem _curFitness;//健身器材
    private void Awake()
    {
        Trans = transform;
    }
    public void Init()
    {
        // AddPlayer calls this on every newly loaded player before it is queued.
        AIPath.Init(this);
    }


    #region 去健身 
    Transform[] _saunterPoints;
    int _saunterIndex;
    public void Saunter(Transform[] trans, float time)
    {
        _saunterPoints = trans;
        _saunterIndex = 0;
        ChooseNextSaunter();


    }
    void ChooseNextSaunter()
    {
        if(_saunterPoints == null)
        {
            Debug.LogError("Error >>      散步队列出错");
        }

        // Once every point has been visited, the player leaves instead of walking on.
        if (_saunterIndex >= _saunterPoints.Length)
        {
            GoOut();
            return;
        }
        PlayAnim("Walk");
        AIPath.SetDestination(_saunterPoints[_saunterIndex].position, 0.05f, () => {
            AIPath.Stop();
            PlayAnim("Idle");
            _saunterIndex++;
            StartCoroutine(DelaySaunter());
        });
    }
    IEnumerator DelaySaunter()
    {
        // The integer Random.Range excludes 5, so the pause is 2, 3 or 4 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(2,5));
        ChooseNextSaunter();
    }

    public void PlayAnim(string animaName)
    {
        if(Anima != null && !string.IsNullOrWhiteSpace(animaName))
        {
            Anima.Play(animaName, 0, 0);

        }
    }
    /// <summary>
    /// 前去健身
    /// </summary>
    /// <param name="item">健身器</param>
    /// <param name="order">订单</param>
    public void MoveToUse(FitnessItem item,FitnessOrder order)
    {
        PlayAnim("Walk");
       

        _curFitness = item;

        // A non-null OrderPlayer marks the item busy, so WaitQueue will not hand it to another
        // order.
        item.OrderPlayer = this;
        // Zeroing PlayTime means Leave fires only after PlayTime is set above zero and then counts
        // down past zero.
        PlayTime = 0;

        Vector3 pos = item.SeatTrans.position;
        AIPath.SetDestination(pos, 0.05f, () =>
        {
            AIPath.Stop();
            item.Use(this,order);
        });
        // This runs immediately, before arrival; FitnessItem_Other switches seats for the next
        // order, while this player keeps the position already read above.
        _curFitness.OnOrderRegister();
    }
    private void Update()
    {
        if (PlayTime > 0)
        {
            PlayTime -= Time.deltaTime;
        }

        if (_curFitness != null && PlayTime < 0)
        {
            _curFitness.Leave(this);
            _curFitness = null;
        }
    }


    #endregion

    #region 散步离开
    public void StandBy(Vector3 pos,Callback callBack)
    {
        PlayAnim("Walk");
        AIPath.SetDestination(pos, 0.02f, callBack);
    }
    public void GoOut()
    {
        PlayAnim("Walk");
        _saunterPoints = null;
        _saunterIndex = 0;
        // The arrival tolerance is wider here than for seats, and the position snaps to BornTrans
        // before the player is recycled.
        AIPath.SetDestination(FitnessManager.Instance.BornTrans.position, 0.2f, () => { 
            PlayAnim("Idle");
            AIPath.Stop();
            Trans.position = FitnessManager.Instance.BornTrans.position;
              FitnessManager.Instance.RecyclePlayer(this);
        });
    }
    #endregion

}
