/*
 * Names the input and output layers by integer index and sets the output type.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IDeconvolutionSettings {
    int inputLayerIndex { get; }
    int outputLayerIndex { get; }
    DeconvolutionOutputType outputType { get; }
}
