// Stand-in for UnityEngine.AudioSource (Unity is absent): it keeps its settings; nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float vol = 1f;
        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
    }
}
