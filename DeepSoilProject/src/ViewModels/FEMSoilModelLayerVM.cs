/*
 * Builds the soil model property tree for the finite element solver from project settings fetched
 * over the messenger, without calling the inherited buildTree. Unlike SoilModelLayerVM, every
 * non-linear mode gets only Theta1 to Theta5 and A, whatever the soil model. The model list
 * appears only in Nonlinear mode, and volumetric minimum damping is added when
 * IsTriDirectionalFEMActive returns true.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using QuasaLia;


namespace DeepSoilProject.ViewModels
{
    public class FEMSoilModelLayerVM : SoilModelLayerVM
    {
        public FEMSoilModelLayerVM(SoilLayer model) : base(model) { }

        public override IQuasaLiaTree buildTree()
        {
            var settings = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response;
            AnalysisMode mode = settings.analysisMode;
            bool isNonLinearAnalysis = mode != AnalysisMode.Linear;

            var tree = new QuasaLiaTree(this);

            // Equivalent linear also passes this test but gets no model list, because only the
            // Nonlinear mode adds one.
            if (isNonLinearAnalysis)
            {
                if (mode == AnalysisMode.Nonlinear)
                {
                    tree.AddNodeToRoot(nameof(soilModelListNonLinearFEM));
                }
            }

            tree.AddNodeToRoot(nameof(DMin));


            if (IsTriDirectionalFEMActive(this))
            {
                tree.AddNodeToRoot(nameof(Dmin_volumetric));
            }


            if (isNonLinearAnalysis)
            {                
                tree.AddNodeToRoot(nameof(Theta1));
                tree.AddNodeToRoot(nameof(Theta2));
                tree.AddNodeToRoot(nameof(Theta3));
                tree.AddNodeToRoot(nameof(Theta4));
                tree.AddNodeToRoot(nameof(Theta5));
                tree.AddNodeToRoot(nameof(A));
            }

            // The reduction factor group is skipped for the Points model. UIUC takes P1 to P3,
            // Darendeli takes P1 and P2, and any other formulation shows only the selector.
            if (isNonLinearAnalysis && soilModel != eSoilModel.Points)
            {
                int reductionFactorRoot = tree.AddNodeToRoot("Reduction Factor Formulation");
                tree.AddNodeAsChild(reductionFactorRoot, nameof(reductionFactorFormulation));
                if (reductionFactorFormulation == eReductionFactorFormulation.MRDF_UIUC)
                {
                    tree.AddNodeAsChild(reductionFactorRoot, nameof(P1));
                    tree.AddNodeAsChild(reductionFactorRoot, nameof(P2));
                    tree.AddNodeAsChild(reductionFactorRoot, nameof(P3));
                }
                else if (reductionFactorFormulation == eReductionFactorFormulation.MRDF_Darendeli)
                {
                    tree.AddNodeAsChild(reductionFactorRoot, nameof(P1));
                    tree.AddNodeAsChild(reductionFactorRoot, nameof(P2));
                }
            }

            return tree;
        }
    }
}
