/*
 * Lays out one or more IQuasaLia objects as a grid in an InfoTable. Row 0 holds column headers,
 * and each following row holds one object's values. RebuildTable builds a tree for each object
 * with buildTree and filters it for property tables. It walks each tree once to collect column
 * headers, then resets it to its root and walks it again to put each value in the column whose
 * header text matches. Headers come either from a DisplayPropertyAttribute's text plus a unit
 * string or from the bare property name, and GetCellValue turns values into text through
 * reflection. The static helpers let other code get headers, or a single cell value by header,
 * without building a table.
 */
using QuasaLia;
using LORRAVIA.CommonCode.Themes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Reflection;
using System.Windows;

namespace DeepSoilProject
{
    /// <summary>
    /// Property is the type of the row objects. When specificProperty is set, it replaces whatever
    /// list RebuildTable is given, so the table shows only that one object.
    /// </summary>
    public class PropertyDataTable<Property> : InfoTable where Property : IQuasaLia
    {
        protected Project project;
        
        // specificProperty is for tables of IQuasaLiaList.
        protected IQuasaLia specificProperty;

        protected const int DEFAULT_TABLE_MARGIN = 8;
        protected const double DEFAULT_FONT_SIZE = 8.0;
        /// <summary>
        /// Headers longer than this many characters are broken at their spaces by
        /// FormatColumnHeadersRecursive.
        /// </summary>
        public const int MAX_COL_HEADER_CHARS = 8;

        // Constructors
        public PropertyDataTable(Project proj)
            : base(0, 0)
        {
            project = proj;
            // Starts from an empty list, so unless a property is set the table has only a header
            // row and no columns until RebuildTable is called again with the objects to show.
            RebuildTable(proj.units, new List<Property>());
        }

        // constructor with property
        public PropertyDataTable(Project proj, IQuasaLia propData)
            : base(0, 0)
        {
            // Set the project
            project = proj;

            // Set the property
            specificProperty = propData;

            // The empty list is ignored here because specificProperty is set, which gives one
            // header row and one data row for propData.
            RebuildTable(proj.units, new List<Property>());
        }

        /// <summary>
        /// Finds the node a header names by walking the tree, then reads the value from the object
        /// that owns the matched property. That owner is the nested object returned through
        /// parentProperty, or the top-level object when the match was one of its own scalar
        /// members. Returns an empty string when no node's header equals the given text, so the
        /// header must be in the form GetStringForNode produces, before FormatColumnHeaders adds
        /// line breaks.
        /// </summary>
        public static string GetCellValue(IQuasaLia property, IQuasaLiaTree propertyTree, IGetUnitString units, string header)
        {
            // Must start null, because getPropertyInfo fills it only when the match lies inside a
            // nested object.
            IQuasaLia parentProperty = null;
            PropertyInfo pi = getPropertyInfo(propertyTree, property, units, header, ref parentProperty);

            if (pi == null)
                return "";

            if (parentProperty != null)
                return GetCellValue(parentProperty, pi);
            else
                return GetCellValue(property, pi);
        }

