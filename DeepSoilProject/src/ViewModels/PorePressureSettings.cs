/*
 * Builds a private ProjectSettings for a single element test and exposes its pore-pressure flags
 * with change notification. It fixes time domain, nonlinear mode, all layers and five iterations,
 * and copies the other solver options from the project's settings. SetData then fills in the
 * layer's soil model and whether excess pore pressure is generated. CreateProjectSettingsVM wraps
 * the result for the run.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public class PorePressureSettings : ObservableObject
    {
        DeepSoilFile.ProjectSettings model;

        /// <summary>
        /// Independent of model.analysisMode; setting it changes nothing in the model.
        /// </summary>
        public AnalysisMode analysisMode { get; set; } = AnalysisMode.Nonlinear;

        public PorePressureSettings(IProjectSettings settings)
        {
            // The pore-pressure timestep is held only in this object, not in the model, and starts
            // at 0.1.
            this.porePressureTimestep = .1;
            model = new DeepSoilFile.ProjectSettings();
            model.solutionType = DeepSoilFile.eSolutionType.TimeDomain;
            model.analysisMode = DeepSoilFile.eAnalysisMode.Nonlinear;
            model.layerOutputSetting = DeepSoilFile.eLayerOutputSetting.ALL_LAYERS;
            // settings must be non-null, since each of these lines reads from it.
            model.stepControl = settings.stepControl;
            model.hystereticFormulation = settings.hystereticFormulation.enumValue;
            model.complexShearModulusFormulation = settings.complexShearModulusFormulation;
            model.maxStrainIncrement = settings.maxStrainIncrement;
            model.numSubIncrements = settings.numSubIncrements;
            model.integrationScheme = settings.integrationScheme;
            model.timeHistoryInterpolationMethod = settings.timeHistoryInterpolationMethod;
            model.displacementAnimation = settings.displacementAnimation;
            model.applyWaterTable = settings.applyWaterTable;
            model.numIterations = 5;
        }

        public void SetData(ISoilLayer layer)
        {
            model.defaultSoilModel = layer.soilModel;
            // True for any PWP model other than None; a layer with no PWP model turns generation
            // off even if it was on.
            generateExcessPWP = (layer.pwpModel != DeepSoilFile.ePWPModel.None);
        }

        /// <summary>
        /// Call after SetData and the flag setters so the model passed to ProjectSettingsVM already
        /// carries the layer's soil model and flags.
        /// </summary>
        public IProjectSettings CreateProjectSettingsVM()
        {
            return new ProjectSettingsVM(model);
        }

        public bool generateExcessPWP
        {
            get => model.generateExcessPWP;
            set => SetProperty(model.generateExcessPWP, value, model, (m, v) => m.generateExcessPWP = v);
        }
        public bool enableDissipation
        {
            get => model.enableDissipation;
            set => SetProperty(model.enableDissipation, value, model, (m, v) => m.enableDissipation = v);
        }
        public bool topProfilePermeable
        {
            get => model.topProfilePermeable;
            set => SetProperty(model.topProfilePermeable, value, model, (m, v) => m.topProfilePermeable = v);
        }
        public bool bottomProfilePermeable
        {
            get => model.bottomProfilePermeable;
            set => SetProperty(model.bottomProfilePermeable, value, model, (m, v) => m.bottomProfilePermeable = v);
        }
        public bool applyWaterTable
        {
            get => model.applyWaterTable;
            set => SetProperty(model.applyWaterTable, value, model, (m, v) => m.applyWaterTable = v);
        }
        /// <summary>
        /// Plain auto-property: unlike the flags above, it raises no PropertyChanged.
        /// </summary>
        public double porePressureTimestep { get; set; }
    }
}
