namespace DeepSoilProject
{
    /// <summary>
    /// Source of the processed data a DeepSoilChartViewModel is updated from.
    /// </summary>
    public interface IProvideDeepSoilData
    {
    }
}
