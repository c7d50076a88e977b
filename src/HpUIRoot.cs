/*
 * Scene-wide registry, reached through the static Instance set in Awake and cleared on destroy,
 * that creates one HpItem per player ID and pools DamageTxt instances. Get returns the existing
 * item for an ID or instantiates one under SpriteRoot. Delete destroys and removes the first
 * match. Each DamageTxt returns itself through DequeueDamage when its animation ends.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class HpUIRoot : MonoBehaviour
{
    public static HpUIRoot Instance;
    public Transform SpriteRoot;
    public HpItem ItemPrefab;
    public DamageTxt ItemDamage;
    List<HpItem> _list;
    Queue<DamageTxt> _pool;

    public bool EnableHpBarTxt { get; private set; }

    private void Awake()
    {
        Instance = this;
        _list = new List<HpItem>();
        ItemPrefab.SetVisible(false);
        ItemPrefab.txtSelf.font = ItemPrefab.txtEnemy.font = MgrUIText.Instance.GetFont();
        if (BaseWndSingleton<WndNewSetting, WndNewSettingMono>.Instance != null)
        {
            // Without the settings window instance, EnableHpBarTxt keeps its default false, so no
            // damage numbers are shown.
            EnableHpBarTxt = BaseWndSingleton<WndNewSetting, WndNewSettingMono>.Instance.EnableHpBarTxt.Value; 
        }
        _pool = new Queue<DamageTxt>();
        ItemDamage.SetVisible(false);
    }

    public HpItem Get(string playerID)
    {
        HpItem item = null;
        int count = _list.Count;
        for (int i = 0; i < count; i++)
        {
            if (_list[i] != null && _list[i].ID == playerID)
            {
                item = _list[i];
                break;
            }
        }
        if(item==null)
        {
            item = Instantiate<HpItem>(ItemPrefab, SpriteRoot);
            item.ID = playerID;
            item.Active(true);
            _list.Add(item);
        }
        // Both new and reused items are moved to a fixed position until their own RefreshPos
        // places them.
        item.transform.position = new Vector3(0,3000,0);
        return item;
    }
    
    public void Delete(string playerID)
    {
        int count = _list.Count;
        for (int i = 0; i < count; i++)
        {
            if(_list[i].ID == playerID)
            {
                _list[i].ClearData();
                _list.RemoveAt(i);
                break;
            }
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public DamageTxt GetDamageItem()
    {
        DamageTxt item = null;
        if(_pool.Count>0)
        {
            item = _pool.Dequeue();
        }
        // An empty pool falls through to a new instance. Pooled items were already deactivated by
        // DamageTxt and become active again in Show.
        if(item==null)
        {
            item = Instantiate<DamageTxt>(ItemDamage, SpriteRoot);
            item.transform.localScale = Vector3.one;
        }
        item.transform.position = new Vector3(0, 3000, 0);
        return item;
    }

    public void DequeueDamage(DamageTxt item)
    {
        if(_pool==null)
        {
            return;
        }
        _pool.Enqueue(item);
    }
}
