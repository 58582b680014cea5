// Stand-in for DG.Tweening.Tween (DOTween not available here): time, loops, callbacks and Kill.
using System;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public abstract class Tween
    {
        // Frame times are summed in floats, so an end reached within this margin counts as reached.
        const float EndMargin = 1e-4f;

        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool autoKill = true;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal bool killed;

        // A tween with a target dies with it (Unity's == null for destroyed objects).
        readonly UnityEngine.Object target;
        readonly bool hasTarget;
        float elapsed;
        bool started;
        bool completed;

        protected Tween(float duration, UnityEngine.Object target)
        {
            this.duration = duration;
            this.target = target;
            hasTarget = !ReferenceEquals(target, null);
            TweenManager.Add(this);
        }

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete && !completed)
            {
                Finish();
            }
            killed = true;
        }

        // Called once per frame by TweenManager.
        internal void Update(float dt)
        {
            if (killed || completed)
            {
                return;
            }
            if (hasTarget && target == null)
            {
                killed = true;
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += dt;
            if (loops >= 0 && (duration <= 0f || elapsed >= duration * loops - EndMargin))
            {
                Finish();
                return;
            }
            int loop = (int)(elapsed / duration);
            Render(elapsed - loop * duration, loop);
            Fire(onUpdate);
        }

        // Goes to the end of the last loop, then OnUpdate and OnComplete.
        void Finish()
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            completed = true;
            RenderEnd(Math.Max(loops, 1) - 1);
            Fire(onUpdate);
            Fire(onComplete);
            if (autoKill)
            {
                killed = true;
            }
        }

        // Takes start values when the tween first runs.
        protected virtual void Startup()
        {
        }

        // Shows the state at loopTime inside loop number loopIndex.
        protected abstract void Render(float loopTime, int loopIndex);

        protected abstract void RenderEnd(int lastLoop);

        // Like DOTween's safe mode: an error in a callback is logged and the tweens go on.
        protected static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
