/*
 * Builds query strings and local row checks for ground-motion metadata from three filter groups:
 * waveforms, events and stations. DatabaseMetadataFiltersVM picks the filter classes and the term
 * separator for the chosen database, then joins each group's output with "&". Each group derives
 * from BaseMetadataFiltersVM, which walks its public instance properties by reflection, takes the
 * JsonPropertyName name as the query key or column header, and turns each value into a term
 * according to its type. Validate checks a DataRow against the same properties and passes only if
 * every group accepts it. The static AND_KEYWORD is read by every group while building, so the
 * separator this instance chose is put back before each build.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.Mvvm.Native;
using LORRAVIA.CommonCode;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Holds the three filter groups for one database and combines their output.
    /// </summary>
    public class DatabaseMetadataFiltersVM : IMetadataFilters
    {
        /// <summary>
        /// Shared by every instance: the constructor below overwrites it for the chosen database,
        /// and each filter set puts back its own value before it builds a query.
        /// The default case leaves the last value in place.
        /// </summary>
        public static string AND_KEYWORD = "&";

        /// <summary>
        /// Captured after the switch so this instance keeps its own separator even after another
        /// instance overwrites the static field.
        /// </summary>
        private readonly string _andKeyword;

        public eFilterCategory FilterCategory => eFilterCategory.Other;

        public WaveformsMetadataFilters WaveformsMetadata { get; }

        public EventsMetadataFilters EventsMetadata { get; }

        public StationsMetadataFilters StationsMetadata { get; }

        public DatabaseMetadataFiltersVM(eGroundMotionDatabase database)
        {
            switch (database)
            {
                case eGroundMotionDatabase.Gmdatabase:
                    AND_KEYWORD = "+AND+";
                    WaveformsMetadata = new GMDBWaveformsMetadataFilters();
                    EventsMetadata = new GMDBEventsMetadataFilters();
                    StationsMetadata = new GMDBStationsMetadataFilters();
                    break;
                case eGroundMotionDatabase.Cesmd:
                    AND_KEYWORD = "&";
                    WaveformsMetadata = new CESMDWaveformsMetadataFilters();
                    EventsMetadata = new CESMDEventsMetadataFilters();
                    StationsMetadata = new CESMDStationsMetadataFilters();
                    break;
                case eGroundMotionDatabase.fdsn:
                    AND_KEYWORD = "&";
                    WaveformsMetadata = new FDSNWaveformsMetadataFilters();
                    EventsMetadata = new FDSNEventsMetadataFilters();
                    StationsMetadata = new FDSNStationsMetadataFilters();
                    break;
                default:
                    WaveformsMetadata = new WaveformsMetadataFilters();
                    EventsMetadata = new EventsMetadataFilters();
                    StationsMetadata = new StationsMetadataFilters();
                    break;
            }
            _andKeyword = AND_KEYWORD;
        }

        public string ApplyFilters(eGroundMotionDatabase database, bool useDisplayAtr = true)
        {
            AND_KEYWORD = _andKeyword;
            List<string> queryStrings = new List<string>() { WaveformsMetadata.ApplyFilters(database, useDisplayAtr), EventsMetadata.ApplyFilters(database, useDisplayAtr), StationsMetadata.ApplyFilters(database, useDisplayAtr) };
            // Groups are always joined with "&", and only the terms inside a group use the
            // database separator, e.g. "a=1+AND+b=2" and "c=3" give "a=1+AND+b=2&c=3"; a group
            // with no terms is left out.
            return string.Join("&", queryStrings.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        public bool HasFilters(eGroundMotionDatabase database)
        {
            // With useDisplayAtr false every public property is used under its plain name, with no
            // check of the attribute or ignoreProps, so any property that yields a term counts as
            // a filter. The separator is not restored here because it cannot turn an empty result
            // into a non-empty one.
            List<string> queryStrings = new List<string>() { WaveformsMetadata.ApplyFilters(database, useDisplayAtr: false), EventsMetadata.ApplyFilters(database, useDisplayAtr: false), StationsMetadata.ApplyFilters(database, useDisplayAtr: false) };
            foreach (string queryString in queryStrings)
            {
                if (!string.IsNullOrWhiteSpace(queryString))
                    return true;
            }

            return false;
        }

        public bool Validate(DataRow row)
        {
            // Evaluation stops at the first group that rejects the row.
            return WaveformsMetadata.Validate(row) && EventsMetadata.Validate(row) && StationsMetadata.Validate(row);
        }
    }

    public class BaseMetadataFiltersVM : ObservableObject, IMetadataFilters
    {
        /// <summary>
        /// Attribute names listed here are skipped only when ApplyFilters uses display names, while
        /// Validate does not consult this list.
        /// </summary>
        public virtual List<string> ignoreProps { get; set; } = new List<string>();
        public virtual eFilterCategory FilterCategory => eFilterCategory.Other;

        /// <summary>
        /// Returns one "key=value" style term, or an empty string when the value gives nothing to
        /// filter on, and ApplyFilters then skips that property.
        /// </summary>
        public virtual string GenerateFilterFromProp(object? val, string displayString)
        {
            // A range that is not valid falls through and, matching no later type, yields an empty
            // term.
            if (val is IFilterRange rangeFilter && rangeFilter.IsValid())
            {
                return rangeFilter.ToString(displayString);
            }

            if (val is IFilterOptions filterOptions)
            {
                var selected = filterOptions.SelectedItems;
                // A single choice is a plain string or a (code, name) pair, whose code is sent.
                if (selected is ITuple { Length: 2 } pair && pair[0] is string code && pair[1] is string)
                    selected = code;
                if (selected is string selectedStr && !string.IsNullOrWhiteSpace(selectedStr))
                {
                    return $"{displayString}={selectedStr}";
                }
                else if (selected is IEnumerable<object> enumerable && filterOptions.MultipleSelections)
                {
                    List<string> selections = new List<string>();
                    foreach (var item in enumerable)
                    {
                        // (code, name) pairs send their code and plain strings themselves. For
                        // example ("HN", "x") and ("BH", "y") give "cha=HN,BH".
                        if (item is ITuple tuple && tuple.Length == 2)
                        {
                            if (tuple[0] is string itemStr && tuple[1] is string)
                                selections.Add(itemStr);
                        }
                        else if (item is string plainStr)
                            selections.Add(plainStr);
                    }
                    string selectionStr = string.Join<string>(',', selections);
                    if (string.IsNullOrWhiteSpace(selectionStr))
                        return string.Empty;
                    return $"{displayString}={selectionStr}";
                }
                else if (selected != null)
                {
                    // Any other selection (e.g. a list on a single-choice filter) is reset here,
                    // and no term comes out.
                    filterOptions.SelectedItems = null; // just clear the selected item
                }
            }

            // Instrument and processing types are sent as their numeric values and magnitude types
            // as their names.
            if (val is eInstrumentType instrumentType)
            {
                return $"{displayString}={(int)instrumentType}";
            }

            if (val is eProcessingType processingType)
            {
                return $"{displayString}={(int)processingType}";
            }

            if (val is eMagnitudeType magnitudeType)
            {
                return $"{displayString}={magnitudeType}";
            }

            if (val is eEventType eventType)
            {
                // The value is shifted by one, so an event type whose numeric value is 2 gives
                // "key=3".
                return $"{displayString}={(int)eventType + 1}"; // + 1 because it starts at 0
            }

            if (val is string strVal)
            {
                // %25 is the URL-encoded percent sign, so "abc" gives "key+LIKE+%25abc%25", a
                // contains match.
                if (!string.IsNullOrWhiteSpace(strVal))
                    return displayString + "+LIKE+%25" + strVal + "%25";
            }

            if (val is IList<int> intList)
            {
                if (!intList.Any())
                    return string.Empty;

                // For example [1, 2, 3] gives "key+IN+(1,2,3)".
                string intListStr = string.Join(",", intList);

                return displayString + "+IN+(" + intListStr + ")";
            }

            // Null values and types not handled above produce no term.
            return string.Empty;
        }

        public string ApplyFilters(eGroundMotionDatabase database, bool useDisplayAtr = true)
        {
            string resultFilter = string.Empty;
            object? val;
            JsonPropertyNameAttribute? displayNameAtr;
            // Properties are visited in reflection order, which sets the order of terms in the
            // result.
            foreach (var prop in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                val = prop.GetValue(this);

                string displayString = prop.Name;

                if (useDisplayAtr)
                {
                    // Check if the property has the JsonPropertyName attribute
                    displayNameAtr = prop.GetCustomAttribute<JsonPropertyNameAttribute>();

                    if (displayNameAtr == null || string.IsNullOrWhiteSpace(displayNameAtr.Name) || ignoreProps.Contains(displayNameAtr.Name))
                        continue;

                    displayString = displayNameAtr.Name;
                }

                // The separator is chosen before the term is built and added only when earlier
                // terms exist, so for Gmdatabase the terms "a" and "b" give "a+AND+b" and an empty
                // term adds nothing.
                string andKeyword = !string.IsNullOrEmpty(resultFilter) ? DatabaseMetadataFiltersVM.AND_KEYWORD : string.Empty;
                string filterStr = GenerateFilterFromProp(val, displayString);
                if (!string.IsNullOrWhiteSpace(filterStr))
                    resultFilter += andKeyword + filterStr;
            }

            return resultFilter;
        }

        /// <summary>
        /// Tests one property value against the row cell under columnHeader, and returns true when
        /// there is nothing to compare.
        /// </summary>
        private bool ValidateWithProp(object? propVal, DataRow row, string columnHeader)
        {
            if (propVal == null)
                return true;

            string dataRowStr = GroundMotionDatabaseHelpers.GetDataRowStringSafe(row, columnHeader);

            if (propVal is FilterRange filterRange)
            {
                if (!filterRange.IsValid())
                    return true;

                // Invariant culture with thousands and exponent allowed, so "1,234.5" reads as
                // 1234.5. When the cell does not parse, control drops through the later type
                // checks to the final false.
                if (double.TryParse(dataRowStr, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                              NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint |
                              NumberStyles.AllowThousands | NumberStyles.AllowExponent,
                              CultureInfo.InvariantCulture, out double dataRowValue))
                {
                    // Both bounds are inclusive, and an unset bound is not checked.
                    if (filterRange.From is double fromValue && dataRowValue < fromValue)
                        return false;
                    if (filterRange.To is double toValue && dataRowValue > toValue)
                        return false;

                    return true;
                }
            }

            if (propVal is FilterDateTimeRange filterDateRange)
            {
                if (!filterDateRange.IsValid())
                    return true;

                // The cell must match this exact layout after trimming, or control drops through
                // to the final false.
                string format = "yyyy-MM-dd HH:mm:ss";
                if (DateTime.TryParseExact(dataRowStr?.Trim(), format,
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dataRowDate))
                {
                    if (filterDateRange.From is DateTime fromDate && dataRowDate < fromDate)
                        return false;
                    if (filterDateRange.To is DateTime toDate && dataRowDate > toDate)
                        return false;

                    return true;
                }
            }

            if (propVal is eInstrumentType instrumentType)
            {
                if (int.TryParse(dataRowStr, out int parsedValue))
                    return parsedValue == (int)instrumentType;
            }

            if (propVal is eProcessingType processingType)
            {
                if (int.TryParse(dataRowStr, out int parsedValue))
                    return parsedValue == (int)processingType;
            }

            if (propVal is eMagnitudeType magnitudeType)
            {
                // Magnitude types are compared by name, ignoring case, as they are sent in the
                // query.
                return string.Equals(dataRowStr, magnitudeType.ToString(), StringComparison.OrdinalIgnoreCase);
            }

            if (propVal is eEventType eventType)
            {
                // The same one-based shift as in GenerateFilterFromProp, so the query and the
                // local check agree.
                if (int.TryParse(dataRowStr, out int parsedValue))
                    return parsedValue == (int)eventType + 1; // + 1 because it starts at 0
            }

            if (propVal is string strVal)
            {
                // An empty filter string accepts every row
                if (string.IsNullOrWhiteSpace(strVal))
                    return true;

                // Check if the DataRow value contains the filter string
                return dataRowStr?.IndexOf(strVal, StringComparison.OrdinalIgnoreCase) >= 0;
            }

            return false;
        }

        public bool Validate(DataRow row)
        {
            object? val;
            JsonPropertyNameAttribute? displayNameAtr;
            // Every property with a non-blank attribute name is checked, including names in
            // ignoreProps, and the first rejection ends the loop.
            foreach (var prop in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                val = prop.GetValue(this);

                // Check if the property has the JsonPropertyName attribute
                displayNameAtr = prop.GetCustomAttribute<JsonPropertyNameAttribute>();

                if (displayNameAtr != null && !string.IsNullOrWhiteSpace(displayNameAtr.Name)) // only if there is something to filter with
                {
                    if (!ValidateWithProp(val, row, displayNameAtr.Name))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the non-blank JsonPropertyName names of the given type's public instance
        /// properties in reflection order, e.g. for use as column headers.
        /// </summary>
        public static List<string> GetAllHeaders(Type type)
        {
            List<string> headers = new List<string>();

            foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var displayNameAtr = prop.GetCustomAttribute<JsonPropertyNameAttribute>();

                if (displayNameAtr != null && !string.IsNullOrWhiteSpace(displayNameAtr.Name)) // only if there is something to filter with
                    headers.Add(displayNameAtr.Name);
            }

            return headers;
        }
    }

    /// <summary>
    /// This class and the two below only set the category and add no filter properties of their
    /// own.
    /// </summary>
    public class WaveformsMetadataFilters : BaseMetadataFiltersVM
    {
        public override eFilterCategory FilterCategory => eFilterCategory.Waveforms;
    }

    public class EventsMetadataFilters : BaseMetadataFiltersVM
    {
        public override eFilterCategory FilterCategory => eFilterCategory.Events;
    }

    public class StationsMetadataFilters : BaseMetadataFiltersVM
    {
        public override eFilterCategory FilterCategory => eFilterCategory.Stations;
    }
}
