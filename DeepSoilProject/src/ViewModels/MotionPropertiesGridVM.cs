using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilFile;
using EngineeringUnits;
using MathNet.Numerics.Providers.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace DeepSoilProject.ViewModels
{
    // Viewmodel for the grid in the motion manager dialog.
    public class MotionPropertiesGridVM
    {
        public ObservableCollection<MotionPropertiesRow> Rows { get; }
        public ObservableCollection<GridColumnVM> Columns { get; }

        /// <summary>
        /// Only selected motions become rows. Column unit labels come from the first motion in the
        /// list, selected or not; with an empty list the labels carry no unit.
        /// </summary>
        public MotionPropertiesGridVM(IList<IMotion> motions)
        {
            Rows = new ObservableCollection<MotionPropertiesRow>(
                motions.Where(x => x.isSelected).Select(m => new MotionPropertiesRow(m))
            );

            var units = motions.FirstOrDefault()?.unitProvider;

            Columns = new ObservableCollection<GridColumnVM>()
            {
                new GridColumnVM("Name", "Motion Name"),
                new GridColumnVM("NumberOfPoints","Number of Points"),
                new GridColumnVM("Timestep","Timestep" + FormatUnit(units?.TimeString)),
                new GridColumnVM("NyquistFrequency","Nyquist Freq." + FormatUnit(units?.frequency?.Unit.ToString())),
                new GridColumnVM("PGA", "PGA" + FormatUnit(units?.acceleration?.Unit.ToString())),
                new GridColumnVM("PGV", "PGV" + FormatUnit(units?.velocity?.Unit.ToString())),
                new GridColumnVM("PGD", "PGD" + FormatUnit(units?.length?.Unit.ToString())),
                new GridColumnVM("SpectralOptions", "Spectral Options")
            };
        }

        /// <summary>
        /// Rows are matched by motion name, so duplicate names among existing rows make
        /// ToDictionary throw.
        /// </summary>
        public void UpdateMotions(IList<IMotion> motions)
        {
            // Dictionary of existing rows keyed by Name
            var rowDict = Rows.ToDictionary(r => r.Name, r => r);
            var newNames = new HashSet<string>();

            foreach (var motion in motions)
            {
                if (motion.isSelected)
                {
                    var name = motion.Name;
                    newNames.Add(name);

                    // An existing row is rebuilt from the motion's current values but keeps the
                    // user's spectral option selections.
                    if (rowDict.TryGetValue(name, out var existingRow))
                    {
                        // Create updated row
                        var updatedRow = new MotionPropertiesRow(motion);

                        // Copy SpectralOptions from old row
                        updatedRow.UpdateSpectralOptions(existingRow.SpectralOptions);

                        // Find index of existing row
                        var index = Rows.IndexOf(existingRow);
                        // The row is replaced in place so its grid position is kept.
                        if (index != -1)
                        {
                            existingRow.Unsubscribe();
                            Rows[index] = updatedRow;
                            //we can replace it here because their index isn't changed
                        }
                    }
                    else
                    {
                        // Only have to add them here because the user can add one at a time
                        Rows.Add(new MotionPropertiesRow(motion));
                    }
                }
            }

            // Remove rows that are no longer present
            for (int i = Rows.Count - 1; i >= 0; i--)
            {
                if (!newNames.Contains(Rows[i].Name))
                {
                    // Detached before removal so the row stops receiving spectral option
                    // broadcasts.
                    Rows[i].Unsubscribe();
                    Rows.RemoveAt(i);
                }
            }
        }
        // Helper function to format unit for columns
        private static string FormatUnit(string unit)
        {
            // Example: "s" becomes " (s)"; null or blank gives no suffix, so the header shows just
            // the name.
            return string.IsNullOrWhiteSpace(unit) ? string.Empty : $" ({unit})";
        }
    }
}
