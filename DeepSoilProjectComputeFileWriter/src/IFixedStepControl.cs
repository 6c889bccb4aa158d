/*
 * A step control variant that fixes the number of increments as an integer.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface IFixedStepControl : IStepControl {
		int numIncrements { get; }
	}
}
