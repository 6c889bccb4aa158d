/*
 * Extends IPWPModel with two F terms, S, P, a threshold strain and a degradation parameter.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface ISandVuceticDobryPWPModel : IPWPModel {
		public double F1 { get; }
		public double S { get; }
		public double P { get; }
		public double F2 { get; }
		public double ThresholdStrain { get; }
		public double DegradationParameter { get; }
	}
}