        // This one is used in this class.
        public static string GetCellValue(IQuasaLia property, PropertyInfo pi)
        {
           
            // Turns pi's value on property into display text according to the property's declared
            // type. IPropertyData shows its Name, strings pass through, enums show their
            // description, bools go through BoolStringConverter, and any other type uses ToString.
            // Null can come back, for example for a null string or a null IPropertyData, and
            // AddLabel replaces it with an empty string.
            Type t = pi.PropertyType;

            if (t != typeof(System.Windows.Media.Color))
            {
                if (t == typeof(IPropertyData))
                {
                    IPropertyData data = pi.GetValue(property) as IPropertyData;
                    return data?.Name;
                }

                if (t == typeof(string))
                {
                    return pi.GetValue(property) as string;
                }

                // A null enum value skips this block and ends in the ToString branch below, which
                // then yields null.
                if (t.IsEnum)
                {
                    Enum enumValue = pi.GetValue(property) as Enum;

                    if (enumValue != null)
                        return EnumViewConverter.GetEnumDescription(enumValue);
                }

                if (t == typeof(bool))
                {
                    ComboPropertyAttribute combo_attrib = pi.GetCustomAttribute<ComboPropertyAttribute>();

                    BoolStringConverter converter = new BoolStringConverter();
                    if (combo_attrib == null)
                    {
                        return converter.Convert(pi.GetValue(property), typeof(string), null, System.Globalization.CultureInfo.CurrentCulture) as string;
                    }
                    else
                    {
                        // The attribute's enum supplies the two labels: its first value names true
                        // and its second names false. They are passed to the converter as one
                        // parameter, false text first, then true text, joined by a bar.
                        Array values = combo_attrib.comboEnum.GetEnumValues();
                        Enum trueVal = values.GetValue(0) as Enum;
                        Enum falseVal = values.GetValue(1) as Enum;

                        if (trueVal != null && falseVal != null)
                            return converter.Convert(pi.GetValue(property), typeof(string),
                                                                 EnumViewConverter.GetEnumDescription(falseVal) + "|" +
                                                                 EnumViewConverter.GetEnumDescription(trueVal),
                                                                 System.Globalization.CultureInfo.CurrentCulture) as string;
                    }
                }
                else
                {
                    // Any exception from the getter or from ToString gives an empty cell rather
                    // than stopping the table build.
                    try
                    {
                        return pi.GetValue(property)?.ToString();
                    }
                    catch (Exception)
                    {
                        return "";
                    }
                }
            }

            // Colour properties, and bool properties with a combo attribute whose enum has fewer
            // than two values, fall through to here. Every member of the object that is itself an
            // IQuasaLia is searched depth-first, and the first non-null result wins. The search
            // has no cycle guard, so objects that refer back to each other would recurse without
            // end.
            MemberInfo[] memberInfos = property?.GetType()?.GetMembers();

            if (memberInfos != null)
            {
                foreach (MemberInfo membInfo in memberInfos)
                {
                    IQuasaLia childProperty = null;

                    switch (membInfo.MemberType)
                    {
                        case MemberTypes.Field:
                            try
                            {
                                childProperty = ((FieldInfo)membInfo).GetValue(property) as IQuasaLia;
                            }
                            catch (Exception)
                            { childProperty = null; }
                            break;
                        case MemberTypes.Property:
                            try
                            {
                                childProperty = ((PropertyInfo)membInfo).GetValue(property) as IQuasaLia;
                            }
                            catch (Exception)
                            { childProperty = null; }
                            break;
                    }

                    if (childProperty != null)
                    {
                        // The same pi is passed down, so at each level the value is again chosen
                        // by pi's declared type.
                        string subNodeValue = GetCellValue(childProperty, pi);

                        if (subNodeValue != null)
                            return subNodeValue;
                    }
                }
            }

            // Reached when no member yields a value, including when property is null and so has no
            // members to search.
            return null;
        }

        /// <summary>
        /// Concatenates each object's headers. Repeats within one object are removed, but repeats
        /// across objects are kept, whereas RebuildTable keeps one column per distinct header. No
        /// filter is set on these trees and the texts are not wrapped.
        /// </summary>
        public static List<string> GetColHeaders(IEnumerable<Property> usedProps, IGetUnitString units)
        {
            List<string> headers = new List<string>();

            foreach (Property prop in usedProps)
                headers.AddRange(GetColHeaders(prop as IQuasaLia, units, null));

            return headers;
        }

        /// <summary>
        /// Writes one cell. A colour-typed property becomes a filled box, with the colour read from
        /// a property named Colour on the object. If that property is missing or not a Color, the
        /// cell keeps the blank label RebuildTable set. A negative column index, as IndexOf returns
        /// for a header not in the list, leaves the cell untouched.
        /// </summary>
        private void AddLabel(int row_index, int col_index, IQuasaLia property, PropertyInfo pi, InfoTableCellDrawParam draw_param)
        {
            if (col_index < 0 || pi == null)
                return;

            if (pi.PropertyType == typeof(System.Windows.Media.Color))
            {
                PropertyInfo colorPI = property.GetType().GetProperty("Colour");
                if (colorPI != null)
                {
                    Color col;
                    object colObject = colorPI.GetValue(property);
                    if (colObject is Color)
                    {
                        col = (Color)colObject;
                        setColourBox(new SolidColorBrush(col), row_index, col_index, draw_param);
                        return;
                    }
                }
            }
            else
            {
                // Otherwise, just set a generic label
                setLabel(GetCellValue(property, pi) ?? "", row_index, col_index, draw_param);
            }
        }

