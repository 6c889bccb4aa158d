/*
 * Builds the excess porewater pressure property tree for a soil layer. Nothing is listed unless
 * the project settings ask to generate excess porewater pressure. In that case, the model choice,
 * maximum ru and the two Cv entries always appear, followed by the parameter set of the selected
 * model.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using QuasaLia;

namespace DeepSoilProject.ViewModels
{
    public class SoilPWPLayerVM : SoilLayerVM
    {
        public SoilPWPLayerVM(SoilLayer model) : base(model) { }

        public override IQuasaLiaTree buildTree()
        {
            var settings = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response;
            AnalysisMode mode = settings.analysisMode;
            bool generateEPWP = settings.generateExcessPWP;
            bool isNonLinearAnalysis = mode != AnalysisMode.Linear;

            var tree = new QuasaLiaTree(this);
            // When generation is off, the tree is returned empty.
            if (generateEPWP)
            {
                tree.AddNodeToRoot(nameof(pwpModel));
                tree.AddNodeToRoot(nameof(MaxRu));
                tree.AddNodeToRoot(nameof(Cv));
                tree.AddNodeToRoot(nameof(Cv_Exponent));
                // The parameter sets overlap between models. pwp_v appears for every listed model
                // except Clay_Matasovic, pwp_s and pwp_gamma_tvp only for Vucetic-Dobry and
                // Matasovic, and pwp_alpha for GMP, Park-Ahn and Berrill-Davis. A model absent
                // from the switch gets only the four common entries.
                switch (pwpModel)
                {
                    case ePWPModel.Sand_Vucetic_Dobry:
                        tree.AddNodeToRoot(nameof(pwp_f));
                        tree.AddNodeToRoot(nameof(pwp_p));
                        tree.AddNodeToRoot(nameof(pwp_F));
                        tree.AddNodeToRoot(nameof(pwp_s));
                        tree.AddNodeToRoot(nameof(pwp_gamma_tvp));
                        tree.AddNodeToRoot(nameof(pwp_v));
                        break;
                    case ePWPModel.Clay_Matasovic:
                        tree.AddNodeToRoot(nameof(pwp_s));
                        tree.AddNodeToRoot(nameof(pwp_r));
                        tree.AddNodeToRoot(nameof(pwp_A));
                        tree.AddNodeToRoot(nameof(pwp_B));
                        tree.AddNodeToRoot(nameof(pwp_C));
                        tree.AddNodeToRoot(nameof(pwp_D));
                        tree.AddNodeToRoot(nameof(pwp_gamma_tvp));
                        break;
                    case ePWPModel.Sand_GMP:
                        tree.AddNodeToRoot(nameof(pwp_alpha));
                        tree.AddNodeToRoot(nameof(pwp_D_r));
                        tree.AddNodeToRoot(nameof(pwp_FC));
                        tree.AddNodeToRoot(nameof(pwp_v));
                        break;
                    case ePWPModel.Sand_Park_Ahn:
                        tree.AddNodeToRoot(nameof(pwp_alpha));
                        tree.AddNodeToRoot(nameof(pwp_beta));
                        tree.AddNodeToRoot(nameof(pwp_D_ru));
                        tree.AddNodeToRoot(nameof(pwp_CSRt));
                        tree.AddNodeToRoot(nameof(pwp_v));
                        break;
                    case ePWPModel.General_Berrill_Davis:
                        tree.AddNodeToRoot(nameof(pwp_alpha));
                        tree.AddNodeToRoot(nameof(pwp_beta));
                        tree.AddNodeToRoot(nameof(pwp_v));
                        break;

                }
            }

            return tree;
        }
    }
}
