/*
 * Lists task kinds and states and holds TaskInfo, the saved progress record for one task. Record
 * reports progress by broadcasting a "TaskRecord" message carrying type, condition and amount.
 * TaskInfo reads its config from RefTaskList by Id, either at construction or lazily in Contains.
 */
using UnityEngine;

public class MgrTask : Singleton<MgrTask>
{
    public enum TaskType
    {
        WatchAd = 1,
        OpenChest = 2,
        Stun = 3,
        PickUpWeapon = 4,
        Training = 5,
        UpgradeArtifacts = 6,
        PlayGame = 7,
        GameRank = 8,
        GetBuff =9,
        OpenGameChest=10

    }
    /// <summary>
    /// Values of TaskInfo.Status; 0 is a task still in progress.
    /// </summary>
    public enum TaskStatus
    {
        CanRecv = 1,
        Recved = 2,
    }
    /// <summary>
    /// Task table groups.
    /// </summary>
    public enum TaskGrpSign
    {
        Daily = 1,
    }
    /// <summary>
    /// A null condition is sent as an empty string, so listeners can compare it with Equals without
    /// a null check.
    /// </summary>
    public static void Record(TaskType type, string condition = null, long num = 1)
    {
        Messenger<TaskType, string, long>.Broadcast("TaskRecord", type, condition == null ? string.Empty : condition, num);
    }

    [System.Serializable]
    public class TaskInfo
    {
        public int Id;
        public TaskData Data { get; private set; }
        public long Num;
        public int Status;   //任务状态 0 正常未完成 1 已完成

        public TaskInfo(int _id)
        {
            this.Id = _id;
            this.LoadData();
        }

        public TaskInfo(TaskData _data)
        {
            this.Id = _data.Id;
            this.SetData(_data);
        }

        public void LoadData()
        {
            var tmpData = BaseRefDataSingleton<RefTaskList, TaskData>.Instance.Get(this.Id);
            if (null == tmpData)
            {
                Debug.LogErrorFormat("任务{0}不存在", this.Id);
                return;
            }
            this.SetData(tmpData);
        }

        private TaskInfo SetData(TaskData _data)
        {
            Data = _data;
            return this;
        }

        public bool Contains(TaskType _type, string _condition)
        {
            // Data is not saved, so a task loaded from the save gets its config here.
            if (this.IsNull()) this.LoadData();
            if (this.IsNull())
                return false;
            // Both the type and the exact condition string must match the config.
            return this.Data.Type == (int)_type 
                && this.Data.Condition.Equals(_condition) ;
        }

        public bool IsNull()
        {
            return (null == this.Data);
        }

        public void UpdateNum(long _num)
        {
            // A task that is claimable or claimed ignores further progress until Reset.
            if (this.Status > 0)
                return;
            this.Num += _num;
            // Example: target 5, Num 3, adding 4 gives 7, which is clamped to 5, and Status
            // becomes 1 (CanRecv). Data must already be loaded.
            if (this.Num >= this.Data.Num)
            {
                this.Num = Data.Num;
                this.Status = 1;
            }
        }

        public void Reset()
        {
            Num = 0;
            Status = 0;
        }
    }
}
