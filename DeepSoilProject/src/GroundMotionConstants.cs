/*
 * Decimal-place counts for acceleration values (9) and time steps (6).
 */
namespace DeepSoilProject
{
    public static class GroundMotionConstants
    {
        public const int ACCELERATION_DECIMAL_PLACES = 9;
        public const int TIMESTEP_DECIMAL_PLACES = 6;
    }
}
