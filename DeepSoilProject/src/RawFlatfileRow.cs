/*
 * Stores one flatfile row as key-to-text fields. Get returns a field's text, or an empty string
 * when the key is missing, and three static names supply commonly used keys.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public sealed class RawFlatfileRow
    {
        public static string DampingStr => "damping";
        public static string TimeSeriesMetadataIdStr => "time_series_metadata_id";
        public static string MotionIdStr => "motion_id";

        public string Get(string key)
        {
            if (!Fields.TryGetValue(key, out var value))
            {
                return "";
            }

            return value;
        }

        public Dictionary<string, string> Fields { get; set; } = new Dictionary<string, string>();
    }
}
