/*
 * Supplies an IProvideDeepSoilData implementation that declares no members of its own.
 */
namespace DeepSoilProject
{
    public class ProvideDeepSoilData : IProvideDeepSoilData { }

}
