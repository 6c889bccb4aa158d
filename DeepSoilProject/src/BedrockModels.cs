using DeepSoilFile;
using DeepSoilProject.ComputeFileWriter;
using static DeepSoilProject.Helpers.ComputeFileHelpers;

namespace DeepSoilProject;

/// <summary>
/// Base class for Bedrock models containing the associated BedrockLayer data.
/// </summary>
public abstract class BedrockBase : IBedrock
{
    protected readonly IBedrockLayer bl;

    /// <summary>
    /// The layer is kept by reference, so each property reads the current layer value.
    /// </summary>
    public BedrockBase(IBedrockLayer bl)
    {
        this.bl = bl;
    }
}

/// <summary>
/// Implementation of the Linear Elastic bedrock model.
/// </summary>
public class ElasticBedrock : BedrockBase, IElasticBedrock
{
    public ElasticBedrock(IBedrockLayer bl) : base(bl)
    {
    }

    public double unitWeight => bl.UnitWeight;
    public double shearWaveVelocity => bl.ShearWaveVelocity;
    /// <summary>
    /// Damping is a percent in the layer and a ratio here, for example 2 becomes 0.02.
    /// </summary>
    public double dampingRatio => bl.DampingRatio.PercentToRatio();
}

/// <summary>
/// Implementation of the Rigid bedrock model.
/// </summary>
public class RigidBedrock : BedrockBase, IRigidBedrock
{
    /// <summary>
    /// A rigid base carries no properties beyond the layer reference.
    /// </summary>
    public RigidBedrock(IBedrockLayer bl) : base(bl)
    {
    }
}
