/*
 * Builds and edits the grid of shear strain, G/Gmax and damping rows for a soil layer. At
 * construction SoilDynamicsDataVM takes its rows from one of three sources: the reference curve's
 * own points (when checking is on and the curve is user defined), the layer's stored fitted rows,
 * or rows computed by SoilDynamicsCalculator from the layer's effective vertical stress and shear
 * modulus. It then sets up the grid columns and lets rows be added or trimmed. It returns copies
 * wrapped in SoilLayerDynamicsVM, whose setters write through to a SoilLayerDynamics model and
 * raise change notifications. SoilDynamicsRecord is the plain zero-valued row used for blank and
 * copied entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels
{
    public class SoilDynamicsDataVM : ObservableObject
    {
        private readonly IReferenceCurve referenceCurve;
        private readonly ISoilLayer soilLayer;
        /// <summary>
        /// When true, row adding and deleting are allowed only for user-defined curves, and the
        /// constructor reads the curve's points for such curves.
        /// </summary>
        private readonly bool checkUserDefined;
        /// <summary>
        /// G4 shows at most four significant digits, so 0.0123456 displays as 0.01235.
        /// </summary>
        private const string DISPLAY_FORMAT = "{0:G4}";

        public IList<GridColumnVM> DynamicsColumns { get; set; }
        public ObservableCollection<ISoilDynamics> DynamicsSource { get; set; }

        public SoilDynamicsDataVM(IReferenceCurve referenceCurve, ISoilLayer soilLayer, IProvideUnits units,
            bool checkUserDefined = false, bool fittedData =false)
        {
            this.referenceCurve = referenceCurve;
            this.soilLayer = soilLayer;
            this.checkUserDefined = checkUserDefined;

            // This branch is checked first, so a user-defined curve with checking on wins even
            // when fittedData is also true.
            if (checkUserDefined
                && referenceCurve.SoilType == eSoilType.UserDefined)
            {
                // The collection must exist before ReadCurveDynamicsData runs, because that method
                // adds to it.
                DynamicsSource = new ObservableCollection<ISoilDynamics>();
                ReadCurveDynamicsData();
            }
            else if (fittedData)
            {
                DynamicsSource = new ObservableCollection<ISoilDynamics>(soilLayer.soilLayerDynamics);
            }
            else
            {
                DynamicsSource = new ObservableCollection<ISoilDynamics>(
                    SoilDynamicsCalculator.CreateDynamics(referenceCurve, soilLayer.EffectiveVerticalStress,
                        soilLayer.ShearModulus, units)
                );
            }
            DynamicsColumns = new List<GridColumnVM>();
            CreateAllColumns();
        }

        /// <summary>
        /// A column whose field name is already present is skipped, so calling CreateAllColumns
        /// again adds no duplicates.
        /// </summary>
        public static void AddColumn(IList<GridColumnVM> Columns, string fieldName, string header, FieldTypes type,
            string displayformat = "")
        {
            if (!Columns.Any(x => x.FieldName == fieldName))
            {
                GridColumnVM newColumn = new GridColumnVM(fieldName, header);
                newColumn.FieldType = type;
                newColumn.DisplayFormat = displayformat;
                Columns.Add(newColumn);
            }
        }

        public void CreateAllColumns()
        {
            AddColumn(DynamicsColumns, "Strain", "Shear Strain (%)", FieldTypes.Double, DISPLAY_FORMAT);
            AddColumn(DynamicsColumns, "Ggmax", "G/Gmax (-)", FieldTypes.Double, DISPLAY_FORMAT);
            AddColumn(DynamicsColumns, "Damping", "Damping Ratio (%)", FieldTypes.Double, DISPLAY_FORMAT);
        }

        public void ReadCurveDynamicsData()
        {
            var curveDynamics = referenceCurve.curveDynamics;

            // A missing or empty curve still yields one blank row, so the grid always has a row to
            // edit.
            if (curveDynamics == null || !curveDynamics.Any())
            {
                DynamicsSource.Add(new SoilDynamicsRecord());
                return;
            }
            foreach (var d in curveDynamics)
            {
                // Values are copied into new records, so grid edits change these copies and not
                // the curve's items.
                DynamicsSource.Add(new SoilDynamicsRecord()
                {
                    Strain = d.Strain,
                    Ggmax = d.Ggmax,
                    Damping = d.Damping,
                    Strength = d.Strength
                });
            }
        }

        public bool DynamicsGridEditable
        {
            get { return referenceCurve.SoilType == eSoilType.UserDefined; }
        }

        public void AddRow(int rowNumbers)
        {
            // With checking off, rows can be added whatever the soil type.
            if (checkUserDefined && referenceCurve.SoilType != eSoilType.UserDefined)
                return;
            for (int i = 0; i < rowNumbers; ++i)
            {
                DynamicsSource.Add(new SoilDynamicsRecord());
            }
        }

        public void DeleteRow(int rowNumbers)
        {
            if (checkUserDefined && referenceCurve.SoilType != eSoilType.UserDefined)
                return;
            for (int i = 0; i < rowNumbers; ++i)
            {
                // Deleting stops at one row: with 3 rows, DeleteRow(5) removes two and leaves one.
                // A zero or negative count removes nothing.
                if (DynamicsSource.Count == 1)
                    return;
                DynamicsSource.RemoveAt(DynamicsSource.Count - 1);
            }
        }
        
        public IList<ISoilDynamics> GetDynamicsData()
        {
            // Each row is copied into a new SoilLayerDynamicsVM over a fresh model, so the
            // returned list shares no row objects with the grid.
            return DynamicsSource.Select(x => new SoilLayerDynamicsVM(x)).ToList<ISoilDynamics>();
        }

        /// <summary>
        /// Rows are compared by their strain, G/Gmax and damping values, not by reference
        /// identity.
        /// </summary>
        public bool Validate()
        {
            // Strength is not part of the key, so rows that differ only in strength count as
            // duplicates. Three rows with one repeat give 2 distinct against a count of 3, which
            // returns false.
            return DynamicsSource.Count == DynamicsSource.Select(x => (x.Strain, x.Ggmax, x.Damping)).Distinct().Count();
        }
    }

    public class SoilLayerDynamicsVM : ObservableObject, ISoilDynamics
    {
        private SoilLayerDynamics model;
        
        /// <summary>
        /// Wraps the given model directly, so setters change that same object.
        /// </summary>
        public SoilLayerDynamicsVM(SoilLayerDynamics model)
        {
            this.model = model;
            
        }

        /// <summary>
        /// Copies the values into a new model and leaves the source row unchanged.
        /// </summary>
        public SoilLayerDynamicsVM(ISoilDynamics model)
        {
            this.model = new SoilLayerDynamics()
            {
                Strain = model.Strain,
                Ggmax = model.Ggmax,
                Damping = model.Damping,
                Strength = model.Strength
            };
        }

        public double Strain
        {
            get => model.Strain;
            // SetProperty compares the old and new values. Only when they differ does it run the
            // lambda on the model and raise PropertyChanged.
            set => SetProperty(model.Strain, value, model,
                (m, v) => m.Strain = v, nameof(Strain));
        }
        public double Ggmax 
        { 
            get => model.Ggmax;
            set => SetProperty(model.Ggmax, value, model,
                (m, v) => m.Ggmax = v, nameof(Ggmax));
        }
        public double Damping 
        { 
            get => model.Damping;
            set => SetProperty(model.Damping, value, model,
                (m, v) => m.Damping = v, nameof(Damping));
        }
        public double Strength
        {
            get => model.Strength;
            set => SetProperty(model.Strength, value, model,
                (m, v) => m.Strength = v, nameof(Strength));
        }
    }

    /// <summary>
    /// A plain row with no change notification. All four values start at zero.
    /// </summary>
    public class SoilDynamicsRecord :ISoilDynamics
    {
        public SoilDynamicsRecord()
        {
            Strain = 0.0;
            Ggmax = 0.0;
            Damping = 0.0;
            Strength = 0.0;
        }

        public double Strain { get; set; }
        public double Ggmax { get; set; }
        public double Damping { get; set; }
        public double Strength { get; set; }
    }
}
