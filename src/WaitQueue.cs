/*
 * Per-type queue that turns pending orders into waiting players and then into equipment use. Each
 * Update, CheckOrderList takes the head of _orderList, at most once every 0.5 s, once
 * FitnessManager has a waiting player for its model, and sends that player to a WaitList slot. In
 * the same pass, the first item in FitnessList with a loaded model and no OrderPlayer takes the
 * front waiting order. The line then moves up one slot through IndentQueue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 等待队列
/// </summary>
public class WaitQueue : MonoBehaviour
{
    public Queue<FitnessOrder> _orderList = new Queue<FitnessOrder>();
    public Queue<FitnessOrder> _waitPlayerOrders = new Queue<FitnessOrder>();

    public FitnessType Type;
    public Transform WaitEditorTrans;
    public List<Transform> WaitList;
    public List<FitnessItem> FitnessList;

    public Transform LineUpRotateTrans;

    float _holdingTime;
    bool _hasSeat;
    private void Update()
    {
        CheckOrderList();
    }

    /// <summary>
    /// 前往
    /// </summary>
    /// <param name="order"></param>
    void LineUp(FitnessOrder order)
    {
        _waitPlayerOrders.Enqueue(order);
        // The slot is the position in line, clamped to the last slot; with 3 slots, the fourth and
        // fifth players both stand at slot 2.
        int index = _waitPlayerOrders.Count - 1;
        if(_waitPlayerOrders.Count > WaitList.Count)
        {
            index = WaitList.Count - 1;
        }
        order.Player.StandBy(WaitList[index].position, () =>
        {
            StartCoroutine(Rotate(order.Player));
            order.Player.PlayAnim("Idle");
            order.Player.Trans.position = WaitList[index].position;
        });

    }
    IEnumerator Rotate(FitnessPlayer player)
    {
        if(LineUpRotateTrans != null)
        {
            // Each frame closes 10% of the remaining rotation until within 1 degree of
            // LineUpRotateTrans.
            while (Vector3.Angle(player.Trans.forward,LineUpRotateTrans.forward) > 1)
            {
                player.Trans.rotation = Quaternion.Lerp(player.Trans.rotation, LineUpRotateTrans.rotation,0.1f);
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            yield break;
        }
    }
    /// <summary>
    /// 重新安排位置
    /// </summary>
    void IndentQueue()
    {
        int count = _waitPlayerOrders.Count;
        FitnessOrder[] orders = _waitPlayerOrders.ToArray();
        for (int i = 0; i < count; i++)
        {
            int index = 0;
            index = i;
            if(i > WaitList.Count - 1)
            {
                index = WaitList.Count - 1;
            }
            // Captured per iteration, so each callback snaps its own player to its own slot.
            Vector3 pos = WaitList[index].position;
            FitnessPlayer player = orders[i].Player;
            orders[i].Player.StandBy(WaitList[index].position, () => {
                player.PlayAnim("Idle");
                    player.Trans.position = pos;
                });
        }
    }

    /// <summary>
    /// 检查订单队列
    /// </summary>
    void CheckOrderList()
    {
        _hasSeat = false;
        // Only the head order is checked, so if no player of its model is waiting, every order
        // behind it waits too.
        if (Time.time > _holdingTime && _orderList.Count > 0 && FitnessManager.Instance.HasWaitPlayer(_orderList.Peek().ModelName))
        {
            //获取订单
            FitnessOrder order = _orderList.Dequeue();

            FitnessPlayer fitPlayer = FitnessManager.Instance.GetPlayer(order.ModelName);
            order.Player = fitPlayer;
            // Throttles intake to one new player every 0.5 s.
            _holdingTime = Time.time + 0.5f;

            LineUp(order);
        }


        if (_waitPlayerOrders.Count > 0)
        {
            for (int j = FitnessList.Count, i = 0; i < j; i++)
            {
                FitnessItem fit = FitnessList[i];
                // Items whose pooled model has not loaded are skipped; MoveToUse sets OrderPlayer
                // at once, and the break limits dispatch to one player per frame.
                if (fit.Model != null && fit.OrderPlayer == null)
                {
                    FitnessOrder order = _waitPlayerOrders.Dequeue();
                    order.Player.MoveToUse(fit, order);
                    IndentQueue();
                    break;
                }
            }
        }

    }
}
