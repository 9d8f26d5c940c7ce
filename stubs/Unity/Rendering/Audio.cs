// Stand-in for Unity's AudioClip and AudioSource, written for this project: not Unity's code.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds; set by whoever makes the clip (there is no sound data to read it from).
        public float length { get; set; }
    }

    // Keeps its settings; plays nothing.
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;

        public void Play() { }
        public void Stop() { }
    }
}
