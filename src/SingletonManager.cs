using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.SceneManagement;

public class SingletonManager : MonoBehaviour
{
    public static SingletonManager Ins;

    public bool ForceScoreMode;
    public bool EnableIdleMode;
    
    [Space]
    public Material[] RoleMaterial;
    public Material LowMaterial_Role;
    public Material LowMaterial_Scene;
    public Material LowMaterial_Water;

    private List<string> lstScenes = new List<string>();
    private List<string> lockScenes = new List<string>();
    private List<string> poolScenes = new List<string>();

    [Space]
    InfiniteNumber _baseRewardGold;
    InfiniteNumber _baseRewardExp;

    public InfiniteNumber BaseRewardGold
    {
        get
        {
            if (_baseRewardGold == 0)
            {
                CalcBaseRewardGold();
            }
            return _baseRewardGold;
        }
    }

    public InfiniteNumber BaseRewardExp
    {
        get
        {
            if (_baseRewardExp == 0)
            {
                CalcBaseRewardExp();
            }
            return _baseRewardExp;
        }
    }

    public bool IsLowDevice {
        get;
        private set;
    }

	public int MainPlayerRole {
        get;
        set;
    }
    public string MainPlayerWeapon {
        get;
        set;
    }

    [RuntimeInitializeOnLoadMethod]
    void Awake(){
        Application.targetFrameRate = 60;

        if (Ins == null)
        {
            Ins = this;
            DontDestroyOnLoad(this.gameObject);

            LoadingCanvas.Instance.SetWait(true);

            BaseSingleton<MgrRefData>.Ins.Init();
            BaseSingleton<MgrRefData>.Ins.LoadAsync(RefDataLoadOver);

            SceneManager.sceneLoaded += OnSceneLoaded;

            IsLowDevice = OSTool.IsLowDevice();

            StartCoroutine(new RemoteConfigHandle().GetSettings(Time.time, 2f));
        }
        else Destroy(this.gameObject);

        Application.SetStackTraceLogType(LogType.Error, StackTraceLogType.None);
        Application.SetStackTraceLogType(LogType.Warning, StackTraceLogType.None);
        Application.SetStackTraceLogType(LogType.Exception, StackTraceLogType.None);
        Application.SetStackTraceLogType(LogType.Assert, StackTraceLogType.None);
        Application.SetStackTraceLogType(LogType.Log, StackTraceLogType.None);
        Debug.unityLogger.logEnabled = false;
    }

    private void RefDataLoadOver()
    {
        if (string.IsNullOrEmpty(BasePrefData<PlayerData>.Instance.Uid))
        {
            BasePrefData<PlayerData>.Instance.SetDefault();
            int id = BaseRefDataSingleton<RefRoleList, RoleData>.Instance.refList[0].Id;
            BasePrefData<PlayerRole>.Instance.Unlock(id);
            BasePrefData<PlayerRole>.Instance.SetCurrent(id);
        }

        EventReportManager.Ins.ReportUser(BasePrefData<PlayerData>.Instance.Uid);
        EventReportManager.Ins.ReportLevel(BasePrefData<PlayerData>.Instance.Level);

        MgrMainUI.Ins.OnRefDataLoaded();
        MgrMusic.Instance.LoadRes();
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode loadingMode) {     
        if (scene.buildIndex == 0) {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;

#if !UNITY_EDITOR
            if (!WndToutorial.FristLogin && EnableIdleMode) {
                Addressables.LoadSceneAsync("GYM_n", LoadSceneMode.Additive, true, 100);
            }
#endif
        } else {
            // Fight
            if (scene.buildIndex == 1) {
                Addressables.LoadSceneAsync(NextScene, LoadSceneMode.Additive, true, 100);
            } else {
                if (loadingMode == LoadSceneMode.Additive) {
                    if (SceneManager.GetActiveScene().buildIndex == 1) {
                        Screen.sleepTimeout = SleepTimeout.NeverSleep;    // -1 in this context

                        GameModeManager.Instance.ModeStart();
                    }
                }
            }
        }
    }

