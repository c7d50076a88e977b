/*
 * Shared enumerations for permission checks, real-name verification outcomes, login types,
 * sensitive-word checks, screen-recording control and reward scene types; they hold no logic of
 * their own.
 */
namespace FenvaDex.Union
{ 
    public enum LGPermissionsCheckType
    {
        LGPermissionsCheckTypePhotoLibrary
    }

    /// <summary>
    /// Success codes are positive and failure codes are negative, so a sign test separates them;
    /// zero is not a defined member.
    /// </summary>
    public enum LGRNVerifiedResult: int
    {
        LGRNVerifiedResultSuccForAdult = 1,             //实名认证成功-成年人
        LGRNVerifiedResultSuccForMinorAdult = 2,        //实名认证成功-真实未成年人
        LGRNVerifiedResultAlreadyVerified = -1,         //已进行过实名认证
        LGRNVerifiedResultFailCommon = -2,              //认证失败-通用错误码
        LGRNVerifiedResultFailNet = -3,                 //认证失败-网络错误
        LGRNVerifiedResultFailInvalidCardID = -4,       //认证失败-身份证号不合法
        LGRNVerifiedResultFailInvalidLoginToken = -5,   //认证失败-登录信息不合法
        LGRNVerifiedResultFailNotMatch = -6,            //认证失败-姓名与证件号信息不匹配
        LGRNVerifiedResultFailNotLogion = -7,           //认证失败-用户未登陆
        LGRNVerifiedResultFailForGuest = -8,            //认证失败-游客账号禁止实名认证
        LGRNVerifiedResultFailUserCancle = -9,          //认证失败-用户取消弹窗挑战实名认证
    }

    /// <summary>
    /// No member is 0, so default(LGLoginType) matches no named login type.
    /// </summary>
    public enum LGLoginType: int
    {
        LOGIN_TYPE_VISITOR = 1,
        LOGIN_TYPE_TT = 2,
        LOGIN_TYPE_DY = 3,
        LOGIN_TYPE_PHONE = 4,
        LOGIN_TYPE_APPLE = 5,
    }

    public enum SensitiveWordsEnum
    {
        PASS = 1,
        /// <summary>
        /// Numbering continues implicitly from PASS, so this member is 2 and UNKNOW is 3.
        /// </summary>
        REJIECT, //敏感词检测 未通过
        UNKNOW, //没有检测到敏感词 UNKNOW
    }

    public enum LGScreenRecordOperate
    {
        /// <summary>
        /// The explicit values 0 to 3 fix the number each operation carries, whatever order the
        /// members are listed in.
        /// </summary>
        START = 0,
        PAUSE = 1,
        RESUME = 2,
        STOP = 3,
    }

    public enum LGBURitSceneType
    {
        /// <summary>
        /// Because it is 0, this custom scene is also the enum's default value.
        /// </summary>
        BURitSceneType_custom = 0,
        BURitSceneType_home_open_bonus = 1,
        BURitSceneType_home_svip_bonus = 2,
        BURitSceneType_home_get_props = 3,
        BURitSceneType_home_try_props = 4,
        BURitSceneType_home_get_bonus = 5,
        BURitSceneType_home_gift_bonus = 6,
        BURitSceneType_game_start_bonus = 7,
        BURitSceneType_game_reduce_waiting = 8,
        BURitSceneType_game_more_opportunities = 9,
        BURitSceneType_game_finish_rewards = 10,
        BURitSceneType_game_gift_bonus = 11
    }
}