        // Add property values to the list of strings corresponding to their property strings
        protected void AddDataToGrid(IQuasaLiaTree propertyTree, IQuasaLia property, IGetUnitString units,
                                     int row_index, InfoTableCellDrawParam draw_param,
                                     List<string> columnHeaders)
        {
            // Get each element of this node as a string array, and add it to the list
            for (IRFCTreeNode next = propertyTree.GetNextNodeInSubTree(); next != null; next = propertyTree.GetNextSiblingNode())
            {
                // A branch carrying a QuasaLiaNode holds a nested object, which becomes the owner
                // for lookups in its subtree. A branch without one only groups nodes, so the
                // current owner is passed on unchanged.
                if (propertyTree.IsCurrentNodeBranch())
                {
                    QuasaLiaNode propNode = next as QuasaLiaNode;

                    if (propNode != null)
                    {
                        DisplayPropertyAttribute dispAtt = propNode.nodeValue.GetType().GetCustomAttribute<DisplayPropertyAttribute>();

                        if (dispAtt?.displayString != null)
                        {
                            // The display text alone is the column key, matching how
                            // GetColumnHeadings added it, without the unit string that
                            // GetStringForNode would append.
                            int col_index = columnHeaders.IndexOf(dispAtt.displayString);
                            if (col_index >= 0)
                            {
                                // The attribute's text doubles as the name of a property on the
                                // nested object, and that property's value fills the nested
                                // object's own column.
                                PropertyInfo pi = propNode.nodeValue.GetType().GetProperty(dispAtt.displayString);
                                // The value is looked up on the child object, whose type pi was
                                // taken from.
                                AddLabel(row_index, col_index, propNode.nodeValue, pi, draw_param);
                            }
                        }

                        // Descends with the nested object as owner so that its scalar children are
                        // looked up on it.
                        AddDataToGrid(propertyTree, propNode.nodeValue, units, row_index, draw_param, columnHeaders);
                    }
                    else if (next is RFCIDNode)
                    {
                        // This is just a simple wrapper node with no display attribute
                        // pass along the data and recurse
                        AddDataToGrid(propertyTree, property, units, row_index, draw_param, columnHeaders);
                    }

                }
                else  // scalar node
                {
                    RFCIDNode idNode = next as RFCIDNode;
                    if (idNode != null) // id (property) node
                    {
                        Type pType = property.GetType();
                        // A scalar node's value is a property name on the current owner; names the
                        // owner lacks are skipped.
                        PropertyInfo pi = pType.GetProperty(idNode.nodeValue);
                        if (pi != null)
                        {
                            // The header is rebuilt exactly as GetColumnHeadings made it, so
                            // IndexOf finds the shared column even when several objects feed the
                            // same one.
                            string headerString = GetStringForNode(pi, units);
                            int col_index = columnHeaders.IndexOf(headerString); // Make sure we are looking at right col
                            
                            AddLabel(row_index, col_index, property, pi, draw_param);
                        }
                    }
                }
            }
        }
        
        // Whenever we run into an QuasaLiaNode, add the column header, and recurse.
        protected static void AddColumnHeadingsFromSubtree(IQuasaLiaTree propertyTree, IQuasaLia property, 
                                                                          IGetUnitString units, List<string> colHeaders)
        {
            // Keeps each header at its first position, so columns follow the order in which
            // headers first appear across the trees. For example, headings Name, Depth from the
            // first row and Name, Damping from the second give the columns Name, Depth, Damping.
            foreach (string head in GetColumnHeadings(propertyTree, property, units))
            {
                if (!colHeaders.Contains(head))
                    colHeaders.Add(head);
            }
        }

