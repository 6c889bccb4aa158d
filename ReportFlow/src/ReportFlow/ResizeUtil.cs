/*
 * Static helpers that set an IResizable's size and location from its recorded default bounds.
 * Scaling always starts from the defaults, so repeated calls do not compound.
 * ScaleWidthAndLocation chooses between scaling and restoring. Null targets are ignored.
 */
using System.Windows;

namespace ReportFlow
{
    public class ResizeUtil
    {

        /// <summary>
        /// Returns the right edge of the default bounds; X 100 plus width 600 gives 700. A null
        /// target gives 0.
        /// </summary>
        public static float TotalWidth(IResizable ir)
        {
            return (ir == null) ? 0 : ir.DefaultLocationF.X + ir.DefaultSizeF.Width;
        }
        public static void ScaleWidth(IResizable ir, float s)
        {
            if (ir == null)
            {
                return;
            }

            // Only the width scales; the height stays at its default.
            ir.SizeF = new System.Drawing.SizeF(ir.DefaultSizeF.Width * s, ir.DefaultSizeF.Height);
        }

        public static void OffsetX(IResizable ir, float s)
        {
            if (ir == null)
            {
                return;
            }
            ir.LocationF = new System.Drawing.PointF(ir.DefaultLocationF.X * s, ir.DefaultLocationF.Y);
        }

        public static void ResetSize(IResizable ir)
        {
            if (ir == null)
            {
                return;
            }
            ir.SizeF = ir.DefaultSizeF;
        }

        public static void ResetLocation(IResizable ir)
        {
            if (ir == null)
            {
                return;
            }
            ir.LocationF = ir.DefaultLocationF;
        }

        public static void ScaleWidthAndLocation(IResizable ir, float w, float s)
        {
            if (ir == null || w < 0 || s < 0)
            {
                return;
            }
            var iwidth = ResizeUtil.TotalWidth(ir);
            // Scales only when the default bounds do not fit in width w. With a right edge of 700,
            // w 650 and s 0.8, the width becomes 480 and X becomes 80, while w 750 restores the
            // defaults. A negative w or s does nothing.
            if (w < iwidth)
            {
                ResizeUtil.ScaleWidth(ir, s);
                ResizeUtil.OffsetX(ir, s);
            }
            else
            {
                ResizeUtil.ResetSize(ir);
                ResizeUtil.ResetLocation(ir);
            }
        }
    }
}
