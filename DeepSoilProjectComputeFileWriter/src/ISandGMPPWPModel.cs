/*
 * Extends IPWPModel with alpha, relative density, fines content and a degradation parameter.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface ISandGMPPWPModel : IPWPModel {
		public double Alpha { get; }

		public double RelativeDensity { get; }

		public double FinesContent { get; }

		public double DegradationParameter { get; }

	}
}
