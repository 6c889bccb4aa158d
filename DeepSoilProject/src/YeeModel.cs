/*
 * Exposes a soil layer's Yee model parameters to the compute-file writer, converting reference
 * strain and gamma1 from percent to ratio.
 */
using DeepSoilFile;
using DeepSoilProject.ComputeFileWriter;

namespace DeepSoilProject;

using static DeepSoilProject.Helpers.ComputeFileHelpers;

public class YeeModel : SoilModelBase, IYeeModel
{
    public YeeModel(ISoilLayer model) : base(model)
    {
    }

    public double referenceStrain => model.ReferenceStrain.PercentToRatio();

    /// <summary>
    /// Alpha and shear strength pass through without any conversion.
    /// </summary>
    public double alpha => model.alpha;

    public double gamma1 => model.gamma1.PercentToRatio();

    public double shearStrength => model.ShearStrength;
}
