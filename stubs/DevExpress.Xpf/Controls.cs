// Stands in for DevExpress.Xpf.Controls of the DevExpress WPF controls: the wizard host, which shows its current
// page with the template found for it; the host moves between the pages by setting CurrentItem.
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Controls;

public class Wizard : ContentControl
{
    public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(Wizard));

    public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register(nameof(CurrentItem), typeof(object),
        typeof(Wizard), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            (d, e) => ((Wizard)d).Content = e.NewValue));

    public IEnumerable ItemsSource
    {
        get => (IEnumerable)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public object CurrentItem
    {
        get => GetValue(CurrentItemProperty);
        set => SetValue(CurrentItemProperty, value);
    }
}
