using System.Drawing;

namespace DeepSoilProject.Helpers
{
    /// <summary>
    /// Colour helpers for chart series and new motions.
    /// </summary>
    public static class ColorExtensions
    {
        /// <summary>
        /// Mixes two colours channel by channel (alpha included): weight 1 gives this colour,
        /// weight 0 gives the other one.
        /// </summary>
        public static Color Blend(this Color color, Color other, double weight)
        {
            weight = Math.Clamp(weight, 0.0, 1.0);
            int Mix(byte a, byte b) => (int)Math.Round(a * weight + b * (1.0 - weight));
            return Color.FromArgb(Mix(color.A, other.A), Mix(color.R, other.R), Mix(color.G, other.G), Mix(color.B, other.B));
        }

        /// <summary>
        /// Maps a layer's blend weight (1 for its first motion, falling by one share per motion)
        /// onto 0.5 to 1, so the layer colour stays the main hue and each motion only tints it.
        /// </summary>
        public static double ScaleSeriesLayerBlendWeight(this double blendWeight)
        {
            return 0.5 + 0.5 * Math.Clamp(blendWeight, 0.0, 1.0);
        }

        /// <summary>
        /// A random opaque colour that is not among the given colours.
        /// </summary>
        public static Color GenerateUniqueRandomColor(this IEnumerable<Color> usedColors)
        {
            var used = new HashSet<int>(usedColors.Select(c => c.ToArgb()));
            Color color;
            do
            {
                color = Color.FromArgb(255, Random.Shared.Next(256), Random.Shared.Next(256), Random.Shared.Next(256));
            }
            while (used.Contains(color.ToArgb()));
            return color;
        }
    }
}
