// Stand-in for DOTween, not its own code: tweens run on the engine stand-in's clock. After its delay
// a tween moves its target from its value at start to the end value over its duration, linearly
// (the ease is kept, not applied), and calls OnComplete at the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InCubic, OutCubic, OutQuint, InBack, OutBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float delay, delay_left, duration;
        internal int loops = 1, loop;
        internal LoopType loop_type;
        internal Ease ease;
        internal TweenCallback on_complete;
        internal Component target;

        /// <summary>Moves the tween on by dt; gives the time left over once it has ended, else -1.</summary>
        internal float Advance(float dt)
        {
            if (delay_left > dt) { delay_left -= dt; return -1; }
            dt -= delay_left;
            delay_left = 0;
            while (true)
            {
                float before = dt;
                dt = Pass(dt);
                if (dt < 0) return -1;
                loop++;
                if (loops != -1 && loop >= loops)
                {
                    on_complete?.Invoke();
                    return dt;
                }
                Restart();
                // A pass that takes no time would loop for ever within one frame.
                if (dt == before) return -1;
            }
        }

        /// <summary>Back to before its delay, keeping the values it started from.</summary>
        internal void Rewind()
        {
            loop = 0;
            delay_left = delay;
            Restart();
        }

        /// <summary>Plays one loop on by dt; gives the time left over once the loop has ended, else -1.</summary>
        protected abstract float Pass(float dt);

        /// <summary>The next loop starts from its beginning.</summary>
        protected abstract void Restart();
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Func<Vector3, float, Vector3> value_at;
        Vector3 from;
        bool started;
        float elapsed;

        internal Tweener(Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, float, Vector3> value_at)
        {
            this.getter = getter;
            this.setter = setter;
            this.value_at = value_at;
        }

        protected override float Pass(float dt)
        {
            if (!started) { started = true; from = getter(); }
            if (dt < duration - elapsed)
            {
                elapsed += dt;
                Apply(elapsed / duration);
                return -1;
            }
            dt -= duration - elapsed;
            Apply(1);
            return dt;
        }

        protected override void Restart() { elapsed = 0; }

        // A Yoyo loop runs every second pass backwards.
        void Apply(float t)
        {
            setter(value_at(from, loop_type == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t));
        }
    }

    /// <summary>Plays what it appends in order.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int current;

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add(t);
            return this;
        }

        public Sequence AppendInterval(float interval) { return Append(new Tweener(() => Vector3.zero, v => { }, (a, t) => a) { duration = interval }); }

        protected override float Pass(float dt)
        {
            while (current < items.Count)
            {
                dt = items[current].Advance(dt);
                if (dt < 0) return -1;
                current++;
            }
            return dt;
        }

        protected override void Restart()
        {
            current = 0;
            foreach (var item in items) item.Rewind();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() { return Add(new Sequence()); }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        /// <summary>Run by the engine stand-in each frame; a tween whose target is destroyed is dropped.</summary>
        internal static void Step(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (!tweens.Contains(t)) continue;
                if ((object)t.target != null && t.target == null) tweens.Remove(t);
                else if (t.Advance(dt) >= 0) tweens.Remove(t);
            }
        }

        internal static void Clear() { tweens.Clear(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delay_left = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loop_type) where T : Tween { t.loops = loops; t.loop_type = loop_type; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.on_complete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Component target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            return DOTween.Add(new Tweener(getter, setter, (from, t) => from + (end - from) * t) { target = target, duration = duration });
        }

        public static Tweener DOLocalMove(this Transform tr, Vector3 end, float duration)
        {
            return To(tr, () => tr.localPosition, v => tr.localPosition = v, end, duration);
        }

        public static Tweener DOLocalMoveX(this Transform tr, float end, float duration)
        {
            return To(tr, () => tr.localPosition, v => tr.localPosition = new Vector3(v.x, tr.localPosition.y, tr.localPosition.z), new Vector3(end, 0), duration);
        }

        public static Tweener DOLocalMoveY(this Transform tr, float end, float duration)
        {
            return To(tr, () => tr.localPosition, v => tr.localPosition = new Vector3(tr.localPosition.x, v.y, tr.localPosition.z), new Vector3(0, end), duration);
        }

        public static Tweener DOLocalRotate(this Transform tr, Vector3 end, float duration)
        {
            return To(tr, () => tr.localRotation.eulerAngles, v => tr.localRotation = Quaternion.Euler(v), end, duration);
        }

        public static Tweener DOScale(this Transform tr, Vector3 end, float duration)
        {
            return To(tr, () => tr.localScale, v => tr.localScale = v, end, duration);
        }

        /// <summary>Shakes around the scale at start and ends where it began.</summary>
        public static Tweener DOPunchScale(this Transform tr, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return DOTween.Add(new Tweener(() => tr.localScale, v => tr.localScale = v,
                (from, t) => from + punch * (Mathf.Sin(t * Mathf.PI * vibrato) * (1 - t))) { target = tr, duration = duration });
        }

        public static Tweener DOAnchorPos(this RectTransform rt, Vector2 end, float duration)
        {
            return To(rt, () => rt.anchoredPosition, v => rt.anchoredPosition = v, end, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform rt, float end, float duration)
        {
            return To(rt, () => rt.anchoredPosition, v => rt.anchoredPosition = new Vector2(v.x, rt.anchoredPosition.y), new Vector3(end, 0), duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform rt, float end, float duration)
        {
            return To(rt, () => rt.anchoredPosition, v => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, v.y), new Vector3(0, end), duration);
        }

        public static Tweener DOFade(this Graphic g, float end, float duration)
        {
            return To(g, () => new Vector3(g.color.a, 0), v => g.color = new Color(g.color.r, g.color.g, g.color.b, v.x), new Vector3(end, 0), duration);
        }
    }
}

namespace DG.Tweening.Plugins
{
    /// <summary>Kept so that the namespace exists for the game's using.</summary>
    public static class PluginsInfo { }
}
