// Stand-in for DOTween (Demigiant; package not available here): a small tween runner driven by the
// engine's frame loop (Engine.AfterUpdate). A tween waits its delay, reads its start value, then moves
// its value along its ease over its duration in game time (unscaled with SetUpdate(true)), looping as
// set, calling OnStart/OnUpdate/OnComplete; once complete it is killed. A killed tween stops (and
// completes first only with Kill(true)); a tween whose target was destroyed stops. Exceptions from the
// game's callbacks are reported and the runner goes on; one from a getter or setter kills that tween.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using Object = UnityEngine.Object;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Only five eases, a few shortcut overloads and the Append and AppendInterval sequence steps
    /// are offered, where DOTween has dozens of eases, overloads with extra options such as
    /// snapping, and calls such as Join and Insert. Tweens live in one static list, with none of
    /// DOTween's pooling or capacity settings. A sequence takes a tween off that list and drives it
    /// itself through Goto, passing its own time minus the offset at which the tween was appended.
    /// </summary>
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options { }

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InQuint, OutExpo, OutElastic }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }

    public abstract class Tween
    {
        internal float delay, duration, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool independent, playing = true, started, complete, killed;
        internal Object target;
        internal TweenCallback onStart, onUpdate, onComplete;

        internal Tween() => DOTween.tweens.Add(this);

        internal float Length => loops < 0 ? float.PositiveInfinity : delay + duration * loops;
        internal bool TargetGone => !ReferenceEquals(target, null) && !target;

        internal virtual void Startup() { }
        /// <summary>Puts the value at x, the position in the current loop from 0 to 1.</summary>
        internal abstract void Apply(float x);

        /// <summary>Moves the tween to the time pos since it was first played (its delay included).</summary>
        internal void Goto(float pos)
        {
            position = pos;
            if (killed || complete || TargetGone || pos < delay) return;
            if (!started)
            {
                started = true;
                Startup();
                Call(onStart);
                if (killed) return;
            }
            float t = pos - delay;
            bool end = t >= duration * loops && loops >= 0;
            int loop = end ? loops - 1 : duration > 0 ? (int)(t / duration) : 0;
            float x = end || duration <= 0 ? 1f : t / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) x = 1f - x;
            Apply(x);
            Call(onUpdate);
            if (end && !killed)
            {
                complete = true;
                Call(onComplete);
            }
        }

        static void Call(TweenCallback callback)
        {
            try { callback?.Invoke(); } catch (Exception e) { Engine.Report(e); }
        }
    }

    public abstract class Tweener : Tween { }

    sealed class ValueTween<T> : Tweener
    {
        readonly DOGetter<T> get;
        readonly DOSetter<T> set;
        readonly T end;
        readonly Func<T, T, float, T> lerp;
        T start;

        internal ValueTween(DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp, Object target)
        {
            this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp; this.target = target;
        }

        internal override void Startup() => start = get();
        internal override void Apply(float x) => set(lerp(start, end, DOTween.Evaluate(ease, x)));
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        internal Sequence() => ease = Ease.Linear;

        /// <summary>Adds the tween at the end; from now on the sequence drives it.</summary>
        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((duration, t));
            duration += t.Length;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Apply(float x)
        {
            float p = x * duration;
            foreach (var (at, tween) in items.ToArray())
                if (p >= at) tween.Goto(p - at);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.AfterUpdate += Update;
            Engine.Resetting += tweens.Clear;
        }

        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.TargetGone) t.killed = true;
                if (!t.killed && t.playing)
                {
                    try { t.Goto(t.position + (t.independent ? Time.unscaledDeltaTime : Time.deltaTime)); }
                    catch (Exception e) { Engine.Report(e); t.killed = true; }
                    if (t.complete) t.killed = true;
                }
                if (t.killed) tweens.Remove(t);
            }
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => new ValueTween<int>(getter, setter, endValue, duration, (a, b, e) => (int)Math.Round(a + (b - a) * (double)e), null);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
            => new ValueTween<Vector2>(getter, setter, endValue, duration, (a, b, e) => a + (b - a) * e, null);

        public static Sequence Sequence() => new Sequence();

        internal static float Lerp(float a, float b, float e) => a + (b - a) * e;

        internal static int Kill(Object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (ReferenceEquals(t.target, target) && !t.killed) { t.Kill(complete); n++; }
            return n;
        }

        /// <summary>The ease curves (Robert Penner's equations, as DOTween uses them) at x from 0 to 1.</summary>
        internal static float Evaluate(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InQuint: return x * x * x * x * x;
                case Ease.OutExpo: return x >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * x);
                case Ease.OutElastic:
                    if (x <= 0f || x >= 1f) return x <= 0f ? 0f : 1f;
                    const float period = 0.3f, amplitude = 1.70158f;
                    float s = period / (2f * Mathf.PI) * (float)Math.Asin(1f / amplitude);
                    return amplitude * Mathf.Pow(2f, -10f * x) * Mathf.Sin((x - s) * 2f * Mathf.PI / period) + 1f;
                default: return -x * (x - 2f); // OutQuad, DOTween's default ease
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>-1 loops forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween for good; with complete it first jumps to its end (OnComplete is called).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete && t.loops >= 0) t.Goto(t.Length);
            t.killed = true;
        }
        public static bool IsPlaying(this Tween t) => !t.killed && t.playing;
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
    }

    public static class ShortcutExtensions
    {
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float e) => a + (b - a) * e;

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => new ValueTween<Vector3>(() => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration, Lerp, target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => new ValueTween<Vector3>(() => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp, target);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
            => new ValueTween<float>(() => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration, DOTween.Lerp, target);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
            => new ValueTween<float>(() => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration, DOTween.Lerp, target);

        /// <summary>Turns the world rotation to the euler angles, each axis the short way round (RotateMode.Fast).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => new ValueTween<Vector3>(() => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration,
                (a, b, e) => a + new Vector3(Turn(b.x - a.x), Turn(b.y - a.y), Turn(b.z - a.z)) * e, target);

        static float Turn(float angle)
        {
            angle %= 360f;
            return angle > 180f ? angle - 360f : angle < -180f ? angle + 360f : angle;
        }

        /// <summary>Shakes the local position around where it started, vibrato times, fading out to rest there.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            // DOTween shakes in random directions (its randomness argument, 90 by default) and
            // lets fade-out be turned off; this stub has neither option and follows a fixed path
            // instead. The end value is ignored, and with vibrato 10 the offset circles ten times
            // in x and y over the duration while its size falls linearly from strength to zero, so
            // the position ends where it started.
            Tweener t = new ValueTween<Vector3>(() => target.localPosition, v => target.localPosition = v, Vector3.zero, duration, (a, b, e) =>
            {
                float turn = e * vibrato * 2f * Mathf.PI;
                return a + Vector3.Scale(strength, new Vector3(Mathf.Sin(turn), Mathf.Cos(turn), Mathf.Sin(turn * 0.5f))) * (1f - e);
            }, target);
            return t.SetEase(Ease.Linear);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10)
            => target.DOShakePosition(duration, Vector3.one * strength, vibrato);

        /// <summary>Kills the tweens made on this target (the shortcuts' target is the component they were called on).</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => new ValueTween<float>(() => target.alpha, a => target.alpha = a, endValue, duration, DOTween.Lerp, target);

        public static Tweener DOFade(this UnityEngine.UI.Graphic target, float endValue, float duration)
            => new ValueTween<float>(() => target.color.a, a => target.color.a = a, endValue, duration, DOTween.Lerp, target);
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOScale(this TMPro.TMP_Text target, float endValue, float duration)
            => new ValueTween<Vector3>(() => target.transform.localScale, v => target.transform.localScale = v, Vector3.one * endValue, duration, ShortcutExtensions.Lerp, target);
    }

    public static class DOTweenModuleAudio { }
}
