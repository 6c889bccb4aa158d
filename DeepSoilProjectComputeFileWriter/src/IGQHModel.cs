/*
 * Adds a shear strength, five theta parameters and a coefficient A to the base soil properties.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IGQHModel : ISoilModel {
    double shearStrength { get; }
    double theta1 { get; }
    double theta2 { get; }
    double theta3 { get; }
    double theta4 { get; }
    double theta5 { get; }
    double A { get; }
}
