using UnityEngine;

/// <summary>
/// 哑铃
/// </summary>
public class FitnessItem_Dumbbell : FitnessItemBase
{
    public Transform[] TransArr;
    public override void Leave(FitnessPlayer player)
    {
    }

    public override void RefreshData(IdleDecorateData data)
    {
        _data = data;
        //销毁上一个
        if (Model != null)
            GamePool.Ins.RecycleGO(Model.name, Model.transform);
        // Exactly two models are requested, one for each of TransArr[0] and TransArr[1]; fewer
        // entries throw.
        for (int i = 0; i < 2; i++)
        {
            Transform trans = TransArr[i];
            GamePool.Ins.GetGO(data.Prefab, (model) =>
            {
                // Model ends up holding whichever of the two loads finished last, so only that one
                // is recycled on the next refresh.
                Model = model;
                FitnessAnima = Model.GetComponent<Animator>();
                Model.transform.parent = this.transform;
                Model.transform.position = trans.position;
                Model.transform.rotation = trans.rotation;

            }, GamePool.PoolType.Model);
        }
    }

    public override void Use(FitnessPlayer player, FitnessOrder order)
    {
    }
}