    public void EnterGame(bool castEnergy = true) {
        castEnergy = false;
        CommonFunction.ProcessingPlayerEnergy(castEnergy ? 5 : 0, false, OnEnterGame);
    }
    private void OnEnterGame() {
        if (GlobalSetting.Instance == null) return;

        if (BasePrefData<PlayerData>.Instance.HandGuideLevel == 10)
        {
            LoadingCanvas.Instance.SetWait(true);
            LoadGuideWponScene();
        }
        else if (BasePrefData<PlayerData>.Instance.GameCount >= 3)
        {
            BaseWndSingleton<WndAdBuffConfirmation, WndAdConfirmationMono>.Instance.OnOpen();
        }
        else
        {
            LoadGameScene();
        }
    }

    public void LoadGameScene() {
        if (lstScenes.Count > 0) {
            RandomGameScene();
        } else {
            Addressables.LoadResourceLocationsAsync("Scene").Completed += (op) => {
                int c = op.Result.Count;
                for (int i = 0; i < c; i++) {
                    lstScenes.Add(op.Result[i].PrimaryKey);
                }

                RandomGameScene();

                Addressables.Release(op);
            };
        }
    }

    public string NextScene {
        get;
        private set;
    }

    private void RandomGameScene() {
        List<string> _lockScenes = BaseRefDataSingleton<RefRankToUnLockList, RankToUnLockData>.Instance.GetLockMaps();
        if (_lockScenes.Count != lockScenes.Count) {
            if (poolScenes.Count > 0) {
                List<string> unlocalScenes = lockScenes.FindAll((i) => { return !_lockScenes.Contains(i); });
                poolScenes.AddRange(unlocalScenes);
            }

            lockScenes = _lockScenes;
        }

        if (poolScenes.Count == 0) {
            for (int i = 0; i < lstScenes.Count; i++)
            {
                if (!lockScenes.Contains(lstScenes[i]))
                {
                    poolScenes.Add(lstScenes[i]);
                }
            }
        }

        if(WndToutorial.IsFristCombat)
        {
            NextScene = "T14";
        }
        else 
        {
            NextScene = poolScenes[RandomTool.Range(0, poolScenes.Count)];
        }
        poolScenes.Remove(NextScene);

        LoadingCanvas.Instance.Open();
        SceneManager.LoadSceneAsync("Fight");
    }

    public void LoadGuideScene() {
        NextScene = "Guide";
        SceneManager.LoadSceneAsync("Fight");
    }

    public void LoadGuideWponScene() {
        NextScene = "WponGuide";
        SceneManager.LoadSceneAsync("Fight");
    }

    private Queue<System.Action> EventQueue = new Queue<System.Action>();

    public void ExitGame() {
        SceneManager.LoadSceneAsync("MainUI");
    }

    public void OnGetNetWebTimeStamp(System.Action<long> _ac, bool _isLogin = false) {
        if (_isLogin) {
            long maxTime = 0;
            maxTime = CommonFunction.GetLongTime(System.DateTime.Now);
            _ac?.Invoke(maxTime);
        } else {
            long maxTime = 0;
            maxTime = CommonFunction.GetLongTime(System.DateTime.Now);
            _ac?.Invoke(maxTime);
        }
    }    

    public void Update() {
        if (EventQueue.Count > 0) {
            var action = EventQueue.Dequeue();
            action.Invoke();
        }
    }

    public void Dispatch(System.Action action) {
        EventQueue.Enqueue(action);
    }

    public void TryUnlock(int rank, int level) {
        int current = PlayerRank.GetRankIndex(rank, level);

        foreach (var relic in BaseRefDataSingleton<RefRelicList, RelicData>.Instance.refList) {
            if (string.IsNullOrEmpty(relic.Unlock)) continue;
            int[] ary = ValueParseTool.ToInts(relic.Unlock, '_');
            if (current >= PlayerRank.GetRankIndex(ary[0], ary[1])) {
                BasePrefData<PlayerRelic>.Instance.Unlock(relic.Id);
            }
        }

#if !GAME_SERVER
        if (EnableIdleMode) {
            BasePrefData<IdleData>.Instance.MissionRecord(IdleTutorialMissionData.ActionConditionType.Rank, "", current + 1);
        }
#endif
    }

