using System.Collections.Generic;
using UnityEngine;

namespace Get
{
    public static class Random
    {
        /// <summary>
        /// Each component uniform in -1..1.
        /// </summary>
        public static Vector3 RandomPosInsideCube()
        {
            return new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f));
        }

        /// <summary>
        /// Fractal value noise in 0..1 (mean 0.5), the same for the same pos. scale is the size of the
        /// coarsest features; each further octave has lacunarity times the frequency and persistence times the weight.
        /// </summary>
        public static float SimpleNoise(Vector2 pos, float scale, int octaves, float persistence, float lacunarity)
        {
            float frequency = 1f / scale;
            float amplitude = 1f;
            float sum = 0f;
            float totalAmplitude = 0f;
            for (int i = 0; i < octaves; i++)
            {
                sum += ValueNoise(pos.x * frequency, pos.y * frequency, i) * amplitude;
                totalAmplitude += amplitude;
                amplitude *= persistence;
                frequency *= lacunarity;
            }
            return totalAmplitude > 0 ? sum / totalAmplitude : 0.5f;
        }

        static float ValueNoise(float x, float y, int seed)
        {
            int x0 = Mathf.FloorToInt(x);
            int y0 = Mathf.FloorToInt(y);
            float tx = Mathf.SmoothStep(0, 1, x - x0);
            float ty = Mathf.SmoothStep(0, 1, y - y0);

            float bottom = Mathf.Lerp(Hash01(x0, y0, seed), Hash01(x0 + 1, y0, seed), tx);
            float top = Mathf.Lerp(Hash01(x0, y0 + 1, seed), Hash01(x0 + 1, y0 + 1, seed), tx);
            return Mathf.Lerp(bottom, top, ty);
        }

        static float Hash01(int x, int y, int seed)
        {
            unchecked
            {
                uint h = (uint)x * 374761393u + (uint)y * 668265263u + (uint)seed * 2246822519u;
                h = (h ^ (h >> 13)) * 1274126177u;
                h ^= h >> 16;
                return (h & 0xFFFFFF) / (float)0xFFFFFF;
            }
        }

        /// <summary>
        /// A new random order of items (Fisher-Yates), items itself is left as it is.
        /// </summary>
        public static IEnumerable<T> Shuffled<T>(IEnumerable<T> items)
        {
            var list = new List<T>(items);
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = list[i];
                list[i] = list[j];
                list[j] = temp;
            }
            return list;
        }
    }
}
