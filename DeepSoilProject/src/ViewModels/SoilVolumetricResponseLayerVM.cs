/*
 * Builds the volumetric response property tree, which holds the same two root nodes,
 * A0_VolumetricResponse and Eta_dsr, regardless of project settings.
 */
using QuasaLia;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels
{
    public class SoilVolumetricResponseLayerVM : SoilLayerVM
    {
        public SoilVolumetricResponseLayerVM(SoilLayer model) : base(model) { }

        public override IQuasaLiaTree buildTree()
        {
            var tree = new QuasaLiaTree(this);
            tree.AddNodeToRoot(nameof(A0_VolumetricResponse));
            tree.AddNodeToRoot(nameof(Eta_dsr));
           
            return tree;
        }
    }
}
