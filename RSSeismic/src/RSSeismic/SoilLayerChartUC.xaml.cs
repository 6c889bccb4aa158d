using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Charts;
using LORRAVIA.Charting;
using DeepSoilProject;

namespace RSSeismic
{
    /// <summary>
    /// Interaction logic for SoilLayerChartUC.xaml
    /// </summary>
    public partial class SoilLayerChartUC : UserControl
    {
        public SoilLayerChartUC()
        {
            InitializeComponent();
            // Wires the image-export and zoom hooks each time the chart gets a new view model, and
            // moves the chart to the new view model's chart when the control's DataContext changes.
            GetChartControl().DataContextChanged += ChartDataContextChanged;
            DataContextChanged += ChartDataContextChanged;
        }

        protected ChartControl GetChartControl()
        {
            return this.SoilLayersChart;
        }

        private void ChartDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //This dataConext is an instance of LORRAVIA.Charting.ChartViewModel class
            if (GetChartControl().DataContext is ISupportChartFeatures chartVM)
            {
                // Hooks are set on the view model so it can export or zoom without a reference to
                // the control.
                chartVM.ChartToImageMemoryStream = () => ChartHelper.ChartToImageStream(GetChartControl());
                chartVM.ZoomAll = () => RSSeismic.View.DeepSoilChartUCHelper.ZoomChartAll(GetChartControl());
            }

            if (this.DataContext is IHaveChartViewModels provider)
            {
                // First() throws if the provider returns no chart view models.
                var chartViewModel = provider.getChartViewModels().First();
                // The check stops reassigning the same context, which would fire this handler
                // again.
                if (GetChartControl().DataContext != chartViewModel)
                    GetChartControl().DataContext = chartViewModel;
            }
        }
    }
}
