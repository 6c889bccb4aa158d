/*
 * Defines the chart series types as shared named instances and groups them into four ordered lists
 * for XY, radar, polar and simple diagrams. List chains those four groups into one sequence. Names
 * are display strings with spaces and hyphens rather than identifiers, so anything matching by
 * Name must use the exact text, such as "Side-by-Side Bar".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA.Charting
{
  /// <summary>
  /// Callers use the static instances below; the public constructor allows further types, but none
  /// of the four lists will contain them.
  /// </summary>
  public class SeriesType : ISeriesType
  {
    /// <summary>
    /// Name has a public setter, so renaming a shared instance such as Line changes its text
    /// everywhere that instance is used.
    /// </summary>
    public SeriesType(string name) { Name = name; }
    public string Name { get; set; }

    /// <summary>
    /// Yields 29 types in declaration order; each call builds a new lazy iterator over the same
    /// shared instances.
    /// </summary>
    public static IEnumerable<SeriesType> GetXYDiagram2DList()
    {
      yield return Area;
      yield return StackedArea;
      yield return FullStackedArea;
      yield return FullStackedSplineArea;
      yield return SplineArea;
      yield return StackedSplineArea;
      yield return StepArea;
      yield return RangeArea;
      yield return SideBySideBar;
      yield return SideBySideStackedBar;
      yield return SideBySideFullStackedBar;
      yield return StackedBar;
      yield return FullStackedBar;
      yield return SideBySideRangeBar;
      yield return OverlappedRangeBar;
      yield return Bubble;
      yield return Line;
      yield return Spline;
      yield return StackedLine;
      yield return FullStackedLine;
      yield return StepLine;
      yield return ScatterLine;
      yield return Point;
      yield return Stock;
      yield return CandleStick;
      yield return StackedStepArea;
      yield return FullStackedStepArea;
      yield return BoxPlot;
      yield return Waterfall;
    }

    /// <summary>
    /// Five radar types, including the range and scatter variants.
    /// </summary>
    public static IEnumerable<SeriesType> GetRadarDiagram2DList()
    {
      yield return RadarArea;
      yield return RadarLine;
      yield return ScatterRadarLine;
      yield return RadarPoint;
      yield return RangeRadarArea;
    }

    /// <summary>
    /// Five polar types, matching the radar group one for one.
    /// </summary>
    public static IEnumerable<SeriesType> GetPolarDiagram2DList()
    {
      yield return PolarArea;
      yield return PolarLine;
      yield return ScatterPolarLine;
      yield return PolarPoint;
      yield return RangePolarArea;
    }

    /// <summary>
    /// Three types, which always come last in List.
    /// </summary>
    public static IEnumerable<SeriesType> GetSimpleDiagram2DList()
    {
      yield return Pie;
      yield return NestedDonut;
      yield return Funnel;
    }

    /// <summary>
    /// Concat is deferred, so nothing runs until the result is enumerated. The full sequence has 29
    /// + 5 + 5 + 3 = 42 entries, XY first and simple last, with no type appearing in two groups.
    /// </summary>
    public static IEnumerable<SeriesType> List()
    {
      return GetXYDiagram2DList().Concat(GetRadarDiagram2DList()).Concat(GetPolarDiagram2DList()).Concat(GetSimpleDiagram2DList());
    }

    /// <summary>
    /// These fields are public and not readonly, so reassigning one changes what the lists yield.
    /// The list methods read the fields during enumeration, so a reassignment also reaches
    /// iterators created earlier but not yet run. Equality is by reference, so new
    /// SeriesType("Line") does not equal Line.
    /// </summary>
    public static SeriesType Area = new SeriesType("Area");
    public static SeriesType StackedArea = new SeriesType("Stacked Area");
    public static SeriesType FullStackedArea = new SeriesType("Full-Stacked Area");
    public static SeriesType FullStackedSplineArea = new SeriesType("Full-Stacked Spline Area");
    public static SeriesType SplineArea = new SeriesType("Spline Area");
    public static SeriesType StackedSplineArea = new SeriesType("Stacked Spline Area");
    public static SeriesType StepArea = new SeriesType("Step Area");
    public static SeriesType RangeArea = new SeriesType("Range Area");
    public static SeriesType SideBySideBar = new SeriesType("Side-by-Side Bar");
    public static SeriesType SideBySideStackedBar = new SeriesType("Side-by-Side Stacked Bar");
    public static SeriesType SideBySideFullStackedBar = new SeriesType("Side-by-Side Full-Stacked Bar");
    public static SeriesType StackedBar = new SeriesType("Stacked Bar");
    public static SeriesType FullStackedBar = new SeriesType("Full-Stacked Bar");
    public static SeriesType SideBySideRangeBar = new SeriesType("Side-by-Side Range Bar");
    public static SeriesType OverlappedRangeBar = new SeriesType("Overlapped Range Bar");
    public static SeriesType Bubble = new SeriesType("Bubble");
    public static SeriesType Line = new SeriesType("Line");
    public static SeriesType Spline = new SeriesType("Spline");
    public static SeriesType StackedLine = new SeriesType("Stacked Line");
    public static SeriesType FullStackedLine = new SeriesType("Full-Stacked Line");
    public static SeriesType StepLine = new SeriesType("Step Line");
    public static SeriesType ScatterLine = new SeriesType("Scatter Line");
    public static SeriesType Point = new SeriesType("Point");
    public static SeriesType Stock = new SeriesType("Stock");
    public static SeriesType CandleStick = new SeriesType("Candle Stick");
    public static SeriesType StackedStepArea = new SeriesType("Stacked Step Area");
    public static SeriesType FullStackedStepArea = new SeriesType("Full-Stacked Step Area");
    public static SeriesType BoxPlot = new SeriesType("Box Plot");
    public static SeriesType Waterfall = new SeriesType("Waterfall");
    public static SeriesType RadarArea = new SeriesType("Radar Area");
    public static SeriesType RadarLine = new SeriesType("Radar Line");
    public static SeriesType ScatterRadarLine = new SeriesType("Scatter Radar Line");
    public static SeriesType RadarPoint = new SeriesType("Radar Point");
    public static SeriesType RangeRadarArea = new SeriesType("Range Radar Area");
    public static SeriesType PolarArea = new SeriesType("Polar Area");
    public static SeriesType PolarLine = new SeriesType("Polar Line");
    public static SeriesType ScatterPolarLine = new SeriesType("Scatter Polar Line");
    public static SeriesType PolarPoint = new SeriesType("Polar Point");
    public static SeriesType RangePolarArea = new SeriesType("Range Polar Area");
    public static SeriesType Pie = new SeriesType("Pie");
    public static SeriesType NestedDonut = new SeriesType("Nested Donut");
    public static SeriesType Funnel = new SeriesType("Funnel");
  }
}
