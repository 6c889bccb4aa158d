/*
 * Turns a flat set of search filter values into the metadata filter view model for one
 * ground-motion database, writing only the fields the caller actually supplied. ToMetadataFilters
 * creates the view model for the chosen database and fills its events, waveforms and stations
 * sections. Each section first sets the ranges that all database kinds share, found through
 * switch-based getters, and then branches on the concrete filter type to set the fields only that
 * database has. Null bounds and blank strings leave the view model's defaults alone. Text meant
 * for option lists is matched against the list's items ignoring case, and an unknown value throws
 * ArgumentException naming the field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject
{
    public static class DatabaseSearchFilterValuesConverter
    {
        /// <summary>
        /// FDSN PGA is in cm/s²; the other databases use units of g.
        /// </summary>
        internal static Double GravityCmPerSec2 => EngineeringUnits.Acceleration
            .FromStandardGravity(1)
            .CentimeterPerSecondSquared;

        /// <summary>
        /// Only values is null-checked; database chooses which concrete section types the new view
        /// model holds. An ArgumentException from option matching propagates, so the partly filled
        /// view model is never returned.
        /// </summary>
        public static DatabaseMetadataFiltersVM ToMetadataFilters(
            eGroundMotionDatabase database,
            DatabaseSearchFilterValues values)
        {
            ArgumentNullException.ThrowIfNull(values);

            var filters = new DatabaseMetadataFiltersVM(database);
            // The three sections write to separate objects and read only from values, so their
            // order does not change the result.
            ApplyEvents(filters.EventsMetadata, values);
            ApplyWaveforms(filters.WaveformsMetadata, values);
            ApplyStations(filters.StationsMetadata, values);
            return filters;
        }

        /// <summary>
        /// The getters return null for an unrecognised section type, and ApplyRange then does
        /// nothing, so shared ranges are applied without a type check here.
        /// </summary>
        private static void ApplyEvents(EventsMetadataFilters events, DatabaseSearchFilterValues values)
        {
            ApplyRange(GetMagnitudeRange(events), values.MagnitudeMin, values.MagnitudeMax);
            ApplyDateRange(GetDateTimeRange(events), values.DateFrom, values.DateTo);
            ApplyRange(GetHypocenterLongitudeRange(events), values.HypocenterLongitudeMin, values.HypocenterLongitudeMax);
            ApplyRange(GetHypocenterLatitudeRange(events), values.HypocenterLatitudeMin, values.HypocenterLatitudeMax);

            // Trimming and mapping null to empty lets SetIfNotEmpty and the IsNullOrEmpty checks
            // treat missing, empty and whitespace-only input the same way.
            var eventName = values.EventName?.Trim() ?? string.Empty;
            var country = values.Country?.Trim() ?? string.Empty;
            var subdivision = values.Subdivision?.Trim() ?? string.Empty;
            var state = values.State?.Trim() ?? string.Empty;

            // Each database branch reads only some of the trimmed strings; for example, GMDB reads
            // country and subdivision, so eventName and state stay at their defaults there.
            if (events is GMDBEventsMetadataFilters gmdb)
            {
                SetIfNotEmpty(value => gmdb.Country = value, country);
                SetIfNotEmpty(value => gmdb.Subdivision = value, subdivision);
                // Enum filters are overwritten only when a value was given, so an unset EventType
                // keeps whatever the new view model started with.
                if (values.EventType.HasValue)
                    gmdb.EventType = values.EventType.Value;
                if (values.MagnitudeType.HasValue)
                    gmdb.MagnitudeType = values.MagnitudeType.Value;
                return;
            }

            if (events is CESMDEventsMetadataFilters cesmd)
            {
                SetIfNotEmpty(value => cesmd.EventName = value, eventName);
                // CESMD country and state are single-choice option lists, so the text must match
                // one catalog item ignoring case; for example, "usa" selects an item spelled
                // "USA", and an unknown value throws.
                if (!string.IsNullOrEmpty(country))
                    SelectStringOption(cesmd.Country, country, nameof(values.Country));
                if (!string.IsNullOrEmpty(state))
                    SelectStringOption(cesmd.State, state, nameof(values.State));
                return;
            }

            if (events is FDSNEventsMetadataFilters fdsn)
            {
                SetIfNotEmpty(value => fdsn.Country = value, country);
                SetIfNotEmpty(value => fdsn.Subdivision = value, subdivision);
                // Depth is set only in the FDSN branch.
                ApplyRange(fdsn.Depth, values.DepthMin, values.DepthMax);
            }
        }

        private static void ApplyWaveforms(WaveformsMetadataFilters waveforms, DatabaseSearchFilterValues values)
        {
            ApplyRange(
                GetEpicentralDistanceRange(waveforms),
                values.EpicentralDistanceMinKm,
                values.EpicentralDistanceMaxKm);
            // PGA for the first horizontal component goes through ApplyPgaRange because FDSN needs
            // a unit conversion; the GMDB-only PgaH2 range below is written with the g values
            // unchanged.
            ApplyPgaRange(waveforms, values.PgaH1MinG, values.PgaH1MaxG);

            if (waveforms is GMDBWaveformsMetadataFilters gmdb)
            {
                ApplyRange(gmdb.SamplingRate, values.SamplingRateMin, values.SamplingRateMax);
                ApplyRange(gmdb.HypocentralDistance, values.HypocentralDistanceMinKm, values.HypocentralDistanceMaxKm);
                ApplyRange(gmdb.Rjb, values.RjbMinKm, values.RjbMaxKm);
                ApplyRange(gmdb.Rrup, values.RrupMinKm, values.RrupMaxKm);
                ApplyRange(gmdb.PgaH2, values.PgaH2MinG, values.PgaH2MaxG);
                ApplyRange(gmdb.PgvH1, values.PgvH1Min, values.PgvH1Max);
                ApplyRange(gmdb.PgvH2, values.PgvH2Min, values.PgvH2Max);
                ApplyRange(gmdb.IaH1, values.IaH1Min, values.IaH1Max);
                ApplyRange(gmdb.IaH2, values.IaH2Min, values.IaH2Max);
                if (values.ProcessingType.HasValue)
                    gmdb.ProcessingType = values.ProcessingType.Value;
                return;
            }

            if (waveforms is FDSNWaveformsMetadataFilters fdsn)
            {
                ApplyRange(
                    fdsn.JoynerbooreDistance,
                    values.JoynerBooreDistanceMinKm,
                    values.JoynerBooreDistanceMaxKm);
                ApplyRange(fdsn.Pgv, values.PgvMin, values.PgvMax);
                ApplyRange(fdsn.AriasIntensity, values.AriasIntensityMin, values.AriasIntensityMax);
                ApplyRange(fdsn.T90, values.T90Min, values.T90Max);

                // FDSN instrument and processing types are code/name option lists, so this text
                // may hold several comma-separated codes when the list allows multiple selections.
                var instrumentType = values.FdsnInstrumentType?.Trim() ?? string.Empty;
                var processingType = values.FdsnProcessingType?.Trim() ?? string.Empty;
                if (!string.IsNullOrEmpty(instrumentType))
                    SelectCodeNameOptions(fdsn.InstrumentType, instrumentType, nameof(values.FdsnInstrumentType));
                if (!string.IsNullOrEmpty(processingType))
                    SelectCodeNameOptions(fdsn.ProcessingType, processingType, nameof(values.FdsnProcessingType));
            }
        }

        private static void ApplyStations(StationsMetadataFilters stations, DatabaseSearchFilterValues values)
        {
            var networkCode = values.NetworkCode?.Trim() ?? string.Empty;
            var stationCode = values.StationCode?.Trim() ?? string.Empty;
            var stationName = values.StationName?.Trim() ?? string.Empty;
            var soilClass = values.SoilClass?.Trim() ?? string.Empty;

            if (stations is GMDBStationsMetadataFilters gmdb)
            {
                SetIfNotEmpty(value => gmdb.NetworkCode = value, networkCode);
                SetIfNotEmpty(value => gmdb.StationCode = value, stationCode);
                SetIfNotEmpty(value => gmdb.StationName = value, stationName);
                ApplyRange(gmdb.Longitude, values.StationLongitudeMin, values.StationLongitudeMax);
                ApplyRange(gmdb.Latitude, values.StationLatitudeMin, values.StationLatitudeMax);
                ApplyRange(gmdb.Vs30, values.Vs30Min, values.Vs30Max);
                return;
            }

            if (stations is CESMDStationsMetadataFilters cesmd)
            {
                if (!string.IsNullOrEmpty(networkCode))
                    SelectCodeNameOptions(cesmd.NetworkCode, networkCode, nameof(values.NetworkCode));
                // CESMD filters stations by name only: a non-blank station name wins, and
                // otherwise the station code is placed in the name filter. With name "" and code
                // "XYZ", StationName becomes "XYZ".
                if (!string.IsNullOrEmpty(stationName))
                    cesmd.StationName = stationName;
                else if (!string.IsNullOrEmpty(stationCode))
                    cesmd.StationName = stationCode;
                return;
            }

            if (stations is FDSNStationsMetadataFilters fdsn)
            {
                if (!string.IsNullOrEmpty(networkCode))
                    SelectCodeNameOptions(fdsn.NetworkCode, networkCode, nameof(values.NetworkCode));
                SetIfNotEmpty(value => fdsn.StationCode = value, stationCode);
                SetIfNotEmpty(value => fdsn.StationName = value, stationName);
                ApplyRange(fdsn.Longitude, values.StationLongitudeMin, values.StationLongitudeMax);
                ApplyRange(fdsn.Latitude, values.StationLatitudeMin, values.StationLatitudeMax);
                // Soil class is a plain string option list, which may accept several
                // comma-separated classes depending on its MultipleSelections setting.
                if (!string.IsNullOrEmpty(soilClass))
                    SelectStringOptions(fdsn.SoilClass, soilClass, nameof(values.SoilClass));
            }
        }

        /// <summary>
        /// Bounds arrive in g. Only for FDSN are they multiplied by standard gravity; for example,
        /// 0.5 g becomes 0.5 × 980.665 ≈ 490.33 cm/s². Other databases receive the g values as they
        /// are.
        /// </summary>
        private static void ApplyPgaRange(
            WaveformsMetadataFilters waveforms,
            Double? minG,
            Double? maxG)
        {
            var pgaRange = GetPgaH1Range(waveforms);
            if (pgaRange == null)
                return;

            var min = minG;
            var max = maxG;
            if (waveforms is FDSNWaveformsMetadataFilters)
            {
                min = ToCmPerSec2(min);
                max = ToCmPerSec2(max);
            }

            ApplyRange(pgaRange, min, max);
        }

        /// <summary>
        /// A null bound stays null, so a missing side of the range remains unset after conversion.
        /// </summary>
        internal static Double? ToCmPerSec2(Double? valueInG) =>
            valueInG.HasValue ? valueInG.Value * GravityCmPerSec2 : null;

        private static void SetIfNotEmpty(Action<string> setter, string value)
        {
            if (!string.IsNullOrEmpty(value))
                setter(value);
        }

        /// <summary>
        /// Splits on commas, trims each entry, drops empty entries and removes duplicates ignoring
        /// case, keeping the first spelling. For example, " ab, AB ,,cd " gives ["ab", "cd"]; input
        /// made only of commas and spaces gives an empty list.
        /// </summary>
        private static IReadOnlyList<string> SplitOptionCodes(string raw) =>
            raw.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
                .Where(code => !string.IsNullOrEmpty(code))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

        /// <summary>
        /// Stores the catalog item rather than the caller's text, so the selection keeps the list's
        /// own spelling; in single-choice mode SelectedItems holds that one string.
        /// </summary>
        private static void SelectStringOption(
            FilterOptionsList<string> options,
            string value,
            string fieldName)
        {
            var match = options.Items.FirstOrDefault(
                item => string.Equals(item, value, StringComparison.OrdinalIgnoreCase));

            if (match == null)
                throw new ArgumentException($"Invalid {fieldName} value '{value}'.");

            options.SelectedItems = match;
        }

        /// <summary>
        /// An empty code list leaves the current selection untouched. A single-choice list rejects
        /// more than one code before any lookup.
        /// </summary>
        private static void SelectStringOptions(
            FilterOptionsList<string> options,
            string raw,
            string fieldName)
        {
            var codes = SplitOptionCodes(raw);
            if (codes.Count == 0)
                return;

            if (!options.MultipleSelections)
            {
                if (codes.Count > 1)
                    throw new ArgumentException($"{fieldName} accepts a single value; got '{raw}'.");
                SelectStringOption(options, codes[0], fieldName);
                return;
            }

            // When SelectedItems is null or holds a single item rather than a list, a new list is
            // assigned so the codes can be collected into it.
            if (options.SelectedItems is not IList<object> selection)
            {
                selection = new List<object>();
                options.SelectedItems = selection;
            }

            // Clearing first makes the given codes replace any earlier selection instead of being
            // added to it.
            selection.Clear();
            foreach (var code in codes)
            {
                var match = options.Items.FirstOrDefault(
                    item => string.Equals(item, code, StringComparison.OrdinalIgnoreCase));

                if (match == null)
                    throw new ArgumentException($"Invalid {fieldName} value '{code}'.");

                selection.Add(match);
            }
        }

        /// <summary>
        /// Matches items by their Code only, never by Name; the single-choice and multi-choice
        /// handling follows the same pattern as SelectStringOptions.
        /// </summary>
        private static void SelectCodeNameOptions(
            FilterOptionsList<(string Code, string Name)> options,
            string raw,
            string fieldName)
        {
            var codes = SplitOptionCodes(raw);
            if (codes.Count == 0)
                return;

            if (!options.MultipleSelections)
            {
                if (codes.Count > 1)
                    throw new ArgumentException($"{fieldName} accepts a single value; got '{raw}'.");
                SelectSingleCodeNameOption(options, codes[0], fieldName);
                return;
            }

            if (options.SelectedItems is not IList<object> selection)
            {
                selection = new List<object>();
                options.SelectedItems = selection;
            }

            selection.Clear();

            foreach (var code in codes)
                selection.Add(FindCodeNameOption(options, code, fieldName));
        }

        /// <summary>
        /// In single-choice mode SelectedItems holds the matched tuple itself rather than a list.
        /// </summary>
        private static void SelectSingleCodeNameOption(
            FilterOptionsList<(string Code, string Name)> options,
            string code,
            string fieldName)
        {
            options.SelectedItems = FindCodeNameOption(options, code, fieldName);
        }

        /// <summary>
        /// Returns the first item in list order whose Code equals the given code ignoring case, so
        /// "ab" finds an item coded "AB". It throws when no item matches.
        /// </summary>
        private static (string Code, string Name) FindCodeNameOption(
            FilterOptionsList<(string Code, string Name)> options,
            string code,
            string fieldName)
        {
            foreach (var item in options.Items)
            {
                if (string.Equals(item.Code, code, StringComparison.OrdinalIgnoreCase))
                    return item;
            }

            throw new ArgumentException($"Invalid {fieldName} value '{code}'.");
        }

        /// <summary>
        /// These getters map each database's section type to its equivalent range property and
        /// return null for any other type, which turns the later ApplyRange call into a no-op.
        /// </summary>
        private static FilterRange? GetMagnitudeRange(EventsMetadataFilters events) =>
            events switch
            {
                GMDBEventsMetadataFilters gmdb => gmdb.Magnitude,
                CESMDEventsMetadataFilters cesmd => cesmd.Magnitude,
                FDSNEventsMetadataFilters fdsn => fdsn.Magnitude,
                _ => null
            };

        private static FilterDateTimeRange? GetDateTimeRange(EventsMetadataFilters events) =>
            events switch
            {
                GMDBEventsMetadataFilters gmdb => gmdb.DateTime,
                CESMDEventsMetadataFilters cesmd => cesmd.DateTime,
                FDSNEventsMetadataFilters fdsn => fdsn.DateTime,
                _ => null
            };

        private static FilterRange? GetHypocenterLongitudeRange(EventsMetadataFilters events) =>
            events switch
            {
                GMDBEventsMetadataFilters gmdb => gmdb.HypocenterLongitude,
                CESMDEventsMetadataFilters cesmd => cesmd.HypocenterLongitude,
                FDSNEventsMetadataFilters fdsn => fdsn.HypocenterLongitude,
                _ => null
            };

        private static FilterRange? GetHypocenterLatitudeRange(EventsMetadataFilters events) =>
            events switch
            {
                GMDBEventsMetadataFilters gmdb => gmdb.HypocenterLatitude,
                CESMDEventsMetadataFilters cesmd => cesmd.HypocenterLatitude,
                FDSNEventsMetadataFilters fdsn => fdsn.HypocenterLatitude,
                _ => null
            };

        private static FilterRange? GetEpicentralDistanceRange(WaveformsMetadataFilters waveforms) =>
            waveforms switch
            {
                GMDBWaveformsMetadataFilters gmdb => gmdb.EpicentralDistance,
                CESMDWaveformsMetadataFilters cesmd => cesmd.EpicentralDistance,
                FDSNWaveformsMetadataFilters fdsn => fdsn.EpicentralDistance,
                _ => null
            };

        /// <summary>
        /// GMDB names its first-component PGA range PgaH1, while CESMD and FDSN name theirs Pga;
        /// this getter gives ApplyPgaRange one entry point for all three.
        /// </summary>
        private static FilterRange? GetPgaH1Range(WaveformsMetadataFilters waveforms) =>
            waveforms switch
            {
                GMDBWaveformsMetadataFilters gmdb => gmdb.PgaH1,
                CESMDWaveformsMetadataFilters cesmd => cesmd.Pga,
                FDSNWaveformsMetadataFilters fdsn => fdsn.Pga,
                _ => null
            };

        /// <summary>
        /// Each bound is written independently and the two are never compared. For example, min 5
        /// with max null sets From to 5 and leaves To at its existing value.
        /// </summary>
        private static void ApplyRange(FilterRange? range, Double? min, Double? max)
        {
            if (range == null)
                return;

            if (min.HasValue)
                range.From = min.Value;
            if (max.HasValue)
                range.To = max.Value;
        }

        /// <summary>
        /// Follows the same rule as ApplyRange for dates: only the supplied ends of the range are
        /// overwritten.
        /// </summary>
        private static void ApplyDateRange(FilterDateTimeRange? range, DateTime? from, DateTime? to)
        {
            if (range == null)
                return;

            if (from.HasValue)
                range.From = from.Value;
            if (to.HasValue)
                range.To = to.Value;
        }
    }
}
