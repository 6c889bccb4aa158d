/*
 * Turns dissipation on or off, sets permeability at the top and bottom boundaries, and gives its
 * time step.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IPorePressureSettings {
    bool isDissipationEnabled { get; }
    bool isTopBoundaryPermeable { get; }
    bool isBottomBoundaryPermeable { get; }
    double dissipationTimeStep { get; }
}
