/*
 * Turns an icon name into an image for binding. The name comes from the bound value or, if that is
 * not a string, from the converter parameter, which also supplies the requested pixel size. The
 * name is first looked up in the current theme's icon table; without a mapping, a lower-cased form
 * with spaces escaped is used as the resource path. Paths ending in svg are rendered with the
 * DevExpress SVG renderer, other paths are decoded as bitmaps, and any failure returns null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using LORRAVIA.CommonCode.Themes;

namespace LORRAVIA.CommonCode_WPF
{
    public class VectorIcoImageConverter : IValueConverter
    {
        private static string SVG_EXT = "svg";
        private static double DEFAULT_SIZE = 24.0;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object targetValue;
            // When value is not a string, the parameter is used as the name, and the size is then
            // parsed from that same string.
            string value_ = (value is string ? value as string : parameter as string);
            string imageSize = (parameter as string);
            if (value_ != null)
            {
                double size = DEFAULT_SIZE;
                // TryParse sets size to 0 on failure, so a missing or unparsable parameter, and an
                // explicit 0, all give the default of 24.
                Double.TryParse(imageSize, out size);
                if (size == 0) size = DEFAULT_SIZE;
                string key = null;
                // The theme lookup is skipped when there is no current theme or icon provider; a
                // found entry that is not a string leaves key null, and the fallback below
                // applies.
                if (ThemeControl.currentTheme?.GetControlLookupProvider(ThemedControlType.Icon)?.lookup.TryGetValue(value_, out targetValue) == true)
                    key = targetValue as string;
                if (key == null) key = FormatStringForDictionary(value_);
                if (key?.EndsWith(SVG_EXT) == true)
                {
                    try
                    {
                        Uri imageUri = new Uri("pack://application:,,," + key);
                        // Using: https://docs.devexpress.com/WPF/2197/export-and-printing/export/export-to-us …
                        //.. and: pack URIs https://learn.microsoft.com/en-gb/dotnet/desktop/wpf/app-development/pack-uris-in-wpf
                        return WpfSvgRenderer.CreateImageSource(
                            imageUri,
                            (Uri)null,
                            (Size?)null,
                            (WpfSvgPalette)null,
                            (string)null,
                            (bool?)null,
                            true,
                            true
                            );
                    }
                    catch (Exception) { return null; }
                }
                if (string.IsNullOrEmpty(key)) return null;
                try
                {
                    return GetImageSourceFromDecoder(getBitmapDecoder(value_, key), size);
                }
                catch (Exception) { /* do nothing */ }
            }
            return null;

        }
        private ImageSource GetImageSourceFromDecoder(BitmapDecoder decoder, double size)
        {
            BitmapFrame frame = null;
            if (decoder != null)
            {
                // Frames are matched by exact width. For an icon with 16, 24 and 32 frames, a size
                // of 24 returns the 24 frame, while a size of 20 finds no match and returns the 16
                // frame, the smallest.
                if (decoder.Frames.Any(f => (f as ImageSource).Width == size))
                {
                    frame = decoder.Frames.First(f => (f as ImageSource).Width == size);
                }
                if (frame == null)
                {
                    frame = decoder.Frames.OrderBy(f => (f as ImageSource).Width).FirstOrDefault();
                }
                return frame;
            }
            return null;
        }
        private static string FormatStringForDictionary(string imageFile)
        {
            var retVal = imageFile?.ToLower();
            retVal = retVal?.Replace(" ", "%20");
            return retVal;
        }
        private BitmapDecoder getBitmapDecoder(string imageString, string key)
        {
            if (key == null) return null;
            // OnLoad reads the whole image when the decoder is created, so the resource stream is
            // not kept open afterwards.
            return BitmapDecoder.Create(new Uri("pack://application:,,," + key), BitmapCreateOptions.None,
                BitmapCacheOption.OnLoad);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
