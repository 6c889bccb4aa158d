/*
 * Describes the bedrock layer under a soil profile: shear and P-wave velocity, unit weight,
 * damping, half-space behavior, deconvolution and output-location settings. Clone returns another
 * IBedrockLayer.
 */
using System;

namespace DeepSoilProject
{
    public interface IBedrockLayer : ILayer
    {
        IBedrockLayer Clone();
        bool ElasticHalfSpace { get; set; }
        double ShearWaveVelocity { get; set; }
        double UnitWeight { get; set; }
        double DampingRatio { get; set; }
        bool UseLastLayerCV { get; set; }
        double HalfspaceCV { get; set; }
        bool Deconvolution { get; set; }
        int MotionRecordedSoilLayerIndex { get; set; }
        bool OutputMotionWithin { get; set; }
        Guid? selectedLayerID { get; set; }
        double PWaveVelocity { get; set; }
    }
}
