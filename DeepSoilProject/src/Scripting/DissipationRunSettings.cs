/*
 * Immutable value holding a run's dissipation options: whether dissipation is on, whether the top
 * and bottom boundaries are permeable, and an optional timestep that may be null.
 */
using DeepSoilFile;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

internal readonly record struct DissipationRunSettings(
	bool EnableDissipation,
	bool TopBoundaryPermeable,
	bool BottomBoundaryPermeable,
	double? Timestep)
{
	public bool EnableDissipation { get; init; } = EnableDissipation;

	public bool TopBoundaryPermeable { get; init; } = TopBoundaryPermeable;

	public bool BottomBoundaryPermeable { get; init; } = BottomBoundaryPermeable;

	public double? Timestep { get; init; } = Timestep;
}
