/*
 * Builds a report page with a header band, an empty detail band and a footer band, filled from the
 * header, footer, cover page and description options passed to the constructor, and restyles its
 * style sheet from the style options. The constructor stores the options and calls Regen. Regen
 * sets the page size and margins, rebuilds the bands, then applies fonts, colours and alignment.
 * Page size and margins must be in place before the bands are built, because every header and
 * footer item is sized to EffectiveWidth. HideMarginBandsOnFirstPage and GetAllPageBreaks act on
 * the bands and controls already built.
 */
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ReportFlow
{
    public class DefaultMergeableReport : ResizableMergeableReport
    {
        /// <summary>
        /// The base constructor runs first and subscribes to margin changes. Options are stored
        /// before Regen because the band builders and style methods read them. A null HeaderOptions
        /// or FooterOptions yields an empty margin band, and a null StyleEditOptions makes every
        /// style step return without changing the style sheet.
        /// </summary>
        public DefaultMergeableReport(CoverPageOptions c, StyleEditOptions s, SeldaDor.DescriptionSettings d, HeaderOptions h, FooterOptions f, string proj_location)
        {
            RowStyle.AddStyles(this);
            TextStyle.AddStyles(this);
            LineStyle.AddStyles(this);
            CoverPageOptions = c;
            StyleEditOptions = s;
            DescriptionSettings = d;
            HeaderOptions = h;
            FooterOptions = f;
            ProjectLocation = proj_location;
            Regen();
        }

        /// <summary>
        /// Member names become band Name values through ToString, so the detail band is named
        /// "MainBand".
        /// </summary>
        public enum MainBands
        {
            TopMargin,
            MainBand,
            BottomMargin
        }

        #region Handle MarginBand
        /// <summary>
        /// Acts on every MarginBand in Bands. Only controls implementing IHideOnPageControl receive
        /// the flag; other controls are left as they are.
        /// </summary>
        public void HideMarginBandsOnFirstPage(bool hide)
        {
            if (Bands == null)
            {
                return;
            }

            foreach (Band b in Bands.Where(b => b is MarginBand))
            {
                if (b.Controls != null)
                {
                    foreach (var x in b.Controls)
                    {
                        if (x is IHideOnPageControl m)
                            m.HideOnFirstPage(hide);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null only when GetAllControls does. Otherwise it returns a deferred sequence
        /// that filters the controls each time it is enumerated.
        /// </summary>
        public IEnumerable<XRPageBreak> GetAllPageBreaks()
        {
            var controls = GetAllControls();
            if (controls == null) return null;
            var pageBreaks = controls.Where(xrc => xrc is XRPageBreak);

            if (pageBreaks == null) return null;
            return pageBreaks.Select(xrc => xrc as XRPageBreak);
        }
        #endregion

        #region Core
        public CoverPageOptions CoverPageOptions { get; private set; }

        public StyleEditOptions StyleEditOptions { get; private set; }

        public SeldaDor.DescriptionSettings DescriptionSettings { get; private set; }

        public string ProjectLocation { get; private set; }

        public HeaderOptions HeaderOptions { get; private set; }

        public FooterOptions FooterOptions { get; private set; }
        #region Virtual methods

        /// <summary>
        /// With these margins EffectiveWidth is 850 - 50 - 50 = 750, the width every header and
        /// footer item takes.
        /// </summary>
        public virtual void BasicPageSetup()
        {
            Margins = new System.Drawing.Printing.Margins(50, 50, 50, 50);
            PageWidth = 850;
            PageHeight = 1100;
        }

        /// <summary>
        /// Clears and rebuilds the bands, so each call replaces the previous header and footer
        /// controls with ones made from the current options. The bands are added in the order
        /// header, detail, footer.
        /// </summary>
        public virtual void BandSetup()
        {
            if (Bands == null)
            {
                return;
            }
            Bands.Clear();
            Bands.AddRange(new Band[] {
                TopMarginBand(),
                DetailBand(),
                BottomMarginBand()
            });
        }

        /// <summary>
        /// Runs fonts, then colours, then alignment. Each step touches only style sheet entries of
        /// its own kinds.
        /// </summary>
        public virtual void ApplyStyle()
        {
            applyFontOptions();
            applyColour();
            applyAlignment();
        }

        /// <summary>
        /// Only the first configured family name is used. The size change comes from the FontSize
        /// option through FontEnumToDelta and is applied to every CustomFontControlStyle. A null
        /// StyleEditOptions also returns here, because familyNames is then null, so the FontSize
        /// read never runs.
        /// </summary>
        protected virtual void applyFontOptions()
        {
            var customStyleControlStyles = StyleSheet?.Where(s => s is CustomFontControlStyle)?.Select(s => s as CustomFontControlStyle);
            var familyNames = StyleEditOptions?.Font?.FamilyNames;
            if (customStyleControlStyles == null || familyNames == null || familyNames.Count == 0)
            {
                return;
            }
            var sizeDelta = StyleEditOptions.FontEnumToDelta(StyleEditOptions.FontSize);
            var familyName = familyNames.First().Value;

            foreach (var style in customStyleControlStyles)
            {
                style.UpdateFontFamily(familyName);
                style.UpdateFontSize(sizeDelta);
            }
        }

        /// <summary>
        /// Each loop picks style entries by type and sets one colour from the matching option
        /// through Convert. A style that matches more than one loop keeps the colour from the last
        /// of them; an entry that is both ISectionTitleText and IDataText ends with DataColour.
        /// </summary>
        public virtual void applyColour()
        {
            if (StyleSheet == null || StyleEditOptions == null)
            {
                return;
            }
            foreach (var s in StyleSheet.Where(s => (s is ISectionTitleText)))
            {
                s.ForeColor = StyleEditOptions.Convert(StyleEditOptions.SectionTitleColour);
            }
            foreach (var s in StyleSheet.Where(s => (s is IDataText)))
            {
                s.ForeColor = StyleEditOptions.Convert(StyleEditOptions.DataColour);

            }

            foreach (var s in StyleSheet.Where(s => (s is ITitleRow)))
            {
                s.BackColor = StyleEditOptions.Convert(StyleEditOptions.TableHeaderColour);
            }
            foreach (var s in StyleSheet.Where(s => (s is IDataTitleRow)))
            {
                s.BackColor = StyleEditOptions.Convert(StyleEditOptions.TableSubHeaderColour);
            }

            // Both alternate-row style types share AlternatingRowsColour.
            foreach (var s in StyleSheet.Where(s => (s is RowDefaultAlternateStyle)))
            {
                s.BackColor = StyleEditOptions.Convert(StyleEditOptions.AlternatingRowsColour);
            }
            foreach (var s in StyleSheet.Where(s => (s is RowAlternateSizeableStyle)))
            {
                s.BackColor = StyleEditOptions.Convert(StyleEditOptions.AlternatingRowsColour);
            }

            // The divider styles are recoloured through CustomDividerStyle, and the result of the
            // as-cast is used directly. Each TopMarginDividerStyle and BottomMarginDividerStyle
            // entry therefore has to be a CustomDividerStyle.
            foreach (var s in StyleSheet.Where(s => (s is TopMarginDividerStyle)))
            {
                (s as CustomDividerStyle).UpdateColour(StyleEditOptions.Convert(StyleEditOptions.TopDividerColour));
            }
            foreach (var s in StyleSheet.Where(s => (s is BottomMarginDividerStyle)))
            {
                (s as CustomDividerStyle).UpdateColour(StyleEditOptions.Convert(StyleEditOptions.BottomDividerColour));
            }
        }

        protected virtual void applyAlignment()
        {
            if (StyleSheet == null || StyleEditOptions == null)
            {
                return;
            }
            foreach (var s in StyleSheet.Where(s => (s is ISectionTitleText)))
            {
                // The cast maps by numeric value, so the values of HeaderAlignment must line up
                // with the members of TextAlignment.
                s.TextAlignment = (DevExpress.XtraPrinting.TextAlignment)StyleEditOptions.HeaderAlignment;
            }
        }

        /// <summary>
        /// Page setup comes first because TopMarginBand and BottomMarginBand size their items and
        /// dividers to EffectiveWidth, which reads PageWidth and Margins.
        /// </summary>
        public virtual void Regen()
        {
            BasicPageSetup();
            BandSetup();
            ApplyStyle();
            UpdateLayout();
        }

        /// <summary>
        /// The left and right items are always tried; the middle item is tried only for the
        /// LeftMiddleRight layout. A null item is simply left out; it comes from an unhandled field
        /// or from a missing cover page or description. Each item spans the full band width, and
        /// Align sets its side when the item implements IHorizontalAlignment.
        /// </summary>
        public virtual LORRAVIATopMarginBand TopMarginBand()
        {
            LORRAVIATopMarginBand band = new LORRAVIATopMarginBand(MainBands.TopMargin.ToString());
            if (HeaderOptions != null)
            {
                XRControl left = CreateMarginBandItem(CoverPageOptions, DescriptionSettings, HeaderOptions.Left, band.Height, custom: HeaderOptions.CustomLeft);
                if (left != null)
                {
                    (left as IHorizontalAlignment)?.Align(HorizontalAlignment.Left);
                    band.Controls.Add(left);
                }
                if (HeaderOptions.LayoutOption == HeaderFooterEditControl.LayoutOptionsEnum.LeftMiddleRight)
                {
                    XRControl middle = CreateMarginBandItem(CoverPageOptions, DescriptionSettings, HeaderOptions.Middle, band.Height, custom: HeaderOptions.CustomMiddle);
                    if (middle != null)
                    {
                        (middle as IHorizontalAlignment)?.Align(HorizontalAlignment.Center);
                        band.Controls.Add(middle);
                    }
                }
                XRControl right = CreateMarginBandItem(CoverPageOptions, DescriptionSettings, HeaderOptions.Right, band.Height, custom: HeaderOptions.CustomRight);
                if (right != null)
                {
                    (right as IHorizontalAlignment)?.Align(HorizontalAlignment.Right);
                    band.Controls.Add(right);
                }

                if (HeaderOptions.UseDivider)
                {
                    // The divider length matches the content width between the margins.
                    band.AddDivider(EffectiveWidth);
                }
            }

            return band;
        }

        /// <summary>
        /// Builds the footer the same way TopMarginBand builds the header, using FooterOptions.
        /// </summary>
        public virtual LORRAVIABottomMarginBand BottomMarginBand()
        {
            LORRAVIABottomMarginBand band = new LORRAVIABottomMarginBand(MainBands.BottomMargin.ToString());
            if (FooterOptions != null)
            {
                XRControl left = CreateMarginBandItem(CoverPageOptions, DescriptionSettings, FooterOptions.Left, band.Height, custom: FooterOptions.CustomLeft);
                if (left != null)
                {
                    (left as IHorizontalAlignment)?.Align(HorizontalAlignment.Left);
                    band.Controls.Add(left);
                }

                if (FooterOptions.LayoutOption == HeaderFooterEditControl.LayoutOptionsEnum.LeftMiddleRight)
                {
                    XRControl middle = CreateMarginBandItem(CoverPageOptions, DescriptionSettings, FooterOptions.Middle, band.Height, custom: FooterOptions.CustomMiddle);
                    if (middle != null)
                    {
                        (middle as IHorizontalAlignment)?.Align(HorizontalAlignment.Center);
                        band.Controls.Add(middle);
                    }
                }
                XRControl right = CreateMarginBandItem(CoverPageOptions, DescriptionSettings, FooterOptions.Right, band.Height, custom: FooterOptions.CustomRight);
                if (right != null)
                {
                    (right as IHorizontalAlignment)?.Align(HorizontalAlignment.Right);
                    band.Controls.Add(right);
                }

                if (FooterOptions.UseDivider)
                {
                    band.AddDivider(EffectiveWidth);
                }
            }

            return band;
        }

        #endregion

        /// <summary>
        /// A page 850 wide with margins of 50 on each side gives 750. With no Margins, the whole
        /// page width is used.
        /// </summary>
        public float EffectiveWidth 
        {
            get { return (Margins == null) ? PageWidth : PageWidth - Margins.Left - Margins.Right; }
        }

        /// <summary>
        /// Easy way to create an item for the bands
        /// </summary>
        public XRControl CreateMarginBandItem(CoverPageOptions c, SeldaDor.DescriptionSettings d, HeaderFooterEditControl.FieldOptionsEnum f, float h, string custom = null)
        {
            // Both are required even for Page and Date, which use neither. Those fields also give
            // null when either argument is missing.
            if (c == null || d == null)
            {
                return null;
            }
            XRControl item = null;
            // Every item is EffectiveWidth wide and h high with centred content. Whether it ends
            // up left, centre or right is left to the caller's Align call. Unhandled field values
            // reach default and return null.
            switch (f)
            {
                case HeaderFooterEditControl.FieldOptionsEnum.ProjectName:
                    item = new HeaderFooterText()
                    {
                        Text = d.project_title,
                        SizeF = new SizeF(EffectiveWidth, h),
                        TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                    };
                    break;
                case HeaderFooterEditControl.FieldOptionsEnum.CompanyLogo:
                    // PaddingInfo takes left, right, top, bottom, so the logo gets 10 above and
                    // below and none at the sides.
                    item = new LORRAVIAPictureBox(DevExpress.XtraPrinting.ImageSizeMode.ZoomImage, DevExpress.XtraPrinting.ImageAlignment.MiddleCenter)
                    {
                        ImageUrl = c.CompanyLogoFilePath,
                        SizeF = new SizeF(EffectiveWidth, h),
                        ImageAlignment = DevExpress.XtraPrinting.ImageAlignment.MiddleCenter,
                        Padding = new DevExpress.XtraPrinting.PaddingInfo(0,0,10,10)
                    };
                    break;
                case HeaderFooterEditControl.FieldOptionsEnum.Page:
                    // NumberOfTotal renders the current page number together with the total page
                    // count.
                    item = new PageInfoText()
                    {
                        PageInfo = DevExpress.XtraPrinting.PageInfo.NumberOfTotal,
                        SizeF = new SizeF(EffectiveWidth, h),
                        TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                    };
                    break;
                case HeaderFooterEditControl.FieldOptionsEnum.Date:
                    item = new PageInfoText()
                    {
                        PageInfo = DevExpress.XtraPrinting.PageInfo.DateTime,
                        SizeF = new SizeF(EffectiveWidth, h),
                        TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                    };
                    break;
                case HeaderFooterEditControl.FieldOptionsEnum.Author:
                    item = new HeaderFooterText()
                    {
                        Text = d.author,
                        SizeF = new SizeF(EffectiveWidth, h),
                        TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                    };
                    break;
                case HeaderFooterEditControl.FieldOptionsEnum.FileName:
                    item = new HeaderFooterText()
                    {
                        Text = get_file_name(),
                        SizeF = new SizeF(EffectiveWidth, h),
                        TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                    };
                    break;
                case HeaderFooterEditControl.FieldOptionsEnum.FilePath:
                    item = new HeaderFooterText()
                    {
                        Text = get_file_path(),
                        SizeF = new SizeF(EffectiveWidth, h),
                        TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                    };
                    break;
                // The text comes from the custom string the caller passes, which defaults to null.
                case HeaderFooterEditControl.FieldOptionsEnum.CustomText:
                    item = new HeaderFooterText()
                    {
                        Text = custom,
                        SizeF = new SizeF(EffectiveWidth, h),
                        TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter
                    };
                    break;
                default:
                    break;
            }

            return item;
        }

        /// <summary>
        /// Only null is checked here, unlike get_file_path. A ProjectLocation ending in "plan.rfp"
        /// gives "plan".
        /// </summary>
        private string get_file_name()
        {
            if (ProjectLocation == null)
            {
                return null;
            }
            return Path.GetFileNameWithoutExtension(ProjectLocation);
        }

        /// <summary>
        /// Blank or whitespace locations give null. Other locations give the folder part without
        /// the file name.
        /// </summary>
        private string get_file_path()
        {
            if (string.IsNullOrWhiteSpace(ProjectLocation))
            {
                return null;
            }
            return Path.GetDirectoryName(ProjectLocation);
        }


        /// <summary>
        /// Static, so it needs no instance. The band is named from MainBands, starts at zero height
        /// and carries no controls.
        /// </summary>
        public static DetailBand DetailBand()
        {
            return new DetailBand() { Name = MainBands.MainBand.ToString(), HeightF = 0 };
        }
        #endregion
    }
}
