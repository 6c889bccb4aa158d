/*
 * Turns a loaded soil-response Project into a multi-part DevExpress report that can be previewed
 * or exported to PDF. Rebuild walks the project in a fixed order: setup, profiles, motions,
 * optional damping, compute options, then computed results. Each Add* method returns a
 * LORRAVIAReportSection of rows and nested subsections, and the list goes to a
 * LORRAVIAReportCreator whose converter produces the XtraReport parts kept in the report field.
 * Result sections read series from an IndividualProfileResultsProvider, condense each series to a
 * min–max row, and embed chart snapshots saved as PNG files in a per-application temp folder.
 * Preview and ExportToPdf both start with Rebuild; the previewer's refresh event rebuilds again,
 * and its close event deletes those PNG files. Property objects are rendered by walking their
 * property trees with reflection.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject;
using DeepSoilProject.Results;
using DeepSoilProject.ViewModels;
using DevExpress.XtraReports.UI;
using EngineeringUnits;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using QuasaLia;
using ReportFlow;
using ReportFlowCreator;
using RSSeismic;
using RSSeismic.View.ResultsView;
using DeepSoilProject.ViewModels.Motions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace EvveLix
{
    /// <summary>
    /// One instance holds the state of its latest build: report parts, converter, open previewer
    /// and progress counter. Each Rebuild on an instance replaces what the earlier build left.
    /// </summary>
    public class ReportFlowUtility
    {
        /// <summary>
        /// Looked up by user-control name in AddChartImage to get the chart view models whose
        /// images go into the result sections.
        /// </summary>
        private IChartRegistryService chartRegistry;

        private ISystemInformation systemInformation;

        /// <summary>
        /// Used twice: appended to the version text on the cover, and used as the folder name under
        /// the system temp path for chart images.
        /// </summary>
        private String appString;
        /// <summary>
        /// Created anew by every Rebuild from that build's creator, and also used to launch the
        /// previewer. It stays null until a first Rebuild completes, and until then Preview opens
        /// nothing.
        /// </summary>
        private LORRAVIAReportToXtraReport ToXtraReport;
        /// <summary>
        /// The open previewer returned by LaunchPreviewer; the refresh handler pushes freshly built
        /// parts to it.
        /// </summary>
        private ReportFlow_3 rf;

        /// <summary>
        /// Used by AddChartImage when naming files and by OnReportWindowClosed as the search
        /// pattern, so changing it affects both.
        /// </summary>
        private readonly String CHART_IMAGE_EXTENSION = ".png";

        /// <summary>
        /// Parts from the latest Rebuild; the list is empty until the first one runs.
        /// </summary>
        private List<XtraReport> report = new();

        /// <summary>
        /// The progress percent is baseProgress times sectionCount, and sectionCount goes up after
        /// each report. A full build with results therefore reports 10, 20, and so on up to 100.
        /// </summary>
        private int baseProgress = 10;
        /// <summary>
        /// Shared by Rebuild and AddResults.
        /// </summary>
        private int sectionCount = 1;
        /// <summary>
        /// Formats min, max and unit with at most three decimals and trailing zeros dropped: min
        /// -0.12345, max 0.5 and unit "%" give "-0.123 - 0.5 (%)".
        /// </summary>
        private readonly String MIN_MAX_TEMPLATE = "{0:0.###} - {1:0.###} ({2})";

        /// <summary>
        /// Only stores its arguments; nothing is built until Rebuild runs through Preview,
        /// ExportToPdf or a previewer refresh.
        /// </summary>
        public ReportFlowUtility(Project proj, IChartRegistryService chartRegistry, ISystemInformation systemInformation, String appString) : base()
        {
            this.Proj = proj;
            this.chartRegistry = chartRegistry;
            this.systemInformation = systemInformation;
            this.appString = appString;
        }

        /// <summary>
        /// Read by every Add* method at call time, so assigning another project takes effect at the
        /// next Rebuild.
        /// </summary>
        public Project Proj { get; set; }

        /// <summary>
        /// Handler for the previewer's InfoViewerRefreshing event. It rebuilds synchronously and
        /// without progress on the thread that raises the event, then hands the new parts to the
        /// previewer if one is open.
        /// </summary>
        public void OnReportWindowRefresh(Object sender, EventArgs e)
        {
            this.Rebuild();
            if (this.rf != null)
                this.rf.UpdatedReport = this.report;
        }

        /// <summary>
        /// Handler for the previewer's Closed event. It deletes every file with the chart extension
        /// in the temp folder AddChartImage writes to, not only the files this instance wrote. A
        /// file that can't be deleted is left in place, and the remaining files are still tried.
        /// </summary>
        public void OnReportWindowClosed(Object sender, EventArgs e)
        {
            String tempDir = Path.Combine(Path.GetTempPath(), this.appString);
            if (!Directory.Exists(tempDir))
                return;

            String[] files = Directory.GetFiles(tempDir, "*" + this.CHART_IMAGE_EXTENSION);
            foreach (String file in files)
            {
                try { File.Delete(file); }
                catch { }
            }
        }

        /// <summary>
        /// Builds the report and opens the previewer, passing fileLocation through. With a
        /// long-action handler, the build runs as a modeless long action with progress and the
        /// previewer opens from the completion callback. Without one, every step runs on the
        /// calling thread.
        /// </summary>
        public void Preview(String fileLocation, ILongActionHandler longActionHandler = null)
        {
            if (longActionHandler != null)
            {
                longActionHandler.SetupLongAction("Generating report", true, true, null);
                DoWorkEventHandler preview_DoWork =
                (object sender, DoWorkEventArgs e) =>
                {
                    // The sender is cast rather than assumed. If it isn't an IBackgroundWorker,
                    // progress values are dropped but the build still runs.
                    IBackgroundWorker bw = sender as IBackgroundWorker;
                    this.Rebuild(progress =>
                    {
                        bw?.ReportProgress(progress);
                    });
                };
                EventHandler<RunWorkerCompletedEventArgs> work_completed = (object sender, RunWorkerCompletedEventArgs e) =>
                {
                    // If the build failed (the error is shown) or was cancelled, or ToXtraReport is
                    // null because Rebuild never finished, no previewer opens and no handlers are
                    // attached.
                    if (e.Error != null)
                        WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response?.ShowErrorMessageBox("Report generation failed", e.Error.Message);
                    if (e.Error != null || e.Cancelled)
                        return;
                    // fileLocation is captured by this callback, so the previewer receives the
                    // location given to Preview.
                    this.rf = this.ToXtraReport?.LaunchPreviewer(this.report, fileLocation);
                    if (this.rf != null)
                    {
                        // Subscribing here ties refresh and temp-file cleanup to this previewer
                        // instance; each Preview call that opens a previewer adds its own
                        // handlers.
                        this.rf.InfoViewerRefreshing += this.OnReportWindowRefresh;
                        this.rf.Closed += this.OnReportWindowClosed;
                    }
                };
                // The return below keeps the synchronous path from building a second time; in this
                // branch rf is set only inside the completion callback.
                longActionHandler.DoLongActionModeless(preview_DoWork, null, work_completed);

                return;
            }

            // Synchronous path: the same steps as the callback, but without error display or
            // progress, so an exception from Rebuild propagates to the caller.
            this.Rebuild();
            this.rf = this.ToXtraReport?.LaunchPreviewer(this.report, fileLocation);
            if (this.rf != null)
            {
                this.rf.InfoViewerRefreshing += this.OnReportWindowRefresh;
                this.rf.Closed += this.OnReportWindowClosed;
            }
        }

        /// <summary>
        /// Builds the report and writes its parts, in order, as one PDF at fileLocation; returns the
        /// path written.
        /// </summary>
        public String ExportToPdf(String fileLocation)
        {
            this.Rebuild();
            // An empty report used only as a container for the pages of every part, kept in part
            // order.
            XtraReport merged = new();
            foreach (XtraReport part in this.report)
            {
                // CreateDocument must run before Pages is read, because an XtraReport has no pages
                // until its document is generated.
                part.CreateDocument();
                merged.Pages.AddRange(part.Pages);
            }
            merged.ExportToPdf(fileLocation);
            return fileLocation;
        }

        /// <summary>
        /// Builds all sections from the current project and replaces ToXtraReport and report. When
        /// reportProgress is given it is called with percents: 10 after setup, 20 after profiles,
        /// 30 after motions and 40 after compute options, after which AddResults continues from 50
        /// to 100. If AddResults returns early, for no layers or no result folder, the last value
        /// reported is 40. Sections that come back null are still added to the list.
        /// </summary>
        private void Rebuild(Action<int> reportProgress = null)
        {
            // Reset so the percent sequence restarts at 10 on every build.
            this.sectionCount = 1;
            List<LORRAVIAReportSection?> sections = new();
            // The order of this list is the order of main sections in the report. AddProfiles must
            // run before AddComputeOptions and AddResults, because AddSoilLayers assigns the
            // Index1Based numbers that those later sections print.
            sections.Add(AddProjectSetting());

            if (reportProgress != null)
                reportProgress(this.baseProgress * this.sectionCount++);
            sections.Add(AddProfiles());

            if (reportProgress != null)
                reportProgress(this.baseProgress * this.sectionCount++);
            sections.Add(AddMotions());

            if (reportProgress != null)
                reportProgress(this.baseProgress * this.sectionCount++);
            // The damping section is only added in Nonlinear analysis mode, and it adds no progress
            // step of its own.
            if (Proj.settings.analysisMode == DeepSoilFile.eAnalysisMode.Nonlinear)
                sections.Add(AddDampingDefinition());

            sections.Add(AddComputeOptions());

            if (reportProgress != null)
                reportProgress(this.baseProgress * this.sectionCount++);
            // reportProgress is passed on so that the results subsections can report their own
            // steps.
            sections.Add(AddResults(reportProgress));

            // The pack URI points to a logo resource in the ReportFlow assembly; the creator uses
            // it on the cover together with the fixed report title.
            LORRAVIAReportCreator reportCreator = new("pack://application:,,,/ReportFlow;component/Logo/EvveLix-cover.png", "EvveLix Analysis Report");
            reportCreator.SoftwareNameAndVersion = $"{this.systemInformation.GetAppVersion(true)} {this.appString}";
            // Cover data comes from the project summary, except the title, which is read from
            // Proj.Title rather than summary.ProjectTitle.
            reportCreator.SetProjectSummaryInfo(this.Proj.Title, this.Proj.summary.DateCreated,
                this.Proj.summary.Author, this.Proj.summary.Company, this.Proj.summary.Analysis, this.Proj.summary.Comments);
            reportCreator.AddSectionRange(sections);

            // Preview and the refresh handler rely on this field and on report after Rebuild
            // returns.
            this.ToXtraReport = new(reportCreator);
            this.report = this.ToXtraReport.CreateXtraReport();
        }

        /// <summary>
        /// Returns null when the project or its summary is null; otherwise returns a sub-section
        /// with one row per non-empty field. Project Name is checked only for null, so it is the
        /// one row an empty string can still produce.
        /// </summary>
        public LORRAVIAReportSection? AddProjectSummary()
        {
            if (this.Proj?.summary == null)
                return null;

            LORRAVIAReportSection section = new("Project Summary", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);

            String projectName = this.Proj.summary?.ProjectTitle;
            if (projectName != null)
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Project Name", projectName]));

            // The file name is shown only when both FileSavedVersion and FileName are non-empty.
            // Only the last path component is printed, so a full path ending in site.dat gives
            // site.dat.
            String fileName = !String.IsNullOrEmpty(Proj.FileSavedVersion) && !String.IsNullOrEmpty(Proj.FileName) ?
                Path.GetFileName(Proj.FileName) : null;
            if (!String.IsNullOrEmpty(fileName))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["File Name", fileName]));

            if (!String.IsNullOrEmpty(this.Proj.summary?.Analysis))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Analysis", this.Proj.summary.Analysis]));

            if (!String.IsNullOrEmpty(this.Proj.summary?.Author))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Author", this.Proj.summary.Author]));

            if (!String.IsNullOrEmpty(this.Proj.summary?.Company))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Company", this.Proj.summary.Company]));

            if (!String.IsNullOrEmpty(this.Proj.summary?.DateCreated))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Date Created", this.Proj.summary.DateCreated]));

            // Each of the five comment fields gets its own row and empty ones are skipped, so row
            // labels keep their number: a lone Comment 3 yields only a "Comment 3" row.
            if (!String.IsNullOrEmpty(this.Proj.summary?.Comment1))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Comment 1", this.Proj.summary.Comment1]));
            if (!String.IsNullOrEmpty(this.Proj.summary?.Comment2))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Comment 2", this.Proj.summary.Comment2]));
            if (!String.IsNullOrEmpty(this.Proj.summary?.Comment3))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Comment 3", this.Proj.summary.Comment3]));
            if (!String.IsNullOrEmpty(this.Proj.summary?.Comment4))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Comment 4", this.Proj.summary.Comment4]));
            if (!String.IsNullOrEmpty(this.Proj.summary?.Comment5))
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Comment 5", this.Proj.summary.Comment5]));

            return section;
        }

        /// <summary>
        /// Returns null when projectSettings or units are null, which drops the whole Project Setup
        /// section. Otherwise the section holds the unit system, the project settings rendered from
        /// their property tree, and the project summary as a sub-section.
        /// </summary>
        public LORRAVIAReportSection? AddProjectSetting()
        {
            if (this.Proj.projectSettings == null)
                return null;

            LORRAVIAReportSection section = new("Project Setup", LORRAVIAReportSection.eSectionLevel.MAIN_SECTION);

            DeepSoilUnitsVM? units = this.Proj?.units;
            if (units == null)
                return null;

            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Units", units.currentUnits.Description]));

            // Project settings
            IQuasaLia projectSettings = this.Proj?.projectSettings;
            // Rendered through the reflection-based tree walk under a single sub-header, so every
            // property the tree exposes under the info-viewer filter becomes a row.
            if (projectSettings != null)
                PropertyDataToLORRAVIAReportSection(section, [Tuple.Create(projectSettings, "Project Setup")], this.Proj.units);

            // Project summary
            section.addSection(this.AddProjectSummary());

            return section;
        }

        /// <summary>
        /// Creates one sub-section per entry of profileList, numbered from 1 in list order, for
        /// example "Profile 2: Clay site". Returns null when the project or its units are null. The
        /// main title is plural only when the multipleProfiles setting is on, regardless of how
        /// many profiles the list holds.
        /// </summary>
        public LORRAVIAReportSection? AddProfiles()
        {
            if (this.Proj == null)
                return null;

            DeepSoilUnitsVM? units = this.Proj.units;
            if (units == null)
                return null;

            LORRAVIAReportSection section = new(this.Proj.projectSettings.multipleProfiles ? "Profiles" : "Profile",
                LORRAVIAReportSection.eSectionLevel.MAIN_SECTION);
            int profileNumber = 1;
            foreach (IProfile profile in this.Proj.profileList)
            {
                LORRAVIAReportSection profileSection = new(String.Format("Profile {0}: {1}", profileNumber, profile.Name), LORRAVIAReportSection.eSectionLevel.SUB_SECTION);

                IList<ISoilLayer> layers = profile.soilLayers;

                profileSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Total profile depth",
                    units.addUnitString(profile.totalThickness.ToString(), units.length)]));

                profileSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Profile natural frequency",
                    units.addUnitString(profile.naturalFrequency.ToString(), units.frequency)]));

                profileSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Profile natural period",
                    units.addUnitString(profile.naturalPeriod.ToString(), units.TimeString)]));

                // Only the first layer flagged waterTableAtTop is named, and only when the
                // applyWaterTable setting is on; later flagged layers are not reported.
                ISoilLayer layerWithWaterTable = layers.FirstOrDefault(x => x.waterTableAtTop);
                if (this.Proj.settings.applyWaterTable && layerWithWaterTable != null)
                    profileSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Water table at top of layer", layerWithWaterTable.Name]));

                // Soil layers come before bedrock in each profile sub-section.
                profileSection.addSection(AddSoilLayers(profile));

                profileSection.addSection(AddBedrock(profile.bedrockLayer));

                section.addSection(profileSection);
                profileNumber++;
            }
            return section;
        }

        /// <summary>
        /// Returns null for a profile with no layers. As a side effect, it writes Index1Based on
        /// each layer, starting at 1 for the first entry in soilLayers. Layer labels here and in
        /// later sections therefore follow list order at the time of this build.
        /// </summary>
        public LORRAVIAReportSection? AddSoilLayers(IProfile profile)
        {
            if (!profile.soilLayers.Any())
                return null;

            LORRAVIAReportSection section = new("Soil Layers", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);
            for (int i = 0; i < profile.soilLayers.Count; i++)
            {
                profile.soilLayers[i].Index1Based = i + 1;
                section.addSection(AddSoilLayer(profile.soilLayers[i]));
            }

            return section;
        }

        /// <summary>
        /// Builds one bold-text block per layer: its properties under a "Layer N" sub-header, then,
        /// for layers with dynamic data, the reference curve and a three-column strain, G/Gmax and
        /// damping table.
        /// </summary>
        public LORRAVIAReportSection? AddSoilLayer(ISoilLayer soilLayer)
        {
            LORRAVIAReportSection section = new(String.Empty, LORRAVIAReportSection.eSectionLevel.BOLD_TEXT_SECTION);

            // Properties
            IQuasaLia properties = soilLayer as IQuasaLia;
            if (properties != null)
                PropertyDataToLORRAVIAReportSection(section, [Tuple.Create(properties, $"Layer {soilLayer.Index1Based}")], this.Proj.units);

            // A Points-model layer counts as dynamic even when soilLayerDynamics is empty, because
            // its table comes from DiscretePoints instead.
            bool hasDynamicProperties = soilLayer.soilLayerDynamics.Any() || soilLayer.soilModel == eSoilModel.Points;
            if (hasDynamicProperties)
            {
                // Reference curve
                if (soilLayer.ReferenceCurve != null)
                    section.addSection(AddReferenceCurve(soilLayer.ReferenceCurve));

                // Ggmax and damping
                section.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.MULTIPLE_HEADER,
                    ["Shear Strain (%)", "G/Gmax (-)", "Damping Ratio (%)"]));
                // Both sources are projected to the same tuple so that one loop fills the table;
                // rows keep the order of their source.
                foreach ((double strain, double ggmax, double damping) in soilLayer.soilModel == eSoilModel.Points ?
                    soilLayer.DiscretePoints.Select(p => (p.Strain, p.Ggmax, p.Damping)) :
                    soilLayer.soilLayerDynamics.Select(p => (p.Strain, p.Ggmax, p.Damping)))
                {
                    section.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.DATA_ROW, new double[] { strain, ggmax, damping }));
                }
            }

            return section;
        }

        /// <summary>
        /// Renders the curve's properties under a header naming the description of its curve model;
        /// a curve that isn't IQuasaLia yields an empty block.
        /// </summary>
        public LORRAVIAReportSection? AddReferenceCurve(IReferenceCurve curve)
        {
            LORRAVIAReportSection section = new(String.Empty, LORRAVIAReportSection.eSectionLevel.BOLD_TEXT_SECTION);
            // Properties
            IQuasaLia properties = curve as IQuasaLia;
            if (properties != null)
                PropertyDataToLORRAVIAReportSection(section, [Tuple.Create(properties, $"Reference curve: {curve.CurveModel.GetDescription()}")], this.Proj.units);

            return section;
        }

        /// <summary>
        /// Wraps the bedrock layer in a BedrockPropVM so that the generic property walk can render
        /// it under "Basic properties".
        /// </summary>
        public LORRAVIAReportSection? AddBedrock(IBedrockLayer bedrock)
        {
            LORRAVIAReportSection section = new("Bedrock Layer", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);
            IQuasaLia bedrockProps = new BedrockPropVM(bedrock);
            if (bedrockProps != null)
                PropertyDataToLORRAVIAReportSection(section, [Tuple.Create(bedrockProps, "Basic properties")], this.Proj.units);

            return section;
        }

        /// <summary>
        /// Lists only the motions marked isSelected in the motion provider, in provider order. With
        /// none selected, the section has a title and no sub-sections.
        /// </summary>
        public LORRAVIAReportSection? AddMotions()
        {
            LORRAVIAReportSection section = new("Motions", LORRAVIAReportSection.eSectionLevel.MAIN_SECTION);
            foreach (IMotion motion in this.Proj.motionProvider.motionList)
                if (motion.isSelected)
                    section.addSection(this.AddMotion(motion));

            return section;
        }

        /// <summary>
        /// Returns null when units are null. Values are printed with default ToString and a unit
        /// suffix from the project's unit system.
        /// </summary>
        public LORRAVIAReportSection? AddMotion(IMotion motion)
        {
            DeepSoilUnitsVM units = this.Proj.units;
            if (units == null)
                return null;

            LORRAVIAReportSection section = new(motion.Name, LORRAVIAReportSection.eSectionLevel.SUB_SECTION);

            section.addDataRow(new(LORRAVIAInfoTableRow.eRowType.SUB_HEADER, ["Basic summary"]));
            // Basic metrics
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Number of points (N)", motion.numPoints.ToString()]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Time step (Δt)", units.addUnitString(motion.timeStep.ToString(), units.TimeString)]));

            // Duration is point count times time step: 4000 points at 0.005 gives 20 in the time
            // unit.
            double duration = motion.numPoints * motion.timeStep;
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Duration (T)", units.addUnitString(duration.ToString(), units.TimeString)]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Nyquist frequency (fₙ)", units.addUnitString(motion.NyquistFrequency.ToString(), units.frequency)]));

            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Peak ground acceleration (PGA)", units.addUnitString(motion.PGA.ToString(), units.acceleration)]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Peak ground velocity (PGV)", units.addUnitString(motion.PGV.ToString(), units.velocity)]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Peak ground displacement (PGD)", units.addUnitString(motion.PGD.ToString(), units.length)]));

            return section;
        }

        /// <summary>
        /// Returns null when settings are null. Otherwise the section holds the solver options
        /// block, the output settings and the list of output layers, in that order.
        /// </summary>
        public LORRAVIAReportSection? AddComputeOptions()
        {
            ProjectSettings? settings = this.Proj.settings;
            if (settings == null)
                return null;

            LORRAVIAReportSection section = new("Compute Options", LORRAVIAReportSection.eSectionLevel.MAIN_SECTION);
            // Only the frequency-domain solution type gets an options block; any other type
            // adds nothing here.
            switch (settings.solutionType)
            {
                case eSolutionType.FrequencyDomain:
                    section.addSection(this.AddFrequencyDomainOptions(settings));
                    break;
                case eSolutionType.StrainDomain:
                    break;
            }
            section.addSection(this.AddOutputOptions(settings));
            section.addSection(this.AddOuputLayersList(this.Proj));

            return section;
        }

        /// <summary>
        /// Three rows for the frequency-domain solver: iteration count, effective shear strain
        /// ratio and the description of the modulus formulation.
        /// </summary>
        public LORRAVIAReportSection? AddFrequencyDomainOptions(ProjectSettings settings)
        {
            LORRAVIAReportSection section = new("Frequency domain", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);

            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Number of iterations", settings.numIterations.ToString()]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Effective shear strain ratio (SSR)", settings.effShearStrainRatio.ToString()]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Complex shear modulus formulation", settings.complexShearModulusFormulation.GetDescription()]));
            return section;
        }

        /// <summary>
        /// Lists step control, maximum strain increment, sub-increments, integration scheme and
        /// interpolation method from the settings, passing each enum through GetDescription.
        /// </summary>
        public LORRAVIAReportSection? AddTimeDomainOptions(ProjectSettings settings)
        {
            LORRAVIAReportSection section = new("Frequency domain", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);

            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Step control", settings.stepControl.GetDescription()]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Maximum strain increment (%)", settings.maxStrainIncrement.ToString()]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Number of sub-increments", settings.numSubIncrements.ToString()]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Integration scheme", settings.integrationScheme.GetDescription()]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Time-history interpolation method", settings.timeHistoryInterpolationMethod.GetDescription()]));

            return section;
        }

        /// <summary>
        /// Two titled groups, Layers and Bedrock, followed by the displacement animation flag;
        /// boolean values pass through YesNoString.
        /// </summary>
        public LORRAVIAReportSection? AddOutputOptions(ProjectSettings settings)
        {
            LORRAVIAReportSection section = new("Output settings", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);

            section.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, ["Layers"]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Output type:", settings.layerOutputSetting.GetDescription()]));

            section.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, ["Bedrock"]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Output devonvolution result at top of rock", YesNoString(settings.bedrockOutputDeconvolution)]));

            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Output displacement animation", YesNoString(settings.displacementAnimation)]));

            return section;
        }

        /// <summary>
        /// Reads the active profile only, not every profile. Returns null when that profile has no
        /// layers; otherwise adds one row per layer with wantResultOutput, labelled with its
        /// Index1Based. A profile where no layer wants output therefore gives a titled section with
        /// no rows.
        /// </summary>
        public LORRAVIAReportSection? AddOuputLayersList(Project project)
        {
            LORRAVIAReportSection section = new("Output Layers", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);

            IList<ISoilLayer> layers = project.activeProfile.soilLayers;
            if (!layers.Any())
                return null;

            foreach (ISoilLayer layer in layers)
                if (layer.wantResultOutput)
                    section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow([String.Format("Layer {0}", layer.Index1Based), layer.Name]));

            return section;
        }

        /// <summary>
        /// Returns null when no damping settings exist. Otherwise the section always holds the
        /// matrix type and a Solution settings sub-section, with the Rayleigh block between them
        /// only for Rayleigh damping.
        /// </summary>
        public LORRAVIAReportSection? AddDampingDefinition()
        {
            Damping? damping = this.Proj.dampingSettings;
            if (damping == null)
                return null;

            LORRAVIAReportSection section = new("Damping Formulation", LORRAVIAReportSection.eSectionLevel.MAIN_SECTION);
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Damping matrix type", damping.dampingMatrixType.GetDescription()]));

            if (damping.dampingMatrixType == Damping.eDampingMatrixType.RayleighDamping)
                section.addSection(this.AddRayleighDamping(damping));

            LORRAVIAReportSection solutionSetting = new(
                "Solution settings", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);
            solutionSetting.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Show frequency domain solution", YesNoString(damping.showFreqDomainSolution)]));
            solutionSetting.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Show time domain solution", YesNoString(damping.showTimeDomainSolution)]));
            // Shows Yes only when the update option is exactly Update; any other option shows No.
            solutionSetting.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Damping matrix update", YesNoString(damping.matrixUpdateOption == Damping.eMatrixUpdateOption.Update)]));
            section.addSection(solutionSetting);

            return section;
        }

        /// <summary>
        /// Lists the Rayleigh settings, then one value row per mode or frequency.
        /// </summary>
        public LORRAVIAReportSection? AddRayleighDamping(Damping damping)
        {
            LORRAVIAReportSection section = new("Rayleigh damping", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);

            section.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, ["Settings"]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Damping type", damping.rayleighDampingType.GetDescription()]));
            section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Damping option", damping.modeFrequencyOption.GetDescription()]));

            section.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, ["Values"]));
            String modeOrFreq = damping.rayleighDampingType == Damping.eRayleighDampingType.Modes ?
                "Mode " :
                "Frequency ";
            // One gives 1 value and Two gives 2; every other option is taken as 4.
            int numModeFrequencies = damping.modeFrequencyOption switch
            {
                Damping.eModeFrequencyOption.One => 1,
                Damping.eModeFrequencyOption.Two => 2,
                _ => 4,
            };
            for (int i = 1; i <= numModeFrequencies; i++)
            {
                // Values are read by reflection from properties named modeFreq1, modeFreq2 and so
                // on. When no property of that name exists, or its value is null, the value cell
                // is null. With the Two option and a non-Modes type, the rows are "Frequency 1"
                // and "Frequency 2".
                String modeFreq = typeof(Damping).GetProperty($"modeFreq{i}")?.GetValue(damping)?.ToString();
                section.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow([modeOrFreq + i.ToString(), modeFreq]));
            }

            return section;
        }

        /// <summary>
        /// Convergence is shown for equivalent-linear frequency-domain runs, and for coupled
        /// effective-stress runs in Nonlinear mode with the equivalent-linear setting on.
        /// </summary>
        public Boolean showConvergenceInfo =>
            (this.Proj.settings.solutionType == eSolutionType.FrequencyDomain && this.Proj.settings.analysisMode == DeepSoilFile.eAnalysisMode.EquivalentLinear)
            || (this.Proj.settings.solutionType == eSolutionType.TimeDomain && this.Proj.settings.analysisMode == DeepSoilFile.eAnalysisMode.Nonlinear
                && this.Proj.settings.equivalentLinear);

        /// <summary>
        /// Returns a titled but empty Results section when the active profile has no layers, when
        /// no compute working directory can be resolved, or when that directory does not exist.
        /// Otherwise every subsection reads the same results provider, limited to layers with
        /// wantResultOutput and to the engine's motion list.
        /// </summary>
        public LORRAVIAReportSection? AddResults(Action<int> reportProgress = null)
        {
            LORRAVIAReportSection section = new("Results", LORRAVIAReportSection.eSectionLevel.MAIN_SECTION);
            IProfile profile = this.Proj.activeProfile;
            String compWorkDir;
            if (!profile.soilLayers.Any() || !this.Proj.TryGetComputeWorkingDirectory(out compWorkDir)
                    || !Directory.Exists(compWorkDir))
                return section;

            ProjectSettings projSettings = this.Proj.settings;
            // Only layers marked for result output are wrapped as selectable layers. The per-layer
            // subsections iterate this list, so an empty list leaves them without per-layer rows.
            IList<ISelectableLayer> soilLayers = profile.soilLayers
                .Where(x => x.wantResultOutput)
                .Select(x => new SelectableLayerVM(x))
                .ToList<ISelectableLayer>();
            // Motions here come from the engine's list, while AddMotions uses the motion
            // provider's list filtered by isSelected.
            IList<IMotion> motions = this.Proj.DeepSoilEngine.motionList;
            IndividualProfileResultsProvider results = ResultsViewVM.GetProfileResults(profile, motions, soilLayers, new ProjectSettingsVM(projSettings), this.Proj.motionProvider, this.Proj.ProfileResultDirectoryProvider,
                new DatabaseResultReader(), new FEMResultReader(), new ResultsErrorTracker());

            section.addSection(this.AddTimeHistoryInfo(soilLayers, motions, results));
            // Each step adds 10 to the percent begun in Rebuild: 50 after time history, then 60,
            // 70 and 80, and 90 after mobilized stress.
            if (reportProgress != null)
                reportProgress(this.baseProgress * this.sectionCount++);

            section.addSection(this.AddStressStrainInfo(soilLayers, motions, results));
            if (reportProgress != null)
                reportProgress(this.baseProgress * this.sectionCount++);

            section.addSection(this.AddSpectralInfo(soilLayers, motions, results));
            if (reportProgress != null)
                reportProgress(this.baseProgress * this.sectionCount++);

            section.addSection(this.AddProfileInfo(motions, results));
            if (reportProgress != null)
                reportProgress(this.baseProgress * this.sectionCount++);

            section.addSection(this.AddMobilizedStressInfo(motions, results));
            if (reportProgress != null)
                reportProgress(this.baseProgress * this.sectionCount++);

            if (this.Proj.settings.displacementAnimation)
                section.addSection(this.AddDisplacementInfo(motions, results));

            section.addSection(this.AddResponseSpectraInfo(soilLayers, motions, results));

            if (this.showConvergenceInfo)
                section.addSection(this.AddConvergenceInfo(motions, results));
            // This last step reports 100 whether or not the displacement and convergence sections
            // were added.
            if (reportProgress != null)
                reportProgress(this.baseProgress * this.sectionCount++);

            return section;
        }

        /// <summary>
        /// Adds the chart snapshot first. Then, for each output layer, it adds a "N) name:" header
        /// and, for each motion, min–max rows for acceleration, relative velocity, relative
        /// displacement and Arias intensity. Each range is Min and Max of a series, so an empty
        /// series throws and the exception leaves Rebuild.
        /// </summary>
        public LORRAVIAReportSection? AddTimeHistoryInfo(IList<ISelectableLayer> soilLayers, IList<IMotion> motions, IndividualProfileResultsProvider results)
        {
            LORRAVIAReportSection section = new("Time History", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);
            DeepSoilUnitsVM units = this.Proj.units;

            this.AddChartImage(section, nameof(TimeHistoryPlotsResultsUC));

            LORRAVIAReportSection timeHistorySection = new(String.Empty, LORRAVIAReportSection.eSectionLevel.BOLD_TEXT_SECTION);
            foreach (ISelectableLayer soilLayer in soilLayers)
            {
                timeHistorySection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.SUB_HEADER, [String.Format("{0}) {1}:",
                    soilLayer.Layer.Index1Based, soilLayer.Layer.Name)]));

                foreach (IMotion motion in motions)
                {
                    timeHistorySection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, [String.Format("{0}", motion.Name)]));

                    IList<ChartDoubleData> acData = results.GetAccelerationData(motion, soilLayer);
                    String minMax = String.Format(this.MIN_MAX_TEMPLATE, acData.Min(x => x.Value), acData.Max(x => x.Value),
                        units.acceleration.Unit.ToString());
                    timeHistorySection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Acceleration: ", minMax]));

                    IList<ChartDoubleData> vrData = results.GetVelocityData(motion, soilLayer);
                    minMax = String.Format(this.MIN_MAX_TEMPLATE, vrData.Min(x => x.Value), vrData.Max(x => x.Value),
                        units.VelocityString);
                    timeHistorySection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Relative velocity: ", minMax]));

                    IList<ChartDoubleData> drData = results.GetDisplacementData(motion, soilLayer);
                    minMax = String.Format(this.MIN_MAX_TEMPLATE, drData.Min(x => x.Value), drData.Max(x => x.Value),
                        units.length.Unit.ToString());
                    timeHistorySection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Relative displacement: ", minMax]));

                    IList<ChartDoubleData> ariasData = results.GetAriasData(motion, soilLayer);
                    minMax = String.Format(this.MIN_MAX_TEMPLATE, ariasData.Min(x => x.Value), ariasData.Max(x => x.Value),
                        units.VelocityString);
                    timeHistorySection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Arias intensity: ", minMax]));
                }

                // Add spacing line between layers
                timeHistorySection.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.DESC_ROW, [" "]));
            }

            section.addSection(timeHistorySection);
            return section;
        }

        /// <summary>
        /// Same layout as the time-history section, with shear strain in percent and the shear
        /// stress ratio expressed against effective vertical stress.
        /// </summary>
        public LORRAVIAReportSection? AddStressStrainInfo(IList<ISelectableLayer> soilLayers, IList<IMotion> motions, IndividualProfileResultsProvider results)
        {
            LORRAVIAReportSection section = new("Stress-strain", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);
            this.AddChartImage(section, nameof(ShearStrainPlotsResultsUC));

            LORRAVIAReportSection stressStrainSection = new(String.Empty, LORRAVIAReportSection.eSectionLevel.BOLD_TEXT_SECTION);
            foreach (ISelectableLayer soilLayer in soilLayers)
            {
                stressStrainSection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.SUB_HEADER, [String.Format("{0}) {1}:",
                    soilLayer.Layer.Index1Based, soilLayer.Layer.Name)]));
                foreach (IMotion motion in motions)
                {
                    stressStrainSection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, [String.Format("- {0}:", motion.Name)]));

                    // Max shear strain
                    IList<ChartDoubleData> maxShearStrain = results.GetShearStrainData(motion, soilLayer);
                    String minMax = String.Format(this.MIN_MAX_TEMPLATE, maxShearStrain.Min(x => x.Value), maxShearStrain.Max(x => x.Value),
                        "%");
                    stressStrainSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Shear Strain: ", minMax]));

                    // Max shear stress ratio
                    IList<ChartDoubleData> maxShearStressRatio = results.GetShearStressRatioData(motion, soilLayer);
                    minMax = String.Format(this.MIN_MAX_TEMPLATE, maxShearStressRatio.Min(x => x.Value), maxShearStressRatio.Max(x => x.Value),
                        "Shear/Eff. Vert.");
                    stressStrainSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Shear Stress Ratio: ", minMax]));
                }

                // Add spacing line between layers
                stressStrainSection.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.DESC_ROW, [" "]));
            }

            section.addSection(stressStrainSection);
            return section;
        }

        /// <summary>
        /// For each layer and motion, adds the response-spectrum range, then the ranges of Fourier
        /// amplitude and Fourier amplitude ratio.
        /// </summary>
        public LORRAVIAReportSection? AddSpectralInfo(IList<ISelectableLayer> soilLayers, IList<IMotion> motions, IndividualProfileResultsProvider results)
        {
            LORRAVIAReportSection section = new("Spectral Data", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);
            DeepSoilUnitsVM units = this.Proj.units;

            this.AddChartImage(section, nameof(SpectralPlotsResultsUC));

            LORRAVIAReportSection spectralSection = new(String.Empty, LORRAVIAReportSection.eSectionLevel.BOLD_TEXT_SECTION);
            foreach (ISelectableLayer soilLayer in soilLayers)
            {
                spectralSection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.SUB_HEADER, [String.Format("{0}) {1}:",
                    soilLayer.Layer.Index1Based, soilLayer.Layer.Name)]));
                foreach (IMotion motion in motions)
                {
                    spectralSection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, [String.Format("- {0}:", motion.Name)]));

                    // Max spectral acceleration
                    IList<ChartDoubleData> rsData = results.GetRSData(motion, soilLayer);
                    String minMax = String.Format(this.MIN_MAX_TEMPLATE, rsData.Min(x => x.Value), rsData.Max(x => x.Value),
                        units.acceleration.Unit.ToString());
                    spectralSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Damped spectral acceleration: ", minMax]));

                    // Fourier acceleration spectrum amplitude
                    IList<ChartDoubleData> fasData = results.GetFASData(motion, soilLayer).Where(x => x.Argument >= 0.1).ToList();
                    minMax = String.Format(this.MIN_MAX_TEMPLATE, fasData.Min(x => x.Value), fasData.Max(x => x.Value),
                        units.AmplitudeString);
                    spectralSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Fourier amplitude: ", minMax]));

                    // Fourier acceleration spectrum amplitude ratio
                    IList<ChartDoubleData> fasRatioData = results.GetFASRatioData(motion, soilLayer).Where(x => x.Argument >= 0.1).ToList();
                    minMax = String.Format(this.MIN_MAX_TEMPLATE, fasRatioData.Min(x => x.Value), fasRatioData.Max(x => x.Value),
                        "surface/input");
                    spectralSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Fourier amplitude ratio: ", minMax]));
                }
                // Add spacing line between layers
                spectralSection.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.DESC_ROW, [" "]));
            }

            section.addSection(spectralSection);
            return section;
        }

        /// <summary>
        /// These results cover the whole profile, so the loop runs per motion only. Each motion
        /// gets its own bold-text block with six depth-profile ranges.
        /// </summary>
        public LORRAVIAReportSection? AddProfileInfo(IList<IMotion> motions, IndividualProfileResultsProvider results)
        {
            LORRAVIAReportSection section = new("Profile Data", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);
            DeepSoilUnitsVM units = this.Proj.units;

            this.AddChartImage(section, nameof(ProfilePlotsResultsUC));

            foreach (IMotion motion in motions)
            {
                LORRAVIAReportSection profileSection = new(String.Empty, LORRAVIAReportSection.eSectionLevel.BOLD_TEXT_SECTION);

                profileSection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, [String.Format("- {0}:", motion.Name)]));

                // Max acceleration
                IList<ChartDoubleData> pgaData = results.GetPGAData(motion);
                String minMax = String.Format(this.MIN_MAX_TEMPLATE, pgaData.Min(x => x.Value), pgaData.Max(x => x.Value),
                    units.acceleration.Unit.ToString());
                profileSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Peak ground acceleration: ", minMax]));

                // Max displacement
                IList<ChartDoubleData> pgdData = results.GetPGDData(motion);
                minMax = String.Format(this.MIN_MAX_TEMPLATE, pgdData.Min(x => x.Value), pgdData.Max(x => x.Value),
                    units.length.Unit.ToString());
                profileSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Peak ground displacement: ", minMax]));

                // Max strain
                IList<ChartDoubleData> msData = results.GetMaxStrainData(motion);
                minMax = String.Format(this.MIN_MAX_TEMPLATE, msData.Min(x => x.Value), msData.Max(x => x.Value),
                    "%");
                profileSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Maximum strain: ", minMax]));

                // Max stress ratio
                IList<ChartDoubleData> maxStressRatio = results.GetMaxStressData(motion);
                minMax = String.Format(this.MIN_MAX_TEMPLATE, maxStressRatio.Min(x => x.Value), maxStressRatio.Max(x => x.Value),
                    "-");
                profileSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Maximum stress ratio: ", minMax]));

                // Max pore water pressure ratio
                IList<ChartDoubleData> maxPWPRatio = results.GetMaxPWPRatioData(motion);
                minMax = String.Format(this.MIN_MAX_TEMPLATE, maxPWPRatio.Min(x => x.Value), maxPWPRatio.Max(x => x.Value),
                    "-");
                profileSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Maximum water pressure ratio: ", minMax]));

                // Effective stress
                IList<ChartDoubleData> effectiveStress = results.GetEfectiveStressData(motion);
                minMax = String.Format(this.MIN_MAX_TEMPLATE, effectiveStress.Min(x => x.Value), effectiveStress.Max(x => x.Value),
                    units.pressure.Unit.ToString());
                profileSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["effective stress: ", minMax]));

                section.addSection(profileSection);
            }

            return section;
        }

        /// <summary>
        /// After the chart snapshot, adds for each motion the ranges of mobilized shear stress, its
        /// normalized form and the mobilized friction angle.
        /// </summary>
        public LORRAVIAReportSection? AddMobilizedStressInfo(IList<IMotion> motions, IndividualProfileResultsProvider results)
        {
            LORRAVIAReportSection section = new("Mobilized Stress", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);
            DeepSoilUnitsVM units = this.Proj.units;

            this.AddChartImage(section, nameof(MobilizedStressResultsUC));

            LORRAVIAReportSection mobilizedStressSection = new(String.Empty, LORRAVIAReportSection.eSectionLevel.BOLD_TEXT_SECTION);

            foreach (IMotion motion in motions)
            {
                mobilizedStressSection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, [String.Format("- {0}:", motion.Name)]));

                IList<ChartDoubleData> mobStressData = results.GetMobilizedStressData(motion);
                String minMax = String.Format(this.MIN_MAX_TEMPLATE, mobStressData.Min(x => x.Value), mobStressData.Max(x => x.Value),
                    units.pressure.Unit.ToString());
                mobilizedStressSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Mobilized shear stress: ", minMax]));

                IList<ChartDoubleData> normStressData = results.GetNormalizedStressData(motion);
                minMax = String.Format(this.MIN_MAX_TEMPLATE, normStressData.Min(x => x.Value), normStressData.Max(x => x.Value),
                    "Shear/Eff. Vert.");
                mobilizedStressSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Normalized shear stress: ", minMax]));

                IList<ChartDoubleData> mobFricAngleData = results.GetMobilizedFrictionAngleData(motion);
                minMax = String.Format(this.MIN_MAX_TEMPLATE, mobFricAngleData.Min(x => x.Value), mobFricAngleData.Max(x => x.Value),
                    units.angle.Unit.ToString());
                mobilizedStressSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Mobilized friction angle: ", minMax]));
            }

            section.addSection(mobilizedStressSection);
            return section;
        }

        /// <summary>
        /// Holds only the chart snapshot, so when no chart is registered for that control name the
        /// section is a bare title. AddResults calls it only when displacementAnimation is on.
        /// </summary>
        public LORRAVIAReportSection? AddDisplacementInfo(IList<IMotion> motions, IndividualProfileResultsProvider results)
        {
            LORRAVIAReportSection section = new("Displacement", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);

            this.AddChartImage(section, nameof(DisplacementAnimationUC));

            return section;
        }

        /// <summary>
        /// For each layer and motion, compares the range of the input motion's own spectral
        /// accelerations with the computed response spectrum at that layer.
        /// </summary>
        public LORRAVIAReportSection? AddResponseSpectraInfo(IList<ISelectableLayer> soilLayers, IList<IMotion> motions, IndividualProfileResultsProvider results)
        {
            LORRAVIAReportSection section = new("Response Spectra", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);
            DeepSoilUnitsVM units = this.Proj.units;

            this.AddChartImage(section, nameof(ResponseSpectraSummaryUC));

            LORRAVIAReportSection spectralSection = new(String.Empty, LORRAVIAReportSection.eSectionLevel.BOLD_TEXT_SECTION);
            foreach (ISelectableLayer soilLayer in soilLayers)
            {
                spectralSection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.SUB_HEADER, [String.Format("{0}) {1}:",
                    soilLayer.Layer.Index1Based, soilLayer.Layer.Name)]));
                foreach (IMotion motion in motions)
                {
                    spectralSection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, [String.Format("- {0}:", motion.Name)]));

                    // Spectral acceleration
                    IList<(Double period, Double accel)> spectralData = motion.Type == eMotionVMType.Standard ?
                        motion.SourceMotion.spectralAccelerationPeriodData :
                        motion.spectralAccelerationPeriodData;
                    String minMax = String.Format(this.MIN_MAX_TEMPLATE, spectralData.Min(x => x.accel), spectralData.Max(x => x.accel),
                        units.acceleration.Unit.ToString());
                    spectralSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Original spectral acceleration: ", minMax]));

                    // Spectral acceleration
                    IList<ChartDoubleData> spectralAccDataToPass = results.GetRSData(motion, soilLayer);
                    minMax = String.Format(this.MIN_MAX_TEMPLATE, spectralAccDataToPass.Min(x => x.Value), spectralAccDataToPass.Max(x => x.Value),
                        units.acceleration.Unit.ToString());
                    spectralSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow(["Computed spectral acceleration: ", minMax]));
                }

                // Add spacing line between layers
                spectralSection.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.DESC_ROW, [" "]));
            }

            section.addSection(spectralSection);
            return section;
        }

        /// <summary>
        /// Only Standard-type motions get a block; other motion types are skipped without adding a
        /// row.
        /// </summary>
        public LORRAVIAReportSection? AddConvergenceInfo(IList<IMotion> motions, IndividualProfileResultsProvider results)
        {
            LORRAVIAReportSection section = new("Convergence", LORRAVIAReportSection.eSectionLevel.SUB_SECTION);

            this.AddChartImage(section, nameof(CheckConvergenceUC));

            foreach (IMotion motion in motions)
                if (motion.Type == eMotionVMType.Standard)
                {
                    LORRAVIAReportSection convergenceSection = new(String.Empty, LORRAVIAReportSection.eSectionLevel.BOLD_TEXT_SECTION);

                    convergenceSection.addDataRow(new(LORRAVIAInfoTableRow.eRowType.DATA_TITLE_LEFT, [String.Format("- {0}:", motion.Name)]));

                    // Convergence strain
                    IList<List<Double>> maxShearStrain = results.GetStrainConvergenceData(motion);
                    for (int i = 0; i < maxShearStrain.Count; i++)
                    {
                        // Strains are multiplied by 100 before printing with a % unit, so values
                        // spanning 0.0005 to 0.0012 print "0.05 - 0.12 (%)". Rows are labelled
                        // Iteration 1, 2 and so on, from the list index.
                        String minMax = String.Format(this.MIN_MAX_TEMPLATE, maxShearStrain[i].Min() * 100, maxShearStrain[i].Max() * 100,
                            "%");
                        convergenceSection.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow([$"Iteration {i + 1}: ", minMax]));
                    }

                    section.addSection(convergenceSection);
                }

            return section;
        }

        /// <summary>
        /// Adds an image row holding a PNG snapshot of the charts registered under userControlName.
        /// Nothing is added when no chart is registered, when it has no chart view models, when the
        /// single stream is null, or when saving throws. Exceptions are swallowed, so a failed
        /// image never stops the build.
        /// </summary>
        public void AddChartImage(LORRAVIAReportSection rs, String userControlName)
        {
            DeepSoilChartViewModel chartViewModel = this.chartRegistry.GetChart(userControlName);

            if (chartViewModel == null || !chartViewModel.getChartViewModels().Any())
                return;

            // Create chart image
            String tempDir = Path.Combine(Path.GetTempPath(), this.appString);
            if (!Directory.Exists(tempDir))
                Directory.CreateDirectory(tempDir);

            // There is one file per control name, so each rebuild overwrites the previous
            // snapshot. Deleting the file first means an image row always points to a file written
            // in this call.
            String fileName = Path.Combine(tempDir, userControlName + this.CHART_IMAGE_EXTENSION);
            if (File.Exists(fileName))
                File.Delete(fileName);

            if (chartViewModel.getChartViewModels().Count == 1)
            {
                MemoryStream imageStream = chartViewModel.getChartViewModels().First().ChartToImageMemoryStream?.Invoke();
                if (imageStream == null)
                    return;

                try
                {
                    ChartHelper.SaveImageStreamToFile(imageStream, fileName);
                    rs.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.IMAGE_ROW, [fileName]));
                }
                catch { }
            }
            else if (chartViewModel.getChartViewModels().Count > 1)
            {
                // With several chart view models, all their streams, null ones included, go to
                // ImageStreamsToBitmap to form one bitmap; a null result adds nothing.
                List<MemoryStream> imageStreamList = chartViewModel.getChartViewModels().Select(x => x.ChartToImageMemoryStream?.Invoke()).ToList();
                try
                {
                    BitmapSource imgSource = ChartHelper.ImageStreamsToBitmap(imageStreamList, true);

                    if (imgSource == null)
                        return;

                    ChartHelper.SaveBitmapSourceToFile(imgSource, fileName);
                    rs.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.IMAGE_ROW, [fileName]));
                }
                catch { }
            }
        }

        /// <summary>
        /// Renders property objects as report rows. All trees are built and set to the info-viewer
        /// filter first, and column headers are computed over all objects together, before any row
        /// is written. Each object then gets a sub-header with its label, followed by the rows from
        /// its tree walk. Trees pair with objects by position, so props is enumerated more than
        /// once and must yield the same items in the same order each time.
        /// </summary>
        public static void PropertyDataToLORRAVIAReportSection(LORRAVIAReportSection rs, IEnumerable<Tuple<IQuasaLia, String>> props, IGetUnitString units)
        {
            List<IQuasaLiaTree> trees = [];
            foreach (Tuple<IQuasaLia, String> prop in props)
            {
                IQuasaLiaTree tree = prop.Item1.buildTree();
                tree.SetFilter(QuasaLiaTreeFilter.INFOVIEWER);
                trees.Add(tree);
            }

            List<String> colHeaders = PropertyDataTable<IQuasaLia>.GetColHeaders(props.Select(x => x.Item1).ToList(), units);

            int i = 0;
            foreach (Tuple<IQuasaLia, String> prop in props)
            {
                rs.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.SUB_HEADER, [prop.Item2]));
                PropertyDataToLORRAVIAReportSection_Recursive(rs, prop.Item1, prop.Item1, trees[i++], units, colHeaders);
            }
        }

        /// <summary>
        /// Walks the tree from its current node: first the initial node of the subtree, then its
        /// siblings, recursing into branches so the walk goes depth-first. currProp is the object
        /// whose properties the leaf nodes name.
        /// </summary>
        public static void PropertyDataToLORRAVIAReportSection_Recursive<Property>(LORRAVIAReportSection rs, Property currProp, IQuasaLia parentProp,
            IQuasaLiaTree tree, IGetUnitString units, List<String> colHeaders) where Property : IQuasaLia
        {
            for (IRFCTreeNode node = tree.GetNextNodeInSubTree(); node != null; node = tree.GetNextSiblingNode())
            {
                if (tree.IsCurrentNodeBranch())
                {
                    // A branch that carries a nested property object. When that object's type has
                    // a DisplayPropertyAttribute, a row shows its display string and cell value.
                    // The nested object's own properties are then listed with it as the current
                    // object.
                    QuasaLiaNode pnode = node as QuasaLiaNode;
                    if (pnode != null)
                    {
                        String displayString = pnode.nodeValue.GetType().GetCustomAttribute<DisplayPropertyAttribute>()?.displayString;
                        if (displayString != null)
                        {
                            String cellValue = PropertyDataTable<Property>.GetCellValue(currProp, tree, units, displayString);
                            rs.addDataRow(LORRAVIAInfoTableRow.addDescriptionRow([displayString, cellValue]));
                        }

                        PropertyDataToLORRAVIAReportSection_Recursive(rs, pnode.nodeValue, currProp, tree, units, colHeaders);
                    }
                    else
                    {
                        // A named group within the same object becomes a sub-header, and its
                        // children are still read from currProp.
                        RFCIDNode inode = node as RFCIDNode;
                        if (inode != null)
                        {
                            rs.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.SUB_HEADER, [inode.nodeValue]));
                            PropertyDataToLORRAVIAReportSection_Recursive(rs, currProp, parentProp, tree, units, colHeaders);
                        }
                    }
                }
                else
                {
                    RFCIDNode inode = node as RFCIDNode;
                    if (inode != null)
                    {
                        // Leaf node values are property names, looked up by reflection on the
                        // current object's runtime type; a name with no matching property produces
                        // no row.
                        PropertyInfo key = currProp.GetType().GetProperty(inode.nodeValue);
                        if (key != null)
                        {
                            Type keyType = key.PropertyType;

                            // Properties that are IEnumerable are the list of any imported motions, skip it.
                            Boolean isEnumerableType = keyType.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
                            // String implements IEnumerable<char>, so it is excluded from this
                            // skip and still rendered as text.
                            if (isEnumerableType && keyType != typeof(String))
                                continue;

                            String keyStr = PropertyDataTable<Property>.GetStringForNode(key, units);

                            if (key.PropertyType != typeof(System.Windows.Media.Color))
                            {
                                String value = PropertyDataTable<Property>.GetCellValue(currProp, key);
                                rs.addDataRow(new LORRAVIAInfoTableRow(LORRAVIAInfoTableRow.eRowType.DESC_ROW, [keyStr, value]));
                            }
                            else
                            {
                                // A Color-typed leaf becomes a colour swatch row. The swatch value
                                // is read from the object's property named Colour and converted
                                // from WPF to System.Drawing with the same alpha and RGB. If that
                                // property does not exist or holds no WPF Color, nothing is added.
                                PropertyInfo colorKey = currProp.GetType().GetProperty("Colour");
                                if (colorKey != null && colorKey.GetValue(currProp) is Color wmedCol)
                                {
                                    System.Drawing.Color drawCol = System.Drawing.Color.FromArgb(wmedCol.A, wmedCol.R, wmedCol.G, wmedCol.B);
                                    rs.addDataRow(LORRAVIAInfoTableRow.addColorRow(drawCol, [keyStr]));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Formats booleans for the description rows in the settings sections.
        /// </summary>
        public static String YesNoString(Boolean val) => val ? "Yes" : "No";
    }
}