        // This function doen't change the header, just returns it.
        private static List<string> GetColumnHeadings(IQuasaLiaTree propertyTree, IQuasaLia property, IGetUnitString units)
        {
            // Follows the same walk as AddDataToGrid. Nested objects with a display attribute give
            // their raw display text, and scalar nodes give GetStringForNode for the owner's
            // property. The result may hold repeats, which AddColumnHeadingsFromSubtree drops.
            List<string> headers = new List<string>();

            Type propType = property.GetType();

            for (IRFCTreeNode next = propertyTree.GetNextNodeInSubTree(); next != null; next = propertyTree.GetNextSiblingNode())
            {
                if (propertyTree.IsCurrentNodeBranch())
                {
                    QuasaLiaNode propertyNode = next as QuasaLiaNode;

                    if (propertyNode != null)
                    {
                        Type pType = propertyNode.nodeValue.GetType();
                        DisplayPropertyAttribute dispAtt = pType.GetCustomAttribute<DisplayPropertyAttribute>();

                        if (dispAtt?.displayString != null)
                            headers.Add(dispAtt.displayString);

                        headers.AddRange(GetColumnHeadings(propertyTree, propertyNode.nodeValue, units));
                    }
                    else if (next is RFCIDNode)
                    {
                        // This is just a simple wrapper node with no display attribute
                        // pass along the data and recurse

                        headers.AddRange(GetColumnHeadings(propertyTree, property, units));
                    }

                }
                else  // scalar node
                {
                    RFCIDNode idNode = next as RFCIDNode;
                    if (idNode != null) // id (property) node
                    {
                       
                        PropertyInfo pi = propType.GetProperty(idNode.nodeValue);

                        if (pi != null)
                            headers.Add(GetStringForNode(pi, units));
                    }
                }
            }

            return headers;
        }

        public static string GetStringForNode(PropertyInfo pi, IGetUnitString units)
        {
            // Gives the text that identifies a scalar property's column: the attribute's display
            // text followed by the unit string for its unit type, or the property name when there
            // is no attribute. GetColumnHeadings, AddDataToGrid and getPropertyInfo all compare
            // against this text, so changing it changes every lookup together.
            DisplayPropertyAttribute dAttribute = pi.GetCustomAttribute<DisplayPropertyAttribute>();

            if (dAttribute != null)
            {
                return GenerateHeaderString(dAttribute, units, false);
            }
            else // this is a standard variable node
            {
                return pi.Name;
            }
        }

        private static string GenerateHeaderString(DisplayPropertyAttribute dAttribute, IGetUnitString units, bool indentString)
        {
            // Every call in this file passes false, so the text starts directly with the display
            // string.
            string baseString = (indentString ? "   " : "" ) + dAttribute.displayString;

            // The unit string is appended with no separator, so any spacing between the two must
            // come from GetUnitString.
            string unitString = units.GetUnitString(dAttribute.unitType, true);

            return baseString + unitString; 
        }

        private static string FormatColumnHeadersRecursive(string colHeader)
        {
            int firstSpace = colHeader.IndexOf(' ');

            // Headers of at most MAX_COL_HEADER_CHARS characters, or with no space, are left
            // whole, so a long single word is never cut.
            if (colHeader.Length <= MAX_COL_HEADER_CHARS || firstSpace < 0)
                return colHeader;

            // try to split into a new line after the first space
            // the assumption is that if the first space is after the first 
            // MAX_COL_HEADER_CHARS so much the better
            string firstLine = (firstSpace < colHeader.Length) ? colHeader.Substring(0, firstSpace) : colHeader;

            string rest = colHeader.Substring(firstSpace + 1);

            // Each call breaks at the first space and wraps the remainder again. For example,
            // "Unit Weight (kN/m3)" (19 chars) gives "Unit" plus the wrap of "Weight (kN/m3)" (14
            // chars), which splits into "Weight" and "(kN/m3)" (7 chars, kept). The result is
            // three lines. The first part never holds a space, so its call returns it unchanged.
            return FormatColumnHeadersRecursive(firstLine) + "\n" + FormatColumnHeadersRecursive(rest);
        }

