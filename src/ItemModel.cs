/*
 * Holds item rows from the "Item" reference table and finds them by id, by type text, by quality,
 * or at random. ItemData turns its text columns into an ItemType value, a localised name and
 * attribute lists. RefItemList filters its loaded list to build equipment suits, quality ranges
 * and starter chests. GetSuit and GetEquips clear, fill and return one shared list, so a caller
 * that keeps the result sees it change on the next call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemData
{
    public int Id;
    public string TypeString;
    public string IconName;
    public string Model;
    public int Quality;
    public string Name;
    public string Name_enUS;
    public string BaseAttr;
    public int FixedAttr;
    public string RandomAttr;

    public ItemType Type {
        get {
            // Enum.Parse throws when TypeString matches no ItemType name, so every row read
            // through Type or TypeInt needs a valid name.
            return (ItemType)Enum.Parse(typeof(ItemType), TypeString);
        }
    }
    public int TypeInt {
        get {
            return (int)Enum.Parse(typeof(ItemType), TypeString);
        }
    }

    public string Name_Local {
        get {
            var lang = GameSettings.SystemLanguage;
            if (lang == "Chinese" || lang == "Chinese2") {
                return Name;
            }else {
                return Name_enUS;
            }
        }
    }

    /// <summary>
    /// Builds a new one-element list on each read, taking only BaseAttr into account.
    /// </summary>
    public List<PlayerBag.Attr> Attrs {
        get {
            var attrs = new List<PlayerBag.Attr>();
            var attr = new PlayerBag.Attr();
            attr.Set(BaseAttr);
            attrs.Add(attr);
            return attrs;
        }
    }
    
    public int[] ChestAttrs() {
        return BaseAttr.ToInts('_');
    }
    public int ChestUnlockSec(){
        return FixedAttr;
    }
}

public class RefItemList : BaseRefDataSingleton<RefItemList, ItemData> {
    public override string AssetPath { get { return "Item"; } }

    public ItemData Get(int Id) {
        for (int i = 0, cnt = refList.Count; i < cnt; i++) {
            if (refList[i].Id == Id) {
                return refList[i];
            }
        }
        return null;
    }

    public List<ItemData> GetDatas(string type) {
        return refList.FindAll(i=>i.TypeString == type);
    }

    private List<ItemData> items = new List<ItemData>();
    public List<ItemData> GetSuit(int quiality) {
        items.Clear();
        // Walks every ItemType value from Weapon through Helmet in enum order and picks one random
        // item per type; a type with no item of that quality adds null.
        for (var type = ItemType.Weapon; type <= ItemType.Helmet; type++) {
            items.Add(RandmonItem(type, quiality));
        }
        return items;
    }
    public ItemData RandmonItem(ItemType type, int quiality) {
        var equipStr = Enum.GetName(typeof(ItemType),type);
        var found = refList.FindAll(i=>i.TypeString == equipStr && i.Quality == quiality);    
        if (found.Count == 0) {
            return null;
        }
        return found[RandomTool.Range(0,found.Count)];
    }

    public List<ItemData> GetEquips(int quialityMin, int quialityMax) {
        items.Clear();
        for (var type = ItemType.Weapon; type <= ItemType.Helmet; type++) {
            var alls = refList.FindAll(i => i.Quality >= quialityMin && i.Quality <= quialityMax && i.TypeString == type.ToString());
            items.AddRange(alls);
        }
        return items;
    }

    /// <summary>
    /// index counts from 1 over the chest rows that have RandomAttr text: with three such chests,
    /// index 2 gives the second chest's Id and index 4 gives 0.
    /// </summary>
    public int GetNewBeeChest(int index) {
        var alls = refList.FindAll(i => i.TypeString == "Chest" && !string.IsNullOrEmpty(i.RandomAttr));
        if(index > alls.Count) {
            return 0;
        }
        return alls[index-1].Id;
    }
}
