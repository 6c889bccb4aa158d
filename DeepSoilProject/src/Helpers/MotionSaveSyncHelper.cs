using DeepSoilFile;
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommunityToolkit.Mvvm.Messaging;
using System.Drawing;

namespace DeepSoilProject.Helpers
{
    /// <summary>
    /// Static helper class providing methods for synchronizing motion data after save operations or new motion file creation.
    /// Handles updating MotionProvider, MotionFolderList, and MotionViewVM.SelectedMotionList to ensure UI consistency.
    /// </summary>
    public static class MotionSaveSyncHelper
    {
        /// <summary>
        /// Resolves the motion provider via WeakReferenceMessenger (e.g. ContextualMotionDataContext for contextual results).
        /// </summary>
        public static IMotionProvider ResolveMotionProviderForSync()
        {
            // The response comes from whichever recipient is registered for
            // MotionProviderRequestMessage. Reading Response when no handler has replied throws.
            return WeakReferenceMessenger.Default.Send<MotionProviderRequestMessage>().Response;
        }

        /// <summary>
        /// Normalizes a file path for case-insensitive comparison.
        /// </summary>
        public static string NormalizePath(string path)
        {
            // Trailing separators are trimmed first so that "C:\Motions\" and "C:\Motions"
            // normalize to the same full path. A relative path is resolved against the current
            // working directory.
            return Path.GetFullPath(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
        }

        /// <summary>
        /// Checks whether the given file path is under any of the specified motion directories.
        /// Prevents incorrect motion list synchronization from non-motion directory saves.
        /// </summary>
        public static bool IsUnderMotionDirectory(string filePath, IList<string> motionDirectories)
        {
            var fileDirectory = Path.GetDirectoryName(filePath);
            if (string.IsNullOrEmpty(fileDirectory))
            {
                return false;
            }

            // The directory match checks the file's parent directory, not the file path, so a file
            // directly inside a motion directory counts as equal.
            var normalizedFileDir = NormalizePath(fileDirectory);
            foreach (var motionDir in motionDirectories)
            {
                if (string.IsNullOrWhiteSpace(motionDir))
                {
                    continue;
                }
                var normalizedMotionDir = NormalizePath(motionDir);
                // The separator is appended before the prefix test so that "C:\Motions2" is not
                // treated as being under "C:\Motions". The comparison ignores case on every
                // platform.
                if (normalizedFileDir.Equals(normalizedMotionDir, StringComparison.OrdinalIgnoreCase) ||
                    normalizedFileDir.StartsWith(normalizedMotionDir + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds an existing motion in the list by file name (path comparison, case-insensitive).
        /// </summary>
        public static IMotion? FindMotionByFileName(IEnumerable<IMotion> motions, string filePath)
        {
            var normalizedPath = NormalizePath(filePath);
            // Entries with an empty FileName are skipped so that NormalizePath is never called on
            // them. The first match wins if duplicates exist.
            return motions.FirstOrDefault(m =>
                !string.IsNullOrEmpty(m.FileName) &&
                string.Equals(NormalizePath(m.FileName), normalizedPath, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines whether the file already exists in the motion list (overwrite scenario).
        /// </summary>
        public static bool IsOverwriteInList(IMotionProvider motionProvider, string filePath)
        {
            return FindMotionByFileName(motionProvider.motionList, filePath) != null;
        }

        /// <summary>
        /// Syncs after SaveMotionCmd (Save As / Overwrite) file save.
        /// Creates a new MotionVM from the saved file and updates MotionProvider, MotionFolderList, and SelectedMotionList.
        /// </summary>
        public static void NotifyFromSavedFile(
            string filePath,
            string motionName,
            IMotionProvider motionProvider,
            IProvideUnits unitProvider,
            IList<string> motionDirectoryList,
            bool isOverwrite = false)
        {
            // Saves outside every motion directory leave the provider untouched and send no
            // message.
            if (!IsUnderMotionDirectory(filePath, motionDirectoryList))
            {
                return;
            }

            // Treated as an overwrite when the file is already in the list
            isOverwrite = isOverwrite || IsOverwriteInList(motionProvider, filePath);

            // Colors are collected before the new motion is added, so the new color only has to
            // differ from the current list.
            var usedColors = motionProvider.motionList.Select(m => m.Color).ToList();
            Color color;
            if (isOverwrite)
            {
                var existingMotion = FindMotionByFileName(motionProvider.motionList, filePath) as MotionVM;
                // On overwrite the existing entry keeps its color. A fresh unique color is used
                // only when no matching MotionVM is found, for example when the match is an
                // IMotion of another type.
                color = existingMotion?.Color ?? usedColors.GenerateUniqueRandomColor();
            }
            else
            {
                color = usedColors.GenerateUniqueRandomColor();
            }

            var newMotion = new MotionVM(new Motion
            {
                Name = motionName,
                Color = color,
                FileName = filePath,
                Folder = Path.GetDirectoryName(filePath) ?? string.Empty
            }, unitProvider, filePath);

            // The provider is updated before the message is sent, so that receivers see the final
            // list when they handle it.
            SyncMotionOnProvider(motionProvider, newMotion, isOverwrite);
            SendMotionListMessage(newMotion, isOverwrite);
        }

        /// <summary>
        /// Syncs after SaveMotionDataCmd (new motion file created from the current tab's motion data).
        /// Clones the source viewmodel, sets the new file path, and updates MotionProvider, MotionFolderList, and SelectedMotionList.
        /// Uses a random color for new motions, and the matching color for overwrite (SaveAs).
        /// </summary>
        public static void NotifyFromSavedMotionData(
            MotionVM source,
            string filePath,
            IMotionProvider motionProvider,
            IProvideUnits unitProvider,
            IList<string> motionDirectoryList,
            Color? colorOverride = null)
        {
            if (!IsUnderMotionDirectory(filePath, motionDirectoryList))
            {
                return;
            }

            // Here overwrite is decided only by the list contents, because this path has no caller
            // flag.
            var isOverwrite = IsOverwriteInList(motionProvider, filePath);

            var newMotion = (MotionVM)source.Clone();
            newMotion.FileName = filePath;
            newMotion.Folder = Path.GetDirectoryName(filePath) ?? string.Empty;
            // The name is always taken from the file name, not from the cloned source, so
            // "quake.txt" becomes "quake".
            newMotion.Name = Path.GetFileNameWithoutExtension(filePath);

            // An explicit color takes priority over both the new-motion and overwrite rules.
            // Without an override and without a matching MotionVM, the clone keeps the source's
            // color.
            if (colorOverride.HasValue)
            {
                newMotion.Color = colorOverride.Value;
            }
            else if (!isOverwrite)
            {
                var usedColors = motionProvider.motionList.Select(m => m.Color).ToList();
                newMotion.Color = usedColors.GenerateUniqueRandomColor();
            }
            else
            {
                // Overwrite (SaveAs): use the matching color from the motion list.
                var existingMotion = FindMotionByFileName(motionProvider.motionList, filePath) as MotionVM;
                if (existingMotion != null)
                {
                    newMotion.Color = existingMotion.Color;
                }
            }

            // Derived data is cleared on the clone, so the new entry does not carry results
            // computed for the source.
            SingleMotionViewUCVM.ClearDerivedMotionData(newMotion);
            SyncMotionOnProvider(motionProvider, newMotion, isOverwrite);
            SendMotionListMessage(newMotion, isOverwrite);
        }

        private static void SyncMotionOnProvider(IMotionProvider motionProvider, MotionVM motion, bool isOverwrite)
        {
            // Remove-then-add means an overwritten motion moves to the end of the list instead of
            // keeping its position.
            if (isOverwrite)
            {
                // Remove existing motion matching by file name, then add new one
                var existingMotion = FindMotionByFileName(motionProvider.motionList, motion.FileName) as MotionVM;
                if (existingMotion != null)
                {
                    motionProvider.motionList.Remove(existingMotion);
                }
            }

            // When not overwriting, a duplicate path is still appended without any check.
            motionProvider.motionList.Add(motion);
        }

        private static void SendMotionListMessage(MotionVM motion, bool isOverwrite)
        {
            if (isOverwrite)
            {
                WeakReferenceMessenger.Default.Send(new MotionOverWriteMessage(motion));
            }
            else
            {
                WeakReferenceMessenger.Default.Send(new MotionAddedMessage(motion));
            }
        }
    }
}
