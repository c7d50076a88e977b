/*
 * Stores the "RandomAttr" table of attribute types and values, draws a random row from id ranges,
 * and writes attribute lists into text fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RandomAttrData
{
    public int Id;
    public string Type;
    public int Value;
    public int TypeInt {
        get {
            return (int)Enum.Parse(typeof(AttrType), Type);
        }
    }
}

public class RefRandomAttrList : BaseRefDataSingleton<RefRandomAttrList, RandomAttrData>
{
    public override string AssetPath { get { return "RandomAttr"; } }

    public RandomAttrData Get(int Id)
    {
        for (int i = 0, cnt = refList.Count; i < cnt; i++)
        {
            if (refList[i].Id == Id)
            {
                return refList[i];
            }
        }
        return null;
    }

    List<RandomAttrData> randomPool = new List<RandomAttrData>();      //随机id池
    /// <summary>
    /// data is one or more '_' pairs joined by '|', each pair a start id that is included and an
    /// end id that is excluded. For "1_4|10_12" the pool gets those of rows 1, 2, 3, 10 and 11 that
    /// exist, and one of them is picked at random.
    /// </summary>
    public RandomAttrData Get(string data) {  //随机条目
        randomPool.Clear();
        var basedata = data.Split('|');
        foreach(var str in basedata) {
            var values = str.ToInts('_');
            for (var i = values[0]; i < values[1]; i++) {
                var d = Get(i);
                if (d != null) {
                    randomPool.Add(d);
                }
            }
        }
        return randomPool[RandomTool.Range(0, randomPool.Count)];
    }


    public void GetAttrStr(TMPro.TextMeshProUGUI[] txt, List<PlayerBag.Attr> attrs) {
        if (attrs == null || attrs.Count == 0) {
            foreach (var t in txt) {
                t.SetTxt(string.Empty);
            }
            return;
        }
        // The main attribute is copied to the front of the grouped list, so text field 0 always
        // shows it, and fields past the list's end are blanked. Each line uses language entry 1300
        // plus the attribute Id, with "+value" as its argument.
        var main = attrs[0];
        var subs = attrs.GroupSum(1);  //合并相同属性
        subs.Insert(0, new PlayerBag.Attr { Id = main.Id, Val = main.Val });
        for (int i = 0; i < txt.Length; i++) {
            if (i < subs.Count) {
                var attr = subs[i];
                txt[i].SetTxt(RefLanguageList.Instance.Get(1300+attr.Id,"+"+attr.Val));
            }else {
                txt[i].SetTxt(string.Empty);
            }
        }
    }
}
