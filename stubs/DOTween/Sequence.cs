// Stand-in for DG.Tweening.Sequence (DOTween not available here): a timeline of intervals and callbacks.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        readonly List<float> times = new List<float>();
        readonly List<TweenCallback> callbacks = new List<TweenCallback>();
        int fired;
        int firedLoop;

        internal Sequence() : base(0f, null)
        {
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            times.Add(duration);
            callbacks.Add(callback);
            return this;
        }

        /// <summary>
        /// loopType is not read: Yoyo loops fire the callbacks forward again, while DOTween plays
        /// odd Yoyo loops of a sequence backwards.
        /// </summary>
        protected override void Render(float loopTime, int loopIndex)
        {
            if (loopIndex != firedLoop)
            {
                FireUpTo(float.MaxValue);
                fired = 0;
                firedLoop = loopIndex;
            }
            FireUpTo(loopTime);
        }

        protected override void RenderEnd(int lastLoop)
        {
            FireUpTo(float.MaxValue);
        }

        void FireUpTo(float time)
        {
            while (fired < callbacks.Count && times[fired] <= time && !killed)
            {
                fired++;
                Fire(callbacks[fired - 1]);
            }
        }
    }
}
