/*
 * Holds prebuilt shear-strain chart view models for display. Each UpdateChart call replaces the
 * current chart and, for a multipane chart, attaches the Excel export command.
 */
using DeepSoilProject.Helpers;
using DeepSoilProject.Results;
using EngineeringUnits.Units;
using LORRAVIA.Charting;

namespace DeepSoilProject.ViewModels
{
    public class ShearStrainStressRatioChart : DeepSoilChartViewModel
    {
        public void UpdateChart(ChartViewModel shearStrainStressRatioChart)
        {
            this.chartViewModel = shearStrainStressRatioChart;
            if (chartViewModel is CopyableMultipaneChartVM multipane)
            {
                multipane.ExportChartToExcelCommand = ExportChartToExcelCommand;
            }
        }

        /// <summary>
        /// Only the strain-to-stress-ratio chart reports itself as multipane; ShearStressRatioChart
        /// keeps the inherited value.
        /// </summary>
        public override bool isMultipane => true;
    }

    public class ShearStressRatioChart : DeepSoilChartViewModel
    {
        public void UpdateChart(ChartViewModel shearStressRatioChart)
        {
            this.chartViewModel = shearStressRatioChart;
            if (chartViewModel is CopyableMultipaneChartVM multipane)
            {
                multipane.ExportChartToExcelCommand = ExportChartToExcelCommand;
            }
        }
    }
}
