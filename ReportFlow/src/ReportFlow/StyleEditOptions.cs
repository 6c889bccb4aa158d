/*
 * Holds the report style settings: font, size step, header alignment, seven colours and a
 * page-break flag. Each setter raises change notification, and the class also provides copying,
 * value equality and XML persistence. Default sets factory values and then SaveDefault stores a
 * snapshot in _backup through the copy constructor. Default, CopyFrom, Equals, GetHashCode, toXML
 * and fromXML each list every setting, so a new setting must be added to all six. Convert turns
 * StylePreset's System.Drawing colours into WPF colours and back, and FontEnumToDelta maps a size
 * step to a size offset.
 */
using DevExpress.Xpf.Printing;
using SeldaDor;
using System;
using System.Windows.Media;

namespace ReportFlow
{
    public class StyleEditOptions : EditOptionsBase, ISaveRestoreDefaults
    {
        // ----------------------------------------
        // Fields
        // ----------------------------------------

        private System.Windows.Media.FontFamily _font;
        /// <summary>
        /// These are the backing fields. Each setter below raises NotifyPropertyChanged only when
        /// the new value differs from the stored one.
        /// </summary>
        private StyleEditControl.FontSizeEnum _font_size;
        private bool _page_breaks;

        private StyleEditControl.HeaderAlignmentEnum _header_alignment;

        /// <summary>
        /// WPF Color values. Default fills the table header, sub-header and alternating-row colours
        /// from StylePreset by way of Convert.
        /// </summary>
        private Color _section_title_colour;
        private Color _table_header_colour;
        private Color _data_colour;

        private Color _table_sub_header_colour;
        private Color _alternating_rows_colour;

        private Color _top_divider_colour;
        private Color _bottom_divider_colour;

        // ----------------------------------------
        // Constructors
        // ----------------------------------------

        public StyleEditOptions()
        {
            // initialize fields to default values.
            Default();
        }

        /// <summary>
        /// This must not call Default or SaveDefault: SaveDefault builds its snapshot through this
        /// constructor, so doing so would recurse without end. If other is null, CopyFrom ignores
        /// it and the fields keep their type defaults, including a null Font.
        /// </summary>
        public StyleEditOptions(StyleEditOptions other)
        {
            CopyFrom(other);
        }

        #region EditOptionsBase Overrides

        /// <summary>
        /// Any argument that is not a StyleEditOptions, null included, is ignored and every
        /// property stays unchanged. Otherwise each setter raises notification only for the values
        /// that actually change.
        /// </summary>
        public override void CopyFrom(EditOptionsBase eob)
        {
            if (eob is not StyleEditOptions seo)
            {
                return;
            }

            Font = seo.Font;
            HeaderAlignment = seo.HeaderAlignment;
            FontSize = seo.FontSize;
            SectionTitleColour = seo.SectionTitleColour;
            TableHeaderColour = seo.TableHeaderColour;
            DataColour = seo.DataColour;
            TableSubHeaderColour = seo.TableSubHeaderColour;
            AlternatingRowsColour = seo.AlternatingRowsColour;
            TopDividerColour = seo.TopDividerColour;
            BottomDividerColour = seo.BottomDividerColour;

            PageBreaks = seo.PageBreaks;
        }

        #endregion EditOptionsBase Ovverrides

        #region ISaveRestoreDefaults Members

        // restore default values
        public void Default()
        {
            Font = new FontFamily("Tahoma");
            FontSize = StyleEditControl.FontSizeEnum.Normal;
            HeaderAlignment = StyleEditControl.HeaderAlignmentEnum.Left;
            SectionTitleColour = Color.FromArgb(255, 0, 0, 0);
            TableHeaderColour = Convert(StylePreset.TitleCellBackgroundColour);
            DataColour = Color.FromArgb(255, 0, 0, 0);
            TableSubHeaderColour = Convert(StylePreset.DataTitleCellBackgroundColour);
            AlternatingRowsColour = Convert(StylePreset.DataAlternateBackgroundColour);
            // ConvertFromString returns an object, hence the cast. If it returned null, the
            // fallback would be an all-zero colour.
            TopDividerColour = (Color)(ColorConverter.ConvertFromString("#FF006400") ?? new Color());
            BottomDividerColour = Color.FromArgb(255, 232, 125, 19);
            PageBreaks = true;
            // The snapshot is taken last so it holds the values just set. Calling Default later
            // also replaces any default the user saved.
            SaveDefault();
        }

