// Stands in for SciChart.Charting.Model.DataSeries: data series that hold their X/Y values and per-point metadata.
using System.ComponentModel;

namespace SciChart.Charting.Model.DataSeries;

public interface IPointMetadata : INotifyPropertyChanged
{
    bool IsSelected { get; set; }
}

public interface IDataSeries
{
    string SeriesName { get; set; }
    IList<IPointMetadata> Metadata { get; }
}

public class XyDataSeries<TX, TY> : IDataSeries
{
    private readonly List<TX> _xValues = new();
    private readonly List<TY> _yValues = new();
    private readonly List<IPointMetadata> _metadata = new();

    public string SeriesName { get; set; }
    /// <summary>
    /// This value is only stored: Append here never checks X order, whereas SciChart rejects
    /// unsorted X appends unless it is true.
    /// </summary>
    public bool AcceptsUnsortedData { get; set; }
    public int Count => _xValues.Count;
    public IList<TX> XValues => _xValues;
    public IList<TY> YValues => _yValues;
    public IList<IPointMetadata> Metadata => _metadata;

    public void Append(TX x, TY y) => Append(x, y, null);

    public void Append(TX x, TY y, IPointMetadata metadata)
    {
        _xValues.Add(x);
        _yValues.Add(y);
        _metadata.Add(metadata);
    }

    public void Append(IEnumerable<TX> x, IEnumerable<TY> y)
    {
        foreach (var (xv, yv) in x.Zip(y))
        {
            Append(xv, yv);
        }
    }
}
