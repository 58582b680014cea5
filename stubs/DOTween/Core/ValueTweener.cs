// Stand-in for DOTween's typed tweener (DOTween not available here): getter, setter and a plugin's interpolation.
using System;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> lerp;
        T startValue;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, UnityEngine.Object target) : base(duration, target)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
        }

        protected override void Startup()
        {
            startValue = getter();
        }

        protected override void Apply(float t)
        {
            setter(lerp(startValue, endValue, t));
        }
    }
}
