// Stand-in for the publisher's LightGame SDK (FenvaDex.Union): start-up, config, sensitive-word check, push service.
// Init tells every registered ILGSdkInitCallback OnInitSuccess; a callback added after Init is told at once.
// VerifySensitiveWords rejects a text holding a word of builtInWords, a short list of invented words (no real list).
// Test switches (nothing in a normal run sets them):
//   LightGameSDK.TestAdsAvailable = true  -> LoadRewardVideoAd delivers a loaded ad that rewards when shown
//                                            (default false: every load fails, no ad ever rewards).
//   LightGameSDK.RejectedWords.Add("w")   -> VerifySensitiveWords rejects any text containing "w" (besides builtInWords).
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenvaDex.Union
{
    public class LightGameSDK
    {
        public static bool TestAdsAvailable;
        public static readonly List<string> RejectedWords = new List<string>();
        static readonly string[] builtInWords = { "禁词", "badword" };
        public static LightGameConfig Config { get; private set; }

        static bool inited;
        static readonly List<ILGSdkInitCallback> pendingInitCallbacks = new List<ILGSdkInitCallback>();

        readonly AbsMediationAdService mediationAdService = new AbsMediationAdService();
        readonly LGPushService pushService = new LGPushService();

        public static void Init(LightGameConfig config)
        {
            Config = config;
            inited = true;
            var callbacks = pendingInitCallbacks.ToArray();
            pendingInitCallbacks.Clear();
            foreach (var callback in callbacks)
            {
                callback.OnInitSuccess();
            }
        }

        public static void VerifySensitiveWords(string text, Action<SensitiveWordsEnum> callback)
        {
            bool rejected = text != null && RejectedWords.Concat(builtInWords).Any(w => !string.IsNullOrEmpty(w) && text.Contains(w));
            callback(rejected ? SensitiveWordsEnum.REJIECT : SensitiveWordsEnum.PASS);
        }

        public void AddSdkInitCallback(ILGSdkInitCallback callback)
        {
            if (inited)
            {
                callback.OnInitSuccess();
            }
            else
            {
                pendingInitCallbacks.Add(callback);
            }
        }

        public AbsMediationAdService GetMediationAdService()
        {
            return mediationAdService;
        }

        public LGPushService GetPushService()
        {
            return pushService;
        }
    }

    public interface ILGSdkInitCallback
    {
        void OnInitSuccess();
        void OniOSSdkInitSuccess(string deviceID, string installID, string ssID, string userUniqueID);
    }

    public class LGPushService
    {
        // The game is already in front when it handles a notification click: there is no launch activity to start.
        public void Android_StartLaunchActivity()
        {
        }
    }

    public class PrivacyTime
    {
        public readonly int Year, Month, Day;

        public PrivacyTime(int year, int month, int day)
        {
            Year = year;
            Month = month;
            Day = day;
        }
    }

    public class LGOneKeyLoginConfig
    {
        public string CMAppId, CMAppKey, CUAppId, CUAppKey, CTAppId, CTAppKey;

        public LGOneKeyLoginConfig setCMSetting(string appId, string appKey)
        {
            CMAppId = appId;
            CMAppKey = appKey;
            return this;
        }

        public LGOneKeyLoginConfig setCUSetting(string appId, string appKey)
        {
            CUAppId = appId;
            CUAppKey = appKey;
            return this;
        }

        public LGOneKeyLoginConfig setCTSetting(string appId, string appKey)
        {
            CTAppId = appId;
            CTAppKey = appKey;
            return this;
        }
    }

    public class LightGameConfig
    {
        public enum LoginMode
        {
            NORMAL
        }

        public string appID, appName, appCompanyName, appCompanyRegisterAddress, channel;
        public PrivacyTime privacyStart, privacyEnd;
        public bool debug, enableFloatBall, showDefaultLogo, requestNickSystem;
        public LoginMode loginMode;
        public LGOneKeyLoginConfig oneKeyLogin;

        public class Builder
        {
            readonly LightGameConfig config = new LightGameConfig();

            public Builder AppID(string appID) { config.appID = appID; return this; }
            public Builder AppName(string appName) { config.appName = appName; return this; }
            public Builder AppCompanyName(string name) { config.appCompanyName = name; return this; }
            public Builder AppCompanyRegisterAddress(string address) { config.appCompanyRegisterAddress = address; return this; }
            public Builder Channel(string channel) { config.channel = channel; return this; }
            public Builder Debug(bool debug) { config.debug = debug; return this; }
            public Builder LoginMode(LightGameConfig.LoginMode mode) { config.loginMode = mode; return this; }
            public Builder OneKeyLogin(LGOneKeyLoginConfig oneKeyLogin) { config.oneKeyLogin = oneKeyLogin; return this; }
            public Builder EnableFloatBall(bool enable) { config.enableFloatBall = enable; return this; }
            public Builder ShowDefaultLogo(bool show) { config.showDefaultLogo = show; return this; }
            public Builder RequestNickSystem(bool request) { config.requestNickSystem = request; return this; }

            public Builder AppPrivacyTime(PrivacyTime start, PrivacyTime end)
            {
                config.privacyStart = start;
                config.privacyEnd = end;
                return this;
            }

            public LightGameConfig Build()
            {
                return config;
            }
        }
    }
}
