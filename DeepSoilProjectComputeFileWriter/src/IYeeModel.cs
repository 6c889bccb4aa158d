/*
 * Adds reference strain, alpha, gamma1 and shear strength to the base soil properties.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IYeeModel : ISoilModel {
    double referenceStrain { get; }
    double alpha { get; }
    double gamma1 { get; }
    double shearStrength { get; }
}
