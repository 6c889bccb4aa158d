/*
 * Produces placeholder depth profiles: a point every 0.1 depth units starting at 0, each with a
 * random value in [0, maxValue); totalDepth 1 gives 11 points.
 */
namespace DeepSoilProject.ViewModels;
public static class ChartDataGenerator
{
    public static List<ChartDoubleData> GenerateRandomChartData(double maxValue, double totalDepth)
    {
        List<ChartDoubleData> list = new();
        Random rnd = new();
        double gap = .1;
        int points = (int)(totalDepth / gap) + 1;
        for (int i = 0; i < points; i++)
        {
            var arg = Math.Round(i * gap, 6);

            double val = rnd.NextDouble() * maxValue;
            list.Add(new(arg, val));
        }
        return list;
    }
}
