// Stand-in for Unity's UnityEngine.Random, written for this project: not Unity's code.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rand = new System.Random();

        // 0..1, both ends included.
        public static float value => (float)(rand.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

        // Float range: both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // Int range: max excluded; min == max gives min; min > max gives a value in (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive) return minInclusive + rand.Next(maxExclusive - minInclusive);
            if (minInclusive > maxExclusive) return minInclusive - rand.Next(minInclusive - maxExclusive);
            return minInclusive;
        }

        // Hue, saturation and value each 0..1, alpha 1 (Unity's defaults).
        public static Color ColorHSV() => Color.HSVToRGB(value, value, value);
    }
}
