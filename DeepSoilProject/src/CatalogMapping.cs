/*
 * Holds three parallel lists, two of strings and one of doubles; each starts empty and nothing
 * here keeps their lengths equal.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public class CatalogMapping
    {
        public List<string> ColH1 { get; set; } = new List<string>();
        public List<string> ColH2 { get; set; } = new List<string>();
        public List<double> CatalogTForTargetPeriod { get; set; } = new List<double>();
    }
}
