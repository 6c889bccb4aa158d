/*
 * A style editor window that uses itself as its DataContext, so XAML bindings reach the options
 * property. That property holds the caller's StyleEditOptions instance itself, not a copy. Besides
 * theming, the window relays OK, Cancel and Apply clicks as events with null args, leaving the
 * caller to use the options and close the window. Save-default and reset act on SEC's Options
 * rather than on this window's options.
 */
using DevExpress.Xpf.Core;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ReportFlow
{
    /// <summary>
    /// Interaction logic for StyleEditWindow.xaml
    /// </summary>
    public partial class StyleEditWindow : Window
    {
        public StyleEditWindow(Window parent, StyleEditOptions opts)
        {
            Owner = parent;
            options = opts;
            // DataContext is set before InitializeComponent so that bindings created while the
            // XAML loads resolve against this window.
            DataContext = this;
            InitializeComponent();
            if (Application.Current.Resources["ProgramThemeName"] is string s)
            {
                ThemeManager.SetThemeName(OkayButton, s);
                ThemeManager.SetThemeName(CancelButton, s);
                ThemeManager.SetThemeName(ApplyButton, s);
                ThemeManager.SetThemeName(ResetButton, s);
            }
            if (Application.Current.Resources["ProgramThemeColor"] is SolidColorBrush b)
            {
                Background = b;
            }
        }

        // ----------------------------------------
        // Accessors
        // ----------------------------------------
        public StyleEditOptions options { get; set; }

        // ----------------------------------------
        // Implementations
        // ----------------------------------------

        public event PropertyChangedEventHandler? OkayClicked;
        private void OkayButton_Click(object sender, RoutedEventArgs e)
        {
            OkayClicked?.Invoke(this, null);
        }

        public event PropertyChangedEventHandler? CancelClicked;
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, null);
        }

        public event PropertyChangedEventHandler? ApplyClicked;
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            ApplyClicked?.Invoke(this, null);
        }
        private void SaveDefaultButton_Click(object sender, RoutedEventArgs e)
        {
            // If SEC or its Options is null, the click does nothing.
            SEC?.Options?.SaveDefault();
        }
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Like saving, resetting goes through SEC's Options and does nothing when either is
            // null.
            SEC?.Options?.RestoreDefault();
        }




    }
}
