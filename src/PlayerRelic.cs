/*
 * Keeps per-relic progress (level, quality and an ad timer), creating entries on unlock or first
 * upgrade and calling Save after each change. Info.GetValue turns a relic's RelicData into its
 * current value from these fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerRelic : BasePrefData<PlayerRelic>
{
    public List<Info> Data = new List<Info>();

    public void Unlock(int id)
    {
        if (Data.Find(d => d.Id == id) == null)
        {
            Data.Add(new Info { Id = id });
            Save();
        }
    }

    public void Upgrade(int Id)
    {
        Info info = Data.Find(d => d.Id == Id);
        if (info == null)
        {
            // A relic upgraded before being unlocked starts at Level 1.
            info = new Info { Id = Id };
            Data.Add(info);
        }
        else
        {
            info.Level++;
        }
        // Each tenth level sets ADTime to one hour from now. Any other level clears it.
        if (info.Level % 10 == 0)
        {
            info.ADTime = CommonFunction.GetLongTime(DateTime.Now) + 60 * 60;
        }
        else
        {
            info.ADTime = 0;
        }
        Save();

        MgrTask.Record(MgrTask.TaskType.Training);
    }

    public void Improve(int id)
    {
        var info = Data.Find(d => d.Id == id);
        if (info == null)
            return;
        // Quality is capped at 5.
        if (info.Quality >= 5)
            return;
        info.Quality++;
        Save();
    }

    public void Demotion(int Id)
    {
        Info info = Data.Find(d => d.Id == Id);
        if (info != null)
        {
            // There is no lower bound on Level here. Save runs even when the id is absent.
            info.Level--;
        }
        Save();
    }

    public Info Get(int Id)
    {
        return Data.Find(d => d.Id == Id);
    }

    protected override void OnLoad()
    {
        base.OnLoad();
    }

    [Serializable]
    public class Info
    {
        public int Id;
        public int Level = 1;
        public int Quality = 1;
        public long ADTime;

        public int GetValue(RelicData data)
        {
            int raw = data.Base + (Level - 1) * data.LevelFactor;
            // diff counts the completed tens below Level, so levels 10 and 20 give 0 and 1. For
            // Level 25, Base 10, LevelFactor 2, QualityFactor 1.5 and Quality 2: raw 58, diff 2,
            // (58 + 16) × 1.5 = 111.
            int diff = Mathf.FloorToInt(Level / 10.0f);
            if(Level % 10 == 0)
            {
                diff--;
            }
            return Mathf.FloorToInt((raw + (diff * 4) * data.LevelFactor) * Mathf.Pow(data.QualityFactor, Quality - 1));
        }

        public int GetImproveCost(RelicData data)
        {
            return data.Improve * Quality;
        }

        public InfiniteNumber GetUpgradeCost(RelicData data)
        {
            return (InfiniteNumber)100;
        }
    }
}
