// Stand-in for the EngineeringUnits library (not served here): the units this program names, each
// with its symbol and its factor to SI.
namespace EngineeringUnits.Units
{
    /// <summary>
    /// This stub holds only the seven lengths listed below; the real LengthUnit offers many more,
    /// such as the yard.
    /// </summary>
    public class LengthUnit : UnitTypebase
    {
        LengthUnit(string symbol, double siFactor) : base(symbol, siFactor) { }

        public static readonly LengthUnit Meter = new("m", 1);
        public static readonly LengthUnit Centimeter = new("cm", 0.01);
        public static readonly LengthUnit Millimeter = new("mm", 0.001);
        public static readonly LengthUnit Kilometer = new("km", 1000);
        public static readonly LengthUnit Inch = new("in", 0.0254);
        public static readonly LengthUnit Foot = new("ft", 0.3048);
        public static readonly LengthUnit Mile = new("mi", 1609.344);
    }

    public class AngleUnit : UnitTypebase
    {
        AngleUnit(string symbol, double siFactor) : base(symbol, siFactor) { }

        public static readonly AngleUnit Radian = new("rad", 1);
        public static readonly AngleUnit Degree = new("°", Math.PI / 180);
    }

    public class AreaUnit : UnitTypebase
    {
        AreaUnit(string symbol, double siFactor) : base(symbol, siFactor) { }

        public static readonly AreaUnit SquareMeter = new("m²", 1);
        public static readonly AreaUnit SquareCentimeter = new("cm²", 1e-4);
        public static readonly AreaUnit SquareKilometer = new("km²", 1e6);
        public static readonly AreaUnit SquareInch = new("in²", 0.00064516);
        public static readonly AreaUnit SquareFoot = new("ft²", 0.09290304);
        public static readonly AreaUnit SquareMile = new("mi²", 2589988.110336);
    }

    public class VolumeUnit : UnitTypebase
    {
        VolumeUnit(string symbol, double siFactor) : base(symbol, siFactor) { }

        public static readonly VolumeUnit CubicMeter = new("m³", 1);
        public static readonly VolumeUnit CubicFoot = new("ft³", 0.028316846592);
    }

    public class ForceUnit : UnitTypebase
    {
        ForceUnit(string symbol, double siFactor) : base(symbol, siFactor) { }

        public static readonly ForceUnit Kilonewton = new("kN", 1e3);
        public static readonly ForceUnit Meganewton = new("MN", 1e6);
        public static readonly ForceUnit TonneForce = new("tf", 9806.65);
        public static readonly ForceUnit ShortTonForce = new("tonf", 8896.443230521);
        public static readonly ForceUnit PoundForce = new("lbf", 4.4482216152605);
        public static readonly ForceUnit Poundal = new("pdl", 0.138254954376);
    }

    public class PressureUnit : UnitTypebase
    {
        PressureUnit(string symbol, double siFactor) : base(symbol, siFactor) { }

        public static readonly PressureUnit Kilopascal = new("kPa", 1e3);
        public static readonly PressureUnit Megapascal = new("MPa", 1e6);
        public static readonly PressureUnit TonneForcePerSquareMeter = new("tf/m²", 9806.65);
        public static readonly PressureUnit PoundForcePerSquareFoot = new("psf", 4.4482216152605 / 0.09290304);
        public static readonly PressureUnit PoundForcePerSquareInch = new("psi", 4.4482216152605 / 0.00064516);
        public static readonly PressureUnit KilopoundForcePerSquareFoot = new("ksf", 4448.2216152605 / 0.09290304);
        public static readonly PressureUnit KilopoundForcePerSquareInch = new("ksi", 4448.2216152605 / 0.00064516);
    }

    public class AccelerationUnit : UnitTypebase
    {
        AccelerationUnit(string symbol, double siFactor) : base(symbol, siFactor) { }

        public static readonly AccelerationUnit MeterPerSecondSquared = new("m/s²", 1);
        public static readonly AccelerationUnit CentimeterPerSecondSquared = new("cm/s²", 0.01);
        public static readonly AccelerationUnit MillimeterPerSecondSquared = new("mm/s²", 0.001);
        public static readonly AccelerationUnit FootPerSecondSquared = new("ft/s²", 0.3048);
        public static readonly AccelerationUnit StandardGravity = new("g", 9.80665);
    }

    public class SpecificWeightUnit : UnitTypebase
    {
        SpecificWeightUnit(string symbol, double siFactor) : base(symbol, siFactor) { }

        public static readonly SpecificWeightUnit KilonewtonPerCubicMeter = new("kN/m³", 1e3);
        public static readonly SpecificWeightUnit PoundForcePerCubicFoot = new("pcf", 4.4482216152605 / 0.028316846592);
    }

    public class SpeedUnit : UnitTypebase
    {
        SpeedUnit(string symbol, double siFactor) : base(symbol, siFactor) { }

        public static readonly SpeedUnit MeterPerSecond = new("m/s", 1);
        public static readonly SpeedUnit FootPerSecond = new("ft/s", 0.3048);
    }

    public class FrequencyUnit : UnitTypebase
    {
        FrequencyUnit(string symbol, double siFactor) : base(symbol, siFactor) { }

        public static readonly FrequencyUnit Hertz = new("Hz", 1);
    }
}
