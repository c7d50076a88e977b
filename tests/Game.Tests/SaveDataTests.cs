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

        typeof(BasePrefData<GameSettings>).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);

        Assert.Equal("English", GameSettings.SystemLanguage);
        Assert.Equal(0, GameSettings.SystemBGM);
        Assert.Equal(1, GameSettings.SystemSoundFx);
    }
}
