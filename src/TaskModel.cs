/*
 * Loads task rows from the "Task" table. On load it splits each row's Value into a count and a
 * condition, and reads reward points for groups up to 2. Descriptions are formatted with the '|'
 * parts of Value.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TaskData
{
    public int Id;
    public string Name;
    public string Name_enUS;
    public string Desc;
    public string Desc_enUS;
    public int Group;
    public int Type;
    public string Value;
    public string Rewards;
    public int sortNum;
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
                // Each '|' part of Value fills a placeholder in order: with a Value of "5|2001",
                // {0} becomes 5 and {1} becomes 2001.
                return string.Format(Desc, Value.Split('|'));
            } else {
                return string.Format(Desc_enUS, Value.Split('|'));
            }
        }
    }

    //compiled data
    public string Condition {get;private set;}
    public int Num {get;private set;}
    /// <summary>
    /// Num is the text before the first '|' and Condition is the rest: "5|2001_3" gives Num 5 and
    /// Condition "2001_3", while "5" gives an empty Condition. int.Parse throws on text that is not
    /// a number.
    /// </summary>
    public void ParseValue(){
        var numStr = Value.Contains("|")? Value.Substring(0, Value.IndexOf("|")): Value;
        Num = int.Parse(numStr);
        if(numStr.Length < Value.Length) {
            Condition = Value.Substring(numStr.Length+1);
        }else {
            Condition = string.Empty;
        }
        // Only groups 2 and below read Rewards as a plain number; other groups leave RewardPoints
        // at 0.
        if(Group<=2) {
            RewardPoints = int.Parse(Rewards);
        }
    }
    public int RewardPoints {get;private set;}
}

public class RefTaskList : BaseRefDataSingleton<RefTaskList, TaskData>
{
    public override string AssetPath { get { return "Task"; } }

    public TaskData Get(int Id)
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

    public List<TaskData> GetTasksByGroup(int _group) {
        List<TaskData> _list = new List<TaskData>();
        for (var i = 0; i < refList.Count; i++) {
            var data = refList[i];
            if (data.Group == _group) {
                _list.Add(data);
            }
        }
        return _list;
    }

    protected override void OnLoaded() {
        base.OnLoaded();
        foreach(var data in refList) {
            data.ParseValue();
        }
    }
}
