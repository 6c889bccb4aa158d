/*
 * A single strain path segment; Validate accepts it only when Increments is positive and does not
 * check the strain values.
 */
namespace DeepSoilProject.ViewModels
{
    public class StrainPathRecord : IStrainPath
    {
        public double StartingStrain { get; set; }
        public double EndingStrain { get; set; }
        public int Increments { get; set; }

        public bool Validate()
        {
            return Increments > 0;
        }
    }
}
