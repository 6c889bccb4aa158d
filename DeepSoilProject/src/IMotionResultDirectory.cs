/*
 * Gives the folder and file paths for one profile and motion result: input file, result databases,
 * strain convergence files, deconvolution outputs and FEM outputs.
 */
namespace DeepSoilProject
{
    public interface IMotionResultDirectory
    {
        string ResultsFolderPath { get; }

        string InputFilePath { get; }

        string ResultDatabaseFilePath { get; }

        string ComplementaryResultDatabaseFilePath { get; }

        string StrainConvergenceFilePath { get; }

        string StrainNonConvergenceIdFilePath { get; }

        string DeconvolutionBedrockMotionFilePath { get; }

        string DeconvolutionBedrockFASTransferFunctionFilePath { get; }

        string FEMResultDatabaseFilePath { get; }

        string FEMOutputDirectoryPath { get; }

        /// <summary>
        /// Only this and the two deconvolution layer methods take an argument, a shard file name or
        /// a layer index; every other path is a plain property.
        /// </summary>
        string GetFemShardDatabasePath(string shardFileName);

        string DeconvolutionLayerMotionFilePath(int layerIndex);

        string DeconvolutionLayerFASTransferFunctionFilePath(int layerIndex);
    }
}
