/*
 * Builds the pressure dependence property tree. It lists a0_FEM, a1_FEM, a2_FEM and b_exp only
 * when the project settings select the finite element solver, and is empty for any other solver.
 */
using QuasaLia;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels
{
    public class SoilPressureDependenceLayerVM : SoilLayerVM
    {
        public SoilPressureDependenceLayerVM(SoilLayer model) : base(model) { }

        public override IQuasaLiaTree buildTree()
        {
            var settings = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response;
            
            var tree = new QuasaLiaTree(this);
            if (settings.solverType == SolverType.FiniteElementMethod)
            {
                tree.AddNodeToRoot(nameof(a0_FEM));
                tree.AddNodeToRoot(nameof(a1_FEM));
                tree.AddNodeToRoot(nameof(a2_FEM));
                tree.AddNodeToRoot(nameof(b_exp));
            }
            
            return tree;
        }
    }
}
