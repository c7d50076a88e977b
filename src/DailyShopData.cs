/*
 * Keeps a saved daily shop: offers rolled from the item table and rerolled once a day. On load it
 * fetches a network timestamp and hands it to IsTimeOut, which calls Refresh when at least one day
 * has passed since Timespan. Refresh and Purchased both call Save, so each change to the list is
 * written as soon as it is made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyShopData : BasePrefData<DailyShopData>
{
    public static int RefreshCount = 3;
    public static int ItemCount = 3;
    public long Timespan; //每天第一次打开商店更新
    public int Count; //刷出的数量
    public List<Info> Data = new List<Info>(); //商品列表    

    protected override void OnLoad()
    {
        base.OnLoad();
        SingletonManager.Ins.OnGetNetWebTimeStamp((dt) =>
        {
            IsTimeOut(dt);
        }, false);
    }

    /// <summary>
    /// Returns true only when it resets, which restores Count to RefreshCount, stamps now and
    /// rerolls the list.
    /// </summary>
    public bool IsTimeOut(long now)
    {
        if (CommonFunction.GetDays(now, Timespan) >= 1)
        {
            Count = RefreshCount;
            Timespan = now;
            Refresh();
            return true;
        }
        return false;
    }

    public void Refresh()
    {
        Data.Clear();
        // Keeps every "Material" and drops every "Item". Any other type is kept unless Quality is
        // below 2 or exactly 5.
        var list = BaseRefDataSingleton<RefItemList, ItemData>.Instance.refList.Where(i =>
        {
            if (i.TypeString == "Material")
                return true;
            else if (i.TypeString == "Item")
                return false;
            else
            {
                if (i.Quality < 2 || i.Quality == 5)
                    return false;
            }
            return true;
        }).ToList();
        for (var i = 0; i < DailyShopData.ItemCount; i++)
        {
            // The picked entry is removed below, so the offers are distinct items.
            var deindex = RandomTool.Range(0, list.Count);
            var item = list[deindex];
            var info = new Info();
            // Uid is the slot index (0, 1 or 2), which is the key Purchased matches.
            info.Uid = i;
            info.Id = item.Id;
            info.IsMaterial = item.TypeString == "Material";
            // Unity's integer Random.Range excludes the maximum, so the draw is 1..4 and Discount
            // is 0.95, 0.90, 0.85 or 0.80.
            info.Discount = 1 - UnityEngine.Random.Range(1, 5) * 0.05f;
            if (info.IsMaterial)
            {
                // Also 1..4, giving 10, 20, 30 or 40. Only materials get UseGold.
                info.Num = UnityEngine.Random.Range(1, 5) * 10;
                info.UseGold = true;
            }
            else
            {
                info.Num = 1;
            }
            list.RemoveAt(deindex);
            Data.Add(info);
        }

        Save();
    }

    public void Purchased(int id)
    {
        for (int i = 0; i < Data.Count; i++)
        {
            if (Data[i].Uid == id)
            {
                Data[i].Purchased = true;
                Save();
                break;
            }
        }
    }

    [Serializable]
    public class Info
    {
        public int Uid;
        public int Id;
        public int Num;
        public float Discount;
        public bool IsMaterial;
        public bool UseGold;
        public bool Purchased;
    }
}
