using System;

namespace SeldaDor
{
    /// <summary>
    /// Utility class for constructing file filters
    /// </summary>
    public class FileFilterUtil
    {
        /// <summary>
        /// Create a file filter consisting of a label (Portable Network Graphics) and extensions (png) - "Portable Network Graphics|*.png"
        /// </summary>
        /// <param name="lab"></param>
        /// <param name="exts"></param>
        /// <returns></returns>
        public static String GetFilter(String lab, params String[] exts)
        {
            // Builds a "label|*.a;*.b" filter entry. Returns an empty string when the label is
            // blank or no usable extension is given.
            if (String.IsNullOrWhiteSpace(lab) || (exts == null))
            {
                return "";
            }
            String extFilter = "";
            for (Int32 i = 0; i < exts.Length; i++)
            {
                String ext = exts[i];
                if (!String.IsNullOrEmpty(ext))
                {
                    // The separator depends on the index rather than on whether text has already
                    // been written. An empty first extension therefore leaves a leading ';', for
                    // example "" and "png" give ";*.png".
                    extFilter += (i > 0 ? ";" : "") + "*." + ext;
                }
            }
            if (String.IsNullOrWhiteSpace(extFilter))
            {
                return "";
            }
            return lab + "|" + extFilter;
        }


        /// <summary>
        /// Merge list of filter strings
        /// </summary>
        /// <param name="lab_ext"></param>
        /// <returns></returns>
        public static String Merge(params String[] lab_ext)
        {
            String x = "";
            if (lab_ext == null)
            {
                return x;
            }
            for (Int32 i = 0; i < lab_ext.Length; i++)
            {
                String e = lab_ext[i];
                if (!String.IsNullOrWhiteSpace(e))
                {
                    // Entries are joined with '|'. Blank entries are skipped and add no
                    // separator.
                    x += (x.Length > 0 ? "|" : "") + e;
                }
            }
            return x;
        }
    }
}
