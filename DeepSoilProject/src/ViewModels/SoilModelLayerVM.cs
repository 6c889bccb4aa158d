/*
 * Builds the soil model property tree for a layer from the analysis mode in the project settings
 * and the layer's chosen soil model. Linear analysis shows only minimum damping. Equivalent linear
 * and the other non-linear modes each show their own model list, followed by the selected model's
 * parameters. Unless the model is Points, a reduction factor group is added whose entries depend
 * on the chosen formulation.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using QuasaLia;


namespace DeepSoilProject.ViewModels
{
    public class SoilModelLayerVM : SoilLayerVM
    {
        public SoilModelLayerVM(SoilLayer model) : base(model) { }

        public override IQuasaLiaTree buildTree()
        {
            var settings = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response;
            AnalysisMode mode = settings.analysisMode;
            bool isNonLinearAnalysis = mode != AnalysisMode.Linear;

            var tree = new QuasaLiaTree(this);

            // Only non-Linear modes reach here: EquivalentLinear gets its own list, and every
            // other mode gets the non-linear list.
            if (isNonLinearAnalysis)
            {
                if (mode == AnalysisMode.EquivalentLinear)
                {
                    tree.AddNodeToRoot(nameof(soilModelListEquivalentLinear));
                }
                else
                {
                    tree.AddNodeToRoot(nameof(soilModelListNonLinear));
                }
            }

            tree.AddNodeToRoot(nameof(DMin));

            

            if (isNonLinearAnalysis)
            {
                // Each model lists its own parameters: MKZ adds six starting with the reference
                // strain and stress, GQ_H adds Theta1 to Theta5 and A, Yee adds three, and Points
                // adds DiscretePoints. A model not named here adds nothing.
                switch (soilModel)
                {
                    case eSoilModel.MKZ:
                        tree.AddNodeToRoot(nameof(ReferenceStrain));
                        tree.AddNodeToRoot(nameof(ReferenceStress));
                        tree.AddNodeToRoot(nameof(Beta));
                        tree.AddNodeToRoot(nameof(S));
                        tree.AddNodeToRoot(nameof(b));
                        tree.AddNodeToRoot(nameof(d));
                        break;
                    case eSoilModel.GQ_H:
                        tree.AddNodeToRoot(nameof(Theta1));
                        tree.AddNodeToRoot(nameof(Theta2));
                        tree.AddNodeToRoot(nameof(Theta3));
                        tree.AddNodeToRoot(nameof(Theta4));
                        tree.AddNodeToRoot(nameof(Theta5));
                        tree.AddNodeToRoot(nameof(A));
                        break;
                    case eSoilModel.Points:
                        tree.AddNodeToRoot(nameof(DiscretePoints));
                        break;
                    case eSoilModel.Yee:
                        tree.AddNodeToRoot(nameof(ReferenceStrain));
                        tree.AddNodeToRoot(nameof(alpha));
                        tree.AddNodeToRoot(nameof(gamma1));
                        break;
                }
            }

            // The group is skipped for Points, which lists DiscretePoints instead. The heading is
            // created first so its handle can parent the selector and the P entries: UIUC adds P1
            // to P3, Darendeli adds P1 and P2, and other formulations add none.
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
