/*
 * Adds a time step to the list of values held by an internal history.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface IInternalTimeHistory : IInternalDataHistory {
		public double timeStep { get; }
	}
}
