namespace Get
{
    public static class Functions
    {
        /// <summary>
        /// S-curve on 0..1: 0 -> 0, 0.5 -> 0.5, 1 -> 1; steepness 1 is linear, higher is steeper in the middle.
        /// </summary>
        public static float MySigmoidFlynnFunction(float x, float steepness)
        {
            float a = System.MathF.Pow(x, steepness);
            float b = System.MathF.Pow(1 - x, steepness);
            return a / (a + b);
        }
    }
}
