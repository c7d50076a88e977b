/*
 * Base for overhead UI items bound to a controller of type T. Init stores the controller and shows
 * the item, Active toggles the GameObject only when its state differs, and ClearData destroys it.
 */
using UnityEngine;

public abstract class HpItemBase<T> : MonoBehaviour
{
    [HideInInspector]
    public string ID;
    protected T _ctrl;
    public abstract void SetHp();

    public abstract void PlayHitAnim();

    public abstract void RefreshPos(Transform trans);

    protected virtual void Awake()
    {
    }

    public virtual void Init(T pc)
    {
        _ctrl = pc;
        Active(true);
    }

    public virtual void Active(bool active)
    {
        if (this == null)
        {
            return;
        }

        if (this.gameObject != null && this.gameObject.activeSelf != active)
        {
            this.gameObject.SetActive(active);
        }
    }

    public virtual void ClearData()
    {
        Destroy(this.gameObject);
    }
}
