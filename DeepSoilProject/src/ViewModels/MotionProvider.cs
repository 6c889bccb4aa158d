/*
 * Builds the list of input motions by reading every .txt file in each configured motion directory
 * into a MotionVM and giving each one a colour. Validate checks that something is selected,
 * choosing the rule from the solver type and input configuration: horizontal pairs, triplets, or
 * single motions. Pairs and triplets are regenerated from motionList on each update, and each
 * group's selection is derived from its members' selection. Reloading clears motionList first, so
 * a reload replaces the list rather than adding to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using DeepSoilFile;
using DeepSoilProject.Scripting;
using Grpc.Core;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Groups motions under a folder name.
    /// </summary>
    public class MotionGroup
    {
        public string Folder { get; set; }
        public ObservableCollection<MotionVM> Motions { get; set; }
    }

    public class MotionProvider : ObservableObject, IMotionProvider
    {
        // PRIVATE FIELDS
        const string errorTitle = "Failed to read file";

        /// <summary>
        /// Rebuilt by UpdateMotionPairs, so it only reflects motionList as of that call.
        /// </summary>
        public IList<HorizontalMotionPairVM> MotionPairs { get; set; } = new List<HorizontalMotionPairVM>();

        public IList<MotionTripletVM> MotionTriplets { get; set; } = new List<MotionTripletVM>();

        public MotionProvider(IProvideUnits units, IOptionDirectoryProvider optionDirectory)
        {
            motionList = new List<IMotion>();

            optionDirectoryProvider = optionDirectory;
            // Motions are loaded at construction, so missing directories are reported immediately.
            LoadMotionsFromDirectories(units);
        }

        /// <summary>
        /// Fourteen colours, assigned in file order and wrapping with modulo; the fifteenth file in
        /// a directory gets Blue again.
        /// </summary>
        private static readonly List<System.Drawing.Color> predefinedColors = new List<System.Drawing.Color>()
        {
            System.Drawing.Color.Blue, System.Drawing.Color.DarkRed,
            System.Drawing.Color.Orange, System.Drawing.Color.Purple,
            System.Drawing.Color.Turquoise, System.Drawing.Color.HotPink,
            System.Drawing.Color.SaddleBrown, System.Drawing.Color.DeepSkyBlue,
            System.Drawing.Color.YellowGreen, System.Drawing.Color.DeepPink,
            System.Drawing.Color.DarkGreen, System.Drawing.Color.SteelBlue,
            System.Drawing.Color.Gold, System.Drawing.Color.Crimson
        };

        public void updateMotionProvider(IOptionDirectoryProvider optionDirectoryProvider, IProvideUnits units)
        {
            // Only the directory list is copied into the current provider before the reload.
            this.optionDirectoryProvider.motionDirectoryList = optionDirectoryProvider.motionDirectoryList;
            LoadMotionsFromDirectories(units);
        }

        public void LoadMotionsFromDirectories(IProvideUnits units)
        {
            this.motionList.Clear();

            foreach (var directory in optionDirectoryProvider.motionDirectoryList)
            {
                if (Directory.Exists(directory))
                {
                    // Reset for each directory, so the first file of every directory is Blue.
                    int colorIndex = 0;
                    foreach (var file in Directory.GetFiles(directory, "*.txt"))
                    {
                        try
                        {
                            string fileName = Path.GetFileNameWithoutExtension(file);
                            System.Drawing.Color color = predefinedColors[colorIndex % predefinedColors.Count];
                            var viewModel = new MotionVM(new Motion(), units, file)
                            {
                                Name = fileName,
                                Color = color,
                                FileName = file,
                            };
                            motionList.Add(viewModel);
                            // Incremented only on success, so a file that fails does not use up a
                            // colour.
                            colorIndex++;
                        }
                        catch (Exception ex)
                        {
                            // A failure is reported and the loop continues with the next file.
                            ScriptingNotifierHelper.RaiseError(errorTitle, "Error loading motion from file '" + Path.Combine(directory, file) + "': " + ex.Message, StatusCode.Unknown);
                        }
                    }
                }
                else
                {
                    ScriptingNotifierHelper.RaiseError(errorTitle, "Motion directory does not exist: " + directory, StatusCode.Unknown);
                }
            }
        }

        public IList<IMotion> motionList { get; }

        public IOptionDirectoryProvider optionDirectoryProvider { get; set; }

        #region validation

        public bool Validate(IProjectSettings settings, out string error)
        {
            error = string.Empty;

            if (settings.solverType == SolverType.FiniteElementMethod && settings.inputMotionConfiguration == InputMotionConfiguration.BiDirectional)
            {
                // Pairs are regenerated first, so any pair with at least one selected motion
                // counts as selected.
                UpdateMotionPairs();

                if (!MotionPairs.Any(p => p.IsSelected))
                {
                    error = "At least one motion pair must be selected";
                    return false;
                }

                return true;
            }
            
            // Reached only when the bi-directional branch did not return; any configuration other
            // than these two finite element cases falls through to the single-motion rule.
            if (settings.solverType == SolverType.FiniteElementMethod && settings.inputMotionConfiguration == InputMotionConfiguration.Triirectional)
            {
                UpdateMotionTriplets();

                if (!MotionTriplets.Any(t => t.IsSelected))
                {
                    error = "At least one motion triplet must be selected";
                    return false;
                }
                return true;
            }
            else
            {
                if (!motionList.Any(x => x.isSelected))
                {
                    error = "At least one motion must be selected";
                    return false;
                }

                return true;
            }
        }


        #endregion

        #region horizontal motion pairs

        /// <summary>
        /// A pair is marked selected when either of its horizontal components is selected.
        /// </summary>
        public void UpdateMotionPairs()
        {
            var pairs = HorizontalMotionPair.GenerateMotionPairs(motionList);
            MotionPairs = pairs.Select(pair => new HorizontalMotionPairVM(pair)
            {
                IsSelected = pair.h1.isSelected || pair.h2.isSelected
            }).ToList();
            OnPropertyChanged(nameof(MotionPairs));
        }

        /// <summary>
        /// Clears the selection of motions that belong to no generated pair, so selection stays
        /// consistent with the pair view.
        /// </summary>
        public void DeselectMotionsNotInAnyPair()
        {
            var pairs = HorizontalMotionPair.GenerateMotionPairs(motionList);
            var motionsInPairs = pairs.SelectMany(pair => new[] { pair.h1, pair.h2 }).ToHashSet();
            foreach (var motion in motionList)
            {
                if (motion.isSelected && !motionsInPairs.Contains(motion))
                {
                    motion.isSelected = false;
                }
            }
        }

        public HorizontalMotionPairVM GetMotionPair(IMotion motion)
        {
            // Matches by FileName among selected pairs only; returns null when none contains the
            // motion.
            return MotionPairs.Where(x => x.IsSelected).FirstOrDefault(x => motion.FileName == x.pair.h1.FileName || motion.FileName == x.pair.h2.FileName);
        }

        #endregion

        #region motion triplets

        public void UpdateMotionTriplets()
        {
            var triplets = MotionTriplet.GenerateMotionTriplets(motionList);            

            // A triplet is marked selected when any of its three components is selected.
            MotionTriplets = triplets.Select(triplet => new MotionTripletVM(triplet)
            {
                IsSelected = triplet.h1.isSelected || triplet.h2.isSelected || triplet.v.isSelected
            }).ToList();
            OnPropertyChanged(nameof(MotionTriplets));
        }

        public void DeselectMotionsNotInAnyTriplet()
        {
            var triplets = MotionTriplet.GenerateMotionTriplets(motionList);
            var motionsInTriplets = triplets.SelectMany(triplet => new[] { triplet.h1, triplet.h2, triplet.v }).ToHashSet();
            foreach (var motion in motionList)
            {
                if (motion.isSelected && !motionsInTriplets.Contains(motion))
                {
                    motion.isSelected = false;
                }
            }
        }

        public MotionTripletVM GetMotionTriplet(IMotion motion)
        {
            // As with pairs, only selected triplets are searched, and the match is by FileName.
            return MotionTriplets.Where(x => x.IsSelected).FirstOrDefault(x => motion.FileName == x.triplet.h1.FileName || motion.FileName == x.triplet.h2.FileName || motion.FileName == x.triplet.v.FileName);
        }

        #endregion
    }
}
