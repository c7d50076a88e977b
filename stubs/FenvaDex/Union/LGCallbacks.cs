// Stand-in for the LightGame SDK's callback interfaces and result/entity types (FenvaDex.Union).
// The game implements these but registers none of them with the SDK, so nothing here raises them.
namespace FenvaDex.Union
{
    public interface ILGPrivacyPolicyCallback
    {
        string[] onUserAgree();
    }

    public interface ILGIDFARequireCallback
    {
        void OnResult(bool hasAuthorized);
    }

    public interface ILGAntiAddictionGlobalCallback
    {
        void onTriggerAntiAddiction(LGAntiAddictionGlobalResult result);
    }

    public interface ILGLogDataChangeCallback
    {
        void OnDidReady(string did, string iid, string ssid);
        void OnIdLoaded(string did, string iid, string ssid);
        void OnRemoteIdGet(bool changed, string oldDid, string newDid, string oldIid, string newIid, string oldSsid, string newSsid);
        void OnRemoteConfigGet(bool changed, string config);
        void OnRemoteAbConfigGet(bool changed, string abConfig);
        void OnAbVidsChange(string vids, string extVids);
    }

    // The game names no member of it; it only prints it.
    public enum LGApiLoginType
    {
    }

    public class LGUser
    {
        public string NickName, Token, OpenID, Avatar, Mobile;
        public LGLoginType LoginType;
        public bool IsLogin, isRealNameVerified, isAdult;
    }

    public class LGSDKBaseResult
    {
        public int Errno;
        public string ErrMsg;
    }

    public class LGAntiAddictionGlobalResult : LGSDKBaseResult
    {
        public const int CODE_ANTI_PRE_REMINDER = 1;

        public bool ExitApp;
        public int CanPlayTime;
    }

    public class NotifyClickCallbackEntity
    {
        public string from, title, text, imgUrl, openUrl, msgId;
    }

    public class PushArriveCallbackEntity
    {
        public string from, title, text, imgUrl, openUrl, msgId;
    }
}
