/*
 * Turns an IQuasaLia object into editable DataGrid rows, and into data tips shown either as a
 * parsed XAML Grid or as tab-indented plain text. For grid rows, a tree (built, prebuilt or
 * supplied by a handler) gets the instance filter and has its root made current.
 * GetDataGridContentsFromSubTree then walks it: branch nodes recurse, and leaf ID nodes go to
 * HandleRFCIDNode, which uses reflection and attributes to pick a display-property class. The
 * data-tip path is all static: GetDataTipList walks a freshly built tree under the DATATIP filter
 * into nested header, value and colour tip objects, which the two renderers then format. In both
 * walks every recursive call shares one tree object, so the recursion moves the same traversal
 * cursor that the calling loop goes on using.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using static QuasaLia.QuasaLiaGenerator;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.IO;
using System.Text;
using System.Windows.Media;
using System.Linq;

namespace QuasaLia
{
    /// <summary>
    /// This class is a helper class to generate lists of data to be built into DataGrids.
    /// </summary>
    public class QuasaLiaGenerator : IQuasaLiaGenerator
    {

        /// <summary>
        /// The property object to generate the DataGrid off.
        /// </summary>
        public IQuasaLia Property { get; set; }

        /// <summary>
        /// Applied to every tree in _generateGridHelper before the walk, so it decides which nodes
        /// become rows; the constructor replaces a null argument with QuasaLiaTreeFilter.DIALOG,
        /// but the setter accepts null.
        /// </summary>
        public IQuasaLiaTreeFilter filter { get; set; }

        /// <summary>
        /// Backing field for launcher; some row constructors receive the field and others the
        /// property, but both read this same value.
        /// </summary>
        protected IQuasaLiaSubDialogLauncher _launcher;
        public IQuasaLiaSubDialogLauncher launcher
        {
            get => _launcher;
            set => _launcher = value; 
        }

        /// <summary>
        /// Used only to append unit text to header strings; when it is null, GenerateHeaderString
        /// returns the bare display text with no unit suffix.
        /// </summary>
        public IGetUnitString unitStringRetriever { get; set; }

        /// <summary>
        /// Signature of the callback that the three-argument GenerateDataGrid overload invokes to
        /// rebuild a tree for an object other than Property.
        /// </summary>
        public delegate QuasaLiaTree regenerateTreeHandler();
        /// <summary>
        /// Handed to most row constructors; the colour rows and plain header rows are built without
        /// it.
        /// </summary>
        public Action regenerationAction { get; set; }

        private bool _enableStats = true;

        /// <summary>
        /// Copied only onto rows whose themeIconLookup is non-null, during
        /// GetDataGridContentsFromSubTree.
        /// </summary>
        public Func<IHaveThemeIconLookup, object> dialogImageSourceRetriever { get; set; }


        /// <summary>
        /// Only Property and unitStringRetriever are required; the launcher and regeneration action
        /// may stay null and are then passed as null into the rows that take them.
        /// </summary>
        public QuasaLiaGenerator (IQuasaLia newProperty, IGetUnitString unitStringRetriever, 
            Action regenerationAction = null, IQuasaLiaSubDialogLauncher propertyLauncher = null,
            bool enableStats = true, IQuasaLiaTreeFilter filter = null)
        {
            Property = newProperty;
            this.regenerationAction = regenerationAction;
            this.unitStringRetriever = unitStringRetriever;
            _launcher = propertyLauncher;
            _enableStats = enableStats;
            this.filter = filter ?? QuasaLiaTreeFilter.DIALOG;
        }

        /// <summary>
        /// Replaces the object, launcher and regeneration action for reuse of one generator; filter
        /// and unitStringRetriever keep their earlier values.
        /// </summary>
        public void SetupGenerator(IQuasaLia property, IQuasaLiaSubDialogLauncher launcher, Action regenerationAction)
        {
            Property = property;
            _launcher = launcher;
            this.regenerationAction = regenerationAction;
        }

        /// <summary>
        /// Uses the caller's tree rather than building one; _generateGridHelper still resets its
        /// filter and current node, so whatever cursor position the caller left on it is discarded.
        /// </summary>
        public ObservableCollection<IDataGridDisplayProperty> GenerateDataGrid(IQuasaLiaTree prebuiltTree)
        {
            if (Property != null)
            {
                return _generateGridHelper(Property, prebuiltTree);
            }
            else
            {
                return new ObservableCollection<IDataGridDisplayProperty>();
            }
        }

        public ObservableCollection<IDataGridDisplayProperty> GenerateDataGrid()
        {
            // Without a Property there is nothing to build a tree from, so an empty collection is
            // returned instead of null.
            if (Property != null)
            {
                // The tree is rebuilt on every call, so rows reflect the object's current shape.
                IQuasaLiaTree propertyTree = Property.buildTree();
                return _generateGridHelper(Property, propertyTree);
            }
            return new ObservableCollection<IDataGridDisplayProperty>();
        }

        public ObservableCollection<IDataGridDisplayProperty> GenerateDataGrid(IRFCTreeNode groupNode, IQuasaLia treeProperty, regenerateTreeHandler handler)
        {
            // A group node yields a grid for just that subtree, backed by the object the node
            // wraps; otherwise the handler rebuilds the tree for the given object, and with
            // neither the whole Property tree is used.
            if (groupNode != null && groupNode is QuasaLiaNode RPNode)
            {
                // The new tree wraps groupNode, so the walk covers only that node's subtree, and
                // the rows are read from the object the node wraps rather than from Property.
                QuasaLiaTree subTree = new QuasaLiaTree(groupNode);
                return _generateGridHelper(RPNode.nodeValue, subTree);
            }
            else if (treeProperty != null && handler != null)
            {
                // The handler's tree pairs with treeProperty, so the caller must make sure the
                // handler builds the tree for that same object, or property lookups by node name
                // will miss.
                QuasaLiaTree propertyTree = handler.Invoke();
                return _generateGridHelper(treeProperty, propertyTree);
            }
            // Reached when neither a group node nor a handler-plus-object pair was supplied.
            return GenerateDataGrid();
        }

        /// <summary>
        /// A null tree yields an empty collection; otherwise the walk's list is copied into an
        /// ObservableCollection for binding.
        /// </summary>
        private ObservableCollection<IDataGridDisplayProperty> _generateGridHelper(IQuasaLia property, IQuasaLiaTree propertyTree)
        {
            if (propertyTree == null)
            {
                return new ObservableCollection<IDataGridDisplayProperty>();
            }

            // The filter must be set and the root made current before the walk, because
            // GetDataGridContentsFromSubTree starts from the tree's current node.
            propertyTree.SetFilter(filter);
            propertyTree.SetRootNodeAsCurrent();
            ObservableCollection<IDataGridDisplayProperty> ranges = new ObservableCollection<IDataGridDisplayProperty>(GetDataGridContentsFromSubTree(property, propertyTree));
            return ranges;
        }

        /// <summary>
        /// Maps one leaf ID node to a row. If no property matches the node's name, a header row
        /// titled with that name is returned. If a property matches but lacks
        /// DisplayPropertyAttribute, null is returned and the caller adds nothing. Otherwise
        /// attributes take precedence in a fixed order (custom control, sub-dialog button,
        /// read-only string, property data, show/hide, self-delete, list preview), and only after
        /// those does the property type decide. Several combinations match a branch but create
        /// nothing, such as a show/hide property that is not bool, and they also return null.
        /// </summary>
        public virtual IDataGridDisplayProperty? HandleRFCIDNode(IQuasaLia backingClass, IQuasaLiaTree propertyTree, RFCIDNode idNode)
        {
            IDataGridDisplayProperty propertyToAdd = null;
            bool isParentGroup = !propertyTree.IsParentNodeRoot();
            // The lookup uses the node's text as a property name on the runtime type of
            // backingClass; the node value and the property name must match exactly.
            PropertyInfo pi = backingClass.GetType().GetProperty(idNode.nodeValue);
            if (pi != null)
            {
                DisplayPropertyAttribute dAttribute = pi.GetCustomAttribute<DisplayPropertyAttribute>();
                if (dAttribute == null)
                {
                    return null;
                }
                SpinnerPropertyAttribute spinnerAttribute = pi.GetCustomAttribute<SpinnerPropertyAttribute>();
                SubDialogPropertyAttribute buttonAttribute = pi.GetCustomAttribute<SubDialogPropertyAttribute>();
                PropertyDataPropertyAttribute pdAttribute = pi.GetCustomAttribute<PropertyDataPropertyAttribute>();
                ShowHidePropertyAttribute showAttribute = pi.GetCustomAttribute<ShowHidePropertyAttribute>();
                SelfDeletePropertyAttribute sdAttribute = pi.GetCustomAttribute<SelfDeletePropertyAttribute>();
                ListSelectionPreviewWithSubDialogPropertyAttribute lsbPropAttribute = pi.GetCustomAttribute<ListSelectionPreviewWithSubDialogPropertyAttribute>();
                DisplayReadonlyStringValuePropertyAttribute rvsAttribute = pi.GetCustomAttribute<DisplayReadonlyStringValuePropertyAttribute>();
                ResettingPropertyAttribute resetAttribute = pi.GetCustomAttribute<ResettingPropertyAttribute>();
                CustomControlAttribute customControlAttribute = pi.GetCustomAttribute<CustomControlAttribute>();

                // A custom control wins over every other attribute on the same property, including
                // a sub-dialog button.
                if (customControlAttribute != null)
                {
                    propertyToAdd = new DataGridCustomControlProperty(customControlAttribute.resourceKeyName, backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, idNode);
                }
                else if (buttonAttribute != null)
                {
                    // Inside the button branch a read-only string display is checked before the
                    // property type, so it applies to a property of any type.
                    if (rvsAttribute != null)
                    {
                        propertyToAdd = new DataGridReadonlyStringValueWithButtonProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, 
                            regenerationAction, buttonAttribute, buttonAttribute.disabledButtonTooltipText, launcher, idNode);
                    }
                    else if (pi.PropertyType == typeof(double))
                    {
                        propertyToAdd = new DataGridDoubleWithButtonDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, 
                            regenerationAction, dAttribute.rangeString ?? string.Empty, buttonAttribute, launcher, idNode);
                    }
                    else if (pi.PropertyType.IsEnum)
                    {
                        ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                        // An enum property with a button but no ComboPropertyAttribute matches
                        // neither inner case, so propertyToAdd stays null and no row is produced.
                        if (comboAttribute != null && buttonAttribute != null)
                        {
                            // When the combo attribute skips values, the overload taking
                            // skippedBottom and skippedTop is used so that those enum values are
                            // left out of the choices.
                            if (comboAttribute.anySkipped)
                            {
                                propertyToAdd = new DataGridEnumComboWithButtonDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, comboAttribute.comboEnum, comboAttribute.skippedBottom, comboAttribute.skippedTop, buttonAttribute, buttonAttribute.disabledButtonTooltipText, launcher, idNode, comboAttribute.stringToMatch);
                            }
                            else
                            {
                                propertyToAdd = new DataGridEnumComboWithButtonDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, comboAttribute.comboEnum, buttonAttribute, buttonAttribute.disabledButtonTooltipText, launcher, idNode, comboAttribute.stringToMatch);
                            }
                        }
                    }
                    else if (pi.PropertyType == typeof(bool))
                    {
                        ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                        if (comboAttribute != null)
                        {
                            propertyToAdd = new DataGridBoolComboWithButtonDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, comboAttribute.comboEnum, buttonAttribute, buttonAttribute.disabledButtonTooltipText, launcher, idNode, comboAttribute.stringToMatch);
                        }
                        else
                        {
                            propertyToAdd = new DataGridBoolWithButtonDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, buttonAttribute, buttonAttribute.disabledButtonTooltipText, launcher, idNode);
                        }
                    }
                    else if (typeof(IEnumerable).IsAssignableFrom(pi.PropertyType))
                    {
                        ListComboPropertyAttribute listComboAttribute = pi.GetCustomAttribute<ListComboPropertyAttribute>();
                        if (listComboAttribute != null)
                        {
                            propertyToAdd = new DataGridListComboWithButtonDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, listComboAttribute.propToAssignTo, listComboAttribute.propToDisplay, listComboAttribute.listType, listComboAttribute.propToAssignFrom, buttonAttribute, launcher);
                        }
                        else
                        {
                            propertyToAdd = new DataGridLinkDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, _launcher, buttonAttribute.buttonText, buttonAttribute);
                        }
                    }
                    else
                    {
                        propertyToAdd = new DataGridLinkDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, _launcher, buttonAttribute.buttonText, buttonAttribute);
                    }
                }
                else if (rvsAttribute != null)
                {
                    // Read-only display with no button; the final argument is passed as null,
                    // unlike the button variant, which receives the button attribute.
                    propertyToAdd = new DataGridReadonlyStringValueProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, null);
                }
                //  Subdialog button generation overrides PropertyDataPropertyAttribute generation for fields with this attribute, since they are often used broadly on several
                //  different types of pdAttribute interfaces.
                else if (pdAttribute != null)
                {
                    propertyToAdd = new DataGridPropertyDataDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, idNode, pdAttribute.showColor, pdAttribute.showButton, pdAttribute, _launcher);
                }
                else if (showAttribute != null)
                {
                    // Show/hide only applies to bool properties; on any other type the result
                    // stays null.
                    if (pi.PropertyType == typeof(bool))
                    {
                        propertyToAdd = new DataGridShowHideDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, idNode);
                    }
                }
                else if (sdAttribute != null)
                {
                    // Self-delete rows are only built for string properties; other types yield
                    // null.
                    if (pi.PropertyType == typeof(string))
                    {
                        propertyToAdd = new DataGridSelfDeleteDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, _launcher, sdAttribute);
                    }
                }
                else if (lsbPropAttribute != null)
                {
                    if (pi.PropertyType == typeof(string))
                    {
                        propertyToAdd = new DataGridPreviewListStringDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, _launcher, lsbPropAttribute);
                    }
                }
                else if (pi.PropertyType == typeof(double))
                {
                    if (spinnerAttribute != null)
                    {
                        propertyToAdd = new DataGridDoubleSpinDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, dAttribute.rangeString ?? string.Empty, idNode);
                    }
                    else
                    {
                        propertyToAdd = new DataGridDoubleDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, dAttribute.rangeString ?? string.Empty, idNode);
                    }
                }
                else if (pi.PropertyType == typeof(bool))
                {
                    // For bool, a combo attribute takes precedence over a checkbox-group
                    // attribute, and either takes precedence over the plain checkbox row.
                    ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                    CheckboxGroupPropertyAttribute checkboxAttribute = pi.GetCustomAttribute<CheckboxGroupPropertyAttribute>();
                    if (comboAttribute != null)
                    {
                        propertyToAdd = new DataGridBoolComboDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, comboAttribute.comboEnum, idNode);
                    }
                    else if (checkboxAttribute != null)
                    {
                        propertyToAdd = new DataGridCheckboxGroupHeaderDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, idNode);
                    }
                    else
                    {
                        propertyToAdd = new DataGridBoolDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, idNode);
                    }
                }
                else if (pi.PropertyType == typeof(int))
                {
                    // For int, a combo attribute (mapping the number onto comboEnum) takes
                    // precedence over a spinner, which takes precedence over the plain numeric
                    // row.
                    ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                    if (comboAttribute != null)
                    {
                        propertyToAdd = new DataGridIntComboDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, comboAttribute.comboEnum, idNode);
                    }
                    else if (spinnerAttribute != null)
                    {
                        propertyToAdd = new DataGridIntSpinDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, dAttribute.rangeString ?? string.Empty, idNode);
                    }
                    else
                    {
                        propertyToAdd = new DataGridIntDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, dAttribute.rangeString ?? string.Empty, idNode);
                    }
                }
                else if (pi.PropertyType.IsEnum)
                {
                    // An enum property without ComboPropertyAttribute matches no inner case and
                    // returns null.
                    ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                    if (comboAttribute != null)
                    {
                        if (comboAttribute.anySkipped)
                        {
                            propertyToAdd = new DataGridEnumComboDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, comboAttribute.comboEnum, idNode, comboAttribute.skippedBottom, comboAttribute.skippedTop);
                        }
                        else
                        {
                            propertyToAdd = new DataGridEnumComboDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, comboAttribute.comboEnum, idNode);
                        }
                    }
                }
                else if (pi.PropertyType == typeof(string))
                {
                    FontPropertyAttribute fontAttribute = pi.GetCustomAttribute<FontPropertyAttribute>();
                    if (fontAttribute != null)
                    {
                        propertyToAdd =
                            new DataGridFontDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction);
                    }
                    else
                    {
                        // A sub-section attribute on a string property produces a header row whose
                        // text is the attribute's headerString, not the property's value.
                        SubSectionPropertyAttribute subAttribute = pi.GetCustomAttribute<SubSectionPropertyAttribute>();
                        if (subAttribute != null)
                        {
                            propertyToAdd = new DataGridHeaderDisplayProperty(backingClass, subAttribute.headerString);
                        }
                        else
                        {
                            propertyToAdd =
                                new DataGridStringDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction);
                        }
                    }
                }
                else if (pi.PropertyType == typeof(Color))
                {
                    propertyToAdd = new DataGridColorDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, idNode);
                }
                else if (pi.PropertyType == typeof(System.Drawing.Color))
                {
                    propertyToAdd = new DataGridDrawingColorDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, idNode);
                }
                else if (typeof(IEnumerable).IsAssignableFrom(pi.PropertyType))
                {
                    ListComboPropertyAttribute listComboAttribute = pi.GetCustomAttribute<ListComboPropertyAttribute>();
                    ListComboPropertyDataPropertyAttribute listComboDataAttribute = pi.GetCustomAttribute<ListComboPropertyDataPropertyAttribute>();
                    if (listComboAttribute != null)
                    {
                        propertyToAdd = new DataGridListComboDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, listComboAttribute.propToAssignTo, listComboAttribute.propToDisplay, listComboAttribute.listType, listComboAttribute.propToAssignFrom);
                    }
                    else
                    {
                        if (listComboDataAttribute != null)
                        {
                            propertyToAdd = new DataGridListComboPropertyDataDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, listComboDataAttribute.propToAssignTo, listComboDataAttribute.propToDisplay, listComboDataAttribute.listType, listComboDataAttribute.propToAssignFrom);
                        }
                    }
                }
            }
            else
            {
                // A node that names no property on the backing object is treated as a caption and
                // shown as a header row with the node's text.
                propertyToAdd = new DataGridHeaderDisplayProperty(backingClass, idNode.nodeValue);
            }

            return propertyToAdd;
        }

        /// <summary>
        /// Walks the tree from its current node: the first child comes from GetNextNodeInSubTree
        /// and each later node from GetNextSiblingNode, until null. Branch nodes recurse on the
        /// same tree object, so the inner call moves the shared cursor before the loop here
        /// continues with GetNextSiblingNode. A QuasaLiaNode branch switches the backing object to
        /// the one it wraps, while an RFCIDNode branch keeps the current backing object. Leaves
        /// become rows through HandleRFCIDNode.
        /// </summary>
        public List<IDataGridDisplayProperty> GetDataGridContentsFromSubTree(IQuasaLia backingClass, IQuasaLiaTree propertyTree)
        {
            List<IDataGridDisplayProperty> result = new List<IDataGridDisplayProperty>();
            for (IRFCTreeNode node = propertyTree.GetNextNodeInSubTree(); node != null; node = propertyTree.GetNextSiblingNode())
            {
                if (propertyTree.IsCurrentNodeBranch())
                {
                    if (node is QuasaLiaNode RPNode)
                    {
                        // The attribute's headerString is tried as a property name. For example,
                        // headerString "Name" with a Name property holding "Pump 1" gives the
                        // header "Pump 1"; if there is no Name property, the literal "Name" is
                        // shown; a null property value gives an empty header.
                        string? headerString = "";
                        IQuasaLia subProp = RPNode.nodeValue;
                        SubSectionPropertyAttribute subAttribute = subProp.GetType().GetCustomAttribute<SubSectionPropertyAttribute>();

                        if (subAttribute != null)
                        {
                            headerString = subAttribute.headerString;
                            PropertyInfo pi = subProp.GetType().GetProperty(headerString);
                            if (pi != null)
                            {
                                headerString = pi.GetValue(subProp)?.ToString() ?? string.Empty;
                            }
                            // The header row is tied to the parent backing object. A nested object
                            // without the attribute gets no header, but its rows are still added
                            // below.
                            result.Add(new DataGridHeaderDisplayProperty(backingClass, headerString));
                        }

                        // Children of a wrapped object are looked up on that nested object, not on
                        // the parent.
                        result.AddRange(GetDataGridContentsFromSubTree(RPNode.nodeValue, propertyTree));
                    }
                    else if (node is RFCIDNode IDNode)
                    {
                        // A named group inside the same object. If its name is a string property
                        // with both self-delete and display attributes, the group row is a
                        // self-delete row. If the property has self-delete but fails either of
                        // those checks, no group row is added. Any other case adds a header titled
                        // with the node's text.
                        PropertyInfo pi = backingClass.GetType().GetProperty(IDNode.nodeValue);
                        if (pi != null)
                        {
                            SelfDeletePropertyAttribute sdAttribute = pi.GetCustomAttribute<SelfDeletePropertyAttribute>();
                            if (sdAttribute != null)
                            {
                                bool isParentGroup = !propertyTree.IsParentNodeRoot();
                                DisplayPropertyAttribute dAttribute = pi.GetCustomAttribute<DisplayPropertyAttribute>();
                                if (pi.PropertyType == typeof(string) && dAttribute != null)
                                {
                                    result.Add(new DataGridSelfDeleteDisplayProperty(backingClass, GenerateHeaderString(dAttribute, unitStringRetriever), pi, regenerationAction, _launcher, sdAttribute));
                                }
                            }
                            else
                            {
                                result.Add(new DataGridHeaderDisplayProperty(backingClass, IDNode.nodeValue));
                            }
                        }
                        else
                        {
                            result.Add(new DataGridHeaderDisplayProperty(backingClass, IDNode.nodeValue));
                        }

                        // The group's children are resolved against the same backing object, since
                        // an ID group does not wrap a new one.
                        result.AddRange(GetDataGridContentsFromSubTree(backingClass, propertyTree));
                    }
                }
                else
                {
                    // Only ID leaves produce rows; a QuasaLiaNode that is not a branch is skipped.
                    if (node is RFCIDNode IDNode)
                    {
                        IDataGridDisplayProperty? prop = HandleRFCIDNode(backingClass, propertyTree, IDNode);
                        if (prop != null)
                        {
                            // The image retriever is attached only to rows that report an icon
                            // lookup, and is set after construction, so the row constructors never
                            // see it.
                            if (prop.themeIconLookup != null)
                            {
                                prop.dialogImageSourceRetriever = dialogImageSourceRetriever;
                            }
                            result.Add(prop);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a header template in code: a horizontal StackPanel holding one TextBlock with the
        /// same text GenerateHeaderString returns, expressed as a FrameworkElementFactory tree.
        /// </summary>
        protected DataTemplate GenerateHeaderTemplateForDisplayProperty (DisplayPropertyAttribute dAttribute)
        {
            string headerString = GenerateHeaderString(dAttribute, unitStringRetriever);
            DataTemplate headerTemplate = new DataTemplate();
            FrameworkElementFactory factory = new FrameworkElementFactory(typeof(StackPanel));
            factory.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            FrameworkElementFactory textFactory = new FrameworkElementFactory(typeof(TextBlock));
            textFactory.SetValue(TextBlock.TextProperty, headerString);

            factory.AppendChild(textFactory);
            headerTemplate.VisualTree = factory;
            return headerTemplate;
        }


        /// <summary>
        /// Appends the unit after one space. For example, displayString "Length" with unit text
        /// "mm" gives "Length mm". A null retriever or an empty unit leaves just the display text,
        /// and a null displayString starts from an empty string.
        /// </summary>
        protected static string GenerateHeaderString(DisplayPropertyAttribute dAttribute, IGetUnitString unitStringRetriever)
        {
            string headerString = dAttribute.displayString ?? string.Empty;
            string? unitString = unitStringRetriever?.GetUnitString(dAttribute.unitType, true);
            if (string.IsNullOrEmpty(unitString) == false)
            {
                headerString += string.Format(" {0}", unitString);
            }

            return headerString;
        }

        /// <summary>
        /// Used for data-tip labels; a property with no DisplayPropertyAttribute is labelled with
        /// its raw member name.
        /// </summary>
        public static string GetHeaderStringForNode(PropertyInfo pi, IGetUnitString unitStringRetriever)
        {
            var dAttribute = pi.GetCustomAttribute<DisplayPropertyAttribute>();
            if (dAttribute != null)
            {
                return GenerateHeaderString(dAttribute, unitStringRetriever);
            }
            else
            {
                return pi.Name;
            }
        }

        /// <summary>
        /// Formats a property's current value as a string, choosing the format by type. The order
        /// of the checks matters: string is tested before IEnumerable so that text is not treated
        /// as a list. A branch that produces nothing, such as an enum without a combo attribute,
        /// falls through to the plain ToString call at the end.
        /// </summary>
        public static string GetValueStringForNode (PropertyInfo pi, IQuasaLia backingClass)
        {
            if (pi.PropertyType == typeof(double))
            {
                // The g6 format keeps six significant digits, so 3.14159265 becomes "3.14159" and
                // 1234567 becomes "1.23457E+06".
                return string.Format("{0:g6}", (pi.GetValue(backingClass) as Nullable<double>));
            }
            else if (pi.PropertyType == typeof(bool))
            {
                ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                if (comboAttribute != null)
                {
                    object boolValue = pi.GetValue(backingClass);
                    if (boolValue is bool bValue)
                    {
                        return (string)BoolComboEnumStringConverter.Convert(boolValue, comboAttribute.comboEnum);
                    }
                }
                else
                {
                    // A bool without a combo attribute returns an empty string on purpose;
                    // GetDataTipContentsFromSubTree treats empty as a signal to substitute "Yes"
                    // or "No".
                    return "";
                }
            }
            else if (pi.PropertyType == typeof(int))
            {
                ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                if (comboAttribute != null)
                {
                    object intValue = pi.GetValue(backingClass);
                    if (intValue is int iValue)
                    {
                        // The stored int is converted into a member of the combo's enum type by
                        // numeric value, so 2 maps to whichever member has underlying value 2, and
                        // that member's description is shown.
                        return EnumViewConverter.GetEnumDescription((Enum)Enum.ToObject(comboAttribute.comboEnum, iValue));
                    }
                }
                else
                {
                    return string.Format("{0:d}", (pi.GetValue(backingClass) as Nullable<int>));
                }
            }
            else if (pi.PropertyType.IsEnum)
            {
                ComboPropertyAttribute comboAttribute = pi.GetCustomAttribute<ComboPropertyAttribute>();
                if (comboAttribute != null)
                {
                    object enumValue = pi.GetValue(backingClass);
                    if (enumValue is Enum rEnum)
                    {
                        return EnumViewConverter.GetEnumDescription(rEnum);
                    }
                }
            } 
            else if (pi.PropertyType == typeof(string))
            {
                // A null string value becomes empty, so callers always receive text for string
                // properties.
                return (string)pi.GetValue(backingClass) ?? string.Empty;
            }
            else if (pi.PropertyType.ImplementsInterface(typeof(IPropertyData)))
            {
                return ((IPropertyData)pi.GetValue(backingClass))?.Name ?? string.Empty;
            }
            else if (pi.PropertyType == typeof(Color))
            {
                // For a WPF Color this yields the #AARRGGBB hex form, such as "#FFFF0000" for
                // opaque red, which the XAML renderer later uses as a brush colour.
                return ((pi.GetValue(backingClass) as Nullable<Color>).ToString());
            }
            else if (typeof(IEnumerable).IsAssignableFrom(pi.PropertyType))
            {
                ListComboPropertyAttribute listComboAttribute = pi.GetCustomAttribute<ListComboPropertyAttribute>();
                ListComboPropertyDataPropertyAttribute listComboDataAttribute = pi.GetCustomAttribute<ListComboPropertyDataPropertyAttribute>();
                if (listComboAttribute != null)
                {
                    // A throwaway list-combo display object is built only to reuse its GetString
                    // formatting; it gets an empty header and no regeneration action because it is
                    // never shown.
                    DataGridListComboDisplayProperty listComboDisplayProp = new DataGridListComboDisplayProperty(backingClass, string.Empty, pi, null, listComboAttribute.propToAssignTo, listComboAttribute.propToDisplay, listComboAttribute.listType, listComboAttribute.propToAssignFrom);
                    return listComboDisplayProp.GetString() ?? string.Empty;
                }
                else
                {
                    if (listComboDataAttribute != null)
                    {
                        DataGridListComboPropertyDataDisplayProperty listComboDataDisplayProp = new DataGridListComboPropertyDataDisplayProperty(backingClass, string.Empty, pi, null, listComboDataAttribute.propToAssignTo, listComboDataAttribute.propToDisplay, listComboDataAttribute.listType, listComboDataAttribute.propToAssignFrom);
                        return listComboDataDisplayProp.GetString() ?? string.Empty;
                    }
                }
            }

            return pi.GetValue(backingClass).ToString();
        }

        /// <summary>
        /// Returns null when either argument is null. Otherwise the caption is escaped for XAML
        /// first, the tree is rebuilt, and the DATATIP filter is applied. When the root wraps an
        /// object, that object rather than backingClass backs the top-level lookups. The result is
        /// one header whose sectionList holds the nested tips.
        /// </summary>
        public static HeaderDataTipProperty GetDataTipList(IQuasaLia backingClass, string propertyName, IGetUnitString unitStringRetriever)
        {
            if (backingClass == null || propertyName == null)
            {
                return null;
            }

            //  Check if we need to make the header string safe
            if (!IsStringSafeForXaml(propertyName))
            {
                {
                    propertyName = GetSafeXamlStringFromString(propertyName);
                }
            }

            IQuasaLiaTree propertyTree = backingClass.buildTree();
            IQuasaLia currentParent = backingClass;
            // The root of a built tree may wrap a different IQuasaLia than the one that built it,
            // and property names at the top level must be resolved against that object.
            if (propertyTree.GetRootNode() is QuasaLiaNode RPNode)
            {
                currentParent = RPNode.nodeValue;
            }

            // The DATATIP filter replaces whatever filter the tree had, and it must be set before
            // the root is made current, because the walk starts from the current node.
            propertyTree.SetFilter(QuasaLiaTreeFilter.DATATIP);
            propertyTree.SetRootNodeAsCurrent();

            return new HeaderDataTipProperty(propertyName, GetDataTipContentsFromSubTree(currentParent, propertyTree, unitStringRetriever));
        }

        /// <summary>
        /// Mirrors the grid walk but produces tip objects and is static. A wrapped object with a
        /// sub-section attribute becomes a nested header. A wrapped object without the attribute
        /// has its children flattened into the current list. An ID group becomes a header titled by
        /// the node's text. Leaves are formatted through GetValueStringForNode, and leaves whose
        /// value string is null are dropped.
        /// </summary>
        public static List<DataTipProperty> GetDataTipContentsFromSubTree(IQuasaLia backingClass, IQuasaLiaTree propertyTree, IGetUnitString unitStringRetriever)
        {
            List<DataTipProperty> result = new List<DataTipProperty>();
            Type classType = backingClass.GetType();
            for (IRFCTreeNode node = propertyTree.GetNextNodeInSubTree(); node != null; node = propertyTree.GetNextSiblingNode())
            {
                if (propertyTree.IsCurrentNodeBranch())
                {
                    if (node is QuasaLiaNode RPNode)
                    {
                        string? headerString = "";
                        IQuasaLia subProp = RPNode.nodeValue;
                        SubSectionPropertyAttribute subAttribute = subProp.GetType().GetCustomAttribute<SubSectionPropertyAttribute>();

                        // We know this group has sub properties, since we're using a subtree to build this.
                        if (subAttribute != null)
                        {
                            headerString = subAttribute.headerString;
                            PropertyInfo pi = subProp.GetType().GetProperty(headerString);
                            if (pi != null)
                            {
                                // When the named property exists but holds null, headerString
                                // becomes null; the escape step then turns it into an empty
                                // string, because IsStringSafeForXaml rejects null and
                                // GetSafeXamlStringFromString returns "" for it.
                                headerString = pi.GetValue(subProp)?.ToString();
                            }
                            if (!IsStringSafeForXaml(headerString))
                            {
                                    headerString = GetSafeXamlStringFromString(headerString);
                            }

                            result.Add(new HeaderDataTipProperty(headerString, GetDataTipContentsFromSubTree(RPNode.nodeValue, propertyTree, unitStringRetriever)));
                        }
                        else
                        {
                            // With no sub-section attribute there is no nested header, so the
                            // wrapped object's tips join the parent's list at the same depth.
                            result.AddRange(GetDataTipContentsFromSubTree(RPNode.nodeValue, propertyTree, unitStringRetriever));
                        }
                    }
                    else if (node is RFCIDNode IDNode)
                    {
                        // The group's contents are read from the same backing object, and the node
                        // text is used directly as the header.
                        result.Add(new HeaderDataTipProperty(IDNode.nodeValue, GetDataTipContentsFromSubTree(backingClass, propertyTree, unitStringRetriever)));
                    }
                }
                else
                {
                    if (node is RFCIDNode IDNode)
                    {
                        // If we're sure this is just a single datum, we can just pull the value and add it to the data list
                        PropertyInfo pi = classType.GetProperty(IDNode.nodeValue);
                        if (pi != null)
                        {
                            string? valueString = GetValueStringForNode(pi, backingClass);
                            if (valueString != null)
                            {
                                if (pi.PropertyType == typeof(Color))
                                {
                                    // The colour tip keeps the hex string, which the renderer uses
                                    // as a brush value, plus the raw colour value; the hex text is
                                    // not escaped.
                                    result.Add(new ColorDataTipProperty(GetHeaderStringForNode(pi, unitStringRetriever), valueString, pi.GetValue(backingClass) as Nullable<Color>));
                                }
                                else if (pi.PropertyType == typeof(bool))
                                {
                                    // The empty string from GetValueStringForNode for a combo-less
                                    // bool is replaced here: the actual value true shows "Yes" and
                                    // anything else "No". A combo's own text is kept when it is
                                    // non-empty.
                                    result.Add(new ValueDataTipProperty(GetHeaderStringForNode(pi, unitStringRetriever), !string.IsNullOrEmpty(valueString) ? valueString : (pi?.GetValue(backingClass) is bool bVal && bVal == true) ? "Yes" : "No"));
                                }
                                else
                                {
                                    // Other values are escaped because they are later placed
                                    // inside XAML element content.
                                    if (!IsStringSafeForXaml(valueString))
                                    {
                                            valueString = GetSafeXamlStringFromString(valueString);
                                    }

                                    result.Add(new ValueDataTipProperty(GetHeaderStringForNode(pi, unitStringRetriever), valueString));
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Renders a data tip as XAML text and parses it into a live element. The outer Grid holds
        /// the namespaces, optional background, two auto columns, one auto row definition per used
        /// row, and the label and rectangle styles. The rows produced by DataTipFromSubList are
        /// appended after that. Returns null for a null object, or when GetDataTipList yields
        /// nothing.
        /// </summary>
        public static FrameworkElement GetDataTipFromProperty (IQuasaLia property, IGetUnitString unitStringRetriever, string propertyName, bool showBackground = false)
        {
            if (property != null)
            {
                HeaderDataTipProperty dataTipList = GetDataTipList(property, propertyName, unitStringRetriever);
                if (dataTipList == null)
                {
                    return null;
                }
                StringBuilder fullSB = new StringBuilder(650);
                StringBuilder sb = new StringBuilder("<Grid xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml' ", 250);
                if (showBackground)
                {
                    // The background is a DynamicResource, so it is resolved from the resources
                    // around wherever the returned element ends up being shown.
                    sb.Append("Background='{DynamicResource ProgramTextBoxColor}' ");
                }
                sb.Append(">");

                sb.Append("<Grid.ColumnDefinitions><ColumnDefinition Width=\"auto\" /><ColumnDefinition Width=\"auto\" /></Grid.ColumnDefinitions>");
                sb.Append("<Grid.RowDefinitions>");

                // The row starts at -1 so that the first ++row in the header label gives row 0;
                // each later entry increments it before use, leaving it at the last used index.
                int row = -1;
                // Starting at 0 means the recursive call raises it to 1 for top-level entries, so
                // they are indented by one 8-unit step under the unindented title.
                int level = 0;
                StringBuilder grid_content = new StringBuilder(400);
                // Doubled braces in the format string produce the literal {StaticResource TStyle};
                // the top title alone uses TStyle at size 16.
                grid_content.Append(string.Format("<Label Grid.Row=\"{0}\" Margin=\"{1},0,0,0\" FontWeight=\"Bold\" FontSize=\"{2}\" Style=\"{{StaticResource TStyle}}\">{3}</Label>\n", ++row, 0, 16, dataTipList.headerString));
                DataTipFromSubList(ref grid_content, dataTipList, ref level, ref row);

                // One definition per index from 0 through row inclusive; for example, a title plus
                // three entries leaves row at 3, which gives four RowDefinitions.
                for (int i = 0; i <= row; i++)
                {
                    sb.Append("\n<RowDefinition Height=\"auto\" />");
                }
                sb.Append("</Grid.RowDefinitions>");
                sb.Append("<Grid.Resources>");
                sb.Append("<Style TargetType=\"Label\" x:Key=\"TStyle\"><Setter Property=\"VerticalAlignment\" Value=\"Center\" /><Setter Property= \"Foreground\" Value=\"DarkSlateGray\"/></Style>");
                sb.Append("<Style TargetType=\"Label\" x:Key=\"HStyle\"><Setter Property=\"VerticalAlignment\" Value=\"Center\" /><Setter Property= \"Foreground\" Value=\"DarkBlue\"/></Style>");
                sb.Append("<Style TargetType=\"Label\" x:Key=\"VStyle\"><Setter Property=\"VerticalAlignment\" Value=\"Center\" /></Style>");
                sb.Append("<Style TargetType=\"Rectangle\" x:Key=\"ColorStyle\"><Setter Property=\"VerticalAlignment\" Value=\"Center\" /><Setter Property=\"HorizontalAlignment\" Value=\"Left\" />");
                sb.Append("<Setter Property =\"Width\" Value=\"20\" /><Setter Property=\"Height\" Value=\"20\" /><Setter Property=\"Stroke\" Value=\"{DynamicResource ProgramTextColor}\"/></Style>");
                sb.Append("</Grid.Resources>");

                // Definitions and resources are written before the content, so each StaticResource
                // reference appears after the style it names, as the XAML loader requires.
                fullSB.Append(sb);
                fullSB.Append(grid_content);
                fullSB.Append("</Grid>");

                // The markup is parsed from a UTF-8 stream; the escaping applied to headers and
                // values keeps quotes, ampersands and angle brackets from breaking this parse.
                return (FrameworkElement)XamlReader.Load(new MemoryStream(Encoding.UTF8.GetBytes(fullSB.ToString())));

            }
            return null;
        }

        /// <summary>
        /// Produces the same tip as text, returning an empty string rather than null when there is
        /// no object or no tip list.
        /// </summary>
        public static string GetPlainTextDataTipFromProperty(IQuasaLia property, IGetUnitString unitStringRetriever, string propertyName)
        {
            if (property != null)
            {
                HeaderDataTipProperty dataTipList = GetDataTipList(property, propertyName, unitStringRetriever);
                if (dataTipList == null)
                {
                    return string.Empty;
                }

                int row = -1;
                // Starting at -1 means the recursive call raises the level to 0 for top-level
                // entries, so they get no tabs and each nested header adds one.
                int level = -1;
                StringBuilder sb = new StringBuilder(400);
                sb.Append( string.Format( "{0}\n", dataTipList.headerString ) );
                PlainTextDataTipFromSubList(sb, dataTipList, ref level, ref row);

                return sb.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Appends one Label row per value or header, and a Label plus colour Rectangle for each
        /// colour tip. Each entry increments num_rows before writing, so rows follow on from the
        /// caller's title row. Indentation is current_level times 8. Header font size is max(10, 14
        /// - level): level 1 gives 13, level 3 gives 11, and level 5 or deeper stays at 10. The
        /// level is raised on entry and lowered on exit, so siblings of a nested header keep their
        /// own depth.
        /// </summary>
        protected static void DataTipFromSubList(ref StringBuilder grid_content, HeaderDataTipProperty tree, ref int current_level, ref int num_rows)
        {
            current_level++;
            int offset = 8;
            foreach (DataTipProperty val in tree.sectionList)
            {
                ColorDataTipProperty colorTip = val as ColorDataTipProperty;
                if (colorTip != null)
                {
                    num_rows++;
                    grid_content.Append(string.Format("<Label Grid.Row=\"{0}\" Margin=\"{1},0,0,0\" Style=\"{{StaticResource HStyle}}\">{2}:</Label>\n", num_rows, current_level * offset, colorTip.headerString));
                    grid_content.Append(string.Format("<Rectangle Grid.Row=\"{0}\" Grid.Column=\"1\" Margin=\"8,0\" Style=\"{{StaticResource ColorStyle}}\"><Rectangle.Fill><SolidColorBrush Color=\"{1}\" /></Rectangle.Fill></Rectangle>\n", num_rows, colorTip.valueString));
                }
                else
                {
                    ValueDataTipProperty valueTip = val as ValueDataTipProperty;
                    if (valueTip != null)
                    {
                        num_rows++;
                        grid_content.Append(string.Format("<Label Grid.Row=\"{0}\" Margin=\"{1},0,0,0\" Style=\"{{StaticResource HStyle}}\">{2}:</Label>\n", num_rows, current_level * offset, valueTip.headerString));
                        grid_content.Append(string.Format("<Label Grid.Row=\"{0}\" Grid.Column=\"1\" Margin=\"8,0\" Style=\"{{StaticResource VStyle}}\">{1}</Label>\n", num_rows, valueTip.valueString));
                    }
                    else
                    {
                        HeaderDataTipProperty headerTip = val as HeaderDataTipProperty;
                        if (headerTip != null)
                        {
                            num_rows++;
                            grid_content.Append(string.Format("<Label Grid.Row=\"{0}\" Margin=\"{1},0,0,0\" FontWeight=\"Bold\" FontSize=\"{2}\" Style=\"{{StaticResource HStyle}}\">{3}</Label>\n", num_rows, current_level * offset, Math.Max(10, 14 - current_level), headerTip.headerString));
                            DataTipFromSubList(ref grid_content, headerTip, ref current_level, ref num_rows);
                        }
                    }
                }
            }
            current_level--;
        }

        /// <summary>
        /// Null counts as unsafe, so callers route it through GetSafeXamlStringFromString, which
        /// turns it into an empty string; otherwise a string fails if it contains a double quote,
        /// ampersand, less-than or greater-than sign.
        /// </summary>
        public static bool IsStringSafeForXaml(string candidate)
        {
            if (candidate == null)
            {
                return false;
            }
            foreach (char c in candidate)
            {
                string str = c.ToString();
                switch (str)
                {
                    case "\"":
                    case "&":
                    case "<":
                    case ">":
                        {
                            return false;
                        }
                }
            }
            return true;
        }

        /// <summary>
        /// Replaces each of the four characters checked above with its XML entity and copies every
        /// other character unchanged. For example, a&lt;b &amp; "c" becomes a&amp;lt;b &amp;amp;
        /// &amp;quot;c&amp;quot;. Null input gives an empty string.
        /// </summary>
        public static string GetSafeXamlStringFromString( string unsafeString)
        {
            string result = "";
            if (unsafeString == null)
            {
                return result;
            }
            foreach (char c in unsafeString)
            {
                string str = c.ToString();
                switch (str)
                {
                    case "<":
                        {
                            str = "&lt;";
                            break;
                        }
                    case ">":
                        {
                            str = "&gt;";
                            break;
                        }
                    case "&":
                        {
                            str = "&amp;";
                            break;
                        }
                    case "\"":
                        {
                            str = "&quot;";
                            break;
                        }
                }
                result += str;
            }
            return result;
        }

        /// <summary>
        /// Returns one tab per level, so 2 gives two tab characters; zero or a negative count gives
        /// an empty string.
        /// </summary>
        private static string GetTabString(int numTabs)
        {
            if (numTabs <= 0)
            {
                return string.Empty;
            }
            StringBuilder tabsSb = new StringBuilder();
            for (int i = 0; i < numTabs; i++)
            {
                tabsSb.Append("\t");
            }
            return tabsSb.ToString();
        }

        /// <summary>
        /// Writes each value as "tabs header: value" on its own line and each header as "tabs
        /// header", followed by its children one tab deeper. Colour tips are skipped entirely,
        /// because they have no text form here. The level is restored on exit so that siblings
        /// share the same indentation.
        /// </summary>
        protected static void PlainTextDataTipFromSubList(StringBuilder sb, HeaderDataTipProperty tree, ref int current_level, ref int num_rows)
        {
            current_level++;
            string tabString = GetTabString(current_level);
            foreach (DataTipProperty val in tree.sectionList)
            {
                if (val is ColorDataTipProperty colorTip)
                {
                    continue;
                }
                else if (val is ValueDataTipProperty valueTip)
                {
                    num_rows++;
                    sb.Append(string.Format("{2}{0}: {1}\n", valueTip.headerString, valueTip.valueString, tabString));

                }
                else if (val is HeaderDataTipProperty headerTip)
                {
                    num_rows++;
                    sb.Append(string.Format("{1}{0}\n", headerTip.headerString, tabString));
                    PlainTextDataTipFromSubList(sb, headerTip, ref current_level, ref num_rows);
                }
            }
            current_level--;
        }
    }
}
