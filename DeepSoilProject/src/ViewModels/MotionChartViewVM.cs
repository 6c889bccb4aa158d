using System;
using LORRAVIA.Charting;

namespace DeepSoilProject.ViewModels
{
    public class MotionChartViewVM : DeepSoilChartViewModel
    {
        public override Boolean isMultipane => true;

        public void UpdateChart(ChartViewModel chart)
        {
            this.chartViewModel = chart;

            // this chart view is always multipane... so can just set the value
            if (this.chartViewModel is CopyableMultipaneChartVM vm && vm.ExportChartToExcelCommand == null)
            {
                vm.ExportChartToExcelCommand = this.ExportChartToExcelCommand;
            }
        }
    }
}
