// Stand-in for DOTween (DG.Tweening; the plug-in is absent): tweens run on the EngineLoop's frames.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType { Restart, Yoyo, Incremental }

    public enum OrientType { None, ToPath, LookAtTransform, LookAtPosition }

    public static class DOTween
    {
        static readonly List<DOTweenPath> paths = new List<DOTweenPath>();

        static DOTween()
        {
            EngineLoop.OnEngineUpdate += Step;
            EngineLoop.OnReset += paths.Clear;
        }

        internal static void Add(DOTweenPath path) { if (!paths.Contains(path)) paths.Add(path); }
        internal static void Remove(DOTweenPath path) { paths.Remove(path); }

        /// <summary>Advances every live tween by dt seconds; a tween whose object is gone is killed.</summary>
        static void Step(float dt)
        {
            foreach (DOTweenPath p in paths.ToArray())
            {
                if (p == null) paths.Remove(p);
                else p.Advance(dt);
            }
        }
    }
}
