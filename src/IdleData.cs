/*
 * Holds the saved state of the idle mode. That covers gold (an InfiniteNumber), VIP points, owned
 * decorations with their purchase states, owned trainings with levels, the current tutorial
 * mission and the placement award that accrues over time. The first instance constructed
 * subscribes to "RefreshPlayerScore" and starts a background thread, which once a second passes
 * finished deliveries back through SingletonManager.Dispatch. OnLoad seeds a new save and builds
 * the award rates in PlaceData from the owned decorations. Purchases check their conditions, spend
 * through ProcessingCurrency, update the lists, save and report to the mission. IdleCurrencyInfo
 * and IdleConditionInfo parse the "type#value" strings used for costs, awards and conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

public class IdleData : BasePrefData<IdleData>
{
    public long Vip;
    public InfiniteNumber Gold;

    public List<Decorate> Decorates = new List<Decorate>();
    public List<Training> Trainings = new List<Training>();
    public Mission Tutorial; //ios避免出问题的存法
    /// <summary>
    /// 放置收益
    /// </summary>
    public int PlaceAward;

    /// <summary>
    /// 收益走秒数据
    /// </summary>
    public IdleData.PlaceInfo PlaceData { get; private set; }

    /// <summary>
    /// 上次领取放置奖励的秒数
    /// </summary>
    public long LastAwardTick;

    public enum PCGameState
    {
        Null = 0,
        Unfind,
        NeedBuy,
        HasBuy,
        CanLevelUp,
        MaxLevel,
    }

    /// <summary>
    /// These names must match the text before '#' in currency strings, since IdleCurrencyInfo
    /// parses that text with Enum.TryParse.
    /// </summary>
    public enum AwardType
    {
        nil = 0,
        goods_gold = 1,
        goods_vip = 2,
        goods_coin = 3,
        goods_diamond = 4,
    }

    /// <summary>
    /// In the code here, a bought decoration with a delivery time starts in Deliver and becomes
    /// HasBuy when the time passes. One without a delivery time starts as Using. SetDecorateUsed
    /// moves HasBuy to Using and demotes the previous one of the same type.
    /// </summary>
    public enum DecState
    {
        Null = 0,
        Unfind,
        NeedBuy,
        Deliver,
        HasBuy,
        Using,
    }

    [Serializable]
    public class Decorate
    {
        public int Id;
        public DecState State;
        public long DeliverTime;
    }

    [Serializable]
    public class Training
    {
        public int Id;
        public int Level;
    }

    [Serializable]
    public class Item
    {
        public string Id;
        public int Num;
    }

    /// <summary>
    /// Static, so the score listener and the delivery thread are set up once per process, however
    /// many instances are built.
    /// </summary>
    private static bool _listening;

    public IdleData()
    {
        if (_listening)
            return;
        _listening = true;
        Messenger<int>.AddListener("RefreshPlayerScore", (value) =>
        {
            // Each score change goes to the mission as Power progress with the new value as an
            // absolute reading.
            BasePrefData<IdleData>.instance?.MissionRecord(IdleTutorialMissionData.ActionConditionType.Power, "", value);
        });
        // The thread loops for the life of the process, and IsBackground keeps it from holding the
        // process open.
        new System.Threading.Thread(Thread_Deliver) { IsBackground = true }.Start();
    }

    void Thread_Deliver()
    {
        while (true)
        {
            var now = CommonFunction.GetLongTime(DateTime.Now);
            // The thread only reads the list; the change of state happens in the callback that
            // Dispatch runs.
            var decorates = BasePrefData<IdleData>.instance?.Decorates;
            for (int i = 0; decorates != null && i < decorates.Count; i++)
            {
                var data = decorates[i];
                // A decoration that is still due is dispatched every second until the callback
                // clears DeliverTime. SetDecorateDelivered only acts while State is Deliver, so
                // repeated calls change nothing.
                if (data.DeliverTime > 0 && data.DeliverTime <= now)
                    SingletonManager.Ins.Dispatch(() => { BasePrefData<IdleData>.instance.SetDecorateDelivered(data.Id); });
            }
            System.Threading.Thread.Sleep(1000);
        }
    }

    protected override void OnLoad()
    {
        base.OnLoad();
        // SetDefault runs first, so a new save's starting decorations count toward the award
        // rates.
        this.SetDefault();
        this.SetAwardData();
    }

    public void SetDefault()
    {
        // An empty decoration list marks a new save, so an existing save is never reseeded.
        if (Decorates.Count == 0)
        {
            Vip = 0;
            Gold = (InfiniteNumber)300;
            // Decorations with no BuyAwards text are handed out in use from the start.
            var noCondition = BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData>.Instance.refList.FindAll(i => string.IsNullOrEmpty(i.BuyAwards));
            foreach (var item in noCondition)
            {
                Decorates.Add(new Decorate() { Id = item.Id, State = DecState.Using });
            }
            // The starting training takes its id from the first training table entry.
            Trainings.Add(new Training() { Id = BaseRefDataSingleton<RefIdleTrainingList, IdleTrainingData>.Instance.refList[0].Id, Level = 1 });
            // Accepting mission 1 also saves the seeded state.
            this.MissionAccept(1);
        }
    }

    public Decorate GetDecorate(int id)
    {
        return Decorates.Find(i => i.Id == id);
    }

    public Decorate GetDecorate(string condition)
    {
        // Expects "prefix_id" and parses the second part, so "a_12" gives 12. BuyDecorate records
        // missions in this DecType_id form, and BuyTraining's "pcgame_" + id matches the training
        // overload.
        var datas = condition.Split('_');
        return GetDecorate(int.Parse(datas[1]));
    }

    public Training GetTraining(int id)
    {
        return Trainings.Find(i => i.Id == id);
    }

    public Training GetTraining(string condition)
    {
        var datas = condition.Split('_');
        return GetTraining(int.Parse(datas[1]));
    }

    #region 场景
    /// <summary>
    /// 投递完置为已购买
    /// </summary>
    /// <param name="id"></param>
    public void SetDecorateDelivered(int id)
    {
        var finded = Decorates.Find(i => i.Id == id);
        if (finded.State == DecState.Deliver)
        {
            finded.State = DecState.HasBuy;
            finded.DeliverTime = 0;
            Save();
            Messenger<int>.Broadcast("RefreshIdleDecorate", id);
        }
    }

    public void SetDecorateUsed(int id)
    {
        var finded = Decorates.Find(i => i.Id == id);
        // Only an owned decoration that is not in use can be put in use.
        if (finded.State == DecState.HasBuy)
        {
            var decType = BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData>.Instance.Get(id).DecType;
            // Demotes the first in-use decoration with the same DecType, so the new one takes over
            // that type's place.
            foreach (var dec in Decorates)
            {
                if (dec.State == DecState.Using && decType == BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData>.Instance.Get(dec.Id).DecType)
                {
                    dec.State = DecState.HasBuy;
                    break;
                }
            }
            finded.State = DecState.Using;
            Messenger<int>.Broadcast("RefreshIdleScene", finded.Id);
            Save();
        }
    }

    public List<int> GetScenceInfo()
    {
        var datas = new List<int>();
        var list = Decorates.FindAll(i => i.State == DecState.Using);
        foreach (var item in list)
        {
            datas.Add(item.Id);
        }
        return datas;
    }

    public IdleConsumeInfo GetConsumeInfo(string customerId, string decorate)
    {
        switch (decorate)
        {
            case nameof(IdleDecorateData.DecorateType.PC1):
            case nameof(IdleDecorateData.DecorateType.PC2):
            case nameof(IdleDecorateData.DecorateType.PC3):
            case nameof(IdleDecorateData.DecorateType.PC4):
            case nameof(IdleDecorateData.DecorateType.PC5):
            case nameof(IdleDecorateData.DecorateType.PC6):
                {
                    // A PC slot picks a random owned training and returns its consume info at that
                    // training's level. It returns null when the table has no entry for the id.
                    if (Trainings.Count > 0)
                    {
                        var data = Trainings[RandomTool.Range(0, Trainings.Count)];
                        var training = BaseRefDataSingleton<RefIdleTrainingList, IdleTrainingData>.Instance.Get(data.Id);
                        if (training == null)
                            return null;
                        return training.GetInfo(data.Level);
                    }
                    else
                        return IdleConsumeInfo.Default;
                }
            default:
                {
                    // Other slot names return the info of the first table decoration of that type
                    // that is in use, or Default when none is.
                    var decoratelist = BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData>.Instance.GetData(decorate);
                    foreach (var item in decoratelist)
                    {
                        var decorateD = Decorates.Find(i => i.Id == item.Id && i.State == DecState.Using);
                        if (decorateD != null)
                        {
                            return BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData>.Instance.GetConsumeInfo(decorateD);
                        }
                    }
                    return IdleConsumeInfo.Default;
                }
        }
    }
    #endregion

    #region 任务
    [Serializable]
    public class Mission
    {
        public int Id;
        public long Num;
        public bool IsComplete;

        private IdleTutorialMissionData _data;
        public IdleTutorialMissionData Data
        {
            get
            {
                // Looked up by order on first access and kept for the object's lifetime.
                if (_data == null)
                {
                    _data = BaseRefDataSingleton<RefIdleTutorialMissionList, IdleTutorialMissionData>.Instance.GetByOrder(Id);
                }
                return _data;
            }
        }

        public bool Record(string action, string type, int value = 0)
        {
            // Counts only when both action and type match and the mission is not complete. The
            // result tells the caller whether progress changed.
            if (Data != null && Data.Action == action && Data.Type == type && !IsComplete)
            {
                // A value of 0 adds one occurrence, and any other value replaces Num as an
                // absolute reading. With Data.Value 3, three calls with 0 take Num to 3 and set
                // IsComplete.
                if (value == 0)
                    Num++;
                else
                    Num = value;

                IsComplete = Num >= Data.Value;
                //记录任务
                return true;
            }
            return false;
        }
    }

    public void MissionRecord(IdleTutorialMissionData.ActionConditionType action, string type, int value = 0)
    {
        if (Tutorial == null)
            return;
        // Broadcasts and saves only when the mission took the record.
        if (Tutorial.Record(action.ToString(), type, value))
        {
            Messenger.Broadcast("RefreshIdleMission");
            Save();
        }
    }
    #endregion

    #region 任务

    public void MissionAccept(int id)
    {
        Tutorial = new Mission() { Id = id };
        // An id of 0 or below stores a mission without seeding any progress.
        if (id > 0)
        {
            // Seeds progress that is already met at acceptance, so goals reached earlier count at
            // once. These are an owned decoration, the current training level, the rank or the
            // score.
            if (Tutorial.Data.Action == IdleTutorialMissionData.ActionConditionType.PurchaseDec.ToString())
            {
                if (GetDecorate(Tutorial.Data.Type) != null)
                    Tutorial.Record(Tutorial.Data.Action, Tutorial.Data.Type);
            }
            else if (Tutorial.Data.Action == IdleTutorialMissionData.ActionConditionType.PurchaseGame.ToString())
            {
                var training = GetTraining(Tutorial.Data.Type);
                if (training != null)
                    Tutorial.Record(Tutorial.Data.Action, Tutorial.Data.Type, training.Level);
            }
            else if (Tutorial.Data.Action == IdleTutorialMissionData.ActionConditionType.Rank.ToString())
            {
                // RankIndex + 1 is passed as an absolute value.
                Tutorial.Record(Tutorial.Data.Action, Tutorial.Data.Type, BasePrefData<PlayerRank>.instance.RankIndex + 1);
            }
            else if (Tutorial.Data.Action == IdleTutorialMissionData.ActionConditionType.Power.ToString())
            {
                Tutorial.Record(Tutorial.Data.Action, Tutorial.Data.Type, BasePrefData<PlayerRole>.Instance.GetPlayerAttr().GetScore());
            }
        }
        Save();
    }

    public void MissionComplete()
    {
        // An incomplete mission is left unchanged and grants nothing.
        if (!Tutorial.IsComplete)
            return;

        // The awards text is parsed as a single "type#num" currency entry.
        var buy = new IdleCurrencyInfo(Tutorial.Data.Awards);
        this.ProcessingCurrency(true, buy);

        var nextId = BaseRefDataSingleton<RefIdleTutorialMissionList, IdleTutorialMissionData>.Instance.GetNext(Tutorial.Id);
        // MissionAccept saves, which also stores the award just added.
        this.MissionAccept(nextId);
        Messenger.Broadcast("RefreshIdleMission");
    }
    #endregion

    #region 场景购买
    public bool BuyDecorate(int id)
    {
        var decorate = BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData>.Instance.Get(id);
        if (decorate == null)
            return false;

        // When the find check fails, the hint shown is the find condition's text.
        if (!decorate.GetFinds().Check())
        {
            BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(decorate.GetFinds().GetLanguage());
            return false;
        }
        // A missing unlock condition passes; only one that exists and fails blocks the purchase.
        if (decorate.GetUnlocks()?.Check() == false)
        {
            BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(decorate.GetUnlocks().GetLanguage());
            return false;
        }
        // Every cost is checked before any is taken, so a refused purchase spends nothing.
        foreach (var item in decorate.GetBuyConsumes())
        {
            if (!item.Check())
            {
                BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(1010);
                return false;
            }
        }
        this.ProcessingCurrency(false, decorate.GetBuyConsumes());

        if (decorate.DeliverSecond > 0)
        {
            // With a delivery time, the decoration waits in Deliver until the background thread
            // sees DeliverTime pass. Without one, it is in use at once.
            Decorates.Add(new Decorate() { Id = id, State = DecState.Deliver, DeliverTime = CommonFunction.GetIntTime(DateTime.Now) + decorate.DeliverSecond });
        }
        else
        {
            Decorates.Add(new Decorate() { Id = id, State = DecState.Using });
            Messenger<int>.Broadcast("RefreshIdleScene", id);
        }
        // Buy awards are added only after the costs have been taken.
        ProcessingCurrency(true, decorate.GetBuyAwards());
        this.Save();
        // The award rates are rebuilt after the list changes, so the new decoration's affects
        // count.
        this.SetAwardData();

        this.MissionRecord(IdleTutorialMissionData.ActionConditionType.PurchaseDec, decorate.DecType + "_" + id);
        return true;
    }

    public bool BuyTraining(int id)
    {
        var game = BaseRefDataSingleton<RefIdleTrainingList, IdleTrainingData>.Instance.Get(id);
        if (game == null)
            return false;

        var finded = GetTraining(id);
        // The target level is one above the owned level, or 1 for a new training, and its info
        // supplies both the condition and the gold cost.
        var level = finded != null ? finded.Level + 1 : 1;

        var info = game.GetInfo(level);
        if (!info.LevelCondition.Check())
        {
            BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(info.LevelCondition.GetLanguage());
            return false;
        }

        // A training level-up costs gold only.
        var buyInfo = new IdleCurrencyInfo() { Type = AwardType.goods_gold, Num = info.LevelUpCoins };

        if (!buyInfo.Check())
        {
            BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(1010);
            return false;
        }

        this.ProcessingCurrency(false, buyInfo);

        if (finded != null)
        {
            finded.Level++;
        }
        else
        {
            finded = new Training() { Id = id, Level = 1 };
            Trainings.Add(finded);
        }

        this.Save();

        // The mission receives the new level as an absolute value.
        this.MissionRecord(IdleTutorialMissionData.ActionConditionType.PurchaseGame, "pcgame_" + id, finded.Level);

        return true;
    }
    #endregion


    /// <summary>
    /// Only gold and VIP entries change balances; null entries and other types are skipped. It does
    /// not save, and the callers here save afterwards.
    /// </summary>
    public void ProcessingCurrency(bool isAdd, params IdleCurrencyInfo[] infos)
    {
        foreach (var item in infos)
        {
            if (item == null)
                continue;
            if (item.Type == AwardType.goods_gold)
            {
                if (isAdd)
                    Gold += (InfiniteNumber)item.Num;
                else
                    Gold -= (InfiniteNumber)item.Num;
            }
            else if (item.Type == AwardType.goods_vip)
            {
                if (isAdd)
                    Vip += item.Num;
                else
                    Vip -= item.Num;
            }
        }
        Messenger.Broadcast("RefreshIdleCurrency");
    }

    #region 放置收益
    public class PlaceInfo
    {
        public int AddPerMinute;
        public int AddLimit;
        public int[] AddTick { get; private set; }
        public void CalcAddTick()
        {
            // Splits AddPerMinute into four quarter-minute shares that always add back up to it.
            // For 10 the shares are floor(2.5)=2, floor(8/3)=2, floor(6/2)=3 and 10−7=3, giving
            // [2, 2, 3, 3].
            var first = UnityEngine.Mathf.FloorToInt(AddPerMinute / 4f);
            var second = UnityEngine.Mathf.FloorToInt((AddPerMinute - first) / 3f);
            var third = UnityEngine.Mathf.FloorToInt((AddPerMinute - first - second) / 2f);
            var fourth = AddPerMinute - first - second - third;
            AddTick = new[] { first, second, third, fourth };
        }
    }

    /// <summary>
    /// 设置放置收益表
    /// </summary>
    public void SetAwardData()
    {
        var data = new IdleData.PlaceInfo();
        // Adds up placeAward and placeAwardLimit affects across every decoration in the list,
        // whatever its state.
        foreach (var dec in this.Decorates)
        {
            var datas = BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData>.Instance.Get(dec.Id);
            if (datas != null)
            {
                foreach (var item in datas.GetAffects())
                {
                    if (item.Type == IdleDecorateData.AffectType.placeAward)
                        data.AddPerMinute += (int)item.Value;
                    else if (item.Type == IdleDecorateData.AffectType.placeAwardLimit)
                        data.AddLimit += (int)item.Value;
                }
            }
        }
        this.PlaceData = data;
        this.PlaceData.CalcAddTick();
        // The award clock starts the first time the decorations give a positive limit.
        if (this.LastAwardTick == 0 && data.AddLimit > 0)
            this.LastAwardTick = CommonFunction.GetLongTime(DateTime.Now);

    }

    /// <summary>
    /// 获取奖励
    /// </summary>
    /// <param name="multiplier"></param>
    public void GetAward(int multiplier)
    {
        // The multiplier applies to the whole pending award, which is then cleared.
        var num = this.PlaceAward * multiplier;
        this.PlaceAward = 0;
        Gold += (InfiniteNumber)num;
        BaseWndSingleton<WndHint, WndHintMono>.Instance.Show(BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(2449, num));
        this.Save();
        Messenger.Broadcast("RefreshIdleAward");
        Messenger.Broadcast("RefreshIdleCurrency");
        this.MissionRecord(IdleTutorialMissionData.ActionConditionType.PlaceAward, "", 0);
    }

    public void CalcPlaceAwardTick()
    {
        // With no award clock running, only the refresh broadcast is sent.
        if (this.LastAwardTick > 0)
        {
            var now = CommonFunction.GetLongTime(DateTime.Now);
            var tick = now - this.LastAwardTick;
            // A clock reading earlier than the last one adds nothing.
            if (tick < 0)
                return;
            var awardNow = 0;
            if (this.PlaceAward == 0)
            {
                // With nothing pending, accrual waits for a span of 60 and then pays the
                // per-minute rate over the span. AddPerMinute 10 and tick 90 give floor(10*90/60)
                // = 15.
                if (tick < 60)
                    return;
                awardNow = UnityEngine.Mathf.FloorToInt((this.PlaceData.AddPerMinute * tick / 60f));
            }
            else
            {
                // With an award pending, a span of exactly 15, 30, 45 or 60 adds that quarter's
                // share, so 30 adds AddTick[1]. Above 60 the per-minute rate applies to the whole
                // span, and any other span adds nothing.
                if (tick == 15 || tick == 30 || tick == 45 || tick == 60)
                    awardNow = this.PlaceAward + this.PlaceData.AddTick[(tick / 15) - 1];
                else if (tick > 60)
                    awardNow = PlaceAward + UnityEngine.Mathf.FloorToInt((PlaceData.AddPerMinute * tick / 60f));
            }
            // A zero result returns before LastAwardTick moves, so the span keeps growing, and no
            // broadcast is sent.
            if (awardNow == 0)
                return;
            // The pending award is capped at AddLimit and the clock restarts from now.
            this.PlaceAward = Math.Min(awardNow, this.PlaceData.AddLimit);
            this.LastAwardTick = now;
        }
        Messenger.Broadcast("RefreshIdleAward");
    }
    #endregion


    public void AddPlayCoin(int coin)
    {
        Gold += (InfiniteNumber)coin;
        Save();
        Messenger.Broadcast("RefreshIdleCurrency");
    }
}

public class IdleCurrencyInfo : IIdleInfo
{
    public string Goods;
    public IdleData.AwardType Type;
    public long Num;

    public int TypeLangId
    {
        get
        {
            if (Type == IdleData.AwardType.goods_vip)
                return 2415;
            return 0;
        }
    }

    public IdleCurrencyInfo()
    { }

    public IdleCurrencyInfo(string str)
    {
        // Parses "type#num", with Goods keeping the raw type text. An unknown type leaves Type as
        // nil, and a missing or bad number leaves Num at 0.
        var datas = str.Split('#');
        this.Goods = datas[0];
        Enum.TryParse<IdleData.AwardType>(datas[0], out Type);
        if (datas.Length > 1)
            long.TryParse(datas[1], out Num);
    }

    public bool Check()
    {
        // Only gold and VIP costs are compared with the current balance; any other type passes.
        if (Type == IdleData.AwardType.goods_gold)
        {
            if ((InfiniteNumber)Num > BasePrefData<IdleData>.Instance.Gold)
                return false;
        }
        else if (Type == IdleData.AwardType.goods_vip)
        {
            if (Num > BasePrefData<IdleData>.Instance.Vip)
                return false;
        }
        return true;
    }
}

public class IdleConditionInfo : IIdleInfo
{
    public ConditionType Type;
    public string Value;

    public enum ConditionType
    {
        nil = 0,
        needVIP = 10,                   //需求会员等级
        needVIPRange = 11,              //会员等级范围
        needVIPRange_UnlockESports = 12,    //VIP需求等级范围–为了解锁更多电竞对手及赛事
        needCoins = 20,                 //需求金币
        needOpenday = 30,               //需求开服天数 达到条件等级可继续
        unlockHallDec = 40,             //解锁大厅设备
        unlockGame = 50,                //需要拥有电脑游戏Y，并达到X，代码用_分开
        unlockESport = 60,              //需要参与电竞赛事 S
        unlockVIPRoom = 70,             //解锁贵宾室
        needConsumeItem = 80,           //需要消耗自定义物品
        usingHallDec = 90,              //需要使用大厅设备
        doneExpatriates = 100,          //解锁移民 没有"_"以结束
        getChampion = 110,              //取得世界冠军称号
        needESportsRankEGreaterThan = 120,  //解锁该场地电竞所需达到的场地等级
        outsideDecLevel = 130,              //外场地装置达到X级
        needScoreRange = 140,               //解锁该装置需求战力范围
        ESportsArea = 150,                  //玩家电竞资格排名处于该区域
        needVIPCoinLimitRange = 160,        //小于贵宾室需要会员等级所限制的金币以查看贵宾室内部
        needDecUnlock = 170,                //需要指定装置已经解锁 （做装置顺序解锁用）
        needFindHallDec = 180,              //需求大厅装置设备已经解锁 （上下楼用）
        UnlockVIPRoom = 190,                //解锁V1贵宾室以上的房间
        ladderRankBetween = 200,            //梯队排名范围 flag Type1;Type2 (1:梯队冠军者;2:梯队继承者)
        unlockSubbranchCity = 210,          //前往城市前需要解锁
        unlockCityEnemy = 220,              //解锁该城市对手
        unlcokCityFloorLevel = 230,         //解锁城市楼层Py_Px (x为楼层等级)
        unlcokBranchRange = 240,            //解决档位范围1;20                        
        needUnlockSubbranch = 302,          // 物品需要指定分行解锁
        needSubbranchFloorNotFull = 303,    //判断分行几号楼层没有 2_3_false
    }

    public int TypeLangId
    {
        get
        {
            switch (Type)
            {
                case ConditionType.unlockHallDec:
                    return 2419;
                case ConditionType.needVIP:
                    return 2420;
                default:
                    return 0;
            }
        }
    }

    public string TypeValue
    {
        get
        {
            // For unlockHallDec, the hint shows the decoration's name instead of the raw Value.
            if (Type == ConditionType.unlockHallDec)
                return BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData>.Instance.GetDecorateName(Value);
            else
                return Value;
        }
    }

    public IdleConditionInfo(string str)
    {
        // An empty string leaves Type as nil, which Check treats as met.
        if (string.IsNullOrEmpty(str))
            return;
        var datas = str.Split('#');
        Enum.TryParse<ConditionType>(datas[0], out Type);
        Value = datas[1];
    }

    public IdleConditionInfo(string type, string value)
    {
        Enum.TryParse<ConditionType>(type, out Type);
        Value = value;
    }

    public bool Check()
    {
        if (Type == ConditionType.nil)
            return true;

        // needVIP compares the number in Value with the current VIP points. unlockHallDec is met
        // when the decoration named by Value, in "prefix_id" form, is owned. Every other type
        // fails.
        if (Type == ConditionType.needVIP)
        {
            return int.Parse(Value) <= BasePrefData<IdleData>.Instance.Vip;
        }
        else if (Type == ConditionType.unlockHallDec)
        {
            if (BasePrefData<IdleData>.Instance.GetDecorate(Value) != null)
                return true;
            else
                return false;
        }
        return false;
    }

    public string GetLanguage()
    {
        // Looks up the text for TypeLangId and fills it with TypeValue.
        return BaseRefDataSingleton<RefLanguageList, LanguageData>.Instance.Get(TypeLangId, TypeValue);
    }
}
