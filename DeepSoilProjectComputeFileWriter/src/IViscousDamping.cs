namespace DeepSoilProject.ComputeFileWriter;

/// <summary>
/// Base of the viscous damping settings; the writer picks the section from the concrete type.
/// </summary>
public interface IViscousDamping {
}
