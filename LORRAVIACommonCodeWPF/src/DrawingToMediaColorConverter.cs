/*
 * Converts between WPF media colors and System.Drawing colors for bindings. Alpha, red, green and
 * blue are copied unchanged in both directions: Convert turns a media color from the source into a
 * drawing color, ConvertBack does the reverse, and a null value passes through as null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LORRAVIA.CommonCode_WPF
{
	public class DrawingToMediaColorConverter : IValueConverter
	{
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			System.Drawing.Color? drawingColor = (System.Drawing.Color?)value;
			System.Windows.Media.Color? mediaColor = drawingColor?.ToMediaColor();

			return mediaColor;
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			System.Windows.Media.Color? mediaColor = (System.Windows.Media.Color?)value;
			System.Drawing.Color? drawingColor = mediaColor?.ToDrawingColor();

			return drawingColor;
		}
	}

	public static class ColourExtension
	{
		/// <summary>
		/// Both color types store 8-bit channels, so a round trip loses nothing.
		/// </summary>
		public static System.Drawing.Color ToDrawingColor(this System.Windows.Media.Color mediaColour) 
			=> System.Drawing.Color.FromArgb(mediaColour.A, mediaColour.R, mediaColour.G, mediaColour.B);

		public static System.Windows.Media.Color ToMediaColor(this System.Drawing.Color drawingColour)
			=> System.Windows.Media.Color.FromArgb(drawingColour.A, drawingColour.R, drawingColour.G, drawingColour.B);
	}
}
