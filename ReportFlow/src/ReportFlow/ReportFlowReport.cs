/*
 * A DevExpress report for one section that tracks a layout indent and collects sub-bands,
 * free-text comments and image paths. The Start* methods each raise the indent by 25 and return a
 * header control sized to the page; EndSection lowers it again. PrintDetailReportBand wraps the
 * collected sub-bands in one detail band, then appends comment and image bands while keeping any
 * trailing page break last.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DevExpress.XtraPrinting;

namespace ReportFlow
{
    public class ReportFlowReport : DevExpress.XtraReports.UI.XtraReport, IReportSupplier, IAnnotatedReport
    {
        private int _currentIndent;
        /// <summary>
        /// One indent step; the Start* title methods also pass it to each header control.
        /// </summary>
        private readonly int _indentIncrement = 25;

        public List<String> Comments = new List<string>();
        public List<string> PicturePaths = new List<string>();
        internal static string EXT_BMP = ".bmp", EXT_PNG = ".png", EXT_JPG = ".jpg", EXT_SVG = ".svg";

        public ReportFlowReport(string name)
        {
            Name = name;
            UseHeaderSuffix = true;
        }

        public LargeLabelTitle StartMainSection(string header, int? customLineHeight = null)
        {
            increaseIndent();
            // The indent is raised before use, so a main header at the outermost level sits at 25
            // with a width of PageWidth - Margins.Right - 50.
            return new LargeLabelTitle(header, currentIndent, customLineHeight == null ? mainSectionLineHeight :  (float)customLineHeight, PageWidth - Margins.Right - 2 * currentIndent, _indentIncrement);
        }

        public SmallLabelTitle StartSection(string header, bool isMaxSize = false, int? customLineHeight = null)
        {
            // Maximized sections pin the header at one step in, whatever the current depth; the
            // report indent still rises, so children nest as usual.
            var sectionIndent = isMaxSize ? _indentIncrement : currentIndent;
            increaseIndent();
            return new SmallLabelTitle(header, sectionIndent, customLineHeight == null ? lineHeight : (float)customLineHeight, PageWidth - Margins.Right - 2 * sectionIndent, _indentIncrement);
        }

        public UnderlinedTitle StartUnderlinedSection(string header, bool isMaxSize = false, int? customLineHeight = null)
        {
            var sectionIndent = isMaxSize ? _indentIncrement : currentIndent;
            increaseIndent();
            return new UnderlinedTitle(header, sectionIndent, customLineHeight == null ? lineHeight : (float)customLineHeight, PageWidth - Margins.Right - 2 * sectionIndent, _indentIncrement);
        }

        public BoldTitle StartBoldTextSection(string header, bool isMaxSize = false, int? customLineHeight = null)
        {
            var sectionIndent = isMaxSize ? _indentIncrement : currentIndent;
            // The title is built before the indent rises, but sectionIndent was already captured,
            // so the result matches the other Start* methods.
            var title = new BoldTitle(header, sectionIndent, customLineHeight == null ? lineHeight : (float)customLineHeight, PageWidth - Margins.Right - 2 * sectionIndent, _indentIncrement);
            increaseIndent();
            return title;
        }

        public void EndSection()
        {
            decreaseIndent();
        }

        public int mainSectionLineHeight => 50;
        public int lineHeight => 10;
        public int currentIndent => _currentIndent;

        public void increaseIndent()
        {
            _currentIndent += _indentIncrement;
        }

        public void decreaseIndent()
        {
            // Clamped at 0, so an extra decrease leaves the indent at the outermost level.
            _currentIndent -= _indentIncrement;
            if (_currentIndent < 0)
            {
                _currentIndent = 0;
            }
        }

        public bool UseHeaderSuffix { get; set; }
        public static string YesNoString(bool b) { return b ? "Yes" : "No"; }
        public List<DevExpress.XtraReports.UI.SubBand> subbands { get; set; }

        string IAnnotatedReport.Name => Name;
        public virtual DevExpress.XtraReports.UI.SubBand[] PrintSubBands()
        {
            return subbands?.ToArray();
        }

        /// <summary>
        /// Returns null when there are no sub-bands. A trailing sub-band that holds only a page
        /// break is taken off and added back after the comments and images. Example: header, table,
        /// break plus two comments and one image gives header, table, comment, comment, image,
        /// break.
        /// </summary>
        public virtual DevExpress.XtraReports.UI.DetailReportBand PrintDetailReportBand()
        {
            var subbands = PrintSubBands();
            if (subbands == null || subbands.Length == 0)
            {
                return null;
            }
            else
            {
                var detailBand = new DevExpress.XtraReports.UI.DetailBand();
                detailBand.SubBands.AddRange(subbands);
                var detailReportBand = new DevExpress.XtraReports.UI.DetailReportBand { Bands = { detailBand } };

                DevExpress.XtraReports.UI.DetailBand detail = null;
                if (detailReportBand.Bands != null)
                {
                    foreach (var item in detailReportBand.Bands)
                    {
                        if (item is DevExpress.XtraReports.UI.DetailBand)
                        {
                            detail = item as DevExpress.XtraReports.UI.DetailBand;
                            break;
                        }
                    }
                }
                if (detail != null)
                {
                    var lastBand = detail.SubBands.Last();
                    DevExpress.XtraReports.UI.SubBand pageBreak = null;
                    if (lastBand != null)
                    {
                        var len = lastBand.Controls?.Count;
                        if (len == 1 && lastBand.Controls[0] is DevExpress.XtraReports.UI.XRPageBreak)
                        {
                            pageBreak = lastBand;
                            detail.SubBands.Remove(lastBand);
                        }
                    }

                    var cmntBnds = CommentBands;
                    if (cmntBnds != null)
                    {
                        detail.SubBands.AddRange(cmntBnds);
                    }

                    var imgBnds = ImageBands;
                    if (imgBnds != null)
                    {
                        detail.SubBands.AddRange(imgBnds);
                    }

                    if (pageBreak != null)
                    {
                        detail.SubBands.Add(pageBreak);
                    }
                }
                return detailReportBand;
            }
        }

        /// <summary>
        /// Null or empty comments are ignored.
        /// </summary>
        public void AddComment(String comment)
        {
            if (string.IsNullOrEmpty(comment))
            {
                return;
            }
            Comments.Add(comment);
        }

        public void ClearComments()
        {
            Comments?.Clear();
        }

        public DevExpress.XtraReports.UI.SubBand[] CommentBands
        {
            get
            {
                if (Comments == null)
                {
                    return null;
                }
                // Turns each comment into a label and drops any that came back null.
                var items =
                    from c in Comments
                    select CommentLabel(c) into l
                    where l != null
                    select l;

                return XtraReportUtility.CreateSubBands(items.ToArray());
            }
        }

        public LORRAVIALabel CommentLabel(string txt)
        {
            if (string.IsNullOrEmpty(txt))
            {
                return null;
            }
            // Comment labels are built with fixed values; only the text varies.
            return new CommentText(txt, 25, 20, 700, 25);
        }

        /// <summary>
        /// Only paths that point to an existing file at call time are kept.
        /// </summary>
        public void AddImagePath(String path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return;
            }
            PicturePaths.Add(path);
        }

        public void ClearImagePaths()
        {
            PicturePaths?.Clear();
        }

        public DevExpress.XtraReports.UI.SubBand[] ImageBands
        {
            get
            {
                if (PicturePaths == null)
                {
                    return null;
                }
                var items =
                    from p in PicturePaths
                    select Image(p) into l
                    where l != null
                    select l;

                return XtraReportUtility.CreateSubBands(items.ToArray());
            }
        }


        /// <summary>
        /// Returns null for a missing file. Otherwise it returns a 700 by 500 box at (25, 10) that
        /// squeezes the image to fit.
        /// </summary>
        public static LORRAVIAPictureBox Image(String p)
        {
            if (string.IsNullOrEmpty(p) || !File.Exists(p))
            {
                return null;
            }

            return new LORRAVIAPictureBox(ImageSizeMode.Squeeze, ImageAlignment.MiddleCenter)
            {
                LocationF = new System.Drawing.PointF(25, 10),
                SizeF = new System.Drawing.SizeF(700, 500),
                ImageAlignment = ImageAlignment.MiddleCenter,
                ImageUrl = p
            };
        }

        /// <summary>
        /// Sizes the box to the image plus 4 units of padding. A 100 by 50 image gives a 104 by 54
        /// box. Raster images are opened only to read their size, then disposed, and the box loads
        /// them later from ImageUrl. SVG files, picked by extension, are embedded as an image
        /// source.
        /// </summary>
        public static DevExpress.XtraReports.UI.XRPictureBox GetXRPictureBox(string image_file_location, ImageAlignment align = ImageAlignment.TopLeft)
        {
            DevExpress.XtraReports.UI.XRPictureBox imageBox = new DevExpress.XtraReports.UI.XRPictureBox();
            int padding = 1;
            imageBox.Padding = new PaddingInfo(padding, padding, padding, padding);

            if (image_file_location.EndsWith(EXT_SVG))
            {
                var svg = DevExpress.Utils.Svg.SvgImage.FromFile(image_file_location);
                if (svg != null)
                {
                    imageBox.ImageSource = new DevExpress.XtraPrinting.Drawing.ImageSource(svg);
                    imageBox.ImageAlignment = align;
                    imageBox.SizeF = new System.Drawing.SizeF((float)svg.Width + padding * 4f, (float)svg.Height + padding * 4f);
                }
            }
            else
            {
                var image = System.Drawing.Image.FromFile(image_file_location);
                if (image != null)
                {
                    imageBox.ImageUrl = image_file_location;
                    imageBox.ImageAlignment = align;
                    imageBox.SizeF = new System.Drawing.SizeF(image.Width + padding * 4, image.Height + padding * 4);
                    image.Dispose();
                }
            }
            return imageBox;
        }

        /// <summary>
        /// A new list is built on every read, so changes made by a caller do not persist.
        /// </summary>
        public static List<string> SupportedImageExtensions => new List<string>() { EXT_BMP, EXT_PNG, EXT_JPG, EXT_SVG };
    }
}
