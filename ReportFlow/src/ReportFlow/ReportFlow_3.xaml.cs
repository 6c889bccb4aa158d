/*
 * Shows several report sections merged into one printable document in a WPF window, and lets the
 * user pick which sections to include and edit their header, footer, style, cover page, comments
 * and images. CreatePreviewer filters the input and builds the window. The constructor indexes the
 * sections by name into _name_to_report and merges them into a DefaultMergeableReport, which is
 * shown in dpc. On load, saved options are read into shared option objects, the document is
 * regenerated and a backup snapshot is taken. Edit dialogs change those same objects and trigger
 * regen. Closing compares the state with the snapshot and offers to save, while Rebuild swaps in
 * fresh sections and keeps the user's settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.Xpf.Grid;
using DevExpress.XtraPrinting;
using DevExpress.Mvvm.UI;
using SeldaDor;

namespace ReportFlow
{
    /// <summary>
    /// Interaction logic for ReportFlow_3.xaml
    /// </summary>
    public partial class ReportFlow_3 : Window, INotifyPropertyChanged, IDisposable
    {
        /* Additional Properties */
        /*  Open child windows*/
        protected CoverPageEditWindow _cpew;
        /// <summary>
        /// The edit windows and dialogs are kept in fields so each setup method can refuse to open
        /// a second copy while one is still visible or active.
        /// </summary>
        protected HeaderFooterEditWindow _hfew;

        /* Options to store backup. */
        protected HeaderOptions _hopts;
        /// <summary>
        /// These option objects are handed by reference to the edit windows and to each
        /// DefaultMergeableReport, so editing them and calling regen is how changes reach the
        /// document.
        /// </summary>
        protected FooterOptions _fopts;
        protected InsertCommentDialog _cd;
        protected InsertImagesDialog _id;
        protected StyleEditWindow _sew;
        public StyleEditOptions _sopts;

        /// <summary>
        /// Created on first access to SaveCommand and shared by every instance of this window.
        /// </summary>
        private static RoutedCommand _saveCommand;
        /// <summary>
        /// Every section report given to the window; GetCoverPageOptions, GetDescriptionSettings
        /// and GetProjectLocation search this list, not only the checked sections.
        /// </summary>
        private IList<XtraReport> _xrs;

        /* Stuff for project up to date checks.*/
        private String ProjLocation;
        /// <summary>
        /// Options file next to the project, derived in the constructor; it stays null when no
        /// project location is given or the path cannot be built, and on_closed then skips the save
        /// prompt.
        /// </summary>
        private string SavePath;

        private const string FILE_EXTENSION = ".infv";
        private const string PREFERENCES_HEADER_STRING = "InfoViewerPreferences";

        /// <summary>
        /// Compared with the project file's last write time in check_valid to detect that the
        /// project changed after this window loaded it.
        /// </summary>
        private DateTime LastTimeUpdated;
        /// <summary>
        /// SignalSave moves lastTimeSaved forward; on_activated offers a reload when it is newer
        /// than lastTimeRefreshed.
        /// </summary>
        private DateTime lastTimeRefreshed, lastTimeSaved;

        /// <summary>
        /// Meant to be set by InfoViewerRefreshing subscribers; Rebuild reads it as the replacement
        /// list of sections.
        /// </summary>
        public IList<XtraReport> UpdatedReport;

        private bool _canRefresh;

        private const string REFRESH_BUTTON_ENBABLED_HINT = "Reload the report";
        private const string REFRESH_BUTTON_DISABLED_HINT = "Can't refresh since the project was closed.";

        /* Constructors */
        public static ReportFlow_3 CreatePreviewer(IEnumerable<XtraReport> xrs, String projLocation = null, bool isFromFile = false)
        {
            // get_valid keeps only IReportSupplier sections with a non-empty Name; when none
            // qualify, no window is created and the caller gets null.
            IEnumerable<XtraReport> valid = get_valid(xrs);
            if (valid == null || !valid.Any()) return null;
            return new ReportFlow_3(xrs.ToArray(), projLocation, isFromFile);
        }

        /// <summary>
        /// Runs the parameterless constructor first, so InitializeComponent has created dpc and
        /// ContentSections before they are used here.
        /// </summary>
        private ReportFlow_3(IList<XtraReport> xrs, string _projLocation, bool isFromFile = false)
            : this()
        {
            _xrs = xrs;
            // Builds _name_to_report, which generate_content_options binds to the section list and
            // the backup and persistence code read.
            generate_dictionary(_xrs);

            DefaultMergeableReport dmr;

            if (!string.IsNullOrWhiteSpace(_projLocation))
            {
                ProjLocation = _projLocation;
                // Example: for a location of C:\proj\model.abc, startIndex points just past the
                // last backslash and endIndex at the last dot, so filename is model and SavePath
                // becomes C:\proj\model.infv.
                int startIndex = ProjLocation.LastIndexOf('\\') + 1;
                int endIndex = ProjLocation.LastIndexOf('.');
                String filename = ProjLocation.Substring(startIndex, endIndex - startIndex);
                try
                {
                    // If the location has no backslash, the substring throws, the empty catch
                    // swallows it and SavePath stays null.
                    SavePath = Path.Combine(ProjLocation.Substring(0, ProjLocation.LastIndexOf('\\')), filename + FILE_EXTENSION);
                }
                catch { };
            }

            // Reports opened from a file cannot be refreshed from the project.
            CanRefresh = !isFromFile;

            generate_content_options();
            // The first merged document is built from every section in _xrs; later regenerations
            // use only the checked ones through sections_for_display.
            dmr = get_mergeable(_xrs);
            dpc.DocumentSource = dmr;

            // Default option objects; on_loaded later fills them from the options file.
            _hopts = new HeaderOptions();
            _fopts = new FooterOptions();
            _sopts = new StyleEditOptions();

            // Any failure here, such as the document map not existing yet, is caught inside the
            // method.
            ExpandAllDocumentMapNodes();
        }

        /// <summary>
        /// Each SectionAnnotation pairs a section Name with a Data value; annotations are applied
        /// to sections by matching that name, and entries whose name matches no section are
        /// skipped.
        /// </summary>
        protected ObservableCollection<SectionAnnotation> _comments = new ObservableCollection<SectionAnnotation>(),
            _img_paths = new ObservableCollection<SectionAnnotation>(); //saved in xml and read in. useful for pasting these options across reports.

        // Backup copies of values for Cancel functionality
        private Watermark backup_watermark = new Watermark();
        private HeaderOptions backup_hopts = new HeaderOptions();
        private FooterOptions backup_fopts = new FooterOptions();
        private StyleEditOptions backup_sopts = new StyleEditOptions();
        private CoverPageOptions backup_copts = new CoverPageOptions();
        private ObservableCollection<SectionAnnotation> backup_comments = new ObservableCollection<SectionAnnotation>();
        private ObservableCollection<SectionAnnotation> backup_img_paths = new ObservableCollection<SectionAnnotation>();
        private List<SelectedSectionCheckBoxClass> backup_name_to_report = new List<SelectedSectionCheckBoxClass>(); //shallow copies of the elements that backup_name_to_report pointed to at the time it is copied.

        private String _refreshButtonToolTip = REFRESH_BUTTON_ENBABLED_HINT;

        /// <summary>
        /// Sets the owner, theme and window events shared by every instance; only the other
        /// constructor calls it.
        /// </summary>
        private ReportFlow_3()
        {
            Owner = null;
            // The window takes the main window as owner unless it is the main window itself, so it
            // stays above that window and can follow its Closing event.
            if ((Application.Current != null) && (Application.Current.MainWindow != null) && (this != Application.Current.MainWindow))
            {
                Owner = Application.Current.MainWindow;
            }

            LastTimeUpdated = DateTime.Now;

            DevExpress.Xpf.Core.ApplicationThemeHelper.UpdateApplicationThemeName();
            InitializeComponent();

            // Set before anything else can close the window; on_closed clears it.
            IsOpen = true;

            lastTimeRefreshed = lastTimeSaved = DateTime.Now;

            // Closing is routed to on_closed, which can cancel the close, and Activated to
            // on_activated, which offers a reload after a save.
            this.Loaded += on_loaded;
            this.Closing += on_closed;
            this.Activated += on_activated;

            if (Application.Current != null)
            {
                // The theme name is an optional application resource; without it, the default
                // theme set up above is kept.
                string programThemeName = Application.Current.Resources["ProgramMenuThemeName"] as string;
                {
                    if (programThemeName != null)
                    {
                        ThemeManager.SetThemeName(this, programThemeName);
                        ThemeManager.SetThemeName(ContentSelectorPanel, programThemeName);
                        ThemeManager.SetThemeName(ContentSections, programThemeName);
                    }
                }
            }

            if (Owner != null)
            {
                // When the owner closes, on_parent_closed turns off refreshing because the project
                // is gone; on_closed removes this handler again.
                Owner.Closing += on_parent_closed;
            }
        }

        private void on_loaded(object sender, RoutedEventArgs e)
        {
            // The refresh button binds to this window's CanRefresh and RefreshButtonToolTip.
            RefreshButton.DataContext = this;


            // Loads the saved options from SavePath into the shared objects and collections,
            // including which sections are checked and the annotations of the annotatable
            // sections.
            ReportFlowPersistence.ReadLocalOptions(SavePath, _name_to_report, GetCoverPageOptions(),
                _hopts, _fopts, _sopts, _comments, _img_paths, sections_for_annotation());

            // Rebuilds the document so it reflects what was loaded, and then takes the snapshot so
            // that closing without edits triggers no prompt.
            regen();
            UpdateBackups();
        }

        /// <summary>
        /// The watermark belongs to the merged report, which Rebuild replaces, so the saved
        /// watermark is copied onto the new document source; a null backup leaves it untouched.
        /// </summary>
        private void RestoreNestedFromBackup(Watermark b_watermark)
        {
            XtraReport xr = (dpc?.DocumentSource as XtraReport);
            if ((xr != null) && (b_watermark != null))
            {
                // Drawing is switched on before copying, so a restored watermark is shown.
                xr.DrawWatermark = true;
                xr.Watermark?.CopyFrom(b_watermark);
            }
        }

        /// <summary>
        /// Copies values into the existing option objects instead of replacing them, so the edit
        /// windows and later merged reports keep the same instances.
        /// </summary>
        private void RestoreLocalFromBackup(
            HeaderOptions b_hopts, FooterOptions b_fopts, StyleEditOptions b_sopts, CoverPageOptions b_copts,
            ObservableCollection<SectionAnnotation> b_comments, ObservableCollection<SectionAnnotation> b_img_paths, ObservableCollection<SelectedSectionCheckBoxClass> b_name_to_report)
        {
            _hopts.CopyFrom(b_hopts);
            _fopts.CopyFrom(b_fopts);
            _sopts.CopyFrom(b_sopts);

            // Cover page options are restored only when a cover page section is present among
            // _xrs.
            ICoverPage icp = _xrs.SingleOrDefault(xr => xr is ICoverPage) as ICoverPage;
            if (icp != null)
                icp.Options?.CopyFrom(b_copts);


            // Clones are added, so later edits to the live collections do not change the backup
            // collections.
            _comments.Clear();
            foreach (SectionAnnotation comment in b_comments)
            {
                _comments.Add(comment.Clone());
            }

            _img_paths.Clear();
            foreach (SectionAnnotation img_path in b_img_paths)
            {
                _img_paths.Add(img_path.Clone());
            }

            // Annotations live on the section reports themselves, so every annotatable section is
            // cleared first and then only the restored entries are re-added; without the clear,
            // Rebuild would duplicate them.
            IList<IAnnotatedReport> annotated = sections_for_annotation();
            if (annotated == null) return;

            foreach (IAnnotatedReport r in annotated)
            {
                r?.ClearComments();
                r?.ClearImagePaths();
            }

            // This uses the current _name_to_report, which Rebuild has just regenerated from the
            // new sections, so the annotations go to the new report objects before the list is
            // replaced below.
            foreach (SectionAnnotation comment in _comments)
            {
                SelectedSectionCheckBoxClass sscc = _name_to_report.FirstOrDefault(x => x.Name == comment.Name);
                (sscc?.report as IAnnotatedReport)?.AddComment(comment.Data);
            }

            foreach (SectionAnnotation img_path in _img_paths)
            {
                SelectedSectionCheckBoxClass sscc = _name_to_report.FirstOrDefault(x => x.Name == img_path.Name);
                (sscc?.report as IAnnotatedReport)?.AddImagePath(img_path.Data);
            }

            // Replaces the section entries with clones of the backed-up ones; Rebuild then
            // regenerates the dictionary again and reapplies only the unchecked states.
            _name_to_report.Clear();
            foreach (SelectedSectionCheckBoxClass d in b_name_to_report)
            {
                _name_to_report.Add(d.Clone());
            }

            ContentSections.ItemsSource = _name_to_report;
        }

        /// <summary>
        /// Fills the caller's containers with copies of the current state: the Rebuild locals for a
        /// temporary snapshot, or the backup_ fields through UpdateBackups.
        /// </summary>
        private void Backup(Watermark b_watermark, HeaderOptions b_hopts, FooterOptions b_fopts, StyleEditOptions b_sopts, CoverPageOptions b_copts,
                ObservableCollection<SectionAnnotation> b_comments, ObservableCollection<SectionAnnotation> b_img_paths, ICollection<SelectedSectionCheckBoxClass> sections)
        {
            // The watermark is read from the displayed merged report, not from the section
            // reports.
            Watermark xrw = (dpc?.DocumentSource as XtraReport)?.Watermark;
            if (xrw != null)
            {
                if (b_watermark == null) b_watermark = new Watermark();
                b_watermark.CopyFrom(xrw);
            }
            else
            {
                b_watermark = null;
            }

            b_hopts.CopyFrom(_hopts);
            b_fopts.CopyFrom(_fopts);
            b_sopts.CopyFrom(_sopts);
            // Cover page options come from the single cover page section, when there is one.
            b_copts.CopyFrom(GetCoverPageOptions());

            // The target collections are cleared first, so repeated backups replace old contents
            // instead of adding to them.
            b_comments.Clear();
            b_img_paths.Clear();

            foreach (SectionAnnotation comment in _comments)
            {
                b_comments.Add(comment.Clone());
            }

            foreach (SectionAnnotation img_path in _img_paths)
            {
                b_img_paths.Add(img_path.Clone());
            }

            // Typed as ICollection so that both the List field and the ObservableCollection used
            // in Rebuild can be filled.
            sections.Clear();
            foreach (SelectedSectionCheckBoxClass c in _name_to_report)
            {
                sections.Add(c.Clone());
            }
        }

        /// <summary>
        /// Resets the snapshot that on_closed compares against; called after load and after each
        /// save.
        /// </summary>
        private void UpdateBackups()
        {
            Backup(backup_watermark, backup_hopts, backup_fopts,
                backup_sopts, backup_copts, backup_comments, backup_img_paths, backup_name_to_report);
        }

        //Save, cancel, or go back and save.
        private void on_closed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //This facilitates the entire "cancel" thing.
            if (Owner != null)
                Owner.Closing -= on_parent_closed;
            // The flag is cleared first, so it is already false even if the user cancels the close
            // below.
            IsOpen = false; //signal out to ReportGenerator, even if this window fails to close.

            // Without a save location there is nothing to save, so the window closes with no
            // prompt and Dispose is not called.
            if (SavePath == null) return;

            // Each check runs only while no difference has been found; the first mismatch is
            // enough to prompt.
            bool differences = false;
            if (!backup_hopts.Equals(_hopts)) differences = true;
            else if (!backup_fopts.Equals(_fopts)) differences = true;
            else if (!backup_sopts.Equals(_sopts)) differences = true;
            else if (!backup_copts.Equals(GetCoverPageOptions())) differences = true;

            // A watermark counts as changed if one side has it and the other does not, or if both
            // have it but they differ.
            Watermark xrw = (dpc?.DocumentSource as XtraReport)?.Watermark;
            if (xrw == null)
            {
                if (backup_watermark != null) differences = true;
            }
            else if ((backup_watermark == null) || (!backup_watermark.Equals(xrw))) differences = true;

            // Equal counts are checked first; then each current annotation must have an equal
            // entry in the backup. Example: two comments in both, one with edited text, finds no
            // match and sets differences.
            if (_comments.Count != backup_comments.Count) differences = true;
            else if (_img_paths.Count != backup_img_paths.Count) differences = true;
            if (!differences) //No need to reduntantly check this.
            {
                foreach (SectionAnnotation comment in _comments)
                {
                    if (!backup_comments.Any(x => x.Equals(comment)))
                    {
                        differences = true;
                        break;
                    }
                }
            }
            if (!differences)
            {
                foreach (SectionAnnotation img in _img_paths)
                {
                    if (!backup_img_paths.Any(x => x.Equals(img)))
                    {
                        differences = true;
                        break;
                    }
                }
            }
            if (!differences)
            {
                // Only checked sections take part, so unchecked entries that differ in other ways
                // do not cause a prompt.
                var checkedThese = _name_to_report.Where(x => x.IsChecked);
                var backupCheckedThese = backup_name_to_report.Where(x => x.IsChecked);

                if (checkedThese.Count() != backupCheckedThese.Count()) differences = true;

                if (!differences)
                {
                    foreach (SelectedSectionCheckBoxClass sscc in checkedThese)
                    {
                        if (!backupCheckedThese.Any(x => x.Equals(sscc)))
                        {
                            differences = true;
                            break;
                        }
                    }
                }
            }
                
            if (!differences) return;

                

            // Yes saves and closes, No closes without saving, Cancel keeps the window open.
            MessageBoxResult userSelection = MessageBox.Show("Save current report generator settings?", "Save",
                    MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

            if (userSelection == MessageBoxResult.Yes)
            {
                try
                {
                    // Any exception from saving is swallowed, so the window still closes and the
                    // changes are lost.
                    ReportFlowPersistence.SaveOptions(SavePath, _name_to_report, GetCoverPageOptions(),
                        _hopts, _fopts, _sopts, _comments, _img_paths, dpc);
                }
                catch (IOException) { } //ignore. perhaps file is in use, read only, etc.
                catch { }
            }
            else if (userSelection == MessageBoxResult.Cancel)
            {
                //Do not close.
                e.Cancel = true;
                if (Owner != null)
                    Owner.Closing += on_parent_closed;
                return;
            }

            // Reached after Yes or No; it releases the backup watermark.
            this.Dispose();
        }

        /// <summary>
        /// Asks whether to continue once the project file has been written after LastTimeUpdated;
        /// answering No closes this window.
        /// </summary>
        private void check_valid(object sender, EventArgs e)
        {
            if ((ProjLocation != null) && (File.Exists(ProjLocation)))
            {

                var lastModified = File.GetLastWriteTime(ProjLocation);
                // Example: loaded at 10:00 and the project file was written at 10:05, so Compare
                // returns less than zero and the prompt appears; LastTimeUpdated is reset first so
                // the same change is not reported twice.
                if (DateTime.Compare(LastTimeUpdated, lastModified) < 0)
                {
                    LastTimeUpdated = DateTime.Now;
                    if (MessageBox.Show("Report generator content is out of date. Continue?", "Warning",
                            MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.No)
                    {
                        Close();
                    }
                }
            }
        }

        /* If we receive a save signal while not focused, refresh the report, thereby refreshing the widget. 
         * The key is we only dont need to do this if it is in focus. */
        private void on_activated(object sender, EventArgs e)
        {
            // A save newer than the last refresh means the shown content may be stale.
            if (DateTime.Compare(lastTimeRefreshed, lastTimeSaved) < 0)
            {
                if (MessageBox.Show("Model has changed. Reload Report Generator content?", "", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    Rebuild();
                }
                // Updated whatever the answer, so declining is not asked again until the next
                // SignalSave.
                lastTimeRefreshed = DateTime.Now;
            }
        }

        //Unlike the project, the generator will probably not be closed unless project is closed.
        private void on_parent_closed(object sender, CancelEventArgs e)
        {
            // Refreshing needs the project, so the refresh button is disabled when the owner
            // closes.
            SignalProjectClosed();
        }

        /// <summary>
        /// Rebuild raises this first; a subscriber is expected to assign UpdatedReport with the
        /// fresh sections.
        /// </summary>
        public event EventHandler InfoViewerRefreshing;
        /// <summary>
        /// Only records the time; on_activated acts on it the next time the window is activated.
        /// </summary>
        public void SignalSave(DateTime lastSaveTime)
        {
            lastTimeSaved = lastSaveTime;
        }

        public void SignalProjectClosed()
        {
            CanRefresh = false;
        }

        /// <summary>
        /// Replaces the sections with UpdatedReport but keeps options, annotations, unchecked
        /// sections, watermark and page position.
        /// </summary>
        public void Rebuild()
        {
            InfoViewerRefreshing?.Invoke(this, EventArgs.Empty);

            // If no subscriber supplied new sections, nothing changes.
            if (UpdatedReport == null) return;

            Watermark b_watermark = new Watermark();
            HeaderOptions b_hopts = new HeaderOptions();
            FooterOptions b_fopts = new FooterOptions();
            StyleEditOptions b_sopts = new StyleEditOptions();
            CoverPageOptions b_copts = new CoverPageOptions();
            ObservableCollection<SectionAnnotation> b_comments = new ObservableCollection<SectionAnnotation>(), b_img_paths = new ObservableCollection<SectionAnnotation>();
            ObservableCollection<SelectedSectionCheckBoxClass> b_name_to_report = new ObservableCollection<SelectedSectionCheckBoxClass>();
            // The snapshot goes into locals, not the backup_ fields, so the close-time comparison
            // still refers to the last load or save.
            Backup(b_watermark, b_hopts, b_fopts, b_sopts, b_copts, b_comments, b_img_paths, b_name_to_report);

            IEnumerable<XtraReport> valid = get_valid(UpdatedReport);
            // When no updated section is valid, the snapshot is discarded and the old sections
            // stay shown.
            if (valid == null || !valid.Any()) return;

            _xrs = UpdatedReport;
            // The new dictionary creates fresh entries for the new reports; RestoreLocalFromBackup
            // needs them to attach annotations to the new report objects.
            generate_dictionary(_xrs);
            generate_content_options();

            RestoreLocalFromBackup(b_hopts, b_fopts, b_sopts, b_copts, b_comments, b_img_paths, b_name_to_report);

            // Regenerated again because the restore step replaced the entries with clones of the
            // old ones; this gives fresh entries for the new reports.
            generate_dictionary(_xrs);

            // Only unchecked states are carried over, by name; sections that are new, or were
            // checked before, keep the default state of a fresh entry.
            foreach (SelectedSectionCheckBoxClass sscc in b_name_to_report.Where(sscc => !sscc.IsChecked))
            {
                var _sscc = _name_to_report.FirstOrDefault(x => x.Name == sscc.Name);
                if (_sscc != null) _sscc.IsChecked = false;

            }

            generate_content_options();

            // Kept so the reader stays on the same page when the new document is long enough.
            int currentPage = dpc.CurrentPageNumber;

            DefaultMergeableReport dmr = get_mergeable(sections_for_display());
            dpc.DocumentSource = dmr;
            RestoreNestedFromBackup(b_watermark);
            refresh();

            // Example: on page 7, a rebuilt document with 9 pages returns to page 7, while one
            // with 5 pages does not restore the old page.
            if (dpc.PageCount >= currentPage)
                dpc.CurrentPageNumber = currentPage;

            lastTimeRefreshed = DateTime.Now;
        }

        /// <summary>
        /// Returns a lazy filter over the input, or null when the input is null; an empty input
        /// gives an empty sequence.
        /// </summary>
        private static IEnumerable<XtraReport> get_valid(IEnumerable<XtraReport> xrs)
        {
            if (xrs == null) return null;
            return xrs.Where(xr => (xr is IReportSupplier) && !string.IsNullOrEmpty(xr.Name));
        }

        /// <summary>
        /// Builds a new merged document from the given sections, using the shared options and the
        /// cover page, project summary and project location taken from _xrs.
        /// </summary>
        private DefaultMergeableReport get_mergeable(IList<XtraReport> xrs)
        {
            if (xrs == null || xrs.Count == 0) return null;
            DefaultMergeableReport dmr = new DefaultMergeableReport(GetCoverPageOptions(), _sopts,
                GetDescriptionSettings(), _hopts, _fopts, GetProjectLocation());
            // The merged report's own bookmark becomes the root of the document map, under which
            // the merged sections appear.
            dmr.Bookmark = "Table of Contents";

            //add each of the reports.
            foreach (XtraReport xr in get_valid(xrs))
            {
                // Sections are merged in list order, so the order of _name_to_report sets the
                // order of the document.
                dmr.Merge(xr as IReportSupplier);
                if (xr.ControlType.Contains("TableOfContentsSection") && _sopts != null)
                {
                    TableOfContentsText toc = (xr as TableOfContentsSection).page_contents;
                    // Font sizes are a style-dependent delta plus a base. Example: if
                    // FontEnumToDelta returns 2, entries use 12 point text and the title 20 point
                    // bold.
                    float normal_sz = StyleEditOptions.FontEnumToDelta(_sopts.FontSize) + 10.0f;
                    float heading_sz = StyleEditOptions.FontEnumToDelta(_sopts.FontSize) + 18.0f;
                    toc.LevelDefault.Font = new System.Drawing.Font(_sopts.Font.ToString(), normal_sz);
                    // WPF colours from the style options are converted field by field into
                    // System.Drawing colours.
                    toc.LevelDefault.ForeColor = System.Drawing.Color.FromArgb(_sopts.DataColour.A, _sopts.DataColour.R, _sopts.DataColour.G, _sopts.DataColour.B);
                    toc.LevelTitle.ForeColor = System.Drawing.Color.FromArgb(_sopts.SectionTitleColour.A, _sopts.SectionTitleColour.R, _sopts.SectionTitleColour.G, _sopts.SectionTitleColour.B);
                    toc.LevelTitle.Font = new System.Drawing.Font(_sopts.Font.ToString(), heading_sz, System.Drawing.FontStyle.Bold);
                    toc.LevelTitle.TextAlignment = (DevExpress.XtraPrinting.TextAlignment)_sopts.HeaderAlignment;
                }
                if (xr.ControlType.Contains("CoverPage") && _sopts != null)
                {
                    LORRAVIATable summaryTable = (xr as CoverPage).summary_table;
                    // Summary table cells use the same delta with a base of 12 and are all
                    // centred.
                    float normal_sz = StyleEditOptions.FontEnumToDelta(_sopts.FontSize) + 12.0f;

                    foreach (CoverPageRow cpr in summaryTable.Controls)
                    {
                        foreach (LORRAVIACell cell in cpr.Controls)
                        {
                            cell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
                            cell.Font = new System.Drawing.Font(_sopts.Font.ToString(), normal_sz);
                        }
                    }
                }
                
                // Each section's style sheet entries are added to the merged report's style sheet;
                // a section with no style sheet is skipped because the null count makes the
                // condition false.
                for (int i = 0; i < xr.StyleSheet?.Count; i++)
                {
                    dmr.StyleSheet.Add(xr.StyleSheet[i]);
                }
            }

            dmr.applyColour();
            // Margin bands are hidden on the first page when any given section is an
            // IReportWithoutMargins.
            dmr.HideMarginBandsOnFirstPage(xrs.Any(xr => xr is IReportWithoutMargins));

            foreach (var control in dmr.GetAllControls())
            {
                // Each LORRAVIATable in the merged report has its _parentReport set to the new
                // merged report.
                LORRAVIATable rfct = control as LORRAVIATable;
                if (rfct != null)
                    rfct._parentReport = dmr;
            }

            if (_sopts != null)
            {
                foreach (XRPageBreak xrpb in dmr.GetAllPageBreaks())
                {
                    // Page break visibility follows the style option, so toggling PageBreaks needs
                    // a regen to take effect.
                    xrpb.Visible = _sopts.PageBreaks;
                }
            }

            // Re-expands the document map each time the document is created, since creating it
            // rebuilds the tree.
            dmr.AfterCreateDocument += ExpandAllDocumentMapNodes;
            return dmr;
        }

        /// <summary>
        /// Rebuilds the shown document from the checked sections, then applies the saved watermark
        /// and similar report-level options from SavePath. Dialogs, section toggles and page break
        /// toggles call it.
        /// </summary>
        private void regen()
        {
            // dpc is created by InitializeComponent; without it there is nothing to show.
            if (dpc == null) return;
            int currentPage = dpc.CurrentPageNumber;
            DefaultMergeableReport dmr = get_mergeable(sections_for_display());
            dpc.DocumentSource = dmr;
            ReportFlowPersistence.ReadNestedOptions(dpc.DocumentSource as XtraReport, SavePath);
            refresh();
            if (dpc.PageCount >= currentPage)
                dpc.CurrentPageNumber = currentPage;
        }

        /// <summary>
        /// The optional parameters let it serve as the AfterCreateDocument handler and also be
        /// called directly.
        /// </summary>
        protected void ExpandAllDocumentMapNodes(object sender = null, EventArgs e = null)
        {
            if (dpc != null)
            {
                try
                {
                    // Takes the first TreeListView among the viewer's visual children as the
                    // document map; when there is none, nothing happens.
                    TreeListView tree = (from x in dpc.GetVisualChildren().OfType<TreeListView>() select x).FirstOrDefault();
                    if (tree != null)
                    {
                        String programThemeName = Application.Current.Resources["ProgramThemeName"] as string;
                        if (programThemeName != null)
                        {
                            ThemeManager.SetThemeName(tree, programThemeName);
                        }


                        // Collapsing first stops nodes opened earlier from staying open after the
                        // expand below.
                        tree.CollapseAllNodes();
                        tree.ExpandToLevel(0);
                    }
                }
                catch(Exception)
                {
                    //ignore. shouldn't matter.
                }
            }
        }

        /// <summary>
        /// CreateDocument builds the pages of the merged report set on dpc.
        /// </summary>
        private void refresh()
        {
            (dpc?.DocumentSource as XtraReport)?.CreateDocument();
            ExpandAllDocumentMapNodes();
        }

        //goal: only assign the dictionary. No singular property/ID lookups, since that will call the checkbox and regenerate report.
        private void generate_dictionary(IList<XtraReport> xrs)
        {
            if (xrs == null || xrs.Count == 0) return;

            _name_to_report = new ObservableCollection<SelectedSectionCheckBoxClass>();
            foreach (var xr in get_valid(_xrs))
            {
                if (!_name_to_report.Any(v => v.Name == xr.Name)) //no duplicates. You can participate multiple time in a report, but reports from the project list itself should only appear once.
                    _name_to_report.Add(new SelectedSectionCheckBoxClass(xr, this));
            }
        }

        /// <summary>
        /// Binds the section check boxes to _name_to_report; this is needed again whenever
        /// generate_dictionary creates a new collection.
        /// </summary>
        private void generate_content_options()
        {
            if (ContentSections == null || _name_to_report == null) return;
            if (get_valid(_name_to_report.Select(v => v.report)) == null) return;
            ContentSections.ItemsSource = _name_to_report;
        }

        /// <summary>
        /// Returns the reports of the checked entries, in list order, for merging; null when the
        /// dictionary has not been built.
        /// </summary>
        private IList<XtraReport> sections_for_display()
        {
            if (_name_to_report == null) return null;
            //assumes all picked are valid.
            return _name_to_report.Where(v => v.IsChecked).Select(v => v.report).ToArray();
        }

        /// <summary>
        /// Opens the cover page editor modally on the live cover page options; OK closes and
        /// regenerates, Apply only regenerates, Cancel only closes.
        /// </summary>
        protected void setup_cover_page_edit_window()
        {
            if (_cpew != null) //Only permit one Cover Page window at a time.
            {
                if ((_cpew.IsVisible) || (_cpew.IsActive)) return;
            }

            _cpew = new CoverPageEditWindow(this, GetCoverPageOptions());

            //Update data on a click of OK
            _cpew.OkayClicked += on_update_from_window;
            _cpew.CancelClicked += on_cancel_update_from_window;
            _cpew.ApplyClicked += on_apply_from_window;
            _cpew.ShowDialog();

        }

        private void CoverPageEditButton_ItemClick(object sender, ItemClickEventArgs e)
        {
            setup_cover_page_edit_window();
        }

        /// <summary>
        /// Returns null unless exactly one section implements ICoverPage; the cover page backup,
        /// restore and save code all use this.
        /// </summary>
        public CoverPageOptions GetCoverPageOptions()
        {
            if (_xrs == null || _xrs.Count(xr => xr is ICoverPage) != 1)
                return null;
            return (_xrs.SingleOrDefault(xr => xr is ICoverPage) as ICoverPage).Options;
        }

        /// <summary>
        /// Builds the title and author used by the merged report from the project summary section;
        /// null when there is none.
        /// </summary>
        public DescriptionSettings GetDescriptionSettings()
        {
            IProjectSummary ip = _xrs.SingleOrDefault(xr => xr is IProjectSummary) as IProjectSummary;
            if (ip != null)
            {
                DescriptionSettings ds = new SeldaDor.DescriptionSettings(ip.ProjectTitle);
                ds.author = ip.ProjectAuthor;
                return ds;
            }
            return null;
        }

        /// <summary>
        /// The project summary's location wins over the location passed to the constructor when it
        /// is not empty.
        /// </summary>
        public string GetProjectLocation()
        {
            IProjectSummary ip = _xrs.SingleOrDefault(xr => xr is IProjectSummary) as IProjectSummary;
            if (!string.IsNullOrEmpty(ip?.ProjectLocation))
                return ip.ProjectLocation;
            return ProjLocation;
        }

        /* Make sure we dont open a HF edit window when there is still an open one. */
        protected void setup_header_edit_window()
        {
            if (_hfew != null) //Only permit one Header/Footer window at a time.
            {
                if ((_hfew.IsVisible) || (_hfew.IsActive)) return;
            }

            // Gets the same header and footer objects used by the merged report, so regen applies
            // whatever the window changed in them.
            _hfew = new HeaderFooterEditWindow(this, _hopts, _fopts);

            //Update data on a click of OK
            _hfew.OkayClicked += on_update_from_window;
            _hfew.CancelClicked += on_cancel_update_from_window;
            _hfew.ApplyClicked += on_apply_from_window;
            _hfew.ShowDialog();

        }

        private void HeaderFooterEdit_ItemClick(object sender, ItemClickEventArgs e)
        {
            setup_header_edit_window();
        }

        protected void setup_insert_comment_dialog()
        {
            if (_cd != null) //Only permit one comment dialog at a time.
            {
                if ((_cd.IsVisible) || (_cd.IsActive)) return;
            }

            IList<IAnnotatedReport> valid = sections_for_annotation();
            if (valid == null || _comments == null) return;

            // The dialog gets every annotatable section, checked or not, and the live comment
            // collection.
            _cd = new InsertCommentDialog(this, valid, _comments);

            //Update data on a click of OK
            _cd.OkayClicked += on_update_comments;
            _cd.CancelClicked += on_cancel_update_from_window;
            _cd.ShowDialog();
        }

        /// <summary>
        /// Clears the comments of every annotatable section, then adds each dialog entry to the
        /// section with the same name; entries with no matching section are dropped. It ends by
        /// closing the dialog and regenerating.
        /// </summary>
        private void on_update_comments(object sender, PropertyChangedEventArgs e)
        {
            if (_name_to_report == null || _cd?.Collection == null)
            {
                on_cancel_update_from_window(sender, e);
            }

            IList<IAnnotatedReport> valid = sections_for_annotation();
            if (valid == null) return;

            foreach (IAnnotatedReport r in valid)
            {
                r?.ClearComments();
            }

            foreach (SectionAnnotation item in _cd.Collection)
            {
                if (item != null)
                {
                    SelectedSectionCheckBoxClass sscc = _name_to_report?.FirstOrDefault(v => v.Name == item.Name);
                    (sscc?.report as IAnnotatedReport)?.AddComment(item.Data);
                }
            }

            on_update_from_window(sender, e);
        }

        private void Comments_ItemClick(object sender, ItemClickEventArgs e)
        {
            setup_insert_comment_dialog();
        }

        protected void setup_insert_image_dialog()
        {
            if (_id != null) //Only permit one image dialog at a time.
            {
                if ((_id.IsVisible) || (_id.IsActive)) return;
            }

            IList<IAnnotatedReport> valid = sections_for_annotation();
            if (valid == null || _img_paths == null) return;

            _id = new InsertImagesDialog(this, valid, _img_paths);

            //Update data on a click of OK
            _id.OkayClicked += on_update_img_paths;
            _id.CancelClicked += on_cancel_update_from_window;
            _id.ShowDialog();
        }

        /// <summary>
        /// Same flow as on_update_comments, for image paths instead of comments.
        /// </summary>
        private void on_update_img_paths(object sender, PropertyChangedEventArgs e)
        {
            if (_name_to_report == null || _id?.Collection == null)
            {
                on_cancel_update_from_window(sender, e);
            }

            IList<IAnnotatedReport> valid = sections_for_annotation();
            if (valid == null) return;

            foreach (IAnnotatedReport r in valid)
            {
                r?.ClearImagePaths();
            }

            foreach (SectionAnnotation item in _id.Collection)
            {
                if (item != null)
                {
                    SelectedSectionCheckBoxClass sscc = _name_to_report?.FirstOrDefault(v => v.Name == item.Name);
                    (sscc?.report as IAnnotatedReport)?.AddImagePath(item.Data);
                }
            }

            on_update_from_window(sender, e);
        }

        private void Images_ItemClick(object sender, ItemClickEventArgs e)
        {
            setup_insert_image_dialog();
        }

        /// <summary>
        /// Includes every entry whose report is an IAnnotatedReport, whether or not it is checked.
        /// </summary>
        private IList<IAnnotatedReport> sections_for_annotation()
        {
            if (_name_to_report == null) return null;
            return _name_to_report.Where(v => v.report is IAnnotatedReport).Select(v => v.report as IAnnotatedReport).ToArray();
        }


        /* Edit Report Style */
        protected void setup_style_edit_window()
        {
            if (_sew != null) //Only permit one Style window at a time.
            {
                if ((_sew.IsVisible) || (_sew.IsActive)) return;
            }

            // Opened without ShowDialog, so the preview can stay in use while styles are edited.
            _sew = new StyleEditWindow(this, _sopts);

            //Update data on a click of OK
            _sew.OkayClicked += on_update_from_window;
            _sew.CancelClicked += on_cancel_update_from_window;
            _sew.ApplyClicked += on_apply_from_window;
            _sew.Show();

        }

        private void Styleoptions_ItemClick(object sender, ItemClickEventArgs e)
        {
            setup_style_edit_window();
        }

        /* Expand Selector for pagebreaks in file. */
        private void SectionSelector_ItemClick(object sender, ItemClickEventArgs e)
        {
            ContentSelectorPanel.IsExpanded = !ContentSelectorPanel.IsExpanded;
        }
        private void PageBreaks_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_sopts != null)  //shouldn't be null;
            {
                // Flips the option and regenerates, because get_mergeable sets page break
                // visibility only when it builds the document.
                _sopts.PageBreaks = !_sopts.PageBreaks;
                NotifyPropertyChanged("PageBreaks");
                regen();
            }
        }

        /* PROPERTIES AND HELPERS */
        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Refresh_ItemClick(object sender, EventArgs e)
        {
            Rebuild();
        }

        /// <summary>
        /// The merged document currently shown, or null when nothing has been built.
        /// </summary>
        public DefaultMergeableReport Report
        {
            get { return this.dpc?.DocumentSource as DefaultMergeableReport; }
        }

        //master enumlist for constructing output in the reports, and UI.
        //Sections that the user wants to include, NOT all the sections
        private ObservableCollection<SelectedSectionCheckBoxClass> _name_to_report //always be backawrds compatible
        {
            get;
            set;
        }

        public static ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null) _saveCommand = new RoutedCommand();
                return _saveCommand;
            }
        }

        private void can_save(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Saves all options and then updates the snapshot, so closing afterwards prompts only if
        /// something changed since the save.
        /// </summary>
        private void on_save(object sender, EventArgs e)
        {
            ReportFlowPersistence.SaveOptions(SavePath, _name_to_report, GetCoverPageOptions(), _hopts, _fopts, _sopts, _comments, _img_paths, dpc);
            UpdateBackups();
        }

        /// <summary>
        /// Finds the entry by the check box's text, so section names must match the displayed
        /// labels; it updates the entry and regenerates.
        /// </summary>
        private void on_selected_content_changed(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null) return;
            string txt = cb.Content as string;
            if (txt == null) return;

            if (_name_to_report != null)
            {
                SelectedSectionCheckBoxClass found = _name_to_report.FirstOrDefault(v => v.Name == txt);
                if (found != null)
                {
                    found.IsChecked = cb.IsChecked.Value;
                    regen();
                }
            }
        }

        private void on_apply_from_window(object sender, PropertyChangedEventArgs e)
        {
            regen();
        }

        /// <summary>
        /// Closes the sending window and then applies its changes.
        /// </summary>
        private void on_update_from_window(object sender, PropertyChangedEventArgs e)
        {
            on_cancel_update_from_window(sender, e);
            regen();
        }

        /// <summary>
        /// Closes the window that contains the sender; senders without a window ancestor are
        /// ignored.
        /// </summary>
        private void on_cancel_update_from_window(object sender, PropertyChangedEventArgs e)
        {
            find_window(sender)?.Close();
        }

        public bool IsOpen { get; private set; }

        /// <summary>
        /// Only a real change raises the notification and switches the tooltip between the enabled
        /// and disabled hints.
        /// </summary>
        public bool CanRefresh
        {
            get { return _canRefresh; }
            set
            {
                if (value != _canRefresh)
                {
                    _canRefresh = value;
                    NotifyPropertyChanged("CanRefresh");
                    if (CanRefresh)
                        RefreshButtonToolTip = REFRESH_BUTTON_ENBABLED_HINT;
                    else
                        RefreshButtonToolTip = REFRESH_BUTTON_DISABLED_HINT;
                }
            }
        }

        public String RefreshButtonToolTip
        {
            get { return _refreshButtonToolTip; }
            set
            {
                if (_refreshButtonToolTip != value)
                {
                    _refreshButtonToolTip = value;
                    NotifyPropertyChanged("RefreshButtonToolTip");
                }
            }
        }

        public bool IsPageBreaksOn //for two way binding.
        {
            // Reports true when no style options exist.
            get { return (_sopts == null) || (_sopts.PageBreaks); }
            set { if (_sopts != null) { _sopts.PageBreaks = value; NotifyPropertyChanged("IsPageBreaksOn"); } }
        }

        protected bool IsSectionsSelectorVisible
        {
            get { return ContentSections != null && (ContentSections.Visibility == Visibility.Visible); }
        }

        /// <summary>
        /// Walks up the logical Parent chain until it finds a Window; returns null at the root or
        /// for a sender that is not a FrameworkElement.
        /// </summary>
        private static Window find_window(Object obj)
        {
            if (obj == null) return null;
            if (obj is Window) return (Window)obj;
            return find_window((obj as FrameworkElement)?.Parent);
        }

        private void ContentSelectorPanel_Expanded(object sender, RoutedEventArgs e)
        {
            // Keeps the visibility toggle button in step with the panel's expanded state.
            SectionVisibilityButton.IsChecked = (sender as Expander)?.IsExpanded;
        }

        /// <summary>
        /// Releases only the backup watermark; on_closed calls it after the user answers Yes or No.
        /// </summary>
        public virtual void Dispose()
        {
            backup_watermark?.Dispose();
        }
    }
}
