// Stands in for DevExpress.Xpf.Docking and DevExpress.Xpf.Layout.Core of the DevExpress WPF controls: the dock
// layout of groups and panels. A group shows its panels one after another; the dock side is not drawn. A document
// group also shows its bound documents as tabs.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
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

    /// <summary>
    /// Shows the documents of ItemsSource as tabs, each with the template ItemTemplateSelector picks, beside the
    /// panels docked into the group.
    /// </summary>
    public class DocumentGroup : LayoutGroup
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(DocumentGroup));

        public static readonly DependencyProperty ItemTemplateSelectorProperty =
            DependencyProperty.Register(nameof(ItemTemplateSelector), typeof(DataTemplateSelector), typeof(DocumentGroup));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(nameof(SelectedItem), typeof(object),
            typeof(DocumentGroup), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public DocumentGroup()
        {
            var documents = new TabControl { DisplayMemberPath = "Name" };
            documents.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ItemsSource)) { Source = this });
            documents.SetBinding(TabControl.ContentTemplateSelectorProperty, new Binding(nameof(ItemTemplateSelector)) { Source = this });
            documents.SetBinding(Selector.SelectedItemProperty, new Binding(nameof(SelectedItem)) { Source = this, Mode = BindingMode.TwoWay });
            var panels = (UIElement)Content;
            DockPanel.SetDock(panels, Dock.Right);
            Content = new DockPanel { Children = { panels, documents } };
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplateSelector ItemTemplateSelector
        {
            get => (DataTemplateSelector)GetValue(ItemTemplateSelectorProperty);
            set => SetValue(ItemTemplateSelectorProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }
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
