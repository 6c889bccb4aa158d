/*
 * A WPF dialog for editing a list of SectionAnnotation rows in a grid, working on a copy of the
 * caller's collection. The constructor builds Options from the report names, copies the given
 * annotations into Collection, applies any theme and grid styles found in application resources,
 * and binds the grid. Add, delete and the per-row file button change only the copy. OK writes the
 * copy back into the caller's collection and raises OkayClicked; Cancel only raises CancelClicked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DevExpress.Xpf.Core;

namespace ReportFlow
{
    public partial class InsertImagesDialog : Window
    {
        /// <summary>
        /// The caller's collection, kept so OK can refill it in place; when null, OK does nothing.
        /// </summary>
        private ObservableCollection<SectionAnnotation> _info;

        public InsertImagesDialog(Window parent, IEnumerable<IAnnotatedReport> ars, ObservableCollection<SectionAnnotation> info)
        {
            Owner = parent;
            Options = new ObservableCollection<String>();
            if (ars != null)
            {
                foreach (IAnnotatedReport ar in ars)
                {
                    // Null reports and reports with a null or empty name are skipped, so Options
                    // holds only non-empty names, duplicates included.
                    if (!String.IsNullOrEmpty(ar?.Name))
                    {
                        Options.Add(ar.Name);
                    }
                }
            }

            _info = info;

            // The copy is shallow: adding and removing rows leaves the caller's list alone until
            // OK, but the rows are the same objects, so a Data path set by data_click reaches the
            // caller's item even on Cancel.
            Collection = (info != null) ? new ObservableCollection<SectionAnnotation>(info) : new ObservableCollection<SectionAnnotation>();

            // Must run before the styling below, because the named buttons and grid only exist
            // after InitializeComponent.
            InitializeComponent();

            // Each resource is optional: a missing or wrongly typed entry fails the as-cast and
            // leaves the XAML default.
            string theme = Application.Current.Resources["ProgramThemeName"] as string;
            if (theme != null)
            {
                ThemeManager.SetThemeName(CancelButton, theme);
                ThemeManager.SetThemeName(AddButton, theme);
                ThemeManager.SetThemeName(DeleteButton, theme);
                ThemeManager.SetThemeName(OKButton, theme);
            }

            Style pickerStyle = Application.Current.Resources["LORRAVIADataGridStyle"] as Style;
            if (pickerStyle != null)
            {
                insertdatagrid.Style = pickerStyle;
            }

            Style cellStyle = Application.Current.Resources["LORRAVIADataGridTemplatedCellStyle"] as Style;
            if (cellStyle != null)
            {
                insertdatagrid.CellStyle = cellStyle;
            }
            Style columnheaderStyle = Application.Current.Resources["LORRAVIADataGridColumnHeaderStyle"] as Style;
            if (columnheaderStyle != null)
            {
                insertdatagrid.ColumnHeaderStyle = columnheaderStyle;
            }
            Style rowheaderStyle = Application.Current.Resources["LORRAVIADataGridRowHeaderStyle"] as Style;
            if (rowheaderStyle != null)
            {
                insertdatagrid.RowHeaderStyle = rowheaderStyle;
            }

            var bg = Application.Current.Resources["ProgramThemeColor"] as SolidColorBrush;
            if (bg != null)
            {
                this.Background = bg;
            }

            insertdatagrid.ItemsSource = Collection;
        }

        public ObservableCollection<String> Options { get; set; }

        public ObservableCollection<SectionAnnotation> Collection { get; set; }

        /// <summary>
        /// Returns the first non-empty option, e.g. ["", "A", "B"] gives "A"; an empty or all-empty
        /// Options gives the placeholder text.
        /// </summary>
        private String _default_option
        { 
            get
            {
                if (Options == null || Options.Count == 0)
                {
                    return "No Available Option";
                }

                if (!Options.Any(opt => !String.IsNullOrEmpty(opt)))
                {
                    return "No Available Option";
                }

                return Options.First(opt => !String.IsNullOrEmpty(opt));
            }
        }

        private void Addbt_Click(object sender, RoutedEventArgs e)
        {
            if (Collection == null)
            {
                return;
            }

            // A new row starts with the default option name.
            Collection.Add(new SectionAnnotation(_default_option));
        }

        private void Deletebt_Click(object sender, RoutedEventArgs e)
        {
            if (Collection == null || insertdatagrid == null)
            {
                return;
            }

            // Copied into an array first, so removing rows cannot alter the selection list while
            // it is being walked.
            SectionAnnotation[] selectedItems = insertdatagrid.SelectedItems?.Cast<SectionAnnotation>()?.ToArray();
            // With nothing selected, Delete removes the last row instead, and does nothing on an
            // empty collection.
            if (selectedItems == null || selectedItems.Length == 0)
            {
                if (Collection.Count > 0)
                {
                    Collection.Remove(Collection.Last());
                }

                return;
            }

            foreach (SectionAnnotation item in selectedItems)
            {
                if (item != null)
                {
                    Collection.Remove(item);
                }
            }
        }

        private void data_click(object sender, RoutedEventArgs e)
        {
            // The row comes from the clicked button, or from the grid's selection when the button
            // carries no row, so no row means no file prompt.
            SectionAnnotation clicked_annotation = (sender as FrameworkElement)?.DataContext as SectionAnnotation
                ?? insertdatagrid?.SelectedItem as SectionAnnotation;
            if (clicked_annotation == null)
            {
                return;
            }

            // A null or empty path leaves the row unchanged.
            string imagepath = XtraReportUtility.GetImageFilePath();
            if (String.IsNullOrEmpty(imagepath))
            {
                return;
            }

            clicked_annotation.Data = imagepath;
            // Rebinding makes the grid rebuild its rows so the new Data value is shown.
            insertdatagrid.ItemsSource = null;
            insertdatagrid.ItemsSource = Collection;
        }

        public event System.ComponentModel.PropertyChangedEventHandler OkayClicked;
        private void Okbt_Click(object sender, RoutedEventArgs e)
        {
            if (_info == null || Collection == null)
            {
                return;
            }

            // The caller's instance is cleared and refilled rather than replaced, so anyone
            // holding that reference sees the edits, in the grid's order.
            _info.Clear();

            foreach (SectionAnnotation annot in Collection)
            {
                _info.Add(annot);
            }

            // The sender is the dialog and the event args are null, so handlers must not read
            // them.
            OkayClicked?.Invoke(this, null);
        }

        public event System.ComponentModel.PropertyChangedEventHandler CancelClicked;
        private void Cancelbt_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is copied back, so the caller's list keeps its rows, though row edits
            // already made stay.
            CancelClicked?.Invoke(this, null);
        }
    }
}
