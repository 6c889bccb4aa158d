/*
 * Keeps a set of chart surfaces, one per pane of the MultipaneChartModel found in DataContext, in
 * step with that model as it changes. Attaching the model subscribes to its collections, options,
 * axes, fonts, series and constant lines. Each change then does one of three things: it patches an
 * existing renderable in place, it reapplies styles or ranges, or it queues a deferred dispatcher
 * job whose "pending" flag folds a burst of requests into one run. RebuildAll creates one
 * MultipanePaneAdapter per pane and then applies axes, renderables, ranges, group membership and
 * constant lines in that order. Mouse handlers drive a crosshair inspect popup and two-way series
 * selection, and the export methods lay out the control and render it to PNG.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals;
using SciChart.Charting.Visuals.Axes;
using SciChart.Charting.Visuals.TradeChart;
using SciChart.Data.Model;

namespace ChartingMultipane.WPF
{
    /// <summary>
    /// Host UserControl for multiple SciChartSurface + SciChartVerticalGroup.
    /// </summary>
    [INotifyPropertyChanged]
    public partial class MultipaneXYChart2DUC : UserControl
    {
        /// <summary>
        /// A 1920 by 1080 size, in device-independent units, that callers can pass to
        /// PrepareForExport or PrepareExportLayout.
        /// </summary>
        public const double DefaultExportWidth = 1920;
        public const double DefaultExportHeight = 1080;

        /// <summary>
        /// Each instance builds its own Guid-suffixed ids (the "N" format gives 32 hex digits
        /// without dashes), so surfaces of separate hosts do not join each other's vertical,
        /// horizontal or mouse groups.
        /// </summary>
        public string VerticalChartGroupId { get; } = $"ChartingMultipane.Vertical.{Guid.NewGuid():N}";
        public string HorizontalChartGroupId { get; } = $"ChartingMultipane.Horizontal.{Guid.NewGuid():N}";
        public string SharedMouseGroupId { get; } = $"ChartingMultipane.SharedMouse.{Guid.NewGuid():N}";

        /// <summary>
        /// The model taken from DataContext. AttachChart sets it and DetachChart clears it; it
        /// stays null while DataContext is anything else, and most methods return early in that
        /// case.
        /// </summary>
        private MultipaneChartModel? _chart;
        /// <summary>
        /// PropertyChanged lambdas added to each pane by RebuildAll, kept by pane so that
        /// UnsubscribePaneHandlers can remove the exact delegates that were added.
        /// </summary>
        private readonly Dictionary<MultipanePaneModel, PropertyChangedEventHandler> _paneHandlers = new();
        /// <summary>
        /// Series objects this control subscribed to, kept so unsubscription also reaches series
        /// that have since left chart.Series.
        /// </summary>
        private readonly List<INotifyPropertyChanged> _subscribedSeries = new();
        private readonly List<INotifyPropertyChanged> _subscribedAxisOptions = new();
        /// <summary>
        /// One adapter per pane, in pane order. Several loops pair _paneAdapters[i] with the i-th
        /// surface from GetSurfacesInPaneOrder, so both lists are expected to share the same order.
        /// </summary>
        private readonly ObservableCollection<MultipanePaneAdapter> _paneAdapters = new();
        private readonly ObservableCollection<MultipaneLegendEntry> _legendEntries = new();
        /// <summary>
        /// Maps each model series to the renderable the factory built for it. Series the factory
        /// rejected have no entry, and in-place styling, selection, bar widths and inspect colours
        /// all look up through this map.
        /// </summary>
        private readonly Dictionary<MultipaneSeriesModel, IRenderableSeriesViewModel> _renderableBySeries = new();
        private readonly List<INotifyPropertyChanged> _subscribedConstantLines = new();
        /// <summary>
        /// Renderables built for constant lines. They share the adapters' ChartSeries with ordinary
        /// series, so this set is how RebuildConstantLineSeries removes only its own items and how
        /// selection code clears them.
        /// </summary>
        private readonly HashSet<IRenderableSeriesViewModel> _constantLineRenderables = new();
        /// <summary>
        /// Re-entrancy guard for RebuildAll. While it is set, the band-width and constant-line
        /// schedulers do nothing, and RebuildAll queues the constant-line work itself once the flag
        /// is cleared.
        /// </summary>
        private bool _isRebuilding;
        /// <summary>
        /// Each pending flag marks a dispatcher job already queued, so repeated requests before it
        /// runs add no second job; each job clears its own flag before doing its work.
        /// </summary>
        private bool _renderableSeriesRebuildPending;
        private bool _absoluteColumnBarWidthRefreshPending;
        private bool _chartGroupApplyPending;
        private bool _valueAxisBandSyncPending;
        private bool _constantLineSeriesRebuildPending;
        /// <summary>
        /// Set whenever constant lines need rebuilding, even when scheduling was skipped during a
        /// rebuild, so RebuildAll's tail can still queue the work.
        /// </summary>
        private bool _constantLinesDirty;
        /// <summary>
        /// Breaks the loop between writing the model's SelectedSeries and writing renderables'
        /// IsSelected: while it is set, the selection sync and apply methods return immediately.
        /// </summary>
        private bool _suppressSeriesSelectionSync;

        // Shared X-axis (primary XAxis).
        private IRange _sharedXRange = new DoubleRange(0, 1);
        /// <summary>
        /// Local copy of the model's LinkPrimaryXAxes. It is true when no model is attached and is
        /// pushed to adapters through NotifySharedXChanged.
        /// </summary>
        private bool _linkPrimaryXAxes = true;

        /// <summary>
        /// The toolkit generates public ChartTitleText, ChartTitleVisibility, ChartFooterText,
        /// ChartFooterVisibility and HostLegendVisibility properties that raise PropertyChanged.
        /// ApplyLegendAndTitlesFromOptions and RefreshUnifiedLegend write them.
        /// </summary>
        [ObservableProperty] private string _chartTitleText = string.Empty;
        [ObservableProperty] private Visibility _chartTitleVisibility = Visibility.Collapsed;
        [ObservableProperty] private string _chartFooterText = string.Empty;
        [ObservableProperty] private Visibility _chartFooterVisibility = Visibility.Collapsed;
        [ObservableProperty] private Visibility _hostLegendVisibility = Visibility.Collapsed;

        private readonly List<INotifyPropertyChanged> _subscribedFontOptions = new();

        /// <summary>
        /// Range handlers are lambdas, so each is stored next to the axis it was added to; that
        /// stored pair is the only way to remove it later.
        /// </summary>
        private readonly List<(INotifyPropertyChanged axis, PropertyChangedEventHandler handler)> _axisRangeHandlers = new();

        /// <summary>
        /// Exposes the same collection instance, so bindings see the in-place Clear and Add calls
        /// made by RefreshUnifiedLegend.
        /// </summary>
        public ObservableCollection<MultipaneLegendEntry> LegendEntries => _legendEntries;

        /// <summary>
        /// Setting this also resets LegendOrientation and LegendMargin through
        /// OnLegendPlacementChanged.
        /// </summary>
        public Dock LegendDock
        {
            get => (Dock)GetValue(LegendDockProperty);
            set => SetValue(LegendDockProperty, value);
        }

        public HorizontalAlignment LegendHorizontalAlignment
        {
            get => (HorizontalAlignment)GetValue(LegendHorizontalAlignmentProperty);
            set => SetValue(LegendHorizontalAlignmentProperty, value);
        }

        public VerticalAlignment LegendVerticalAlignment
        {
            get => (VerticalAlignment)GetValue(LegendVerticalAlignmentProperty);
            set => SetValue(LegendVerticalAlignmentProperty, value);
        }

        public Orientation LegendOrientation
        {
            get => (Orientation)GetValue(LegendOrientationProperty);
            set => SetValue(LegendOrientationProperty, value);
        }

        public Thickness LegendMargin
        {
            get => (Thickness)GetValue(LegendMarginProperty);
            set => SetValue(LegendMarginProperty, value);
        }

        // Panes stacked vertically → vertical chart group (shared X). Panes side-by-side → horizontal group (shared Y).
        public Orientation PaneOrientation
        {
            get => (Orientation)GetValue(PaneOrientationProperty);
            set => SetValue(PaneOrientationProperty, value);
        }

        /// <summary>
        /// Defaults to Bottom, which matches the Horizontal orientation and top margin of 6 given
        /// as defaults below.
        /// </summary>
        public static readonly DependencyProperty LegendDockProperty =
            DependencyProperty.Register(
                nameof(LegendDock),
                typeof(Dock),
                typeof(MultipaneXYChart2DUC),
                new PropertyMetadata(Dock.Bottom, OnLegendPlacementChanged));

        public static readonly DependencyProperty LegendHorizontalAlignmentProperty =
            DependencyProperty.Register(
                nameof(LegendHorizontalAlignment),
                typeof(HorizontalAlignment),
                typeof(MultipaneXYChart2DUC),
                new PropertyMetadata(HorizontalAlignment.Center));

        public static readonly DependencyProperty LegendVerticalAlignmentProperty =
            DependencyProperty.Register(
                nameof(LegendVerticalAlignment),
                typeof(VerticalAlignment),
                typeof(MultipaneXYChart2DUC),
                new PropertyMetadata(VerticalAlignment.Center));

        public static readonly DependencyProperty LegendOrientationProperty =
            DependencyProperty.Register(
                nameof(LegendOrientation),
                typeof(Orientation),
                typeof(MultipaneXYChart2DUC),
                new PropertyMetadata(Orientation.Horizontal));

        public static readonly DependencyProperty LegendMarginProperty =
            DependencyProperty.Register(
                nameof(LegendMargin),
                typeof(Thickness),
                typeof(MultipaneXYChart2DUC),
                new PropertyMetadata(new Thickness(0, 6, 0, 0)));

        /// <summary>
        /// Defaults to Vertical (shared X). A change reassigns every surface's chart group on a
        /// deferred pass.
        /// </summary>
        public static readonly DependencyProperty PaneOrientationProperty =
            DependencyProperty.Register(
                nameof(PaneOrientation),
                typeof(Orientation),
                typeof(MultipaneXYChart2DUC),
                new PropertyMetadata(Orientation.Vertical, OnPaneOrientationChanged));

        /// <summary>
        /// Layout-dependent work is tied to size changes: column widths in pixels, aligned
        /// value-axis bands and constant-line spans are all queued again when the control resizes.
        /// </summary>
        public MultipaneXYChart2DUC()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            Loaded += OnLoaded;
            SizeChanged += (_, _) =>
            {
                ScheduleAbsoluteColumnBarWidthRefresh();
                ScheduleSynchronizeValueAxisBandWidths();
                // The null-lifted comparison is false when no model is attached, so constant lines
                // are only rebuilt when a model with at least one line exists.
                if (_chart?.ConstantLines.Count > 0)
                {
                    ScheduleConstantLineSeriesRebuild();
                }
            };
        }

        /// <summary>
        /// The regrouping is deferred rather than done here, so it runs after layout has had a
        /// chance to create or update the surfaces.
        /// </summary>
        private static void OnPaneOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MultipaneXYChart2DUC uc)
            {
                uc.ScheduleChartGroupApply();
            }
        }

        /// <summary>
        /// SetCurrentValue changes the effective value without replacing any local value or binding
        /// on LegendOrientation and LegendMargin. Left and Right dock give a vertical legend, and
        /// the 6-unit margin goes on the side facing the chart: Dock.Left gives a right margin of
        /// 6. Any other value falls back to the Bottom margin.
        /// </summary>
        private static void OnLegendPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not MultipaneXYChart2DUC uc || e.NewValue is not Dock dock)
            {
                return;
            }

            uc.SetCurrentValue(LegendOrientationProperty,
                dock == Dock.Left || dock == Dock.Right
                    ? Orientation.Vertical
                    : Orientation.Horizontal);

            uc.SetCurrentValue(LegendMarginProperty, dock switch
            {
                Dock.Top => new Thickness(0, 0, 0, 6),
                Dock.Bottom => new Thickness(0, 6, 0, 0),
                Dock.Left => new Thickness(0, 0, 6, 0),
                Dock.Right => new Thickness(6, 0, 0, 0),
                _ => new Thickness(0, 6, 0, 0),
            });
        }

        /// <summary>
        /// A model attached before the control loaded is only built here, because
        /// OnDataContextChanged rebuilds only when IsLoaded is true. The adapter count check avoids
        /// building twice.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_chart != null && _paneAdapters.Count == 0)
            {
                RebuildAll();
            }
        }

        /// <summary>
        /// A change only notifies the adapters; no rebuild happens, and setting the same value does
        /// nothing.
        /// </summary>
        public bool LinkPrimaryXAxes
        {
            get => _linkPrimaryXAxes;
            set
            {
                if (_linkPrimaryXAxes == value) return;
                _linkPrimaryXAxes = value;
                OnPropertyChanged(nameof(LinkPrimaryXAxes));
                foreach (var adapter in _paneAdapters)
                {
                    adapter.NotifySharedXChanged();
                }
            }
        }

        /// <summary>
        /// Uses reference equality, so assigning a new DoubleRange with the same bounds still
        /// notifies adapters and queues a column-width refresh.
        /// </summary>
        public IRange SharedXRange
        {
            get => _sharedXRange;
            set
            {
                if (ReferenceEquals(_sharedXRange, value)) return;
                _sharedXRange = value;
                OnPropertyChanged(nameof(SharedXRange));
                foreach (var adapter in _paneAdapters)
                {
                    adapter.NotifySharedXChanged();
                }
                ScheduleAbsoluteColumnBarWidthRefresh();
            }
        }

        public ObservableCollection<MultipanePaneAdapter> PaneAdapters => _paneAdapters;

        /// <summary>
        /// Surfaces are found under ChartGroup by the helper and copied into a list, so callers
        /// hold a snapshot of the current set.
        /// </summary>
        public IReadOnlyList<SciChartSurface> GetSurfacesInPaneOrder() =>
            MultipaneChartHelpers.FindSurfaces(ChartGroup).ToList();

        /// <summary>
        /// Each ZoomExtents runs inside SuspendUpdates, so every surface redraws once. The fixed X
        /// and Y ranges from the model are applied afterwards because zooming to extents replaces
        /// them.
        /// </summary>
        public void ZoomAll()
        {
            foreach (var surface in GetSurfacesInPaneOrder())
            {
                using (surface.SuspendUpdates())
                {
                    surface.ZoomExtents();
                }
            }

            ApplyPrimaryXRange();
            ApplyYRangesFromOptions();
            ScheduleSynchronizeValueAxisBandWidths();
        }

        /// <summary>
        /// ApplicationIdle runs after layout and rendering work at higher priorities, so surfaces
        /// have their data and sizes before zooming.
        /// </summary>
        private void ScheduleZoomAllAfterLayout()
        {
            Dispatcher.BeginInvoke(new Action(ZoomAll), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Skipped during RebuildAll. The rebuild queues ScheduleChartGroupApply, and that job
        /// calls this method again once the rebuild has finished.
        /// </summary>
        internal void ScheduleSynchronizeValueAxisBandWidths()
        {
            if (_valueAxisBandSyncPending || _isRebuilding)
            {
                return;
            }

            _valueAxisBandSyncPending = true;
            // The flag is cleared before synchronizing, so a request made during the sync queues a
            // new pass instead of being lost.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _valueAxisBandSyncPending = false;
                SynchronizeValueAxisBandWidths();
            }), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// With one pane or one surface there is nothing to align. The predicate tells the helper
        /// which panes show a Y axis; an index beyond the adapters counts as hidden.
        /// </summary>
        private void SynchronizeValueAxisBandWidths()
        {
            if (_chart == null || _paneAdapters.Count <= 1)
            {
                return;
            }

            var surfaces = GetSurfacesInPaneOrder();
            if (surfaces.Count <= 1)
            {
                return;
            }

            MultipaneChartHelpers.SynchronizeValueAxisBandSizes(
                surfaces,
                i => i < _paneAdapters.Count && _paneAdapters[i].Pane.ShowYAxis);
        }

        /// <summary>
        /// Reflow host + all surfaces for off-screen export at the requested size.
        /// </summary>
        public void PrepareExportLayout(double width, double height)
        {
            // Sets Width and Height as local values and leaves them in place afterwards. The
            // synchronous Measure, Arrange and UpdateLayout give a control that is not on screen
            // real ActualWidth and ActualHeight before rendering.
            Width = width;
            Height = height;
            Measure(new Size(width, height));
            Arrange(new Rect(0, 0, width, height));
            UpdateLayout();
        }

        /// <summary>
        /// Zooms right away instead of after idle, because an export needs the extents applied
        /// before the render that follows.
        /// </summary>
        public void PrepareForExport(double width, double height)
        {
            PrepareExportLayout(width, height);
            ZoomAll();
        }

        /// <summary>
        /// Alpha 247 makes the background nearly opaque. The foreground is set through the
        /// inherited TextElement property, so text inside the border picks it up without being set
        /// one element at a time.
        /// </summary>
        public void ApplyInspectPopupTheme(bool isDarkTheme)
        {
            if (isDarkTheme)
            {
                InspectPopupBorder.Background = new SolidColorBrush(Color.FromArgb(247, 45, 45, 48));
                InspectPopupBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(102, 102, 102));
                TextElement.SetForeground(InspectPopupBorder, Brushes.White);
            }
            else
            {
                InspectPopupBorder.Background = new SolidColorBrush(Color.FromArgb(247, 255, 255, 255));
                InspectPopupBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(102, 102, 102));
                TextElement.SetForeground(InspectPopupBorder, Brushes.Black);
            }
        }

        /// <summary>
        /// Renders the whole multipane group to PNG without moving surfaces into a new tree.
        /// </summary>
        public MemoryStream? TryExportGroupToPng()
        {
            // Takes the larger of actual and desired size, so a control that was only measured
            // still exports. Anything under one unit wide or high returns null with no changes
            // made.
            var exportBorder = ChartExportBorder;
            var width = Math.Max(exportBorder.ActualWidth, exportBorder.DesiredSize.Width);
            var height = Math.Max(exportBorder.ActualHeight, exportBorder.DesiredSize.Height);
            if (width < 1 || height < 1)
            {
                return null;
            }

            // Every visual changed for the export is saved first and restored in the finally
            // block, even when rendering or encoding throws.
            var savedBorderBrush = ChartExportBorder.BorderBrush;
            var savedBorderThickness = ChartExportBorder.BorderThickness;
            var savedBackground = ChartExportBorder.Background;
            var savedUcBackground = Background;
            var savedSurfaceBorders = GetSurfacesInPaneOrder()
                .Select(s => (Surface: s, s.BorderBrush, s.BorderThickness))
                .ToList();

            try
            {
                // The image gets a white background and a black one-unit frame, and the
                // per-surface borders are hidden so that only the outer frame is drawn.
                Background = Brushes.White;
                ChartExportBorder.Background = Brushes.White;
                ChartExportBorder.BorderBrush = Brushes.Black;
                ChartExportBorder.BorderThickness = new Thickness(1);
                foreach (var surface in GetSurfacesInPaneOrder())
                {
                    surface.BorderBrush = Brushes.Transparent;
                    surface.BorderThickness = new Thickness(0);
                }

                // Layout runs again so the new border thickness is in effect before the bitmap is
                // rendered.
                exportBorder.UpdateLayout();
                // At 96 DPI one unit is one pixel, and Ceiling rounds partial pixels up: a width
                // of 800.4 gives 801 pixels.
                var pixelWidth = (int)Math.Ceiling(width);
                var pixelHeight = (int)Math.Ceiling(height);
                var bitmap = new RenderTargetBitmap(pixelWidth, pixelHeight, 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(exportBorder);

                // The stream is rewound to 0 so the caller can read the PNG from the start; the
                // caller owns and disposes it.
                var stream = new MemoryStream();
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                encoder.Save(stream);
                stream.Position = 0;
                return stream;
            }
            finally
            {
                Background = savedUcBackground;
                ChartExportBorder.Background = savedBackground;
                ChartExportBorder.BorderBrush = savedBorderBrush;
                ChartExportBorder.BorderThickness = savedBorderThickness;
                foreach (var (surface, brush, thickness) in savedSurfaceBorders)
                {
                    surface.BorderBrush = brush;
                    surface.BorderThickness = thickness;
                }
            }
        }

        /// <summary>
        /// The old model is always detached first. A new value that is not a MultipaneChartModel
        /// leaves no model, and RebuildAll then just clears. Before load, building is left to
        /// OnLoaded.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DetachChart();
            if (e.NewValue is MultipaneChartModel model)
            {
                AttachChart(model);
            }

            if (IsLoaded)
            {
                RebuildAll();
            }
        }

        /// <summary>
        /// Both axis collections share one handler. Each Subscribe method unsubscribes its own list
        /// first, so calling AttachChart after DetachChart never doubles a subscription.
        /// </summary>
        private void AttachChart(MultipaneChartModel chart)
        {
            _chart = chart;
            chart.Panes.CollectionChanged += OnPanesCollectionChanged;
            chart.Series.CollectionChanged += OnSeriesCollectionChanged;
            chart.YAxes.CollectionChanged += OnAxesCollectionChanged;
            chart.XAxes.CollectionChanged += OnAxesCollectionChanged;
            chart.ConstantLines.CollectionChanged += OnConstantLinesCollectionChanged;
            chart.Options.PropertyChanged += OnOptionsPropertyChanged;
            chart.PropertyChanged += OnChartModelPropertyChanged;
            LinkPrimaryXAxes = chart.LinkPrimaryXAxes;
            SubscribeSeriesOptions();
            SubscribeAxisOptions();
            SubscribeFontOptions();
            SubscribeAxisRangeHandlers();
            SubscribeConstantLines();
        }

        /// <summary>
        /// Undoes AttachChart in reverse and drops every adapter, renderable map entry and legend
        /// entry. It does nothing when no model is attached.
        /// </summary>
        private void DetachChart()
        {
            if (_chart == null) return;
            _chart.Panes.CollectionChanged -= OnPanesCollectionChanged;
            _chart.Series.CollectionChanged -= OnSeriesCollectionChanged;
            _chart.YAxes.CollectionChanged -= OnAxesCollectionChanged;
            _chart.XAxes.CollectionChanged -= OnAxesCollectionChanged;
            _chart.ConstantLines.CollectionChanged -= OnConstantLinesCollectionChanged;
            _chart.Options.PropertyChanged -= OnOptionsPropertyChanged;
            _chart.PropertyChanged -= OnChartModelPropertyChanged;
            UnsubscribePaneHandlers();
            UnsubscribeSeriesOptions();
            UnsubscribeAxisOptions();
            UnsubscribeFontOptions();
            UnsubscribeAxisRangeHandlers();
            UnsubscribeConstantLines();
            _constantLineRenderables.Clear();
            _chart = null;
            _paneAdapters.Clear();
            _renderableBySeries.Clear();
            _legendEntries.Clear();
            HostLegendVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// A null property name means all properties changed, so both blocks run. With no model,
        /// LinkPrimaryXAxes falls back to true.
        /// </summary>
        private void OnChartModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(MultipaneChartModel.LinkPrimaryXAxes) || e.PropertyName == null)
            {
                LinkPrimaryXAxes = _chart?.LinkPrimaryXAxes ?? true;
            }

            // When SyncSelectedSeriesFromRenderables sets SelectedSeries, the suppress flag makes
            // ApplySelectedSeriesToRenderables return at once, so the selection does not bounce
            // back.
            if (e.PropertyName == nameof(MultipaneChartModel.SelectedSeries) || e.PropertyName == null)
            {
                ApplySelectedSeriesToRenderables();
            }
        }

        /// <summary>
        /// Unsubscribing first makes repeated calls safe, for example after the series collection
        /// changed.
        /// </summary>
        private void SubscribeSeriesOptions()
        {
            UnsubscribeSeriesOptions();
            if (_chart == null) return;
            foreach (var series in _chart.Series)
            {
                series.PropertyChanged += OnSeriesOptionsPropertyChanged;
                _subscribedSeries.Add(series);
            }
        }

        private void UnsubscribeSeriesOptions()
        {
            foreach (var series in _subscribedSeries)
            {
                series.PropertyChanged -= OnSeriesOptionsPropertyChanged;
            }
            _subscribedSeries.Clear();
        }

        private void SubscribeConstantLines()
        {
            UnsubscribeConstantLines();
            if (_chart == null) return;
            foreach (var line in _chart.ConstantLines)
            {
                line.PropertyChanged += OnConstantLinePropertyChanged;
                _subscribedConstantLines.Add(line);
            }
        }

        private void UnsubscribeConstantLines()
        {
            foreach (var line in _subscribedConstantLines)
            {
                line.PropertyChanged -= OnConstantLinePropertyChanged;
            }
            _subscribedConstantLines.Clear();
        }

        private void SubscribeAxisOptions()
        {
            UnsubscribeAxisOptions();
            if (_chart == null) return;
            foreach (var axis in _chart.YAxes)
            {
                TrackAxisOptions(axis.Options);
            }

            foreach (var axis in _chart.XAxes)
            {
                TrackAxisOptions(axis.Options);
            }

            TrackAxisOptions(_chart.Options.YAxis.Options);
            TrackAxisOptions(_chart.Options.XAxis.Options);
        }

        /// <summary>
        /// A null options object is ignored. Subscription goes through the interface so the same
        /// list can also hold objects of other types.
        /// </summary>
        private void TrackAxisOptions(MultipaneAxisOptions? options)
        {
            INotifyPropertyChanged? notifier = options;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnAxisOptionsPropertyChanged;
                _subscribedAxisOptions.Add(notifier);
            }
        }

        private void UnsubscribeAxisOptions()
        {
            foreach (var axis in _subscribedAxisOptions)
            {
                axis.PropertyChanged -= OnAxisOptionsPropertyChanged;
            }
            _subscribedAxisOptions.Clear();
        }

        /// <summary>
        /// Watches the chart title and footer fonts, the title fonts of both default axes, and each
        /// listed axis's title font.
        /// </summary>
        private void SubscribeFontOptions()
        {
            UnsubscribeFontOptions();
            if (_chart == null) return;
            var opts = _chart.Options;
            TrackFontOptions(opts.TitleFont);
            TrackFontOptions(opts.FooterFont);
            TrackFontOptions(opts.XAxis.Options.TitleFont);
            TrackFontOptions(opts.YAxis.Options.TitleFont);
            foreach (var axis in _chart.YAxes)
            {
                TrackFontOptions(axis.Options.TitleFont);
            }

            foreach (var axis in _chart.XAxes)
            {
                TrackFontOptions(axis.Options.TitleFont);
            }
        }

        private void TrackFontOptions(MultipaneFontOptions? font)
        {
            INotifyPropertyChanged? notifier = font;
            if (notifier != null)
            {
                notifier.PropertyChanged += OnFontOptionsPropertyChanged;
                _subscribedFontOptions.Add(notifier);
            }
        }

        private void UnsubscribeFontOptions()
        {
            foreach (var font in _subscribedFontOptions)
            {
                font.PropertyChanged -= OnFontOptionsPropertyChanged;
            }
            _subscribedFontOptions.Clear();
        }

        /// <summary>
        /// Watches every listed X and Y axis model and the two default axis models for changes to
        /// Min and Max.
        /// </summary>
        private void SubscribeAxisRangeHandlers()
        {
            UnsubscribeAxisRangeHandlers();
            if (_chart == null) return;
            foreach (var axis in _chart.YAxes)
            {
                MonitorAxisRange(axis);
            }

            foreach (var axis in _chart.XAxes)
            {
                MonitorAxisRange(axis);
            }

            MonitorAxisRange(_chart.Options.YAxis);
            MonitorAxisRange(_chart.Options.XAxis);
        }

        /// <summary>
        /// Each axis gets its own lambda. A Min or Max change, or a null name, reapplies both the X
        /// and Y ranges, because the handler does not check which kind of axis sent it, and then
        /// rebuilds constant lines, whose spans come from these ranges. RunOnUiThread lets the
        /// model change on another thread.
        /// </summary>
        private void MonitorAxisRange(MultipaneAxisModel? axis)
        {
            INotifyPropertyChanged? notifier = axis;
            if (notifier == null)
            {
                return;
            }

            PropertyChangedEventHandler handler = (_, evt) =>
            {
                if (evt.PropertyName is nameof(MultipaneAxisModel.Min)
                    or nameof(MultipaneAxisModel.Max)
                    or null)
                {
                    RunOnUiThread(() =>
                    {
                        ApplyPrimaryXRange();
                        ApplyYRangesFromOptions();
                        ScheduleConstantLineSeriesRebuild();
                    });
                }
            };
            notifier.PropertyChanged += handler;
            _axisRangeHandlers.Add((notifier, handler));
        }

        private void UnsubscribeAxisRangeHandlers()
        {
            foreach (var (axis, handler) in _axisRangeHandlers)
            {
                axis.PropertyChanged -= handler;
            }
            _axisRangeHandlers.Clear();
        }

        private void UnsubscribePaneHandlers()
        {
            foreach (var (pane, handler) in _paneHandlers)
            {
                pane.PropertyChanged -= handler;
            }
            _paneHandlers.Clear();
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so a caller on another thread waits until the action
        /// has run on the UI thread.
        /// </summary>
        private void RunOnUiThread(Action action)
        {
            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Any change to the pane list, whatever its kind, rebuilds every adapter.
        /// </summary>
        private void OnPanesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            RunOnUiThread(RebuildAll);
        }

        /// <summary>
        /// A changed axis list brings new or removed axis objects, so option, font and range
        /// subscriptions are rebuilt before the panes are.
        /// </summary>
        private void OnAxesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                SubscribeAxisOptions();
                SubscribeFontOptions();
                SubscribeAxisRangeHandlers();
                RebuildAll();
            });
        }

        /// <summary>
        /// A series change only queues a renderable rebuild, so adding many series in a row leads
        /// to one rebuild.
        /// </summary>
        private void OnSeriesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            ScheduleRenderableSeriesRebuild();
        }

        /// <summary>
        /// Line subscriptions are refreshed first so that lines just added report their own
        /// property changes.
        /// </summary>
        private void OnConstantLinesCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            SubscribeConstantLines();
            ScheduleConstantLineSeriesRebuild();
        }

        private void OnConstantLinePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            ScheduleConstantLineSeriesRebuild();
        }

        /// <summary>
        /// The dirty mark comes before the early return, so a request dropped during a rebuild is
        /// still seen by RebuildAll's tail. The job checks the model and the rebuild flag again,
        /// because either may have changed before it runs.
        /// </summary>
        private void ScheduleConstantLineSeriesRebuild()
        {
            _constantLinesDirty = true;
            if (_constantLineSeriesRebuildPending || _isRebuilding)
            {
                return;
            }

            _constantLineSeriesRebuildPending = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _constantLineSeriesRebuildPending = false;
                if (_chart == null || _isRebuilding)
                {
                    return;
                }

                RebuildConstantLineSeries();
            }), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Runs at DataBind priority, which is higher than Loaded, so renderables exist before the
        /// Loaded-priority jobs this method queues. RebuildRenderableSeries empties ChartSeries,
        /// constant lines included, which is why constant lines and column widths are queued again
        /// at the end. Series subscriptions are refreshed first because the collection may have
        /// changed.
        /// </summary>
        private void ScheduleRenderableSeriesRebuild()
        {
            if (_renderableSeriesRebuildPending)
            {
                return;
            }

            _renderableSeriesRebuildPending = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _renderableSeriesRebuildPending = false;
                if (_chart == null)
                {
                    return;
                }

                SubscribeSeriesOptions();
                RebuildRenderableSeries();
                ApplyAxisStyleFromOptions();
                ApplyPrimaryXRange();
                ApplyYRangesFromOptions();
                ScheduleZoomAllAfterLayout();
                RefreshUnifiedLegend();
                ScheduleAbsoluteColumnBarWidthRefresh();
                ScheduleConstantLineSeriesRebuild();
            }), DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Three tiers of cost. A crosshair flag change only updates the adapters, a style property
        /// is patched on the existing renderable, and anything else rebuilds every renderable.
        /// </summary>
        private void OnSeriesOptionsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (e.PropertyName == nameof(MultipaneSeriesModel.CrosshairEnabled))
                {
                    ApplyCrosshairEnabled();
                    return;
                }

                if (sender is MultipaneSeriesModel series && TryApplySeriesStyleInPlace(series, e.PropertyName))
                {
                    return;
                }

                ScheduleRenderableSeriesRebuild();
            });
        }

        /// <summary>
        /// Only the listed properties, or null for all of them, can be handled in place. Any other
        /// property, a series with no renderable, or a renderable type outside the four handled
        /// returns false, and the caller then rebuilds.
        /// </summary>
        private bool TryApplySeriesStyleInPlace(MultipaneSeriesModel series, string? propertyName)
        {
            switch (propertyName)
            {
                case null:
                case nameof(MultipaneSeriesModel.Color):
                case nameof(MultipaneSeriesModel.StrokeThickness):
                case nameof(MultipaneSeriesModel.StrokeDashArray):
                case nameof(MultipaneSeriesModel.ShowInLegend):
                case nameof(MultipaneSeriesModel.ShowLabels):
                case nameof(MultipaneSeriesModel.MarkerSize):
                case nameof(MultipaneSeriesModel.SeriesName):
                case nameof(MultipaneSeriesModel.ShowMarkers):
                case nameof(MultipaneSeriesModel.MarkerTypeName):
                case nameof(MultipaneSeriesModel.BarWidth):
                    break;
                default:
                    return false;
            }

            if (!_renderableBySeries.TryGetValue(series, out var renderable))
            {
                return false;
            }

            return renderable switch
            {
                LineRenderableSeriesViewModel line => ApplyLineStyleInPlace(series, line, propertyName),
                ColumnRenderableSeriesViewModel column => ApplyColumnStyleInPlace(series, column, propertyName),
                StackedColumnRenderableSeriesViewModel stacked => ApplyStackedColumnStyleInPlace(series, stacked, propertyName),
                MountainRenderableSeriesViewModel mountain => ApplyMountainStyleInPlace(series, mountain, propertyName),
                _ => false,
            };
        }

        /// <summary>
        /// BarWidth does not affect a line, so it counts as handled with no change.
        /// </summary>
        private bool ApplyLineStyleInPlace(MultipaneSeriesModel series, LineRenderableSeriesViewModel line, string? propertyName)
        {
            if (propertyName == nameof(MultipaneSeriesModel.BarWidth))
            {
                return true;
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.Color))
            {
                line.Stroke = series.Color;
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.StrokeThickness))
            {
                // Zero or negative thickness means 2; other values are rounded and kept at least
                // 1. For example 0.4 gives 1 and 2.6 gives 3, and because Math.Round rounds halves
                // to even, 2.5 gives 2.
                line.StrokeThickness = (int)Math.Max(1, Math.Round(series.StrokeThickness > 0 ? series.StrokeThickness : 2));
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.StrokeDashArray))
            {
                // An empty or null dash array becomes null, which draws a solid line.
                line.StrokeDashArray = series.StrokeDashArray is { Length: > 0 } dash ? dash : null;
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.ShowLabels))
            {
                line.ShowDataLabels = series.ShowLabels;
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.SeriesName))
            {
                // The name is stored on the data series, so a renderable without one keeps no
                // name.
                if (line.DataSeries != null)
                {
                    line.DataSeries.SeriesName = series.SeriesName;
                }
            }

            // Colour is in this list because markers are built from the series colour. The
            // HighlightPoints option turns markers on even when the series hides them.
            if (propertyName == null
                || propertyName == nameof(MultipaneSeriesModel.ShowMarkers)
                || propertyName == nameof(MultipaneSeriesModel.MarkerSize)
                || propertyName == nameof(MultipaneSeriesModel.MarkerTypeName)
                || propertyName == nameof(MultipaneSeriesModel.Color))
            {
                var highlightPoints = _chart?.Options.HighlightPoints ?? false;
                var showMarkers = series.ShowMarkers || highlightPoints;
                line.PointMarker = showMarkers
                    ? ChartingStyleHelpers.CreatePointMarker(
                        series.MarkerTypeName,
                        series.MarkerSize,
                        series.Color)
                    : null;
            }

            RefreshLegendIfNeeded(series, propertyName);
            return true;
        }

        /// <summary>
        /// A BarWidth or ShowLabels change, or a rename while labels are shown, returns false so
        /// the caller rebuilds this column. The fill comes from ResolveSeriesFill so a selected
        /// column keeps its hatch. Thickness defaults to 1, not 2 as for lines.
        /// </summary>
        private bool ApplyColumnStyleInPlace(MultipaneSeriesModel series, ColumnRenderableSeriesViewModel column, string? propertyName)
        {
            if (propertyName == nameof(MultipaneSeriesModel.BarWidth)
                || propertyName == nameof(MultipaneSeriesModel.ShowLabels)
                || (propertyName == nameof(MultipaneSeriesModel.SeriesName) && series.ShowLabels))
            {
                return false;
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.Color))
            {
                column.Stroke = series.Color;
                column.Fill = ResolveSeriesFill(series);
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.StrokeThickness))
            {
                column.StrokeThickness = (int)Math.Max(1, Math.Round(series.StrokeThickness > 0 ? series.StrokeThickness : 1));
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.SeriesName))
            {
                if (column.DataSeries != null)
                {
                    column.DataSeries.SeriesName = series.SeriesName;
                }
            }

            // Only a full refresh recomputes the pixel bar width; a change to one property in this
            // method does not affect it.
            if (propertyName == null)
            {
                ScheduleAbsoluteColumnBarWidthRefresh();
            }

            RefreshLegendIfNeeded(series, propertyName);
            return true;
        }

        /// <summary>
        /// Unlike plain columns, BarWidth is applied in place here as a DataPointWidth ratio.
        /// ShowLabels is only copied on a full refresh, because a ShowLabels change alone returns
        /// false first.
        /// </summary>
        private bool ApplyStackedColumnStyleInPlace(MultipaneSeriesModel series, StackedColumnRenderableSeriesViewModel stacked, string? propertyName)
        {
            if (propertyName == nameof(MultipaneSeriesModel.ShowLabels)
                || (propertyName == nameof(MultipaneSeriesModel.SeriesName) && series.ShowLabels))
            {
                return false;
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.Color))
            {
                stacked.Stroke = series.Color;
                stacked.Fill = ResolveSeriesFill(series);
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.StrokeThickness))
            {
                stacked.StrokeThickness = (int)Math.Max(1, Math.Round(series.StrokeThickness > 0 ? series.StrokeThickness : 1));
            }

            if (propertyName == null)
            {
                stacked.ShowDataLabels = series.ShowLabels;
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.SeriesName))
            {
                if (stacked.DataSeries != null)
                {
                    stacked.DataSeries.SeriesName = series.SeriesName;
                }
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.BarWidth))
            {
                stacked.DataPointWidth = MultipaneSeriesFactory.ResolveStackedBarWidthRatio(series);
            }

            RefreshLegendIfNeeded(series, propertyName);
            return true;
        }

        /// <summary>
        /// BarWidth does not apply to mountains. The fill uses the series colour at alpha 128,
        /// about half opaque, beneath a stroke of the full colour.
        /// </summary>
        private bool ApplyMountainStyleInPlace(MultipaneSeriesModel series, MountainRenderableSeriesViewModel mountain, string? propertyName)
        {
            if (propertyName == nameof(MultipaneSeriesModel.BarWidth))
            {
                return true;
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.Color))
            {
                mountain.Stroke = series.Color;
                mountain.Fill = MultipaneSeriesFactory.CreateSeriesFill(
                    series.Color,
                    128);
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.StrokeThickness))
            {
                mountain.StrokeThickness = (int)Math.Max(1, Math.Round(series.StrokeThickness > 0 ? series.StrokeThickness : 2));
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.StrokeDashArray))
            {
                mountain.StrokeDashArray = series.StrokeDashArray is { Length: > 0 } dash ? dash : null;
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.ShowLabels))
            {
                mountain.ShowDataLabels = series.ShowLabels;
            }

            if (propertyName == null || propertyName == nameof(MultipaneSeriesModel.SeriesName))
            {
                if (mountain.DataSeries != null)
                {
                    mountain.DataSeries.SeriesName = series.SeriesName;
                }
            }

            RefreshLegendIfNeeded(series, propertyName);
            return true;
        }

        /// <summary>
        /// The legend only depends on visibility, colour and name, so other style changes leave it
        /// alone.
        /// </summary>
        private void RefreshLegendIfNeeded(MultipaneSeriesModel series, string? propertyName)
        {
            if (propertyName == nameof(MultipaneSeriesModel.ShowInLegend)
                || propertyName == nameof(MultipaneSeriesModel.Color)
                || propertyName == nameof(MultipaneSeriesModel.SeriesName)
                || propertyName == null)
            {
                RefreshUnifiedLegend();
            }
        }

        /// <summary>
        /// Font changes can affect the chart titles, the legend and the axis titles, so both are
        /// reapplied whichever font object changed.
        /// </summary>
        private void OnFontOptionsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                ApplyLegendAndTitlesFromOptions();
                ApplyAxisStyleFromOptions();
            });
        }

        /// <summary>
        /// Only the listed options restyle the axes. Range changes come through MonitorAxisRange on
        /// the axis model, and title fonts come through the font handler.
        /// </summary>
        private void OnAxisOptionsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (e.PropertyName is nameof(MultipaneAxisOptions.Alignment)
                    or nameof(MultipaneAxisOptions.IsVisible)
                    or nameof(MultipaneAxisOptions.GridLinesVisible)
                    or nameof(MultipaneAxisOptions.TickmarksVisible)
                    or nameof(MultipaneAxisOptions.GridLinesMinorVisible)
                    or nameof(MultipaneAxisOptions.TickmarksMinorVisible)
                    or nameof(MultipaneAxisOptions.Reverse)
                    or nameof(MultipaneAxisOptions.Logarithmic)
                    or nameof(MultipaneAxisOptions.Interlaced)
                    or nameof(MultipaneAxisOptions.IsLabelVisible)
                    or nameof(MultipaneAxisOptions.TitleVisible)
                    or nameof(MultipaneAxisOptions.Title)
                    or null)
                {
                    ApplyAxisStyleFromOptions();
                }
            });
        }

        /// <summary>
        /// Each block tests the property name on its own, so a null name runs every block except
        /// the SwapAxes one, which only matches its own name.
        /// </summary>
        private void OnOptionsPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            RunOnUiThread(() =>
            {
                if (e.PropertyName is nameof(MultipaneChartOptions.ShowCrosshair)
                    or nameof(MultipaneChartOptions.ShowOnlyInFocusedPane)
                    or null)
                {
                    ApplyCrosshairEnabled();
                }

                if (e.PropertyName is nameof(MultipaneChartOptions.EnableSeriesSelection) or null)
                {
                    ApplySelectedSeriesToRenderables();
                }

                if (e.PropertyName is nameof(MultipaneChartOptions.MinX)
                    or nameof(MultipaneChartOptions.MaxX)
                    or null)
                {
                    ApplyPrimaryXRange();
                }

                if (e.PropertyName is nameof(MultipaneChartOptions.MinY)
                    or nameof(MultipaneChartOptions.MaxY)
                    or null)
                {
                    ApplyYRangesFromOptions();
                }

                if (e.PropertyName is nameof(MultipaneChartOptions.XTitle)
                    or null)
                {
                    ApplyAxisStyleFromOptions();
                    ScheduleAbsoluteColumnBarWidthRefresh();
                    // The chart group is only reapplied on a full refresh; an XTitle change alone
                    // does not regroup surfaces.
                    if (e.PropertyName == null)
                    {
                        ScheduleChartGroupApply();
                    }
                }

                if (e.PropertyName == nameof(MultipaneChartOptions.SwapAxes))
                {
                    ApplySwapAxesChanged();
                }

                if (e.PropertyName is nameof(MultipaneChartOptions.ShowLegend)
                    or nameof(MultipaneChartOptions.ChartTitle)
                    or nameof(MultipaneChartOptions.ChartTitleVisible)
                    or nameof(MultipaneChartOptions.ChartFooter)
                    or nameof(MultipaneChartOptions.ChartFooterVisible)
                    or nameof(MultipaneChartOptions.HighlightPoints)
                    or null)
                {
                    ApplyLegendAndTitlesFromOptions();
                    // HighlightPoints changes markers on existing line series, so renderables are
                    // rebuilt at once. That rebuild removes constant lines and resets column
                    // widths, which are queued again.
                    if (e.PropertyName is nameof(MultipaneChartOptions.HighlightPoints) or null)
                    {
                        RebuildRenderableSeries();
                        ScheduleAbsoluteColumnBarWidthRefresh();
                        ScheduleConstantLineSeriesRebuild();
                    }
                }
            });
        }

        /// <summary>
        /// In focus-pane mode every adapter starts with its crosshair hidden, and
        /// ChartGroup_PreviewMouseMove turns it on for the pane under the mouse.
        /// </summary>
        private void ApplyCrosshairEnabled()
        {
            var enabled = IsCrosshairEnabled();
            var focusOnly = IsFocusPaneOnly();
            foreach (var adapter in _paneAdapters)
            {
                adapter.ShowCrosshair = enabled && !focusOnly;
            }

            if (!enabled)
            {
                HideInspectPopup();
            }
        }

        /// <summary>
        /// Off when the chart option is off. Otherwise on if at least one series has
        /// CrosshairEnabled, or if there are no series at all: two series both disabled give false,
        /// zero series give true.
        /// </summary>
        private bool IsCrosshairEnabled()
        {
            if (_chart == null || !_chart.Options.ShowCrosshair)
            {
                return false;
            }

            var anySeries = false;
            foreach (var series in _chart.Series)
            {
                anySeries = true;
                if (series.CrosshairEnabled)
                {
                    return true;
                }
            }

            return !anySeries;
        }

        private bool IsFocusPaneOnly() => _chart?.Options.ShowOnlyInFocusedPane ?? false;
        /// <summary>
        /// A title or footer is visible only when its flag is set and its text is not blank; the
        /// text itself is copied even while hidden.
        /// </summary>
        private void ApplyLegendAndTitlesFromOptions()
        {
            var opts = _chart?.Options;
            ChartTitleText = opts?.ChartTitle ?? string.Empty;
            ChartTitleVisibility = opts is { ChartTitleVisible: true }
                                   && !string.IsNullOrWhiteSpace(opts.ChartTitle)
                ? Visibility.Visible
                : Visibility.Collapsed;

            ChartFooterText = opts?.ChartFooter ?? string.Empty;
            ChartFooterVisibility = opts is { ChartFooterVisible: true }
                                    && !string.IsNullOrWhiteSpace(opts.ChartFooter)
                ? Visibility.Visible
                : Visibility.Collapsed;

            if (opts != null)
            {
                ChartingStyleHelpers.ApplyFontToTextBlock(ChartTitleBlock, opts.TitleFont, 14);
                ChartingStyleHelpers.ApplyFontToTextBlock(ChartFooterBlock, opts.FooterFont, 12);
            }

            // Pane titles are refreshed here too, so a font or option change reaches the titles of
            // adapters that already exist.
            foreach (var adapter in _paneAdapters)
            {
                adapter.TitleVisibility = adapter.Pane.TitleVisible ? Visibility.Visible : Visibility.Collapsed;
                adapter.NotifyTitleChanged();
            }

            RefreshUnifiedLegend();
        }

        /// <summary>
        /// One entry per distinct non-blank name, in series order, coloured by the first series
        /// with that name. Names compare ordinally, so "Temp" and "temp" are two entries, while
        /// series "Temp", "Temp" and "" give one entry. The host legend is collapsed when the
        /// option is off or no entries remain.
        /// </summary>
        private void RefreshUnifiedLegend()
        {
            _legendEntries.Clear();

            if (!(_chart?.Options.ShowLegend ?? false) || _chart == null)
            {
                HostLegendVisibility = Visibility.Collapsed;
                return;
            }

            var seen = new HashSet<string>(StringComparer.Ordinal);
            foreach (var series in _chart.Series)
            {
                if (!series.ShowInLegend)
                {
                    continue;
                }

                var name = series.SeriesName;
                if (string.IsNullOrWhiteSpace(name) || !seen.Add(name))
                {
                    continue;
                }

                _legendEntries.Add(new MultipaneLegendEntry
                {
                    SeriesName = name,
                    Stroke = series.Color,
                });
            }

            HostLegendVisibility = _legendEntries.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Fixed band sizes from an earlier sync belong to the old axis layout, so they are cleared
        /// before restyling. Constant lines are rebuilt synchronously, because their orientation
        /// follows SwapAxes.
        /// </summary>
        private void ApplySwapAxesChanged()
        {
            if (_chart == null)
            {
                return;
            }

            MultipaneChartHelpers.ClearAllAxisBandFixedSizes(GetSurfacesInPaneOrder());
            ApplyAxisStyleFromOptions();
            ApplyPrimaryXRange();
            ApplyYRangesFromOptions();
            if (_chart.ConstantLines.Count > 0)
            {
                _constantLinesDirty = true;
                RebuildConstantLineSeries();
            }

            if (_paneAdapters.Count > 1)
            {
                ScheduleSynchronizeValueAxisBandWidths();
            }

            // Pixel column widths are measured along the X axis, whose direction changes with the
            // swap, so they are recomputed only when a column series exists.
            if (_chart.Series.Any(s => MultipaneChartHelpers.IsColumnSeriesType(s.SeriesTypeName)))
            {
                ScheduleAbsoluteColumnBarWidthRefresh();
            }
        }

        /// <summary>
        /// For each pane the X axis model comes from its first series or the default, and the Y
        /// model from its series, then YAxes by pane index, then the default options. EnsureAxes
        /// runs before any styling because a logarithmic flag can change which axis objects the
        /// adapter holds.
        /// </summary>
        private void ApplyAxisStyleFromOptions()
        {
            if (_chart == null) return;
            var swapAxes = _chart.Options.SwapAxes;
            var fallbackYAxis = _chart.Options.YAxis.Options;

            for (var i = 0; i < _paneAdapters.Count; i++)
            {
                var adapter = _paneAdapters[i];
                var xAxisModel = ResolveXAxisForPane(adapter.Pane);
                var xOptions = xAxisModel?.Options ?? ResolvePrimaryXAxisOptions();
                var yAxisModel = ResolveYAxisForPane(adapter.Pane, adapter.PaneIndex);
                var yOptions = yAxisModel?.Options ?? fallbackYAxis;
                var xLog = xOptions?.Logarithmic ?? false;
                var yLog = yOptions?.Logarithmic ?? false;
                adapter.EnsureAxes(xLog, yLog);

                // A secondary X axis is shown even in a pane with ShowXAxis off. Gridlines and
                // bands below are set whether or not the axis is visible, so a hidden axis can
                // still draw its grid.
                var xVisible = (adapter.Pane.ShowXAxis || IsSecondaryXAxis(xAxisModel)) && (xOptions?.IsVisible ?? true);
                var xAxisVm = adapter.XAxisVm;
                xAxisVm.DrawMajorGridLines = xOptions?.GridLinesVisible ?? true;
                xAxisVm.DrawMinorGridLines = xOptions?.GridLinesMinorVisible ?? false;
                xAxisVm.DrawMajorBands = xOptions?.Interlaced ?? false;
                xAxisVm.DrawLabels = xVisible && (xOptions?.IsLabelVisible ?? true);
                xAxisVm.DrawMajorTicks = xVisible && (xOptions?.TickmarksVisible ?? true);
                xAxisVm.DrawMinorTicks = xVisible && (xOptions?.TickmarksMinorVisible ?? false);
                xAxisVm.Visibility = xVisible ? Visibility.Visible : Visibility.Collapsed;
                if (!xVisible)
                {
                    xAxisVm.DrawLabels = false;
                    xAxisVm.DrawMajorTicks = false;
                    xAxisVm.DrawMinorTicks = false;
                }
                // When the option's alignment does not map, a swap moves the axis to Left; without
                // a swap the axis keeps its current alignment.
                if (xOptions != null && MultipaneChartHelpers.TryMapXAxisAlignment(xOptions.Alignment, swapAxes, out var xAlign))
                {
                    xAxisVm.AxisAlignment = xAlign;
                }
                else if (swapAxes)
                {
                    // Swap moves the former shared X strip onto the left Y-side column.
                    xAxisVm.AxisAlignment = AxisAlignment.Left;
                }

                var xTitle = xVisible && (xOptions?.TitleVisible ?? true) ? ResolveXTitleForPane(xAxisModel) : string.Empty;
                xAxisVm.AxisTitle = xTitle;
                ChartingStyleHelpers.ApplyTickLabelFontToAxisVm(xAxisVm);

                var yAxisVm = adapter.YAxisVm;
                var yVisible = adapter.Pane.ShowYAxis && (yOptions?.IsVisible ?? true);
                yAxisVm.DrawMajorGridLines = yOptions?.GridLinesVisible ?? true;
                yAxisVm.DrawMinorGridLines = yOptions?.GridLinesMinorVisible ?? false;
                yAxisVm.DrawMajorBands = yOptions?.Interlaced ?? false;
                yAxisVm.DrawLabels = yVisible && (yOptions?.IsLabelVisible ?? true);
                yAxisVm.DrawMajorTicks = yVisible && (yOptions?.TickmarksVisible ?? true);
                yAxisVm.DrawMinorTicks = yVisible && (yOptions?.TickmarksMinorVisible ?? false);
                yAxisVm.Visibility = yVisible ? Visibility.Visible : Visibility.Collapsed;
                if (!yVisible)
                {
                    yAxisVm.DrawLabels = false;
                    yAxisVm.DrawMajorTicks = false;
                    yAxisVm.DrawMinorTicks = false;
                }
                if (yOptions != null && MultipaneChartHelpers.TryMapYAxisAlignment(yOptions.Alignment, swapAxes, out var yAlign))
                {
                    yAxisVm.AxisAlignment = yAlign;
                }
                else if (swapAxes)
                {
                    // Swap moves the Y value strip to the bottom of the shared column.
                    yAxisVm.AxisAlignment = AxisAlignment.Bottom;
                }

                // Under a swap the reverse flags cross over: the X axis view model flips with the
                // Y option and the Y axis view model with the X option.
                var xReverse = xOptions?.Reverse ?? false;
                var yReverse = yOptions?.Reverse ?? false;
                if (swapAxes)
                {
                    xAxisVm.FlipCoordinates = yReverse;
                    yAxisVm.FlipCoordinates = xReverse;
                }
                else
                {
                    xAxisVm.FlipCoordinates = xReverse;
                    yAxisVm.FlipCoordinates = yReverse;
                }

                // The Y title comes from the pane's axis model, then the fallback options, then
                // the pane title, and is blank when the axis or its title is hidden.
                var yTitle = yAxisModel?.Options.Title ?? yOptions?.Title ?? adapter.Pane.Title;
                var yAxisTitle = yVisible && (yOptions?.TitleVisible ?? true) ? yTitle : string.Empty;
                yAxisVm.AxisTitle = yAxisTitle;
                ChartingStyleHelpers.ApplyTickLabelFontToAxisVm(yAxisVm);
            }

            ApplyRenderedAxisTitleFonts();
            ScheduleSynchronizeValueAxisBandWidths();
        }

        /// <summary>
        /// Title fonts are applied to the AxisBase controls on each surface. Adapters and surfaces
        /// are paired by index, stopping at the shorter list.
        /// </summary>
        private void ApplyRenderedAxisTitleFonts()
        {
            if (_chart == null || _paneAdapters.Count == 0)
            {
                return;
            }

            var surfaces = GetSurfacesInPaneOrder();
            var fallbackYAxis = _chart.Options.YAxis.Options;
            for (var i = 0; i < _paneAdapters.Count && i < surfaces.Count; i++)
            {
                var adapter = _paneAdapters[i];
                var xOptions = ResolveXAxisForPane(adapter.Pane)?.Options ?? ResolvePrimaryXAxisOptions();
                var yOptions = ResolveYAxisForPane(adapter.Pane, adapter.PaneIndex)?.Options ?? fallbackYAxis;
                var surface = surfaces[i];
                foreach (var axis in surface.XAxes.OfType<AxisBase>())
                {
                    ChartingStyleHelpers.ApplyTitleFontToRenderedAxis(axis, xOptions?.TitleFont, 14);
                }

                foreach (var axis in surface.YAxes.OfType<AxisBase>())
                {
                    ChartingStyleHelpers.ApplyTitleFontToRenderedAxis(axis, yOptions?.TitleFont, 14);
                }
            }
        }

        /// <summary>
        /// Applies each pane's Y range using the same axis lookup as the styling code, so ranges
        /// and styles come from the same model.
        /// </summary>
        private void ApplyYRangesFromOptions()
        {
            if (_chart == null)
            {
                return;
            }

            for (var i = 0; i < _paneAdapters.Count; i++)
            {
                var adapter = _paneAdapters[i];
                var yAxisModel = ResolveYAxisForPane(adapter.Pane, adapter.PaneIndex);
                ApplyYRangeToAdapter(adapter, yAxisModel);
            }
        }

        /// <summary>
        /// The chart's MinY and MaxY override the pane axis separately at each end: MinY 0 with no
        /// MaxY and an axis Max of 50 gives 0 and 50. If TryCompleteRange, given the live range,
        /// produces a range, it is applied as fixed with false; otherwise true and null are passed.
        /// </summary>
        private void ApplyYRangeToAdapter(MultipanePaneAdapter adapter, MultipaneAxisModel? yAxisModel)
        {
            var live = adapter.YAxisVm.VisibleRange;
            var options = _chart?.Options;
            var minY = options?.MinY ?? yAxisModel?.Min;
            var maxY = options?.MaxY ?? yAxisModel?.Max;
            if (MultipaneChartHelpers.TryCompleteRange(minY, maxY, live, out var range))
            {
                adapter.SetYRange(false, range);
            }
            else
            {
                adapter.SetYRange(true, null);
            }
        }

        /// <summary>
        /// Rebuilds every adapter from the model; a call made while a rebuild is already running
        /// returns at once.
        /// </summary>
        private void RebuildAll()
        {
            if (_isRebuilding)
            {
                return;
            }

            _isRebuilding = true;
            try
            {
                UnsubscribePaneHandlers();
                _paneAdapters.Clear();

                // A return inside the try still runs the finally block, and the tail then rebuilds
                // constant lines only if an earlier request had already marked them dirty.
                if (_chart == null || _chart.Panes.Count == 0)
                {
                    return;
                }

                // Worked out once and given to each new adapter. In focus-pane mode it is false,
                // and mouse movement turns crosshairs on later.
                var crosshairOn = IsCrosshairEnabled() && !IsFocusPaneOnly();
                ApplyLegendAndTitlesFromOptions();

                for (var i = 0; i < _chart.Panes.Count; i++)
                {
                    var pane = _chart.Panes[i];
                    var adapter = new MultipanePaneAdapter(this, pane, i)
                    {
                        TitleVisibility = pane.TitleVisible ? Visibility.Visible : Visibility.Collapsed,
                        ShowCrosshair = crosshairOn,
                    };

                    var yAxisModel = ResolveYAxisForPane(pane, i);
                    ApplyYRangeToAdapter(adapter, yAxisModel);

                    // The handler captures this adapter and pane, so a title or axis-visibility
                    // change on one pane updates its own adapter and restyles the axes.
                    PropertyChangedEventHandler handler = (_, evt) =>
                    {
                        if (evt.PropertyName == nameof(MultipanePaneModel.Title) || evt.PropertyName == null)
                        {
                            adapter.NotifyTitleChanged();
                            ApplyAxisStyleFromOptions();
                        }

                        if (evt.PropertyName == nameof(MultipanePaneModel.TitleVisible) || evt.PropertyName == null)
                        {
                            adapter.TitleVisibility = pane.TitleVisible ? Visibility.Visible : Visibility.Collapsed;
                        }

                        if (evt.PropertyName == nameof(MultipanePaneModel.ShowXAxis)
                            || evt.PropertyName == nameof(MultipanePaneModel.ShowYAxis)
                            || evt.PropertyName == null)
                        {
                            ApplyAxisStyleFromOptions();
                        }
                    };
                    pane.PropertyChanged += handler;
                    // Stored by pane so the next rebuild or DetachChart can remove it.
                    _paneHandlers[pane] = handler;
                    _paneAdapters.Add(adapter);
                }

                // Axes are styled before renderables are built, and ranges after. Zoom, column
                // widths and chart groups wait until layout has created the surfaces.
                ApplyAxisStyleFromOptions();
                RebuildRenderableSeries();
                ApplyPrimaryXRange();
                ApplyYRangesFromOptions();
                ScheduleZoomAllAfterLayout();
                ScheduleAbsoluteColumnBarWidthRefresh();
                ScheduleChartGroupApply();
                // Marked here but queued only after _isRebuilding is reset, because
                // ScheduleConstantLineSeriesRebuild does nothing while a rebuild runs.
                _constantLinesDirty = true;
            }
            finally
            {
                _isRebuilding = false;
            }

            if (_constantLinesDirty)
            {
                ScheduleConstantLineSeriesRebuild();
            }
        }

        /// <summary>
        /// Old line renderables are removed from each pane before new ones are added. The loop runs
        /// backwards so RemoveAt does not shift indexes still to be visited.
        /// </summary>
        private void RebuildConstantLineSeries()
        {
            if (_chart == null || _paneAdapters.Count == 0)
            {
                _constantLinesDirty = false;
                return;
            }

            foreach (var adapter in _paneAdapters)
            {
                for (var i = adapter.ChartSeries.Count - 1; i >= 0; i--)
                {
                    if (_constantLineRenderables.Contains(adapter.ChartSeries[i]))
                    {
                        adapter.ChartSeries.RemoveAt(i);
                    }
                }
            }

            _constantLineRenderables.Clear();

            if (_chart.ConstantLines.Count == 0)
            {
                _constantLinesDirty = false;
                return;
            }

            // With swapped axes the lines run along Y, so the span is resolved on Y rather than X.
            var swapAxes = _chart.Options.SwapAxes;
            foreach (var adapter in _paneAdapters)
            {
                ResolveOrthogonalSpan(adapter, swapAxes, out var span0, out var span1);
                foreach (var model in _chart.ConstantLines)
                {
                    // Hidden lines and lines whose Value is null or NaN are skipped in every pane.
                    if (!model.IsVisible || model.Value is not { } value || double.IsNaN(value))
                    {
                        continue;
                    }

                    var renderable = MultipaneSeriesFactory.CreateConstantLine(
                        value,
                        span0,
                        span1,
                        swapAxes,
                        model.Color,
                        model.StrokeThickness,
                        model.StrokeDashArray);
                    adapter.ChartSeries.Add(renderable);
                    _constantLineRenderables.Add(renderable);
                }
            }

            _constantLinesDirty = false;
            // New renderables start unselected in the model's view; this pass also clears any
            // IsSelected flag on constant lines.
            ApplySelectedSeriesToRenderables();
        }

        /// <summary>
        /// Tries the axis range chain for the chosen direction, then the pane's data extent, and
        /// falls back to 0 to 1 when neither yields a usable span.
        /// </summary>
        private void ResolveOrthogonalSpan(
            MultipanePaneAdapter adapter,
            bool spanIsY,
            out double span0,
            out double span1)
        {
            // Line endpoints live on the orthogonal coordinate of the pane's swapped perpendicular axis.
            if (spanIsY)
            {
                if (TryResolvePaneYSpan(adapter, out span0, out span1)
                    || TryResolvePaneSeriesExtent(adapter, useYValues: true, out span0, out span1))
                {
                    return;
                }
            }
            else
            {
                if (TryResolvePaneXSpan(adapter, out span0, out span1)
                    || TryResolvePaneSeriesExtent(adapter, useYValues: false, out span0, out span1))
                {
                    return;
                }
            }

            span0 = 0;
            span1 = 1;
        }

        /// <summary>
        /// Sources in order: the pane's X axis Min and Max, the chart's MinX and MaxX, then the
        /// live visible range. Each is rejected when an end is missing or NaN, or when both ends
        /// are equal, so Min 5 with Max 5 moves on to the next source.
        /// </summary>
        private bool TryResolvePaneXSpan(MultipanePaneAdapter adapter, out double x0, out double x1)
        {
            x0 = 0;
            x1 = 1;

            var paneX = ResolveXAxisForPane(adapter.Pane) ?? _chart?.Options.XAxis;
            if (paneX is { Min: { } xMin, Max: { } xMax } && !double.IsNaN(xMin) && !double.IsNaN(xMax) && xMin != xMax)
            {
                x0 = xMin;
                x1 = xMax;
                return true;
            }

            if (_chart?.Options is { MinX: { } optMinX, MaxX: { } optMaxX }
                && !double.IsNaN(optMinX) && !double.IsNaN(optMaxX) && optMinX != optMaxX)
            {
                x0 = optMinX;
                x1 = optMaxX;
                return true;
            }

            var xRange = adapter.XAxisVm.VisibleRange;
            if (xRange is { Min: not null, Max: not null })
            {
                // Visible range bounds are objects, so they are converted with the invariant
                // culture.
                x0 = Convert.ToDouble(xRange.Min, CultureInfo.InvariantCulture);
                x1 = Convert.ToDouble(xRange.Max, CultureInfo.InvariantCulture);
                if (!double.IsNaN(x0) && !double.IsNaN(x1) && x0 != x1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same chain for Y. The pane's Y axis may be null here, and then the chart's MinY and MaxY
        /// are tried next.
        /// </summary>
        private bool TryResolvePaneYSpan(MultipanePaneAdapter adapter, out double y0, out double y1)
        {
            y0 = 0;
            y1 = 1;

            var paneY = ResolveYAxisForPane(adapter.Pane, adapter.PaneIndex);
            if (paneY is { Min: { } yMin, Max: { } yMax } && !double.IsNaN(yMin) && !double.IsNaN(yMax) && yMin != yMax)
            {
                y0 = yMin;
                y1 = yMax;
                return true;
            }

            if (_chart?.Options is { MinY: { } optMinY, MaxY: { } optMaxY }
                && !double.IsNaN(optMinY) && !double.IsNaN(optMaxY) && optMinY != optMaxY)
            {
                y0 = optMinY;
                y1 = optMaxY;
                return true;
            }

            var yRange = adapter.YAxisVm.VisibleRange;
            if (yRange is { Min: not null, Max: not null })
            {
                y0 = Convert.ToDouble(yRange.Min, CultureInfo.InvariantCulture);
                y1 = Convert.ToDouble(yRange.Max, CultureInfo.InvariantCulture);
                if (!double.IsNaN(y0) && !double.IsNaN(y1) && y0 != y1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Scans the X or Y values of this pane's series, skipping NaN and infinities. If every
        /// value is equal, the span is padded by 0.5 on each side: values all 3 give 2.5 to 3.5.
        /// </summary>
        private bool TryResolvePaneSeriesExtent(
            MultipanePaneAdapter adapter,
            bool useYValues,
            out double span0,
            out double span1)
        {
            span0 = 0;
            span1 = 1;
            if (_chart == null)
            {
                return false;
            }

            var found = false;
            var min = double.PositiveInfinity;
            var max = double.NegativeInfinity;
            foreach (var model in _chart.Series)
            {
                if (!ReferenceEquals(model.Pane, adapter.Pane))
                {
                    continue;
                }

                var values = useYValues ? model.YValues : model.XValues;
                if (values == null)
                {
                    continue;
                }

                foreach (var v in values)
                {
                    if (double.IsNaN(v) || double.IsInfinity(v))
                    {
                        continue;
                    }

                    found = true;
                    if (v < min) min = v;
                    if (v > max) max = v;
                }
            }

            if (!found)
            {
                return false;
            }

            var pad = min == max ? 0.5 : 0;
            span0 = min - pad;
            span1 = max + pad;
            return true;
        }

        /// <summary>
        /// Every surface is suspended while ChartSeries is replaced, and the suspensions are
        /// disposed in finally, so redrawing happens once even if building throws. Clearing
        /// ChartSeries also drops constant-line renderables, which is why their set is cleared here
        /// too.
        /// </summary>
        private void RebuildRenderableSeries()
        {
            if (_chart == null) return;
            var suspendStack = new List<IDisposable>();
            foreach (var surface in GetSurfacesInPaneOrder())
            {
                suspendStack.Add(surface.SuspendUpdates());
            }

            try
            {
                _renderableBySeries.Clear();
                _constantLineRenderables.Clear();
                foreach (var adapter in _paneAdapters)
                {
                    adapter.ChartSeries.Clear();
                    foreach (var series in _chart.Series)
                    {
                        if (!ReferenceEquals(series.Pane, adapter.Pane))
                        {
                            continue;
                        }

                        // A series the factory cannot build is left out of the pane and out of the
                        // map, so later style changes for it go through a full rebuild.
                        var renderable = TryCreateSeriesViewModel(series);
                        if (renderable == null)
                        {
                            continue;
                        }

                        adapter.ChartSeries.Add(renderable);
                        _renderableBySeries[series] = renderable;
                    }
                }

                ApplySelectedSeriesToRenderables();
            }
            finally
            {
                foreach (var suspend in suspendStack)
                {
                    suspend.Dispose();
                }
            }
        }

        /// <summary>
        /// Does nothing unless selection is enabled and no sync is already running.
        /// </summary>
        private void ChartGroup_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_chart?.Options.EnableSeriesSelection != true || _suppressSeriesSelectionSync)
            {
                return;
            }

            // Defer until chart selection adorners finish updating IsSelected.
            Dispatcher.BeginInvoke(new Action(SyncSelectedSeriesFromRenderables), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Constant lines are deselected first so they cannot become the selection. The first
        /// selected series renderable found becomes the model's SelectedSeries, or null when none
        /// is selected. Writing the model under suppression stops OnChartModelPropertyChanged from
        /// writing the renderables back.
        /// </summary>
        private void SyncSelectedSeriesFromRenderables()
        {
            if (_chart == null || _suppressSeriesSelectionSync)
            {
                return;
            }

            foreach (var constantLine in _constantLineRenderables)
            {
                if (constantLine.IsSelected)
                {
                    constantLine.IsSelected = false;
                }
            }

            MultipaneSeriesModel? selected = null;
            foreach (var (series, renderable) in _renderableBySeries)
            {
                if (renderable.IsSelected)
                {
                    selected = series;
                    break;
                }
            }

            if (!ReferenceEquals(_chart.SelectedSeries, selected))
            {
                _suppressSeriesSelectionSync = true;
                try
                {
                    _chart.SelectedSeries = selected;
                }
                finally
                {
                    _suppressSeriesSelectionSync = false;
                }
            }

            ApplySelectionFillVisuals();
        }

        /// <summary>
        /// With selection disabled nothing is selected. A selected series that has no renderable is
        /// cleared on the model as well, and because that write happens under suppression, it does
        /// not call back in here. IsSelected is only written when it differs from the target value.
        /// </summary>
        private void ApplySelectedSeriesToRenderables()
        {
            if (_chart == null || _suppressSeriesSelectionSync)
            {
                return;
            }

            _suppressSeriesSelectionSync = true;
            try
            {
                var selected = _chart.Options.EnableSeriesSelection ? _chart.SelectedSeries : null;
                if (selected != null && !_renderableBySeries.ContainsKey(selected))
                {
                    selected = null;
                    _chart.SelectedSeries = null;
                }

                foreach (var (series, renderable) in _renderableBySeries)
                {
                    var isSelected = ReferenceEquals(series, selected);
                    if (renderable.IsSelected != isSelected)
                    {
                        renderable.IsSelected = isSelected;
                    }
                }

                foreach (var constantLine in _constantLineRenderables)
                {
                    if (constantLine.IsSelected)
                    {
                        constantLine.IsSelected = false;
                    }
                }

                ApplySelectionFillVisuals();
            }
            finally
            {
                _suppressSeriesSelectionSync = false;
            }
        }

        /// <summary>
        /// Only column and stacked column renderables take a fill here; lines and mountains keep
        /// their own look. The hatch brush is looked up once per pass.
        /// </summary>
        private void ApplySelectionFillVisuals()
        {
            if (_chart == null)
            {
                return;
            }

            var hatch = TryFindResource("HatchBrush") as DrawingBrush;
            var selected = _chart.Options.EnableSeriesSelection ? _chart.SelectedSeries : null;

            foreach (var (series, renderable) in _renderableBySeries)
            {
                var fill = ResolveSeriesFill(series, hatch, selected);

                switch (renderable)
                {
                    case ColumnRenderableSeriesViewModel column:
                        column.Fill = fill;
                        break;
                    case StackedColumnRenderableSeriesViewModel stacked:
                        stacked.Fill = fill;
                        break;
                }
            }
        }

        /// <summary>
        /// Looks up the hatch resource each time it is called. The three-argument overload still
        /// checks that selection is enabled.
        /// </summary>
        private Brush ResolveSeriesFill(MultipaneSeriesModel series)
        {
            var hatch = TryFindResource("HatchBrush") as DrawingBrush;
            return ResolveSeriesFill(series, hatch, _chart?.SelectedSeries);
        }

        /// <summary>
        /// A series gets the hatched selection fill only when the hatch resource exists, selection
        /// is enabled and the series is the selected one; otherwise it gets an opaque fill of its
        /// colour at alpha 255.
        /// </summary>
        private Brush ResolveSeriesFill(
            MultipaneSeriesModel series,
            DrawingBrush? hatch,
            MultipaneSeriesModel? selected)
        {
            var selectionActive = hatch != null
                                  && selected != null
                                  && (_chart?.Options.EnableSeriesSelection ?? false)
                                  && ReferenceEquals(series, selected);

            return selectionActive
                ? MultipaneSeriesFactory.CreateSelectionFill(series.Color, hatch!)
                : MultipaneSeriesFactory.CreateSeriesFill(
                    series.Color,
                    255);
        }

        /// <summary>
        /// The factory receives HighlightPoints so it can add markers to line series.
        /// </summary>
        private IRenderableSeriesViewModel? TryCreateSeriesViewModel(MultipaneSeriesModel series)
        {
            return MultipaneSeriesFactory.TryCreate(series, _chart?.Options.HighlightPoints ?? false);
        }

        internal void ScheduleChartGroupApply()
        {
            if (_chartGroupApplyPending)
            {
                return;
            }

            _chartGroupApplyPending = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _chartGroupApplyPending = false;
                ApplyChartGroupMembership();
            }), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// A surface sits in only one group. The group id not in use is cleared before the other is
        /// set, so changing orientation moves every surface across. InvalidateMeasure asks for a
        /// new layout of each surface, and band widths are synchronized again afterwards.
        /// </summary>
        private void ApplyChartGroupMembership()
        {
            var surfaces = GetSurfacesInPaneOrder();
            if (surfaces.Count == 0)
            {
                return;
            }

            var horizontalPanes = PaneOrientation == Orientation.Horizontal;
            foreach (var surface in surfaces)
            {
                if (horizontalPanes)
                {
                    surface.ClearValue(SciChartGroup.VerticalChartGroupProperty);
                    HorizontalGroupHelper.SetHorizontalChartGroup(surface, HorizontalChartGroupId);
                }
                else
                {
                    surface.ClearValue(HorizontalGroupHelper.HorizontalChartGroupProperty);
                    SciChartGroup.SetVerticalChartGroup(surface, VerticalChartGroupId);
                }

                surface.InvalidateMeasure();
            }
            ScheduleSynchronizeValueAxisBandWidths();
        }

        internal void ScheduleAbsoluteColumnBarWidthRefresh()
        {
            if (_absoluteColumnBarWidthRefreshPending)
            {
                return;
            }

            _absoluteColumnBarWidthRefreshPending = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                _absoluteColumnBarWidthRefreshPending = false;
                RefreshAbsoluteColumnBarWidths();
            }), DispatcherPriority.Loaded);
        }

        /// <summary>
        /// Only plain column renderables with a positive BarWidth are sized here. The pattern "is
        /// not &gt; 0" also skips a null BarWidth.
        /// </summary>
        private void RefreshAbsoluteColumnBarWidths()
        {
            if (_chart == null || _renderableBySeries.Count == 0)
            {
                return;
            }

            var surfaces = GetSurfacesInPaneOrder();
            if (surfaces.Count == 0)
            {
                return;
            }

            for (var i = 0; i < _paneAdapters.Count; i++)
            {
                var adapter = _paneAdapters[i];
                var surface = i < surfaces.Count ? surfaces[i] : null;
                // The pixels per data unit come from the surface's X axis. An adapter with no
                // matching surface passes null to the helper.
                var surfacePixelsPerDataUnit = MultipaneChartHelpers.TryGetPixelsPerDataUnit(
                    surface != null
                        ? MultipaneChartHelpers.ResolveSurfaceXAxis(surface)
                        : null);
                foreach (var series in _chart.Series)
                {
                    if (!ReferenceEquals(series.Pane, adapter.Pane))
                    {
                        continue;
                    }

                    if (series.BarWidth is not > 0)
                    {
                        continue;
                    }

                    if (!_renderableBySeries.TryGetValue(series, out var renderable)
                        || renderable is not ColumnRenderableSeriesViewModel column)
                    {
                        continue;
                    }

                    var dataWidth = MultipaneSeriesFactory.ResolveColumnDataWidthDataUnits(series);
                    // The factory's data width is used when it returns one; otherwise BarWidth
                    // itself is taken as the width in data units.
                    var dataWidthDataUnits = dataWidth ?? series.BarWidth;
                    MultipaneSeriesFactory.ApplyColumnBarWidth(
                        column,
                        dataWidthDataUnits,
                        surfacePixelsPerDataUnit);
                }
            }
        }

        /// <summary>
        /// Each pane uses its own X axis model, or the default one. When the axis has no visible
        /// range yet, SharedXRange stands in as the live range.
        /// </summary>
        private void ApplyPrimaryXRange()
        {
            if (_chart == null || _paneAdapters.Count == 0) return;
            foreach (var adapter in _paneAdapters)
            {
                var xAxisModel = ResolveXAxisForPane(adapter.Pane) ?? _chart.Options.XAxis;
                var live = adapter.XAxisVm.VisibleRange ?? SharedXRange;
                if (TryGetFixedXRange(xAxisModel, live, out var range))
                {
                    adapter.SetXRange(false, range);
                }
                else
                {
                    adapter.SetXRange(true, null);
                }
            }

            ScheduleAbsoluteColumnBarWidthRefresh();
        }

        /// <summary>
        /// Only the default X axis takes the chart's MinX and MaxX, each end overriding on its own;
        /// other X axes use only their own Min and Max.
        /// </summary>
        private bool TryGetFixedXRange(MultipaneAxisModel xAxisModel, IRange live, out DoubleRange range)
        {
            range = new DoubleRange(0, 1);
            if (_chart == null)
            {
                return false;
            }

            var min = xAxisModel.Min;
            var max = xAxisModel.Max;
            if (ReferenceEquals(xAxisModel, _chart.Options.XAxis))
            {
                min = _chart.Options.MinX ?? min;
                max = _chart.Options.MaxX ?? max;
            }

            return MultipaneChartHelpers.TryCompleteRange(min, max, live, out range);
        }

        /// <summary>
        /// Any X axis model other than the chart's default X axis counts as secondary.
        /// </summary>
        private bool IsSecondaryXAxis(MultipaneAxisModel? xAxisModel)
            => _chart != null && xAxisModel != null && !ReferenceEquals(xAxisModel, _chart.Options.XAxis);

        /// <summary>
        /// Title lookup for the primary axis: the chart's XTitle, then the axis model's own title,
        /// then the default X axis title. A secondary axis uses only its own title, or an empty
        /// string.
        /// </summary>
        private string ResolveXTitleForPane(MultipaneAxisModel? xAxisModel)
        {
            if (_chart == null)
            {
                return string.Empty;
            }

            var isPrimary = xAxisModel == null || ReferenceEquals(xAxisModel, _chart.Options.XAxis);
            if (isPrimary && !string.IsNullOrEmpty(_chart.Options.XTitle))
            {
                return _chart.Options.XTitle;
            }

            if (!string.IsNullOrEmpty(xAxisModel?.Options.Title))
            {
                return xAxisModel.Options.Title;
            }

            return isPrimary && !string.IsNullOrEmpty(_chart.Options.XAxis.Options.Title)
                ? _chart.Options.XAxis.Options.Title
                : string.Empty;
        }

        private MultipaneAxisOptions? ResolvePrimaryXAxisOptions()
        {
            return _chart?.Options.XAxis.Options;
        }

        /// <summary>
        /// The first series in the pane decides the X axis, falling back to the default when it
        /// names none or the pane has no series. Null is returned only when no model is attached.
        /// </summary>
        private MultipaneAxisModel? ResolveXAxisForPane(MultipanePaneModel pane)
        {
            if (_chart == null) return null;
            foreach (var series in _chart.Series)
            {
                if (!ReferenceEquals(series.Pane, pane)) continue;
                return series.XAxis ?? _chart.Options.XAxis;
            }
            return _chart.Options.XAxis;
        }

        /// <summary>
        /// The first series in the pane that names a Y axis decides. Otherwise the YAxes entry at
        /// the pane's index is used, and null when that index is out of range: with two YAxes, pane
        /// 2 and no assigned axis gives null, and callers then use the default Y options.
        /// </summary>
        private MultipaneAxisModel? ResolveYAxisForPane(MultipanePaneModel pane, int paneIndex)
        {
            if (_chart == null) return null;
            foreach (var series in _chart.Series)
            {
                if (!ReferenceEquals(series.Pane, pane)) continue;
                if (series.YAxis != null) return series.YAxis;
            }
            return paneIndex >= 0 && paneIndex < _chart.YAxes.Count ? _chart.YAxes[paneIndex] : null;
        }

        /// <summary>
        /// Each check that fails hides the popup. Failures that mean the mouse is not over a usable
        /// plot area also turn off the focus-pane crosshair.
        /// </summary>
        private void ChartGroup_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsCrosshairEnabled() || _paneAdapters.Count == 0)
            {
                HideInspectPopup();
                return;
            }

            var surfaces = GetSurfacesInPaneOrder();
            if (surfaces.Count == 0)
            {
                HideInspectPopup();
                return;
            }

            // The hovered surface is found by hit testing in ChartGroup coordinates.
            var mouseOnChartGroup = e.GetPosition(ChartGroup);
            var surface = MultipaneChartHelpers.FindSurfaceAt(mouseOnChartGroup, ChartGroup);
            if (surface == null)
            {
                HideInspectPopup();
                ClearFocusPaneRollover();
                return;
            }

            var paneSurfaceIndex = -1;
            for (var s = 0; s < surfaces.Count; s++)
            {
                if (ReferenceEquals(surfaces[s], surface))
                {
                    paneSurfaceIndex = s;
                    break;
                }
            }

            if (paneSurfaceIndex < 0)
            {
                HideInspectPopup();
                ClearFocusPaneRollover();
                return;
            }

            // The surface index is used as the adapter index, relying on both lists sharing pane
            // order.
            var adapter = _paneAdapters[paneSurfaceIndex];
            var paneXModel = ResolveXAxisForPane(adapter.Pane) ?? _chart!.Options.XAxis;
            var xAxis = MultipaneChartHelpers.ResolveSurfaceXAxis(surface, adapter.XAxisVm);
            var modifier = surface.ModifierSurface as IInputElement;
            if (xAxis == null || modifier == null)
            {
                HideInspectPopup();
                ClearFocusPaneRollover();
                return;
            }

            var mouseOnModifier = e.GetPosition(modifier);
            // Positions outside the modifier surface, such as over an axis, count as off the plot.
            if (modifier is FrameworkElement modifierFe
                && (mouseOnModifier.X < 0 || mouseOnModifier.X > modifierFe.ActualWidth
                    || mouseOnModifier.Y < 0 || mouseOnModifier.Y > modifierFe.ActualHeight))
            {
                HideInspectPopup();
                ClearFocusPaneRollover();
                return;
            }

            var focusPaneOnly = IsFocusPaneOnly();
            if (focusPaneOnly)
            {
                for (var pane = 0; pane < _paneAdapters.Count; pane++)
                {
                    _paneAdapters[pane].ShowCrosshair = pane == paneSurfaceIndex;
                }
            }

            var swapAxes = _chart?.Options.SwapAxes ?? false;
            // The first entry of YAxes is used when there is one, otherwise the surface's YAxis.
            var yAxis = surface.YAxes.Count > 0 ? surface.YAxes[0] : surface.YAxis;
            // Only the X data value is used; the value under the mouse is discarded here.
            if (!TryResolveInspectDataCoordinates(xAxis, yAxis, mouseOnModifier, swapAxes, out var mouseDataX, out _))
            {
                HideInspectPopup();
                return;
            }

            var inspectEntries = new List<MultipaneInspectEntry>();
            // In focus-pane mode only the hovered pane is listed. Otherwise each pane gets the
            // mouse X converted to its own X axis, and panes whose axis cannot be converted are
            // skipped.
            if (focusPaneOnly)
            {
                AppendInspectEntriesForPane(_paneAdapters[paneSurfaceIndex], mouseDataX, inspectEntries);
            }
            else
            {
                foreach (var otherAdapter in _paneAdapters)
                {
                    var otherXModel = ResolveXAxisForPane(otherAdapter.Pane) ?? _chart!.Options.XAxis;
                    if (!TryGetInspectPaneDataX(paneXModel, otherXModel, mouseDataX, out var paneDataX))
                    {
                        continue;
                    }

                    AppendInspectEntriesForPane(otherAdapter, paneDataX, inspectEntries);
                }
            }

            if (inspectEntries.Count == 0)
            {
                HideInspectPopup();
                return;
            }

            // The label uses the model's title chain first, then the rendered axis title, and
            // prints X in G6: 1234567.89 shows as "1.23457E+06" and 0.5 as "0.5".
            var xTitle = ResolveXTitleForPane(paneXModel);
            if (string.IsNullOrWhiteSpace(xTitle))
            {
                xTitle = xAxis.AxisTitle;
            }

            InspectXLabel.Text = string.IsNullOrWhiteSpace(xTitle)
                ? mouseDataX.ToString("G6", CultureInfo.InvariantCulture)
                : $"{xTitle}: {mouseDataX.ToString("G6", CultureInfo.InvariantCulture)}";
            InspectItems.ItemsSource = inspectEntries;
            ShowInspectPopupAt(e.GetPosition(this));
        }

        /// <summary>
        /// MaxWidth is cleared and the border is measured with no size limit to get its natural
        /// size. The popup is opened before it is positioned.
        /// </summary>
        private void ShowInspectPopupAt(Point pos)
        {
            InspectPopupBorder.ClearValue(FrameworkElement.MaxWidthProperty);
            InspectPopupBorder.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            var preferredSize = InspectPopupBorder.DesiredSize;
            InspectPopup.IsOpen = true;
            PositionInspectPopup(pos, preferredSize.Width, preferredSize.Height, 16.0);
        }

        /// <summary>
        /// The popup goes gap units below and right of the mouse, flips to the other side where it
        /// would overflow, then is clamped inside the control. Example with width 800, popup 200,
        /// gap 16 and mouse X 700: h is 716, and 916 is over 800, so h becomes 484, within the
        /// clamp range 16 to 584.
        /// </summary>
        private void PositionInspectPopup(Point pos, double popupWidth, double popupHeight, double gap)
        {
            var h = pos.X + gap;
            var v = pos.Y + gap;
            if (ActualWidth > 0 && popupWidth > 0 && h + popupWidth > ActualWidth)
            {
                h = pos.X - popupWidth - gap;
            }

            if (ActualHeight > 0 && popupHeight > 0 && v + popupHeight > ActualHeight)
            {
                v = pos.Y - popupHeight - gap;
            }

            if (ActualWidth > 0 && popupWidth > 0)
            {
                // Math.Clamp throws when its minimum exceeds its maximum; Math.Max keeps the upper
                // bound at least gap when the popup is wider than the control.
                h = Math.Clamp(h, gap, Math.Max(gap, ActualWidth - popupWidth - gap));
            }

            if (ActualHeight > 0 && popupHeight > 0)
            {
                v = Math.Clamp(v, gap, Math.Max(gap, ActualHeight - popupHeight - gap));
            }

            InspectPopup.HorizontalOffset = h;
            InspectPopup.VerticalOffset = v;
        }

        private void ChartGroup_MouseLeave(object sender, MouseEventArgs e)
        {
            HideInspectPopup();
            ClearFocusPaneRollover();
        }

        /// <summary>
        /// Only focus-pane mode turns crosshairs off when the mouse leaves; otherwise the state
        /// from ApplyCrosshairEnabled is kept.
        /// </summary>
        private void ClearFocusPaneRollover()
        {
            if (!IsFocusPaneOnly())
            {
                return;
            }

            foreach (var adapter in _paneAdapters)
            {
                adapter.ShowCrosshair = false;
            }
        }

        /// <summary>
        /// Goes through RunOnUiThread and only changes IsOpen when the popup is open.
        /// </summary>
        private void HideInspectPopup()
        {
            RunOnUiThread(() =>
            {
                if (InspectPopup.IsOpen)
                {
                    InspectPopup.IsOpen = false;
                }
            });
        }

        /// <summary>
        /// Under a swap the X axis lies vertically, so it reads the mouse Y, and the Y axis reads
        /// mouse X. The cast to double throws for an axis whose values are not doubles; that case,
        /// or a NaN or infinite result, fails the lookup. A failed Y lookup only leaves the value
        /// null.
        /// </summary>
        private static bool TryResolveInspectDataCoordinates(
            IAxis xAxis,
            IAxis? yAxis,
            Point mouseOnModifier,
            bool swapAxes,
            out double argument,
            out double? valueAtMouse)
        {
            argument = double.NaN;
            valueAtMouse = null;
            try
            {
                argument = swapAxes
                    ? (double)xAxis.GetDataValue(mouseOnModifier.Y)
                    : (double)xAxis.GetDataValue(mouseOnModifier.X);
            }
            catch
            {
                return false;
            }

            if (double.IsNaN(argument) || double.IsInfinity(argument))
            {
                return false;
            }

            if (yAxis == null)
            {
                return true;
            }

            try
            {
                var value = swapAxes
                    ? (double)yAxis.GetDataValue(mouseOnModifier.X)
                    : (double)yAxis.GetDataValue(mouseOnModifier.Y);
                if (!double.IsNaN(value) && !double.IsInfinity(value))
                {
                    valueAtMouse = value;
                }
            }
            catch
            {
                // Crosshair can still show the series value when value-axis lookup fails.
            }

            return true;
        }

        /// <summary>
        /// The same axis model keeps the value. Between a primary and a secondary axis the value is
        /// inverted, so 0.5 becomes 2, and zero fails. Two different axes of the same kind cannot
        /// be converted, and that pane is skipped.
        /// </summary>
        private bool TryGetInspectPaneDataX(
            MultipaneAxisModel hitXModel,
            MultipaneAxisModel paneXModel,
            double hitDataX,
            out double paneDataX)
        {
            paneDataX = hitDataX;
            if (ReferenceEquals(hitXModel, paneXModel))
            {
                return true;
            }

            var hitSecondary = IsSecondaryXAxis(hitXModel);
            var paneSecondary = IsSecondaryXAxis(paneXModel);
            if (hitSecondary != paneSecondary)
            {
                // Primary and secondary X are reciprocal scales (e.g. 1s vs 2Hz).
                if (Math.Abs(hitDataX) < double.Epsilon)
                {
                    return false;
                }

                paneDataX = 1.0 / hitDataX;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only series in this pane with CrosshairEnabled are listed, in model order. If any of
        /// them is a column type, at most one bar entry is added, using the first of its Y values
        /// or 0 when it has none, and the pane's other series are not listed. Otherwise each series
        /// whose Y can be interpolated at this X adds an entry.
        /// </summary>
        private void AppendInspectEntriesForPane(
            MultipanePaneAdapter adapter,
            double dataX,
            List<MultipaneInspectEntry> entries)
        {
            if (_chart == null)
            {
                return;
            }

            var pane = adapter.Pane;
            var orderedSeries = _chart.Series
                .Where(s => ReferenceEquals(s.Pane, pane) && s.CrosshairEnabled)
                .ToList();
            if (orderedSeries.Count == 0)
            {
                return;
            }

            var columnSeries = orderedSeries
                .Where(s => MultipaneChartHelpers.IsColumnSeriesType(s.SeriesTypeName))
                .ToList();
            if (columnSeries.Count > 0)
            {
                if (MultipaneChartHelpers.TryPickSideBySideBarAt(columnSeries, dataX, out var barModel) && barModel != null)
                {
                    var y = barModel.YValues is { Length: > 0 } yVals ? yVals[0] : 0;
                    entries.Add(CreateInspectEntry(barModel, dataX, y));
                }

                return;
            }

            var sampled = new List<(MultipaneSeriesModel Model, double Y)>();
            foreach (var model in orderedSeries)
            {
                if (!MultipaneChartHelpers.TryInterpolateSeriesY(model, dataX, out var y))
                {
                    continue;
                }

                sampled.Add((model, y));
            }

            if (sampled.Count == 0)
            {
                return;
            }

            foreach (var (model, y) in sampled)
            {
                entries.Add(CreateInspectEntry(model, dataX, y));
            }
        }

        /// <summary>
        /// Unnamed series are labelled "Series". The colour comes from the live renderable's stroke
        /// when there is one, so in-place style changes show in the popup, and from the model
        /// colour otherwise.
        /// </summary>
        private MultipaneInspectEntry CreateInspectEntry(MultipaneSeriesModel model, double dataX, double y)
        {
            var name = string.IsNullOrWhiteSpace(model.SeriesName) ? "Series" : model.SeriesName;
            var stroke = _renderableBySeries.TryGetValue(model, out var renderable) && renderable.Stroke is { } lineStroke
                ? lineStroke
                : model.Color;
            return new MultipaneInspectEntry
            {
                Label = MultipaneChartHelpers.FormatCrosshairLabel(model.CrosshairLabelPattern, name, dataX, y),
                Stroke = stroke,
            };
        }

    }
}
