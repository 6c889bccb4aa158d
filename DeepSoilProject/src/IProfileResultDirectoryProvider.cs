/*
 * Resolves the result paths for a profile and motion pair in two ways: GetDirectory returns them
 * all as one IMotionResultDirectory, or each Get method returns a single path. These methods
 * mirror every member of that interface except the FEM shard database path, which is reachable
 * only through the returned directory.
 */
namespace DeepSoilProject
{
    // Contains the file path names required to read the result database and results explorer
    public interface IProfileResultDirectoryProvider
    {
        IMotionResultDirectory GetDirectory(IProfile profile, IMotion motion);

        string GetResultsFolderPath(IProfile profile, IMotion motion);

        string GetInputFilePath(IProfile profile, IMotion motion);

        string GetResultDatabaseFilePath(IProfile profile, IMotion motion);

        string GetComplementaryResultDatabasePath(IProfile profile, IMotion motion);

        string GetStrainConvergenceFilePath(IProfile profile, IMotion motion);

        string GetStrainNonConvergenceIdFilePath(IProfile profile, IMotion motion);

        string GetDeconvolutionBedrockMotionFilePath(IProfile profile, IMotion motion);

        string GetDeconvolutionBedrockFASTransferFunctionFilePath(IProfile profile, IMotion motion);

        /// <summary>
        /// The two per-layer deconvolution methods add a layer index to the profile and motion key.
        /// </summary>
        string GetDeconvolutionLayerMotionFilePath(IProfile profile, IMotion motion, int layerIndex);

        string GetDeconvolutionLayerFASTransferFunctionFilePath(IProfile profile, IMotion motion, int layerIndex);

        string GetFEMResultDatabaseFilePath(IProfile profile, IMotion motion);

        string GetFEMOutputDirectoryPath(IProfile profile, IMotion motion);
    }
}
