using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace QuasaLia
{
    /// <summary>
    /// The FileLabel is the text used in files, and the inherited Description is the text shown to
    /// users. EnumViewConverter reads both.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DescriptionWithFileLabelAttribute : DescriptionAttribute
    {
        public DescriptionWithFileLabelAttribute(string description, string label) : base(description)
        {
            this.FileLabel = label;
        }
        public string FileLabel { get; private set; }
    }

    public static class DisplayNameExtension
    {
        public static void AddDisplayNameToList(System.Collections.IList list, Type type, in string name)
        {
            // Adds nothing when the property or its DisplayName is missing, so the list may end up
            // shorter than the number of names passed.
            var value = type.GetProperty(name)?.GetCustomAttribute<System.ComponentModel.DisplayNameAttribute>()?.DisplayName;
            if (value != null)
            {
                list.Add(value);
            }
        }
    }

    /// <summary>
    /// Base class meant to be derived for specific data needed by descriptive class, 
    /// which will be returned by buildPropertyDescriptor function.
    /// </summary>
    public class DisplayPropertyAttribute : Attribute
    {
        public string displayString { get; } = "";
        public string unitType { get; } = "";
        public string? rangeString { get; } = "";
        public string? propertyID { get; } = "";
        /// <summary>
        /// All fields are null here, despite the "" initializers, because the chained constructor
        /// overwrites them.
        /// </summary>
        public DisplayPropertyAttribute() : this(null, null, null, null) { }
        
        public DisplayPropertyAttribute(string? propertyName, string? propertyRangeString, string? propertyUnit, string? propertyID)
        {
            this.propertyID = propertyID;
            // Falls back to the id when no display name is given. Both may be null.
            this.displayString = propertyName != null ? propertyName : propertyID;
            this.unitType = propertyUnit;
            this.rangeString = propertyRangeString;
        }

        public DisplayPropertyAttribute(string? propertyName) : this(propertyName, null, null, null)
        {
        }

        public DisplayPropertyAttribute(string? propertyName, string? propertyRangeString, string? propertyUnit) : this(propertyName, propertyRangeString, propertyUnit, null)
        {
        }
        /// <summary>
        /// This overload gives an unbounded range string, while the others leave the range null.
        /// </summary>
        public DisplayPropertyAttribute(string? propertyName, string? propertyUnit) : this(propertyName, "(-inf,inf)", propertyUnit, null)
        {
        }
    }

    /// <summary>
    /// "Display" a read-only property in the data grid UCVM without associating an object as the value.
    /// This is useful for passing in a loose value, such as a count of an object's children in some
    /// circumstances, according to the context. Display a string.
    /// </summary>
    public class DisplayReadonlyStringValuePropertyAttribute : Attribute
    {
        public DisplayReadonlyStringValuePropertyAttribute(string valueStr = "")
        {
            Value = valueStr;
        }
        public string Value { get; set; }
    }

    public class ComboPropertyAttribute : Attribute
    {
        public Type comboEnum { get; }
        public ComboPropertyAttribute(Type propertyComboEnum)
        {
            this.comboEnum = propertyComboEnum;
        }
        public ComboPropertyAttribute(Type propertyComboEnum, string stringMatch)
        {
            this.comboEnum = propertyComboEnum;
            this.stringToMatch = stringMatch;
        }
        /// <summary>
        /// Skip counts are passed to EnumViewConverter.GetDisplayValues, counted in enum value
        /// order. anySkipped is true only through this constructor.
        /// </summary>
        public ComboPropertyAttribute(Type propertyComboEnum, int skippedBottom_, int skippedTop_)
        {
            this.comboEnum = propertyComboEnum;
            this.anySkipped = true;
            this.skippedBottom = skippedBottom_;
            this.skippedTop = skippedTop_;
        }

        public bool anySkipped { get; }
        public int skippedBottom { get; }
        public int skippedTop { get; }
        public string? stringToMatch { get; }
    }

    public class ListComboPropertyAttribute : Attribute
    {
        public string propToAssignTo { get; }
        public string propToAssignFrom { get; }
        public string propToDisplay { get; }
        public Type listType { get; }
        public ListComboPropertyAttribute(Type listType, string propToDisplay, string propToAssignTo)
        {
            this.propToAssignTo = propToAssignTo;
            // Empty when no source property is named.
            this.propToAssignFrom = string.Empty;
            this.propToDisplay = propToDisplay;
            this.listType = listType;
        }

        public ListComboPropertyAttribute(Type listType, string propToDisplay, string propToAssignTo, string propToAssignFrom)
        {
            this.propToAssignTo = propToAssignTo;
            this.propToAssignFrom = propToAssignFrom;
            this.propToDisplay = propToDisplay;
            this.listType = listType;
        }
    }

    public class ListComboPropertyDataPropertyAttribute : Attribute
    {
        public string propToAssignTo { get; }
        public string propToAssignFrom { get; }
        public string propToDisplay { get; }
        public Type listType { get; }
        public ListComboPropertyDataPropertyAttribute(Type listType, string propToDisplay, string propToAssignTo)
        {
            this.propToAssignTo = propToAssignTo;
            this.propToAssignFrom = string.Empty;
            this.propToDisplay = propToDisplay;
            this.listType = listType;
        }

        public ListComboPropertyDataPropertyAttribute(Type listType, string propToDisplay, string propToAssignTo, string propToAssignFrom)
        {
            this.propToAssignTo = propToAssignTo;
            this.propToAssignFrom = propToAssignFrom;
            this.propToDisplay = propToDisplay;
            this.listType = listType;
        }
    }

    /// <summary>
    /// Derives from ResettingPropertyAttribute, so a lookup for that attribute type that includes
    /// subclasses also finds this one.
    /// </summary>
    public class ShowHidePropertyAttribute : ResettingPropertyAttribute
    {
        public ShowHidePropertyAttribute() : base()
        {
        }
    }

    /// <summary>
    /// ResettingProperty is when a property has an update function that needs to be called when changed sometimes.
    /// </summary>
    public class ResettingPropertyAttribute : Attribute
    {
        public ResettingPropertyAttribute() : base()
        {
        }
    }

    public class SpinnerPropertyAttribute : Attribute
    {
        public SpinnerPropertyAttribute() : base()
        {
        }
    }

    public class FontPropertyAttribute : Attribute
    {
        public FontPropertyAttribute() : base()
        {
        }
    }

    public class CheckboxGroupPropertyAttribute : Attribute
    {
        public CheckboxGroupPropertyAttribute() : base()
        {
        }
    }

    // Used by a class with a QuasaLiaGenerator to determine what to do with the object value at build time
    
    /// <summary>
    /// ImportExport properties need to be referenceable in more ways than they're referenced.
    ///     The C# file descriptor and the properties therein themselves need to be parseable for a match for an
    ///     import and export variable name. 
    ///     
    ///     The actual property name is the variable name in RX, but in C#, we use "[BrackShorthand]" names,
    ///     which the descriptors bind also with a displayName.
    /// </summary>
    public class ImportExportPropertyAttribute : Attribute
    {
        public string displayString { get; } = "";
        public string? fileLabelString { get; } = "";
        /// <summary>
        /// The file label defaults to the calling member's name, so on a property it is that
        /// property's name. The display text falls back to it too.
        /// </summary>
        public ImportExportPropertyAttribute(string? propertyName = null, [CallerMemberName] string? propertyID = null)
        {
            this.displayString = propertyName != null ? propertyName : propertyID;
            this.fileLabelString = propertyID;
        }
    }

    // SUB-DIALOG PROPERTIES
    public class SubDialogPropertyAttribute : Attribute, IHaveThemeIconLookup
    {
        public string buttonText { get; } = "Define...";
        public string disabledButtonTooltipText { get; } = "";
        public SubDialogPropertyAttribute()
        {
            themeIconLookup = "EditPencil";
        }
        public SubDialogPropertyAttribute(string themeIconLookup_)
        {
            themeIconLookup = themeIconLookup_;
        }
        public SubDialogPropertyAttribute(string buttonText_, string themeIconLookup_)
        {
            themeIconLookup = themeIconLookup_;
            this.buttonText = buttonText_;
        }

        public SubDialogPropertyAttribute(string buttonText_, string themeIconLookup_, string disabledButtonTooltipText_)
        {
            themeIconLookup = themeIconLookup_;
            this.buttonText = buttonText_;
            this.disabledButtonTooltipText = disabledButtonTooltipText_;
        }
        public string themeIconLookup { get; }
    }

    /// <summary>
    /// Self-deletion button that deletes rather than showing a dialog,
    /// For enhanting existing properties and notating them as deleted, having they're containing
    /// class handle visualizing and real deletion.
    /// </summary>
    public class SelfDeletePropertyAttribute : Attribute, IHaveThemeIconLookup
    {
        public SelfDeletePropertyAttribute()
        {
            themeIconLookup = "EditDelete";
        }
        public SelfDeletePropertyAttribute(string themeIconLookup_)
        {

            themeIconLookup = themeIconLookup_;
        }
        public string themeIconLookup { get; }
    }
    
    /// <summary>
    /// Attribute for properties that are going to be presented in anticipation of the pattern match
    /// for future dialogs, which will be defined in derived types of PropertyDataUCVM.
    /// 
    /// If showColor_ is true (default), we will have a special PropertyDataUCVM for its display.
    /// 
    /// If themeIconLookup is set, we will specifically be told about it, which will bring in a button
    ///     to show the derived type's dialog in addition to a color view box IF the derived type
    ///     created the appropriate constructor for this circumstance on the derived type. 
    ///     
    /// The derived type is going to be specificaly loaded up, probably with spec-documentation specified
    ///     at the derived type's creation.
    /// </summary>
    public class PropertyDataPropertyAttribute : Attribute, IHaveThemeIconLookup
    {
        public PropertyDataPropertyAttribute(bool showColor_ = true) 
        {
            showColor = showColor_;
            // The button is shown only when a theme icon is supplied.
            showButton = false;
        }
        public PropertyDataPropertyAttribute(string themeIconLookup_, bool showColor_ = true)
        {
            themeIconLookup = themeIconLookup_;
            showColor = showColor_;
            showButton = true;
        }
        public bool showColor { get; }
        public bool showButton { get; }
        public string themeIconLookup { get; } = string.Empty;
    }

    public class SubSectionPropertyAttribute : Attribute
    {
        public string headerString { get; }
        public SectionType sectionType { get; }

        public SubSectionPropertyAttribute(string sectionHeaderString, SectionType sectionTypeEnum = SectionType.OUTER)
        {
            headerString = sectionHeaderString;
            sectionType = sectionTypeEnum;
        }
        public enum SectionType { OUTER = 0, INNER};
    }

    public class ToggleReadOnlyAttribute : Attribute
    {
        public string toggleReadOnlyBoolName { get; }
        public ToggleReadOnlyAttribute(string toggleReadOnlyBoolName_)
        {
            toggleReadOnlyBoolName = toggleReadOnlyBoolName_;
        }
    }

    public class ToggleEnableAttribute : Attribute
    {
        public string toggleEnableBoolName { get; }
        public ToggleEnableAttribute(string toggleEnableBoolName_)
        {
            toggleEnableBoolName = toggleEnableBoolName_;
        }
    }

    public class ListSelectionPreviewWithSubDialogPropertyAttribute : Attribute, IHaveThemeIconLookup
    {
        public ListSelectionPreviewWithSubDialogPropertyAttribute()
        {
            themeIconLookup = "EditPencil";
        }
        public ListSelectionPreviewWithSubDialogPropertyAttribute(string themeIconLookup_)
        {
            themeIconLookup = themeIconLookup_;
        }
        public string themeIconLookup { get; }
    }

    public class CustomControlAttribute : Attribute
    {
        public string resourceKeyName { get; }
        public CustomControlAttribute(string resourceKeyName_)
        {
            resourceKeyName = resourceKeyName_;
        }
    }
}
