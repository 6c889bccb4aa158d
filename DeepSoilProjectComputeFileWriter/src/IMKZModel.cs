/*
 * Adds reference strain, reference stress and four further parameters to the base soil properties.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IMKZModel : ISoilModel {
    double referenceStrain { get; }
    double referenceStress { get; }
    double beta { get; }
    double s { get; }
    double b { get; }
    double d { get; }
}
