/*
 * Saves report-viewer preferences to an XML file and loads them back. SaveOptions builds one tree
 * under the InfoViewerPreferences root, holding section check states, option objects, comments,
 * image paths, watermark, page setup and scaling, and hands it to XDocumentWithMetadata.Save.
 * ReadLocalOptions restores the check states, option objects and annotations, then pushes the
 * annotations onto the reports. ReadNestedOptions applies the watermark, page setup and scaling to
 * an XtraReport. Both readers load the file the same way and give up quietly on any exception, so
 * the element names written by SaveOptions must match the names they look up.
 */
using System.Xml.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using DevExpress.Xpf.Printing;
using DevExpress.XtraReports.UI;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;

using System.Linq;

using System.Drawing;

using SeldaDor;

namespace ReportFlow
{
    class ReportFlowPersistence
    {
        const string SAVE_FILE_NAME = @"preferences.infv";
        /// <summary>
        /// Root element name; the readers also use it to find the root when the file has to be
        /// reread as plain XML.
        /// </summary>
        const string PREFERENCES_HEADER_STRING = @"InfoViewerPreferences";

       
        /// <summary>
        /// Returns without change when SavePath is null or the file is missing, and swallows any
        /// exception, so a bad file can leave targets partly updated. _comments and _img_paths are
        /// appended to and never cleared here, so a second call adds the same entries again.
        /// </summary>
        public static void ReadLocalOptions(
           string SavePath,
           ObservableCollection<SelectedSectionCheckBoxClass>      _name_to_report,
           CoverPageOptions                                        cpo,
           HeaderOptions                                           _hopts,
           FooterOptions                                           _fopts,
           StyleEditOptions                                        _sopts,
           ObservableCollection<SectionAnnotation>                 _comments,
           ObservableCollection<SectionAnnotation>                 _img_paths,
           IList<IAnnotatedReport>                                 ars
           )
        {
            // Descendants yields every nested element at any depth, not only direct children; each
            // one that has both a Name and a Data child becomes one annotation.
            void read_section_annotations(XObjectElement parent, ObservableCollection<SectionAnnotation> destination)
            {
                foreach (XElement annotationElement in parent.Descendants())
                {
                    XElement nameElement = annotationElement.Element( "Name" );
                    XElement dataElement = annotationElement.Element( "Data" );
                    string name = nameElement?.Value;
                    string data = dataElement?.Value;
                    // Elements lacking either child are skipped; this includes the Name and Data
                    // elements themselves, which Descendants also returns.
                    if (name != null && data != null)
                    {
                        SectionAnnotation annotation = new SectionAnnotation( name );
                        annotation.Data = data;
                        destination.Add( annotation );
                    }
                }
            }

            if (SavePath == null)
            {
                return;
            }

            using (new WaitCursor())
            {
                if (File.Exists(SavePath))
                {
                    XDocumentWithMetadata doc = new XDocumentWithMetadata();
                    XDocument xml = null;
                    try
                    { 
                        XObjectElement        pref = null;
                        bool             oldFormat = false;
                        try
                        {
                            string header = null;
                            // Load returns the root preference element; when it returns null the
                            // file is read again as plain XML and the root is found by name below.
                            pref = doc.Load(SavePath, out header);
                            if (pref == null)
                            {
                                xml = XDocument.Load(SavePath);
                            }
                        }
                        catch (Exception)
                        {
                            // Any load failure counts as the old format, and nothing is applied.
                            oldFormat = true;
                        }

                        if (!oldFormat)
                        {
                            if (xml != null)
                            {
                                pref = new XObjectElement(xml.Element(PREFERENCES_HEADER_STRING));
                            }
                                        
                            // Change settings from preferences file
                            foreach (var node in pref.ObjectElement( "SelectedSections" ).Nodes())
                            {
                                if (node is XElement v)
                                {
                                    // Case-sensitive text compare: only the exact value "true"
                                    // checks the box, and any other text unchecks it.
                                    bool b = v.Value == "true";
                                    // SaveOptions writes section names with spaces turned into
                                    // hyphens, since XML element names cannot hold spaces; this
                                    // reverses it, so "Cover-Page" matches the section "Cover
                                    // Page".
                                    string sectionName = v.Name.ToString().Replace('-', ' ');
                                    // Sections in the file that have no matching entry are
                                    // ignored, and entries absent from the file keep their state.
                                    var selected = _name_to_report?.FirstOrDefault( v => v.Name == sectionName );
                                    if (selected != null)
                                    {
                                        selected.IsChecked = b;
                                    }
                                }
                            }
                                        
                            // Each option object is optional; a null one is skipped and its
                            // element is not read.
                            if (cpo != null)
                            {
                                cpo.fromXML( pref.ObjectElement( "CoverPageOptions" ), doc );
                            }
                            _hopts?.fromXML( pref.ObjectElement( "HeaderOptions" ), doc );
                            _fopts?.fromXML( pref.ObjectElement( "FooterOptions" ), doc );
                            _sopts?.fromXML( pref.ObjectElement( "StyleEditOptions" ), doc );

                            // The Comments and ImagePaths sections may be absent; the collections
                            // are then left as they were.
                            var comms = pref.ObjectElement( "Comments" );
                            if (comms != null)
                            {
                                read_section_annotations(comms, _comments );
                            }

                            var paths = pref.ObjectElement( "ImagePaths" );
                            if (paths != null)
                            {
                                read_section_annotations( paths, _img_paths );
                            }

                            // Every report is cleared first and then refilled from the
                            // collections, so each report ends up holding exactly the entries now
                            // in _comments and _img_paths, including any that were there before
                            // this call.
                            if (ars != null)
                            {
                                // Delete current comments and load new comments
                                foreach (var ar in ars)
                                {
                                    ar?.ClearComments();
                                    ar?.ClearImagePaths();
                                }
                                foreach (var item in _comments)
                                {
                                    if (item != null)
                                    {
                                        // An annotation reaches a report only if its Name matches
                                        // a section entry whose report implements
                                        // IAnnotatedReport; any other annotation stays in the
                                        // collection but is attached to no report.
                                        var selected = _name_to_report?.FirstOrDefault( v => v.Name == item.Name );
                                        if (selected != null)
                                        {
                                            if (selected?.report is IAnnotatedReport annReport)
                                            {
                                                annReport.AddComment( item.Data );
                                            }
                                        }
                                    }
                                }
                                // Image paths follow the same name lookup as comments.
                                foreach (var item in _img_paths)
                                {
                                    if (item != null)
                                    {
                                        var selected = _name_to_report?.FirstOrDefault( v => v.Name == item.Name );
                                        if (selected != null)
                                        {
                                            if (selected?.report is IAnnotatedReport annReport)
                                            {
                                                annReport.AddImagePath( item.Data );
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Applies watermark, page setup and scaling from the file to the report, loading it the
        /// same way as ReadLocalOptions. Every value is read with the report's current value as the
        /// fallback, so a key missing from the file keeps the current setting. A null document
        /// skips all three parts, and any exception is swallowed.
        /// </summary>
        public static void ReadNestedOptions(XtraReport document, string SavePath)
        {
            if (SavePath == null)
            {
                return;
            }

            using (new WaitCursor())
            {
                if (File.Exists(SavePath))
                {
                    XDocumentWithMetadata doc = new XDocumentWithMetadata();
                    XDocument xml = null;
                    try
                    { 
                        XObjectElement pref = null;
                        bool oldFormat = false;
                        try
                        {
                            string header = null;
                            pref = doc.Load(SavePath, out header);
                            if (pref == null)
                            {
                                xml = XDocument.Load(SavePath);
                            }
                        }
                        catch (Exception)
                        {
                            oldFormat = true;
                        }

                        if (!oldFormat)
                        {
                            if (xml != null)
                            {
                                pref = new XObjectElement(xml.Element(PREFERENCES_HEADER_STRING));
                            }
                                        
                            XObjectElement wmkel = pref.ObjectElement( "Watermark" );
                            // A null document gives a null watermark, and the whole watermark
                            // block is skipped.
                            XRWatermark wmk = document?.Watermark;
                            
                            if (wmk != null)
                            {
                                wmk.Text = wmkel.Item( "Text", wmk.Text );
                                DevExpress.XtraPrinting.Drawing.DirectionMode dirmod;
                                // Enums are stored as their names; if TryParse fails, the current
                                // value stays.
                                if (Enum.TryParse( wmkel.Item( "TextDirection", wmk.TextDirection.ToString() ), out dirmod ))
                                {
                                    wmk.TextDirection = dirmod;
                                }
                                // The font is rebuilt from family, size and style, but only
                                // replaced when the style parses, so a bad style also discards the
                                // saved family and size.
                                FontFamily ff = new FontFamily(wmkel.Item( "FontFamily", wmk.Font.Name ));
                                float s = (float)wmkel.Item( "Size", wmk.Font.Size );
                                
                                FontStyle fontStyle;
                                if (Enum.TryParse( wmkel.Item( "Style", wmk.Font.Style.ToString() ), out fontStyle ))
                                {
                                    wmk.Font = (DevExpress.Drawing.DXFont)new System.Drawing.Font( ff, s, fontStyle );
                                }

                                // Colour is stored as a packed ARGB int; for example opaque red,
                                // 0xFFFF0000, is stored as -65536.
                                int c = wmkel.Item( "Colour", wmk.ForeColor.ToArgb() );
                                wmk.ForeColor = System.Drawing.Color.FromArgb( c );
                               
                                // Holds Base64 of the BMP bytes written by SaveOptions; an empty
                                // string keeps the current image.
                                string str = wmkel.Item("Image", "");
                                
                                ImageViewMode imv;
                                ContentAlignment algn;
                                if (!String.IsNullOrEmpty( str ))
                                {
                                    try
                                    {
                                        // Undecodable Base64 or image data clears the watermark
                                        // image rather than keeping the old one.
                                        var mem = new MemoryStream(Convert.FromBase64String(str));
                                        // The image is copied into a new Bitmap, because an image
                                        // from Image.FromStream needs its stream for as long as
                                        // the image lives.
                                        wmk.Image = new Bitmap(System.Drawing.Image.FromStream(mem));
                                    }
                                    catch { wmk.Image = null; }
                                }
                                if (Enum.TryParse( wmkel.Item( "ImageViewMode", wmk.ImageViewMode.ToString() ), out imv )){ wmk.ImageViewMode = imv; }
                                wmk.ImageTiling = wmkel.Item( "ImageTiling", wmk.ImageTiling );
                                if (Enum.TryParse( wmkel.Item( "ImageAlign", wmk.ImageAlign.ToString() ), out algn ))    { wmk.ImageAlign = algn; }
                                wmk.ImageTransparency = wmkel.Item( "ImageTransparency", wmk.ImageTransparency );
                                wmk.ShowBehind = wmkel.Item( "ShowBehind", wmk.ShowBehind );
                                wmk.PageRange = wmkel.Item( "PageRange", wmk.PageRange );
                            }

                            // Page setup is applied only when the report and its printing system
                            // both exist.
                            PrintingSystemBase printsys = document?.PrintingSystem;
                            if ((document != null) && (printsys != null))
                            {
                                XObjectElement setel = pref.ObjectElement( "PageSetup" );
                                PrintingSystemBase printingSystem = new PrintingSystemBase();
                                var ph = setel.Item( "PageSizeHeight", document.PageSize.Height );
                                var pw = setel.Item( "PageSizeWidth",  document.PageSize.Width );
                                // Size takes width first, then height.
                                document.PageSize = new System.Drawing.Size( pw, ph );

                                DevExpress.XtraReports.UI.ReportUnit repunit;
                                if (Enum.TryParse( setel.Item( "Units", document.ReportUnit.ToString() ), out repunit )){ document.ReportUnit = repunit; }
                                document.PageWidth  = setel.Item( "Width",  document.PageWidth );
                                document.PageHeight = setel.Item( "Height", document.PageHeight );
                                var margins = printsys.PageMargins;
                                margins.Left   = setel.Item( "LeftMargin",  printsys.PageMargins.Left );
                                margins.Top    = setel.Item( "TopMargin",   printsys.PageMargins.Top );
                                margins.Right  = setel.Item( "RightMargin", printsys.PageMargins.Right );
                                margins.Bottom = setel.Item( "BottomMargin", printsys.PageMargins.Bottom );
                                pref.Add( setel );
                            }

                            var prntdoc = document?.PrintingSystem?.Document;
                            if (prntdoc != null)
                            {
                                // ScaleFactor and AutoFitToPagesWidth are stored directly on the
                                // root, not in a sub-element.
                                prntdoc.ScaleFactor = pref.Item( "ScaleFactor", prntdoc.ScaleFactor );
                                prntdoc.AutoFitToPagesWidth = pref.Item( "AutoFitToPagesWidth", prntdoc.AutoFitToPagesWidth );
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
                
        /// <summary>
        /// Writes the full preference tree to SavePath and returns at once when the path is null.
        /// The selection list, header, footer and style options, comments and image paths are used
        /// without null checks, so they must be non-null; cpo and dpc may be null. A null dpc, or
        /// one whose source is not an XtraReport, leaves out the watermark, page setup and scaling.
        /// </summary>
        public static void SaveOptions(
           string SavePath,
           ObservableCollection<SelectedSectionCheckBoxClass> _name_to_report,
           CoverPageOptions cpo,
           HeaderOptions _hopts,
           FooterOptions _fopts,
           StyleEditOptions _sopts,
           ObservableCollection<SectionAnnotation> _comments,
           ObservableCollection<SectionAnnotation> _img_paths,
           DocumentPreviewControl dpc
           )
        {
            if (SavePath == null)
            {
                return;
            }

            using (new WaitCursor())
            {
                // Creates the file if it is missing, without emptying it, and then closes the handle
                // at once. This ensures the file exists for the attribute check and that doc.Save
                // can open it again.
                using (FileStream fs = File.Open(SavePath, FileMode.OpenOrCreate, FileAccess.Read))
                {
                    fs.Close();
                    
                    // When the file is read-only, nothing is written and the file stays as it
                    // was.
                    if ((File.GetAttributes(SavePath) & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                    {
                        // The tree is built only when the file is writable.
                        XDocumentWithMetadata doc = new XDocumentWithMetadata();
                        // The type passed with each element name is stored alongside it by
                        // XObjectElement.
                        XObjectElement pref = new XObjectElement(PREFERENCES_HEADER_STRING, typeof( ReportFlow_3 ) );

                        XObjectElement selel = new XObjectElement( "SelectedSections", typeof( SelectedSectionCheckBoxClass ) );
                        foreach (var v in _name_to_report)
                        {
                            // Spaces become hyphens so the name is a valid XML element name;
                            // ReadLocalOptions turns them back into spaces.
                            string nameValue = v.Name.Replace(' ', '-');
                            selel.Item( nameValue, v.IsChecked );
                        }
                        pref.Add( selel );
                        if (cpo != null)
                        { 
                            pref.Add( cpo.toXML(new XObjectElement( "CoverPageOptions",   typeof( CoverPageOptions ) ), doc) );
                        }
                        // Option objects write themselves into the element they are given, which
                        // is then added under the root.
                        pref.Add( _hopts.toXML( new XObjectElement(   "HeaderOptions", typeof( HeaderOptions ) ),     doc) );
                        pref.Add( _fopts.toXML( new XObjectElement( "FooterOptions",   typeof( FooterOptions ) ), doc) );
                        pref.Add( _sopts.toXML( new XObjectElement( "StyleEditOptions", typeof( StyleEditOptions ) ), doc) );

                        var comel = new XObjectElement("Comments", typeof( ObservableCollection<SectionAnnotation> ) );
                        foreach (var v in _comments)
                        {
                            // Each annotation is one SectionAnnotation element; the reader accepts
                            // any nested element that has Name and Data children.
                            comel.Add( v.toXML(new XObjectElement( "SectionAnnotation", typeof( SectionAnnotation ) ), doc) );
                        }
                        pref.Add( comel );
                       
                        var pthel = new XObjectElement( "ImagePaths", typeof( ObservableCollection<SectionAnnotation> ) );
                        foreach (var v in _img_paths)
                        {
                            pthel.Add( v.toXML( new XObjectElement( "SectionAnnotation", typeof( SectionAnnotation ) ), doc ) );
                        }
                        pref.Add( pthel );

                        // The watermark is saved only when the preview's source is an XtraReport.
                        var wmk = (dpc?.DocumentSource as XtraReport)?.Watermark;
                        if (wmk != null)
                        {
                            XObjectElement wmkel = new XObjectElement( "Watermark", typeof( DevExpress.XtraPrinting.Drawing.Watermark ) );
                            // Null text is stored as an empty string.
                            if (wmk.Text != null) 
                            {
                                wmkel.Item( "Text", wmk.Text );
                            }
                            else                 
                            {
                                wmkel.Item( "Text", "" );
                            }
                            // Enums are written as names, matching the TryParse calls in
                            // ReadNestedOptions.
                            wmkel.Item( "TextDirection",  wmk.TextDirection.ToString() );
                            wmkel.Item( "FontFamily",     wmk.Font.Name );
                            wmkel.Item( "Size",           wmk.Font.Size );
                            wmkel.Item( "Style",          wmk.Font.Style.ToString() );
                            // Stored as a signed ARGB int, which Color.FromArgb restores exactly.
                            wmkel.Item( "Colour",         wmk.ForeColor.ToArgb() );

                            // Only Bitmap images are saved, encoded as BMP and then Base64; any
                            // other image kind is stored as an empty string, and reading it back
                            // keeps the report's current image.
                            System.Drawing.Bitmap bm = wmk.Image as System.Drawing.Bitmap;
                            if (bm != null)
                            {
                                var mem = new MemoryStream();
                                bm.Save( mem, System.Drawing.Imaging.ImageFormat.Bmp );
                                string str = Convert.ToBase64String( mem.ToArray());
                                wmkel.Item( "Image", str );
                            }
                            else
                            {
                                wmkel.Item( "Image", "" );
                            }

                            wmkel.Item( "ImageViewMode",      wmk.ImageViewMode.ToString() );
                            wmkel.Item( "ImageTiling",        wmk.ImageTiling );
                            wmkel.Item( "ImageAlign",         wmk.ImageAlign.ToString() );
                            wmkel.Item( "ImageTransparency",  wmk.ImageTransparency );
                            wmkel.Item( "ShowBehind",         wmk.ShowBehind );
                            wmkel.Item( "PageRange",          wmk.PageRange );

                            pref.Add( wmkel );
                        }

                        var document = (dpc?.DocumentSource as XtraReport);
                        // Margins and orientation come from the preview's printing system, while
                        // scaling at 412 comes from the report's own printing system.
                        PrintingSystemBase printsys = dpc?.Document?.PrintingSystem;
                        if ((document != null) && (printsys != null))
                        {
                            XObjectElement setel = new XObjectElement( "PageSetup", typeof( XtraReport ) );
                            // Orientation is written here, but ReadNestedOptions restores only the
                            // page size, units, page dimensions and margins.
                            setel.Item( "IsLandscape", printsys.Landscape );
                            setel.Item( "PageSizeHeight", document.PageSize.Height );
                            setel.Item( "PageSizeWidth", document.PageSize.Width );
                            setel.Item( "Units", document.ReportUnit.ToString() );
                            setel.Item( "Width", document.PageWidth );
                            setel.Item( "Height", document.PageHeight );
                            setel.Item( "LeftMargin", printsys.PageMargins.Left );
                            setel.Item( "TopMargin", printsys.PageMargins.Top );
                            setel.Item( "RightMargin", printsys.PageMargins.Right );
                            setel.Item( "BottomMargin", printsys.PageMargins.Bottom );
                            pref.Add( setel );
                        }

                        var prntdoc = document?.PrintingSystem?.Document;
                        if (prntdoc != null)
                        {
                            pref.Item( "ScaleFactor", prntdoc.ScaleFactor );
                            pref.Item( "AutoFitToPagesWidth", prntdoc.AutoFitToPagesWidth );
                        }

                        // Save time is written in the current culture's date format.
                        doc.Metadata["SaveTime"] = DateTime.Now.ToString();

                        string hdr;
                        // Save writes the metadata and the tree to SavePath; the header returned
                        // through hdr is not used here.
                        doc.Save( SavePath, pref, out hdr );
                    }
                }
            }
        }
    }
}
