// Stand-in for DOTween Pro's DOTweenPath (the plug-in is absent): the object walks its waypoints at constant speed.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A path from the object's own position through wps, walked in duration seconds, at constant speed.</summary>
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1f;
        public float delay;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public bool autoPlay = true;
        public bool isLocal;
        public OrientType orientType = OrientType.None;
        public Transform lookAtTransform;
        public Vector3 lookAtPosition;

        Vector3[] points;
        float[] lengths;
        float totalLength, elapsed;
        bool created, playing, complete;

        void Start() { Create(); }

        void OnDestroy() { DOTween.Remove(this); }

        /// <summary>Plays the path from where it stands; a completed path stays complete.</summary>
        public void DOPlay()
        {
            Create();
            if (!complete) playing = true;
        }

        public void DOPause()
        {
            Create();
            playing = false;
        }

        /// <summary>Made on Start or on the first DOPlay/DOPause: the path begins at the object's position then.</summary>
        void Create()
        {
            if (created) return;
            created = true;
            points = new Vector3[wps.Count + 1];
            points[0] = isLocal ? transform.localPosition : transform.position;
            for (int i = 0; i < wps.Count; i++) points[i + 1] = wps[i];
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            totalLength = lengths[points.Length - 1];
            playing = autoPlay;
            DOTween.Add(this);
        }

        internal void Advance(float dt)
        {
            if (!playing || complete) return;
            elapsed += dt;
            float t = elapsed - delay;
            if (t < 0f) return;
            float d = Mathf.Max(duration, 1e-5f);
            int loop = (int)(t / d);
            if (loops >= 0 && loop >= Mathf.Max(loops, 1))
            {
                loop = Mathf.Max(loops, 1) - 1;
                complete = true;
                playing = false;
            }
            // The stub applies no easing, because each loop's fraction is used as it is; DOTween
            // Pro's path eases by its easeType.
            float f = complete ? 1f : (t - loop * d) / d;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1f - f;
            Vector3 pos = PointAt(f);
            if (loopType == LoopType.Incremental) pos += (points[points.Length - 1] - points[0]) * loop;
            Move(pos);
        }

        /// <summary>The point at fraction f of the path's length.</summary>
        Vector3 PointAt(float f)
        {
            if (points.Length == 1 || totalLength <= 0f) return points[points.Length - 1];
            float s = Mathf.Clamp01(f) * totalLength;
            int i = 1;
            while (i < points.Length - 1 && lengths[i] < s) i++;
            float seg = lengths[i] - lengths[i - 1];
            return seg <= 0f ? points[i] : Vector3.Lerp(points[i - 1], points[i], (s - lengths[i - 1]) / seg);
        }

        void Move(Vector3 pos)
        {
            Vector3 before = transform.position;
            if (isLocal) transform.localPosition = pos; else transform.position = pos;
            Vector3 target;
            switch (orientType)
            {
                case OrientType.ToPath: target = transform.position + (transform.position - before); break;
                case OrientType.LookAtTransform: if (lookAtTransform == null) return; target = lookAtTransform.position; break;
                case OrientType.LookAtPosition: target = lookAtPosition; break;
                default: return;
            }
            Vector3 dir = target - transform.position;
            if (dir.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
