/*
 * Two immutable result records: one holds a kappa fit over a frequency band, and one holds a
 * corrected motion with its reduction factor and offsets.
 */
using EngineeringUnits;

namespace DeepSoilProject.Scripting;

internal readonly record struct EstimateKappaComputation(
    double StartFrequency,
    double EndFrequency,
    double Kappa,
    double YIntercept,
    double StartAmplitude,
    double EndAmplitude);

internal readonly record struct MotionCorrectionComputation(
    DeepSoilProject.ViewModels.MotionVM CorrectedMotion,
    int ReduceFactor,
    double OffsetPoints,
    double OffsetSeconds);
