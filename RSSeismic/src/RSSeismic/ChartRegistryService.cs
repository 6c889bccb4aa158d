/*
 * Keeps chart view models in an in-memory map keyed by string, so code can look a chart up by key.
 * Registering an existing key replaces its chart, looking up an unknown key returns null, and
 * removing an unknown key does nothing.
 */
using DeepSoilProject;
using System.Collections.Generic;

namespace RSSeismic
{
    public class ChartRegistryService : IChartRegistryService
    {
        private readonly Dictionary<string, DeepSoilChartViewModel> _charts =
            new Dictionary<string, DeepSoilChartViewModel>();

        public void RegisterChart(string key, DeepSoilChartViewModel chart)
        {
            _charts[key] = chart;
        }

        public DeepSoilChartViewModel GetChart(string key)
        {
            return _charts.TryGetValue(key, out var chart) ? chart : null;
        }

        public void UnregisterChart(string key)
        {
            _charts.Remove(key);
        }

        public static int DEFAULT_CHART_WIDTH = 1920;

        public static int DEFAULT_CHART_HEIGHT = 1080;
    }
}
