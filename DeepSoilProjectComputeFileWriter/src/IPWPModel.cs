/*
 * Shared by each PWP model interface here: MaxRu, Cv and CvExponent.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface IPWPModel {

		public double MaxRu { get; }

		public double Cv { get; }

		public double CvExponent { get; }
	}
}
