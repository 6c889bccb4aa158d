/*
 * Groups a display name, colour, line style and soil-dynamics data source into one chart curve.
 * Every member is settable, so colour or source can change on an existing line.
 */
using CommonCode;
using DeepSoilFile;
using LORRAVIA.Charting;
using System.Drawing;


namespace DeepSoilProject.ViewModels
{
    public class CurveLineVM
    {
        public CurveLineVM(string name, Color color, ISoilDynamicsProvider dataProvider)
        {
            Name = name;
            Color = color;
            DataProvider = dataProvider;
        }

        public string Name { get; set; }
        public Color Color { get; set; }
        public LineStyle LineStyle { get; set; }
        public ISoilDynamicsProvider DataProvider { get; set; }
    }
}
