/*
 * Equipment that starts at the first SeatBackup entry and moves SeatTrans to the next entry on
 * every order registration.
 */
using UnityEngine;

/// <summary>
/// 其他
/// </summary>
public class FitnessItem_Other : FitnessItem
{
    public Transform[] SeatBackup;
    protected override void Start()
    {
        base.Start();
        _seatIndex = 0;
        SeatTrans = SeatBackup[_seatIndex];
    }
    protected int _seatIndex;
    public override void Leave(FitnessPlayer player)
    {
        base.Leave(player);
    }
    public override void Use(FitnessPlayer player, FitnessOrder order)
    {
        // Skips base.Use and starts the RotateToUse coroutine with the order's play time and gold.
        StartCoroutine(RotateToUse(player, order.PlayTime, order.Gold));
    }

    public override void OnOrderRegister()
    {
        base.OnOrderRegister();
        // Wraps to 0 after the last entry; with three seats, successive registrations select 1, 2,
        // 0, 1.
        _seatIndex++;
        if (_seatIndex >= SeatBackup.Length)
        {
            _seatIndex = 0;
        }
        SeatTrans = SeatBackup[_seatIndex];
    }


}
