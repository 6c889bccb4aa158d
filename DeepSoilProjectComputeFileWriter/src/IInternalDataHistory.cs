/*
 * A data history that carries its samples as a list of doubles.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface IInternalDataHistory : IDataHistory {
		public IList<double> values { get; }
	}
}
