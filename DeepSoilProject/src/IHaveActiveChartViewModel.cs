/*
 * Adds the currently active chart view model to a chart collection.
 */
namespace DeepSoilProject
{
    public interface IHaveActiveChartViewModel : IHaveChartViewModels
    {
        DeepSoilChartViewModel activeChartViewModel { get; }
    }
}
