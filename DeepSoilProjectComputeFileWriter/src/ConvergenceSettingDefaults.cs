/*
 * Constant defaults for iteration limits and error tolerance in convergence settings.
 */
namespace DeepSoilProject.ComputeFileWriter;

public static class ConvergenceSettingDefaults {
    public const int MaxIterations_FrequencyLinear = 1;
    public const int MaxIterations_Time = 5;
    public const double ErrorTol_Frequency = 0.00001;
}
