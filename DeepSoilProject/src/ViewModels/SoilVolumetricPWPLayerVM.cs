/*
 * Builds the volumetric porewater pressure property tree, listing permeability and porosity only
 * when the settings both generate excess porewater pressure and enable dissipation. It does not
 * call the inherited buildTree, so none of SoilPWPLayerVM's entries appear.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using QuasaLia;

namespace DeepSoilProject.ViewModels
{
    public class SoilVolumetricPWPLayerVM : SoilPWPLayerVM
    {
        public SoilVolumetricPWPLayerVM(SoilLayer model) : base(model) { }

        public override IQuasaLiaTree buildTree()
        {
            var settings = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response;
            AnalysisMode mode = settings.analysisMode;
            bool generateEPWP = settings.generateExcessPWP;
            bool isNonLinearAnalysis = mode != AnalysisMode.Linear;

            var tree = new QuasaLiaTree(this);
           
            if (generateEPWP && settings.enableDissipation)
            {
                tree.AddNodeToRoot(nameof(Permeability_FEM));
                tree.AddNodeToRoot(nameof(Porosity_FEM));
            }

            return tree;
        }
    }
}
