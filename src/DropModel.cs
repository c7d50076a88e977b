using System;
using System.Linq;

/// <summary>
/// One row of the Drop table: a reward string of a drop group, drawn with the given weight.
/// </summary>
[Serializable]
public class DropData
{
    public int Group;
    public int Weight;
    public string Reward;

    public RewardData GetReward() {
        return string.IsNullOrEmpty(Reward) ? null : new RewardData(Reward);
    }
}

public class RefDropList : BaseRefDataSingleton<RefDropList, DropData>
{
    public override string AssetPath { get { return "Drop"; } }

    /// <summary>
    /// Draws a row of the group by weight. With guarant (a pity draw) only the group's rarest rows,
    /// those of the lowest weight, take part. Returns null for an empty group.
    /// </summary>
    public DropData Random(int group, bool guarant = false) {
        var rows = refList.FindAll(i => i.Group == group);
        if (guarant && rows.Count > 0) {
            int min = rows.Min(i => i.Weight);
            rows = rows.FindAll(i => i.Weight == min);
        }
        int roll = RandomTool.Range(0, rows.Sum(i => i.Weight));
        foreach (var r in rows) {
            roll -= r.Weight;
            if (roll < 0) {
                return r;
            }
        }
        return null;
    }
}
