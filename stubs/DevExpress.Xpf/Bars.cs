// Stands in for DevExpress.Xpf.Bars and DevExpress.Xpf.Ribbon of the DevExpress WPF controls: bar items with
// their caption, command and click event, the actions that insert them into a built-in ribbon, the popup menu
// and the ribbon. They draw nothing; the ribbon shows its bound items as the program's templates draw them.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;

namespace DevExpress.Xpf.Bars
{
    [Flags]
    public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4 }

    public class ItemClickEventArgs : EventArgs
    {
    }

    public class BarItem : FrameworkContentElement
    {
        public static readonly DependencyProperty HintProperty =
            DependencyProperty.Register(nameof(Hint), typeof(object), typeof(BarItem));

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public object Content { get; set; }
        public ICommand Command { get; set; }

        public object Hint
        {
            get => GetValue(HintProperty);
            set => SetValue(HintProperty, value);
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    public class BarCheckItem : BarItem
    {
        public bool? IsChecked { get; set; }
    }

    /// <summary>
    /// Puts Element into the named container of a built-in bar or ribbon, at Index.
    /// </summary>
    [ContentProperty(nameof(Element))]
    public class InsertAction
    {
        public string ContainerName { get; set; }
        public int Index { get; set; }
        public object Element { get; set; }
    }

    public class PopupMenu : Popup
    {
    }

    /// <summary>
    /// The border a bar popup shows its content in.
    /// </summary>
    public class BarPopupBorderControl : ContentControl
    {
    }
}

namespace DevExpress.Xpf.Ribbon
{
    /// <summary>
    /// Shows its items (the ribbon's categories) with the templates the program gives.
    /// </summary>
    public class RibbonControl : ItemsControl
    {
    }

    [ContentProperty(nameof(Items))]
    public class RibbonPageGroup : FrameworkContentElement
    {
        public string Caption { get; set; }
        public ObservableCollection<object> Items { get; } = new();
    }
}
