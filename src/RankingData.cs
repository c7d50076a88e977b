using System;
using System.Collections.Generic;

/// <summary>
/// Saved leaderboard of the other players at the top rank, drawn once with random names.
/// </summary>
public class RankingData : BasePrefData<RankingData>
{
    public const int RecordCount = 20;

    public List<Info> Records = new List<Info>();

    /// <summary>
    /// A copy of the records, so callers may add the player's entry and sort it. The first call
    /// draws them: about 20 stars apart, best first, with a score of 100 per star.
    /// </summary>
    public List<Info> GetRecord()
    {
        if (Records.Count == 0)
        {
            for (int i = RecordCount; i > 0; i--)
            {
                int star = i * 20 + RandomTool.Range(0, 20);
                Records.Add(new Info { Name = RefRandomNameList.Instance.GetName(), RankStar = star, Score = star * 100 });
            }
            Save();
        }
        return new List<Info>(Records);
    }

    [Serializable]
    public class Info
    {
        public string Name;
        public int RankStar;
        public int Score;
    }
}
