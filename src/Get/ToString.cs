using System.Globalization;

namespace Get
{
    /// <summary>
    /// Number texts for the UI; '.' is the decimal point in every language.
    /// </summary>
    public static class ToString
    {
        static readonly string[] suffixes = { "", "K", "M", "B", "T" };

        static readonly NumberFormatInfo dots = new NumberFormatInfo { NumberGroupSeparator = ".", NumberGroupSizes = new[] { 3 } };

        /// <summary>
        /// Below 1000 at most 2 decimals ("12.35", "100"); from 1000 on 3 significant digits with K, M, B, T
        /// ("1.23K", "45.7M", "999T"); from 1e15 on "1.23e15".
        /// </summary>
        public static string FormatedNumber(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value)) return value.ToString(CultureInfo.InvariantCulture);
            if (value < 0) return "-" + FormatedNumber(-value);

            if (System.Math.Round(value, 2) < 1000) return value.ToString("0.##", CultureInfo.InvariantCulture);

            int exponent = (int)System.Math.Floor(System.Math.Log10(value));
            double mantissa = System.Math.Round(value / System.Math.Pow(10, exponent), 2);
            // Rounding can carry into the next power of ten: 9.996 -> 10.
            if (mantissa >= 10)
            {
                mantissa /= 10;
                exponent++;
            }

            int group = exponent / 3;
            if (group >= suffixes.Length) return mantissa.ToString("0.##", CultureInfo.InvariantCulture) + "e" + exponent;

            double shown = mantissa * System.Math.Pow(10, exponent - group * 3);
            return shown.ToString(exponent % 3 == 0 ? "0.##" : exponent % 3 == 1 ? "0.#" : "0", CultureInfo.InvariantCulture) + suffixes[group];
        }

        /// <summary>
        /// At most digits decimals, trailing zeros dropped: Round(0.125f, 2) = "0.13", Round(2f, 1) = "2".
        /// </summary>
        public static string Round(float value, int digits)
        {
            string format = digits > 0 ? "0." + new string('#', digits) : "0";
            return ((double)value).ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A 0..1 fraction as a whole percentage: 0.456f = "46%".
        /// </summary>
        public static string Pro(float fraction)
        {
            return ((double)fraction * 100).ToString("0", CultureInfo.InvariantCulture) + "%";
        }

        /// <summary>
        /// Whole number with '.' between thousands: 1234567 = "1.234.567".
        /// </summary>
        public static string LongWithDots(long value)
        {
            return value.ToString("#,0", dots);
        }
    }
}
