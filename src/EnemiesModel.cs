using System;

/// <summary>
/// One row of the Enemies table: ID is the player's rank index plus one, Lv the enemies' level and
/// EquipQuality the quality of their equipment suit (0 for none).
/// </summary>
[Serializable]
public class EnemiesData
{
    public int ID;
    public int Lv;
    public int EquipQuality;
}

public class RefEnemiesList : BaseRefDataSingleton<RefEnemiesList, EnemiesData>
{
    public override string AssetPath { get { return "Enemies"; } }

    public EnemiesData Get(int ID) {
        return refList.Find(i => i.ID == ID);
    }
}
