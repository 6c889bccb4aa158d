using DeepSoilFile;
using DeepSoilProject.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DeepSoilProject.Results
{
    /// <summary>
    /// Naming contract for all result artifacts produced for one profile and motion.
    /// Owns subfolder names, persistent database file names, and motion-config-aware
    /// folder naming so no call site has to re-derive them.
    /// <para>
    /// Folder naming (<see cref="GetMotionFolderName"/>): in
    /// <see cref="eInputMotionConfiguration.BiDirectional"/> a motion that has a source
    /// motion gets the id of its horizontal pair (e.g. <c>Motion_1833_1_MIN</c>); in
    /// <see cref="eInputMotionConfiguration.TriDirectional"/> it gets its event prefix;
    /// otherwise it falls back to the motion's own name (e.g. <c>Motion_Complementary Max</c>).
    /// </para>
    /// <para>
    /// File naming (<see cref="GetLayerBasedFileName"/>,
    /// <see cref="DeconvolutionBedrockMotionFilePath"/>, etc.) stays name-only by design:
    /// <c>motion.txt</c>, <c>motion_layer_3.txt</c>, <c>tf_layer_3.txt</c>.
    /// Only the containing subfolder is motion-config aware.
    /// </para>
    /// One instance per <c>(workingDirectory, profile, motion)</c> component.
    /// </summary>
    public class MotionResultDirectory : IMotionResultDirectory
    {
        /// <summary>
        /// Root of every artifact path for this profile and motion, laid out as
        /// workingDirectory/profileFolder/motionFolder. All other paths are derived from it on each
        /// read, so they never go stale.
        /// </summary>
        public string ResultsFolderPath { get; }

        /// <summary>
        /// Folder names come from names alone, so two profiles or motions whose names sanitize to
        /// the same text share one folder. Null profile or motion throws ArgumentNullException
        /// before any path is built.
        /// </summary>
        public MotionResultDirectory(string workingDirectory, IProfile profile, IMotion motion, eInputMotionConfiguration motionConfiguration = eInputMotionConfiguration.UniDirectional)
        {
            var profileFolder = GetProfileFolderName(profile);
            var motionFolder = GetMotionFolderName(motion, motionConfiguration);
            // For example, working directory "C:\\work", profile "Site A" and motion "Northridge"
            // give C:\\work\\<sanitized Site A>\\Motion_<sanitized Northridge>.
            ResultsFolderPath = Path.Combine(workingDirectory, profileFolder, motionFolder);
        }

        public string InputFilePath => Path.Combine(ResultsFolderPath, InputFileName);

        public string ResultDatabaseFilePath => Path.Combine(ResultsFolderPath, ResultDatabaseFileName);

        /// <summary>
        /// Companion element results database next to <see cref="ResultDatabaseFilePath"/>.
        /// </summary>
        public string ComplementaryResultDatabaseFilePath => Path.Combine(ResultsFolderPath, ComplementaryResultDatabaseFileName);


        public string StrainConvergenceFilePath => Path.Combine(ResultsFolderPath, StrainConvergenceFileName);

        public string StrainNonConvergenceIdFilePath => Path.Combine(ResultsFolderPath, StrainNonConvergenceIdFileName);

        /// <summary>
        /// FEM results live one level deeper, in the "output" subfolder, unlike the other
        /// databases, which sit directly in ResultsFolderPath.
        /// </summary>
        public string FEMOutputDirectoryPath => Path.Combine(ResultsFolderPath, FEMOutputFolder);

        public string FEMResultDatabaseFilePath => Path.Combine(FEMOutputDirectoryPath, FEMResultDatabaseFileName);

        /// <summary>
        /// Returns the path to a shard SQLite file inside the FEM output directory.
        /// </summary>
        public string GetFemShardDatabasePath(string shardFileName)
            => Path.Combine(FEMOutputDirectoryPath, shardFileName);

        /// <summary>
        /// Name-only by design (e.g. <c>motion.txt</c>, <c>tf.txt</c>); the containing folder is motion-config aware.
        /// </summary>
        public string DeconvolutionBedrockMotionFilePath => Path.ChangeExtension(Path.Combine(ResultsFolderPath, _motionFileNamePrefix), _deconvolutionFileExt);

        /// <inheritdoc cref="DeconvolutionBedrockMotionFilePath"/>
        public string DeconvolutionBedrockFASTransferFunctionFilePath => Path.ChangeExtension(Path.Combine(ResultsFolderPath, _fasTransferFunctionFileNamePrefix), _deconvolutionFileExt);

        /// <param name="layerIndex">1-based layer index.</param>
        public string DeconvolutionLayerMotionFilePath(int layerIndex) => Path.ChangeExtension(Path.Combine(ResultsFolderPath, GetLayerBasedFileName(_motionFileNamePrefix, layerIndex)), _deconvolutionFileExt);

        /// <inheritdoc cref="DeconvolutionLayerMotionFilePath(int)"/>
        public string DeconvolutionLayerFASTransferFunctionFilePath(int layerIndex) => Path.ChangeExtension(Path.Combine(ResultsFolderPath, GetLayerBasedFileName(_fasTransferFunctionFileNamePrefix, layerIndex)), _deconvolutionFileExt);

        private string GetProfileFolderName(IProfile profile)
        {
            if (profile == null)
                throw new ArgumentNullException(nameof(profile));

            // If sanitizing yields null, an empty string is used, so Path.Combine drops the
            // profile level and the motion folder lands directly under the working directory.
            return FileNameHelper.SanitizeFolderName(profile.Name) ?? "";
        }

        private string GetMotionFolderName(IMotion motion, eInputMotionConfiguration motionConfiguration)
        {
            if (motion == null)
                throw new ArgumentNullException(nameof(motion));

            // Only vertical motions that point to a source motion are grouped under their
            // horizontal pair's id. This keeps both components of a two-motion analysis in one
            // folder.
            if (motionConfiguration == eInputMotionConfiguration.BiDirectional
                && motion.Type == DeepSoilProject.ViewModels.eMotionVMType.Standard
                && motion.SourceMotion != null)
            {
                var pair = HorizontalMotionPair.GenerateMotionPairs(new List<IMotion> { motion, motion.SourceMotion }).FirstOrDefault();
                // No pair found means the motion falls through to the event-prefix rule or the
                // name rule below.
                if (pair != null)
                    return $"{_motionFolderPrefix}_{FileNameHelper.SanitizeFolderName(pair.id)}";
            }

            // Vertical motions in a three-motion analysis share a folder keyed by the event
            // prefix, for example a normalized name "1833_1_UP" becomes folder "Motion_1833_1".
            if (motionConfiguration == eInputMotionConfiguration.TriDirectional
                && motion.Type == DeepSoilProject.ViewModels.eMotionVMType.Standard)
            {
                var eventPrefix = GetMotionEventPrefix(motion);
                if (eventPrefix != null)
                    return $"{_motionFolderPrefix}_{FileNameHelper.SanitizeFolderName(eventPrefix)}";
            }

            // Default rule for every configuration and for any case not matched above, giving
            // Motion_<sanitized motion name>.
            return $"{_motionFolderPrefix}_{FileNameHelper.SanitizeFolderName(motion.Name)}";
        }

        /// <summary>
        /// Returns everything before the last underscore of the normalized file name, or null when
        /// the name has no underscore, which makes the caller use the plain motion name.
        /// </summary>
        private static string? GetMotionEventPrefix(IMotion motion)
        {
            var normalized = HorizontalMotionPair.GetNormalizedMotionFileName(motion);
            var separator = normalized.LastIndexOf('_');
            return separator == -1 ? null : normalized.Substring(0, separator);
        }

        /// <summary>
        /// Builds names such as "motion_layer_3" from prefix "motion" and layer 3. The caller then
        /// adds the .txt extension.
        /// </summary>
        private string GetLayerBasedFileName(string prefix, int layerIndex)
        {
            if (string.IsNullOrWhiteSpace(prefix))
                throw new ArgumentNullException("Prefix cannot be null or blank");

            // Layer indices are 1-based, so zero and negative values are rejected.
            if (layerIndex < 1)
                throw new ArgumentException("Layer index must be greater than zero", nameof(layerIndex));

            return $"{prefix}_{_layerPrefix}_{layerIndex}";
        }

        /// <summary>Per-analysis DeepSoil input text file written in the result directory.</summary>
        public static readonly string InputFileName = "deepsoilin.txt";

        /// <summary>Primary SQLite results database name.</summary>
        public static readonly string ResultDatabaseFileName = "deepsoilout.db3";

        /// <summary>DeepSoil elemental (per-element) results companion database file name.</summary>
        public static readonly string ComplementaryResultDatabaseFileName = "deepsoilout_el.db3";

        /// <summary>Convergence summary file name (<c>strain.txt</c>).</summary>
        public static readonly string StrainConvergenceFileName = "strain.txt";

        /// <summary>Non-convergence element-id list file name (<c>el_conv.txt</c>).</summary>
        public static readonly string StrainNonConvergenceIdFileName = "el_conv.txt";

        private static readonly string _motionFolderPrefix = "Motion";
        private static readonly string _motionFileNamePrefix = "motion";
        private static readonly string _fasTransferFunctionFileNamePrefix = "tf";
        private static readonly string _layerPrefix = "layer";
        private static readonly string _deconvolutionFileExt = ".txt";

        /// <summary>FEM input manifest file name.</summary>
        public static readonly string FEMInputFileName = "input.json";
        /// <summary>X-axial motion input text file name.</summary>
        public static readonly string InputMotionXFileName = "motion_x.txt";
        /// <summary>Y-axial motion input text file name.</summary>
        public static readonly string InputMotionYFileName = "motion_y.txt";
        /// <summary>Z-axial motion input text file name.</summary>
        public static readonly string InputMotionZFileName = "motion_z.txt";
        /// <summary>Output subfolder name inside the results directory.</summary>
        public static readonly string FEMOutputFolder = "output";
        /// <summary>FEM index database file name.</summary>
        public static readonly string FEMResultDatabaseFileName = "results_index.db3";
    }
}
