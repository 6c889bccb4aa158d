/*
 * Chooses whether the bulk modulus definition uses the modulus itself or Poisson's ratio.
 */
using System.ComponentModel;

namespace DeepSoilProject
{
    public enum eBulkModulusDefinition
    {
        [Description("Bulk Modulus")]
        BulkModulus = 0,

        [Description("Poisson's Ratio")]
        Poisson = 1,
    }
}