    public List<PlayerBag.Attr> GetPlayerAttrs(int trialRole = 0) {
        RoleData role = BaseRefDataSingleton<RefRoleList, RoleData>.Instance.Get(trialRole != 0 ? trialRole : BasePrefData<PlayerRole>.Instance.Current);

        List<PlayerBag.Attr> attrs = role.GetAttrs();
        PlayerRole.Info info = BasePrefData<PlayerRole>.Instance.Get(BasePrefData<PlayerRole>.Instance.Current);
        attrs = PlayerRole.CalcAttrs(attrs, BasePrefData<PlayerData>.Instance.Level, 1, 1.2f);

        foreach (PlayerEquip.Equip item in BasePrefData<PlayerEquip>.Instance.Data) {
            PlayerBag.Item bag = BasePrefData<PlayerBag>.Instance.Get(item.Uid);
            ItemData data = BaseRefDataSingleton<RefItemList, ItemData>.Instance.Get(bag.Id);
            attrs.AddRange(data.Attrs);
        }
        foreach (PlayerRelic.Info item in BasePrefData<PlayerRelic>.Instance.Data) {
            RelicData relic = BaseRefDataSingleton<RefRelicList, RelicData>.Instance.Get(item.Id);
            attrs.Add(new PlayerBag.Attr() { Id = relic.TypeInt, Val = item.GetValue(relic) });
        }

        // A trial role is at the quality its card shows (1).
        PlayerBag.Attr main = role.GetMainAttr(trialRole != 0 ? 1 : info.Quality);
        if (main != null) attrs.Add(main);

        attrs.AddRange(BaseWndSingleton<WndAdBuffConfirmation, WndAdConfirmationMono>.Instance.Data);

        return attrs.GroupSum(0);
    }
    public List<PlayerBag.Attr> GetEnemyAttrs(RoleData data) {
        EnemiesData info = BaseRefDataSingleton<RefEnemiesList, EnemiesData>.Instance.Get(BasePrefData<PlayerRank>.Instance.RankIndex + 1);

        int lv = info.Lv;
        int quaitily = info.EquipQuality;

        List<PlayerBag.Attr> attrs = data.GetAttrs();
        attrs = PlayerRole.CalcAttrs(attrs, lv, 1, 1.2f);

        if (quaitily > 0) {
            List<ItemData> itemList = BaseRefDataSingleton<RefItemList, ItemData>.Instance.GetSuit(quaitily);
            foreach (ItemData item in itemList) {
                attrs.AddRange(item.Attrs);
            }
        }

        PlayerBag.Attr main = data.GetMainAttr(quaitily);
        if (main != null) attrs.Add(main);

        List<PlayerBag.Attr> attr = attrs.GroupSum(0);

        if (info.ID <= 5) {
            float attrRatio = (4 + info.ID) * 0.1f;
            foreach (var item in attr) {
                if (item.Id == 1 || item.Id == 6 || item.Id == 10 || item.Id == 9) {
                    item.Val = Mathf.FloorToInt(item.Val * attrRatio);
                } else if (item.Id == 3) {
                    if (info.ID <= 2) {
                        item.Val = 20;
                    } else if (info.ID <= 4) {
                        item.Val = 30;
                    }
                } else if (item.Id == 15) {
                    item.Val = 0;
                }

            }
        }

        return attr;
    }

    public void CalcBaseRewardGold()
    {
        _baseRewardGold = 0;
        foreach (var relic in BasePrefData<PlayerRelic>.Instance.Data) {
            RelicData refData = BaseRefDataSingleton<RefRelicList, RelicData>.Instance.Get(relic.Id);
            _baseRewardGold += relic.GetUpgradeCost(refData);
        }
        BaseWndSingleton<WndAdShop, WndAdShopMono>.Instance?.RefresfGoldItem();
    }

    public InfiniteNumber GetRewardGold(float mult) {
        return BaseRewardGold * mult;
    }

    public void CalcBaseRewardExp()
    {
        _baseRewardExp = 1;
    }

    public InfiniteNumber GetRewardExp(float mult) {
        return BaseRewardExp * mult;
    }

    #region AFK 

    private IEnumerator WaitAdAuthorized() {
        yield return new WaitUntil(() => MelravanManager.HasAuthorized);
        
        if (WndToutorial.FristLogin) {
            if (GameCamera.instance != null && GameCamera.instance.target != null) LoadingCanvas.Instance?.Close();
        } else {
            if (BaseSingleton<MgrRefData>.Ins.HadLoad) LoadingCanvas.Instance?.SetWait(false);
        }
    }

    #endregion
}
