namespace DeepSoilProject.ComputeFileWriter;

/// <summary>
/// Base of the half-space models; the writer picks the section from the concrete type.
/// </summary>
public interface IBedrock {
}
