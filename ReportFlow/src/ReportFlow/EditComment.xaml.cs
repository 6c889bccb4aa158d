/*
 * A modal editor for one comment string. The constructor sets the owner, applies the application
 * theme name and background colour when those resources exist, and preloads the text box. After
 * ShowDialog returns, the caller reads OK to learn whether Add or Cancel closed the window, and
 * then reads Comment.
 */
using System;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ReportFlow
{
    /// <summary>
    /// Interaction logic for EditComment.xaml
    /// </summary>
    public partial class EditComment : Window
    {
        public EditComment(Window parent, string? txt = null)
        {
            Owner = parent;
            InitializeComponent();
            if (Application.Current.Resources["ProgramThemeName"] is string s)
            {
                ThemeManager.SetThemeName(AddButton, s);
                ThemeManager.SetThemeName(CancelButton, s);
                ThemeManager.SetThemeName(CommentBox, s);
            }
            if (Application.Current.Resources["ProgramThemeColor"] is SolidColorBrush b)
            {
                Background = b;
            }
            if (!string.IsNullOrEmpty(txt))
            {
                Comment = txt;
            }
        }
        /// <summary>
        /// Only the Add button sets this to true, so closing the window any other way leaves it
        /// false.
        /// </summary>
        public bool OK = false;

        public string Comment
        {
            get => CommentBox.Text;
            // Null and empty input both give an empty text box, so the getter never sees a stale
            // value.
            set => CommentBox.Text = String.IsNullOrEmpty(value) ? "" : value;
        }

        private void Cancelbt_Click(object sender, RoutedEventArgs e)
        {
            this.OK = false;
            this.Close();
        }

        private void Addbt_Click(object sender, RoutedEventArgs e)
        {
            this.OK = true;
            this.Close();
        }
    }
}
