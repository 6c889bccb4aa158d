/*
 * Contract for storing, looking up and removing DeepSoil chart view models by string key.
 */
using DeepSoilProject;

namespace RSSeismic
{
    public interface IChartRegistryService
    {
        void RegisterChart(string key, DeepSoilChartViewModel vm);
        DeepSoilChartViewModel GetChart(string key);
        void UnregisterChart(string key);
    }
}
