/*
 * Extends IPWPModel with alpha, beta, a maximum damage, a CSR threshold and a degradation
 * parameter.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface ISandParkAhnPWPModel : IPWPModel {
		public double Alpha { get; }
		public double Beta { get; }
		public double DamageMax { get; }
		public double CSRThreshold { get; }
		public double DegradationParameter { get; }
	}
}
