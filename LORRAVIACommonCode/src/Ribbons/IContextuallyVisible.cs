/*
 * Contract for items that update their own visibility from a given object.
 */
namespace LORRAVIA.CommonCode.Ribbons;

public interface IContextuallyVisible
{
    void UpdateVisibility(object obj);
}
