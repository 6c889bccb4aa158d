/*
 * Pairs a line width with a list of dash values and offers shared preset styles; the solid presets
 * use an empty dash list. The presets are static instances with mutable lists, so a change to one
 * preset is seen by every user of it.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public class LineStyle
    {
        public int Width { get; set; }
        public IList<double> Dashes { get; set; }

        public LineStyle(int width, IList<double> Dashes)
        {
            Width = width;
            this.Dashes = Dashes;
        }
        static public LineStyle Solid = new LineStyle(1, new List<double>());
        static public LineStyle SolidThick = new LineStyle(2, new List<double>());
        static public LineStyle Dash = new LineStyle(1, new List<double>() { 5, 3 });
        static public LineStyle DashThick = new LineStyle(2, new List<double>() { 5, 3 });
        static public LineStyle Dot = new LineStyle(1, new List<double>() { 1, 2 });
        static public LineStyle DashDot = new LineStyle(1, new List<double>() { 4, 2, 1, 2 });
        static public LineStyle DashDotDot = new LineStyle(1, new List<double>() { 4, 2, 1, 2, 1, 2 });
    }
}
