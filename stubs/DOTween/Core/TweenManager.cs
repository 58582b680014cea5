// Stand-in for DOTween's tween runner (DOTween not available here): advances every live tween once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        static readonly List<Tween> s_Active = new List<Tween>();
        static bool s_Hooked;
        static int s_LastFrame;

        internal static void Add(Tween t)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                Engine.LateTick += Tick;
            }
            DropOldScene();
            s_Active.Add(t);
        }

        // Tweens made during this frame's callbacks first move next frame.
        static void Tick()
        {
            DropOldScene();
            float dt = Time.deltaTime;
            foreach (Tween t in s_Active.ToArray())
            {
                try
                {
                    t.Update(dt);
                }
                catch (Exception e)
                {
                    // Like DOTween's safe mode: a failing getter or setter kills only its tween.
                    t.killed = true;
                    Debug.LogException(e);
                }
            }
            s_Active.RemoveAll(t => t.killed);
        }

        // Engine.Reset starts the frame count again: the tweens of the old scene go with it.
        static void DropOldScene()
        {
            if (Time.frameCount < s_LastFrame)
            {
                s_Active.Clear();
            }
            s_LastFrame = Time.frameCount;
        }
    }
}
