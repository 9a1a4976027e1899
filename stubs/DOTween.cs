// Replacement for DOTween (DG.Tweening): the few shortcuts the game calls. A tween moves its value
// from where it is to the end value over the duration, frame by frame, on a runner object as
// DOTween's own does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutSine,
    }

    public class Tweener
    {
        internal Transform target;
        internal Action<Vector3> setter;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal Ease ease;

        /// <summary>Advances by deltaTime and sets the eased value; true once the end is reached.</summary>
        internal bool Step(float deltaTime)
        {
            elapsed += deltaTime;
            var t = duration > 0 ? Math.Min(1, elapsed / duration) : 1;
            var eased = ease == Ease.OutSine ? (float)Math.Sin(t * Math.PI / 2) : t;
            setter(new Vector3(from.x + (to.x - from.x) * eased, from.y + (to.y - from.y) * eased, from.z + (to.z - from.z) * eased));
            return t >= 1;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();
        private static GameObject sRunner;

        /// <summary>Tweens still running on objects that are not destroyed.</summary>
        public static int TotalPlayingTweens() => tweens.Count(t => !t.target.gameObject.destroyed);

        internal static Tweener Play(Transform target, Vector3 from, Vector3 to, float duration, Action<Vector3> setter)
        {
            if (sRunner == null || sRunner.destroyed)
            {
                tweens.Clear();
                sRunner = new GameObject("[DOTween]");
                sRunner.AddComponent<Runner>();
            }
            var tweener = new Tweener { target = target, from = from, to = to, duration = duration, setter = setter };
            tweens.Add(tweener);
            return tweener;
        }

        private class Runner : MonoBehaviour
        {
            void Update()
            {
                tweens.RemoveAll(t => t.target.gameObject.destroyed || t.Step(Time.deltaTime));
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Stops the transform's tweens where they are.</summary>
        public static int DOKill(this Transform target) => DOTween.tweens.RemoveAll(t => t.target == target);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOTween.Play(target, target.localScale, new Vector3(endValue, endValue, endValue), duration, v => target.localScale = v);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Play(target, target.localPosition, endValue, duration, v => target.localPosition = v);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            DOTween.Play(target, target.localPosition, new Vector3(endValue, target.localPosition.y, target.localPosition.z), duration, v => target.localPosition = v);

        public static Tweener SetEase(this Tweener tweener, Ease ease)
        {
            tweener.ease = ease;
            return tweener;
        }
    }
}
