using Player;
using UnityEngine;
using Xunit;

public class ShopTests
{
    const string Shop = "MgrMainUI/scrollPanel/gridPanel/wndAdShopMono/transContent/";
    const string Reward = "MgrMainUI/wndChestRewardMono/";
    const string Hint = "MgrMainUI/wndNewHintMono/txtMessage";

    static PlayerData Player => BasePrefData<PlayerData>.Instance;

    static void Boot(int diamond = 500, int skinCoin = 0, bool ads = false)
    {
        TestGame.Boot(prepare: () =>
        {
            FenvaDex.Union.LightGameSDK.TestAdsAvailable = ads;
            Player.Uid = "test";
            Player.InfiniteGold = 1000;
            Player.GameCount = 3;
            Player.Diamond = diamond;
            Player.SkinCoin = skinCoin;
            Player.Save();
            BasePrefData<PlayerRole>.Instance.Unlock(1001);
            BasePrefData<PlayerRole>.Instance.SetCurrent(1001);
        });
        Host.Wait(1);
    }

    static bool Shown(string path) => Host.Find(path)?.activeInHierarchy ?? false;

    static void Log(object o) => System.IO.File.AppendAllText("/tmp/shop/out.txt", o + "\n");

    const string Main = "MgrMainUI/scrollPanel/gridPanel/wndNewMainMono/";
    [Fact]
    public void Explore()
    {
        Boot(ads: true);
        Host.Wait(2);
        WndOfflineReward.Instance.Open(7200);
        Log(Host.Tree("MgrMainUI/wndOfflineRewardMono"));
        Host.Wait(2);
        Log(Host.Tree("MgrMainUI/wndOfflineRewardMono"));
        Host.Click("MgrMainUI/wndOfflineRewardMono/btnAdsRecv");
        Host.Step(2);
        Log($"gold {Player.InfiniteGold} dia {Player.Diamond}");
        Player.SetOnLineTime(CommonFunction.GetNowLongTime() - 3600);
        Log(Player.LastOnlineTime);
        WndOnlineReward.Instance.OnOpen();
        Host.Wait(1.5f);
        Log(Host.Tree("MgrMainUI/wndOnlineRewardMono"));
        Host.Click("MgrMainUI/wndOnlineRewardMono/btnAdsRecv");
        Host.Step(2);
        Log($"gold {Player.InfiniteGold} dia {Player.Diamond}");
        Host.Click("MgrMainUI/wndOnlineRewardMono/btnRecv");
        Host.Step(2);
        Log($"gold {Player.InfiniteGold} dia {Player.Diamond}");
        Log(Host.Tree("MgrMainUI/wndOnlineRewardMono"));
        foreach (var e in Host.Errors) Log(e);
    }
}
