// Small replacement for the DOTween tween library, written from this game's calls: tweens, sequences, settings.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    /// <summary>
    /// Only these six eases exist in this stub, while DOTween's own Ease enum has many more, so
    /// code naming any other ease will not compile against it.
    /// </summary>
    public enum Ease { Linear, InSine, OutQuad, OutBack, InOutQuart, InExpo }
    public enum LoopType { Restart, Yoyo }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent updater;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = 0;
            return Add(new Tweener(duration, () => start = getter(),
                p => setter(p == 1f ? endValue : start + (endValue - start) * p)));
        }

        public static Sequence Sequence() { return Add(new Sequence()); }

        // Vector2/Vector3 values driven by one eased progress.
        internal static Tweener ToVector(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            Vector3 start = Vector3.zero;
            return Add(new Tweener(duration, () => start = getter(),
                p => setter(p == 1f ? endValue : start + (endValue - start) * p)));
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (updater == null)
            {
                tweens.Clear(); // tweens of a destroyed updater are gone with it
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }
    }

    // The hidden component that advances every live tween once a frame.
    internal class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween t in DOTween.tweens.ToArray())
            {
                if (!t.Live || !t.playing) continue;
                // Safe mode, as in the library: a tween whose target is gone is logged and killed,
                // and the other tweens go on.
                try { t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { Debug.Log("[DOTween] tween killed: " + e.Message); t.killed = true; }
            }
            DOTween.tweens.RemoveAll(t => !t.Live);
        }
    }

    public abstract class Tween
    {
        internal const double Eps = 1e-4; // time slack against float sums
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, autoKill = true, playing = true, killed, completed, started, inSequence;
        internal TweenCallback onComplete;
        double elapsed;  // time played, delay included
        int loopIdx;

        internal bool Live => !killed && !completed && !inSequence;
        internal abstract double Duration { get; }        // one loop
        internal virtual void Begin() { }                   // reads start values
        internal abstract void Render(double pos, int loop); // state at pos within loop `loop`
        internal virtual void Rewind() { }
        int TotalLoops { get { return loops < 0 ? int.MaxValue : Math.Max(loops, 1); } }
        void StartOnce() { if (!started) { started = true; Begin(); } }

        internal void Advance(double dt)
        {
            elapsed += dt;
            double t = elapsed - delay;
            if (t + Eps < 0) return;
            StartOnce();
            double d = Duration;
            while (true)
            {
                double local = t - loopIdx * d;
                if (local + Eps < d) { Render(Math.Max(local, 0), loopIdx); return; }
                Render(d, loopIdx);
                if (killed) return;
                if (loopIdx + 1 >= TotalLoops) { Complete(); return; }
                loopIdx++;
                Rewind();
                if (d <= Eps) return; // an empty loop: one per frame
            }
        }

        // Driven by a sequence: `t` is the time since its place in the sequence (the appended
        // tweens have no delay or loops of their own).
        internal void DriveTo(double t)
        {
            if (t < 0 || completed) return;
            StartOnce();
            double d = Duration;
            if (t + Eps >= d) { Render(d, 0); Complete(); return; }
            Render(t, 0);
        }

        // A sequence restarting a loop puts its tweens back to their start.
        internal void ResetInSequence()
        {
            completed = false;
            if (started) Render(0, 0);
        }

        void Complete()
        {
            completed = true;
            onComplete?.Invoke();
            if (autoKill && !inSequence) killed = true;
        }

        /// <summary>
        /// The complete argument is ignored here: the tween only stops where it stands and its
        /// OnComplete never runs, whereas DOTween's Kill(true) first sends the tween to its end
        /// state and fires OnComplete.
        /// </summary>
        public void Kill(bool complete = false) { killed = true; }

        internal static float Evaluate(Ease e, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutBack: { const float s = 1.70158f; float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
                case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 4) / 2;
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
                default: return t * (2 - t); // OutQuad
            }
        }
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply; // gets the eased progress, exactly 1 at the end

        internal Tweener(float duration, Action begin, Action<float> apply)
        {
            this.duration = duration; this.begin = begin; this.apply = apply;
        }

        internal override double Duration => duration;
        internal override void Begin() => begin();

        internal override void Render(double pos, int loop)
        {
            float p = duration > 0 ? (float)Math.Min(pos / duration, 1) : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
            apply(Evaluate(ease, p));
        }
    }

    public class Sequence : Tween
    {
        readonly List<(double at, Tween t)> items = new List<(double, Tween)>();
        readonly List<(double at, TweenCallback cb)> callbacks = new List<(double, TweenCallback)>();
        readonly List<bool> fired = new List<bool>();

        internal Sequence() { ease = Ease.Linear; }

        internal override double Duration
        {
            get
            {
                double d = 0;
                foreach (var i in items) d = Math.Max(d, i.at + i.t.Duration);
                foreach (var c in callbacks) d = Math.Max(d, c.at);
                return d;
            }
        }

        public Sequence Append(Tween t)
        {
            items.Add((Duration, t));
            t.inSequence = true;
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            callbacks.Add((atPosition, callback));
            fired.Add(false);
            return this;
        }

        /// <summary>
        /// The loop number goes unused and no ease is applied here, so a Yoyo sequence replays
        /// forward on every loop and SetEase on a sequence changes nothing; DOTween plays the odd
        /// Yoyo loops of a sequence backward and eases its whole timeline.
        /// </summary>
        internal override void Render(double pos, int loop)
        {
            foreach (var i in items) i.t.DriveTo(pos - i.at);
            for (int i = 0; i < callbacks.Count; i++)
            {
                if (fired[i] || callbacks[i].at > pos + Eps) continue;
                fired[i] = true;
                callbacks[i].cb();
                if (killed) return;
            }
        }

        internal override void Rewind()
        {
            for (int i = 0; i < fired.Count; i++) fired[i] = false;
            for (int i = items.Count - 1; i >= 0; i--) items[i].t.ResetInSequence();
        }
    }

    // Chain settings; each returns the tween it was called on.
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops; t.loopType = loopType; return t;
        }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    }
}
