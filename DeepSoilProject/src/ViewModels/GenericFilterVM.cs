/*
 * Turns each labeled property of a metadata filter object into an editable UI row.
 * GenerateAllFilters reflects over the waveform, event and station filter objects and creates one
 * GenericFilterVM per public property with a non-blank DisplayProperty label. It then calls
 * CheckFlag to set the row's kind flag and operator text. Every change to a row's bounds, dates,
 * selection, text or enum value is written back by reflection into the parent object's property
 * named by PropertyPath. Unchecking a row clears its fields while _supressUpdate blocks
 * write-backs, then clears the parent's property directly.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using QuasaLia;
using System.Collections;
using System.Reflection;
using System.Text.Json.Serialization;
namespace DeepSoilProject.ViewModels;

public partial class GenericFilterVM : ObservableObject
{
    /// <summary>
    /// The parent is the object whose property this row reads and writes; it is fixed for the row's
    /// lifetime.
    /// </summary>
    public GenericFilterVM(IMetadataFilters parent)
    {
        this.parent = parent;
    }
    public IMetadataFilters parent { get; }

    public string Name { get; set; } = string.Empty;
    public eFilterCategory Category { get; set; }

    /// <summary>
    /// Operator text shown beside the row; CheckFlag sets it to Range, Is or Contains.
    /// </summary>
    [ObservableProperty]
    private string filterStr = string.Empty;

    /// <summary>
    /// Resolved with GetProperty as a single property name on the parent's runtime type; if nothing
    /// resolves, updates and resets leave the parent untouched.
    /// </summary>
    public string PropertyPath { get; set; } = string.Empty;
    public eFilterType FilterType { get; set; }


    /// <summary>
    /// Changing the enum type also raises a change notification for EnumValues, so a bound list of
    /// choices refreshes.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(EnumValues))]
    private Type? enumType;
    public IEnumerable<object> EnumValues => EnumType is not null
        ? Enum.GetValues(EnumType).Cast<object>()
        : [];


    [ObservableProperty]
    private bool isFilterRange;

    [ObservableProperty]
    private bool isFilterDateTimeRange;

    [ObservableProperty]
    private bool isFilterOptionsList;

    [ObservableProperty]
    private bool isString;


    [ObservableProperty]
    private bool isEnum;

    /// <summary>
    /// Filled once at generation from IFilterOptions.GetItems; it is not refreshed if the parent's
    /// options change later.
    /// </summary>
    public IEnumerable<object> OptionsList { get; set; } = [];


    [ObservableProperty]
    private object? selectedItems;

    partial void OnSelectedItemsChanged(object? oldValue, object? newValue)
    {
        // The parameters are typed object, so this is a reference comparison.
        if (newValue != oldValue)
            UpdateNewValueToParentProp();
    }


    [ObservableProperty]
    private bool isChecked;

    partial void OnIsCheckedChanged(bool oldValue, bool newValue)
    {
        // Only a change from checked to unchecked resets the filter; checking a row does nothing
        // to the parent.
        if (newValue != oldValue && !newValue)
            ResetValue();
    }

    /// <summary>
    /// Sets only the flag that matches FilterType and never clears the other flags, so it is meant
    /// to run once after FilterType is assigned. An unknown type leaves every flag false and
    /// FilterStr empty.
    /// </summary>
    public void CheckFlag()
    {
        switch (FilterType)
        {
            case eFilterType.Range:
                IsFilterRange = true;
                FilterStr = "Range";
                break;
            case eFilterType.DateTimeRange:
                IsFilterDateTimeRange = true;
                FilterStr = "Range";
                break;
            case eFilterType.OptionsList:
                IsFilterOptionsList = true;
                FilterStr = "Is";
                break;
            case eFilterType.String:
                IsString = true;
                FilterStr = "Contains";
                break;
            case eFilterType.Enum:
                IsEnum = true;
                FilterStr = "Is";
                break;
            default:
                break;
        }
    }

    [ObservableProperty]
    private double? from;

    partial void OnFromChanged(double? oldValue, double? newValue)
    {
        if (newValue != oldValue)
            UpdateNewValueToParentProp();
    }

    [ObservableProperty]
    private double? to;

    partial void OnToChanged(double? oldValue, double? newValue)
    {
        if (newValue != oldValue)
            UpdateNewValueToParentProp();
    }

    [ObservableProperty]
    private DateTime? dateTimeFrom;

    partial void OnDateTimeFromChanged(DateTime? oldValue, DateTime? newValue)
    {
        if (newValue != oldValue)
            UpdateNewValueToParentProp();
    }

    [ObservableProperty]
    private DateTime? dateTimeTo;

    partial void OnDateTimeToChanged(DateTime? oldValue, DateTime? newValue)
    {
        if (newValue != oldValue)
            UpdateNewValueToParentProp();
    }

    [ObservableProperty]
    private Enum? enumValue;

    partial void OnEnumValueChanged(Enum? oldValue, Enum? newValue)
    {
        // The cast makes this an object reference comparison.
        if ((object?)newValue != (object?)oldValue)
            UpdateNewValueToParentProp();
    }

    [ObservableProperty]
    private string strValue = string.Empty;

    partial void OnStrValueChanged(string oldValue, string newValue)
    {
        if (newValue != oldValue)
            UpdateNewValueToParentProp();
    }

    public bool MultipleSelections { get; set; } 

    /// <summary>
    /// Unchecking triggers ResetValue through OnIsCheckedChanged, but only if the row was checked.
    /// </summary>
    [RelayCommand]
    public void Remove()
    {
        IsChecked = false;
    }

    /// <summary>
    /// Set while ResetValue nulls the row's fields, so each assignment's change handler skips its
    /// write-back; the parent is cleared afterwards in one step.
    /// </summary>
    private bool _supressUpdate;

    private void ResetValue()
    {
        // Without the guard, clearing From alone would push a half-cleared range into the parent
        // while To was still set.
        _supressUpdate = true;

        From = null;
        To = null;
        DateTimeFrom = null;
        DateTimeTo = null;
        SelectedItems = null;
        StrValue = string.Empty;
        EnumValue = null;

        _supressUpdate = false;

        var propInfo = parent.GetType().GetProperty(PropertyPath);
        if (propInfo is null)
            return;

        var value = propInfo.GetValue(parent);
        var propType = propInfo.PropertyType;
        var underlyingType = Nullable.GetUnderlyingType(propType) ?? propType;

        // The range, date-range and options objects are mutated in place rather than replaced. A
        // null property value matches no case and falls through to the type checks.
        switch (value)
        {
            case FilterRange range:
                range.From = null;
                range.To = null;
                return;

            case FilterDateTimeRange dtRange:
                dtRange.From = null;
                dtRange.To = null;
                return;
            case IFilterOptions optionsList:
                optionsList.SelectedItems = null;
                return;
        }

        if (underlyingType == typeof(string))
        {
            propInfo.SetValue(parent, string.Empty);
            return;
        }

        // The enum case sets the property to null; this is meant for Nullable enum properties.
        if (underlyingType.IsEnum)
        {
            propInfo.SetValue(parent, null);
        }
    }

    /// <summary>
    /// Copies the row's current fields into the parent. Both bounds are copied together, so
    /// changing From to 5 while To is 10 writes From=5, To=10.
    /// </summary>
    private void UpdateNewValueToParentProp()
    {
        if (_supressUpdate) return;

        var propInfo = parent.GetType().GetProperty(PropertyPath);
        if (propInfo is null)
            return;

        var value = propInfo.GetValue(parent);
        var propType = propInfo.PropertyType;
        var underlyingType = Nullable.GetUnderlyingType(propType) ?? propType;


        // The switch uses the runtime value, and type patterns never match null. A null
        // FilterRange property therefore reaches the default branch, matches neither string nor
        // enum, and nothing is written.
        switch (value)
        {
            case FilterRange filterRange:
                filterRange.From = From;
                filterRange.To = To;
                break;
            case FilterDateTimeRange filterDateTimeRange:
                filterDateTimeRange.From = DateTimeFrom;
                filterDateTimeRange.To = DateTimeTo;
                break;
            case IFilterOptions filterOptions:
                filterOptions.SelectedItems = SelectedItems;
                break;
            default:
                if (underlyingType == typeof(string))
                {
                    propInfo.SetValue(parent, StrValue);
                    return;
                }

                if (underlyingType.IsEnum)
                {
                    // Any exception from SetValue is swallowed, and the parent keeps its previous
                    // value.
                    try
                    {
                        propInfo.SetValue(parent, EnumValue);
                    }
                    catch { }
                }
                break;
        }
    }

    /// <summary>
    /// Filters are returned grouped in this order: waveforms, then events, then stations.
    /// </summary>
    public static List<GenericFilterVM> GenerateAllFilters(DatabaseMetadataFiltersVM filtersVM)
    {
        var allFilters = new List<GenericFilterVM>();
        allFilters.AddRange(GenerateFiltersFromViewModel(filtersVM.WaveformsMetadata, nameof(filtersVM.WaveformsMetadata)));
        allFilters.AddRange(GenerateFiltersFromViewModel(filtersVM.EventsMetadata, nameof(filtersVM.EventsMetadata)));
        allFilters.AddRange(GenerateFiltersFromViewModel(filtersVM.StationsMetadata, nameof(filtersVM.StationsMetadata)));
        return allFilters;
    }

    private static List<GenericFilterVM> GenerateFiltersFromViewModel(IMetadataFilters viewModel, string parentPath)
    {
        var generatedFilters = new List<GenericFilterVM>();
        // This includes inherited public properties, so labels declared on base filter classes
        // also produce rows.
        var properties = viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
        foreach (var propertyInfo in properties)
        {
            var attr = propertyInfo.GetCustomAttribute<DisplayPropertyAttribute>();
            if (attr is null || string.IsNullOrWhiteSpace(attr.displayString))
                continue;

            var propName = propertyInfo.Name;
            // DetermineFilterType throws for an unsupported type, so one labeled property of
            // another type, such as double, aborts generation for the whole list.
            var filterType = DetermineFilterType(propertyInfo.PropertyType);
            var enumType = filterType == eFilterType.Enum ? GetNullableEnumType(propertyInfo.PropertyType) : null;
            var (selectionItems, multipleSelection) = filterType == eFilterType.OptionsList ? GetOptionItems(viewModel, propertyInfo) : ([], false);
            var genericFilter = new GenericFilterVM(viewModel)
            {
                Name = attr.displayString,
                Category = viewModel.FilterCategory,
                PropertyPath = propName,
                FilterType = filterType,
                EnumType = enumType,
                OptionsList = selectionItems,
                MultipleSelections = multipleSelection,
                IsChecked = false,
            };
            // This must run after the initializer because it reads FilterType.
            genericFilter.CheckFlag();


            generatedFilters.Add(genericFilter);
        }

        return generatedFilters;
    }

    /// <summary>
    /// Unwraps Nullable first and checks types in a fixed order. A FilterRange? maps to Range and a
    /// nullable enum maps to Enum, but DateTime? unwraps to DateTime, matches nothing and throws.
    /// </summary>
    private static eFilterType DetermineFilterType(Type propertyType)
    {
        var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
        if (underlyingType is not null)
        {
            if (underlyingType == typeof(FilterRange))
                return eFilterType.Range;

            if (underlyingType == typeof(FilterDateTimeRange))
                return eFilterType.DateTimeRange;

            // Matches any closed FilterOptionsList<T>, such as FilterOptionsList<string>, by
            // comparing generic type definitions.
            if (underlyingType is { IsGenericType: true } type &&
                type.GetGenericTypeDefinition() == typeof(FilterOptionsList<>))
                return eFilterType.OptionsList;

            if (underlyingType == typeof(string))
                return eFilterType.String;

            if (underlyingType.IsEnum)
                return eFilterType.Enum;
        }


        throw new ArgumentException($"Unsupported filter property type: {propertyType}");
    }

    /// <summary>
    /// Returns the enum type for both plain and Nullable enum properties, so EnumValues lists the
    /// same choices either way.
    /// </summary>
    private static Type? GetNullableEnumType(Type propertyType)
    {
        var underlyingType = Nullable.GetUnderlyingType(propertyType);

        if (underlyingType != null && underlyingType.IsEnum)
            return underlyingType; // Return the base enum type if the property is Nullable<Enum>
        if (propertyType.IsEnum)
            return propertyType; // Returns the enum type if propertyType is already an enum

        return null; // Not an enum
    }

    /// <summary>
    /// Reads options from the live property value at generation time. A null value, or one that is
    /// not IFilterOptions, yields no options and single selection.
    /// </summary>
    private static (IEnumerable<object>, bool) GetOptionItems(IMetadataFilters filters, PropertyInfo propertyInfo)
    {
        var propertyValue = propertyInfo.GetValue(filters);
        if (propertyValue is not null)
        {
            if (propertyValue is IFilterOptions optionsList)
            {
                var options = optionsList.GetItems();
                var multipleSelection = optionsList.MultipleSelections;
                return (options, multipleSelection);
            }
        }

        return (Enumerable.Empty<object>(), false);
    }
}
