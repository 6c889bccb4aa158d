/*
 * Names motion components X, Y and Z, fixed at 0, 1 and 2.
 */
namespace DeepSoilProject.FEM
{
    public enum FemMotionComponent
    {
        X = 0,
        Y = 1,
        Z = 2,
    }
}
