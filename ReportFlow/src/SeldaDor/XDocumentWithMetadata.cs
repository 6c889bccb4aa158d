/*
 * Stores one content element in an XML file together with a table of string metadata, such as
 * version numbers. Save writes a root element holding a Metadata element (one entry per key, each
 * with name and value children) followed by the content. Load reads that shape back, fills the
 * Metadata dictionary and returns the single non-metadata child. Metadata and ArbitraryData stay
 * on the instance across calls, and Load adds keys to whatever the dictionary already holds.
 * InternalXDocument keeps the last document loaded or built.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace SeldaDor 
{
    /// <summary>
    /// Class for storing an XML document along with version metadata
    /// -Nested items are grouped with allocated tags
    /// </summary>
    public class XDocumentWithMetadata
    {
        /// <summary>
        /// Name of the document root that Load requires and Save writes.
        /// </summary>
        public const String ROOT_TAG_NAME = "XDocumentWithMetadata";


        /// <summary>
        /// Name of the first-level child that holds the metadata entries; Load skips it when
        /// picking the content element.
        /// </summary>
        public const String METADATA_TAG_NAME = "Metadata";


        public const String NULL_DATA = "NULL_{4E4F892B-E902-400B-9928-326F1F8D3D55}";


        /// <summary>
        /// Constructor
        /// </summary>
        public XDocumentWithMetadata()
        {
            this.Metadata = new Dictionary<String, String>();
            this.ArbitraryData = new Dictionary<String, Object>();
        }

        public String FilePath
        {
            get; private set;
        }


        /// <summary>
        /// Add version metadata to the document - can only set once
        /// </summary>
        /// <param name="label"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public Boolean addVersionMetadata(String label, Double version, String formatString = "F3")
        {
            // The first value wins: an existing label is left unchanged and false is returned. The
            // number is stored as text in the current culture, e.g. 2 with F3 becomes "2.000".
            Boolean returnValue = false;
            String version_string = version.ToString(formatString);
            if (!this.Metadata.ContainsKey(label))
            {
                this.Metadata.Add(label, version_string);
                returnValue = true;
            }
            return returnValue;
        }


        public Double getVersionMetadata(String label)
        {
            Double returnValue = Double.NaN;
            String version;
            if (this.Metadata.TryGetValue(label, out version))
            {
                try
                {
                    returnValue = Convert.ToDouble(version);
                }
                catch (Exception ex)
                {
                    String msgs = ex.Message;
                    returnValue = Double.NaN;
                }
            }
            return returnValue;
        }


        public Dictionary<String, String> Metadata
        {
            get; private set;
        }


        /// <summary>
        /// Any additional metadata that can't/shouldn't be indexed by its key
        /// </summary>
        public Dictionary<String, Object> ArbitraryData
        {
            get; private set;
        }


        /// <summary>
        /// Load a file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public XObjectElement Load(String filePath, out String log)
        {
            XObjectElement xo = null;
            log = null;

            // FilePath is recorded before reading, so it is set even when the read fails.
            this.FilePath = filePath;
            try
            {
                this.InternalXDocument = XDocument.Load(filePath);
            }
            catch (Exception ex)
            {
                this.InternalXDocument = null;
                log = ex.Message;
            }
            // A missing root element or a missing Metadata child leaves xo null, so files without
            // metadata are rejected.
            if (this.InternalXDocument != null)
            {
                //root tag storing content
                XObjectElement xoRoot = this.loadRootObjectElement();
                if (xoRoot != null)
                {
                    //first-level metadata
                    XObjectElement xoMetadata = xoRoot.ObjectElement(XDocumentWithMetadata.METADATA_TAG_NAME);
                    if (xoMetadata != null)
                    {
                        // Metadata is added into the existing dictionary. Loading twice, or a file
                        // with a repeated key, makes Add throw, and Load then returns null with the message in log.
                        try
                        {
                            this.loadMetadata(xoMetadata);
                        }
                        catch (Exception ex)
                        {
                            log = ex.Message;
                            return null;
                        }
                        //strip out ancillary data
                        foreach (XObjectElement childObjectElement in xoRoot.ObjectElements())
                        {
                            if (childObjectElement.Name.ToString() != XDocumentWithMetadata.METADATA_TAG_NAME)
                            {
                                // Only one content element is allowed: Metadata plus Content
                                // returns Content, while Metadata plus two other children returns
                                // null.
                                if (xo == null)
                                {
                                    xo = childObjectElement;
                                }
                                else
                                {
                                    //parsing has failed if here
                                    //-this is not a valid file
                                    xo = null;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return xo;
        }


        protected XObjectElement loadRootObjectElement()
        {
            XObjectElement returnValue = null;
            if (this.InternalXDocument != null)
            {
                // Element only matches the document's top-level element, so the root must have
                // exactly this name.
                XElement root = this.InternalXDocument.Element(XDocumentWithMetadata.ROOT_TAG_NAME);
                if (root != null)
                {
                    returnValue = new XObjectElement(root);
                }
            }
            return returnValue;
        }


        /// <summary>
        /// Save a copy of the file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="xoContent"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public Boolean Save(String filePath, XObjectElement xoContent, out String log)
        {
            Boolean returnValue = false;
            log = null;

            // Every Save builds a new document and replaces InternalXDocument, writing the
            // metadata first and then the content.
            this.FilePath = filePath;
            this.InternalXDocument = new XDocument();
            XObjectElement xo = new XObjectElement(XDocumentWithMetadata.ROOT_TAG_NAME, typeof(XDocumentWithMetadata));
            XObjectElement xoMetadata = this.saveMetadata();
            xo.Add(xoMetadata);
            xo.Add(xoContent);

            this.InternalXDocument.Add(xo);

            try
            {
                // A failed write still leaves InternalXDocument holding the unsaved tree; log gets
                // the exception message, and it stays null on success.
                this.InternalXDocument.Save(filePath);
                returnValue = true;
            }
            catch (Exception ex)
            {
                returnValue = false;
                log = ex.Message;
            }
            return returnValue;
        }


        /// <summary>
        /// Holds the last document read by Load or built by Save; it is null after a failed read.
        /// </summary>
        protected XDocument InternalXDocument
        {
            get; set;

        }


        protected void loadMetadata(XObjectElement xoMetadata)
        {
            foreach (XObjectElement childObjectElement in xoMetadata.ObjectElements())
            {
                // Each entry is read as a MetadataName and MetadataValue pair, the same children
                // saveMetadata writes.
                String key = childObjectElement.Item("MetadataName", "");
                String val = childObjectElement.Item("MetadataValue", "");
                this.Metadata.Add(key, val);
            }
        }


        protected XObjectElement saveMetadata()
        {
            // Layout written: Metadata, then one MetadataEntry per dictionary pair in enumeration
            // order, each with MetadataName and MetadataValue children.
            XObjectElement xo = new XObjectElement(XDocumentWithMetadata.METADATA_TAG_NAME, typeof(Dictionary<String, String>));

            foreach (KeyValuePair<String, String> pair in this.Metadata)
            {
                XObjectElement xoEntry = new XObjectElement("MetadataEntry", typeof(KeyValuePair<String, String>));
                XObjectElement xoMetadataName = new XObjectElement("MetadataName", typeof(String), pair.Key);
                xoEntry.Add(xoMetadataName);

                XObjectElement xoMetadataValue = new XObjectElement("MetadataValue", typeof(String), pair.Value);
                xoEntry.Add(xoMetadataValue);

                xo.Add(xoEntry);
            }
            return xo;
        }
    }
}
