/*
 * Drives the wizard page where the user defines a target spectrum and sees it plotted. The
 * constructor owns a spectrum calculator and a frequency-domain plot, and points the plot at the
 * calculator's single target motion. Each grid edit refreshes the Next button and starts a
 * debounced rebuild, where a newer edit cancels an older one through a shared, lock-guarded token
 * source. Moving forward hands the target motion to a callback set by the owner.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.Mvvm;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DeepSoilProject.ViewModels
{
    public class MotionScalingTargetSpectraVM : ObservableObject, IWizardPageBase, ISupportWizardNextCommand
    {
        private IProvideUnits unitProvider;
        /// <summary>
        /// Token source for the newest pending chart rebuild; it is only read or replaced while
        /// holding _ctsLock.
        /// </summary>
        private CancellationTokenSource? _cts;
        private readonly object _ctsLock = new();
        private const int buildSeriesDelay = 500; // ms delay to wait for data to be fully loaded before building the chart
        public TargetSpectraCalculatorVM TargetSpectraCalculator { get; set; }
        public FrequencyDomainPlotsVM FrequencyDomainPlots { get; }
        /// <summary>
        /// Reads straight through to the plot's motion list, which the constructor sets to contain
        /// only the target motion.
        /// </summary>
        public IList<IMotion> Motions { get => FrequencyDomainPlots.motions; }
        public Action<MotionVM> UpdateTargetSpectraMotion;
        public string Description => "Define target spectra";
        public string Header => "Target spectra";
        public bool CanBack => false;
        public bool CanCancel => true;
        public bool CanFinish => false;
        /// <summary>
        /// Next needs at least two period/acceleration points; with one point it stays disabled.
        /// </summary>
        public bool CanNext => TargetSpectraCalculator.TargetSpectraMotion.spectralAccelerationPeriodData.Count > 1;
        public bool ShowBack => false;
        public bool ShowCancel => true;
        public bool ShowFinish => false;
        public bool ShowNext => true;
        public bool CanGoForward => CanNext;
        public object GoToPage { get; set; }
        public MotionScalingTargetSpectraVM(IProvideUnits unitProvider) {
            this.unitProvider = unitProvider;
            TargetSpectraCalculator = new TargetSpectraCalculatorVM(unitProvider);

            // The plot starts with no motions; on a multi-pane chart its first pane and first
            // y-axis are then removed.
            FrequencyDomainPlots = new FrequencyDomainPlotsVM([], unitProvider, "", false, false);
            if (FrequencyDomainPlots.chartViewModel is IMultiPaneChart multiPaneChart) {
                multiPaneChart.panesSource.Remove(multiPaneChart.panesSource.First());
                multiPaneChart.yAxisSource.Remove(multiPaneChart.yAxisSource.First());
            }
            FrequencyDomainPlots.UnregisterMessages();
            FrequencyDomainPlots.motions = [TargetSpectraCalculator.TargetSpectraMotion];
            // Grid edits trigger the debounced redraw, and spectrum generation toggles the chart's
            // loading flag.
            TargetSpectraCalculator.SpectralDataGridChanged += UpdateChart_SpectralDataGridChanged;
            TargetSpectraCalculator.OnGenerateSpectraData = LoadingChart_OnGenerateSpectraData;
        }
        private void ResetChart() {
            FrequencyDomainPlots.Cleanup();
        }

        private void UpdateChart_SpectralDataGridChanged(int pointIndex)
        {
            // The target's points have changed, and with them whether Next is allowed.
            OnPropertyChanged(nameof(CanNext));
            // The outer task swaps the token source away from the caller's thread, so the edit
            // handler returns immediately.
            _ = Task.Run(() =>
            {
                CancellationToken token;
                lock (_ctsLock)
                {
                    // Cancel any pending update
                    _cts?.Cancel();
                    // The inner task keeps the token captured here, so a later edit that replaces
                    // _cts only cancels it.
                    _cts = new CancellationTokenSource();
                    token = _cts.Token;
                }

                // Passing the token to Task.Run means an inner task cancelled before it starts
                // never runs.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        FrequencyDomainPlots.ChartLoading = true;
                        // debounce ~500ms
                        await Task.Delay(buildSeriesDelay, token);
                        token.ThrowIfCancellationRequested();
                        // The existing chart is cleared before the series are rebuilt, so old
                        // series are not kept alongside the new ones.
                        ResetChart();
                        FrequencyDomainPlots.BuildAllSeries(token, false, false);

                        // Only the first series gets its crosshair label replaced, with a
                        // spectral-acceleration label.
                        if (FrequencyDomainPlots.chartViewModel.seriesDataSource.First() is ChartSeries chartSeries) {
                            chartSeries.CrosshairLabelPattern = $"{MotionLabels.SPECTRAL_ACCELERATION} {DeepSoilChartViewModel.ARG_STR}: {DeepSoilChartViewModel.VAL_STR}";
                        }
                    }
                    catch (TaskCanceledException) { }
                }, token);
            });
        }

        private void LoadingChart_OnGenerateSpectraData(bool loading)
        {
            FrequencyDomainPlots.ChartLoading = loading;
        }

        /// <summary>
        /// Passes the calculator's current target motion to the owner's callback. If no callback is
        /// set, nothing happens.
        /// </summary>
        public void OnGoForward(CancelEventArgs e) {
            UpdateTargetSpectraMotion?.Invoke(TargetSpectraCalculator.TargetSpectraMotion);
        }
    }
}
