namespace DeepSoilProject.ComputeFileWriter;

/// <summary>
/// Base of the step control settings; the writer picks the section from the concrete type.
/// </summary>
public interface IStepControl {
}
