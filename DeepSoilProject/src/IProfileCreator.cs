/*
 * Creates and returns a new profile from a name.
 */
namespace DeepSoilProject
{
    public interface IProfileCreator
    {
        IProfile CreateNewProfile(string name);
    }
}
