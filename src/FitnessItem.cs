/*
 * A fitness item that a player uses. Use seats the player and starts a coroutine that turns them
 * to face the seat, plays a random animation, then stores the order's gold and play time. Leave
 * stops the animation and sends the player out, and if gold was stored it credits the gold and
 * shows an effect.
 */
using System.Collections;
using UnityEngine;

public class FitnessItem : FitnessItemBase
{
    private int _gold;

    public override void Leave(FitnessPlayer player)
    {
        AnimStop();
        player.PlayAnim("Walk");
        player.GoOut();
        OrderPlayer = null;
        if (_gold != 0)
        {
            AddGold(_gold);
            ShowGoldFx(player);
            _gold = 0;
        }
    }

    private void ShowGoldFx(FitnessPlayer player)
    {
        GamePool.Ins.GetGO("GoldEx", (fx) =>
        {
            fx.SetActive(true);
            fx.transform.position = player.transform.position + Vector3.up * 6f;
        });
    }


    public override void Use(FitnessPlayer player, FitnessOrder order)
    {
        player.transform.position = SeatTrans.position;
        StartCoroutine(RotateToUse(player, order.PlayTime, order.Gold));
    }

    protected IEnumerator RotateToUse(FitnessPlayer player, float time, int gold)
    {
        // Each frame closes 10% of the remaining rotation until within 1 degree. Gold is stored
        // only after this loop, so a Leave that comes earlier credits nothing.
        while (Vector3.Angle(player.Trans.forward, SeatTrans.forward) > 1)
        {
            player.Trans.rotation = Quaternion.Lerp(player.Trans.rotation, SeatTrans.rotation, 0.1f);
            yield return new WaitForEndOfFrame();
        }

        if (PlayerAnimName != null && !string.IsNullOrWhiteSpace(PlayerAnimName))
        {
            // Animation names are '|'-separated. Integer Random.Range excludes its max, so any
            // index it returns is valid.
            var animArr = PlayerAnimName.ToStrs('|');
            var anim = animArr[Random.Range(0, animArr.Length)];
            player.PlayAnim(anim);
            if (FitnessAnima != null)
            {
                FitnessAnima.Play(anim);
            }
        }

        _gold = gold;
        player.PlayTime = time;
    }
}
