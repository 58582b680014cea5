// Stand-in for DOTween's shortcut extensions on Transform and UI graphics (DOTween not available here).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(() => target.position, v => target.position = v, endValue, duration,
                ValuePlugins.Lerp, target);
        }

        // Only y moves; x and z stay as they are at each step.
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(() => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, ValuePlugins.Lerp, target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<float>(() => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, ValuePlugins.Lerp, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<Vector3>(() => target.localScale, v => target.localScale = v,
                new Vector3(endValue, endValue, endValue), duration, ValuePlugins.Lerp, target);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // mode is ignored: every rotation goes the short way through LerpEuler, whereas
            // DOTween honours the given RotateMode.
            return new ValueTweener<Vector3>(() => target.eulerAngles, v => target.rotation = Quaternion.Euler(v),
                endValue, duration, ValuePlugins.LerpEuler, target);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(() => target.color, c => target.color = c, endValue, duration,
                ValuePlugins.Lerp, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new ValueTweener<float>(() => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, ValuePlugins.Lerp, target);
        }
    }
}
