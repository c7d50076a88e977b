using System.Collections.Generic;
using UnityEngine;

namespace TimerSystem
{
    /// <summary>
    /// One-shot timer: once lifeTime milliseconds have passed it is removed and its callback runs
    /// once. Add it again (after Reset) to run it again.
    /// </summary>
    public abstract class TimerBase
    {
        public Callback callback;
        public int lifeTime;
        private float elapsed;

        /// <summary>
        /// Seconds this frame adds to the timer.
        /// </summary>
        protected abstract float DeltaTime { get; }

        public void Reset()
        {
            elapsed = 0;
        }

        /// <summary>
        /// Returns true once lifeTime has passed.
        /// </summary>
        internal bool Tick()
        {
            elapsed += DeltaTime * 1000f;
            return elapsed >= lifeTime;
        }
    }

    /// <summary>
    /// Counts real time, so it keeps running while Time.timeScale is 0 (result and revive panels).
    /// </summary>
    public class Timer : TimerBase
    {
        protected override float DeltaTime { get { return Time.unscaledDeltaTime; } }
    }

    /// <summary>
    /// Counts game time, scaled by Time.timeScale, for effects inside a fight.
    /// </summary>
    public class Timer_Scale : TimerBase
    {
        protected override float DeltaTime { get { return Time.deltaTime; } }
    }

    /// <summary>
    /// The running timers. They are pumped once a frame by TimerDriver through
    /// Timer.UpdateAllTimer.
    /// </summary>
    public static class Inst
    {
        private static List<TimerBase> timers = new List<TimerBase>();

        /// <summary>
        /// A real-time timer unless scaled is set.
        /// </summary>
        public static TimerBase AddTimer(int ms, Callback cb, bool scaled = false)
        {
            return AddModeTimer(ms, cb, scaled);
        }

        /// <summary>
        /// A timer for the fight mode; scaled picks game time (Timer_Scale) over real time.
        /// </summary>
        public static TimerBase AddModeTimer(int ms, Callback cb, bool scaled)
        {
            TimerBase timer = scaled ? (TimerBase)new Timer_Scale() : new Timer();
            timer.lifeTime = ms;
            timer.callback = cb;
            return AddModeTimer(timer);
        }

        /// <summary>
        /// Adding a timer that is already running leaves it running once.
        /// </summary>
        public static TimerBase AddModeTimer(TimerBase timer)
        {
            if (!timers.Contains(timer))
            {
                timers.Add(timer);
            }
            return timer;
        }

        public static void Remove(TimerBase timer)
        {
            timers.Remove(timer);
        }

        public static void RemoveAll()
        {
            timers.Clear();
        }

        public static void UpdateAllTimer()
        {
            // A copy is walked, so callbacks may add or remove timers; those added now start
            // counting next frame.
            foreach (TimerBase timer in timers.ToArray())
            {
                if (timers.Contains(timer) && timer.Tick())
                {
                    timers.Remove(timer);
                    timer.callback?.Invoke();
                }
            }
        }
    }
}

/// <summary>
/// Global entry that TimerDriver calls each frame.
/// </summary>
public static class Timer
{
    public static void UpdateAllTimer()
    {
        TimerSystem.Inst.UpdateAllTimer();
    }
}
