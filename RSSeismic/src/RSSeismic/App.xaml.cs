#region references
using Aladdin.HASP.Envelope;
using CommunityToolkit.Mvvm.Messaging;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DeepSoilProject.ViewModels.Motions;
using DevExpress.Xpf.Printing;
using DeepSoilFile;
using DeepSoilProject;
using DeepSoilWorkspaceContext;
using EvveLix;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using LORRAVIA;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.KeyboardShortcuts;
using LORRAVIA.CommonCode.Themes;
using LORRAVIA.CommonCode_WPF;
using LORRAVIA.CommonCode_WPF.Themes;
using LORRAVIA.CommonCode_WPF.View;
using LORRAVIA.IconLibrary;
using RSSeismic.DatabaseDownload;
using RSSeismic.ImportRSLog;
using RSSeismic.View;
using RSSeismic.View.CorrectionView;
using RSSeismic.View.CurveFittingView;
using RSSeismic.View.EstimateKappaView;
using RSSeismic.View.MotionScalingView;
using RSSeismic.View.ResultsView;
using RSSeismic.View.SingleElementTestView;
using RSSeismic.View.SingleMotionView;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
#endregion


using Rectangle = System.Drawing.Rectangle;
using Bitmap = System.Drawing.Bitmap;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core.Native;

namespace RSSeismic
{
    // Licensed application.
    [EnvelopeMethodProtectionAttributes(Protect = true, FeatureId = 0, 
        Encrypt = true, MinCodeSizeForProtection = 2)]
    public partial class App : System.Windows.Application, IDockPanels, IHelpPageRetriever, ILicenseData
    {
        [EnvelopeMethodProtectionAttributes(SymbolObfuscation = EnvelopeSymbolObfuscation.None)]
        internal SafenetSecure sec;
        internal ExitEventArgs exit_args;
        public LORRAVIA.CommonCode_WPF.DialogService DialogLauncher;
        SystemInformation systemInformation;
        readonly DispatcherTimer timer = new DispatcherTimer();
        #region properties
        static readonly int maxExcelWorksheetName = 31;

        /// <summary>
        /// Gets chart registry for chart management.
        /// </summary>
        public static IChartRegistryService ChartRegistry { get; } = new ChartRegistryService();

        static string default_help_URL = "https://www.vendor.example/help/rsseismic/documentation/";
        public static ThemedResourceLookup HeaderBackgroundBlueColor { get; } = new ThemedResourceLookup(0, ThemedControlType.Brush, nameof(HeaderBackgroundBlueColor));

        public static DateTimeOffset BuildDateTime { get; } = new DateTimeOffset(638906845223624306, TimeSpan.FromHours(-4));


        public ILongActionHandler LongActionHandler { get; }


        public static App CurrentApp => (App)Current;

        public DeepSoilWorkspace workspace { get; }
        public DeepSoilPreferences preferences { get; }
        public RSLogPreferences rsLogPreferences { get; }
        public DatabaseClientPreferences databaseClientPreferences { get; }

        public QuasaLia.IQuasaLiaGenerator GetPropertyGenerator(IQuasaLiaGeneratorRequestMessage m)
        {
            return new QuasaLia.QuasaLiaGenerator(m.property, workspace.activeDeepSoilProject?.units)
            {
                dialogImageSourceRetriever = iconRetriever
            };
        }

        #endregion

        public App() : base()
        {
            Startup += new StartupEventHandler(App_Startup);
            Exit += new ExitEventHandler(App_Exit);

            sec = new SafenetSecure();

            DialogLauncher = new LORRAVIA.CommonCode_WPF.DialogService(this, this);

            systemInformation = new SystemInformation(registrationInfo, BuildDateTime.DateTime);

            preferences = new DeepSoilPreferences(systemInformation);
            preferences.LoadPreferences();

            rsLogPreferences = new RSLogPreferences(systemInformation);
            rsLogPreferences.LoadPreferences();

            databaseClientPreferences = new DatabaseClientPreferences(systemInformation);
            databaseClientPreferences.LoadPreferences();

            RegisterMessages();
            workspace = new DeepSoilWorkspace(DialogLauncher, CreateDefaultDocumentViews);
            workspace.CreateLandingPage();
            workspace.hamburgerMenuVM.SetViews(workspace.DocumentViews);
            ResourceDictionary controlStylingResource = new ResourceDictionary();
            controlStylingResource.Source = new Uri("pack://application:,,,/CommonCode_WPF;component/ControlsStyling.xaml");
            Resources.MergedDictionaries.Add(controlStylingResource);
            #region theming
            InitDeepSoilIcons();

            applyCustomThemeOptions();

            bool isDarkTheme = preferences.isDarkTheme;
            ThemeControl_WPF.ChangeTheme(isDarkTheme ? ThemeControl.getDarkTheme() : ThemeControl.getLightTheme());

            InitIcons();

            //initialize custom colors
            InitCustomColors();

            RegisterDialogs();

            LongActionHandler = new ProgressWindowHandler(LORRAVIAProgressWindow.create_new);
            #endregion
        }
        #region messaging
        void RegisterMessages()
        {
            WeakReferenceMessenger.Default.Register<HelpPageRetrieverRequestMessage>(this, (r, m) => m.Reply(this));
            WeakReferenceMessenger.Default.Register<DialogLauncherRequestMessage>(this, (r, m) => m.Reply(DialogLauncher));
            WeakReferenceMessenger.Default.Register<LicenseDataRequestMessage>(this, (r, m) => m.Reply(this));
            WeakReferenceMessenger.Default.Register<ExportChartToExcelMessage>(this, (r, m) => ExportChartToExcel(m));
            WeakReferenceMessenger.Default.Register<CopyChartDataToClipboardMessage>(this, (r, m) => CopyChartDataToClipboard(m));
            WeakReferenceMessenger.Default.Register<ImageStreamToClipboardMessage>(this, (r, m) => ImageStreamToClipboard(m));
            WeakReferenceMessenger.Default.Register<ImageStreamsToClipboardMessage>(this, (r, m) => ImageStreamsToClipboard(m));
            WeakReferenceMessenger.Default.Register<IQuasaLiaGeneratorRequestMessage>(this, (r, m) 
                => m.Reply(GetPropertyGenerator(m)));
            WeakReferenceMessenger.Default.Register<LaunchComputeWindowMessage>(this, (r, m) => LaunchComputeWindow(m));
            WeakReferenceMessenger.Default.Register<SystemInformationRequestMessage>(this,
                (r, m) => m.Reply(new SystemInformation(registrationInfo, BuildDateTime.DateTime)));
            WeakReferenceMessenger.Default.Register<ClipboardRequestMessage>(this, (r, m) => m.Reply(new LORRAVIA.CommonCode_WPF.Clipboard()));
            WeakReferenceMessenger.Default.Register<PreferencesRequestMessage<DeepSoilPreferences>>(this, (r, m) => m.Reply(preferences));
            WeakReferenceMessenger.Default.Register<PreferencesRequestMessage<RSLogPreferences>>(this, (r, m) => m.Reply(rsLogPreferences));
            WeakReferenceMessenger.Default.Register<PreferencesRequestMessage<DatabaseClientPreferences>>(this, (r, m) => m.Reply(databaseClientPreferences));
            WeakReferenceMessenger.Default.Register<ReportGeneratorMessage>(this, (r, m) => LaunchReportGenerator());
            WeakReferenceMessenger.Default.Register<DispatchTimerStartMessage>(this, (r, m) => StartDispatcherTimer(m));
            WeakReferenceMessenger.Default.Register<LaunchHelpPageMessage>(this, (r, m) => LaunchHelp(m.name));
            WeakReferenceMessenger.Default.Register<LongActionHandlerRequestMessage>(this, (r, m) => m.Reply(LongActionHandler));
            WeakReferenceMessenger.Default.Register<LaunchMotionManagerMessage>(this, (r, m) => LaunchMotionManager());
            WeakReferenceMessenger.Default.Register<ChangeThemeMessage>(this, (r, m) => OnChangeTheme(m));
            WeakReferenceMessenger.Default.Register<ExportResultsToExcelMessage>(this, (r, m) => ExportResultsToExcel(m));
            WeakReferenceMessenger.Default.Register<ExportMeanSpectrumMessage>(this, (r, m) => S2iMeanSpectrumExportUCVM.ExportMeanSpectrum(m));
            WeakReferenceMessenger.Default.Register<AutoProfileGenerationActionHandlerRequestMessage>(this, (r, m) => m.Reply(LongActionHandler));
            WeakReferenceMessenger.Default.Register<ExportReportToPdfScriptingRequestMessage>(this, (r, m) =>
                m.Reply(new ReportFlowUtility(m.Project, ChartRegistry, systemInformation, DeepSoilWorkspace.APP_NAME).ExportToPdf(m.OutputPath)));
            MotionLibrary.Register(this, preferences);
            DeepSoilProject.Scripting.ScriptingServerSetup.RegisterMessages(this, new DispatcherSynchronizationContext(Dispatcher));
        }
        #endregion
        #region exports

