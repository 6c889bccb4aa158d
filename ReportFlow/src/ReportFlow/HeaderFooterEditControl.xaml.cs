/**********************************************************************************
 * File Name: HeaderFooterEditControl.xaml.cs
 * Description: provides the header footer edit control
 * Dependencies: C#
 * 
 * 
 * Other Source Files: n/a
 * Known Issues: n/a
*/

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SeldaDor;
using ReportFlow;
using static ReportFlow.HeaderFooterEditControl;
using DevExpress.Xpf.Core;

namespace ReportFlow
{
    /// <summary>
    /// Interaction logic for HeaderFooterEditControl.xaml
    /// </summary>
    /// 

    public partial class HeaderFooterEditControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Only the Options setter raises this in this class, so listeners learn when a different
        /// options object is attached, not when a value inside it changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name when no argument is given; the
        /// Options setter passes "Options" explicitly, which yields the same string.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        // contructor
        public HeaderFooterEditControl(HeaderFooterOptionsBase opts) : this() 
        { 
            // Chaining to the default constructor first means InitializeComponent and theming run
            // before the options are attached, so the named controls already exist when Options
            // changes.
            Options = opts;
        }

        // default constructor
        public HeaderFooterEditControl()
        {
            // Must run first: it creates LeftComboBox and the other named elements that the theme
            // calls below reference.
            InitializeComponent();

            // global theme
            string color = Application.Current.Resources["ProgramThemeName"] as string;
            // The theme is applied only when the resource holds a string; a missing key or a value
            // of another type leaves each control on its default theme.
            if (color != null)
            {
                ThemeManager.SetThemeName(LeftComboBox, color);
                ThemeManager.SetThemeName(MiddleComboBox, color);
                ThemeManager.SetThemeName(RightComboBox, color);

                ThemeManager.SetThemeName(LeftRightRadioButton, color);
                ThemeManager.SetThemeName(LeftMiddleRightRadioButton, color);

                ThemeManager.SetThemeName(LineCheckBox, color);

                ThemeManager.SetThemeName(EditLeftCustomButton, color);
                ThemeManager.SetThemeName(EditMiddleCustomButton, color);
                ThemeManager.SetThemeName(EditRightCustomButton, color);
            }

            // Likewise the background is replaced only when the resource is a SolidColorBrush; any
            // other brush type or a missing key keeps the XAML background.
            SolidColorBrush brush = Application.Current.Resources["ProgramThemeColor"] as SolidColorBrush;
            if (brush != null)
            {
                this.Background = brush;
            }
        }

        // main object property
        public HeaderFooterOptionsBase Options
        {
            get
            {
                // Lazy creation means the getter never returns null: reading Options before one is
                // assigned, or after null is assigned, yields a fresh instance with the base
                // defaults (LeftRight layout, all fields None, divider on, empty custom text).
                if (_options == null)
                {
                    _options = new HeaderFooterOptionsBase();
                }
                return _options;
            }
            set
            {
                // The reference is stored as given, so the control edits the caller's object
                // directly rather than a copy.
                _options = value;
                NotifyPropertyChanged("Options");
            }
        }
        private HeaderFooterOptionsBase _options = null;

        //
        // radio buttons
        //

        public enum LayoutOptionsEnum
        {
            /// <summary>
            /// LeftRight is declared first, so it is the value 0 that an unassigned layout field
            /// holds.
            /// </summary>
            [DescriptionWithFileLabel("Left Right", "Left Right")]  LeftRight,
            [DescriptionWithFileLabel("Left Middle Right", "Left Middle Right")]  LeftMiddleRight,
        }

        //
        // comboboxes
        //

        public enum FieldOptionsEnum
        {
            /// <summary>
            /// None is declared first, giving 0, so a field of this type that was never set reads
            /// as None.
            /// </summary>
            [DescriptionWithFileLabel("None", "None")] None,
            [DescriptionWithFileLabel("Project Name", "Project Name")] ProjectName,
            [DescriptionWithFileLabel("File Name", "File Name")] FileName,
            [DescriptionWithFileLabel("Author", "Author")] Author,
            [DescriptionWithFileLabel("Company Logo", "Company Logo")] CompanyLogo,
            [DescriptionWithFileLabel("File Path", "File Path")] FilePath,
            [DescriptionWithFileLabel("Page", "Page")] Page,
            [DescriptionWithFileLabel("Date", "Date")] Date,
            [DescriptionWithFileLabel("Custom Text", "Custom Text")] CustomText
        };

        //
        // edit buttons
        //

        private void EditLeftCustomButton_Click(object sender, RoutedEventArgs e)
        {
            // Parent is cast with as, so a parent that is not a Window passes null as the owner;
            // the current custom text seeds the dialog, which is shown modally.
            var dlg = new EditCustomText(Parent as Window, Options.CustomLeft);
            dlg.ShowDialog();
            // The text is copied back only when the dialog reports OK, so cancelling leaves
            // CustomLeft unchanged; CustomLeft is a plain field, so this assignment raises no
            // PropertyChanged.
            if (dlg.OK && Options != null)
            {
                Options.CustomLeft = dlg.CustomText;
            }
        }

        /// <summary>
        /// Same flow as the left button, applied to CustomMiddle.
        /// </summary>
        private void EditMiddleCustomButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new EditCustomText(Parent as Window, Options.CustomMiddle);
            dlg.ShowDialog();
            if (dlg.OK && Options != null)
            {
                Options.CustomMiddle = dlg.CustomText;
            }
        }

        /// <summary>
        /// Same flow as the left button, applied to CustomRight.
        /// </summary>
        private void EditRightCustomButton_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new EditCustomText(Parent as Window, Options.CustomRight);
            dlg.ShowDialog();
            if (dlg.OK && Options != null)
            {
                Options.CustomRight = dlg.CustomText;
            }
        }
    }
}
