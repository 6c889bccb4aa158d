// Stands in for SciChart.Data.Model (IRange, DoubleRange): a numeric range with value equality.
namespace SciChart.Data.Model;

public interface IRange
{
    IComparable Min { get; }
    IComparable Max { get; }
}

public class DoubleRange : IRange
{
    public DoubleRange(double min, double max)
    {
        Min = min;
        Max = max;
    }

    /// <summary>
    /// These are read-only here, whereas SciChart's ranges let Min and Max be set.
    /// </summary>
    public double Min { get; }
    public double Max { get; }

    IComparable IRange.Min => Min;
    IComparable IRange.Max => Max;

    public override bool Equals(object obj) => obj is DoubleRange other && other.Min.Equals(Min) && other.Max.Equals(Max);

    public override int GetHashCode() => HashCode.Combine(Min, Max);
}
