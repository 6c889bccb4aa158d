/*
 * Builds the basic soil layer property tree from the current project settings, which are requested
 * over the default weak-reference messenger each time the tree is built. Unit weight, shear wave
 * velocity and effective vertical stress are always listed. P-wave velocity is listed only when
 * IsTriDirectionalFEMActive returns true, and shear strength only in a non-linear mode with the
 * GQ/H or Yee model.
 */
using QuasaLia;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.ViewModels
{
    public class BasicSoilLayerVM : SoilLayerVM
    {
        public BasicSoilLayerVM(DeepSoilFile.SoilLayer model) : base(model) { }

        public override IQuasaLiaTree buildTree()
        {
            var settings = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response;
            AnalysisMode mode = settings.analysisMode;
            bool generateEPWP = settings.generateExcessPWP;
            // Equivalent linear counts as non-linear here, since every mode other than Linear
            // does.
            bool isNonLinearAnalysis = mode != AnalysisMode.Linear;

            var tree = new QuasaLiaTree(this);
            tree.AddNodeToRoot(nameof(UnitWeight));
            tree.AddNodeToRoot(nameof(ShearWaveVelocity));
            if (IsTriDirectionalFEMActive(this))
            {
                tree.AddNodeToRoot(nameof(PWaveVelocity));
            }
                
            tree.AddNodeToRoot(nameof(EffectiveVerticalStress));
            if (isNonLinearAnalysis)
            {
                // Only the GQ/H and Yee models take a shear strength input; other models add
                // nothing here.
                switch (soilModel)
                {
                    case DeepSoilFile.eSoilModel.GQ_H:
                    case DeepSoilFile.eSoilModel.Yee:
                        tree.AddNodeToRoot(nameof(ShearStrength));
                        break;
                }
            }

            return tree;
        }
    }
}
