/*
 * Builds the basic soil layer property tree for finite element use by adding K0_FEM and
 * PoissonRatio root nodes to the tree the basic layer builds.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using QuasaLia;

namespace DeepSoilProject.ViewModels
{
    public class BasicFEMSoilLayerVM : BasicSoilLayerVM
    {
        public BasicFEMSoilLayerVM(SoilLayer model) : base(model) { }

        public override IQuasaLiaTree buildTree()
        {
            IQuasaLiaTree tree = base.buildTree();

            tree.AddNodeToRoot(nameof(K0_FEM));

            tree.AddNodeToRoot(nameof(PoissonRatio));

            return tree;
        }
    }
}
