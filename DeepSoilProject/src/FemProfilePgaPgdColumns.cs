/*
 * Holds the three PROFILES column names that ResolveProfilePgaPgdColumns picks for a component.
 */
namespace DeepSoilProject
{
    internal readonly record struct FemProfilePgaPgdColumns(
        string PgaTotal,
        string MinDispRelative,
        string MaxDispRelative);
}
