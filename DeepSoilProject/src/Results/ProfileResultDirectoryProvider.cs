/*
 * Creates and resolves result folders for each profile and motion under one working directory.
 * InitializeForCompute can empty that directory, then records it and the motion configuration and
 * creates a folder per profile and motion. After that, GetDirectory and the path getters build a
 * fresh MotionResultDirectory from the stored state on each call. Those getters throw until
 * InitializeForCompute has run. The configuration passed to the constructor is replaced by the one
 * given to InitializeForCompute.
 */
using DeepSoilFile;
using System;
using System.Collections.Generic;
using System.IO;

namespace DeepSoilProject.Results
{
    /// <inheritdoc cref="IProfileResultDirectoryProvider"/>
    public class ProfileResultDirectoryProvider : IProfileResultDirectoryProvider
    {
        /// <summary>
        /// This is overwritten on every InitializeForCompute call, including with that method's
        /// UniDirectional default when no configuration argument is passed.
        /// </summary>
        private eInputMotionConfiguration _motionConfiguration { get; set; }
        /// <summary>
        /// Empty until InitializeForCompute stores a directory, and GetDirectory treats emptiness
        /// as not yet initialized.
        /// </summary>
        private string _workingDirectory { get; set; } = string.Empty;

        public ProfileResultDirectoryProvider(eInputMotionConfiguration inputMotionConfiguration = eInputMotionConfiguration.UniDirectional)
        {
            _motionConfiguration = inputMotionConfiguration;
        }

        public void InitializeForCompute(string workingDirectory, IEnumerable<IProfile> profiles, IEnumerable<IMotion> motions, eInputMotionConfiguration motionConfiguration = eInputMotionConfiguration.UniDirectional, bool clearWorkingDirectory = true)
        {
            // A blank path is rejected before any deletion, so ClearWorkingDirectory never runs on
            // it from here.
            if (string.IsNullOrWhiteSpace(workingDirectory))
                throw new ArgumentException("Working directory cannot be null.", nameof(workingDirectory));

            // Clearing keeps the root folder itself, because deleteRootIfEmpty is left false, and
            // the next line recreates the root if it was missing.
            if (clearWorkingDirectory)
                ClearWorkingDirectory(workingDirectory);

            Directory.CreateDirectory(workingDirectory);
            // State is stored only after CreateDirectory returns, so if that call throws, the
            // previous working directory and configuration stay in place.
            _workingDirectory = workingDirectory;
            _motionConfiguration = motionConfiguration;

            foreach (var profile in profiles)
            {
                foreach (var motion in motions)
                {
                    // Complementary equivalent-linear motions get no folder here, although
                    // GetDirectory still returns a path for them.
                    if (motion == null || motion.Type == DeepSoilProject.ViewModels.eMotionVMType.Complementary_Equivalent_Linear)
                        continue;

                    var directory = new MotionResultDirectory(_workingDirectory, profile, motion, _motionConfiguration);
                    // Motions that resolve to the same folder name in the bi- or tri-directional
                    // configurations cause no error, since CreateDirectory does nothing for an
                    // existing folder.
                    Directory.CreateDirectory(directory.ResultsFolderPath);
                }
            }
        }

        /// <summary>
        /// Nothing is cached: every call, including each path getter below, builds a new
        /// MotionResultDirectory from the current fields.
        /// </summary>
        public IMotionResultDirectory GetDirectory(IProfile profile, IMotion motion)
        {
            if (string.IsNullOrWhiteSpace(_workingDirectory))
                throw new InvalidOperationException("Working directory has not been set. Call InitializeForCompute");

            // This check runs after the initialization check, so an uninitialized provider reports
            // InvalidOperationException even when given null arguments.
            if (profile == null || motion == null)
                throw new ArgumentNullException("Profile or motion is null.");

            return new MotionResultDirectory(_workingDirectory, profile, motion, _motionConfiguration);
        }

        public string GetResultsFolderPath(IProfile profile, IMotion motion) => GetDirectory(profile, motion).ResultsFolderPath;

        public string GetInputFilePath(IProfile profile, IMotion motion) => GetDirectory(profile, motion).InputFilePath;

        public string GetResultDatabaseFilePath(IProfile profile, IMotion motion) => GetDirectory(profile, motion).ResultDatabaseFilePath;

        public string GetFEMResultDatabaseFilePath(IProfile profile, IMotion motion) => GetDirectory(profile, motion).FEMResultDatabaseFilePath;

        public string GetFEMOutputDirectoryPath(IProfile profile, IMotion motion) => GetDirectory(profile, motion).FEMOutputDirectoryPath;

        public string GetComplementaryResultDatabasePath(IProfile profile, IMotion motion) => GetDirectory(profile, motion).ComplementaryResultDatabaseFilePath;

        public string GetStrainConvergenceFilePath(IProfile profile, IMotion motion) => GetDirectory(profile, motion).StrainConvergenceFilePath;

        public string GetStrainNonConvergenceIdFilePath(IProfile profile, IMotion motion) => GetDirectory(profile, motion).StrainNonConvergenceIdFilePath;

        public string GetDeconvolutionBedrockMotionFilePath(IProfile profile, IMotion motion) => GetDirectory(profile, motion).DeconvolutionBedrockMotionFilePath;

        public string GetDeconvolutionBedrockFASTransferFunctionFilePath(IProfile profile, IMotion motion) => GetDirectory(profile, motion).DeconvolutionBedrockFASTransferFunctionFilePath;

        /// <summary>
        /// layerIndex is 1-based, and a value below 1 makes MotionResultDirectory throw
        /// ArgumentException.
        /// </summary>
        public string GetDeconvolutionLayerMotionFilePath(IProfile profile, IMotion motion, int layerIndex) => GetDirectory(profile, motion).DeconvolutionLayerMotionFilePath(layerIndex);

        public string GetDeconvolutionLayerFASTransferFunctionFilePath(IProfile profile, IMotion motion, int layerIndex) => GetDirectory(profile, motion).DeconvolutionLayerFASTransferFunctionFilePath(layerIndex);

        /// <summary>
        /// Clearing is best effort: a blank or missing directory returns silently, and individual
        /// delete failures are skipped.
        /// </summary>
        public void ClearWorkingDirectory(string directory, bool deleteRootIfEmpty = false)
        {
            if (string.IsNullOrWhiteSpace(directory) || !Directory.Exists(directory))
                return;

            var rootInfo = new DirectoryInfo(directory);

            // Remove files at the root first.
            foreach (var file in rootInfo.GetFiles())
            {
                // IO and access errors are swallowed per file, so a locked file stays behind
                // without stopping deletion of the rest.
                try { file.Delete(); } catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) { }
            }

            // Remove subdirectories. Compute always rebuilds them via the provider.
            foreach (var subDir in rootInfo.GetDirectories())
            {
                // Each subdirectory is deleted recursively, and a failure leaves that subtree,
                // possibly partly deleted, while the loop continues.
                try { subDir.Delete(true); } catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) { }
            }

            if (deleteRootIfEmpty)
            {
                // Delete without recursion throws IOException on a non-empty folder; that is
                // caught, so the root stays if anything was left behind.
                try { rootInfo.Delete(); } catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) { }
            }
        }
    }
}
