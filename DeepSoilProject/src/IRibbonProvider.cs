/*
 * Exposes ribbon categories as an observable collection of untyped objects.
 */
using System.Collections.ObjectModel;

namespace DeepSoilProject
{
    public interface IRibbonProvider
    {
        ObservableCollection<object> RibbonCategories { get; }
    }
}
