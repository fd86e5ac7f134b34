/*
 * Stand-in for DOTween (DG.Tweening): moves a transform over simulated time, with an ease and a
 * callback once done; DOTweenAnimation only records that it was played.
 */
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens live in Engine.tweens; Engine.Frame advances each one by one frame time until it
    /// reaches its end value, removes itself and runs its callback.
    /// </summary>
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset = 0,
        Linear = 1,
        OutQuad = 6,
    }

    public class Tween
    {
        internal Transform target;
        internal Vector3 from;
        internal Vector3 to;
        internal bool local;
        internal bool onlyY;
        internal float duration;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal void Advance(float dt)
        {
            elapsed = Math.Min(duration, elapsed + dt);
            float t = duration <= 0 ? 1 : elapsed / duration;
            // Every ease but Linear, Unset included, follows the OutQuad curve here, whereas
            // DOTween gives each ease type its own curve.
            if (ease != Ease.Linear)
            {
                t = t * (2 - t);
            }
            Vector3 now = Vector3.Lerp(from, to, t);
            Vector3 current = local ? target.localPosition : target.position;
            Vector3 value = onlyY ? new Vector3(current.x, now.y, current.z) : now;
            if (local)
            {
                target.localPosition = value;
            }
            else
            {
                target.position = value;
            }
            if (elapsed >= duration)
            {
                Engine.tweens.Remove(this);
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class ShortcutExtensions
    {
        private static Tweener Start(Transform target, Vector3 to, float duration, bool local, bool onlyY)
        {
            Tweener tween = new Tweener { target = target, from = local ? target.localPosition : target.position, to = to, duration = duration, local = local, onlyY = onlyY };
            Engine.tweens.Add(tween);
            return tween;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Start(target, endValue, duration, false, false);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return Start(target, new Vector3(0, endValue, 0), duration, false, true);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return Start(target, new Vector3(0, endValue, 0), duration, true, true);
        }

        /// <summary>Stops the target's tweens where they are, without their callbacks.</summary>
        public static int DOKill(this Component target)
        {
            return Engine.tweens.RemoveAll(t => t.target == target.transform);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public bool played;

        public void DOPlay()
        {
            played = true;
        }
    }
}
