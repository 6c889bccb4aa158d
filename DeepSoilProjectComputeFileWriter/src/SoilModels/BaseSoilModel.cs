/*
 * Stores the four ISoilModel properties for concrete soil model classes, which pass them in
 * through this constructor.
 */
namespace DeepSoilProject.ComputeFileWriter.SoilModels {
	internal abstract class BaseSoilModel : ISoilModel {
		
		public double unitWeight { get; set; }
		public double shearWaveVelocity { get; set; }
		public double smallStrainDampingRatio { get; set; }
		public double effectiveVerticalStress { get; set; }

		/// <summary>
		/// Copies each argument unchanged into its matching property, which callers may later
		/// reassign.
		/// </summary>
		public BaseSoilModel(double _unitWeight, double _shearWaveVelocity, double _smallStrainDampingRatio, double _effectiveVerticalStress) {
			unitWeight = _unitWeight;
			shearWaveVelocity = _shearWaveVelocity;
			smallStrainDampingRatio = _smallStrainDampingRatio;
			effectiveVerticalStress = _effectiveVerticalStress;
		}
	}
}
