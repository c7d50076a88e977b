/*
 * Default game mode that starts when event 0 fires on its notifier, adds to GameTime while
 * started, and clears timers on game over. Init must run first, because it creates the notifier
 * that Clear and the start event depend on.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 基础游戏模式
/// </summary>
public class GameModeBasic : GameModeBase
{
    public int WaterDecreaseHp;
    public float GameTime;
    public Material mat;
    protected bool HasInit;
    public SceneConfigBase MapConfig { get; protected set; }

    public override void Clear()
    {
        // _notify exists only after Init, so Clear must come after it.
        _notify.CleanUp();
    }
    public override void GameOver()
    {
        // Sets the field directly and then notifies, which matches what SetModeState does.
        _modeState = ModeState.End;
        NotifyModeState();
        TimerSystem.Inst.RemoveAll();
    }
    protected virtual void AddNotify()
    {
    }
    protected virtual void PlayerDie(string playerId)
    {
    }
    public override void Init()
    {
        _notify = new EventNotifyBase<ushort>();
        // Event id 0 is bound to GameStart, so notifying 0 puts the mode into Start and resets
        // timeScale to 1.
        _notify.add<object[]>(0, new Callback<object[]>(GameStart));
        mat = Resources.Load<Material>("Material/Material_U_Standard");
        GameModeManager.JointCfg = Resources.Load("ScriptableObjectData/JointConfig") as JointConfig;
    }
    public override void OnUpdate()
    {
        if (_modeState == ModeState.Start)
        {
            // This uses scaled deltaTime, so GameTime slows or stops along with Time.timeScale.
            GameTime += Time.deltaTime;
        }
    }
    protected override void GameStart(object[] data)
    {
        Time.timeScale = 1f;
        _modeState = ModeState.Start;
    }
    public override void GameCountDownEverySec(int nowTime)
    {
    }
    protected override void LoadUI()
    {
    }
    /// <summary>
    /// 时间缩放插值
    /// </summary>
    protected IEnumerator LerpTimeScale(float startValue, float endValue, float totalTime)
    {
        float time = 0f;
        WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
        while (time < totalTime)
        {
            yield return waitForEndOfFrame;
            // Progress uses scaled deltaTime, so as timeScale drops the interpolation slows down
            // too.
            time += Time.deltaTime;
            Time.timeScale = Mathf.Lerp(startValue, endValue, time / totalTime);
        }
        // After the loop timeScale is set to 1 whatever endValue was; lerping from 1 to 0.2 still
        // finishes at 1.
        Time.timeScale = 1f;
    }
    public virtual void PlayerOnDeath(PlayerCtrl ctrl)
    {
    }
}
