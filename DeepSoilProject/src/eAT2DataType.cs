/*
 * Tags AT2 data as acceleration, velocity, displacement or none, with values 0 to 3.
 */
namespace DeepSoilProject
{
    public enum eAT2DataType
    { 
        ACCELERATION = 0,

        VELOCITY = 1,

        DISPLACEMENT = 2,

        NONE = 3
    }
}
