/*
 * Each instance drives one chart pane: it owns that pane's X and Y axis view models, each kept as
 * the single item of its collection, and the pane's series collection. The X visible range comes
 * from the host's SharedXRange when LinkPrimaryXAxes is on, and from a local field otherwise.
 * PushXRangeToAxisVm writes that range onto the X axis, and OnXAxisVmPropertyChanged copies ranges
 * the axis reports back out. The _syncingXFromHost flag stops the adapter's own writes from being
 * copied back. EnsureAxes runs in the constructor, and again whenever the linear or log choice
 * changes, to rebuild an axis.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SciChart.Charting;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using SciChart.Data.Model;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace ChartingMultipane.WPF
{
    /// <summary>
    /// Per-pane binding surface for multipane SciChart. Provides X/Y axis collections, <see cref="IRenderableSeriesViewModel"/> renderables,
    /// and optional shared X range seeding (<see cref="MultipaneXYChart2DUC.LinkPrimaryXAxes"/>).
    /// </summary>
    public sealed partial class MultipanePaneAdapter : ObservableObject
    {
        /// <summary>
        /// GrowBy fraction padded onto each side of both axes; for example, a 0 to 100 data range
        /// is shown as -2 to 102.
        /// </summary>
        private const double _defaultGrowBy = 0.02;
        private const int _maxAutoTicks = 6;

        private readonly MultipaneXYChart2DUC _host;
        private AxisBaseViewModel? _xAxisVm;
        private AxisBaseViewModel? _yAxisVm;
        private bool _xIsLog;
        private bool _yIsLog;
        /// <summary>
        /// True only while this adapter assigns the X axis range itself, so the property-changed
        /// handler ignores the resulting notifications.
        /// </summary>
        private bool _syncingXFromHost;
        /// <summary>
        /// Used only when LinkPrimaryXAxes is off; it starts as 0 to 1 until a range is set or
        /// reported.
        /// </summary>
        private IRange? _localXRange = new DoubleRange(0.0, 1.0);

        [ObservableProperty]
        private Visibility _titleVisibility = Visibility.Collapsed;
        [ObservableProperty]
        private bool _showCrosshair;

        public ObservableCollection<IAxisViewModel> XAxes { get; } = new ObservableCollection<IAxisViewModel>();
        public ObservableCollection<IAxisViewModel> YAxes { get; } = new ObservableCollection<IAxisViewModel>();
        public ObservableCollection<IRenderableSeriesViewModel> ChartSeries { get; } = new ObservableCollection<IRenderableSeriesViewModel>();

        public MultipanePaneAdapter(MultipaneXYChart2DUC host, MultipanePaneModel pane, int paneIndex)
        {
            _host = host;
            Pane = pane;
            PaneIndex = paneIndex;
            // Builds linear X and Y axes so that XAxisVm and YAxisVm are valid from construction
            // onwards.
            EnsureAxes(false, false);
        }

        public MultipanePaneModel Pane { get; }
        public int PaneIndex { get; }
        public MultipaneXYChart2DUC Host => _host;

        public string Title
        {
            get => Pane.Title;
            set
            {
                if (Pane.Title == value)
                {
                    return;
                }
                Pane.Title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public IRange XVisibleRange
        {
            get => _host.LinkPrimaryXAxes ? _host.SharedXRange : _localXRange!;
            set
            {
                if (_host.LinkPrimaryXAxes)
                {
                    // When linked, the value is stored only on the host; this adapter raises no
                    // notification here.
                    _host.SharedXRange = value;
                }
                else if (!Equals(_localXRange, value))
                {
                    _localXRange = value;
                    PushXRangeToAxisVm();
                    OnPropertyChanged(nameof(XVisibleRange));
                }
            }
        }

        /// <summary>
        /// Re-applies the current XVisibleRange to the axis and raises its change notification, for
        /// when the shared range has changed outside this adapter.
        /// </summary>
        public void NotifySharedXChanged()
        {
            PushXRangeToAxisVm();
            OnPropertyChanged(nameof(XVisibleRange));
        }

        public void NotifyTitleChanged() => OnPropertyChanged(nameof(Title));

        private static LogarithmicNumericAxisViewModel CreateLogAxisViewModel() =>
            new()
            {
                LogarithmicBase = 10,
                ScientificNotation = ScientificNotation.None,
            };

        private static void ApplyAdaptiveNumericLabels(AxisBaseViewModel axis)
        {
            axis.LabelProvider = AdaptiveNumericLabelProvider.Instance;
        }

        /// <summary>
        /// Rebuilds an axis only if it is missing or its log flag differs, so repeat calls with the
        /// same flags do nothing. A rebuilt X axis keeps its previous range and auto-range mode,
        /// while a rebuilt Y axis always starts with a fresh one-shot fit.
        /// </summary>
        public void EnsureAxes(bool logX, bool logY)
        {
            if (_xAxisVm == null || _xIsLog != logX)
            {
                var prevVisible = _xAxisVm?.VisibleRange;
                // Read before the old axis is detached; a first-time axis defaults to a one-shot
                // fit.
                var prevAutoRange = _xAxisVm?.AutoRange ?? SciChart.Charting.Visuals.Axes.AutoRange.Once;
                // Unsubscribes the old axis so its later range changes no longer reach this
                // adapter.
                DetachXAxisVm();
                _xIsLog = logX;
                _xAxisVm = logX
                    ? CreateLogAxisViewModel()
                    : new NumericAxisViewModel();
                ApplyAdaptiveNumericLabels(_xAxisVm);

                _xAxisVm.GrowBy = new DoubleRange(_defaultGrowBy, _defaultGrowBy);
                _xAxisVm.FontSize = 12;
                _xAxisVm.MaxAutoTicks = _maxAutoTicks;
                _xAxisVm.AutoRange = prevAutoRange;
                // An auto-fitting axis gets a null range so that it computes one itself. Otherwise
                // the old range is kept, for example 1 to 50 on an axis set to Never survives a
                // switch to log, with XVisibleRange used when there was none.
                _xAxisVm.VisibleRange = IsAutoFitting(prevAutoRange)
                    ? null
                    : prevVisible ?? XVisibleRange;
                // Subscribed only after the initial range is assigned, so that assignment is not
                // reported back as a user change.
                _xAxisVm.PropertyChanged += OnXAxisVmPropertyChanged;

                XAxes.Clear();
                XAxes.Add(_xAxisVm);
                if (!IsAutoFitting(prevAutoRange))
                {
                    // A fixed-range axis is brought in line with the shared or local range
                    // straight away.
                    PushXRangeToAxisVm();
                }
            }

            if (_yAxisVm == null || _yIsLog != logY)
            {
                _yIsLog = logY;
                _yAxisVm = logY
                    ? CreateLogAxisViewModel()
                    : new NumericAxisViewModel();
                ApplyAdaptiveNumericLabels(_yAxisVm);
                _yAxisVm.GrowBy = new DoubleRange(_defaultGrowBy, _defaultGrowBy);
                _yAxisVm.FontSize = 12;
                _yAxisVm.MaxAutoTicks = _maxAutoTicks;
                // Passing through Never and a null range makes the following assignment of Once a
                // real change of value, so a new fit is requested.
                _yAxisVm.AutoRange = SciChart.Charting.Visuals.Axes.AutoRange.Never;
                _yAxisVm.VisibleRange = null;
                _yAxisVm.AutoRange = SciChart.Charting.Visuals.Axes.AutoRange.Once;

                YAxes.Clear();
                YAxes.Add(_yAxisVm);
            }
        }

        /// <summary>
        /// Throws only if EnsureAxes has not run; the constructor runs it.
        /// </summary>
        public AxisBaseViewModel XAxisVm => _xAxisVm ?? throw new InvalidOperationException("X axis not initialized.");
        public AxisBaseViewModel YAxisVm => _yAxisVm ?? throw new InvalidOperationException("Y axis not initialized.");

        /// <summary>
        /// With autoRange set, the axis makes a fresh one-shot fit and the range argument is
        /// ignored. Otherwise fitting stops and the given range, even null, is applied as is.
        /// </summary>
        public void SetYRange(bool autoRange, IRange? range)
        {
            // Uses the current flags, so this only creates a missing axis and never rebuilds one.
            EnsureAxes(_xIsLog, _yIsLog);
            if (autoRange)
            {
                YAxisVm.AutoRange = SciChart.Charting.Visuals.Axes.AutoRange.Never;
                YAxisVm.VisibleRange = null;
                YAxisVm.AutoRange = SciChart.Charting.Visuals.Axes.AutoRange.Once;
            }
            else
            {
                YAxisVm.AutoRange = SciChart.Charting.Visuals.Axes.AutoRange.Never;
                YAxisVm.VisibleRange = range;
            }
        }

        public void SetXRange(bool autoRange, IRange? range)
        {
            EnsureAxes(_xIsLog, _yIsLog);
            if (autoRange)
            {
                // The guard covers only the reset steps; a range the axis reports after this
                // returns goes through OnXAxisVmPropertyChanged as usual.
                _syncingXFromHost = true;
                try
                {
                    XAxisVm.AutoRange = SciChart.Charting.Visuals.Axes.AutoRange.Never;
                    XAxisVm.VisibleRange = null;
                    XAxisVm.AutoRange = SciChart.Charting.Visuals.Axes.AutoRange.Once;
                }
                finally
                {
                    _syncingXFromHost = false;
                }
                return;
            }

            // Fitting stops even when range is null, in which case the axis keeps whatever range
            // it shows.
            XAxisVm.AutoRange = SciChart.Charting.Visuals.Axes.AutoRange.Never;
            if (range != null)
            {
                if (_host.LinkPrimaryXAxes)
                {
                    _host.SharedXRange = range;
                }
                else
                {
                    _localXRange = range;
                    OnPropertyChanged(nameof(XVisibleRange));
                }

                // When linked, this reads the new SharedXRange back from the host and applies it.
                PushXRangeToAxisVm();
            }
        }

        /// <summary>
        /// Counts Always and Once as auto-fitting; every other mode is treated as fixed.
        /// </summary>
        private static bool IsAutoFitting(SciChart.Charting.Visuals.Axes.AutoRange mode) =>
            mode == SciChart.Charting.Visuals.Axes.AutoRange.Always || mode == SciChart.Charting.Visuals.Axes.AutoRange.Once;

        private void DetachXAxisVm()
        {
            if (_xAxisVm != null)
            {
                _xAxisVm.PropertyChanged -= OnXAxisVmPropertyChanged;
            }
        }

        private void OnXAxisVmPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // A null property name means all properties changed, so it is handled like a
            // VisibleRange change.
            if (_syncingXFromHost || e.PropertyName is not (nameof(IAxisCoreViewModel.VisibleRange) or null))
            {
                return;
            }

            var vr = _xAxisVm?.VisibleRange;
            if (vr == null)
            {
                return;
            }

            // An auto-fitting axis reports ranges it computed itself. A one-shot fit is turned
            // into a fixed range and recorded (shared when linked); an Always axis keeps fitting
            // and is not copied out.
            if (_xAxisVm != null && IsAutoFitting(_xAxisVm.AutoRange))
            {
                if (_xAxisVm.AutoRange == SciChart.Charting.Visuals.Axes.AutoRange.Always)
                {
                    return;
                }

                _xAxisVm.AutoRange = SciChart.Charting.Visuals.Axes.AutoRange.Never;
            }

            if (_host.LinkPrimaryXAxes)
            {
                // Stores a DoubleRange copy rather than the axis's own object, and falls back to
                // the original when it cannot be converted. Unlike the unlinked branch, this one
                // does not compare ranges first.
                _host.SharedXRange = CloneNumericRange(vr) ?? vr;
            }
            else if (!Equals(_localXRange, vr))
            {
                _localXRange = vr;
                OnPropertyChanged(nameof(XVisibleRange));
                // The column bar width refresh is requested only on this unlinked path.
                _host.ScheduleAbsoluteColumnBarWidthRefresh();
            }
        }

        private void PushXRangeToAxisVm()
        {
            if (_xAxisVm == null)
            {
                return;
            }

            // Linked Once-fitting stops fitting so the shared range can be applied, while Always,
            // or unlinked auto-fitting, leaves the axis alone.
            if (IsAutoFitting(_xAxisVm.AutoRange))
            {
                if (!_host.LinkPrimaryXAxes || _xAxisVm.AutoRange == SciChart.Charting.Visuals.Axes.AutoRange.Always)
                {
                    return;
                }

                _xAxisVm.AutoRange = SciChart.Charting.Visuals.Axes.AutoRange.Never;
            }

            var range = XVisibleRange;
            // Skipping equal ranges avoids a pointless assignment and the property notification it
            // would raise.
            if (Equals(_xAxisVm.VisibleRange, range))
            {
                return;
            }

            _syncingXFromHost = true;
            try
            {
                _xAxisVm.VisibleRange = range;
            }
            finally
            {
                _syncingXFromHost = false;
            }
        }

        private static DoubleRange? CloneNumericRange(IRange range)
        {
            if (range.Min == null || range.Max == null)
            {
                return null;
            }

            try
            {
                var min = Convert.ToDouble(range.Min);
                var max = Convert.ToDouble(range.Max);
                return double.IsNaN(min) || double.IsNaN(max) ? null : new DoubleRange(min, max);
            }
            catch
            {
                return null;
            }
        }
    }
}
