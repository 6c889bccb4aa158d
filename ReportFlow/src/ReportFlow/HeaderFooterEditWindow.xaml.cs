/**********************************************************************************
 * File Name: HeaderFooterEditWindow.xaml.cs
 * Description: provides the header footer edit window
 * Dependencies: C#
 * 
 * 
 * Other Source Files: n/a
 * Known Issues: n/a
*/

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Core;

namespace ReportFlow
{
    /// <summary>
    /// Interaction logic for HeaderFooterEditWindow.xaml
    /// </summary>
    public partial class HeaderFooterEditWindow : Window
    {
        /// <summary>
        /// All three events are raised with null event args, so handlers have to rely on the sender
        /// rather than e; the click handlers below only raise events and leave closing the window
        /// and using the values to subscribers.
        /// </summary>
        public event PropertyChangedEventHandler OkayClicked;
        public event PropertyChangedEventHandler CancelClicked;
        public event PropertyChangedEventHandler ApplyClicked;
        public HeaderFooterEditWindow(Window parent, HeaderOptions hopts, FooterOptions fopts)
        {
            // Owner comes from the parent argument; passing null leaves the window unowned.
            this.Owner = parent;
            InitializeComponent();

            // The option objects are handed over by reference, so edits in the header and footer
            // controls change hopts and fopts directly; a caller that needs to undo edits on
            // Cancel has to keep its own copy.
            HEC.Options = hopts;
            FEC.Options = fopts;

            // global theme
            string color = Application.Current.Resources["ProgramThemeName"] as string;
            // As in the edit controls, theming happens only when the resource is a string.
            if (color != null)
            {
                ThemeManager.SetThemeName(HeaderTab, color);
                ThemeManager.SetThemeName(FooterTab, color);

                ThemeManager.SetThemeName(OkayButton, color);
                ThemeManager.SetThemeName(ApplyButton, color);
                ThemeManager.SetThemeName(CancelButton, color);
                ThemeManager.SetThemeName(ResetButton, color);
            }
            SolidColorBrush brush = Application.Current.Resources["ProgramThemeColor"] as SolidColorBrush;
            if (brush != null)
            {
                // The tab control is painted with the same brush as the window.
                this.Background = brush;
                this.TabControlHeader.Background = brush;
            }
        }

        private void OkayButton_Click(object sender, RoutedEventArgs e)
        {
            OkayClicked?.Invoke(this, null);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, null);
        }

        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            ApplyClicked?.Invoke(this, null);
        }

        private void SaveDefaultButton_Click(object sender, RoutedEventArgs e)
        {
            // The null-conditional calls skip a missing control or options object without
            // throwing; SaveDefault captures the current header and footer values as their new
            // defaults.
            HEC?.Options?.SaveDefault();
            FEC?.Options?.SaveDefault();
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Header and footer are reset together; there is no per-tab reset.
            HEC?.Options?.RestoreDefault();
            FEC?.Options?.RestoreDefault();
        }
    }

}