        public void SaveDefault()
        {
            // Replaces _backup with a separate instance built from the current settings, so later
            // changes to this object do not alter the snapshot.
            _backup = new StyleEditOptions(this);
        }
        #endregion ISaveRestoreDefaults Members

        // ----------------------------------------
        // Tests
        // ----------------------------------------
        #region Testing
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj is not StyleEditOptions seo)
            {
                return false;
            }

            // object.Equals copes with a null Font on either side. Every other setting is compared
            // by value.
            return object.Equals(Font, seo.Font)
                 && FontSize == seo.FontSize
                 && HeaderAlignment == seo.HeaderAlignment
                 && SectionTitleColour == seo.SectionTitleColour
                 && TableHeaderColour == seo.TableHeaderColour
                 && DataColour == seo.DataColour
                 && TableSubHeaderColour == seo.TableSubHeaderColour
                 && AlternatingRowsColour == seo.AlternatingRowsColour
                 && TopDividerColour == seo.TopDividerColour
                 && BottomDividerColour == seo.BottomDividerColour
                 && PageBreaks == seo.PageBreaks;
        }

        /// <summary>
        /// Hashes the same eleven values that Equals compares, so equal objects hash alike. Because
        /// every setting is mutable, the hash changes whenever a setting changes.
        /// </summary>
        public override int GetHashCode()
        {
            HashCode hash = new HashCode();
            hash.Add(Font);
            hash.Add(FontSize);
            hash.Add(HeaderAlignment);
            hash.Add(SectionTitleColour);
            hash.Add(TableHeaderColour);
            hash.Add(DataColour);
            hash.Add(TableSubHeaderColour);
            hash.Add(AlternatingRowsColour);
            hash.Add(TopDividerColour);
            hash.Add(BottomDividerColour);
            hash.Add(PageBreaks);
            return hash.ToHashCode();
        }
        #endregion Testing
        // ----------------------------------------
        // Accessors
        // ----------------------------------------
        public FontFamily Font
        {
            get => _font;
            set
            {
                // Assigning a value that compares equal leaves the field alone and raises no
                // PropertyChanged.
                if (_font != value)
                {
                    _font = value;
                    NotifyPropertyChanged(nameof(Font));
                }
            }
        }

        public StyleEditControl.FontSizeEnum FontSize
        {
            get => _font_size;
            set
            {
                if (_font_size != value)
                {
                    _font_size = value;
                    NotifyPropertyChanged(nameof(FontSize));
                }
            }
        }

        public bool PageBreaks
        {
            get => _page_breaks;
            set
            {
                if (_page_breaks != value)
                {
                    _page_breaks = value;
                    NotifyPropertyChanged(nameof(PageBreaks));
                }
            }
        }

        public StyleEditControl.HeaderAlignmentEnum HeaderAlignment
        {
            get => _header_alignment;
            set
            {
                if (_header_alignment != value)
                {
                    _header_alignment = value;
                    NotifyPropertyChanged(nameof(HeaderAlignment));
                }
            }
        }

        public Color SectionTitleColour
        {
            get => _section_title_colour;
            set
            {
                if (_section_title_colour != value)
                {
                    _section_title_colour = value;
                    NotifyPropertyChanged(nameof(SectionTitleColour));
                }
            }
        }

        public Color TableHeaderColour
        {
            get => _table_header_colour;
            set
            {
                if (_table_header_colour != value)
                {
                    _table_header_colour = value;
                    NotifyPropertyChanged(nameof(TableHeaderColour));
                }
            }
        }

        public Color DataColour
        {
            get => _data_colour;
            set
            {
                if (_data_colour != value)
                {
                    _data_colour = value;
                    NotifyPropertyChanged(nameof(DataColour));
                }
            }
        }

        public Color TableSubHeaderColour
        {
            get => _table_sub_header_colour;
            set
            {
                if (_table_sub_header_colour != value)
                {
                    _table_sub_header_colour = value;
                    NotifyPropertyChanged(nameof(TableSubHeaderColour));
                }
            }
        }

        public Color AlternatingRowsColour
        {
            get => _alternating_rows_colour;
            set
            {
                if (_alternating_rows_colour != value)
                {
                    _alternating_rows_colour = value;
                    NotifyPropertyChanged(nameof(AlternatingRowsColour));
                }
            }
        }

        public Color TopDividerColour
        {
            get => _top_divider_colour;
            set
            {
                if (_top_divider_colour != value)
                {
                    _top_divider_colour = value;
                    NotifyPropertyChanged(nameof(TopDividerColour));
                }
            }
        }

        public Color BottomDividerColour
        {
            get => _bottom_divider_colour;
            set
            {
                if (_bottom_divider_colour != value)
                {
                    _bottom_divider_colour = value;
                    NotifyPropertyChanged(nameof(BottomDividerColour));
                }
            }
        }

        /// <summary>
        /// Maps a size step to an offset: Largest gives +4, Larger +2, Smaller -2 and Smallest -4.
        /// Normal, and any other value, gives 0.
        /// </summary>
        public static float FontEnumToDelta(StyleEditControl.FontSizeEnum f)
        {
            float ret = 0.0f;
            switch (f)
            {
                case StyleEditControl.FontSizeEnum.Largest:
                    ret = 4.0f;
                    break;
                case StyleEditControl.FontSizeEnum.Larger:
                    ret = 2.0f;
                    break;
                case StyleEditControl.FontSizeEnum.Smaller:
                    ret = -2.0f;
                    break;
                case StyleEditControl.FontSizeEnum.Smallest:
                    ret = -4.0f;
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Copies alpha, red, green and blue channel for channel. Default uses it to turn
        /// StylePreset colours into WPF colours.
        /// </summary>
        public static Color Convert(System.Drawing.Color c)
        {
            return Color.FromArgb(c.A, c.R, c.G, c.B);
        }
        /// <summary>
        /// The reverse of the overload above. The compiler picks between the two by the argument's
        /// colour type.
        /// </summary>
        public static System.Drawing.Color Convert(Color c)
        {
            return System.Drawing.Color.FromArgb(c.A, c.R, c.G, c.B);
        }

        /// <summary>
        /// Passes each setting to xParent.Item under a fixed name, and returns the same element.
        /// These names must match those used in fromXML. A null Font is left out.
        /// </summary>
        public XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            if(Font != null)
                xParent.Item("Font", Font.ToString()!);
            xParent.Item("FontSize", FontSize);
            xParent.Item("HeaderAlignment", HeaderAlignment);
            xParent.Item("SectionTitleColour", SectionTitleColour);
            xParent.Item("TableHeaderColour", TableHeaderColour);
            xParent.Item("DataColour", DataColour);
            xParent.Item("TableSubHeaderColour", TableSubHeaderColour);
            xParent.Item("AlternatingRowsColour", AlternatingRowsColour);
            xParent.Item("TopDividerColour", TopDividerColour);
            xParent.Item("BottomDividerColour", BottomDividerColour);
            xParent.Item("PageBreaks", PageBreaks);

            return xParent;
        }

        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            // Font is dereferenced without a check, so this method expects Font to be set, which
            // the default constructor ensures. Each Item call receives the current value along
            // with the name, and its result replaces the setting.
            string FontStr = xParent.Item("Font", Font!.ToString()!) ;
            // The font is rebuilt from its string form as a new FontFamily.
            Font = new FontFamily(FontStr) ;
            FontSize = xParent.Item("FontSize", FontSize);
            HeaderAlignment = xParent.Item("HeaderAlignment", HeaderAlignment);
            SectionTitleColour = xParent.Item("SectionTitleColour", SectionTitleColour);
            TableHeaderColour = xParent.Item("TableHeaderColour", TableHeaderColour);
            DataColour = xParent.Item("DataColour", DataColour);
            TableSubHeaderColour = xParent.Item("TableSubHeaderColour", TableSubHeaderColour);
            AlternatingRowsColour = xParent.Item("AlternatingRowsColour", AlternatingRowsColour);
            TopDividerColour = xParent.Item("TopDividerColour", TopDividerColour);
            BottomDividerColour = xParent.Item("BottomDividerColour", BottomDividerColour);
            PageBreaks = xParent.Item("PageBreaks", PageBreaks);
        }
    }
}