        // inserts line breaks in node strings to make them fit better into columns
        public static void FormatColumnHeaders(List<string> colHeaders)
        {
            // Rewrites the list in place, entry by entry.
            for (int i = 0; i < colHeaders.Count; i++)
            {
                string formattedString = FormatColumnHeadersRecursive(colHeaders[i]);

                colHeaders[i] = formattedString;
            }   
        }

        public static List<string> GetColHeaders(IQuasaLia property, IGetUnitString units, QuasaLiaTreeFilter filter)
        {
            List<string> headers = new List<string>();

            // A null object gives an empty list.
            if (property == null)
                return headers;

            // A fresh tree is built for each call. With a null filter, the tree is walked as
            // buildTree returned it.
            IQuasaLiaTree propertyTree = BuildQuasaLiaTree(property);

            if (filter != null)
                propertyTree.SetFilter(filter);

            AddColumnHeadingsFromSubtree(propertyTree, property, units, headers);

            return headers;
        }
        
        private static IQuasaLiaTree BuildQuasaLiaTree(IQuasaLia property)
        {
            return property.buildTree();
           
        }

        private static PropertyInfo getPropertyInfo(IQuasaLiaTree propertyTree, IQuasaLia property, IGetUnitString units, string header, ref IQuasaLia parentProperty)
        {
                   // Searches the tree for the node whose header equals header, returns the
                   // PropertyInfo behind it, and reports the owning nested object through
                   // parentProperty. A display-attribute node matches when GetStringForNode,
                   // applied to the nested object's property named by the attribute, equals
                   // header; a scalar node matches on its owner's property. For a scalar match two
                   // levels down, the innermost call returns with parentProperty null, the call
                   // that recursed into that object sets it, and the outer call keeps it.
                   for (IRFCTreeNode next = propertyTree.GetNextNodeInSubTree(); next != null; next = propertyTree.GetNextSiblingNode())
                    {
                        if (propertyTree.IsCurrentNodeBranch())
                        {
                            QuasaLiaNode propertyNode = next as QuasaLiaNode;

                            if (propertyNode != null)
                            {
                                // Check for display property Attribute
                                DisplayPropertyAttribute dispAtt = propertyNode.nodeValue.GetType().GetCustomAttribute<DisplayPropertyAttribute>();
                                PropertyInfo pi;
                                if (dispAtt?.displayString != null)
                                {
                                    pi = propertyNode.nodeValue.GetType().GetProperty(dispAtt.displayString);
                                    if (pi != null && header == GetStringForNode(pi, units))
                                    {
                                        parentProperty = propertyNode.nodeValue;
                                        return pi;
                                    }
                                }

                                pi = getPropertyInfo(propertyTree, propertyNode.nodeValue, units, header, ref parentProperty);

                                if (pi != null)
                                {
                                    parentProperty = parentProperty == null ? propertyNode.nodeValue : parentProperty;
                                    return pi;
                                }
                            }
                            else if (next is RFCIDNode)
                            {
                                // This is just a simple wrapper node with no display attribute
                                // pass along the data and recurse
                                PropertyInfo pi = getPropertyInfo(propertyTree, property, units, header, ref parentProperty);

                                // Returned without touching parentProperty, since a wrapper adds
                                // no owner of its own.
                                if (pi != null)
                                {
                                    return pi;
                                }
                            }

                        }
                        else  // scalar node
                        {
                            RFCIDNode idNode = next as RFCIDNode;
                            if (idNode != null) // id (property) node
                            {
                                Type pType = property.GetType();
                                PropertyInfo pi = pType.GetProperty(idNode.nodeValue);
                                if (pi != null && GetStringForNode(pi, units) == header)
                                {
                                    return pi;
                                }
                            }
                        }
                    }

                    // No node matched; the public GetCellValue turns this into an empty string.
                    return null;
        }
        
