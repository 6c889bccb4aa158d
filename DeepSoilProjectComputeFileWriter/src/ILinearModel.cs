namespace DeepSoilProject.ComputeFileWriter;

/// <summary>
/// Linear soil model; writes only its type beyond the common soil properties.
/// </summary>
public interface ILinearModel : ISoilModel {
}
