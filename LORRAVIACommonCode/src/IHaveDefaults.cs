/*
 * Requires one method, restore_defaults, that takes no arguments and returns nothing.
 */
namespace LORRAVIA.CommonCode
{
    public interface IHaveDefaults
    {
        void restore_defaults();
    }
}
