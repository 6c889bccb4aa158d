/*
 * Describes a scaling model with text and references. References is a list of pairs, not a
 * dictionary, so order is kept and keys may repeat.
 */
using DeepSoilProject.ViewModels;
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IScalingApproach
    {
        eScalingModel ScalingModel { get; }

        string Description { get; }

        /// <summary>
        /// key: reference, value: link
        /// </summary>
        List<KeyValuePair<string, string>> References { get; }
    }
}
