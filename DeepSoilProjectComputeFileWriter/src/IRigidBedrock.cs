namespace DeepSoilProject.ComputeFileWriter;

/// <summary>
/// Rigid base; writes only its type.
/// </summary>
public interface IRigidBedrock : IBedrock {
}
