// Stand-in for the LightGame SDK's mediation reward-video ads (FenvaDex.Union). No ad network here: a load
// fails through Mediation_RewardVideoAd_OnError, unless a test set LightGameSDK.TestAdsAvailable; then it
// delivers an ad (OnRewardVideoAdLoad, then OnRewardVideoAdCached) whose showRewardVideoAd() raises show,
// reward-verify (rewarded), video-complete and closed, in that order, once the video has played (the next
// frame). The load's callbacks are raised at once.
using System;

namespace FenvaDex.Union
{
    public class LGMediationRewardVideoAdDTO
    {
        public string android_AdId, ios_AdId, userID, rewardName, mediaExtra;
        public int videoPlayOrientation, rewardAmount;
        public bool isExpressAd;
    }

    public class AbsMediationAdService
    {
        public const int NoAdCode = -1;

        public static Action<int, string> Mediation_RewardVideoAd_OnError;
        public static Action<AbsMediationRewardVideoAd> Mediation_RewardVideoAd_OnRewardVideoAdLoad;
        public static Action<AbsMediationRewardVideoAd> Mediation_RewardVideoAd_OnRewardVideoAdCached;

        public void LoadRewardVideoAd(LGMediationRewardVideoAdDTO adDto)
        {
            if (!LightGameSDK.TestAdsAvailable)
            {
                Mediation_RewardVideoAd_OnError?.Invoke(NoAdCode, "no ad loaded");
                return;
            }
            var ad = new AbsMediationRewardVideoAd(adDto);
            Mediation_RewardVideoAd_OnRewardVideoAdLoad?.Invoke(ad);
            Mediation_RewardVideoAd_OnRewardVideoAdCached?.Invoke(ad);
        }
    }

    public class AbsMediationRewardVideoAd
    {
        public static Action MediationRewardAd_OnRewardedAdShow_Interaction;
        public static Action MediationRewardAd_OnRewardedAdClosed_Interaction;
        public static Action MediationRewardAd_OnVideoError_Interaction;
        public static Action<bool, float, string> MediationRewardAd_OnRewardVerify_Interaction;
        public static Action MediationRewardAd_OnRewardClick_Interaction;
        public static Action Android_MediationRewardAd_onSkippedVideo_Interaction;
        public static Action Android_MediationRewardAd_OnVideoComplete_Interaction;

        public readonly LGMediationRewardVideoAdDTO Request;

        public AbsMediationRewardVideoAd(LGMediationRewardVideoAdDTO request)
        {
            Request = request;
        }

        public void showRewardVideoAd()
        {
            new UnityEngine.AsyncOperation().Queue(() =>
            {
                MediationRewardAd_OnRewardedAdShow_Interaction?.Invoke();
                MediationRewardAd_OnRewardVerify_Interaction?.Invoke(true, Request.rewardAmount, Request.rewardName);
                Android_MediationRewardAd_OnVideoComplete_Interaction?.Invoke();
                MediationRewardAd_OnRewardedAdClosed_Interaction?.Invoke();
            });
        }
    }
}
