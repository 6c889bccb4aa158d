/*
 * Turns a list of stress-strain results into a grid source. The rows go into an
 * ObservableCollection, and a fixed set of five column descriptions carries headers with units
 * from the unit provider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using QuasaLia;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels
{
    public class ElementTestResultDataVM
    {
        IProvideUnits unitProvider;
        const string DISPLAY_FORMAT = "{0:0.#####}";

        public ObservableCollection<ISoilStrain> DataSource { get; set; }
        public IList<GridColumnVM> DataColumns { get; set; }

        public ElementTestResultDataVM(IList<ISoilStrain> data, IProvideUnits unitProvider)
        {
            this.unitProvider = unitProvider;
            // A null list yields an empty grid rather than an exception.
            var lstData = data?.ToList() ?? new List<ISoilStrain>();
            DataSource = new ObservableCollection<ISoilStrain>(lstData);

            DataColumns = new List<GridColumnVM>();
            CreateAllColumns();
        }
        /// <summary>
        /// Adds a column only if no column with the same FieldName exists, so the first definition
        /// wins and calling CreateAllColumns again adds nothing.
        /// </summary>
        public static void AddColumn(IList<GridColumnVM> Columns, string fieldName, string header, FieldTypes type, string displayformat = "")
        {
            if (!Columns.Any(x => x.FieldName == fieldName))
            {
                var newcolumn = new GridColumnVM(fieldName, header);
                newcolumn.FieldType = type;
                newcolumn.DisplayFormat = displayformat;
                Columns.Add(newcolumn);
            }
        }

        public void CreateAllColumns()
        {
            // Strain gets at most three decimals; the other columns use DISPLAY_FORMAT, so
            // 0.1234567 shows as 0.12346 and 2.5 as 2.5.
            AddColumn(DataColumns, "Strain", "Shear Strain (%)", FieldTypes.Double, "{0:0.###}");
            AddColumn(DataColumns, "Stress", unitProvider.addUnitString("Shear Stress", unitProvider.pressure, false), FieldTypes.Double, DISPLAY_FORMAT);
            AddColumn(DataColumns, "Ratio", "Shear Stress Ratio (Shear/Eff. Vert.)", FieldTypes.Double, DISPLAY_FORMAT);
            AddColumn(DataColumns, "PWP", unitProvider.addUnitString("Excess PWP", unitProvider.pressure, false), FieldTypes.Double, DISPLAY_FORMAT);
            AddColumn(DataColumns, "PWP_Ratio", "Excess PWP Ratio, Ru", FieldTypes.Double, DISPLAY_FORMAT);
        }
    }
}
