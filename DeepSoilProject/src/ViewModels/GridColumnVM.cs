using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Windows;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// State object for a data grid column.
    /// </summary>
    /// <param name="FieldName">The field name.</param>
    /// <param name="Header">The column header.</param>
    public partial class GridColumnVM(string FieldName, string Header) : ObservableObject
    {
        /// <summary>
        /// The default of 60 matches the minWidth default in the longer constructor.
        /// </summary>
        public int MinWidth { get; set; } = 60;

        /// <summary>
        /// Constructor with display options.
        /// </summary>
        /// <param name="FieldName">The field name.</param>
        /// <param name="Header">The column header.</param>
        /// <param name="isVisible">Whether the column is visible.</param>
        /// <param name="fieldType">The field type.</param>
        /// <param name="minWidth">The minimum column width.</param>
        /// <param name="starVal">The star width value.</param>
        /// <param name="textAlignment">The text alignment within the column.</param>
        public GridColumnVM(string FieldName, string Header, bool isVisible, FieldTypes fieldType, int minWidth = 60, double? starVal = null, TextAlignment textAlignment = null!) : this(FieldName, Header)
        {
            // IsVisible goes through the generated observable property, so a view bound to it is
            // notified.
            this.IsVisible = isVisible;
            this.FieldType = fieldType;
            // A null starVal means no star width is given for the column.
            this.starVal = starVal;
            // When no argument is given, textAlignment is null despite the null-forgiving default,
            // so code that reads it must handle null.
            this.textAlignment = textAlignment;
            this.MinWidth = minWidth;
        }

        /// <summary>
        /// Field name.
        /// </summary>
        public string FieldName { get; set; } = FieldName;
        /// <summary>
        /// Column header.
        /// </summary>
        public string Header { get; set; } = Header;
        /// <summary>
        /// The display format of the column.
        /// </summary>
        public string DisplayFormat { get; set; } = string.Empty;

        /// <summary>
        /// Whether the column is visible.
        /// </summary>
        [ObservableProperty] bool isVisible;

        /// <summary>
        /// Sets how the cell is shown. EnumValues is relevant only for the Enum type.
        /// </summary>
        public FieldTypes FieldType { get; set; }

        /// <summary>
        /// The star width value.
        /// </summary>
        public double? starVal { get; set; }

        /// <summary>
        /// Mask is null unless it is set from outside.
        /// </summary>
        public string? Mask { get; set; }

        /// <summary>
        /// Enum values, if the field type is an Enum.
        /// </summary>
        [ObservableProperty] IList<Enum>? enumValues;

        /// <summary>
        /// Text alignment within the column.
        /// </summary>
        public TextAlignment textAlignment { get; set; } = null!;

        /// <summary>
        /// Function for whether a cell is enabled. Must take in an object in which to check values and return a bool value indicating whether the cell should be enabled or not.
        /// </summary>
        public Func<object, bool> isEnabledFunc { get; set; } = null!;
        
        /// <summary>
        /// Function for whether a cell is visible. Must take in an object in which to check values and return a bool value indicating whether the cell should be visible or not.
        /// </summary>
        public Func<object, bool> isVisibleFunc { get; set; } = null!;
    }

    /// <summary>
    /// Text alignment options for the view.
    /// </summary>
    public class TextAlignment
    {
        /// <summary>
        /// These fields are compared by reference, because the class has no fields of its own to
        /// tell its instances apart. The fields are static but not readonly, so reassigning one
        /// would break those comparisons.
        /// </summary>
        public static TextAlignment Left = new();
        public static TextAlignment Center = new();
        public static TextAlignment Right = new();
    }
}
