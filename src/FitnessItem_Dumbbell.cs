using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 哑铃
/// </summary>
public class FitnessItem_Dumbbell : FitnessItemBase
{
    public Transform[] TransArr;
    private readonly List<Transform> _models = new List<Transform>();
    public override void Leave(FitnessPlayer player)
    {
    }

    public override void RefreshData(IdleDecorateData data)
    {
        _data = data;
        //销毁上一个
        if (Model != null)
            GamePool.Ins.RecycleGO(Model.name, Model.transform);
        foreach (Transform t in _models)
            GamePool.Ins.RecycleGO(t.name, t);
        _models.Clear();
        // Exactly two models are requested, one for each of TransArr[0] and TransArr[1]; fewer
        // entries throw.
        for (int i = 0; i < 2; i++)
        {
            Transform trans = TransArr[i];
            GamePool.Ins.GetGO(data.Prefab, (model) =>
            {
                // Model ends up holding whichever of the two loads finished last; every loaded
                // model is tracked so all are recycled on the next refresh.
                Model = model;
                _models.Add(model.transform);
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
