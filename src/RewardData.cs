using System;

/// <summary>
/// One reward, written "id_num" in the tables and the code ("2_50", "1002_5"): an id that is the
/// value of a currency's RewardType (Gold 1, Diamond 2, Exp 4, SkinCoin 6, Energy 7) gives that
/// currency, any other id is an item of the item table.
/// </summary>
public class RewardData
{
    public RewardType RewardType;
    public int Id;
    public long Num;

    public RewardData()
    {
    }

    /// <summary>
    /// Null, empty or unreadable text leaves an empty reward (no type, Num 0).
    /// </summary>
    public RewardData(string str)
    {
        if (string.IsNullOrEmpty(str))
            return;

        var p = str.Split('_');
        if (p.Length < 2 || !int.TryParse(p[0], out Id) || !long.TryParse(p[1], out Num))
            return;

        var type = (RewardType)Id;
        bool currency = type != RewardType.Item && type != RewardType.Chest && Enum.IsDefined(typeof(RewardType), type);
        RewardType = currency ? type : RewardType.Item;
    }

    /// <summary>
    /// Called on a draw from a chest's drop group (type). Shards of a role that is already at its
    /// top quality can no longer improve it, so they are paid out as as many skin coins.
    /// </summary>
    public void OverrideReward(int type)
    {
        if (RewardType != RewardType.Item || BaseRefDataSingleton<RefRoleList, RoleData>.Instance.Get(Id) == null)
            return;

        var role = BasePrefData<PlayerRole>.Instance.Get(Id);
        if (role != null && role.Quality >= PlayerRole.QualityMax)
        {
            RewardType = RewardType.SkinCoin;
        }
    }
}
