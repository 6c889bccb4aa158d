/*
 * Declares a series type identified only by a read-only name.
 */
namespace LORRAVIA.Charting
{
  public interface ISeriesType
  {
    string Name { get; }
  }
}
