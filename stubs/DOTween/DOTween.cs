// Stand-in for DOTween (DG.Tweening): tweens really move their value over the engine's frames,
// with easing, loops, sequences and callbacks. The control calls are extension methods that do
// nothing on a null tween, as the scripts call some before the tween exists.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, InOutQuad, InBack, OutBack, Flash }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360 }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        /// <summary>
        /// New tweens start with Linear easing in this stub, while DOTween's default ease is
        /// OutQuad, so a tween with no SetEase moves at an even pace here.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal AnimationCurve curve;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true;
        internal bool ignoreTimeScale;
        internal bool playing = true;
        internal bool active = true;
        internal bool nested;
        internal bool completed;
        internal float elapsed;
        public TweenCallback onComplete;

        protected Tween() { DOTween.Add(this); }

        float Eased(float t)
        {
            if (curve != null) return curve.Evaluate(t);
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (float)Math.Pow(-2 * t + 2, 2) / 2;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: { float u = t - 1; return 1 + u * u * ((s + 1) * u + s); }
                // Linear and Flash both land here, so Flash moves in a straight line in this stub,
                // while in DOTween it makes the value flash back and forth.
                default: return t;
            }
        }

        // Sets the tween to a position in one loop (0..duration), eased.
        internal abstract void Apply(float eased);
        internal virtual void Begin() { }

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        /// <summary>Moves the tween to a total elapsed time, across its loops.</summary>
        internal void Goto(float time)
        {
            if (time > 0 && elapsed <= 0) Begin();
            elapsed = time;
            int loop = duration <= 0 ? 0 : (int)(time / duration);
            float local = duration <= 0 ? 1 : (time - loop * duration) / duration;
            bool done = loops >= 0 && (duration <= 0 || loop >= loops);
            if (done) { loop = Math.Max(loops, 1) - 1; local = 1; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = 1 - local;
            Apply(Eased(Mathf.Clamp01(local)));
            if (done && !completed)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal float TotalDuration => loops < 0 ? float.PositiveInfinity : duration * Math.Max(loops, 1);

        internal void Update(float dt)
        {
            if (!active || !playing || completed) return;
            if (TargetGone) { active = false; return; }
            if (delay > 0) { delay -= dt; return; }
            Goto(elapsed + dt);
            if (completed && autoKill) active = false;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Vector4> _get;
        readonly Action<Vector4> _set;
        readonly Func<Vector4, Vector4> _end;
        Vector4 _from, _to;

        internal Tweener(object target, Func<Vector4> get, Action<Vector4> set, Func<Vector4, Vector4> end, float duration)
        {
            this.target = target;
            _get = get; _set = set; _end = end;
            this.duration = duration;
        }

        // The start value is read when the tween first moves, as DOTween does.
        bool _begun;
        internal override void Begin()
        {
            if (_begun) return;
            _begun = true;
            _from = _get();
            _to = _end(_from);
        }

        internal override void Apply(float t)
        {
            if (TargetGone) return;
            Begin();
            _set(Vector4.Lerp(_from, _to, t));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> _items = new List<(Tween, float)>();
        internal Sequence() { duration = 0; }

        internal void Add(Tween t)
        {
            t.nested = true;
            if (t.loops < 0) t.loops = 1;
            _items.Add((t, duration));
            duration += t.TotalDuration;
        }
        internal void Pad(float interval) => duration += interval;

        internal override void Apply(float t)
        {
            float time = t * duration;
            foreach (var (tween, at) in _items)
                if (time >= at && !(tween.TargetGone)) tween.Goto(Math.Min(time - at, tween.TotalDuration));
        }

        internal void Rewind()
        {
            foreach (var (tween, _) in _items) { tween.completed = false; tween.elapsed = 0; }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static int _hooked = -1;

        internal static void Add(Tween t)
        {
            if (_hooked != Engine.Generation)
            {
                _hooked = Engine.Generation;
                _tweens.Clear();
                Engine.AddFrameHook(Update);
            }
            _tweens.Add(t);
        }

        static void Update()
        {
            foreach (var t in _tweens.ToList())
            {
                if (t.nested) { _tweens.Remove(t); continue; }
                t.Update(t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
                if (!t.active) _tweens.Remove(t);
            }
        }

        public static Sequence Sequence() => new Sequence();

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in _tweens.Where(t => t.active && Equals(t.target, targetOrId)).ToList())
            {
                t.Kill(complete);
                n++;
            }
            return n;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector4 V(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
        static Vector3 P(Vector4 v) => new Vector3(v.x, v.y, v.z);
        static Vector4 C(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        static Color K(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
            => new Tweener(t, () => V(t.localScale), v => t.localScale = P(v), _ => V(end), duration);
        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);
        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
            => new Tweener(t, () => V(t.position), v => t.position = P(v), _ => V(end), duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
            => new Tweener(t, () => V(t.localPosition), v => t.localPosition = P(v), _ => V(end), duration);
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
            => new Tweener(t, () => V(t.localPosition), v => t.localPosition = P(v), f => new Vector4(f.x, end, f.z, 0), duration);

        public static Tweener DORotate(this Transform t, Vector3 endEuler, float duration, RotateMode mode = RotateMode.Fast)
        {
            // FastBeyond360 moves the euler angles themselves, so turns past 360 degrees are made.
            if (mode == RotateMode.FastBeyond360)
                return new Tweener(t, () => V(t.eulerAngles), v => t.rotation = Quaternion.Euler(P(v)), _ => V(endEuler), duration);
            Quaternion from = Quaternion.identity, to = Quaternion.Euler(endEuler);
            return new Tweener(t, () => { from = t.rotation; return Vector4.zero; }, v => t.rotation = Quaternion.Lerp(from, to, v.x),
                _ => new Vector4(1, 0, 0, 0), duration);
        }

        /// <summary>
        /// This stub ignores vibrato and randomness: each frame takes a fresh random angle on every
        /// axis within strength. In DOTween, vibrato sets how many shakes occur and randomness
        /// limits how far each turns from the last.
        /// </summary>
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Quaternion origin = Quaternion.identity;
            return new Tweener(t, () => { origin = t.localRotation; return Vector4.zero; }, v =>
            {
                float left = fadeOut ? 1 - v.x : 1;
                var shake = new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y,
                                        UnityEngine.Random.Range(-1f, 1f) * strength.z) * (v.x >= 1 ? 0 : left);
                t.localRotation = origin * Quaternion.Euler(shake);
            }, _ => new Vector4(1, 0, 0, 0), duration);
        }

        public static int DOKill(this Transform t, bool complete = false) => DOTween.Kill(t, complete);

        public static Tweener DOColor(this Graphic g, Color end, float duration)
            => new Tweener(g, () => C(g.color), v => g.color = K(v), _ => C(end), duration);
        public static Tweener DOFade(this CanvasGroup g, float end, float duration)
            => new Tweener(g, () => new Vector4(g.alpha, 0, 0, 0), v => g.alpha = v.x, _ => new Vector4(end, 0, 0, 0), duration);
        public static Tweener DOValue(this Slider s, float end, float duration)
            => new Tweener(s, () => new Vector4(s.value, 0, 0, 0), v => s.value = v.x, _ => new Vector4(end, 0, 0, 0), duration);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) { t.ease = ease; t.curve = null; } return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { if (t != null) t.curve = curve; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { if (t != null) t.ignoreTimeScale = isIndependentUpdate; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { if (t != null) t.autoKill = autoKill; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s?.Add(t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s?.Pad(interval); return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete && !t.completed) t.Goto(t.loops < 0 ? t.duration : t.TotalDuration);
            t.active = false;
        }

        /// <summary>
        /// In this stub, Restart resets elapsed time and completion but leaves delay where Update
        /// has counted it down, so a delayed tween does not wait again. DOTween's Restart replays
        /// the delay by default.
        /// </summary>
        public static void Restart(this Tween t)
        {
            if (t == null || !t.active) return;
            (t as Sequence)?.Rewind();
            t.completed = false;
            t.playing = true;
            t.Goto(0);
            t.elapsed = 0;
            t.completed = false;
        }

        public static T Play<T>(this T t) where T : Tween { if (t != null) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static bool IsActive(this Tween t) => t != null && t.active;
    }
}
