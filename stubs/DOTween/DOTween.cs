// Small replacement for DOTween (DG.Tweening), written for this game: sequences and the Transform
// tweens it calls. Tweens move their target over scaled time each frame, through a hidden
// behaviour's Update, with DOTween's default ease (OutQuad), and end exactly on their end value.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal bool killed;
        int loops = 1, loopsDone;

        /// <summary>-1 repeats without end; each loop restarts from the first loop's start values.</summary>
        public Tween SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        /// <summary>Advances the tween; true once it has finished.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return true;
            if (!Run(dt)) return false;
            loopsDone++;
            if (loops >= 0 && loopsDone >= loops) return true;
            Rewind();
            return false;
        }

        internal void Restart()
        {
            loopsDone = 0;
            Rewind();
        }

        protected abstract bool Run(float dt);
        protected abstract void Rewind();
    }

    public sealed class Tweener : Tween
    {
        readonly Transform target;
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float elapsed;

        internal Tweener(Transform target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            DOTween.Add(this);
        }

        protected override bool Run(float dt)
        {
            if (target == null) return true;
            if (apply == null) apply = begin();
            elapsed += dt;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            apply(t >= 1 ? 1 : t * (2 - t));
            return t >= 1;
        }

        protected override void Rewind() => elapsed = 0;
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> tweens = new List<Tween>();
        int current;

        internal Sequence() => DOTween.Add(this);

        /// <summary>The tween runs in its turn, after those appended before it.</summary>
        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            if (!killed) tweens.Add(t);
            return this;
        }

        protected override bool Run(float dt)
        {
            while (current < tweens.Count)
            {
                if (!tweens[current].Advance(dt)) return false;
                current++;
                dt = 0;
            }
            return true;
        }

        protected override void Rewind()
        {
            current = 0;
            foreach (var t in tweens) t.Restart();
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();
        static Runner runner;

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills every tween.</summary>
        public static void Clear(bool destroy = false)
        {
            // The destroy argument is ignored in this stub, so the call only kills and forgets the
            // active tweens. In DOTween, Clear(true) also destroys DOTween's GameObject and resets
            // its initialization and settings.
            foreach (var t in active) t.killed = true;
            active.Clear();
        }

        internal static void Add(Tween t)
        {
            if (runner == null) runner = new GameObject("[DOTween]").AddComponent<Runner>();
            active.Add(t);
        }

        internal static void Remove(Tween t) => active.Remove(t);

        sealed class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var t in active.ToArray())
                    if (active.Contains(t) && t.Advance(Time.deltaTime)) active.Remove(t);
            }

            void OnDestroy() => Clear();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () =>
            {
                var from = t.position;
                return e => t.position = e >= 1 ? endValue : Vector3.LerpUnclamped(from, endValue, e);
            });

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () =>
            {
                var from = t.localScale;
                return e => t.localScale = e >= 1 ? endValue : Vector3.LerpUnclamped(from, endValue, e);
            });

        /// <summary>Turns the short way to the end angles.</summary>
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, duration, () =>
            {
                var from = t.localRotation;
                var to = Quaternion.Euler(endValue);
                return e => t.localRotation = e >= 1 ? to : Quaternion.Lerp(from, to, e);
            });

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            new Tweener(t, duration, () =>
            {
                float from = t.localPosition.y;
                return e => t.SetLocalY(e >= 1 ? endValue : from + (endValue - from) * e);
            });

        static void SetLocalY(this Transform t, float y) => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z);
    }
}
