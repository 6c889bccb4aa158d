namespace DeepSoilProject.ComputeFileWriter;

/// <summary>
/// Frequency-independent viscous damping; writes only its type.
/// </summary>
public interface IFrequencyIndependentDamping : IViscousDamping {
}
