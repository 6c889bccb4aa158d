using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DeepSoilProject
{
    /// <summary>
    /// Builds the pseudo-spectral acceleration queries of the GMDB psaH1 and psaH2 tables, whose
    /// columns are named by catalog period, e.g. "T0pt200" for 0.2 s.
    /// </summary>
    public static class GMDBHelpers
    {
        public static readonly double[] CatalogPeriods = { 0.01, 0.02, 0.03, 0.05, 0.075, 0.1, 0.15, 0.2, 0.25, 0.3, 0.4, 0.5, 0.75, 1, 1.5, 2, 3, 4, 5, 7.5, 10 };

        /// <summary>
        /// Each target period is served by the catalog period nearest to it on a log scale.
        /// </summary>
        public static CatalogMapping BuildCatalogMapping(List<double> targetPeriods)
        {
            var mapping = new CatalogMapping();
            foreach (double period in targetPeriods)
            {
                double catalogT = CatalogPeriods.OrderBy(t => Math.Abs(Math.Log(t / period))).First();
                string column = "T" + catalogT.ToString("0.000", CultureInfo.InvariantCulture).Replace(".", "pt");
                mapping.ColH1.Add(column);
                mapping.ColH2.Add(column);
                mapping.CatalogTForTargetPeriod.Add(catalogT);
            }
            return mapping;
        }

        public static string GenerateTsmIdsAndDampingQuery(List<string> tsmetaIds, double damping)
        {
            return $"{RawFlatfileRow.TimeSeriesMetadataIdStr} IN ({string.Join(",", tsmetaIds)}) AND {RawFlatfileRow.DampingStr}={damping.ToString(CultureInfo.InvariantCulture)}";
        }

        public static string GetPsaH1Headers(CatalogMapping mapping) => GetPsaHeaders(mapping.ColH1);

        public static string GetPsaH2Headers(CatalogMapping mapping) => GetPsaHeaders(mapping.ColH2);

        private static string GetPsaHeaders(IEnumerable<string> columns)
        {
            return string.Join(",", new[] { RawFlatfileRow.TimeSeriesMetadataIdStr, RawFlatfileRow.DampingStr }.Concat(columns.Distinct()));
        }

        /// <summary>
        /// The first row of each time series metadata id is kept.
        /// </summary>
        public static Dictionary<string, RawFlatfileRow> GetRowsTsmIdMap(List<RawFlatfileRow> rows)
        {
            var map = new Dictionary<string, RawFlatfileRow>();
            foreach (var row in rows)
                map.TryAdd(row.Get(RawFlatfileRow.TimeSeriesMetadataIdStr), row);
            return map;
        }
    }
}
