/*
 * Holds a report's cover-page settings and the WPF screens that edit them. CoverPageOptions stores
 * the show flags, the alignments, the image paths and three text strings. Its setters raise
 * PropertyChanged, so controls bound through CoverPageEditControl.Options, which becomes the
 * DataContext of CoverPageGrid, stay in step with it. It also keeps a separate snapshot that
 * RestoreDefault copies back, and it writes and reads itself as named XObjectElement items.
 * CoverPageEditWindow hosts the control and hands its button clicks to the caller as events, and
 * EditCustomText is a small text dialog.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System.Globalization;
using System.IO;

using DevExpress.XtraPrinting;
using SeldaDor;

namespace ReportFlow
{
    /// <summary>
    /// Base for editable option sets that keep a snapshot to reset to. A subclass fills _backup
    /// (CoverPageOptions does it in SaveDefault) and defines CopyFrom, which RestoreDefault uses to
    /// copy the snapshot back into this object.
    /// </summary>
    public abstract class EditOptionsBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Separate instance holding the saved defaults, so later edits to this object do not
        /// change it.
        /// </summary>
        protected EditOptionsBase _backup;
        public abstract void CopyFrom(EditOptionsBase eob);

        public EditOptionsBase()
        {
        }

        /// <summary>
        /// Copies the snapshot back through the subclass's property setters, so bound controls are
        /// notified for each value that differs from the snapshot.
        /// </summary>
        public void RestoreDefault()
        {
            CopyFrom(_backup);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills propertyName only when a property calls this with no argument;
        /// the setters in this file pass their names explicitly.
        /// </summary>
        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class CoverPageOptions : EditOptionsBase, ISaveRestoreDefaults
    {
        public CoverPageOptions() : base()
        {
            Default();
        }
        /// <summary>
        /// Copy constructor used by SaveDefault to build the snapshot. It does not call Default, so
        /// the copy's own _backup stays null. If other is null, CopyFrom returns early and the copy
        /// keeps its field initializers: false flags, placeholder image paths and null texts.
        /// </summary>
        public CoverPageOptions(CoverPageOptions other) : base()
        {
            CopyFrom(other);
        }
        public override void CopyFrom(EditOptionsBase eob)
        {
            CoverPageOptions cpo;
            // Anything that is not a CoverPageOptions, including null, leaves this object
            // unchanged. CompanyName is not among the copied values, so snapshots and
            // RestoreDefault leave it as it is.
            if ((cpo = eob as CoverPageOptions) is null) { return; }
            UseCompanyLogo = cpo.UseCompanyLogo;
            UseCoverImage = cpo.UseCoverImage;
            UseTextBox1 = cpo.UseTextBox1;
            UseTextBox2 = cpo.UseTextBox2;
            UseTextBox3 = cpo.UseTextBox3;
            CompanyLogoAlignment = cpo.CompanyLogoAlignment;
            CoverImageAlignment = cpo.CoverImageAlignment;
            CompanyLogoFilePath = cpo.CompanyLogoFilePath;
            CoverImageFilePath = cpo.CoverImageFilePath;
            TextBox1 = cpo.TextBox1;
            TextBox2 = cpo.TextBox2;
            TextBox3 = cpo.TextBox3;
        }

        /// <summary>
        /// Sets every shown part on, with the logo at Left, the image at Center, and empty paths
        /// and texts. It then replaces the snapshot, so these become the values that RestoreDefault
        /// returns to and any earlier SaveDefault is discarded.
        /// </summary>
        public void Default()
        {
            UseCompanyLogo = true;
            UseCoverImage = true;
            UseTextBox1 = true;
            UseTextBox2 = true;
            UseTextBox3 = true;
            CompanyLogoAlignment = CoverPageEditControl.CompanyLogoAlignmentEnum.Left;
            CoverImageAlignment = CoverPageEditControl.CoverImageAlignmentEnum.Center;
            CompanyLogoFilePath = "";
            CoverImageFilePath = "";
            TextBox1 = "";
            TextBox2 = "";
            TextBox3 = "";

            SaveDefault();
        }

        /// <summary>
        /// Makes the current values the new reset point by storing an independent copy. Later edits
        /// to this object therefore leave the snapshot alone.
        /// </summary>
        public void SaveDefault()
        {
            _backup = new CoverPageOptions(this);
        }

        /// <summary>
        /// Compares the same twelve values that CopyFrom copies, with strings compared by content;
        /// CompanyName plays no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            if (!(obj is CoverPageOptions cpo)) { return false; }

            return UseCompanyLogo == cpo.UseCompanyLogo &&
                   UseCoverImage == cpo.UseCoverImage &&
                   UseTextBox1 == cpo.UseTextBox1 &&
                   UseTextBox2 == cpo.UseTextBox2 &&
                   UseTextBox3 == cpo.UseTextBox3 &&
                   CompanyLogoAlignment == cpo.CompanyLogoAlignment &&
                   CoverImageAlignment == cpo.CoverImageAlignment &&
                   CompanyLogoFilePath == cpo.CompanyLogoFilePath &&
                   CoverImageFilePath == cpo.CoverImageFilePath &&
                   TextBox1 == cpo.TextBox1 &&
                   TextBox2 == cpo.TextBox2 &&
                   TextBox3 == cpo.TextBox3;
        }

        /// <summary>
        /// Hashes only the flags, the alignments and the texts, leaving out the two file paths.
        /// Because this is a subset of what Equals compares, two equal objects still get equal
        /// hashes.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hc = new HashCode();
            hc.Add(UseCompanyLogo);
            hc.Add(UseCoverImage);
            hc.Add(UseTextBox1);
            hc.Add(UseTextBox2);
            hc.Add(UseTextBox3);
            hc.Add(CompanyLogoAlignment);
            hc.Add(CoverImageAlignment);
            hc.Add(TextBox1);
            hc.Add(TextBox2);
            hc.Add(TextBox3);
            return hc.ToHashCode();
        }

        /// <summary>
        /// Unlike the other values, this one is not copied, compared, saved or set by Default.
        /// </summary>
        public string CompanyName
        {
            get { return company_name; }
            set { if (company_name != value) { company_name = value; NotifyPropertyChanged("CompanyName");  } }
        }
        /// <summary>
        /// Each setter stores and notifies only when the value really changes. Assigning the same
        /// value again from CopyFrom or fromXML raises no PropertyChanged.
        /// </summary>
        public bool UseCompanyLogo
        {//boolean to determine whether to display the company logo on the cover page
            get { return _use_company_logo; }
            set { if (_use_company_logo != value) { _use_company_logo = value; NotifyPropertyChanged("UseCompanyLogo"); } }
        }
        public bool UseCoverImage
        {//boolean to determine whether to display the cover image on the cover page
            get { return _use_cover_image; }
            set { if (_use_cover_image != value) { _use_cover_image = value; NotifyPropertyChanged("UseCoverImage"); } }
        }
        public bool UseTextBox1
        {//boolean to determine whether to display textbox1
            get { return _use_text_box_1; }
            set { if (_use_text_box_1 != value) { _use_text_box_1 = value; NotifyPropertyChanged("UseTextBox1"); } }
        }
        public bool UseTextBox2
        {//boolean to determine whether to display textbox2
            get { return _use_text_box_2; }
            set { if (_use_text_box_2 != value) { _use_text_box_2 = value; NotifyPropertyChanged("UseTextBox2"); } }
        }
        public bool UseTextBox3
        {//boolean to determine whether to display textbox3
            get { return _use_text_box_3; }
            set { if (_use_text_box_3 != value) { _use_text_box_3 = value; NotifyPropertyChanged("UseTextBox3"); } }
        }
        public CoverPageEditControl.CompanyLogoAlignmentEnum CompanyLogoAlignment
        {//company logo position option
            get { return _company_logo_alignment; }
            set { if (_company_logo_alignment != value) { _company_logo_alignment = value; NotifyPropertyChanged("CompanyLogoAlignment"); } }
        }
        public CoverPageEditControl.CoverImageAlignmentEnum CoverImageAlignment
        {//cover image position option
            get { return _cover_image_alignment; }
            set { if (_cover_image_alignment != value) { _cover_image_alignment = value; NotifyPropertyChanged("CoverImageAlignment"); } }
        }
        public string CompanyLogoFilePath
        {//File path for the company logo
            get { return _company_logo_file_path; }
            set { if (_company_logo_file_path != value) { _company_logo_file_path = value; NotifyPropertyChanged("CompanyLogoFilePath"); } }
        }
        public string CoverImageFilePath
        {//File path for the cover image
            get { return _cover_image_file_path; }
            set { if (_cover_image_file_path != value) { _cover_image_file_path = value; NotifyPropertyChanged("CoverImageFilePath"); } }
        }
        public string TextBox1
        {//String containing the text we wish to display
            get { return _text_box1; }
            set { if (_text_box1 != value) { _text_box1 = value; NotifyPropertyChanged("TextBox1"); } }
        }
        public string TextBox2
        {//String containing the text we wish to display
            get { return _text_box2; }
            set { if (_text_box2 != value) { _text_box2 = value; NotifyPropertyChanged("TextBox2"); } }
        }
        public string TextBox3
        {//String containing the text we wish to display
            get { return _text_box3; }
            set { if (_text_box3 != value) { _text_box3 = value; NotifyPropertyChanged("TextBox3"); } }
        }

        #region XML save and load
        /// <summary>
        /// Always writes the five flags and two alignments. Each string is written only when it is
        /// not null, so a null text box leaves no item under its key. Returns the same parent it
        /// received.
        /// </summary>
        public XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            xParent.Item("UseCompanyLogo", UseCompanyLogo);
            xParent.Item("UseCoverImage", UseCoverImage);
            xParent.Item("UseTextBox1", UseTextBox1);
            xParent.Item("UseTextBox2", UseTextBox2);
            xParent.Item("UseTextBox3", UseTextBox3);
            xParent.Item("CompanyLogoAlignment", CompanyLogoAlignment);
            xParent.Item("CoverImageAlignment", CoverImageAlignment);
            if (!(CompanyLogoFilePath is null)) { xParent.Item("CompanyLogoFilePath", CompanyLogoFilePath); }
            if (!(CoverImageFilePath is null)) { xParent.Item("CoverImageFilePath", CoverImageFilePath); }
            if (!(TextBox1 is null)) { xParent.Item("TextBox1", TextBox1); }
            if (!(TextBox2 is null)) { xParent.Item("TextBox2", TextBox2); }
            if (!(TextBox3 is null)) { xParent.Item("TextBox3", TextBox3); }
            return xParent;
        }
        /// <summary>
        /// Reads each value under the key name that toXML writes and assigns it through the
        /// setters, so bound controls refresh for the values that change. Each call also receives
        /// the current value. The snapshot is not touched, so RestoreDefault after a load returns
        /// to the earlier defaults, not to the loaded values.
        /// </summary>
        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            UseCompanyLogo = xParent.Item("UseCompanyLogo", UseCompanyLogo);
            UseCoverImage = xParent.Item("UseCoverImage", UseCoverImage);
            UseTextBox1 = xParent.Item("UseTextBox1", UseTextBox1);
            UseTextBox2 = xParent.Item("UseTextBox2", UseTextBox2);
            UseTextBox3 = xParent.Item("UseTextBox3", UseTextBox3);
            CompanyLogoAlignment = xParent.Item("CompanyLogoAlignment", CompanyLogoAlignment);
            CoverImageAlignment = xParent.Item("CoverImageAlignment", CoverImageAlignment);
            CompanyLogoFilePath = xParent.Item("CompanyLogoFilePath", CompanyLogoFilePath);
            CoverImageFilePath = xParent.Item("CoverImageFilePath", CoverImageFilePath);
            TextBox1 = xParent.Item("TextBox1", TextBox1);
            TextBox2 = xParent.Item("TextBox2", TextBox2);
            TextBox3 = xParent.Item("TextBox3", TextBox3);
        }
        #endregion

        private string company_name;
        private bool _use_company_logo;
        private bool _use_cover_image;
        private bool _use_text_box_1;
        private bool _use_text_box_2;
        private bool _use_text_box_3;
        private CoverPageEditControl.CompanyLogoAlignmentEnum _company_logo_alignment;
        private CoverPageEditControl.CoverImageAlignmentEnum _cover_image_alignment;
        /// <summary>
        /// Placeholder paths are replaced by Default in the parameterless constructor. They only
        /// last in a copy built from a null source.
        /// </summary>
        private string _company_logo_file_path = "Default Dallatix Logo";
        private string _cover_image_file_path = "Default Cover Image";
        private string _text_box1;
        private string _text_box2;
        private string _text_box3;
    }
    public partial class CoverPageEditWindow : Window
    {
        /// <summary>
        /// Owner is set before InitializeComponent, and theming is applied only when the
        /// application resources hold a string theme name or a SolidColorBrush. Passing opts to the
        /// hosted control makes it the grid's DataContext with no copy, so every edit changes the
        /// caller's object at once. Undoing on Cancel is therefore the caller's job.
        /// </summary>
        public CoverPageEditWindow(Window parent, CoverPageOptions opts)
        {
            Owner = parent;
            InitializeComponent();
            if (Application.Current.Resources["ProgramThemeName"] is string themeName)
            {
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(CancelButton, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(OkayButton, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(ApplyButton, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(ResetButton, themeName);
            }
            if (Application.Current.Resources["ProgramThemeColor"] is SolidColorBrush brush)
            {
                this.Background = brush;
            }
            CPEC.Options = opts;
        }

        /// <summary>
        /// The click events reuse PropertyChangedEventHandler and send this window as sender with
        /// null event args. None of the button handlers closes the window itself.
        /// </summary>
        public event PropertyChangedEventHandler OkayClicked;
        private void OkayButton_Click(object sender, RoutedEventArgs e)
        {
            OkayClicked?.Invoke(this, null);
        }

        public event PropertyChangedEventHandler CancelClicked;
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            CancelClicked?.Invoke(this, null);
        }

        public event PropertyChangedEventHandler ApplyClicked;
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            ApplyClicked?.Invoke(this, null);
        }
        /// <summary>
        /// Makes whatever is now in the editor the values that the Reset button returns to.
        /// </summary>
        private void SaveDefaultButton_Click(object sender, RoutedEventArgs e)
        {
            if (CPEC?.Options != null) { CPEC?.Options?.SaveDefault(); }
        }

        /// <summary>
        /// Puts back the last saved snapshot, which after construction is the state Default set.
        /// </summary>
        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            if (CPEC?.Options != null) { CPEC?.Options?.RestoreDefault(); }
        }
    }

    public partial class CoverPageEditControl : UserControl, ICoverPage
    {
        #region Alignment Enums for UI (XAML)
        public enum CompanyLogoAlignmentEnum
        {
            [DescriptionWithFileLabel("At Top Left", "At Top Left")]
            Left,
            [DescriptionWithFileLabel("At Top Center", "At Top Center")]
            Center,
            [DescriptionWithFileLabel("At Top Right", "At Top Right")]
            Right
        }
        public enum CoverImageAlignmentEnum
        {
            [DescriptionWithFileLabel("At Center Left", "At Center Left")]
            Left,
            [DescriptionWithFileLabel("At Center", "At Center")]
            Center,
            [DescriptionWithFileLabel("At Center Right", "At Center Right")]
            Right
        }
        /// <summary>
        /// Maps the logo choice to a DevExpress ImageAlignment, always vertically in the middle.
        /// Center gives MiddleCenter and Right gives MiddleRight. Left, and any value outside the
        /// enum such as (CompanyLogoAlignmentEnum)7, falls to MiddleLeft.
        /// </summary>
        public static ImageAlignment Convert(CompanyLogoAlignmentEnum e)
        {
            switch (e)
            {
                case CompanyLogoAlignmentEnum.Center:
                    {
                        return ImageAlignment.MiddleCenter;
                    }
                case CompanyLogoAlignmentEnum.Right:
                    {
                        return ImageAlignment.MiddleRight;
                    }
                default:
                    {
                        return ImageAlignment.MiddleLeft;
                    }
            }
        }
        /// <summary>
        /// Same mapping for the cover image, except that the default case is MiddleCenter. Center
        /// and any undefined value both end up centred.
        /// </summary>
        public static ImageAlignment Convert(CoverImageAlignmentEnum e)
        {
            switch (e)
            {
                case CoverImageAlignmentEnum.Left:
                    {
                        return ImageAlignment.MiddleLeft;
                    }
                case CoverImageAlignmentEnum.Right:
                    {
                        return ImageAlignment.MiddleRight;
                    }
                default:
                    {
                        return ImageAlignment.MiddleCenter;
                    }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Chains to the parameterless constructor first, so InitializeComponent has created
        /// CoverPageGrid before the Options setter assigns its DataContext.
        /// </summary>
        public CoverPageEditControl(CoverPageOptions cpo) : this()
        {
            Options = cpo;
        }

        /// <summary>
        /// Applies the application theme to each named editor control only when the resources hold
        /// a string theme name, and sets the background only when they hold a SolidColorBrush.
        /// </summary>
        public CoverPageEditControl()
        {
            InitializeComponent();
            if (Application.Current.Resources["ProgramThemeName"] is string themeName)
            {
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(TextBox1, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(TextBox2, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(TextBox3, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(Text1CheckBox, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(Text2CheckBox, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(Text3CheckBox, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(CoverImageCheckBox, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(CoverImageComboBox, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(CompanyLogoCheckBox, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(CompanyLogoComboBox, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(CompanyLogoFile, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(CoverImageFile, themeName);
            }
            if (Application.Current.Resources["ProgramThemeColor"] is SolidColorBrush brush)
            {
                this.Background = brush;
            }
        }
        #endregion

        /// <summary>
        /// Stores whatever path the picker returns. If no Options was assigned, the getter creates
        /// one here, but that new object is not bound to the grid.
        /// </summary>
        private void CompanyLogoFile_Click(object sender, RoutedEventArgs e)
        {
            Options.CompanyLogoFilePath = XtraReportUtility.GetImageFilePath();
        }

        private void CoverImageFile_Click(object sender, RoutedEventArgs e)
        {
            Options.CoverImageFilePath = XtraReportUtility.GetImageFilePath();
        }

        #region ICoverPage Interface
        /// <summary>
        /// Backing field; it stays null until Options is set or first read.
        /// </summary>
        private CoverPageOptions _options;
        public CoverPageOptions Options
        {
            // Creates a default set lazily on first read. That instance is not made the grid's
            // DataContext.
            get
            {
                if (_options == null)
                    _options = new CoverPageOptions();
                return _options;
            }
            // Rebinds the grid to the new object, so every binding inside CoverPageGrid now reads
            // and writes it. Setting null clears the DataContext, and the next read then creates a
            // fresh unbound set.
            set
            {
                _options = value;
                CoverPageGrid.DataContext = _options;
            }
        }
        #endregion
    }

    public partial class EditCustomText : Window
    {
        /// <summary>
        /// A null or empty txt leaves the text box with whatever the XAML gives it.
        /// </summary>
        public EditCustomText(Window parent, string txt = null)
        {
            Owner = parent;
            InitializeComponent();
            if (Application.Current.Resources["ProgramThemeName"] is string themeName)
            {
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(OkayButton, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(CancelButton, themeName);
                DevExpress.Xpf.Core.ThemeManager.SetThemeName(CustomTextbox, themeName);
            }
            if (Application.Current.Resources["ProgramThemeColor"] is SolidColorBrush brush)
            {
                this.Background = brush;
            }
            if (!string.IsNullOrEmpty(txt)) { CustomText = txt; }
        }
        public string CustomText
        {
            get { return CustomTextbox.Text; }
            // Null becomes an empty string, so Text is never assigned null through this property.
            set { CustomTextbox.Text = string.IsNullOrEmpty(value) ? "" : value; }
        }
        /// <summary>
        /// The caller reads this after the dialog closes. It is true only when Okay was pressed;
        /// closing the window any other way leaves it false.
        /// </summary>
        public bool OK = false;

        private void OkayButton_Click(object sender, RoutedEventArgs e)
        {
            OK = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            OK = false;
            this.Close();
        }
    }

    public class FilePathToFileNameConverter : IValueConverter
    {
        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Shows only the name of a file that exists, for example an existing path ending in
            // logo.png shows as logo.png. A null value, a non-string value or a path to no
            // existing file shows the placeholder text instead.
            if (value is string path && File.Exists(path))
            {
                var fileName = Path.GetFileName(path);
                // An empty name returns UnsetValue, which makes WPF use the binding's fallback
                // value.
                if (string.IsNullOrEmpty(fileName))
                    return DependencyProperty.UnsetValue;

                return fileName;
            }
            else
                return "Default Dallatix Image";
        }

        /// <summary>
        /// Returns null for any input; a shown file name is never turned back into a path.
        /// </summary>
        public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
