/*
 * A step control variant bounded by a maximum strain increment rather than a count.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface IFlexibleStepControl : IStepControl {
		double maxStrainInc { get; }

	}
}
