/*
 * Exposes a soil layer's discrete modulus-reduction and damping points to the compute-file writer,
 * wrapping each stored point so that its percent strain and damping become ratios.
 */
using DeepSoilFile;
using DeepSoilProject.ComputeFileWriter;
using static DeepSoilProject.Helpers.ComputeFileHelpers;

namespace DeepSoilProject;

public class DiscretePointsModel : SoilModelBase, IDiscretePointsModel
{
    public DiscretePointsModel(ISoilLayer model) : base(model)
    {
    }

    /// <summary>
    /// Builds a new wrapped list on every read, so adding or removing items in the returned list
    /// does not change the layer's points.
    /// </summary>
    public IList<IDiscretePointData> points =>
        model.DiscretePoints
            .Select(x => new DiscretePointData(x))
            .Cast<IDiscretePointData>()
            .ToList();
}

public class DiscretePointData : IDiscretePointData
{
    private readonly DiscretePoint discretePoint;

    public DiscretePointData(DiscretePoint discretePoint)
    {
        this.discretePoint = discretePoint;
    }

    public double strain => discretePoint.Strain.PercentToRatio();
    /// <summary>
    /// Ggmax passes through unchanged, unlike strain and damping.
    /// </summary>
    public double modulus => discretePoint.Ggmax;
    public double damping => discretePoint.Damping.PercentToRatio();
}
