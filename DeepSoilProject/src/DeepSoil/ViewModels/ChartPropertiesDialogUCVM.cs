/*
 * Builds the list of option sets that a chart properties dialog can switch between, and tracks
 * which set is being edited. Each chart gets a chart-wide entry. A multipane chart with more than
 * one pane also gets one entry per pane, each wrapping a new pane options view model. Picking an
 * entry replaces Options, and the change handler toggles ApplyToFocusedPaneOnly on multipane
 * options as they are left and entered. The single-chart constructor preselects the focused pane's
 * entry when the chart's options ask for it.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using LORRAVIA.Charting; using LORRAVIA.CommonCode;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilProject.ViewModels;

namespace DeepSoil.ViewModels
{
  public partial class ChartPropertiesDialogUCVM : DialogViewModelBase, IResizableDialogViewModel 
  {
    public override string DefaultTitle => "Chart Properties";

    [ObservableProperty]
    private IChartOptions options;

    public IList<OptionInfo> OptionInfoList { get; set; } = new List<OptionInfo>();

    [ObservableProperty]
    OptionInfo selectedOptionInfo;

    private const string DEFAULT_CHART_OPTION_NAME = "All Panes";
    private const string CHART_OPTION_NAME_SUFFIX = " Panes";

    public bool isResizable => true;
    public double DialogWidth => 400;
    public double DialogHeight => 700;
    /// <summary>
    /// The selector is only worth showing when there is more than one entry to choose from.
    /// </summary>
    public bool ShowOptionInfoList => OptionInfoList.Count > 1;

    public ChartPropertiesDialogUCVM(IChart cvm)
    {
      InitOptionInfoList(new List<IChart>(1) { cvm });

      var vmOptions = GetMultipaneChartOptions(cvm);
      var chartVM = cvm as IMultiPaneChart;

      if (chartVM != null &&
        vmOptions != null &&
        vmOptions.ApplyToFocusedPaneOnly && vmOptions.FocusedPaneIndex >= 0)
      {
        if (chartVM.panesSource.Count > 1 || vmOptions.FocusedPaneIndex < chartVM.panesSource.Count)
        {
          // Entry 0 is the chart-wide one, so pane i sits at i + 1; with panes A, B, C and focused
          // index 1 the list is chart, A, B, C, and entry 2 (B) is selected.
          if (vmOptions.FocusedPaneIndex + 1 < OptionInfoList.Count)
          {
            SelectedOptionInfo = OptionInfoList[vmOptions.FocusedPaneIndex + 1];
          }
          else
          {
            // Reached when the list has no pane entries, as with a single pane, so that pane's
            // options are built and set directly without any list selection.
            var pane = chartVM.panesSource[vmOptions.FocusedPaneIndex];
            Options = CreatePaneOptionsViewModel(pane, chartVM, vmOptions);
          }
        }
        else
        {
          SelectedOptionInfo = OptionInfoList.First();
        }
      }
      else
      {
        SelectedOptionInfo = OptionInfoList.First();
      }
    }

    public ChartPropertiesDialogUCVM(IList<IChart> charts)
    {
      InitOptionInfoList(charts);
      SelectedOptionInfo = OptionInfoList.First();
    }

    private void InitOptionInfoList(IList<IChart> charts)
    {
      foreach (var chart in charts)
      {
        if (chart == null || chart.Options == null) continue;
        // A blank title gives "All Panes", and a title of "Depth" gives "Depth Panes".
        var chartTitle = (chart.Options.ChartTitle == null || string.IsNullOrWhiteSpace(chart.Options.ChartTitle)) ? DEFAULT_CHART_OPTION_NAME : chart.Options.ChartTitle + CHART_OPTION_NAME_SUFFIX;
        var option = new OptionInfo(chart?.Options, chartTitle);
        OptionInfoList.Add(option);

        var vmOptions = GetMultipaneChartOptions(chart);
        var multipaneChart = chart as IMultiPaneChart;
        if (multipaneChart != null && vmOptions != null && multipaneChart.panesSource.Count > 1)
        {
          foreach (var pane in multipaneChart.panesSource)
          {
            OptionInfoList.Add(new OptionInfo(CreatePaneOptionsViewModel(pane, multipaneChart, vmOptions), pane.Title));
          }
        }
        else
        {
          // Without per-pane entries the suffix is removed, so "All Panes" becomes "All" and
          // "Depth Panes" becomes "Depth".
          option.Name = option.Name.Replace(CHART_OPTION_NAME_SUFFIX, string.Empty);
        }
      }
      // OptionInfoList is a plain List that raises no change events, so the dependent visibility
      // property is announced by hand.
      OnPropertyChanged(nameof(ShowOptionInfoList));
    }

    private PerPaneOptionsViewModel CreatePaneOptionsViewModel(IChartPane pane, IMultiPaneChart chartVM, MultipaneChartOptionsViewModel optionsVM)
    {
      // Each pane gets a fresh options object seeded only with the chart title and its visibility
      // from the multipane options.
      var options = new XYChartOptions
      {
        ChartTitle = optionsVM.ChartTitle,
        ChartTitleVisible = optionsVM.ChartTitleVisible,
      };
      return new PerPaneOptionsViewModel(options, pane, chartVM, optionsVM);
    }

    private MultipaneChartOptionsViewModel GetMultipaneChartOptions(IChart ChartViewModel)
    {
      if (ChartViewModel is IMultiPaneChart multipaneChart && multipaneChart.Options is MultipaneChartOptionsViewModel options)
      {
        return options;
      }
      return null;
    }

    partial void OnSelectedOptionInfoChanged(OptionInfo value)
    {
      if (SelectedOptionInfo != null)
      {
        // Options being left that are multipane get the focused-pane flag set before the swap, and
        // newly selected multipane options have it cleared after the swap.
        if (Options is MultipaneChartOptionsViewModel vm) vm.ApplyToFocusedPaneOnly = true;
        Options = SelectedOptionInfo.chartOptions;
        if (Options is MultipaneChartOptionsViewModel vm2) vm2.ApplyToFocusedPaneOnly = false;
      }
    }
  }

  /// <summary>
  /// Pairs an options object with the label shown in the selector; Name stays settable so the
  /// suffix can be stripped after creation.
  /// </summary>
  public class OptionInfo
  {
    public OptionInfo(IChartOptions chartOptions, string name)
    {
      Name = name;
      this.chartOptions = chartOptions;
    }
    public string Name { get; set; }
    public IChartOptions chartOptions { get; }
  }

}
