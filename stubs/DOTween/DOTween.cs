// Stand-in for DG.Tweening.DOTween (DOTween not available here): generic value tweens and sequences.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>
        /// Only float, double and long here; DOTween's To also takes int, Vector3, Color and more.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, endValue, duration, ValuePlugins.Lerp, null);
        }

        public static Tweener To(DOGetter<double> getter, DOSetter<double> setter, double endValue, float duration)
        {
            return new ValueTweener<double>(getter, setter, endValue, duration, ValuePlugins.Lerp, null);
        }

        public static Tweener To(DOGetter<long> getter, DOSetter<long> setter, long endValue, float duration)
        {
            return new ValueTweener<long>(getter, setter, endValue, duration, ValuePlugins.Lerp, null);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }
}
