// Stand-in for DG.Tweening.Tweener (DOTween not available here): one eased value from start to end.
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        protected Tweener(float duration, Object target) : base(duration, target)
        {
        }

        protected override void Render(float loopTime, int loopIndex)
        {
            float t = loopTime / duration;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
            {
                t = 1f - t;
            }
            Apply(Evaluate(t));
        }

        protected override void RenderEnd(int lastLoop)
        {
            Apply(loopType == LoopType.Yoyo && lastLoop % 2 == 1 ? 0f : 1f);
        }

        // Sets the value at eased share t of the way (0 = start, 1 = end).
        protected abstract void Apply(float t);

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                default:
                    return -t * (t - 2f);
            }
        }
    }
}
