/*
 * Gives an iteration cap and error tolerance; ConvergenceSettingDefaults holds constants of both
 * kinds.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IConvergenceSettings {
    int maxIterations { get; }
    double errorTol { get; }
}
