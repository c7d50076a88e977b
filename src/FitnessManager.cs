/*
 * Scene-wide coordinator that sets up equipment from saved scene data and creates, queues and
 * recycles fitness players. Once reference data has loaded, GetScenceInfo refreshes each saved
 * entry by DecType and then listens for "RefreshIdleScene" to add more. Each order is pushed into
 * the WaitQueue for its type. A matching player is taken from the recycled pool _backupList if one
 * exists; otherwise one is loaded from GamePool. Either way it ends up in _waitPlayerList, where
 * WaitQueue picks it up through GetPlayer. Players leaving the gym return through RecyclePlayer,
 * deactivated and stored by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 健身房管理
/// </summary>
public class FitnessManager : MonoBehaviour
{
    public List<FitnessItemBase> FitnessList;
    public Transform BornTrans;
    public Transform[] SaunterPoints;

    public List<Transform> SandBagWaitList = new List<Transform>();
    public List<Transform> DrinkWaitList = new List<Transform>();
    public List<Transform> LokerRoomWaitList = new List<Transform>();
    public List<Transform> DumbbellWaitList = new List<Transform>();
    public List<Transform> TreadmillWaitList = new List<Transform>();

    public WaitQueue SandBagOrderList = new WaitQueue();
    public WaitQueue DrinkOrderList = new WaitQueue();
    public WaitQueue LokerRoomOrderList = new WaitQueue();
    public WaitQueue DumbbellOrderList = new WaitQueue();
    public WaitQueue TreadmillOrderList = new WaitQueue();

    /// <summary>
    /// Active players waiting for an order, keyed by model name; AddWaitPlayer fills it and
    /// GetPlayer drains it.
    /// </summary>
    Dictionary<string, Queue<FitnessPlayer>> _waitPlayerList = new Dictionary<string, Queue<FitnessPlayer>>();
    /// <summary>
    /// Deactivated players returned by RecyclePlayer, keyed by GameObject name, which AddPlayer
    /// sets to the model name; these are reused before any new model is loaded.
    /// </summary>
    Dictionary<string, Queue<FitnessPlayer>> _backupList = new Dictionary<string, Queue<FitnessPlayer>>();
    /// <summary>
    /// Assigned in Start rather than Awake, so it is null for any code that runs before this Start.
    /// </summary>
    public static FitnessManager Instance;
    void Start()
    {
        Instance = this;
        StartCoroutine(GetScenceInfo());
    }


    public FitnessItemBase GetFitnessByDecType(string DecType)
    {
        return FitnessList.Find(i => i.DecType == DecType);
    }
    /// <summary>
    /// 获取场景信息
    /// </summary>
    /// <returns></returns>
    IEnumerator GetScenceInfo()
    {
        // Equipment ids are resolved against the reference tables, so nothing is read until they
        // have loaded.
        yield return new WaitUntil(() => { return MgrRefData.Ins.HadLoad; });

        var fixedInfo = BasePrefData<IdleData>.Instance.GetScenceInfo();
        foreach (var item in fixedInfo)
        {
            AddEquipment(item);
        }
        // The listener is added only after the saved equipment has been applied; each later
        // message carries one id for AddEquipment.
        Messenger<int>.AddListener("RefreshIdleScene", AddEquipment);
    }
    public void AddEquipment(int id)
    {
        var data = BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData>.Instance.Get(id);
        Debug.LogError(data.DecType);
        SetFitnessData(data);
    }
    FitnessItemBase GetFitness(string decType)
    {
        for (int i = 0, max = FitnessList.Count; i < max; i++)
        {
            var item = FitnessList[i];
            if (item.DecType == decType)
            {
                return item;
            }
        }
        return null;
    }
    void AddOrders(int count)
    {
        // Random type codes; a code that matches no case reaches default and creates no order.
        int[] arr = new int[] { 1, 2, 3, 4, 5, 7 };
        for (int i = 0; i < count; i++)
        {
            FitnessType type = (FitnessType)arr[UnityEngine.Random.Range(0, arr.Length)];
            // The integer Random.Range excludes its max, so play time is 10 to 14 while gold is
            // always 10.
            FitnessOrder order = new FitnessOrder("Fit_Donkey", type, UnityEngine.Random.Range(10, 15), 10);
            switch (order.Type)
            {
                case FitnessType.SandBag:
                    AddOrder(order, SandBagOrderList);
                    break;
                case FitnessType.Treadmill:
                    AddOrder(order, TreadmillOrderList);
                    break;
                case FitnessType.VendingMachine:
                    AddOrder(order, LokerRoomOrderList);
                    break;
                case FitnessType.Drink:
                    AddOrder(order, DrinkOrderList);
                    break;
                case FitnessType.Barbell:
                    AddOrder(order, DumbbellOrderList);
                    break;
                case FitnessType.Saunter:
                    Saunter(order);
                    break;
                default:
                    break;
            }
        }

    }
    void AddOrder(int modelId, int id)
    {
        var data = BaseRefDataSingleton<RefIdleDecorateList, IdleDecorateData>.Instance.Get(id);
        // Equipment type comes from the scene's matching item, and play time and pay come from the
        // consume info for that DecType; Fixed equipment takes no order.
        var fitness = GetFitness(data.DecType);
        var consume = BasePrefData<IdleData>.Instance.GetConsumeInfo("", data.DecType);
        var order = new FitnessOrder("Fit_Donkey", fitness.Type, consume.PlayTime, consume.PayCoins);
        switch (order.Type)
        {
            case FitnessType.SandBag:
                AddOrder(order, SandBagOrderList);
                break;
            case FitnessType.Treadmill:
                AddOrder(order, TreadmillOrderList);
                break;
            case FitnessType.VendingMachine:
                AddOrder(order, LokerRoomOrderList);
                break;
            case FitnessType.Drink:
                AddOrder(order, DrinkOrderList);
                break;
            case FitnessType.Barbell:
                AddOrder(order, DumbbellOrderList);
                break;
            case FitnessType.Saunter:
                Saunter(order);
                break;
            case FitnessType.Fixed:
                break;
            default:
                break;
        }
    }
    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.O))
        {
            // Pressing O queues ten random orders.
            AddOrders(10);

        }
    }
    void Saunter(FitnessOrder order)
    {
        // The integer Range picks 2 or 3 points; saunter players go straight to walking and never
        // enter the wait list.
        Transform[] arrs = ValueParseTool.RandomValue(SaunterPoints, UnityEngine.Random.Range(2, 4));
        if (!HasModel(order.ModelName))
        {
            AddPlayer(order, (player) =>
            {
                player.Saunter(arrs, 3);
            });
        }
        else
        {
            FitnessPlayer player = _backupList[order.ModelName].Dequeue();
            player.gameObject.SetActive(true);
            player.Saunter(arrs, 3);

        }

    }
    void AddOrder(FitnessOrder order, WaitQueue waitQueue)
    {
        // The order is queued before its player exists; WaitQueue dequeues it only when
        // HasWaitPlayer reports a player of that model, so order and player are matched there.
        waitQueue._orderList.Enqueue(order);

        if (!HasModel(order.ModelName))
        {
            AddPlayer(order);

        }else
        {
            // HasModel has just confirmed that this queue is non-empty.
            FitnessPlayer player = _backupList[order.ModelName].Dequeue();AddWaitPlayer(order.ModelName, player);

        }

    }
    void AddWaitPlayer(string modelName,FitnessPlayer player)
    {
        player.gameObject.SetActive(true);//此时才激活
        if (_waitPlayerList.ContainsKey(modelName))
        {
            _waitPlayerList[modelName].Enqueue(player);
        }
        else
        {
            Queue<FitnessPlayer> playerList = new Queue<FitnessPlayer>();
            playerList.Enqueue(player);
            _waitPlayerList.Add(modelName, playerList);
        }
    }
    /// <summary>
    /// 创建健身者
    /// </summary>
    /// <param name="order"></param>
    public void AddPlayer( FitnessOrder order,Action<FitnessPlayer> loadFinish=null)
    {
        #region 模型
        // Loading is asynchronous, so the player is registered as waiting, or handed to
        // loadFinish, only when the callback runs.
        GamePool.Ins.GetGO(order.ModelName , (model) => {
            model.transform.position = BornTrans.position;
            model.transform.rotation = BornTrans.rotation;
            model.transform.localScale = Vector3.one* 1.4f;

            FitnessPlayer fitPlayer = model.GetComponent<FitnessPlayer>();
            fitPlayer.Init();
            fitPlayer.transform.position = BornTrans.position;
            // Naming the object after the model is what lets RecyclePlayer key _backupList by
            // player.name.
            fitPlayer.name = order.ModelName; 

            if (loadFinish == null) AddWaitPlayer(order.ModelName, fitPlayer);
            else
            {
                loadFinish(fitPlayer);

            }

        }, GamePool.PoolType.Model);
        #endregion
    }

    /// <summary>
    /// 取出
    /// </summary>
    /// <returns></returns>
    public FitnessPlayer GetPlayer(string modelName)
    {
        FitnessPlayer fitPlayer = null;
        // Returns null when no player of that model is waiting.
        if (HasWaitPlayer( modelName))
        {
            fitPlayer = _waitPlayerList[modelName].Dequeue();
        }
        return fitPlayer;
    }
    /// <summary>
    /// 判断是否有指定的模型
    /// </summary>
    /// <param name="modelName"></param>
    /// <returns></returns>
    public bool HasModel(string modelName)
    {
        return _backupList.ContainsKey(modelName) && _backupList[modelName].Count > 0;
    }
    /// <summary>
    /// 是否已经拿到了模型，等待中
    /// </summary>
    /// <param name="modelName"></param>
    /// <returns></returns>
    public bool HasWaitPlayer(string modelName)
    {
        return _waitPlayerList.ContainsKey(modelName)&&_waitPlayerList[modelName].Count > 0;
    }
    void SetFitnessData(IdleDecorateData data)
    {
        // Only the first item with a matching DecType is refreshed; a type with no item is
        // ignored.
        FitnessItemBase dumbbell = GetFitness(data.DecType);
        if (dumbbell != null) { dumbbell.RefreshData(data); }
    }


    /// <summary>
    /// 回收健身者
    /// </summary>
    /// <param name="player"></param>
    public void RecyclePlayer(FitnessPlayer player)
    {
        // Deactivated here and reactivated by AddWaitPlayer or Saunter when it is reused.
        player.gameObject.SetActive(false);
        if (_backupList.ContainsKey(player.name))
        {
            _backupList[player.name].Enqueue(player);
        }
        else
        {
            Queue<FitnessPlayer> playerList = new Queue<FitnessPlayer>();
            playerList.Enqueue(player);
            _backupList.Add(player.name, playerList);
        }
    }
}
