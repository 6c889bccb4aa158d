/*
 * Backs the element-test pore-pressure panel. It is a soil-layer view model whose property tree
 * lists only the parameters of the selected PWP model, plus dissipation and drainage options
 * stored in a PorePressureSettings object. The constructor asks the project for its current
 * settings over WeakReferenceMessenger and seeds that object from them. It then listens to its own
 * PropertyChanged so that choosing no PWP model clears dissipation. GetTestSettings hands that
 * same settings object to whoever runs the test.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DeepSoilFile;
using QuasaLia;
using System.Windows;
using EngineeringUnits;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.ViewModels
{
    public class ElementTestPorePressureVM : SoilLayerVM
    {
        IProvideUnits unitProvider;
        /// <summary>
        /// Shared with callers through GetTestSettings; the boundary, timestep and dissipation
        /// properties below read and write it directly.
        /// </summary>
        PorePressureSettings ElementTestSettings;

        public ElementTestPorePressureVM(SoilLayer model, IProvideUnits unitProvider) : base(model)
        {
            this.unitProvider = unitProvider;
            // Synchronous request: only a recipient registered for ProjectSettingsRequestMessage
            // can reply, and with none HasReceivedResponse stays false.
            var projectSettingsResponse = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage());

            if (projectSettingsResponse.HasReceivedResponse && projectSettingsResponse.Response != null)
            {
                ElementTestSettings = new PorePressureSettings(projectSettingsResponse.Response);
            }
            else
            {
                // Without a usable reply the settings are seeded from a default ProjectSettings,
                // so the constructor always leaves ElementTestSettings non-null.
                ElementTestSettings = new PorePressureSettings(new ProjectSettingsVM(new ProjectSettings()));
            }

            // Subscribing here makes the rule in OnPwPModelChanged apply to every pwpModel change
            // made after construction.
            this.PropertyChanged += OnPwPModelChanged;
        }

        public override IQuasaLiaTree buildTree()
        {
            QuasaLiaTree fulltree = new QuasaLiaTree(this);

            // The model selector is always listed, while MaxRu appears only when a model other
            // than None is chosen.
            fulltree.AddNodeToRoot("pwpModel");
            if (pwpModel != ePWPModel.None)
                fulltree.AddNodeToRoot("MaxRu");

            switch (pwpModel)
            {
                // Any enum value not named below falls through to the None case, leaving only the
                // selector and no parameter nodes.
                default:
                case ePWPModel.None:  // custom
                    break;
                case ePWPModel.Sand_Vucetic_Dobry:  // seed
                    fulltree.AddNodeToRoot("pwp_f");
                    fulltree.AddNodeToRoot("pwp_p");
                    fulltree.AddNodeToRoot("pwp_F");
                    fulltree.AddNodeToRoot("pwp_s");
                    fulltree.AddNodeToRoot("pwp_gamma_tvp");
                    fulltree.AddNodeToRoot("pwp_v");
                    break;
                case ePWPModel.Clay_Matasovic:  // idriss-boulanger
                    fulltree.AddNodeToRoot("pwp_s");
                    fulltree.AddNodeToRoot("pwp_r");
                    fulltree.AddNodeToRoot("pwp_A");
                    fulltree.AddNodeToRoot("pwp_B");
                    fulltree.AddNodeToRoot("pwp_C");
                    fulltree.AddNodeToRoot("pwp_D");
                    fulltree.AddNodeToRoot("pwp_gamma_tvp");
                    break;
                case ePWPModel.Sand_GMP:  // driscoll
                    fulltree.AddNodeToRoot("pwp_alpha");
                    fulltree.AddNodeToRoot("pwp_D_r");
                    fulltree.AddNodeToRoot("pwp_FC");
                    fulltree.AddNodeToRoot("pwp_v");
                    break;
                case ePWPModel.Sand_Park_Ahn:  // Polito et al (2008)
                    fulltree.AddNodeToRoot("pwp_alpha");
                    fulltree.AddNodeToRoot("pwp_beta");
                    fulltree.AddNodeToRoot("pwp_D_ru");
                    fulltree.AddNodeToRoot("pwp_CSRt");
                    fulltree.AddNodeToRoot("pwp_v");
                    break;
                case ePWPModel.General_Berrill_Davis:  // Ghofrani & Arduino (2016)
                    fulltree.AddNodeToRoot("pwp_alpha");
                    fulltree.AddNodeToRoot("pwp_beta");
                    fulltree.AddNodeToRoot("pwp_v");
                    break;
            }

            return fulltree;
        }

        public bool DissipationAvailability
        {
            get
            {
                return pwpModel != ePWPModel.None;
            }
        }

        /// <summary>
        /// Raises DissipationAvailability whenever pwpModel changes so bound controls re-enable or
        /// disable. Switching to None also forces EnableDissipation off, so a stale true is not
        /// kept in the shared settings. The EnableDissipation setter raises a change with a
        /// different name, which this handler ignores, so there is no loop.
        /// </summary>
        private void OnPwPModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(pwpModel))
            {
                OnPropertyChanged(nameof(DissipationAvailability));
                if (DissipationAvailability == false)
                {
                    EnableDissipation = false;
                }
            }
        }

        /// <summary>
        /// Only this wrapper raises change notification on this view model; the other pass-throughs
        /// rely on ElementTestSettings, which notifies on its own object for the boolean flags.
        /// </summary>
        public bool EnableDissipation { get => ElementTestSettings.enableDissipation; set { ElementTestSettings.enableDissipation = value; OnPropertyChanged(nameof(EnableDissipation)); } }
        public bool TopBoundaryPermeable { get => ElementTestSettings.topProfilePermeable; set { ElementTestSettings.topProfilePermeable = value; } }
        public bool BottomBoundaryPermeable { get => ElementTestSettings.bottomProfilePermeable; set { ElementTestSettings.bottomProfilePermeable = value; } }

        public double Timestep { get => ElementTestSettings.porePressureTimestep; set { ElementTestSettings.porePressureTimestep = value; } }

        /// <summary>
        /// Column headers built by unitProvider, so the unit text follows whatever units it
        /// currently supplies.
        /// </summary>
        public string elementThicknessHeader => unitProvider.addUnitString("Element thickness", unitProvider.length, true);

        public string timestepHeader => unitProvider.addUnitString("Time step", unitProvider.TimeString, true);

        public string cvHeader => unitProvider.addUnitString("Cv", unitProvider.kinematic_acceleration, true);

        /// <summary>
        /// Returns the live instance, not a copy, so later edits through this view model still show
        /// in what the caller holds.
        /// </summary>
        public PorePressureSettings GetTestSettings()
        {
            return ElementTestSettings;
        }
    }
}
