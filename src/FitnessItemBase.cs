/*
 * Abstract base for fitness equipment: subclasses define how a player uses and leaves the seat.
 * The base swaps its pooled model for the data's prefab, credits coins to the saved idle data and
 * stops the item's animator.
 */
using UnityEngine;
using UnityEngine.Profiling;

public abstract class FitnessItemBase : MonoBehaviour
{
    public string DecType;
    public FitnessType Type;
    public string PlayerAnimName;
    public Animator FitnessAnima;
    public string FitnessAnimName;
    public Transform SeatTrans;
    public GameObject Model;
    protected IdleDecorateData _data;
    protected bool _using;
    public FitnessPlayer OrderPlayer;
    public abstract void Use(FitnessPlayer player, FitnessOrder order);
    public abstract void Leave(FitnessPlayer player);


    public virtual void OnOrderRegister()
    {
    }

    protected virtual void Start()
    {
    }

    public void AddGold(int gold)
    {
        BasePrefData<IdleData>.Instance.AddPlayCoin(gold);
    }

    public virtual void RefreshData(IdleDecorateData data)
    {
        _data = data;
        // The old model goes back to the pool under its object name before the new prefab is
        // requested from the model pool.
        if (Model != null)
            GamePool.Ins.RecycleGO(Model.name, Model.transform);


        GamePool.Ins.GetGO(data.Prefab, (model) =>
        {
            Model = model;
            // The animator is read again from each new model. AnimStop skips a null animator, such
            // as one from a model that has none.
            FitnessAnima = Model.GetComponent<Animator>();
            Model.transform.parent = transform;
            Model.transform.localPosition = Vector3.zero;
            Model.transform.localRotation = Quaternion.identity;
        }, GamePool.PoolType.Model);
    }

    public void AnimStop()
    {
        if (FitnessAnima != null)
        {
            FitnessAnima.SetTrigger("Stop");
        }
    }
}
