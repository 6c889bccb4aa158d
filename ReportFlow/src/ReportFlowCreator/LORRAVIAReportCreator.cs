/*
 * Holds a report's summary fields and its ordered list of top-level sections, and saves or loads
 * them as one SeldaDor XML document. FileIO drives both directions. Saving wraps toXML's output
 * under a ReportCreator element and records the executing assembly's product version in the
 * metadata. Loading hands the root element to fromXML, which rebuilds each section through
 * LORRAVIAReportSection.fromXML. Sections are added through AddSection or AddSectionRange, and
 * GetSections exposes that same list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using System.Xml.Linq;
using SeldaDor;

namespace ReportFlowCreator
{
    public class LORRAVIAReportCreator
    {
        private List<LORRAVIAReportSection> sections = new List<LORRAVIAReportSection>();

        public string  ProjectTitle = "";
        public string  MainTitle = "";
        public string  DateCreated = "";
        public string  Author = "";
        public string  Analysis = "";
        public string  CompanyName = "";
        public string CoverImageFilePath = "";
        public string CoverPageTitle = "";
        public string SoftwareNameAndVersion = "";
        public string  FileName = "";
        public string[] Comments;

        /// <summary>
        /// bRead true loads into this instance, and false saves it. The return value is true only
        /// when the save or load completes.
        /// </summary>
        public bool FileIO(bool bRead, string fileName)
        {
            bool retVal = false;
            string errorMessage;

            if (bRead == false)
            {
                // File.Create is used only when the file does not exist yet, so an existing file's
                // content is left to the save itself.
                if (!File.Exists(fileName)) { using (FileStream fs = File.Create(fileName)) { fs.Close(); } }
                // A read-only file is not written, and FileIO returns false.
                if ((File.GetAttributes(fileName) & FileAttributes.ReadOnly) != FileAttributes.ReadOnly)
                {
                    XDocumentWithMetadata doc = new XDocumentWithMetadata();
                    // The version comes from the executing assembly file's ProductVersion and is
                    // stored in the document metadata, not in the ReportCreator element.
                    string softwareVer = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
                    doc.Metadata.Add("REPORT_ASSEMBLY_VERSION", softwareVer);

                    try
                    {
                        XObjectElement metaDataElement = toXML(new XObjectElement("ReportCreator", typeof(LORRAVIAReportCreator)), doc);
                        doc.Save(fileName, metaDataElement, out errorMessage);

                        // Success means Save reported no error message; any exception thrown while
                        // building or saving is swallowed and also leaves the result false.
                        retVal = string.IsNullOrEmpty(errorMessage);
                    }
                    catch { }
                }
            }
            else
            {
                // A missing file returns false without touching this instance.
                if (File.Exists(fileName))
                {
                    XDocumentWithMetadata loadDoc = new XDocumentWithMetadata();
                    XDocument xDocumentBackupRead = null;

                    XObjectElement metaDataElement = null;
                    try
                    {
                        string loadError;
                        // Only a non-null root element is applied to this instance, and only then
                        // does FileIO return true.
                        metaDataElement = loadDoc.Load(fileName, out loadError);
                        if (metaDataElement == null)
                        {
                            xDocumentBackupRead = XDocument.Load(fileName);
                        }
                    }
                    catch (Exception e)
                    {
                        errorMessage = string.Format("Could not read \"{0}\"\n\nSystem returned the following error:\n{1}", fileName, e.Message);
                    }

                    if (metaDataElement != null)
                    {
                        fromXML(metaDataElement, loadDoc);
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Analysis, Comments and FileName are not written, so a load leaves them at whatever
        /// values the instance already had.
        /// </summary>
        public XObjectElement toXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            xParent.Item("ProjectTitle", ProjectTitle);
            xParent.Item("MainTitle", MainTitle);
            xParent.Item("DateCreated", DateCreated);
            xParent.Item("Author", Author);
            xParent.Item("CompanyName", CompanyName);
            xParent.Item("CoverImageFilePath", CoverImageFilePath);
            xParent.Item("CoverPageTitle", CoverPageTitle);
            xParent.Item("SoftwareNameAndVersion", SoftwareNameAndVersion);
            xParent.Item("UseHeaderSuffix", UseHeaderSuffix);

            if (sections != null)
            {
                XObjectElement sectionList = new XObjectElement("sections", sections.GetType());
                foreach (LORRAVIAReportSection r in sections)
                {
                    // Each section is wrapped in its own lorravia_section element, the same
                    // element name that LORRAVIAReportSection uses for child sections.
                    XObjectElement dataRowElement = new XObjectElement("lorravia_section", r.GetType());
                    sectionList.Add(r.toXML(dataRowElement, xDoc));
                }

                xParent.Add(sectionList);
            }
            return xParent;
        }

        public void fromXML(XObjectElement xParent, XDocumentWithMetadata xDoc)
        {
            this.ProjectTitle = xParent.Item("ProjectTitle", this.ProjectTitle);
            this.MainTitle = xParent.Item("MainTitle", this.MainTitle);
            this.DateCreated = xParent.Item("DateCreated", this.DateCreated);
            this.Author = xParent.Item("Author", this.Author);
            this.CompanyName = xParent.Item("CompanyName", this.CompanyName);
            this.CoverImageFilePath = xParent.Item("CoverImageFilePath", this.CoverImageFilePath);
            this.CoverPageTitle = xParent.Item("CoverPageTitle", this.CoverPageTitle);
            this.SoftwareNameAndVersion = xParent.Item("SoftwareNameAndVersion", this.SoftwareNameAndVersion);
            this.UseHeaderSuffix = xParent.Item("UseHeaderSuffix", this.UseHeaderSuffix);

            XObjectElement overall_root = xParent.ObjectElement("sections");
            // Existing sections are cleared first, so a load replaces the list instead of
            // appending to it; a file without a sections element leaves it empty.
            this.sections?.Clear();
            if (overall_root != null)
            {
                foreach (XObjectElement sectionElement in overall_root.ObjectElements())
                {
                    if (sections == null)
                    {
                        sections = new List<LORRAVIAReportSection>();
                    }
                    LORRAVIAReportSection sec = new LORRAVIAReportSection();
                    sec.fromXML(sectionElement, xDoc);
                    sections.Add(sec);
                }
            }
        }

        /// <summary>
        /// UseHeaderSuffix starts true, and the two cover values are plain fields that fromXML may
        /// later replace.
        /// </summary>
        public LORRAVIAReportCreator(string cover_image_filepath, string cover_page_title)
        {
            CoverImageFilePath = cover_image_filepath;
            CoverPageTitle = cover_page_title;
            UseHeaderSuffix = true;
        }

        public void AddSection(LORRAVIAReportSection section)
        {
            sections.Add(section);
        }

        public void AddSectionRange(List<LORRAVIAReportSection> section_list)
        {
            // List.AddRange throws on a null list; the given sections are appended in their order.
            sections.AddRange(section_list);
        }

        public List<LORRAVIAReportSection> GetSections()
        {
            // Returns the live list, not a copy, so changes made by callers alter what toXML
            // saves.
            return sections;
        }


        /// <summary>
        /// Sets the summary fields except MainTitle and the cover fields; the Analysis and Comments
        /// set here are not saved by toXML.
        /// </summary>
        public void SetProjectSummaryInfo(string projectTitle, string dateCreated, string author, string companyName, string analysis, string[] comments)
        {
            ProjectTitle = projectTitle;
            DateCreated = dateCreated;
            Author = author;
            CompanyName = companyName;
            Comments = comments;
            Analysis = analysis;
        }

        public void SetFileName(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// Saved and loaded with the summary fields, and set to true by the constructor.
        /// </summary>
        public bool UseHeaderSuffix { get; set; }
    }
}
