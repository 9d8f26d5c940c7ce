using System.Globalization;
using UnityEngine;

namespace Get
{
    public static class StringTo
    {
        /// <summary>
        /// "#RRGGBB" or "#RRGGBBAA", '#' optional.
        /// </summary>
        public static Color ColorFromHex(string hex)
        {
            if (hex.StartsWith("#")) hex = hex.Substring(1);
            if (hex.Length != 6 && hex.Length != 8) throw new System.FormatException("Hex Farbe muss 6 oder 8 Zeichen haben: " + hex);

            float Channel(int i) => int.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture) / 255f;

            return new Color(Channel(0), Channel(1), Channel(2), hex.Length == 8 ? Channel(3) : 1f);
        }
    }
}
