/*
 * Abstract base for game modes that holds the mode state, a game timer, an event notifier and two
 * wrapping counters. Subclasses supply the lifecycle, and SetModeState stores a state and then
 * calls the NotifyModeState hook, which is empty here.
 */
using UnityEngine;

/// <summary>
/// 游戏模式基类
/// </summary>
public abstract class GameModeBase
{
    public enum ModeState
    {
        Wait = 0,
        Start = 1,
        End = 2,
    }

    protected ModeState _modeState;
    protected TimerSystem.Timer _gameTime;
    protected EventNotifyBase<ushort> _notify;
    protected int _playerIndex;
    private int _renderQ = 2500;

    public abstract void Init();
    protected abstract void GameStart(object[] data);
    public abstract void OnUpdate();
    public abstract void GameOver();
    public abstract void Clear();
    public abstract void GameCountDownEverySec(int nowTime);
    protected abstract void LoadUI();

    public ModeState ModeState1
    {
        get { return _modeState; }
    }
    public EventNotifyBase<ushort> Notify
    {
        get { return _notify; }
    }

    public virtual void ExitGame()
    {
        Time.timeScale = 1f;
    }
    public int GetRenderQ()
    {
        // The first call returns 2501, and values climb to 2900; the next call returns 2500 and
        // the cycle restarts.
        _renderQ++;
        if (_renderQ > 2900)
        {
            _renderQ = 2500;
        }
        return _renderQ;
    }
    public virtual void MissionEnd()
    {
    }
    public int GetPlayerIndex()
    {
        _playerIndex++;
        // When the counter reaches int.MaxValue it restarts at 100 instead of overflowing.
        if (_playerIndex >= int.MaxValue)
        {
            _playerIndex = 100;
        }
        return _playerIndex;
    }
    public void SetModeState(ModeState state)
    {
        _modeState = state;
        NotifyModeState();
    }
    protected virtual void NotifyModeState()
    {
    }
}
