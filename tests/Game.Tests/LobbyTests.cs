using Player;
using Xunit;

public class LobbyTests
{
    const string Main = "MgrMainUI/scrollPanel/gridPanel/wndNewMainMono/";

    [Fact]
    public void ReturningPlayerReachesTheLobbyWithTheirValues()
    {
        TestGame.Boot();
        Host.Wait(1);
        TestGame.AssertNoErrors();
        Assert.Equal("30/30", TestGame.Text(Main + "txtEnergy"));
        Assert.Equal("1K", TestGame.Text(Main + "txtGold"));
        Assert.Equal(BasePrefData<PlayerRank>.Instance.Name, TestGame.Text(Main + "txtPlayerName"));
    }
}
