// Stands in for DevExpress.Xpf.Docking and DevExpress.Xpf.Layout.Core of the DevExpress WPF controls: the dock
// layout of groups and panels. A group shows its panels one after another; the dock side is not drawn.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Xpf.Layout.Core;

namespace DevExpress.Xpf.Layout.Core
{
    public enum DockType { None, Left, Top, Right, Bottom, Fill }
}

namespace DevExpress.Xpf.Docking
{
    public class BaseLayoutItem : ContentControl
    {
        internal LayoutGroup Group;

        public object Caption { get; set; }
        public GridLength ItemWidth { get; set; }
        public ICommand CloseCommand { get; set; }
    }

    public class LayoutPanel : BaseLayoutItem
    {
        /// <summary>
        /// The element that shows the panel's content.
        /// </summary>
        public UIElement Control => Content as UIElement;
    }

    public class DocumentPanel : LayoutPanel
    {
    }

    [ContentProperty(nameof(Items))]
    public class LayoutGroup : BaseLayoutItem
    {
        public LayoutGroup()
        {
            Content = new ItemsControl { ItemsSource = Items };
        }

        public ObservableCollection<BaseLayoutItem> Items { get; } = new();
    }

    public class DocumentGroup : LayoutGroup
    {
    }

    [ContentProperty(nameof(LayoutRoot))]
    public class DockLayoutManager : ContentControl
    {
        public LayoutGroup LayoutRoot
        {
            get => Content as LayoutGroup;
            set => Content = value;
        }

        public DockController DockController { get; } = new();

        public void Activate(BaseLayoutItem item) => item.Focus();
    }

    public class DockController
    {
        public DocumentPanel AddDocumentPanel(DocumentGroup group)
        {
            var panel = new DocumentPanel();
            Dock(panel, group, DockType.Fill);
            return panel;
        }

        /// <summary>
        /// Moves item into target, or into the group that holds target when target is no group.
        /// </summary>
        public bool Dock(BaseLayoutItem item, BaseLayoutItem target, DockType type)
        {
            Close(item);
            item.Group = target as LayoutGroup ?? target.Group;
            item.Group.Items.Add(item);
            return true;
        }

        public bool Close(BaseLayoutItem item) => item.Group?.Items.Remove(item) == true;
    }
}
