/*
 * Lists mean profile layers in a table. It defines columns for name, thickness, unit weight,
 * velocity, strength and both variation options, with unit types where they apply, and it exposes
 * only the rows that are mean profile layers.
 */
using DeepSoilFile;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public class MeanProfileTableViewUCVM : SoilTableViewUCVM
    {
        public MeanProfileTableViewUCVM(ISoilLayersRetriever soilLayersRetriever, IProvideUnits units) : base(soilLayersRetriever, units)
        {
            RebuildSoilLayers(this);
        }

        protected override void InitColumns()
        {
            // Nothing is set up, not even the sample layer s, while Columns is null.
            if (Columns == null)
            {
                return;
            }
            s = new MeanProfileSoilLayerVM(new SoilLayer());

            AddColumn(Columns, "Name", FieldTypes.String, eUnitType.NONE);
            AddColumn(Columns, "Thickness", FieldTypes.Double, eUnitType.LENGTH, units);
            AddColumn(Columns, "UnitWeight", FieldTypes.Double, eUnitType.UNIT_WEIGHT, units);
            AddColumn(Columns, "ShearWaveVelocity", FieldTypes.Double, eUnitType.VELOCITY, units);
            AddColumn(Columns, "shearWaveVelocityVariation", FieldTypes.Enum, eUnitType.NONE, null, new List<System.Enum>());
            // Only the strength column gets the SoilLayerVM.IsGQHOrYee predicate.
            AddColumn(Columns, "ShearStrength", FieldTypes.Double, eUnitType.PRESSURE, units, null, SoilLayerVM.IsGQHOrYee);
            AddColumn(Columns, "shearStrengthVariation", FieldTypes.Enum, eUnitType.NONE, null, new List<System.Enum>());
        }
        /// <summary>
        /// OfType drops any row that is not a MeanProfileSoilLayerVM.
        /// </summary>
        public IEnumerable<MeanProfileSoilLayerVM> MeanProfileSoilLayers => SoilLayers.OfType<MeanProfileSoilLayerVM>();
    }
}
