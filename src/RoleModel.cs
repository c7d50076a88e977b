/*
 * Describes playable roles from the "Role" table and builds opponent lists from them. RoleData
 * supplies localised text and attribute lists. RandomEnemies wraps each role in a RoleModel,
 * leaves out the player's current role, and adds weapons once the player has played more than one
 * game. It then pads the list up to the wanted count and shuffles it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RoleData
{
    public int Id;
    public string Name;
    public string Name_enUS;
    public string Desc;
    public string Desc_enUS;
    public string Icon;
    public string Model;
    public int Upgrade;
    public int Improve;
    public string MainAttr;
    public int MainAttrVal;
    public int Health;
    public int Attack;
    public int Vitality;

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
    public string Desc_Local {
        get {
            var lang = GameSettings.SystemLanguage;
            if (lang == "Chinese" || lang == "Chinese2") {
                return Desc;
            } else {
                return Desc_enUS;
            }
        }
    }
    /// <summary>
    /// -1 means the value is not yet parsed; the first read caches MainAttr's AttrType value,
    /// matched without regard to case, or 0 when no name matches.
    /// </summary>
    protected int _MainAttrId = -1;
    public int MainAttrId {
        get {
            if (_MainAttrId < 0) {
                AttrType type;
                if (Enum.TryParse<AttrType>(MainAttr,true, out type)) {
                    _MainAttrId = (int)type;
                } else {
                    _MainAttrId = 0;
                }
            }
            return _MainAttrId;
        }
    }

    /// <summary>
    /// Builds a new list on each call, pairing attribute id 1 with Attack, 3 with Vitality and 6
    /// with Health.
    /// </summary>
    public List<PlayerBag.Attr> GetAttrs() {
        var attrs = new List<PlayerBag.Attr>();
        attrs.Add(new PlayerBag.Attr { Id = 1, Val = Attack });
        attrs.Add(new PlayerBag.Attr { Id = 3, Val = Vitality });
        attrs.Add(new PlayerBag.Attr { Id = 6, Val = Health });
        return attrs;
    }

    /// <summary>
    /// Unlike MainAttrId, this parse is case sensitive and returns null when nothing matches. The
    /// value grows by 2 per quality step: a MainAttrVal of 10 at quality 3 gives 14.
    /// </summary>
    public PlayerBag.Attr GetMainAttr(int quality) {
        var type = AttrType.Attack;
        if (Enum.TryParse<AttrType>(MainAttr, out type)) {
            return new PlayerBag.Attr { Id = (int)type, Val = MainAttrVal + (quality - 1) * 2 };
        }
        return null;
    }
}


public class RefRoleList : BaseRefDataSingleton<RefRoleList, RoleData> {
    public override string AssetPath { get { return "Role"; } }

    public RoleData Get(int Id) {
        for (int i = 0, cnt = refList.Count; i < cnt; i++) {
            if (refList[i].Id == Id) {
                return refList[i];
            }
        }
        return null;
    }

    public List<RoleModel> RandomEnemies(int count, int quality) {
        List<RoleModel> list = new List<RoleModel>();
        var cnt = refList.Count;
        List<int> ids = new List<int>();
        var weaponCnt = PlayerEquip.Instance.WeaponCount;
        for (int i = 0; i < cnt; i++) {
            var data = new RoleModel();
            data.Data = refList[i];
            ids.Add(data.Data.Id);
            // Type is still 0 here, so the player's current role is left out of the first pass,
            // although its id was already added to ids.
            if (data.Type == 0 && data.Data.Id == PlayerRole.Instance.Current) {
                continue;
            }
            if(PlayerData.Instance.GameCount>1)
            {
                data.Weapons = new List<int>();
                // Quality is raised to at least 1 before the draw; each enemy gets WeaponCount
                // random weapons of that quality.
                quality = Mathf.Max(1, quality);
                for (var j = 0; j < weaponCnt; j++)
                {
                    data.Weapons.Add(RefItemList.Instance.RandmonItem(ItemType.Weapon, quality).Id);
                }
            }
            list.Add(data);
        }

        //数量不足时将缺的几个补上去
        var _random = new System.Random();
        // Each pass appends one copy of every role, with Type taken from the list size at that
        // moment: with 4 roles and 3 in the list, each of them gets (3+1)/4 = 1 and then (4+1)/4 =
        // 1 and so on. These copies get no weapons.
        while (list.Count < count) {
            var ids2 = new List<int>();
            foreach (var i in ids) {
                ids2.Insert(_random.Next(ids2.Count + 1),i);
            }
            for (int i = 0; i < cnt; i++) {
                var data = new RoleModel();
                data.Data = refList[i];
                data.Type = (list.Count + 1) / cnt;
                list.Add(data);
            }
        }
        //打乱顺序
        List<RoleModel> newList = new List<RoleModel>();
        // Each entry is inserted at a random position from 0 to Count, which gives a shuffled copy
        // of the list.
        foreach (var i in list) {
            newList.Insert(_random.Next(newList.Count + 1),i);
        }
        return newList;
    }

    public class RoleModel {
        public int Type;
        public RoleData Data;
        public List<int> Weapons;
    }
}
