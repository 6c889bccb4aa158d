/*
 * Extends IPWPModel with alpha, beta and a degradation parameter.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface IGeneralBerrillDavisPWPModel : IPWPModel {
		public double Alpha { get; }
		public double Beta { get; }
		public double DegradationParameter { get; }
	}
}
