// Stand-in for the EngineeringUnits library (not served here): the unit base, the unit sets and the
// quantities with the From.../As conversions this program calls. A quantity keeps its value in SI.
using EngineeringUnits.Units;

namespace EngineeringUnits
{
    /// <summary>
    /// A unit's symbol and the factor that turns one of the unit into SI.
    /// </summary>
    public class UnitSystem
    {
        public UnitSystem(string symbol, double siFactor)
        {
            Symbol = symbol;
            SIFactor = siFactor;
        }

        public string Symbol { get; }
        public double SIFactor { get; }

        public override string ToString() => Symbol;
    }

    public abstract class UnitTypebase
    {
        protected UnitTypebase(string symbol, double siFactor)
        {
            Unit = new UnitSystem(symbol, siFactor);
        }

        public UnitSystem Unit { get; }

        public override string ToString() => Unit.ToString();
    }

    /// <summary>
    /// Unlike the EngineeringUnits library, whose quantities combine by +, -, * and / into the
    /// matching quantity type, this stub quantity keeps a single double in SI and offers no
    /// arithmetic between quantities.
    /// </summary>
    public abstract class Quantity<TUnit> where TUnit : UnitTypebase
    {
        protected Quantity(double value, TUnit unit)
        {
            si = value * unit.Unit.SIFactor;
        }

        readonly double si;

        public double As(TUnit unit) => si / unit.Unit.SIFactor;
    }

    public class Pressure : Quantity<PressureUnit>
    {
        public Pressure(double value, PressureUnit unit) : base(value, unit) { }

        public static Pressure From(double value, PressureUnit unit) => new(value, unit);
        public static Pressure FromKilopascal(double value) => new(value, PressureUnit.Kilopascal);
        public static Pressure FromPoundForcePerSquareFoot(double value) => new(value, PressureUnit.PoundForcePerSquareFoot);
    }

    public class Acceleration : Quantity<AccelerationUnit>
    {
        public Acceleration(double value, AccelerationUnit unit) : base(value, unit) { }

        public static Acceleration FromStandardGravity(double value) => new(value, AccelerationUnit.StandardGravity);
        public static Acceleration FromMeterPerSecondSquared(double value) => new(value, AccelerationUnit.MeterPerSecondSquared);

        public double MeterPerSecondSquared => As(AccelerationUnit.MeterPerSecondSquared);
        public double CentimeterPerSecondSquared => As(AccelerationUnit.CentimeterPerSecondSquared);
        public double MillimeterPerSecondSquared => As(AccelerationUnit.MillimeterPerSecondSquared);
    }

    public class SpecificWeight : Quantity<SpecificWeightUnit>
    {
        public SpecificWeight(double value, SpecificWeightUnit unit) : base(value, unit) { }

        public static SpecificWeight FromKilonewtonPerCubicMeter(double value) => new(value, SpecificWeightUnit.KilonewtonPerCubicMeter);
    }

    /// <summary>
    /// One consistent set of units for a project: metric in kPa or imperial in psf.
    /// </summary>
    public class UnitsCollection
    {
        public LengthUnit length { get; init; }
        public LengthUnit small_length { get; init; }
        public LengthUnit very_small_length { get; init; }
        public SpecificWeightUnit unit_weight { get; init; }
        public SpeedUnit velocity { get; init; }
        public PressureUnit pressure { get; init; }
        public PressureUnit shear_strength { get; init; }
        public AccelerationUnit acceleration { get; init; }
        public string Description { get; init; }

        public static readonly UnitsCollection MetricKPA = new()
        {
            length = LengthUnit.Meter,
            small_length = LengthUnit.Centimeter,
            very_small_length = LengthUnit.Millimeter,
            unit_weight = SpecificWeightUnit.KilonewtonPerCubicMeter,
            velocity = SpeedUnit.MeterPerSecond,
            pressure = PressureUnit.Kilopascal,
            shear_strength = PressureUnit.Kilopascal,
            acceleration = AccelerationUnit.MeterPerSecondSquared,
            Description = "Metric, stress as kPa",
        };

        public static readonly UnitsCollection ImperialPsf = new()
        {
            length = LengthUnit.Foot,
            small_length = LengthUnit.Inch,
            very_small_length = LengthUnit.Inch,
            unit_weight = SpecificWeightUnit.PoundForcePerCubicFoot,
            velocity = SpeedUnit.FootPerSecond,
            pressure = PressureUnit.PoundForcePerSquareFoot,
            shear_strength = PressureUnit.PoundForcePerSquareFoot,
            acceleration = AccelerationUnit.FootPerSecondSquared,
            Description = "Imperial, stress as psf",
        };
    }
}
