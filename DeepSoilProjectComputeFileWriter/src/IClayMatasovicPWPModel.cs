/*
 * Extends IPWPModel with six single-letter coefficients and a threshold strain, all read-only
 * doubles.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface IClayMatasovicPWPModel : IPWPModel {
		public double A { get; }
		public double B { get; }
		public double C { get; }
		public double D { get; }
		public double S { get; }
		public double R { get; }
		public double ThresholdStrain { get; }
	}
}
