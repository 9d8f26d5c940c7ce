// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe, written for this project: not Unity's code.
namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Keys are joined by straight lines (Unity's tangents are not kept); outside the keys the
    // end values hold, and a curve without keys gives 0.
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time < keys[i].time)
                {
                    Keyframe k0 = keys[i - 1], k1 = keys[i];
                    return Mathf.LerpUnclamped(k0.value, k1.value, (time - k0.time) / (k1.time - k0.time));
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
