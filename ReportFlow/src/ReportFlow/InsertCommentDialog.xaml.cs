/*
 * Edits a list of section annotations in a data grid, working on a copy of the list so that adding
 * and removing rows leave the caller's collection alone until OK. The constructor fills Options
 * from the report names, copies the annotations into Collection, applies theme and grid styles,
 * and binds the grid. Add appends a row seeded with the first option. Delete removes the selected
 * rows, or the last row if none is selected. A row button opens EditComment for that annotation's
 * text. OK overwrites the caller's collection in place and raises OkayClicked. Cancel only raises
 * CancelClicked, so subscribers decide what to do with the window.
 */
using DevExpress.Xpf.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ReportFlow
{
    public partial class InsertCommentDialog : Window
    {
        // ----------------------------------------
        // Fields
        // ----------------------------------------
        ObservableCollection<SectionAnnotation>? _info;

        // ----------------------------------------
        // Constructor
        // ----------------------------------------
        public InsertCommentDialog(Window parent, IEnumerable<IAnnotatedReport>? ars, ObservableCollection<SectionAnnotation>? info)
        {
            Owner = parent;

            Options = new ObservableCollection<string>();
            if (ars != null)
            {
                foreach (IAnnotatedReport ar in ars)
                {
                    // Null reports and reports with empty names are skipped, so Options can end up
                    // empty.
                    if (!string.IsNullOrEmpty(ar?.Name))
                    {
                        Options.Add(ar.Name);
                    }
                }
            }

            // The caller's collection is kept only as the target that Okbt_Click overwrites. The
            // grid is bound to the separate Collection list instead.
            _info = info;
            if (info != null)
            {
                Collection = new ObservableCollection<SectionAnnotation>(info);
            }
            else
            {
                Collection = new ObservableCollection<SectionAnnotation>();
            }

            InitializeComponent();
            if (Application.Current.Resources["ProgramThemeName"] is string s)
            {
                ThemeManager.SetThemeName(CancelButton, s);
                ThemeManager.SetThemeName(AddButton, s);
                ThemeManager.SetThemeName(DeleteButton, s);
                ThemeManager.SetThemeName(OKButton, s);
            }

            // Each grid style is applied only if the resource exists and is a Style. Otherwise the
            // grid keeps what the XAML gives it.
            if (Application.Current.Resources["LORRAVIADataGridStyle"] is Style sty)
            {
                insertdatagrid.Style = sty;
            }
            if (Application.Current.Resources["LORRAVIADataGridTemplatedCellStyle"] is Style stt)
            {
                insertdatagrid.CellStyle = stt;
            }
            if (Application.Current.Resources["LORRAVIADataGridColumnHeaderStyle"] is Style stc)
            {
                insertdatagrid.ColumnHeaderStyle = stc;
            }
            if (Application.Current.Resources["LORRAVIADataGridRowHeaderStyle"] is Style str)
            {
                insertdatagrid.RowHeaderStyle = str;
            }
            if (Application.Current.Resources["ProgramThemeColor"] is SolidColorBrush b)
            {
                Background = b;
            }

            insertdatagrid.ItemsSource = Collection;
        }


        // ----------------------------------------
        // Accessors
        // ----------------------------------------
        public ObservableCollection<string> Options { get; set; }
        public ObservableCollection<SectionAnnotation> Collection { get; set; }

        /// <summary>
        /// Returns the first non-empty option, or placeholder text when there is none. Options has
        /// a public setter and can be replaced, so the getter checks again for null and empty
        /// entries. For example, with Options ["", "A", "B"] it gives "A".
        /// </summary>
        private string _default_option
        {
            get
            {
                if (Options == null || Options.Count == 0)
                {
                    return "No Available Option";
                }
                if (!Options.Any(opt => !string.IsNullOrEmpty(opt)))
                {
                    return "No Available Option";
                }
                return Options.First(opt => !string.IsNullOrEmpty(opt));
            }
        }

        // ----------------------------------------
        // Implementations (Options)
        // ----------------------------------------
        private void Addbt_Click(object sender, RoutedEventArgs e)
        {
            if (Collection == null) return;
            // With no usable report names, new rows start with the placeholder text.
            Collection.Add(new SectionAnnotation(_default_option));
        }

        private void Deletebt_Click(object sender, RoutedEventArgs e)
        {
            if (Collection == null || insertdatagrid == null) return;
            SectionAnnotation[]? selected = insertdatagrid.SelectedItems?.Cast<SectionAnnotation>()?.ToArray();
            // With nothing selected, Delete removes the last row instead, and does nothing on an
            // empty list.
            if (selected == null || selected.Length == 0)
            {
                if (Collection.Count > 0)
                {
                    Collection.Remove(Collection.Last());
                }
                return;
            }
            // The selection is copied to an array first, because removing rows from Collection
            // changes SelectedItems while the loop runs.
            foreach (SectionAnnotation item in selected)
            {
                if (item != null)
                {
                    Collection.Remove(item);
                }
            }
        }

        private void data_click(object sender, RoutedEventArgs e)
        {
            // Only buttons whose data context is a SectionAnnotation open the editor. The
            // annotation's current Data is passed in as the starting text.
            if (sender is not Button { DataContext: SectionAnnotation ea }) return;
            EditComment eco = new(this, ea.Data);
            eco.ShowDialog();
            // If the editor is cancelled or closed, the annotation is left unchanged.
            if (eco.OK)
            {
                ea.Data = eco.Comment;
                // Rebinding makes the grid rebuild its cells, so the template selectors run again.
                // This lets a row's button switch from insert to edit once its Data is non-empty.
                insertdatagrid.ItemsSource = null;
                insertdatagrid.ItemsSource = Collection;
            }
        }



        /// <summary>
        /// Raised with null event args. Handlers get the dialog as the sender.
        /// </summary>
        public event PropertyChangedEventHandler? OkayClicked;
        private void Okbt_Click(object sender, RoutedEventArgs e)
        {
            // Without a caller collection, OK does nothing at all, and OkayClicked is not raised.
            if (_info == null || Collection == null) return;
            // The caller's collection is cleared and refilled rather than replaced, so anything
            // holding that instance sees the edited list.
            _info.Clear();
            foreach (SectionAnnotation item in Collection)
            {
                _info.Add(item);
            }
            OkayClicked?.Invoke(this, null);
        }

        public event PropertyChangedEventHandler? CancelClicked;
        private void Cancelbt_Click(object sender, RoutedEventArgs e)
        {
            // Cancel does not touch the caller's collection. Closing the window is left to the
            // subscribers.
            CancelClicked?.Invoke(this, null);
        }
    }
}
