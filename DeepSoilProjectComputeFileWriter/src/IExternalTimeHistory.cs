namespace DeepSoilProject.ComputeFileWriter;

/// <summary>
/// Input motion read by the engine from an external file.
/// </summary>
public interface IExternalTimeHistory : IDataHistory {
}
