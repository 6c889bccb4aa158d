/*
 * Renders DevExpress charts to image streams and turns those streams into WPF bitmaps or PNG
 * files. ChartToImageStream exports a chart on its dispatcher thread into a MemoryStream.
 * ImageStreamsToBitmap decodes several such streams, tiles them side by side or stacked on a white
 * canvas, and passes the result to ToBitmapSource, which goes through a GDI HBITMAP.
 * ImageStreamsToBitmap and SaveImageStreamToFile close the streams passed to them, so callers must
 * not reuse those streams afterwards.
 */
using DevExpress.Xpf.Charts;
using DevExpress.XtraPrinting;
using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Linq;

namespace RSSeismic
{
    public static class ChartHelper
    {
        /// <summary>
        /// Frees the GDI bitmap handle that Bitmap.GetHbitmap allocates; no managed object owns
        /// that handle, so without this call every conversion would leak a GDI object.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public static MemoryStream ChartToImageStream(ChartControl chartControl)
        {
            // A null chart gives an empty stream, the same result as a failed export, so callers
            // cannot tell the two apart by the return value.
            if (chartControl == null)
                return new MemoryStream();

            try
            {
                // Dispatcher.Invoke runs the lambda synchronously, so returnStream has already
                // been replaced by the exported stream when it is returned.
                var returnStream = new MemoryStream();
                // Ensure conversion happens on the UI thread
                chartControl.Dispatcher.Invoke(() =>
                {
                    var stream = new MemoryStream();
                    var options = new ImageExportOptions();
                    options.Format = ImageFormat.Wmf;
                    // The stream position is not reset here; ImageStreamsToBitmap and
                    // SaveImageStreamToFile seek to the start themselves before decoding.
                    chartControl.ExportToImage(stream, options);
                    returnStream = stream;
                });

                return returnStream;
            }
            catch (System.Exception)
            {
                return new MemoryStream();
            }
        }

        // Combine multiple memory streams and convert them to a BitmapSource
        public static BitmapSource ImageStreamsToBitmap(IList<MemoryStream> streams, bool StackVertically = false)
        {
            // Null or empty input, or a list holding only null streams, yields null rather than an
            // empty image.
            if (streams == null || streams.Count == 0)
                return null;

            var bitmaps = new List<Bitmap>();

            try
            {
                // Convert all streams to bitmaps
                foreach (var stream in streams)
                {
                    if (stream != null)
                    {
                        // Rewinding is needed because a freshly written stream sits after its
                        // data; null entries are skipped, so they leave no gap in the layout.
                        stream.Seek(0, SeekOrigin.Begin);
                        bitmaps.Add(new Bitmap(stream));
                    }
                }

                if (bitmaps.Count == 0)
                    return null;

                // Calculate total width and max height (or vice versa if stacking)
                int totalWidth = StackVertically ? bitmaps.Max(b => b.Width) : bitmaps.Sum(b => b.Width);
                // Side by side, the canvas is the sum of widths by the tallest height; stacked, it
                // is the widest width by the sum of heights. For images of 400x300 and 200x500
                // this gives 600x500 side by side and 400x800 stacked.
                int totalHeight = StackVertically ? bitmaps.Sum(b => b.Height) : bitmaps.Max(b => b.Height);

                using (var combinedBitmap = new Bitmap(totalWidth, totalHeight))
                {
                    using (var graphics = Graphics.FromImage(combinedBitmap))
                    {
                        // Clear with white background
                        graphics.Clear(System.Drawing.Color.White);

                        // Draw each bitmap side by side
                        int currentPos = 0;
                        foreach (var bitmap in bitmaps)
                        {
                            // currentPos is the running offset along the layout axis. Images
                            // smaller than the canvas across that axis sit at its left or top
                            // edge, and the rest stays white.
                            graphics.DrawImage(bitmap,
                                StackVertically ? 0 : currentPos, // x
                                StackVertically ? currentPos : 0, // y
                                bitmap.Width,
                                bitmap.Height);

                            currentPos += StackVertically ? bitmap.Height : bitmap.Width;
                        }

                        // Convert to BitmapSource
                        var bitmapSource = ToBitmapSource(combinedBitmap);

                        // Returning inside the using blocks still disposes the graphics and the
                        // combined bitmap, and the finally below then disposes every decoded
                        // bitmap.
                        return bitmapSource;
                    }
                }
            }
            finally
            {
                // Clean up
                foreach (var bitmap in bitmaps)
                {
                    bitmap.Dispose();
                }
                // Every input stream is closed, including when decoding throws, so the caller
                // loses the streams it passed in.
                foreach (var stream in streams)
                {
                    stream?.Close();
                }
            }
        }

        // Converts a bitmap to a BitmapSource; the HBITMAP copy is deleted once it is read.
        public static BitmapSource ToBitmapSource(Bitmap bitmap)
        {
            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                // Int32Rect.Empty takes the whole bitmap and the size options keep its pixel
                // dimensions; the palette handle is zero since none is supplied.
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    hBitmap,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    BitmapSizeOptions.FromWidthAndHeight(bitmap.Width, bitmap.Height));
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        // Helper method to save BitmapSource to file
        public static void SaveBitmapSourceToFile(BitmapSource bitmapSource, string filePath)
        {
            if (bitmapSource == null)
                return;

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapSource));

            // FileMode.Create overwrites any existing file at the path.
            using (var fileStream = new FileStream(filePath, FileMode.Create))
            {
                encoder.Save(fileStream);
            }
        }

        // Additional helper to save a single memory stream to file
        public static void SaveImageStreamToFile(MemoryStream imageStream, string filePath)
        {
            if (imageStream != null)
            {
                try
                {
                    imageStream.Seek(0, SeekOrigin.Begin);
                    using (var bitmap = new Bitmap(imageStream))
                    {
                        bitmap.Save(filePath, ImageFormat.Png);
                    }
                }
                finally
                {
                    // The stream is closed even when decoding or saving throws; a null stream is
                    // ignored and no file is created.
                    imageStream.Close();
                }
            }
        }
    }
}
