/*
 * Exposes one motion's seismic time-series records and a fixed set of column definitions to a data
 * grid. The constructor stores the unit provider, makes an empty column list, points the item
 * source at the motion's records through Refresh, and then builds the columns. Column headers take
 * their unit suffixes from the unit provider, so it has to be stored before CreateAllColumns runs.
 * Refresh can be called again later to swap in another motion's records and notify the view.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommonCode;
using DeepSoilProject.Calculators;
using EngineeringUnits;
using DeepSoilProject.Helpers;

namespace DeepSoilProject.ViewModels
{
    public class TimeHistoryDataVM : ObservableObject
    {
        /// <summary>
        /// The ItemsSource that gets passed to the data grid view
        /// </summary>
        public IList<ISeismicData> ItemsSource
        {
            get
            {
                return _ItemsSource;
            }
        }
        /// <summary>
        /// Refresh replaces this reference with the motion's own seismicData list. It does not copy
        /// the items.
        /// </summary>
        private IList<ISeismicData> _ItemsSource = new List<ISeismicData>();

        public TimeHistoryDataVM(MotionVM motion, IProvideUnits unitProvider)
        {
            this.unitProvider = unitProvider;
            Columns = new List<GridColumnVM>();
            Refresh(motion);
            CreateAllColumns();
        }

        /// <summary>
        /// Adds a new GridColumnVM to a specified list
        /// </summary>
        public static void AddColumn(IList<GridColumnVM> Columns, string fieldName, string header, string displayformat = "")
        {
            //if the list already contains the column we have tried to add, then we don't have to  do anything
            if (Columns.Any(x => x.FieldName == fieldName))
                return;
            // This point is reached only when no column has this field name. A repeat call with a
            // different header or format keeps the earlier column unchanged.
            var gridColumn = new GridColumnVM(fieldName, header);
            gridColumn.DisplayFormat = displayformat;
            Columns.Add(gridColumn);
        }


        public void CreateAllColumns()
        {
            // "{0:0.##}" shows at most two decimals, so 2 appears as "2" and 0.5 as "0.5". The
            // Arias and Housner headers below reuse the velocity unit string.
            AddColumn(Columns, "Time", unitProvider.addUnitString("Time", unitProvider.TimeString, false), "{0:0.##}");
            AddColumn(Columns, "Acceleration", unitProvider.addUnitString("Acceleration", unitProvider.acceleration, false));
            AddColumn(Columns, "Velocity", unitProvider.addUnitString("Velocity", unitProvider.VelocityString, false));
            AddColumn(Columns, "Displacement", unitProvider.addUnitString("Displacement", unitProvider.length, false));
            AddColumn(Columns, "AriasIntensity", unitProvider.addUnitString("Arias Intensity", unitProvider.VelocityString, false));
            AddColumn(Columns, "HousnerIntensity", unitProvider.addUnitString("Housner Intensity", unitProvider.VelocityString, false));

        }

        public void Refresh(MotionVM motion)
        {
            // The grid and the motion then share one list, so later changes to that list show
            // through ItemsSource.
            _ItemsSource = motion.seismicData;
            OnPropertyChanged(nameof(ItemsSource));
        }

        public IList<GridColumnVM> Columns { get; set; }

        /// <summary>
        /// This is assigned only in the constructor and is read by CreateAllColumns for header
        /// units.
        /// </summary>
        IProvideUnits unitProvider { get; }

    }
}
