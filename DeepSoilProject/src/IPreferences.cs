/*
 * Saves and loads preferences; neither call takes arguments or returns anything.
 */
namespace DeepSoilProject
{
    public interface IPreferences
    {
        void SavePreferences();

        void LoadPreferences();
    }
}
