/*
 * Supplies the unit set that view models use. eUnitType names each kind of quantity, and
 * IProvideUnits returns the matching EngineeringUnits unit, label helpers and conversion
 * constants. isMetric is settable, and OnUnitsUpdated holds a callback.
 */
using System;
using EngineeringUnits;
using EngineeringUnits.Units;

namespace DeepSoilProject.ViewModels
{
    public enum eUnitType
    {
        NONE,
        LENGTH,
        SMALL_LENGTH,
        VERY_SMALL_LENGTH,
        ANGLE,
        ACCELERATION,
        KINEMATIC_ACCELERATION,
        UNIT_WEIGHT,
        PRESSURE,
        SHEAR_STRENGTH,
        FREQUENCY,
        VELOCITY
    }

    public interface IProvideUnits
    {
        bool isMetric { get; set; }

        LengthUnit length { get; }
        LengthUnit small_length { get; }
        LengthUnit very_small_length { get; }
        AngleUnit angle { get; }
        AccelerationUnit acceleration { get; }
        AccelerationUnit kinematic_acceleration { get; }
        SpecificWeightUnit unit_weight { get; }
        PressureUnit pressure { get; }
        PressureUnit shear_strength { get; }
        FrequencyUnit frequency { get; }
        SpeedUnit velocity { get; }

        string TimeString { get; }
        string VelocityString { get; }
        string AmplitudeString { get; }

        /// <summary>
        /// Returns the unit for one eUnitType, so code can pick a unit by kind instead of by
        /// property. NONE has no matching property.
        /// </summary>
        UnitTypebase GetUnitByEnumType(eUnitType type);

        string addUnitString(string str, UnitTypebase unit, bool includeColon = false);

        string addUnitString(string str, string unitString, bool includeColon = false);

        public double StressToKpa { get; }
        public double StressToMpa { get; }
        public double Gravity { get; }
        public double WaterWeight { get; }

        /// <summary>
        /// This is a plain Action property, not an event, so assigning it replaces any earlier
        /// handler unless the caller combines handlers with +=. Any holder may also invoke it.
        /// </summary>
        public Action OnUnitsUpdated { get; set; }
    }
}
