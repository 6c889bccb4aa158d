// Stands in for DevExpress.Mvvm of the DevExpress WPF controls: the splash screen view model, the ForEach
// helper on sequences, walking the visual tree, and behaviours attached to an element.
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Mvvm
{
    /// <summary>
    /// Data context of the startup splash window.
    /// </summary>
    public class DXSplashScreenViewModel
    {
    }
}

namespace DevExpress.Mvvm.Native
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }
    }
}

namespace DevExpress.Mvvm.UI
{
    public static class LayoutTreeHelper
    {
        /// <summary>
        /// Every visual descendant of root, depth first.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisualChildren(this DependencyObject root)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(root); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                yield return child;
                foreach (DependencyObject descendant in GetVisualChildren(child))
                    yield return descendant;
            }
        }
    }
}

namespace DevExpress.Mvvm.UI.Interactivity
{
    public abstract class Behavior<T> where T : DependencyObject
    {
        public T AssociatedObject { get; private set; }

        public void Attach(T element)
        {
            AssociatedObject = element;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
