namespace DeepSoilProject.ComputeFileWriter;

/// <summary>
/// Base of the input motion histories; the writer picks the section from the concrete type.
/// </summary>
public interface IDataHistory {
}
