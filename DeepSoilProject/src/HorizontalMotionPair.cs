using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject
{
    public class HorizontalMotionPair
    {
        //Unique identifier fo the pair
        public string id;

        public IMotion h1;
        public IMotion h2;

        public HorizontalMotionPair(string id, IMotion h1, IMotion h2)
        {
            this.id = id.ToString();
            this.h1 = h1;
            this.h2 = h2;
        }

        /// <summary>
        /// File-naming suffixes (surrounded by '_' in the file name) that indicate the vertical component is present
        /// </summary>
        private static readonly HashSet<string> _VERTICAL = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "v", "vert", "ver", "vertical", "up", "dn", "dwn", "ud", "z",
            "hnz", "hhz", "bhz", "hlz", "enz", "ehz", "bnz", "blz"
        };

        /// <summary>
        /// Drops everything from "_SF=" to the end of the name, ignoring case. For example,
        /// "EQ1_090_SF=1.5" becomes "EQ1_090".
        /// </summary>
        private static readonly Regex _sfRegex = new Regex("_SF=.*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Groups standard motions by folder and by the name part before the last '_'. For example,
        /// "EQ1_000" and "EQ1_090" in the same folder form pair "EQ1". A group is paired only if it
        /// has exactly two horizontals.
        /// </summary>
        public static IList<HorizontalMotionPair> GenerateMotionPairs(IList<IMotion> motions)
        {
            IList<HorizontalMotionPair> pairs = new List<HorizontalMotionPair>();

            // Key = (file path/folder name, motion prefix), e.g. Desktop/Folder_0, Desktop/Folder_90
            var groups = new Dictionary<(string directory, string motionId), IList<IMotion>>();

            // Names with no '_', and names that are empty after normalising, cannot be grouped and
            // are skipped.
            foreach (var m in motions.Where(x => x.Type == eMotionVMType.Standard))
            {
                string baseName = GetNormalizedMotionFileName(m);
                if (string.IsNullOrEmpty(baseName))
                    continue;

                int us = baseName.LastIndexOf('_');
                if (us == -1)
                    continue;

                string prefix = baseName.Substring(0, us);
                string suffix = baseName.Substring(us + 1);

                // A vertical component is never a horizontal pair element; exclude it.
                if (IsVerticalSuffix(suffix))
                    continue;

                var key = (directory: GetMotionDirectory(m), motionId: prefix);

                if (!groups.TryGetValue(key, out var list))
                {
                    list = new List<IMotion>();
                    groups[key] = list;
                }

                list.Add(m);
            }

            foreach (var (key, list) in groups)
            {
                if (list.Count == 2)
                {
                    // sort so h1 is alphabetically first
                    var ordered = list.ToList();
                    // Ordinal comparison so that h1 and h2 do not depend on the current culture.
                    ordered.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));

                    pairs.Add(new HorizontalMotionPair(key.motionId, ordered[0], ordered[1]));
                    continue;
                }
                if (list.Count > 2)
                {
                    // Groups with more than two entries are skipped and not partly paired. The
                    // only signal is debug output.
                    System.Diagnostics.Debug.WriteLine($"Warning! File {list[0].FileName} in {list[0].Folder} has more than 2 entries each. Bulk import recommended by adding filters for sampling rates and/or motion numbers.");
                    continue;
                }
                else
                {
                    // < 2 motions in file grouping
                    continue;
                }
            }

            return pairs;
        }

        /// <summary>Returns true if <paramref name="suffix"/> identifies a vertical (U-D) motion component.</summary>
        public static bool IsVerticalSuffix(string suffix)
        {
            if (string.IsNullOrWhiteSpace(suffix))
                return false;

            // Exact match against the known set
            if (_VERTICAL.Contains(suffix))
                return true;

            // Fallback heuristic: 2 or 3 character strings that contain only letters
            // with a trailing capital/lowercase Z component not matched above.  Also
            // catch 3-channel codes like HNZ, HHZ, BHZ, EHZ, and their category variants.
            int len = suffix.Length;
            // The fallback accepts 2-3 letter codes ending in Z, ignoring case. For example, "HGZ"
            // counts, but "Z1" and "HNZ2" do not.
            return len >= 2 && len <= 3 &&
                   suffix.All(char.IsLetter) &&
                   suffix.EndsWith("Z", StringComparison.OrdinalIgnoreCase);
        }

        // Normalize a motion's filename (without extension) by removing trailing "_SF=..."
        // so motions with differing scale factors match the same base name.
        public static string GetNormalizedMotionFileName(IMotion motion)
        {
            // Falls back to Name when FileName is blank, so the same rule is used for grouping
            // both kinds of motion.
            string fileNameNoExt = Path.GetFileNameWithoutExtension(!string.IsNullOrWhiteSpace(motion.FileName) ? motion.FileName : motion.Name);
            if (string.IsNullOrWhiteSpace(fileNameNoExt))
                return string.Empty;

            return _sfRegex.Replace(fileNameNoExt, string.Empty);
        }

        /// <summary>
        /// Returns the folder key for a motion. Prefers motion.Folder, falls back to the directory from motion.FileName, or motion.Name when there is no file name.
        /// </summary>
        public static string GetMotionDirectory(IMotion motion)
        {
            string? folder = motion.Folder;
            if (string.IsNullOrWhiteSpace(folder))
                folder = Path.GetDirectoryName(!string.IsNullOrWhiteSpace(motion.FileName) ? motion.FileName : motion.Name);

            if (string.IsNullOrWhiteSpace(folder))
                return string.Empty;
            // Paths are normalised so that equivalent spellings of the same folder give the same
            // grouping key.
            return DeepSoilProject.Helpers.MotionSaveSyncHelper.NormalizePath(folder);
        }

        /// <summary>
        /// Finds vertical component motions in the same file/folder grouping as the given H1 motion.
        /// </summary>
        internal static IList<IMotion> GetVerticalComponentsForPrefix(IEnumerable<IMotion> motions, string prefix, string folder)
        {
            var verticals = new List<IMotion>();

            foreach (var m in motions.Where(x => x.Type == eMotionVMType.Standard))
            {
                string baseName = GetNormalizedMotionFileName(m);
                if (string.IsNullOrEmpty(baseName))
                    continue;

                int us = baseName.LastIndexOf('_');
                if (us == -1)
                    continue;

                string pfx = baseName.Substring(0, us);
                string suffix = baseName.Substring(us + 1);

                // Prefix matching is case-sensitive and ordinal, while folder matching ignores
                // case.
                if (pfx == prefix && IsVerticalSuffix(suffix) && string.Equals(GetMotionDirectory(m), folder, StringComparison.OrdinalIgnoreCase))
                    verticals.Add(m);
            }

            return verticals;
        }
    }

    public class MotionTriplet : HorizontalMotionPair
    {
        public IMotion v;
        public double SamplingRateHz;

        public MotionTriplet(string id, IMotion h1, IMotion h2, IMotion v) : base(id, h1, h2)
        {
            this.v = v;
        }
        public static IList<MotionTriplet> GenerateMotionTriplets(System.Collections.Generic.IList<IMotion> motions)
        {
            IList<MotionTriplet> triplets = new List<MotionTriplet>();

            foreach (var pair in HorizontalMotionPair.GenerateMotionPairs(motions))
            {
                // The folder of h1 is used, which is the same as h2's because both came from one
                // group key.
                string pairDir = HorizontalMotionPair.GetMotionDirectory(pair.h1);   // folder name (e.g., "Desktop/Folder_0" )
                IList<IMotion> verticals = HorizontalMotionPair.GetVerticalComponentsForPrefix(motions, pair.id, pairDir);

                // A triplet is formed only when exactly one vertical is found. Pairs with no
                // vertical, or with several, are left out.
                if (verticals.Count == 1)
                {
                    triplets.Add(new MotionTriplet(pair.id, pair.h1, pair.h2, verticals[0]));
                }
                else
                {
                    if (verticals.Count > 1)
                    {
                        System.Diagnostics.Debug.WriteLine($"Warning! File {pair.h1.FileName} in {pair.h1.Folder} has more than 1 Vertical, skipping.");
                        continue;
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            return triplets;
        }
    }
}
