/*
 * Carries the filter values for a flatfile search as one object whose properties can be set only
 * in an object initializer, so an instance is fixed once it is built. Numeric, date and enum
 * filters are nullable and mostly come in Min/Max or From/To pairs. Text filters are strings that
 * start out empty.
 */
using System;

namespace DeepSoilProject
{/// <summary>
 /// Holds the search-filter values entered by the user in the DB flatfile search
 /// panel.
 /// </summary>
    public sealed class DatabaseSearchFilterValues
    {
        /// <summary>
        /// Each bound is nullable, so an unset bound stays distinct from a real value such as 0.
        /// Nothing in this class checks that a Min is at or below its Max.
        /// </summary>
        public double? MagnitudeMin { get; init; }
        public double? MagnitudeMax { get; init; }
        /// <summary>
        /// The date bounds are nullable DateTime values and, like every property here, cannot be
        /// changed after the initializer runs.
        /// </summary>
        public DateTime? DateFrom { get; init; }
        public DateTime? DateTo { get; init; }
        /// <summary>
        /// Text filters default to an empty string rather than null, so code reading them can test
        /// for emptiness without a null guard.
        /// </summary>
        public string EventName { get; init; } = string.Empty;
        public double? EpicentralDistanceMinKm { get; init; }
        public double? EpicentralDistanceMaxKm { get; init; }
        public double? PgaH1MinG { get; init; }
        public double? PgaH1MaxG { get; init; }
        public string Country { get; init; } = string.Empty;
        public double? HypocentralDistanceMinKm { get; init; }
        public double? HypocentralDistanceMaxKm { get; init; }
        public double? RjbMinKm { get; init; }
        public double? RjbMaxKm { get; init; }
        public double? RrupMinKm { get; init; }
        public double? RrupMaxKm { get; init; }
        public double? JoynerBooreDistanceMinKm { get; init; }
        public double? JoynerBooreDistanceMaxKm { get; init; }
        public string NetworkCode { get; init; } = string.Empty;
        public string StationCode { get; init; } = string.Empty;
        public double? PgaH2MinG { get; init; }
        public double? PgaH2MaxG { get; init; }
        public double? PgvH1Min { get; init; }
        public double? PgvH1Max { get; init; }
        public double? PgvH2Min { get; init; }
        public double? PgvH2Max { get; init; }
        public double? PgvMin { get; init; }
        public double? PgvMax { get; init; }
        public double? IaH1Min { get; init; }
        public double? IaH1Max { get; init; }
        public double? IaH2Min { get; init; }
        public double? IaH2Max { get; init; }
        public double? AriasIntensityMin { get; init; }
        public double? AriasIntensityMax { get; init; }
        public double? T90Min { get; init; }
        public double? T90Max { get; init; }
        public double? HypocenterLongitudeMin { get; init; }
        public double? HypocenterLongitudeMax { get; init; }
        public double? HypocenterLatitudeMin { get; init; }
        public double? HypocenterLatitudeMax { get; init; }
        public double? StationLongitudeMin { get; init; }
        public double? StationLongitudeMax { get; init; }
        public double? StationLatitudeMin { get; init; }
        public double? StationLatitudeMax { get; init; }
        public string Subdivision { get; init; } = string.Empty;
        public string StationName { get; init; } = string.Empty;
        /// <summary>
        /// Enum filters are nullable, so "nothing chosen" is told apart from every defined member
        /// of the enum.
        /// </summary>
        public eProcessingType? ProcessingType { get; init; }
        public eMagnitudeType? MagnitudeType { get; init; }
        public double? Vs30Min { get; init; }
        public double? Vs30Max { get; init; }
        public double? DepthMin { get; init; }
        public double? DepthMax { get; init; }
        public double? SamplingRateMin { get; init; }
        public double? SamplingRateMax { get; init; }
        public string State { get; init; } = string.Empty;
        public string SoilClass { get; init; } = string.Empty;
        public string FdsnInstrumentType { get; init; } = string.Empty;
        public eEventType? EventType { get; init; }
        public string FdsnProcessingType { get; init; } = string.Empty;
    }
}
