/*
 * Turns text back into a System.Drawing.Color, accepting the two shapes Color.ToString produces,
 * "Color [Red]" and "Color [A=255, R=10, G=20, B=30]", plus a bare known name. Parse chooses the
 * form by prefix and passes bracketed text to a private helper. Blank input yields Color.Empty,
 * and anything unparseable ends in a FormatException.
 */
using System;
using System.Drawing;

namespace QuasaLia
{
    public static class ColorStringParser
    {
        public static Color Parse(string colorString)
        {
            if (string.IsNullOrWhiteSpace(colorString)) return Color.Empty;
            if (colorString.StartsWith("Color [A="))
            {
                return ParseArgbString(colorString);
            }

            if (colorString.StartsWith("Color [") && colorString.EndsWith("]"))
            {
                // Drops the 7-character "Color [" prefix and the closing bracket: "Color [Red]"
                // has length 11, so Substring(7, 3) gives "Red".
                return ParseColorName(colorString.Substring(7, colorString.Length - 8));
            }

            Color color = Color.FromName(colorString);
            if (color.IsKnownColor)
            {
                return color;
            }

            throw new FormatException($"Unable to parse color string: {colorString}");
        }

        private static Color ParseColorName(string colorName)
        {
            Color color = Color.FromName(colorName);
            if (color.IsKnownColor)
            {
                return color;
            }
            throw new FormatException($"Unknown color name: {colorName}");
        }

        private static Color ParseArgbString(string argbString)
        {
            try
            {
                // "Color [A=255, R=10, G=20, B=30]" becomes four parts such as " R=10", taken
                // between the first "[" and the next "]".
                var components = argbString.Split('[')[1].Split(']')[0].Split(',');
                if (components.Length != 4)
                {
                    throw new FormatException("Invalid ARGB format");
                }

                // Alpha defaults to opaque and the channels to zero. A part without exactly one
                // "=", or with a key other than A, R, G or B, is skipped and keeps its default.
                byte a = 255, r = 0, g = 0, b = 0;
                foreach (var component in components)
                {
                    var keyValue = component.Trim().Split('=');
                    if (keyValue.Length == 2)
                    {
                        string key = keyValue[0].Trim();
                        string value = keyValue[1].Trim();

                        switch (key)
                        {
                            case "A": a = byte.Parse(value); break;
                            case "R": r = byte.Parse(value); break;
                            case "G": g = byte.Parse(value); break;
                            case "B": b = byte.Parse(value); break;
                        }
                    }
                }

                return Color.FromArgb(a, r, g, b);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as one FormatException with the original as the inner
                // exception. This includes the count check above and byte.Parse rejecting a
                // non-number or a value over 255.
                throw new FormatException("Failed to parse ARGB color string", ex);
            }
        }
    }
}