        // Build the grid with the properties listed as columns
        public void RebuildTable(IGetUnitString units, IEnumerable<Property> usedProps)
        {
            // get the structure of the properties and their ordering into columns

            List<IQuasaLiaTree> propertyTrees = new List<IQuasaLiaTree>();

            // get property (or properties)
            List<Property> properties = new List<Property>();

            // A set specificProperty replaces the list passed in; it is cast to Property, so it
            // must be of the table's row type.
            if (specificProperty == null)
                properties = usedProps.ToList();
            else
                properties.Add((Property)specificProperty);
            

            foreach (Property prop in properties)
            {
                // Each row object gets its own filtered tree, kept by index so that
                // propertyTrees[i] belongs to properties[i] in both passes below.
                IQuasaLiaTree newTree = BuildQuasaLiaTree( prop);
                newTree.SetFilter(QuasaLiaTreeFilter.PROPERTY_TABLE);
                propertyTrees.Add(newTree);
            }

            // Header and body cells take their colours from the current theme. When a key is
            // missing or is not a SolidColorBrush, they fall back to black text on white. Header
            // text is bold.
            InfoTableCellDrawParam headerDrawParam = new InfoTableCellDrawParam(
                                     (ThemeControl.GetFromCurrentTheme(ThemedControlType.MediaColor, "ProgramAnnotationTableHeaderColor") as SolidColorBrush) ??  defaultWhiteBrush, (ThemeControl.GetFromCurrentTheme(ThemedControlType.MediaColor, "ProgramTextColor") as SolidColorBrush ?? defaultColorBrush), DEFAULT_TABLE_MARGIN, DEFAULT_FONT_SIZE,
                                      new FontFamily("Calibri"), FontWeights.Bold);

            InfoTableCellDrawParam tableDrawParam = new InfoTableCellDrawParam(
                                     ThemeControl.GetFromCurrentTheme(ThemedControlType.MediaColor, "ProgramTextBoxColor") as SolidColorBrush ?? defaultWhiteBrush, ThemeControl.GetFromCurrentTheme(ThemedControlType.MediaColor, "ProgramTextColor") as SolidColorBrush ??  defaultColorBrush, DEFAULT_TABLE_MARGIN, DEFAULT_FONT_SIZE,
                                      new FontFamily("Calibri"), FontWeights.Normal);

            List<string> colHeaders = new List<string>();
            int i = 0;
            foreach (Property prop in properties)
            {
                // This pass advances each tree as it collects headings, which is why each tree is
                // set back to its root before the data pass.
                AddColumnHeadingsFromSubtree(propertyTrees[i], prop as IQuasaLia, units, colHeaders);
                i++;
            }

            int numColumns = colHeaders.Count;
            // One row per object plus the header row, so three objects and five distinct headers
            // give a 4 by 5 grid.
            int numRows = properties.Count + 1;

            _num_rows = numRows;
            _num_cols = numColumns;

            // The grid is replaced rather than cleared, and every cell first gets an empty
            // body-style label, so columns an object does not fill stay blank.
            _infoGrid = new List<List<InfoTableCell>>(_num_rows);

            for (int row = 0; row < _num_rows; row++)
            {
                _infoGrid.Add(new List<InfoTableCell>(_num_cols));
                for (int j = 0; j < _num_cols; j++)
                {
                    _infoGrid[row].Add(new InfoTableCell());
                    setLabel("", row, j, tableDrawParam);
                }
            }

            int row_index = 1;
            int propIndex = 0;
            foreach (Property prop in properties)
            {
                // Rewinds the tree the heading pass moved through, so the data walk visits the
                // same nodes the heading walk did.
                propertyTrees[propIndex].SetRootNodeAsCurrent();
                AddDataToGrid(propertyTrees[propIndex], prop as IQuasaLia, units, row_index, tableDrawParam, colHeaders);
                row_index++;
                propIndex++;
            }

            // Add the colHeaders to the table:
            int col_index = 0;
            // Wrapping happens only now, because AddDataToGrid matched values to columns by the
            // unwrapped header text.
            PropertyDataTable<Property>.FormatColumnHeaders(colHeaders);
            foreach (string head in colHeaders)
            {
                setLabel(head, 0, col_index, headerDrawParam);
                col_index++;
            }
        }

        /// <summary>
        /// Opaque black and opaque white, used when the theme does not supply a brush.
        /// </summary>
        static SolidColorBrush defaultColorBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
        static SolidColorBrush defaultWhiteBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
    }
}
