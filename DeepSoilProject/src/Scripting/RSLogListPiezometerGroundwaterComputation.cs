using System.Collections.Generic;
using RSLogServiceDefinition;

namespace DeepSoilProject.Scripting;

/// <summary>Internal helper result for listing piezometer groundwater measurements.</summary>
internal readonly record struct RSLogListPiezometerGroundwaterComputation(
    bool Success,
    string ErrorMessage,
    IReadOnlyList<GroundwaterMeasurementInfo> Measurements);
