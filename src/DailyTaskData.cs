/*
 * Tracks the daily task board: four tasks from the daily group, progress fed by "TaskRecord"
 * messages, a count of claimed tasks and a flag for the extra reward. IsTimeOut rebuilds the board
 * once a day, and CanRecv calls it first, so reading CanRecv can reset the day. Progress flows
 * from Messenger to Record, then to TryRecord and TaskInfo.UpdateNum. Claims go through
 * GetTaskReward and GetReward, and each saves and broadcasts "RefreshDailyTask".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyTaskData : BasePrefData<DailyTaskData>
{
    public const int UnlockLevel = 3;
    public const int MaxCount = 4;
    public long Timespan; //每天第一次登陆游戏更新
    public int Count; //完成数量
    public bool Recved; //是否领取最后的额外奖励
    public List<MgrTask.TaskInfo> Data = new List<MgrTask.TaskInfo>(); //任务列表

    public bool IsUnLock
    {
        get
        {
            return true;
        }
    }

    private static bool _listening;

    public DailyTaskData()
    {
        // Registered once, for whichever instance is loaded, however many instances are created.
        if (_listening)
            return;
        _listening = true;
        // The handler goes through the static instance, so it updates whichever instance is loaded
        // when the message arrives and does nothing while none is.
        Messenger<MgrTask.TaskType, string, long>.AddListener("TaskRecord", (type, condition, num) => BasePrefData<DailyTaskData>.instance?.Record(type, condition, num)); //监听任务事件
    }

    public bool CanRecv
    {
        get
        {
            // A day change rebuilds the board, and a fresh board has nothing to claim, so this
            // returns false.
            if (IsTimeOut(CommonFunction.GetLongTime(DateTime.Now)))
                return false;
            // The extra reward becomes claimable once all MaxCount tasks have been claimed and it
            // has not been taken.
            if (Count == MaxCount && !Recved)
                return true;
            foreach (var item in this.Data)
            {
                if (item.Status == (int)MgrTask.TaskStatus.CanRecv)
                    return true;
            }
            return false;
        }
    }

    public bool IsTimeOut(long now)
    {
        // A new day clears the claimed count and the reward flag before new tasks are drawn.
        if (CommonFunction.GetDays(now, Timespan) >= 1)
        {
            Count = 0;
            Recved = false;
            Timespan = now;
            ResetData();
            return true;
        }
        return false;
    }

    void ResetData()
    {
        Data.Clear();
        //前面3个
        var list = BaseRefDataSingleton<RefTaskList, TaskData>.Instance.GetTasksByGroup((int)MgrTask.TaskGrpSign.Daily);
        for (int i = 0; i < 3; i++)
        {
            // The draw starts at index 1, so list[0] is never taken here and stays for the fourth
            // task. Each drawn entry is removed, so the three tasks are distinct.
            var deindex = RandomTool.Range(1, list.Count);
            var info = new MgrTask.TaskInfo(list[deindex]);
            list.RemoveAt(deindex);
            Data.Add(info);
        }
        //最后一个
        var last = new MgrTask.TaskInfo(list[0]);
        // The reserved task goes in at a random position drawn from 0 up to MaxCount, so it does
        // not always sit last.
        Data.Insert(RandomTool.Range(0, MaxCount), last);
        Save();
    }

    public void SetGuideData()
    {
        var finded = Data.Find(i => i.Id == 4004);
        //不存在替换最后一个
        if (finded == null)
        {
            // When task 4004 is absent, the last list entry is replaced with it.
            Data.RemoveAt(Data.Count - 1);
            finded = new MgrTask.TaskInfo(4004);
            Data.Add(finded);
        }
        finded.UpdateNum(finded.Data.Num);
        Save();
    }

    void Record(MgrTask.TaskType type, string condition, long num)
    {
        if (!IsUnLock)
            return;
        // Reset for each message. TryRecord sets it through ref when any task becomes claimable,
        // and the refresh broadcast is sent only in that case.
        isComplete = false;
        foreach (var task in this.Data)
        {
            this.TryRecord(task, type, condition, num, ref isComplete);
        }
        if (isComplete)
            Messenger.Broadcast("RefreshDailyTask");
    }

    bool isComplete;
    void TryRecord(MgrTask.TaskInfo task, MgrTask.TaskType type, string condition, long num, ref bool isComplate)
    {
        // Tasks with a positive Status take no more progress, so only tasks still in progress
        // advance.
        if (task == null || task.Status > 0)
            return;
        if (task.Contains(type, condition))
        {
            task.UpdateNum(num);
            Save();
            if (task.Status == (int)MgrTask.TaskStatus.CanRecv)
                isComplate = true;
        }
    }

    public bool GetReward()
    {
        // A second claim returns false, so the reward is given once per day. Callers see the
        // full-board condition through CanRecv.
        if (Recved)
            return false;
        Recved = true;
        Save();
        Messenger.Broadcast("RefreshDailyTask");
        return true;
    }

    public bool GetTaskReward(int id)
    {
        var tifo = this.Data.Find(i => i.Id == id);
        // Expects id to be one of today's tasks. Only a claimable task moves to Recved and adds to
        // Count.
        if (tifo.Status != (int)MgrTask.TaskStatus.CanRecv)
            return false;
        tifo.Status = (int)MgrTask.TaskStatus.Recved;
        Count++;
        Save();
        Messenger.Broadcast("RefreshDailyTask");
        return true;
    }
}
