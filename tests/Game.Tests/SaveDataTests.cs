/*
 * Checks two persistence paths. GameSettings values survive dropping the cached singleton and
 * reloading from PlayerPrefs. Save classes survive a JsonHelper round trip, tested in both of its
 * modes, and a Clone.
 */
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    [Fact]
    public void GameSettingsValueIsSavedAndReadBackAfterTheCacheIsDropped()
    {
        PlayerPrefs.DeleteAll();
        GameSettings.SystemLanguage = GameSettings.gameDataLanguage_English;
        GameSettings.SystemBGM = 0;

        // Nulls the private static instance field so the next access builds a fresh GameSettings
        // from PlayerPrefs instead of returning the cached object.
        typeof(BasePrefData<GameSettings>).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);

        Assert.Equal("English", GameSettings.SystemLanguage);
        Assert.Equal(0, GameSettings.SystemBGM);
        // SoundFx was never written after DeleteAll, so a fresh load yields 1.
        Assert.Equal(1, GameSettings.SystemSoundFx);
    }

    [Fact]
    public void SaveClassesRoundTripThroughJsonHelper()
    {
        var player = new PlayerData { InfiniteGold = new InfiniteNumber { Value = 3e20 }, InfiniteExp = 1234, Diamond = 7, Uid = "u1" };
        player.DoubleRecv.AddRange(new[] { 2, 5 });
        var bag = new PlayerBag();
        bag.Data.Add(new PlayerBag.Item { Uid = "1#1", Id = 110002, Num = 1 });

        // The same round trip is run with the flag off and on; each mode must read back what it
        // wrote.
        foreach (bool third in new[] { false, true })
        {
            var p = JsonHelper.FromJson<PlayerData>(JsonHelper.ToJson(player, third), third);
            Assert.Equal((3e20, 1234.0, 7, "u1"), (p.InfiniteGold.Value, p.InfiniteExp.Value, p.Diamond, p.Uid));
            Assert.Equal(new[] { 2, 5 }, p.DoubleRecv);
        }
        var b = JsonHelper.Clone(bag);
        Assert.Equal(("1#1", 110002, 1), (b.Data[0].Uid, b.Data[0].Id, b.Data[0].Num));
        // An empty JSON object still yields a non-null InfiniteGold, with value 0.
        Assert.Equal(0, JsonHelper.FromJson<PlayerData>("{}").InfiniteGold.Value);
    }
}
