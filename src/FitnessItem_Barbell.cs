/*
 * Barbell equipment that loads its pooled model and moves it between the player's BarbellPoint and
 * PutPoint. RefreshData recycles the previous model and, in the pool's load callback, keeps the
 * new one as both Model and Dumbbell. If OrderPlayer is already set when the load finishes, the
 * model goes straight to that player. Use attaches the model to the arriving player, and Leave
 * detaches it and restores it to PutPoint.
 */
using UnityEngine;

/// <summary>
/// 杠铃
/// </summary>
public class FitnessItem_Barbell : FitnessItem
{
    public Transform PutPoint;
    public Transform Dumbbell;
    public override void RefreshData(IdleDecorateData data)
    {
        _data = data;
        //销毁上一个
        if (Model != null)
            GamePool.Ins.RecycleGO(Model.name, Model.transform);

        // The model arrives through a callback, so Dumbbell is only reassigned once loading
        // completes.
        GamePool.Ins.GetGO(data.Prefab, (model) =>
        {
            Model = model;
            FitnessAnima = Model.GetComponent<Animator>();
            Model.transform.parent = this.transform;
            Model.transform.localPosition = Vector3.zero;
            Model.transform.localRotation = Quaternion.identity;
            Dumbbell = Model.transform;
            if (OrderPlayer != null)
            {
                TakeFitItem(OrderPlayer);
            }

        }, GamePool.PoolType.Model);
    }
    public override void Leave(FitnessPlayer player)
    {
        base.Leave(player);
        

        //放回原位
        Dumbbell.parent = null;
        // The parent is cleared before PutPoint's world pose is copied, so the model stops
        // following the player.
        Dumbbell.position = PutPoint.position;
        Dumbbell.rotation = PutPoint.rotation;
    }

    public override void Use(FitnessPlayer player, FitnessOrder order)
    {
        base.Use(player, order);
        TakeFitItem(player);
     

    }

    /// <summary>
    /// 拿起健身器材
    /// </summary>
    /// <param name="player"></param>
    private void TakeFitItem(FitnessPlayer player)
    {
        Dumbbell.transform.SetParent(player.BarbellPoint);
        Dumbbell.transform.localPosition = Vector3.up * -0.858f;
        Dumbbell.transform.localRotation = Quaternion.Euler(-90, 0, 0);
    }
}
