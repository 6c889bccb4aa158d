/*
 * Presents the fitted parameters of one soil layer for display and builds a property tree listing
 * only those that apply to the layer's model and reduction formulation. Every property reads and
 * writes straight through to the wrapped ISoilLayer, so the layer holds all values and this class
 * keeps no copies. Setters use the ObservableObject overload that takes the layer and a callback,
 * which keeps change notifications working. buildTree names properties with nameof, so its entries
 * follow any rename here.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilFile;
using QuasaLia;
using System.ComponentModel;

namespace DeepSoilProject.ViewModels;

public class FittingProcedureVM(ISoilLayer model) : ObservableObject, IQuasaLia
{
    /// <summary>
    /// The wrapped layer, the only store behind every property below.
    /// </summary>
    public ISoilLayer model { get; private set; } = model;
    /// <summary>
    /// Each property is marked read-only for display; its setter raises PropertyChanged only when
    /// the new value differs from the layer's current one, assigning it through the callback.
    /// </summary>
    [DisplayProperty("Shear strength", "pressure")]
    [ReadOnly(true)]
    public double ShearStrength { get => model.ShearStrength; set => SetProperty(model.ShearStrength, value, model, (m, v) => m.ShearStrength = v); }
    [DisplayProperty("Dmin (%)")]
    [ReadOnly(true)]
    public double DMin { get => model.DMin; set => SetProperty(model.DMin, value, model, (m, v) => m.DMin = v); }

    #region MKZ Items
    /// <summary>
    /// These belong to the MKZ branch of buildTree, except A, which is listed only for GQ/H layers.
    /// </summary>
    [DisplayProperty("Ref. Strain (%)")]
    [ReadOnly(true)]
    public double ReferenceStrain { get => model.ReferenceStrain; set => SetProperty(model.ReferenceStrain, value, model, (m, v) => m.ReferenceStrain = v); }
    [DisplayProperty("Ref. Stress", "pressure")]
    [ReadOnly(true)]
    public double ReferenceStress { get => model.ReferenceStress; set => SetProperty(model.ReferenceStress, value, model, (m, v) => m.ReferenceStress = v); }
    [DisplayProperty("β")]
    [ReadOnly(true)]
    public double Beta { get => model.Beta; set => SetProperty(model.Beta, value, model, (m, v) => m.Beta = v); }
    [DisplayProperty("A")]
    [ReadOnly(true)]
    public double A { get => model.A; set => SetProperty(model.A, value, model, (m, v) => m.A = v); }
    [DisplayProperty("s")]
    [ReadOnly(true)]
    public double S { get => model.S; set => SetProperty(model.S, value, model, (m, v) => m.S = v); }
    [DisplayProperty("b")]
    [ReadOnly(true)]
    public double b { get => model.b; set => SetProperty(model.b, value, model, (m, v) => m.b = v); }
    [DisplayProperty("d")]
    [ReadOnly(true)]
    public double d { get => model.d; set => SetProperty(model.d, value, model, (m, v) => m.d = v); }
    #endregion

    #region Yee
    /// <summary>
    /// Listed only for Yee layers, together with ShearStrength and ReferenceStrain.
    /// </summary>
    [DisplayProperty("alpha")]
    [ReadOnly(true)]
    public double alpha { get => model.alpha; set => SetProperty(model.alpha, value, model, (m, v) => m.alpha = v); }
    [DisplayProperty("γ1")]
    [ReadOnly(true)]
    public double gamma1 { get => model.gamma1; set => SetProperty(model.gamma1, value, model, (m, v) => m.gamma1 = v); }
    #endregion

    #region GQH Items
    /// <summary>
    /// Listed only for GQ/H layers; FitModelVM fills them from fit output indices 41-45.
    /// </summary>
    [DisplayProperty("Θ1")]
    [ReadOnly(true)]
    public double Theta1 { get => model.Theta1; set => SetProperty(model.Theta1, value, model, (m, v) => m.Theta1 = v); }
    [DisplayProperty("Θ2")]
    [ReadOnly(true)]
    public double Theta2 { get => model.Theta2; set => SetProperty(model.Theta2, value, model, (m, v) => m.Theta2 = v); }
    [DisplayProperty("Θ3")]
    [ReadOnly(true)]
    public double Theta3 { get => model.Theta3; set => SetProperty(model.Theta3, value, model, (m, v) => m.Theta3 = v); }
    [DisplayProperty("Θ4")]
    [ReadOnly(true)]
    public double Theta4 { get => model.Theta4; set => SetProperty(model.Theta4, value, model, (m, v) => m.Theta4 = v); }
    [DisplayProperty("Θ5")]
    [ReadOnly(true)]
    public double Theta5 { get => model.Theta5; set => SetProperty(model.Theta5, value, model, (m, v) => m.Theta5 = v); }

    #endregion

    #region Reduction Formulation Constants
    /// <summary>
    /// Shown under the reduction node: all three for MRDF_UIUC, only P1 and P2 for MRDF_Darendeli.
    /// </summary>
    [DisplayProperty("P1")]
    [ReadOnly(true)]
    public double P1 { get => model.P1; set => SetProperty(model.P1, value, model, (m, v) => m.P1 = v); }
    [DisplayProperty("P2")]
    [ReadOnly(true)]
    public double P2 { get => model.P2; set => SetProperty(model.P2, value, model, (m, v) => m.P2 = v); }
    [DisplayProperty("P3")]
    [ReadOnly(true)]
    public double P3 { get => model.P3; set => SetProperty(model.P3, value, model, (m, v) => m.P3 = v); }
    #endregion

    /// <summary>
    /// The soil model node always starts with DMin, then adds the model's own parameters;
    /// ShearStrength appears for GQ/H and Yee but not for MKZ.
    /// </summary>
    public IQuasaLiaTree buildTree()
    {
        QuasaLiaTree tree = new(this);
        int soilNode = tree.AddNodeToRoot("Soil model properties");
        tree.AddNodeAsChild(soilNode, nameof(this.DMin));
        // Any other soilModel leaves the soil node holding DMin alone.
        switch (model.soilModel)
        {
            case eSoilModel.MKZ:
                tree.AddNodeAsChild(soilNode, nameof(this.ReferenceStrain));
                tree.AddNodeAsChild(soilNode, nameof(this.ReferenceStress));
                tree.AddNodeAsChild(soilNode, nameof(this.Beta));
                tree.AddNodeAsChild(soilNode, nameof(this.S));
                tree.AddNodeAsChild(soilNode, nameof(this.b));
                tree.AddNodeAsChild(soilNode, nameof(this.d));
                break;
            case eSoilModel.GQ_H:
                tree.AddNodeAsChild(soilNode, nameof(this.ShearStrength));
                tree.AddNodeAsChild(soilNode, nameof(this.Theta1));
                tree.AddNodeAsChild(soilNode, nameof(this.Theta2));
                tree.AddNodeAsChild(soilNode, nameof(this.Theta3));
                tree.AddNodeAsChild(soilNode, nameof(this.Theta4));
                tree.AddNodeAsChild(soilNode, nameof(this.Theta5));
                tree.AddNodeAsChild(soilNode, nameof(this.A));
                break;
            case eSoilModel.Yee:
                tree.AddNodeAsChild(soilNode, nameof(this.ShearStrength));
                tree.AddNodeAsChild(soilNode, nameof(this.ReferenceStrain));
                tree.AddNodeAsChild(soilNode, nameof(this.alpha));
                tree.AddNodeAsChild(soilNode, nameof(this.gamma1));
                break;
        }
        // A second root node is added whenever a formulation is set; for a formulation other than
        // the two handled below it stays empty.
        if (model.reductionFactorFormulation != eReductionFactorFormulation.None)
        {
            soilNode = tree.AddNodeToRoot("Reduction Factor Formulation");
            if (model.reductionFactorFormulation == eReductionFactorFormulation.MRDF_UIUC)
            {
                tree.AddNodeAsChild(soilNode, nameof(this.P1));
                tree.AddNodeAsChild(soilNode, nameof(this.P2));
                tree.AddNodeAsChild(soilNode, nameof(this.P3));
            }
            else if (model.reductionFactorFormulation == eReductionFactorFormulation.MRDF_Darendeli)
            {
                tree.AddNodeAsChild(soilNode, nameof(this.P1));
                tree.AddNodeAsChild(soilNode, nameof(this.P2));
            }
        }
        return tree;
    }
}
