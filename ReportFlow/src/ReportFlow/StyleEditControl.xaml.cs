/**********************************************************************************
 * File Name: StyleEditControl.xaml.cs
 * Description: control to provide the style on edit report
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
using SeldaDor;
using static ReportFlow.StyleEditControl;
using DevExpress.Xpf.Core;

namespace ReportFlow
{
    /// <summary>
    /// Interaction logic for StyleEditControl.xaml
    /// </summary>
    public partial class StyleEditControl : UserControl
    {
        // defaults
        public const int DEFAULT_FONT_SIZE = 10;
        /// <summary>
        /// These are compile-time constants, so code that references them gets the values fixed at
        /// build time.
        /// </summary>
        public const int DEFAULT_COVER_FONT_SIZE = 12;
        public const int DEFAULT_TITLE_SIZE = 18;

        // constructors

        public StyleEditControl(StyleEditOptions opts) : this() 
        {
            // As in the header and footer control, this() runs first, so InitializeComponent and
            // theming happen before Options is set.
            Options = opts;
        }

        public StyleEditControl()
        {
            // Must run before the theme calls, which reference the named combo boxes it creates.
            InitializeComponent();

            // global theme
            string color = Application.Current.Resources["ProgramThemeName"] as string;
            // The theme is applied only when the resource holds a string.
            if (color != null)
            {
                ThemeManager.SetThemeName(SizeComboBox, color);
                ThemeManager.SetThemeName(FontComboBox, color);

                ThemeManager.SetThemeName(SectionTitleComboBox, color);
                ThemeManager.SetThemeName(AlignmentComboBox, color);
                ThemeManager.SetThemeName(AlternatingRowsComboBox, color);
                ThemeManager.SetThemeName(BottomDividerComboBox, color);
                ThemeManager.SetThemeName(TableSubHeaderComboBox, color);
                ThemeManager.SetThemeName(DataComboBox, color);
                ThemeManager.SetThemeName(TopDividerComboBox, color);
                ThemeManager.SetThemeName(TableHeaderComboBox, color);
            }

            // The background changes only when the resource is a SolidColorBrush.
            SolidColorBrush brush = Application.Current.Resources["ProgramThemeColor"] as SolidColorBrush;
            if (brush != null)
            {
                this.Background = brush;
            }
        }

        // Options property
        public static readonly DependencyProperty StyleOptionsProperty = 
            DependencyProperty.Register("Options", typeof(StyleEditOptions), typeof(StyleEditControl));

        /// <summary>
        /// The CLR property only wraps GetValue and SetValue, so values set by bindings or styles
        /// bypass this setter; no metadata is registered, so the default is null.
        /// </summary>
        public StyleEditOptions Options
        {
            get
            {
                return (StyleEditOptions)GetValue(StyleOptionsProperty);
            }
            set
            {
                this.SetValue(StyleOptionsProperty, value);
            }
        }

        // enums
        public enum FontSizeEnum
        {
            /// <summary>
            /// Declared from largest to smallest, so Largest is 0 and Smallest is 4.
            /// </summary>
            [DescriptionWithFileLabel("Largest", "Largest")] Largest,
            [DescriptionWithFileLabel("Larger", "Larger")] Larger,
            [DescriptionWithFileLabel("Normal", "Normal")] Normal,
            [DescriptionWithFileLabel("Smaller", "Smaller")] Smaller,
            [DescriptionWithFileLabel("Smallest", "Smallest")] Smallest
        };

        /// <summary>
        /// The members have explicit values 1, 2 and 4; none is 0, so default(HeaderAlignmentEnum)
        /// matches no named member.
        /// </summary>
        public enum HeaderAlignmentEnum
        {
            [DescriptionWithFileLabel("Left", "Left")] Left = 1,
            [DescriptionWithFileLabel("Centered", "Centered")]  Center = 2,
            [DescriptionWithFileLabel("Right", "Right")] Right = 4,
        };
    }
}
