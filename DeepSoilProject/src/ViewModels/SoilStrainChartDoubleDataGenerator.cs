/*
 * Turns strain records into chart points by reading two ISoilStrain properties chosen by name
 * through reflection. This happens once, in the constructor.
 */
using System.Reflection;
using LORRAVIA.Charting;

namespace DeepSoilProject.ViewModels
{
    public class SoilStrainChartDoubleDataGenerator : IRetrieveChartData
    {
        private IList<ChartDoubleData> data;

        public SoilStrainChartDoubleDataGenerator(IList<ISoilStrain> strainData, string argumentName, string valueName)
        {
            PropertyInfo argPropertyInfo = typeof(ISoilStrain).GetProperty(argumentName);
            PropertyInfo valPropertyInfo = typeof(ISoilStrain).GetProperty(valueName);
            data = new List<ChartDoubleData>();

            // An unknown name leaves the list empty. Found properties must hold doubles because
            // the cast unboxes, and null values become 0.
            if (argPropertyInfo != null && valPropertyInfo != null)
            {
                data = strainData.Select(x => new ChartDoubleData((double)(argPropertyInfo.GetValue(x) ?? 0), (double)(valPropertyInfo.GetValue(x) ?? 0))).ToList();
            }
        }

        public IList<ChartDoubleData> GetData()
        {
            return data;
        }
    }
}
