// Stand-in for the Unity.Mathematics package (math), written for this project: not the package's code.
#pragma warning disable CS8981 // the package names its class in lower case
namespace Unity.Mathematics
{
    public static class math
    {
        public static double abs(double x) => System.Math.Abs(x);
        public static double max(double x, double y) => x > y ? x : y;
        public static float pow(float x, float y) => (float)System.Math.Pow(x, y);
        public static double sqrt(double x) => System.Math.Sqrt(x);
    }
}