        protected static Assembly GetEntryOrExecutingAssembly()
        {
            Assembly asm = Assembly.GetEntryAssembly();
            if (asm == null)
            {
                asm = Assembly.GetExecutingAssembly();
            }
            return asm;
        }

        public static string GetVersionString(bool as_number)
        {
            Assembly asm = GetEntryOrExecutingAssembly();
            if (asm != null)
            {
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(GetEntryOrExecutingAssembly().Location);
                string version = versionInfo.ProductVersion;
                if (as_number)
                {
                    //*get version built from fileMajorPart, fileMinorPart, fileBuildPart, filePrivatePart from AssemblyInfo.cs by formatting the string
                    version = $"{versionInfo.FileMajorPart}.{versionInfo.FileMinorPart}{versionInfo.FileBuildPart}{versionInfo.FilePrivatePart}";
                }
                return version;
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion
        #region app startup exit
        protected void App_Startup(object sender, StartupEventArgs e)
        {
            //handle command-line interface
            sec.set_license_request_details(eSafenetFeatures.ROC_MPLUS_FEATURE_RSSEISMIC, DeepSoilWorkspace.APP_NAME, systemInformation.GetBuildDateString("yyyy-MM-dd"));

            if (sec.check_valid_license() != "ok")
            {
                Environment.Exit(0);
            }

            if (e.Args.Length != 0)
            {
                string filename = e.Args[0];
                if (File.Exists(filename))
                {
                    workspace.SetStartupFile(filename);
                }
            }
            SplashScreenManager.Create(() => new View.CustomSplashScreen(),
                                                   new DXSplashScreenViewModel()).ShowOnStartup();
        }

        private void App_Exit(object sender, ExitEventArgs e)
        {
            exit_args = e;
            sec.logout();
        }
        #endregion
        #region create doc views
        protected void AddDocumentView(IProject project, IDocumentViewModel newView)
        {
            workspace.AddProjectView(project, newView);
            workspace.ActiveDocumentView = newView;
        }

        protected DeepSoilDocumentViewModel CreateNewView(IProject project, string name, string iconKey)
        {
            if (project is Project activeProject)
            {
                DeepSoilDocumentViewModel viewModel = new DeepSoilDocumentViewModel(activeProject, name, iconKey);
                return viewModel;
            }
            return null;
        }
        #endregion
        #region export to excel

        protected void ImageStreamToClipboard(ImageStreamToClipboardMessage m)
        {
            MemoryStream stream = m.stream;
            if (stream != null)
            {
                BitmapSource bitmapSource = null;

                try
                {
                    stream.Seek(0, SeekOrigin.Begin);

                    using (Bitmap bitmap = new Bitmap(stream))
                    {
                        bitmapSource = ChartHelper.ToBitmapSource(bitmap);
                    }
                }
                finally
                {
                    stream.Close();
                }

                if (bitmapSource != null)
                {
                    System.Windows.Clipboard.SetImage(bitmapSource);
                }
            }
        }

        protected void ImageStreamsToClipboard(ImageStreamsToClipboardMessage m)
        {
            BitmapSource bitmapSource = ChartHelper.ImageStreamsToBitmap(m.Streams, m.StackVertically);
            if (bitmapSource is null)
                return;

            System.Windows.Clipboard.SetImage(bitmapSource);
        }

        protected void CopyChartDataToClipboard(CopyChartDataToClipboardMessage m)
        {
            ChartViewModel chartVM = m.chartViewModel;

            if (chartVM?.seriesDataSource.Count == 0)
            {
                return;
            }

            System.Windows.Clipboard.Clear();

            StringBuilder strBuilder = new StringBuilder();

            if (!string.IsNullOrEmpty(chartVM?.Options.ChartTitle))
            {
                strBuilder.AppendLine(chartVM.Options.ChartTitle);
            }

            if (chartVM?.Options is XYChartOptionsViewModel xyVM)
            {
                strBuilder.AppendLine(string.Format("{0}\t{1}", xyVM.XAxisVM.axisOptions.Title, xyVM.YAxisVM.axisOptions.Title));
            }

            if (chartVM?.seriesDataSource.Count > 0)
            {
                foreach (IChartSeries series in chartVM.seriesDataSource)
                {
                    if (series?.dataSource != null && series.dataSource.Count > 0)
                    {
                        strBuilder.AppendLine(string.Format("Series: {0}", series.SeriesName));

                        foreach (var data in series.dataSource)
                        {
                            if (data is IHaveArgumentValue singleValueSeriesData)
                            {
                                strBuilder.AppendLine(string.Format("{0}\t{1}", singleValueSeriesData.GetArgument(), singleValueSeriesData.GetValue()));
                            }
                        }

                        strBuilder.AppendLine();
                        strBuilder.AppendLine();
                    }
                }
            }

            if (chartVM?.seriesDataSource.Count > 0)
            {
                try { System.Windows.Clipboard.SetText(strBuilder.ToString()); }
                catch (Exception ex) { }
            }
        }

        /// <summary>
        /// Returns a safe worksheet name that is unique within the workbook
        /// </summary>
        /// <param name="input"></param>
        /// <param name="sheets"></param>
        /// <returns></returns>
        private static string GetSafeWorksheetName(string input, Sheets sheets)
        {
            string result = new string((input).Where(c => !@"\/:*?[]".Contains(c)).ToArray());
            if (result.Length > maxExcelWorksheetName)
            {
                result = result.Substring(0, maxExcelWorksheetName);
            }

            if (string.IsNullOrEmpty(result))
            {
                result = "Sheet";
            }

            string resultSafe = result;
            int num = 1;
            bool found = true;

            while (found)
            {
                found = false;
                foreach (Worksheet worksheet in sheets)
                {
                    if (worksheet.Name == result)
                    {
                        found = true; break;
                    }
                }

                if (found)
                {
                    string suffix = $"_{num++}";
                    int maxPrefixLength = maxExcelWorksheetName - suffix.Length;
                    if (resultSafe.Length > maxPrefixLength)
                    {
                        resultSafe = resultSafe.Substring(0, maxPrefixLength);
                    }

                    result = resultSafe + suffix;
                }
            }

            return result;
        }

        private static string GetSafeAxisTextName(string input)
        {
            if (string.IsNullOrEmpty(input)) input = "Axis title";
            return input;
        }

        private void ExportChartToExcel_Worksheet(Worksheet xlSheet, ChartViewModel chartVM, bool isFirstSheet, Workbook xlWb = null, int paneIndex = -1)
        {
            if (chartVM is null)
            {
                return;
            }

            bool isMultiPane = chartVM is IMultiPaneChart;
            IMultiPaneChart multiPaneChart = chartVM as IMultiPaneChart;

            XlChartType xlType = ExcelHelper.DetermineChartType(chartVM);
            bool isXY = xlType == XlChartType.xlXYScatter || xlType == XlChartType.xlXYScatterSmoothNoMarkers;

            Chart xlChart = null;
            ChartObject xlChartObject = null;
            ChartObjects xlCharts = null;

            try
            {
                // For XY charts, create a separate ChartObject and Chart
                if (isXY && xlWb is not null)
                {
                    xlCharts = xlSheet.ChartObjects() as ChartObjects;
                    if (xlCharts is null) return; // should never be null since xlSheet is a Worksheet

                    // add a chart object to the worksheet
                    xlChartObject = xlCharts.Add(200, 10, 889, 500);
                    xlChart = xlChartObject.Chart;

                    // Handle reversed axis for specific charts (like Max prefailure shear strain)
                    if (xlType == XlChartType.xlXYScatterSmoothNoMarkers)
                    {
                        if (xlChart.Axes(XlAxisType.xlCategory, XlAxisGroup.xlPrimary) is Microsoft.Office.Interop.Excel.Axis catAxis)
                        {
                            catAxis.ReversePlotOrder = true;
                            Marshal.ReleaseComObject(catAxis);
                        }
                    }
                }

                int row = 1, col = 1;

                // Add chart title
                xlSheet.Cells[row, col] = chartVM.Options.ChartTitle;
                row++;

                row++; // Empty row

                // Add project information
                xlSheet.Cells[row, col] = "Project Title:";
                xlSheet.Cells[row, col + 1] = workspace.activeDeepSoilProject?.Title;
                row++;

                xlSheet.Cells[row, col] = "Filename:";
                xlSheet.Cells[row, col + 1] = workspace.activeDeepSoilProject?.FileName;
                row++;

                row++; // Empty row

                // Add additional data info if available
                if (chartVM is IGetChartDataInfoForExcel xlData)
                {
                    IList<IList<string>> infoData = xlData.GetChartDataInfoForExcel();
                    if (infoData.Count > 0)
                    {
                        int infoRowCount = infoData.Count;
                        int infoColCount = infoData.Max(row => row.Count);

                        object[,] infoArray = new object[infoRowCount, infoColCount];
                        for (int i = 0; i < infoRowCount; i++)
                        {
                            for (int j = 0; j < infoData[i].Count; j++)
                            {
                                infoArray[i, j] = infoData[i][j];
                            }
                        }

                        object cell1 = xlSheet.Cells[row, col];
                        object cell2 = xlSheet.Cells[row + infoRowCount - 1, col + infoColCount - 1];
                        Microsoft.Office.Interop.Excel.Range infoRange = xlSheet.get_Range(cell1, cell2);
                        infoRange.Value = infoArray;
                        Marshal.ReleaseComObject(infoRange);
                        Marshal.ReleaseComObject(cell1);
                        Marshal.ReleaseComObject(cell2);

                        row += infoRowCount;
                    }
                }

                row++;

                // Get all series from all panes
                List<IChartSeries> allSeries = chartVM.seriesDataSource.ToList();

                // Sort series so they're grouped by X-axis
                allSeries = allSeries.OrderBy(series => series.secondaryXAxis?.axisOptions.Title)
                                     .OrderBy(series => series.Pane?.Title)
                                     .ToList();

                // If we're exporting a specific pane of a multi-pane chart, filter the series
                if (isMultiPane && paneIndex != -1)
                {
                    if (multiPaneChart?.panesSource != null && paneIndex < multiPaneChart.panesSource.Count)
                    {
                        var targetPaneTitle = multiPaneChart.panesSource[paneIndex].Title;
                        allSeries = allSeries.Where(series => series.Pane != null && series.Pane.Title == targetPaneTitle).ToList();
                    }
                }

                int seriesCount = 1;
                int currentCol = col;   // keeps track of the column index where the series start row is being written to

                // Tracking X-axis titles (think of scenarios where there are multiple series objects with the same X-axis)
                string lastXAxisTitle = string.Empty;
                int lastXAxisCol = currentCol;

                foreach (IChartSeries series in allSeries)
                {
                    if (series.dataSource != null)
                    {
                        // Calculate rows needed for this series
                        int seriesRowCount = series.dataSource.Count;

                        // ASSUMPTION: ALL series objects have X and Y values (2 columns in Excel)
                        bool shouldCreateNewColumn = true;
                        string seriesXAxisTitle = series.secondaryXAxis != null ? series.secondaryXAxis.axisOptions.Title : (chartVM.Options as XYChartOptionsViewModel)?.XTitle;

                        // Only create a new column from the preexisting (probably unique) X axis title
                        if (!string.IsNullOrEmpty(seriesXAxisTitle) && seriesXAxisTitle != lastXAxisTitle)
                        {
                            if (seriesCount > 1) currentCol++;
                            xlSheet.Cells[row - 1, currentCol] = seriesXAxisTitle;
                            xlSheet.Cells[row - 1, currentCol + 1] = string.IsNullOrEmpty(series.SeriesName)
                                                                     ? (chartVM.Options as XYChartOptionsViewModel)?.YTitle
                                                                     : series.SeriesName;
                            lastXAxisTitle = seriesXAxisTitle;
                            lastXAxisCol = currentCol;
                        }

                        // Otherwise write it all on the one column (but still 2 columns required for Excel)
                        else
                        {
                            xlSheet.Cells[row - 1, currentCol] = string.IsNullOrEmpty(series.SeriesName)
                                                                 ? (chartVM.Options as XYChartOptionsViewModel)?.YTitle
                                                                 : series.SeriesName;
                            shouldCreateNewColumn = false;
                        }

                        string paneTitleOfSeries = series.Pane?.Title ?? string.Empty;
                        //Only Add the Pane Title if it's not already in the series name
                        if (isMultiPane && !string.IsNullOrEmpty(series.SeriesName) && !series.SeriesName.Contains(paneTitleOfSeries))
                        {
                            //See if prev series has the same pane title, if so, don't add it again.
                            if ((seriesCount == 1) || (paneTitleOfSeries != allSeries[seriesCount - 2].Pane?.Title))
                            {
                                xlSheet.Cells[row - 2, currentCol + (shouldCreateNewColumn ? 1 : 0)] = paneTitleOfSeries;
                            }
                        }

                        // Prepare data array for this series
                        object[,] seriesArray = new object[seriesRowCount, 2];
                        for (int i = 0; i < seriesRowCount; i++)
                        {
                            if (series.dataSource?[i] is IHaveArgumentValue singleValueSeriesData)
                            {
                                seriesArray[i, 0] = shouldCreateNewColumn ? singleValueSeriesData.GetArgument() : singleValueSeriesData.GetValue();
                                seriesArray[i, 1] = shouldCreateNewColumn ? singleValueSeriesData.GetValue() : 0;
                            }
                        }

                        // Write the data range
                        int seriesEndRow = row + seriesRowCount - 1;
                        Microsoft.Office.Interop.Excel.Range seriesRange = null;
                        try
                        {
                            seriesRange = xlSheet.get_Range(
                            xlSheet.Cells[row, currentCol],
                            xlSheet.Cells[seriesEndRow, currentCol + (shouldCreateNewColumn ? 1 : 0)]);
                            seriesRange.set_Value(Missing.Value, seriesArray);
                        }
                        finally
                        {
                            if (seriesRange != null)
                            {
                                Marshal.ReleaseComObject(seriesRange);
                                seriesRange = null;
                            }
                        }

                        seriesCount++;

                        // Create a chart series for this data if required
                        if (xlChart is null)
                        {
                            // increment the column index for the next series
                            currentCol += shouldCreateNewColumn ? 2 : 1;
                        }

                        else
                        {
                            Microsoft.Office.Interop.Excel.Series xlSeries = null;
                            try
                            {
                                xlSeries = (xlChart.SeriesCollection(Missing.Value) as SeriesCollection).NewSeries();
                                xlSeries.Name = series.SeriesName;

                                // Excel doesn't have XlLineType, so caused error - fix is simple
                                if (series.seriesType == SeriesType.Line)
                                {
                                    xlSeries.ChartType = XlChartType.xlXYScatterSmoothNoMarkers;
                                }

                                else
                                {
                                    xlSeries.ChartType = xlType;
                                }


                                Microsoft.Office.Interop.Excel.Range xValues = null;
                                Microsoft.Office.Interop.Excel.Range yValues = null;
                                try
                                {
                                    int xCol = shouldCreateNewColumn ? currentCol : lastXAxisCol;
                                    int yCol = currentCol + (shouldCreateNewColumn ? 1 : 0);
                                    xValues = xlSheet.get_Range(xlSheet.Cells[row, xCol], xlSheet.Cells[seriesEndRow, xCol]);
                                    yValues = xlSheet.get_Range(xlSheet.Cells[row, yCol], xlSheet.Cells[seriesEndRow, yCol]);
                                    xlSeries.XValues = xValues;
                                    xlSeries.Values = yValues;
                                }
                                finally
                                {
                                    if (xValues != null)
                                    {
                                        Marshal.ReleaseComObject(xValues);
                                        xValues = null;
                                    }
                                    if (yValues != null)
                                    {
                                        Marshal.ReleaseComObject(yValues);
                                        yValues = null;
                                    }
                                }

                                // increment the column index for the next series
                                currentCol += shouldCreateNewColumn ? 2 : 1;
                            }
                            finally
                            {
                                if (xlSeries != null)
                                {
                                    Marshal.ReleaseComObject(xlSeries);
                                    xlSeries = null;
                                }
                            }
                        }
                    }
                }

                #region chart title and axis titles
                try
                {
                    if (xlChart is not null)
                    {
                        // Excel's RAD (Response spectrum) stacked bar chart is rotated 90 degrees
                        // Hence the weird XAxis and YAxis naming convention

                        if (xlType != XlChartType.xlBarStacked)
                        {
                            Microsoft.Office.Interop.Excel.Axis xlYAxis = (Microsoft.Office.Interop.Excel.Axis)xlChart.Axes(XlAxisType.xlCategory, XlAxisGroup.xlPrimary);
                            xlYAxis.HasTitle = true;
                            xlYAxis.AxisTitle.Text = GetSafeAxisTextName(isMultiPane ? multiPaneChart?.panesSource[paneIndex].Title : (chartVM.Options as XYChartOptionsViewModel)?.YTitle);
                            xlYAxis.AxisTitle.Orientation = XlOrientation.xlUpward;

                            Microsoft.Office.Interop.Excel.Axis xlXAxis = (Microsoft.Office.Interop.Excel.Axis)xlChart.Axes(XlAxisType.xlValue, XlAxisGroup.xlPrimary);
                            xlXAxis.HasTitle = true;
                            xlXAxis.AxisTitle.Text = GetSafeAxisTextName((chartVM.Options as XYChartOptionsViewModel)?.XTitle);

                            // release the axes
                            Marshal.ReleaseComObject(xlYAxis);
                            Marshal.ReleaseComObject(xlXAxis);
                        }

                        xlChart.ChartTitle.Text = isMultiPane ? $"{(chartVM.Options as XYChartOptionsViewModel)?.XTitle} vs {multiPaneChart?.panesSource[paneIndex].Title}" : chartVM.Options.ChartTitle;
                    }
                }
                catch
                {
#if DEBUG
                    throw;
#endif
                }
                #endregion
            }

            finally
            {
                // Clean up the ChartObject/Chart if this was an XY chart
                if (xlChart is not null)
                {
                    Marshal.ReleaseComObject(xlChart);
                    xlChart = null;
                }

                if (xlChartObject is not null)
                {
                    Marshal.ReleaseComObject(xlChartObject);
                    xlChartObject = null;
                }

                if (xlCharts is not null)
                {
                    Marshal.ReleaseComObject(xlCharts);
                    xlCharts = null;
                }
            }
        }

        protected void ExportChartToExcel(ExportChartToExcelMessage m)
        {
            ChartViewModel chartViewVM = m.chartViewModel.chartViewModel;
            var lah = LongActionHandler;
            if (lah is null)
            {
                ExportChartToExcel_Internal(m);
                return;
            }

            lah.SetupLongAction("Exporting to Excel...", true, true);

            lah.DoLongActionModeless((System.ComponentModel.DoWorkEventHandler)((sender, e) =>
            {
                var worker = sender as IBackgroundWorker;

                Microsoft.Office.Interop.Excel.Application xlApp = null;
                Workbook xlBook = null;
                Worksheet xlSheet = null;
                string filePath = null;
                bool saveSucceeded = false;
                Exception exportException = null;
 
                try
                {
                    worker?.ReportProgress(0, "Starting Excel application...");

                    xlApp = new ApplicationClass();
                    xlBook = xlApp.Workbooks.Add(Missing.Value);
                    xlSheet = xlApp.ActiveSheet as Worksheet;

                    List<ChartViewModel> xlWbCharts = new List<ChartViewModel>();
                    IHaveChartViewModels haveChartViewModels = m.chartViewModel;
                    if (haveChartViewModels is not null)
                        xlWbCharts.AddRange(haveChartViewModels.getChartViewModels());
                    else
                        xlWbCharts.Add(chartViewVM);

                    // Calculate total steps: 1 per chart, extra per pane for multi-pane charts
                    int totalSteps = 0;
                    foreach (var chartVM in xlWbCharts)
                    {
                        if (chartVM is not null)
                        {
                            if (chartVM is IMultiPaneChart mpChart)
                                totalSteps += mpChart.panesSource.Count;
                            else
                                totalSteps += 1;
                        }
                    }
                    if (totalSteps == 0) totalSteps = 1;

                    int currentStep = 0;
                    bool dataExported = false;

                    foreach (var chartVM in xlWbCharts)
                    {
                        if (worker != null && worker.CancellationPending)
                            break;

                        if (chartVM != null)
                        {
                            if (chartVM is IMultiPaneChart multiPaneChart)
                            {
                                for (int i = 0; i < multiPaneChart.panesSource.Count; i++)
                                {
                                    if (worker != null && worker.CancellationPending)
                                        break;

                                    Worksheet worksheet = null;
                                    try
                                    {
                                        worksheet = xlBook.Worksheets.Add() as Worksheet;

                                        if (worksheet != null)
                                        {
                                            worksheet.Name = GetSafeWorksheetName(multiPaneChart.panesSource[i].Title, xlBook.Worksheets);
                                            ExportChartToExcel_Worksheet(worksheet, chartVM, i == 0, xlBook, i);
                                        }
                                    }
                                    finally
                                    {
                                        if (worksheet != null)
                                        {
                                            Marshal.ReleaseComObject(worksheet);
                                            worksheet = null;
                                        }
                                    }

                                    currentStep++;
                                    worker?.ReportProgress((int)(currentStep * 100.0 / totalSteps));
                                }
                            }
                            else
                            {
                                if (dataExported)
                                {
                                    if (xlSheet != null)
                                    {
                                        Marshal.ReleaseComObject(xlSheet);
                                        xlSheet = null;
                                    }

                                    xlSheet = xlBook.Worksheets.Add() as Worksheet;
                                }

                                if (xlSheet != null)
                                    ExportChartToExcel_Worksheet(xlSheet, chartVM, true, xlBook);

                                dataExported = true;
                                currentStep++;
                                worker?.ReportProgress((int)(currentStep * 100.0 / totalSteps));
                            }
                        }
                    }

                    // Get the file path (must be done on main thread for dialog)
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (DialogLauncher.ShowSaveFileDialog("Chart.xlsx", "Excel Workbook|*.xlsx", out string fileName))
                            filePath = fileName;
                    });

                    // Save the file (thread-safe) - wrapped in try-catch so exceptions don't break completion handler
                    if (!string.IsNullOrEmpty(filePath))
                    {
                        try
                        {
                            if (File.Exists(filePath))
                                File.Delete(filePath);

                            xlBook.SaveAs(filePath, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, XlSaveAsAccessMode.xlExclusive, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                            saveSucceeded = true;
                        }
                        catch (Exception ex)
                        {
                            // Capture exception so it doesn't break the completion handler
                            exportException = ex;
                        }
                    }
                }
                catch (Exception ex)
                {
                    exportException = ex;
                }
                finally
                {
                    if (xlSheet != null)
                    {
                        Marshal.ReleaseComObject(xlSheet);
                        xlSheet = null;
                    }

                    if (xlBook != null)
                    {
                        xlBook.Close(false, Missing.Value, Missing.Value);
                        Marshal.ReleaseComObject(xlBook);
                        xlBook = null;
                    }

                    if (xlApp != null)
                    {
                        xlApp.Quit();
                        Marshal.ReleaseComObject(xlApp);
                        xlApp = null;
                    }

                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }

                // Store result for completion handler
                e.Result = new System.Tuple<string, bool, Exception>(filePath, saveSucceeded, exportException);
                }),
                null,
                (sender, e) =>
                {
                var result = e.Result as System.Tuple<string, bool, Exception>;
                string filePath = result?.Item1;
                bool saveSucceeded = result?.Item2 ?? false;
                Exception exportError = result?.Item3;

                if (saveSucceeded && !string.IsNullOrEmpty(filePath))
                {
                    if (DialogLauncher.ShowOkCancelErrorMessageBox(string.Empty, $"Created the new workbook at:\n{filePath}\nWould you like to open it now?"))
                    {
                        Process.Start(new ProcessStartInfo(filePath) { UseShellExecute = true });
                    }
                }
                else if (exportError != null)
                {
                    DialogLauncher.ShowErrorMessageBox("Excel Export Failed", exportError.Message);
                }
            }
            );
            }
        private void ExportChartToExcel_Internal(ExportChartToExcelMessage m)
        {
            ChartViewModel chartViewVM = m.chartViewModel.chartViewModel;

            Microsoft.Office.Interop.Excel.Application xlApp = null;
            Workbook xlBook = null;
            Worksheet xlSheet = null;

            try
            {
                xlApp = new ApplicationClass();
                xlBook = xlApp.Workbooks.Add(Missing.Value);
                xlSheet = xlApp.ActiveSheet as Worksheet;

                List<ChartViewModel> xlWbCharts = new List<ChartViewModel>();
                IHaveChartViewModels haveChartViewModels = m.chartViewModel;
                if (haveChartViewModels is not null)
                {
                    xlWbCharts.AddRange(haveChartViewModels.getChartViewModels());
                }
                else
                {
                    xlWbCharts.Add(chartViewVM);
                }

                bool dataExported = false;
                foreach (var chartVM in xlWbCharts)
                {
                    if (chartVM != null)
                    {
                        if(chartVM is IMultiPaneChart multiPaneChart)
                        {
                            for(int i = 0; i < multiPaneChart.panesSource.Count; i++)
                            {
                                Worksheet worksheet = null;
                                try
                                {
                                    worksheet = xlBook.Worksheets.Add() as Worksheet;
                                    if (worksheet != null)
                                    {
                                        // Set desired worksheet name
                                        worksheet.Name = GetSafeWorksheetName(multiPaneChart.panesSource[i].Title, xlBook.Worksheets);

                                        // Export chart to this sheet
                                        ExportChartToExcel_Worksheet(worksheet, chartVM, i == 0, xlBook, i); // i is index of pane
                                    }
                                }
                                finally
                                {
                                    if (worksheet != null)
                                    {
                                        Marshal.ReleaseComObject(worksheet);
                                        worksheet = null;
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (dataExported)
                            {
                                // release sheet
                                if (xlSheet != null)
                                {
                                    Marshal.ReleaseComObject(xlSheet);
                                    xlSheet = null;
                                }

                                // create a new sheet
                                xlSheet = xlBook.Worksheets.Add() as Worksheet;

                            }

                            if (xlSheet != null)
                            {
                                ExportChartToExcel_Worksheet(xlSheet, chartVM, true, xlBook); // set to true to export data and graph
                            }

                            dataExported = true;
                        }
                    }
                }

                // prompt for file
                string fileName = string.Empty;
                if (DialogLauncher.ShowSaveFileDialog("Chart.xlsx", "Excel Workbook|*.xlsx", out fileName))
                {
                    // make sure file is deleted
                    try
                    {
                        if (File.Exists(fileName))
                        {
                            File.Delete(fileName);
                        }

                        xlBook.SaveAs(fileName, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, XlSaveAsAccessMode.xlExclusive, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

                        if (DialogLauncher.ShowOkCancelErrorMessageBox(string.Empty, $"Created the new workbook at:\n{fileName}\nWould you like to open it now?"))
                        {
                            Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });

                        }
                    }
                    catch { }
                }
            }

            finally
            {
                // Release comdll properly by setting to null
                if (xlSheet != null)
                {
                    Marshal.ReleaseComObject(xlSheet);
                    xlSheet = null;
                }

                if (xlBook != null)
                {
                    xlBook.Close(false, Missing.Value, Missing.Value);
                    Marshal.ReleaseComObject(xlBook);
                    xlBook = null;
                }

                if (xlApp != null)
                {
                    xlApp.Quit();
                    Marshal.ReleaseComObject(xlApp);
                    xlApp = null;
                }

                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        #endregion
        #region create doc views
        protected IList<IDocumentViewModel> CreateDefaultDocumentViews(IProject newProject)
        {
            if (newProject is Project activeProject)
            {
                //create views
                DeepSoilDocumentViewModel inputMotionView = new DeepSoilDocumentViewModel(
                    activeProject,
                    DeepSoilDocumentViewModel.MOTION_VIEW_NAME,
                    IconLibraryMap.GraphChart.Name);
                inputMotionView.ContentViewModel = new DeepSoilProject.ViewModels.MotionViewVM(activeProject.motionProvider, activeProject.units, activeProject.projectSettings);
                DeepSoilDocumentViewModel resultView = new DeepSoilDocumentViewModel(
                    activeProject,
                    DeepSoilDocumentViewModel.RESULT_VIEW_NAME,
                    IconLibraryMap.GraphChart.Name);
                resultView.ContentViewModel = new DeepSoilProject.ViewModels.ResultsViewVM(activeProject.projectSettings, activeProject.units, activeProject, activeProject.DeepSoilEngine, activeProject.ProfileResultDirectoryProvider);
                DeepSoilDocumentViewModel inputView = new DeepSoilDocumentViewModel(
                    activeProject,
                    DeepSoilDocumentViewModel.PROFILES_VIEW_NAME,
                    DeepSoilIconLibraryMap.Profile.Name);
                inputView.ContentViewModel = new DeepSoilProject.ViewModels.ProfilesViewVM(activeProject.profileList, activeProject.units,
                    activeProject.projectSettings, activeProject, activeProject.DefaultDataFactory);
                DeepSoilDocumentViewModel meanProfileView = new DeepSoilDocumentViewModel(
                    activeProject,
                    DeepSoilDocumentViewModel.MEAN_PROFILE_VIEW_NAME,
                    DeepSoilIconLibraryMap.Profile.Name);
                meanProfileView.ContentViewModel = new DeepSoilProject.ViewModels.MeanProfileViewVM(activeProject.units, activeProject.projectSettings, activeProject, activeProject.meanProfile, activeProject.DefaultDataFactory);
                DeepSoilDocumentViewModel realizationView = new DeepSoilDocumentViewModel(
                    activeProject,
                    DeepSoilDocumentViewModel.REALIZED_PROFILES_VIEWNAME,
                    IconLibraryMap.ToolExpandAll.Name);
                realizationView.ContentViewModel = new DeepSoilProject.ViewModels.RealizedProfilesViewVM(activeProject.profileList, activeProject.units, activeProject.projectSettings,
                                                                                         activeProject, activeProject.meanProfile, activeProject.DefaultDataFactory);
                DeepSoilDocumentViewModel layerPropView = new DeepSoilDocumentViewModel(
                    activeProject,
                    DeepSoilDocumentViewModel.PROPERTIES_VIEW_NAME,
                    DeepSoilIconLibraryMap.LayerProperties.Name);
                layerPropView.ContentViewModel = new DeepSoilProject.ViewModels.PropertiesViewVM(activeProject.profileList, activeProject.units, activeProject.projectSettings, activeProject, activeProject.DefaultDataFactory);
                DeepSoilDocumentViewModel computeView = new DeepSoilDocumentViewModel(
                    activeProject,
                    DeepSoilDocumentViewModel.COMPUTE_VIEW_NAME,
                    IconLibraryMap.ToolCompute.Name);
                computeView.ContentViewModel = new DeepSoilProject.ViewModels.ComputeViewVM(activeProject);
                DeepSoilDocumentViewModel optionsView = new DeepSoilDocumentViewModel(
                    activeProject,
                    DeepSoilDocumentViewModel.PROJECTSETTINGS_VIEW_NAME,
                    IconLibraryMap.ToolGear.Name);
                optionsView.ContentViewModel = new DeepSoilProject.ViewModels.ProjectSettingsViewVM(activeProject.projectSettings, activeProject.units);
                DeepSoilDocumentViewModel dampingView = new DeepSoilDocumentViewModel(
                    activeProject,
                    DeepSoilDocumentViewModel.DAMPINGDEFINITION_VIEW_NAME,
                    IconLibraryMap.BatchCompute.Name);
                dampingView.ContentViewModel = new DeepSoilProject.ViewModels.DampingDefinitionViewVM(activeProject.units, activeProject.motionProvider, activeProject.dampingSettings, activeProject.settings, activeProject.DeepSoilEngine, activeProject.activeProfile);

                return new List<IDocumentViewModel> { optionsView,
                    inputView, meanProfileView, realizationView, layerPropView, inputMotionView, dampingView, computeView, resultView };
            }
            return new List<IDocumentViewModel>();
        }

        #endregion
        #region register dialogs
        protected void RegisterDialogs()
        {
            DialogLauncher.RegisterView<UpdateOptionsWindowViewModel, UpdateOptionsWindow>();
            DialogLauncher.RegisterView<WizardUCVM, WizardUC>();
            DialogLauncher.RegisterView<AboutWindowViewModel, AboutWindow>();
            DialogLauncher.RegisterView<TechnicalSupportWindowViewModel, TechnicalSupportWindow>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.ProjectSettingsDialogVM, ProjectSettingsUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.ProjectSummaryDialogVM, ProjectSummaryUC>();
            DialogLauncher.RegisterView<EditKeyboardShortcutsViewModel, EditKeyboardShorctutsUC>();
            DialogLauncher.RegisterView<GroupedPropertyWindowVM, GroupedPropertyWindow>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.SoilLayerUCVM, SoilLayersUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.SoilLayerDialogUCVM, SoilLayersDialogUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.SoilLayersThicknessUCVM, SoilLayersThicknessUC>();
            DialogLauncher.RegisterView<RowsToAppendUCVM, RowsToAppendUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.SingleMotionViewUCVM, SingleMotionViewUC>();
            DialogLauncher.RegisterView<EstimateKappaUCVM, EstimateKappaUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.BaselineCorrectionUCVM, BaselineCorrectionUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.TimestepReductionUCVM, TimestepReductionUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.CurveFittingUCVM, CurveFittingUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.FittingLimitsUCVM, FittingLimitsUC>();
            DialogLauncher.RegisterView<InputMotionUCVM, InputMotionUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.SelectLayersUCVM, SelectLayersUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.DefineDepthsUCVM, DefineDepthsUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.SingleElementTestUCVM, SingleElementTestUC>();
            DialogLauncher.RegisterView<PreferencesUCVM, PreferencesUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.ResponseSpectraSummaryViewVM, ResponseSpectraSummaryUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.AutoProfileGenerationUCVM, AutoProfileGenerationUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.VaryByDepthUCVM, VaryByDepthUC>();
            DialogLauncher.RegisterView<AnalysisTagUCVM, AnalysisTagUC>();
            DialogLauncher.RegisterView<CopyLayerPropertiesUCVM, CopyLayerPropertiesUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.ImportRSLogImportMethodVM, ImportRSLogImportMethodUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.ImportRSLogProjectSelectionVM, ImportRSLogProjectSelectionUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.ImportRSLogTestHoleSelectionVM, ImportRSLogTestHoleSelectionUC>();
            DialogLauncher.RegisterView<DeepSoil.ViewModels.DiscretePointsUCVM, DiscretePointsUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.SelectMotionsUCVM, SelectMotionsUC>();
            DialogLauncher.RegisterView<DeepSoil.ViewModels.ChartPropertiesDialogUCVM, ChartPropertiesDialogUC>();
            DialogLauncher.RegisterView<LSDYNAExportUCVM, LSDYNAExportUC>();
            DialogLauncher.RegisterView<DeepSoil.ViewModels.RenameProfileDialogViewModel, RenameProfileDialogUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.MotionManagerVM, MotionManagerUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.ExportResultsToExcelUCVM, ExportResultsToExcelUC>();
            DialogLauncher.RegisterView<DefaultsDlgVM, DefaultsDlgUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.ScriptingServerManagerWindowVM, ScriptingServerManagerWindow>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.SelectMotionPairsUCVM, SelectMotionPairsUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.SelectMotionTripletsUCVM, SelectMotionTripletsUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.MotionPairViewUCVM, MotionPairViewUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.MotionTripletViewUCVM, MotionTripletViewUC>();
            DialogLauncher.RegisterView<S2iMeanSpectrumExportUCVM, S2iMeanSpectrumExportUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.DatabaseInfoVM, DatabaseInfoUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.ImportRSLogPiezometerGroundwatersVM, ImportRSLogPiezometerGroundwatersUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.ImportRSLogMultiFactorAuthenticationVM, ImportRSLogMultiFactorAuthenticationUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.DatabaseServiceSelectionVM, DatabaseServiceSelectionUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.DatabaseLoginVM, DatabaseLoginUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.DatabaseSearchParameterSelectionVM, DatabaseSearchParameterSelectionUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.DatabaseMotionSelectionVM, DatabaseMotionSelectionUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.MotionScalingInputSelectionVM, MotionScalingInputSelectionUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.MotionScalingResultsVM, MotionScalingResultsUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.MotionScalingTargetSpectraVM, MotionScalingTargetSpectraUC>();
            DialogLauncher.RegisterView<DeepSoilProject.ViewModels.MotionScalingParametersSelectionVM, MotionScalingParametersSelectionUC>();
        }
        #endregion
        #region dispatcher/animation timer

        protected void StartDispatcherTimer(DispatchTimerStartMessage m)
        {
            ITimerControl control = m.timerControl;
            timer.Tick += control.ExecuteOnTick;
            control.OnStartTimer = () => { timer.Start(); };
            control.OnStopTimer = () => { timer.Stop(); };
            control.OnTimerSpeedChanged = (x) => { timer.Interval = TimeSpan.FromSeconds(x); };
            timer.Interval = TimeSpan.FromSeconds(m.interval);
            timer.Start();
        }
        #endregion
        #region IDockPanels
        public DevExpress.Xpf.Docking.DockLayoutManager GetDockLayoutManager() => (MainWindow as MainWindow)?.dockManager;
        public DevExpress.Xpf.Docking.DocumentGroup GetDocumentGroup() => (MainWindow as MainWindow)?.MiddleHost;
        #endregion
        #region IHelpPageRetriever
        public string get_help_page(string str)
        {
            if (str is null) return string.Empty;
            return str switch
            {
                "EditKeyboardShortcutsViewModel" => @"https://www.vendor.example/help/documentation/file/keyboard-shortcuts",//keyboard shortcuts
                "ProjectSettingsViewVM" => @"https://www.vendor.example/help/rsseismic/documentation/project-setup/project-setup-overview",
                "ComputeViewVM" => @"https://www.vendor.example/help/rsseismic/documentation/compute/compute-overview",
                "ProfilesViewVM" => @"https://www.vendor.example/help/rsseismic/documentation/profile/profile-overview",
                "PropertiesViewVM" => @"https://www.vendor.example/help/rsseismic/documentation/properties/layer-properties/layer-properties-overview",
                "MeanProfileViewVM" => @"https://www.vendor.example/help/rsseismic/documentation/profile/mean-profile",
                "RealizedProfilesViewVM" => @"https://www.vendor.example/help/rsseismic/documentation/profile/mean-profile",
                "DampingDefinitionViewVM" => @"https://www.vendor.example/help/rsseismic/documentation/damping-formulation",
                "MotionViewVM" => @"https://www.vendor.example/help/rsseismic/documentation/motions/motions-overview",
                "ResultsViewVM" => @"https://www.vendor.example/help/rsseismic/documentation/results/results-overview",
                "MotionManagerVM" => @"https://www.vendor.example/help/rsseismic/documentation/motions/motions-overview",
                "SingleMotionViewUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/motions/single-motion-view",
                "PreferencesUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/file/preferences",
                "TechnicalSupportWindowViewModel" => @"https://www.vendor.example/help/rsseismic/overview/documentation-and-theory-overview",
                "ProjectSettingsDialogVM" => @"https://www.vendor.example/help/rsseismic/documentation/project-setup/project-setup-overview",
                "ProjectSummaryDialogVM" => @"https://www.vendor.example/help/rsseismic/documentation/file/project-summary",
                "GroupedPropertyWindowVM" => @"https://www.vendor.example/help/rsseismic/documentation/file/report-generator",
                "SoilLayerUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/properties/layer-properties/layer-properties-overview",
                "SoilLayerDialogUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/properties/layer-properties/layer-properties-overview",
                "SoilLayersThicknessUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/properties/layer-properties/layer-properties-overview",
                "EstimateKappaUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/motions/estimate-kappa",
                "BaselineCorrectionUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/motions/baseline-correction",
                "TimestepReductionUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/motions/timestep-reduction",
                "CurveFittingUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/properties/layer-properties/curve-fitting",
                "FittingLimitsUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/properties/layer-properties/curve-fitting",
                "InputMotionUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/motions/add-motion",
                "DefineDepthsUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/properties/layer-properties/soil-models/soil-models-overview",
                "SingleElementTestUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/properties/layer-properties/single-element-test",
                "ResponseSpectraSummaryViewVM" => @"https://www.vendor.example/help/rsseismic/documentation/results/response-spectra-summary",
                "AutoProfileGenerationUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/profile/automatic-profile-generation",
                "VaryByDepthUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/profile/automatic-profile-generation",
                "AnalysisTagUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/project-setup/analysis-method",
                "CopyLayerPropertiesUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/properties/layer-properties/layer-properties-overview",
                "ImportRSLogImportMethodVM" => @"https://www.vendor.example/help/rsseismic/documentation/profile/import-from-rslog",
                "ImportRSLogProjectSelectionVM" => @"https://www.vendor.example/help/rsseismic/documentation/profile/import-from-rslog",
                "ImportRSLogTestHoleSelectionVM" => @"https://www.vendor.example/help/rsseismic/documentation/profile/import-from-rslog",
                "DiscretePointsUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/properties/layer-properties/soil-models/discrete-points-equivalent-linear",
                "SelectMotionsUCVM" => @"https://www.vendor.example/help/rsseismic/documentation/motions/motions-overview",
                _ => default_help_URL,
            };
        }
        public virtual bool OpenHelp(IHelpPageRetriever helpPageRetriever)
        {
            try
            {
                if (helpPageRetriever is not null)
                {
                    var name = DialogLauncher.GetFirstViewModelTypeShowingName();
                    if (name is not null)
                    {
                        name = GetLastPartAfterDots(name);
                        string url = helpPageRetriever.get_help_page(name);
                        if (!string.IsNullOrEmpty(url))
                        {
                            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true, Verb = "open" });
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }
        public void LaunchHelp(string name)
        {
            string url = get_help_page(name);//Launches help page for the main document window
            if (!string.IsNullOrEmpty(url))
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true, Verb = "open" });
            }
        }

        /// <summary>
        /// Shortens the typename given to get retrieve the name of the corresponding ViewModel.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static string GetLastPartAfterDots(string input)
        {
            // Check if the input is null or empty
            if (string.IsNullOrEmpty(input))
            {
                return input;
            }

            // Find the last occurrence of '.'
            int lastDotIndex = input.LastIndexOf('.');

            // If '.' is not found, return the original string
            if (lastDotIndex < 0)
            {
                return input;
            }

            // Return the substring after the last '.'
            return input.Substring(lastDotIndex + 1);
        }
        #endregion
        #region ILicenseData
        public string programName => ((Workspace)workspace).AppString;
        public bool isMplusExpired => mPlusExpiryDate < DateTime.Now;
        public DateTime mPlusExpiryDate => sec.get_maintenance_end_date();
        public bool isTrialLicense => sec.get_is_trial();
        public string programNameWebUpdate => string.Format("{0} {1}", FileCommands.PRODUCT_NAME, FileCommands.MAJOR_VERSION);
        public string webUpdatesURL => "https://www.vendor.example/support/rsseismic/release-notes";

        public string webUpdatesMPlusExpiredUrl => @"https://www.vendor.example/support/program-downloads#getlink";

        #endregion
        private string registrationInfo => sec.get_registration_string();

        #region custom init colours
        private void InitCustomColors()
        {
            ThemeControl_WPF.AddToColorBrushDictionaries(
                HeaderBackgroundBlueColor,
                new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(72, 186, 244)),//lighttheme
                new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(45, 63, 201))//darktheme
                );
        }
        #endregion

        #region IChangeProgramTheme
        private void OnChangeTheme(ChangeThemeMessage m)
        {
            preferences.isDarkTheme = m.Value.Name == ThemeControl.getDarkTheme().Name;
            preferences.SavePreferences();
        }
        #endregion
        #region icons

        const string prefix = "/RSSeismic;component/Icons/";
        const string dark_prefix = "/RSSeismic;component/Icons/darktheme/";

        const string svg_ext = ".svg";

        void InitDeepSoilIcons()
        {
            foreach (var iconMap in DeepSoilIconLibraryMap.List())
            {
                ThemeControl.AddIcon(
                    iconMap.Name,
                    ThemeControl_WPF.GetIconPath(prefix, iconMap.FileName, svg_ext),
                    ThemeControl_WPF.GetIconPath(dark_prefix, iconMap.FileName, svg_ext));
            }
        }

        void AddToIconLookup(string key, string iconFile, string prefix)
        {
            ThemeControl.AddIcon(key, prefix + iconFile, "");
        }

        public void InitIcons()
        {
            //update appIcon key/value to dictionary            
            ThemeControl_WPF.UpdateResourceInIconDictionary(IconLibraryMap.AppIcon.Name, prefix + "AppIcon.svg", "");
        }

        static object iconRetriever(QuasaLia.IHaveThemeIconLookup lookup)
        {
            if (lookup?.themeIconLookup is not null)
            {
                object dialogImageSource = ThemeControl.GetFromCurrentTheme(ThemedControlType.Icon, lookup.themeIconLookup);
                if (dialogImageSource is string path && path.EndsWith(svg_ext))
                {
                    Uri uri = new Uri($"pack://application:,,,{dialogImageSource}");
                    try
                    {
                        return WpfSvgRenderer.CreateImageSource(uri);
                    }
                    catch (UriFormatException ex) { }
                }
            }
            return null;
        }
        #endregion
        #region custom theme handling ... not used
        void applyCustomThemeOptions()
        {
        }
        #endregion
        #region compute
        const int computeProgressMonitorDelay = 200;

        private void LaunchComputeWindow(LaunchComputeWindowMessage m)
        {

            var lah = (System.Windows.Application.Current as App)?.LongActionHandler;
            if (lah is null)
                return;
            lah.SetupLongAction("Computing profiles...", true, true);
            System.ComponentModel.DoWorkEventHandler doWork = (object workSender, DoWorkEventArgs workArgs) =>
            {
                var bw = (workSender as IBackgroundWorker);
                if (bw is null) return;

                // Track first success atomically so parallel tasks cannot lose it
                int atLeastOneSuccess = 0; // 0 = false, 1 = true

                // Thread-safe list to track any encountered errors
                var resultsErrorTracker = new ResultsErrorTracker();

                if (m is not null && m.ComputeActions is not null)
                {


                    var allComputeActions = m.ComputeActions;
                    var taskProgress = new ConcurrentDictionary<IComputeTask, int>();
                    // Start progress update timer - runs concurrently with the dispatch loop below
                    // so the 200ms poll is not blocked by the Task.Run scheduling calls
                    var progressTasks = new List<Task>();
                    var progressCts = new CancellationTokenSource();
                    var progressTask = Task.Run(async () =>
                    {
                        while (!progressCts.IsCancellationRequested)
                        {
                            await Task.Delay(computeProgressMonitorDelay).ConfigureAwait(false);

                            if (taskProgress.Count > 0)
                            {
                                int numCompleted = GetNumCompletedComputeTasks(taskProgress);
                                var progressMessage = FormatComputeReportProgressMessage(numCompleted, taskProgress.Count);
                                int avgProgress = (int)taskProgress.Values.DefaultIfEmpty(0).Average();
                                bw.ReportProgress(avgProgress, progressMessage);
                            }

                            if (bw.CancellationPending)
                            {
                                progressCts.Cancel();
                                break;
                            }
                        }
                    });

                    //Report active compute status
                    bw.ReportProgress(0, "Computing...");
                    foreach (var computeAction in allComputeActions)
                    {
                        if (bw.CancellationPending)
                        {
                            progressCts.Cancel();
                            break;
                        }

                        taskProgress[computeAction] = 0;
                        //Intentionally not awaited - we admin fire-and-forget for compute tasks for performance reasons

                        var task = Task.Run(() =>
                        {
                            try
                            {
                                // Capture any cancellations or failures to drive the result
                                if (progressCts.IsCancellationRequested)
                                {
                                    return;
                                }

                                // Drive per/task progress directly from native on the thread pool
                                // Send most recent results in batch to error tracker for logging after all tasks are complete
                                var result = computeAction.Task(
                                    (progress) =>
                                    {
                                        taskProgress[computeAction] = progress;
                                    },
                                    progressCts.Token
                                    );

                                if (result.Success())
                                {
                                    Interlocked.CompareExchange(ref atLeastOneSuccess, 1, 0);
                                }
                                else
                                {
                                    var err = string.IsNullOrWhiteSpace(result.Error) ? "Unknown error" : result.Error;
                                    resultsErrorTracker.Log(computeAction.ProfileName, computeAction.MotionName, err);
                                }
                            }
                            catch (Exception ex)
                            {
                                var err = "Compute failed: " + ex.Message;
                                resultsErrorTracker.Log(computeAction.ProfileName, computeAction.MotionName, err);
                            }
                        }, progressCts.Token);
                        progressTasks.Add(task);
                    }

                    // Wait for remaining tasks so that their results are guaranteed to be populated
                    try
                    {
                        Task.WhenAll(progressTasks).Wait();
                        // Report 100% progress
                        int numCompleted = GetNumCompletedComputeTasks(taskProgress);
                        var progressMessage = FormatComputeReportProgressMessage(numCompleted, taskProgress.Count);
                        bw.ReportProgress(100, progressMessage);
                    }
                    catch (AggregateException)
                    {
                        // Some tasks failed, but we don't rethrow
                    }

                    progressCts.Cancel();
                    try
                    {
                        progressTask.Wait();
                    }
                    catch (Exception) { /* Swallow exception in timer thread */ }

                    workArgs.Result = new ComputeResults
                    {
                        AtLeastOneSuccess = atLeastOneSuccess == 1,
                        ErrorTracker = resultsErrorTracker,
                        WasCancelled = bw.CancellationPending
                    };
                }
            };

            EventHandler<RunWorkerCompletedEventArgs> complete = (object sender, RunWorkerCompletedEventArgs e) =>
            {
                var results = e.Result as ComputeResults;
                if (results is null)
                    return;

                lah.ExecOnGUI(() =>
                {

                    var isAtLeastOneSuccess = results.AtLeastOneSuccess;
                    var errorTracker = results.ErrorTracker;
                    var wasCancelled = results.WasCancelled;

                    string summary = "";
                    if (errorTracker.HasErrors)
                    {
                        var headerMessage = "Some errors occurred while computing motion results:";
                        var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                        
                        summary = errorTracker.GetSummary(headerMessage);
                        dialogLauncher.ShowErrorMessageBox("Failed to compute some results", summary);
                    }

                    // Notify the project that compute has finished.
                    if (wasCancelled)
                    {
                        WeakReferenceMessenger.Default.Send(new AnalysisCancelledMessage());
                    }
                    else if (isAtLeastOneSuccess)
                    {
                        WeakReferenceMessenger.Default.Send(new AnalysisComputedMessage());
                    }
                    else
                    {
                        WeakReferenceMessenger.Default.Send(new AnalysisFailedMessage(summary ?? "Unknown error during compute."));
                    }


                });
            };
            //the legacy call to DoLongActionModeless allows progress to be reported in real time
            lah.DoLongActionModeless(doWork, null, complete);
        }

        int GetNumCompletedComputeTasks(IDictionary<IComputeTask, int> taskProgress)
        {
            return taskProgress.Where(kvp => kvp.Value == 100).Count();
        }

        string FormatComputeReportProgressMessage(int numCompletedTasks, int totalNumTasks)
        {
            return $"{numCompletedTasks} of {totalNumTasks} Completed";
        }

        private class ComputeResults
        {
            public bool AtLeastOneSuccess { get; init; }
            public bool WasCancelled { get; init; }
            public ResultsErrorTracker ErrorTracker { get; init; } = new ResultsErrorTracker();
        }
        #endregion
        #region reports
        private void LaunchReportGenerator()
        {
            var lah = LongActionHandler;
            if(lah is null)
            {
                LaunchReportGenerator_Internal();
                return;
            }

            if (workspace.activeDeepSoilProject != null)
            {
                UpdateChartRegistry();
                ReportFlowUtility util = new ReportFlowUtility(workspace.activeDeepSoilProject, ChartRegistry, systemInformation, workspace.AppString);
                util.Preview(null, lah);
            }
        }
        void LaunchReportGenerator_Internal()
        {
            if (workspace.activeDeepSoilProject != null)
            {
                UpdateChartRegistry();
                ReportFlowUtility util = new ReportFlowUtility(workspace.activeDeepSoilProject, ChartRegistry, systemInformation, workspace.AppString);
                util.Preview(null);
            }
        }

        /// <summary>
        /// Update the report registry with latest chart views from ResultsViewVM
        /// </summary>
        private void UpdateChartRegistry()
        {
            // Get the ResultsViewVM from the current project and trigger update
            var resultsView = workspace.DocumentViews
                .FirstOrDefault(x => x.ContentViewModel is DeepSoilProject.ViewModels.ResultsViewVM)
                ?.ContentViewModel as DeepSoilProject.ViewModels.ResultsViewVM;

            if (resultsView == null || !resultsView.ResultsAvailable)
            {
                return;
            }

            // Create minimal instances of each chart to force them to update their charts
            // This will trigger the LoadedEvents which register charts
            var charts = new List<Tuple<IHaveChartControls, DeepSoilChartViewModel>>()
            {
                new (new View.ResultsView.TimeHistoryPlotsResultsUC(), resultsView.TimeHistoryPlots),
                new (new View.ResultsView.ShearStrainPlotsResultsUC(), resultsView.ShearStrainPlots),
                new (new View.ResultsView.SpectralPlotsResultsUC(), resultsView.SpectralPlots),
                new (new View.ResultsView.ProfilePlotsResultsUC(), resultsView.ProfilePlots),
                new (new View.ResultsView.MobilizedStressResultsUC(), resultsView.MobilizedStress),
                new (new View.ResultsView.DisplacementAnimationUC(), resultsView.DisplacementAnimation),
                new (new View.ResultsView.ResponseSpectraSummaryUC(), resultsView.ResponseSpectraSummary),
                new (new View.ResultsView.CheckConvergenceUC(), resultsView.CheckConvergence)
            };

            foreach (var chart in charts)
            {
                new DevExpress.Xpf.Charts.ChartControl();
                var chartControl = chart.Item1;
                var vm = chart.Item2;
                if (chartControl is UserControl uc && vm.getChartViewModels().Any())
                {
                    chartControl.UpdateChartContext(vm.getChartViewModels().ToList<object>());
                    uc.Loaded += (s, e) =>
                    {
                        InitChartControl(chartControl);
                        ChartRegistry.RegisterChart(chartControl.GetType().Name, vm);
                        (MainWindow as MainWindow).HiddenHostPanel.Children.Remove(uc);
                    };
                    Dispatcher.Invoke(() => (MainWindow as MainWindow).HiddenHostPanel.Children.Add(uc));
                }
            }
        }

        /// <summary>
        /// Initializes chart controls by measuring and arranging them to ensure proper rendering.
        /// </summary>
        /// <param name="usercontrol">The user control that may contain charts</param>
        private void InitChartControl(object usercontrol)
        {
            if (usercontrol is IHaveChartControls chartsContainer && usercontrol is DependencyObject dependencyObject)
            {
                foreach (var chart in chartsContainer.GetChartControls())
                {
                    // Must set up parent and context first before measuring
                    dependencyObject.Dispatcher.Invoke(() =>
                    {
                        // Force layout pass under UI dispatcher
                        chart.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        chart.Arrange(new Rect(0, 0, ChartRegistryService.DEFAULT_CHART_WIDTH, ChartRegistryService.DEFAULT_CHART_HEIGHT));
                        chart.UpdateLayout();
                    });
                }
            }
        }
        #endregion
        #region export results
        private void ExportResultsToExcel(ExportResultsToExcelMessage m)
        {
            var lah = LongActionHandler;
            if (lah is null)
            {
                ExportResultsToExcel_Internal(m);
                return;
            }

            lah.SetupLongAction("Generating files", true, true);

            System.ComponentModel.DoWorkEventHandler doWork = (sender, e) =>
            {
                var bw = sender as IBackgroundWorker;
                if (workspace.activeDeepSoilProject is not null)
                {
                    ResultsExportUtility util = new ResultsExportUtility(workspace.activeDeepSoilProject, m.ResultsExport);
                    util.ExportToExcel(progress =>
                    {
                        // Report progress back to the background worker
                        bw?.ReportProgress(progress);
                    }
                    );
                }
            };

            // A failed export is reported instead of being dropped with the worker.
            lah.DoLongActionModeless(doWork, null, (sender, e) =>
            {
                if (e.Error != null)
                    DialogLauncher.ShowErrorMessageBox("Excel Export Failed", e.Error.Message);
            });
        }
        private void ExportResultsToExcel_Internal(ExportResultsToExcelMessage m)
        {
            if (workspace.activeDeepSoilProject is not null)
            {
                ResultsExportUtility util = new ResultsExportUtility(workspace.activeDeepSoilProject, m.ResultsExport);
                util.ExportToExcel();
            }
        }
        #endregion
        #region motion manager

        private void LaunchMotionManager()
        {

            //create local message pipes to isolate dialog data from normal project
            var weakReferenceMessenger = new WeakReferenceMessenger();
            var pref = WeakReferenceMessenger.Default.Send(new PreferencesRequestMessage<DeepSoilPreferences>()).Response;

            var units = new DeepSoilProject.ViewModels.DeepSoilUnitsVM(new DeepSoilUnits(pref.isMetric), weakReferenceMessenger);

            var optionDirectoryProvider = new OptionDirectoryProvider(pref);

            var motionProvider = new DeepSoilProject.ViewModels.MotionProvider(units, optionDirectoryProvider);

            var ribbonProvider = WeakReferenceMessenger.Default.Send(new MotionRibbonProviderRequestMessage()).Response;

            DeepSoilProject.ViewModels.MotionManagerVM motionManager = new DeepSoilProject.ViewModels.MotionManagerVM(motionProvider, units,
                new DeepSoilProject.ViewModels.ProjectSettingsVM(new DeepSoilDefaultsProvider(pref).GetDefaultProjectSettings()), ribbonProvider, workspace.chartTooltipOptions, workspace.chartPropertiesApplyOptions);

            var previousActiveDocView = workspace.ActiveDocumentView;
            workspace.ActiveDocumentView = motionManager;


            DialogLauncher.ShowDialog(motionManager);

            // Restore the previous document view
            workspace.ActiveDocumentView = previousActiveDocView; 
        }

        #endregion
    }
}
