/*
 * Builds a linear soil model as two discrete points at strains 0 and 1, each with modulus 1 and
 * the small-strain damping ratio, so both values stay flat across strain.
 */
using System.Collections.Generic;

namespace DeepSoilProject.ComputeFileWriter.SoilModels {
	internal class LinearDiscretePointsModel : BaseSoilModel, IDiscretePointsModel {
		public LinearDiscretePointsModel(double _unitWeight, double _shearWaveVelocity, double _smallStrainDampingRatio, double _effectiveVerticalStress) : base(
			_unitWeight, _shearWaveVelocity, _smallStrainDampingRatio, _effectiveVerticalStress) {
			
			// For example, a damping ratio of 0.02 gives the points (0, 1, 0.02) and (1, 1, 0.02).
			points = new List<IDiscretePointData>() {
				new DiscretePointData(0, 1f, _smallStrainDampingRatio),
				new DiscretePointData(1, 1f, _smallStrainDampingRatio)
			};
		}

		public IList<IDiscretePointData> points { get; set; }
	}

	internal class DiscretePointData : IDiscretePointData {

		public DiscretePointData(double _strain, double _modulus, double _damping) {
			strain = _strain;
			modulus = _modulus;
			damping = _damping;
		}

		/// <summary>
		/// Leaves strain, modulus and damping at zero until they are set.
		/// </summary>
		public DiscretePointData() { }
		
		public double strain { get; set; }
		public double modulus { get; set; }
		public double damping { get; set; }
	}
}
