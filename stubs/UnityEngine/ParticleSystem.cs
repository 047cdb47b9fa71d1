// Stand-in for UnityEngine.ParticleSystem (Unity is absent): play state and time only; no particle is made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing, paused;
        float startedAt, pausedTime;
        float duration = 5f;
        bool looping = true;

        /// <summary>Unity's main module: the settings of the whole system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public float duration { get { return system.duration; } set { system.duration = value; } }
            public bool loop { get { return system.looping; } set { system.looping = value; } }
        }
        public MainModule main { get { return new MainModule(this); } }

        /// <summary>Seconds since Play; a system that does not loop stops after its duration.</summary>
        public float time
        {
            get { return paused ? pausedTime : playing ? Mathf.Min(Time.time - startedAt, looping ? float.MaxValue : duration) : 0f; }
            set { pausedTime = value; startedAt = Time.time - value; }
        }
        public bool isPlaying { get { return playing && !paused && (looping || Time.time - startedAt < duration); } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !isPlaying && !paused; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            if (paused) { startedAt = Time.time - pausedTime; paused = false; }
            else if (!isPlaying) { startedAt = Time.time; playing = true; }
            if (withChildren) foreach (ParticleSystem c in Children()) c.Play(false);
        }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            playing = false; paused = false;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false);
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            if (isPlaying) { pausedTime = time; paused = true; }
            if (withChildren) foreach (ParticleSystem c in Children()) c.Pause(false);
        }
        public void Clear() { Clear(true); }
        /// <summary>
        /// This stub does nothing here, since no particle is ever made. Unity removes the system's
        /// live particles.
        /// </summary>
        public void Clear(bool withChildren) { }

        ParticleSystem[] Children()
        {
            return go == null ? new ParticleSystem[0] : System.Array.FindAll(go.GetComponentsInChildren<ParticleSystem>(true), p => p != this);
        }
    }
}
