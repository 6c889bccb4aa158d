/*
 * Gives views one place to read the project's units. A single isMetric flag, stored on the model,
 * picks between two shared UnitsCollection sets, and most unit properties read through
 * currentUnits, so changing the flag switches them together. Angle, acceleration and frequency
 * stay fixed in both systems. Setting isMetric raises a property change and sends a
 * UnitsChangedMessage. A ProjectSettingsChangedMessage only fires the OnUnitsUpdated callback.
 * GetUnitByEnumType and GetUnitString turn an enum value or a string key into a unit or its label,
 * and static helpers list unit choices and find a unit from its symbol.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.Generic;
using EngineeringUnits;
using EngineeringUnits.Units;
using QuasaLia;
using System.Linq;
using LORRAVIA.CommonCode;
using DeepSoilFile;

namespace DeepSoilProject.ViewModels {
	public class DeepSoilUnitsVM : ObservableObject, IProvideUnits, IGetUnitString {
		#region Constructor

		IMessenger messenger;
		public DeepSoilUnitsVM(DeepSoilUnits model, IMessenger messenger) {
			this.model = model;
			this.messenger = messenger;
			// register messages
			messenger.Register<ProjectSettingsChangedMessage>(this, (r, m) => {
				OnUnitsUpdated?.Invoke();
			});
		}

		#endregion

		#region Properties

		/// <summary>
		/// The flag lives only on the model, so every read of isMetric and of the unit properties
		/// reflects the model's current value.
		/// </summary>
		DeepSoilUnits model { get; }
		public bool isMetric {
			get {
				return model.isMetric;
			}
			set {
				// The guard means assigning the current value raises no property change and sends
				// no UnitsChangedMessage.
				if (value != isMetric) {
					// This SetProperty overload writes the value onto the model through the lambda
					// and raises PropertyChanged for isMetric.
					SetProperty(model.isMetric, value, model, (m, v) => m.isMetric = v);
					messenger?.Send(new UnitsChangedMessage(this));
				}
			}
		}

		/// <summary>
		/// This is re-evaluated on every read, so no cached unit set can go stale after isMetric
		/// changes.
		/// </summary>
		public UnitsCollection currentUnits => isMetric ? metricUnits : imperialUnits;

		public LengthUnit length => currentUnits.length;
		public LengthUnit small_length => currentUnits.small_length;
		public LengthUnit very_small_length => currentUnits.very_small_length;
		public AngleUnit angle { get; } = AngleUnit.Degree;
		public SpecificWeightUnit unit_weight => currentUnits.unit_weight;
		public SpeedUnit velocity => currentUnits.velocity;
		public PressureUnit pressure => currentUnits.pressure;
		public PressureUnit shear_strength => currentUnits.shear_strength;
		/// <summary>
		/// This returns the current system's pressure unit, the same value as pressure, so in
		/// imperial mode it is not kilopascal.
		/// </summary>
		public PressureUnit kilo_pascal => currentUnits.pressure;
		/// <summary>
		/// Acceleration is always in standard gravities (g), while kinematic_acceleration follows
		/// the selected unit set.
		/// </summary>
		public AccelerationUnit acceleration { get; } = AccelerationUnit.StandardGravity;
		public AccelerationUnit kinematic_acceleration => currentUnits.acceleration;

		public FrequencyUnit frequency { get; } = FrequencyUnit.Hertz;
		public string TimeString { get; } = "s";
		/// <summary>
		/// This is the length unit's symbol followed by "/s", so it changes with the unit system.
		/// </summary>
		public string VelocityString => $"{length.Unit}/{TimeString}";
		public string AmplitudeString => $"{acceleration.Unit}-{TimeString}";

		/// <summary>
		/// Each enum value maps to the property of the same meaning. Any value without a case
		/// returns null, so callers must handle null.
		/// </summary>
		public UnitTypebase GetUnitByEnumType(eUnitType type) {
			switch (type) {

				case eUnitType.LENGTH:
					return length;
				case eUnitType.SMALL_LENGTH:
					return small_length;
				case eUnitType.VERY_SMALL_LENGTH:
					return very_small_length;
				case eUnitType.ANGLE:
					return angle;
				case eUnitType.ACCELERATION:
					return acceleration;
				case eUnitType.KINEMATIC_ACCELERATION:
					return kinematic_acceleration;
				case eUnitType.UNIT_WEIGHT:
					return unit_weight;
				case eUnitType.PRESSURE:
					return pressure;
				case eUnitType.SHEAR_STRENGTH:
					return shear_strength;
				case eUnitType.FREQUENCY:
					return frequency;
				case eUnitType.VELOCITY:
					return velocity;

				default:
					return null;
			}
		}

		/// <summary>
		/// Both constants are held in SI and converted only when read, so switching systems never
		/// accumulates rounding.
		/// </summary>
		Acceleration gravity = Acceleration.FromMeterPerSecondSquared(9.8065);
		private SpecificWeight water = SpecificWeight.FromKilonewtonPerCubicMeter(9.8065);
		
		/// <summary>
		/// This represents one unit of the current stress unit: 1 kPa when metric, 1 psf when
		/// imperial. So StressToKpa is 1 in metric and about 0.0479 in imperial.
		/// </summary>
		Pressure stress => isMetric ? Pressure.FromKilopascal(1) : Pressure.FromPoundForcePerSquareFoot(1);
		public double StressToKpa => stress.As(PressureUnit.Kilopascal);
		public double StressToMpa => stress.As(PressureUnit.Megapascal);

		/// <summary>
		/// Metric gives 9.8065 m/s². Imperial converts the same value, giving about 32.17 ft/s².
		/// </summary>
		public double Gravity => isMetric ? gravity.As(AccelerationUnit.MeterPerSecondSquared) : gravity.As(AccelerationUnit.FootPerSecondSquared);
		/// <summary>
		/// Metric returns 9.8065 kN/m³ unrounded. Imperial converts to about 62.43 pcf and rounds
		/// to one decimal, giving 62.4.
		/// </summary>
		public double WaterWeight => isMetric ? water.As(SpecificWeightUnit.KilonewtonPerCubicMeter) : Math.Round(water.As(SpecificWeightUnit.PoundForcePerCubicFoot), 1);

		/// <summary>
		/// This is invoked only from the ProjectSettingsChangedMessage handler, not when isMetric
		/// is set through this object.
		/// </summary>
		public Action OnUnitsUpdated { get; set; }

		#endregion

		#region Functions

		/// <summary>
		/// With str "Depth", this produces "Depth (symbol)", or "Depth (symbol):" when includeColon
		/// is true.
		/// </summary>
		public string addUnitString(string str, UnitTypebase unit, bool includeColon = false) {
			if (!includeColon) {
				return $"{str} ({unit.Unit.ToString()})";
			} else {
				return $"{str} ({unit.Unit.ToString()}):";
			}

		}

		public string addUnitString(string str, string unitString, bool includeColon = false) {
			if (!includeColon) {
				return $"{str} ({unitString})";
			} else {
				return $"{str} ({unitString}):";
			}
		}

		/// <summary>
		/// A call with exactly two arguments binds to this overload rather than the
		/// optional-parameter one, so it never inserts a space. For example,
		/// GetUnitString("length", true) gives "(symbol)".
		/// </summary>
		public string GetUnitString(string unitType, bool includeBrackets) {
			return GetUnitString(unitType, includeBrackets, false);
		}

		/// <summary>
		/// Keys are case-sensitive property names. A null or blank key returns an empty string, and
		/// any other unmatched key, including "frequency", throws NotImplementedException.
		/// </summary>
		public string GetUnitString(string unitType, bool includeBrackets = true, bool includeSpace = true) {

			if (string.IsNullOrWhiteSpace(unitType)) { return String.Empty; }

			string unitString = String.Empty;
			if (unitType == "unit_weight") {
				unitString = unit_weight.Unit.ToString();
			}
			else if (unitType == "length") {
				unitString = length.Unit.ToString();
			}
			else if (unitType == "angle") {
				unitString = angle.Unit.ToString();
			}
			else if (unitType == "acceleration") {
				unitString = acceleration.Unit.ToString();
			}
			else if (unitType == "kinematic_acceleration") {
				unitString = kinematic_acceleration.Unit.ToString();
			}
			else if (unitType == "small_length") {
				unitString = small_length.Unit.ToString();
			}
			else if (unitType == "velocity") {
				unitString = velocity.Unit.ToString();
			}
			else if (unitType == "very_small_length") {
				unitString = very_small_length.Unit.ToString();
			}
			else if (unitType == "VelocityString") { // special case for combination of units
				unitString = VelocityString;
			}
			else if (unitType == "pressure") {
				unitString = pressure.Unit.ToString();
			}
			else if (unitType == "shear_strength") {
				unitString = shear_strength.Unit.ToString();
			}
			else {
				throw new NotImplementedException();
			}

			// Placeholder {1} is the optional space and {0} is the unit. With both defaults the
			// result is " (symbol)". With includeBrackets false and no space it is just the
			// symbol.
			return String.Format(includeBrackets ? "{1}({0})" : "{1}{0}", unitString, includeSpace ? " " : "");
		}

		#endregion

		#region Data

		/// <summary>
		/// These static fields are shared by every instance, and currentUnits reads them on each
		/// access.
		/// </summary>
		public static UnitsCollection metricUnits = UnitsCollection.MetricKPA;
		public static UnitsCollection imperialUnits = UnitsCollection.ImperialPsf;

		/// <summary>
		/// Each call returns a new lazy sequence in this fixed order, and only units listed here
		/// can be matched by LengthUnitFromSymbol.
		/// </summary>
		public static IEnumerable<LengthUnit> GetAllLengthUnits() {
			yield return LengthUnit.Meter;
			yield return LengthUnit.Centimeter;
			yield return LengthUnit.Kilometer;
			yield return LengthUnit.Millimeter;
			yield return LengthUnit.Foot;
			yield return LengthUnit.Inch;
			yield return LengthUnit.Mile;

		}

		public static IEnumerable<AngleUnit> GetAllAngleUnits() {
			yield return AngleUnit.Degree;
			yield return AngleUnit.Radian;
		}

		public static IEnumerable<AreaUnit> GetAllAreaUnits() {
			yield return AreaUnit.SquareKilometer;
			yield return AreaUnit.SquareMeter;
			yield return AreaUnit.SquareCentimeter;
			yield return AreaUnit.SquareMile;
			yield return AreaUnit.SquareFoot;
			yield return AreaUnit.SquareInch;
		}

		public static IEnumerable<VolumeUnit> GetAllVolumeUnits() {
			yield return VolumeUnit.CubicMeter;
			yield return VolumeUnit.CubicFoot;
		}

		public static IEnumerable<ForceUnit> GetAllForceUnits() {
			yield return ForceUnit.Kilonewton;
			yield return ForceUnit.Meganewton;
			yield return ForceUnit.TonneForce;
			yield return ForceUnit.ShortTonForce;
			yield return ForceUnit.PoundForce;
			yield return ForceUnit.Poundal;
		}

		public static IEnumerable<PressureUnit> GetAllPressureUnits() {
			yield return PressureUnit.Kilopascal;
			yield return PressureUnit.Megapascal;
			yield return PressureUnit.TonneForcePerSquareMeter;
			yield return PressureUnit.KilopoundForcePerSquareFoot;
			yield return PressureUnit.KilopoundForcePerSquareInch;
			yield return PressureUnit.PoundForcePerSquareFoot;
			yield return PressureUnit.PoundForcePerSquareInch;
		}

		/// <summary>
		/// Generic Conversion function for getting a unit by symbol
		/// </summary>
		public static UnitTypebase UnitFromSymbol(IEnumerable<UnitTypebase> units, string s) {
			if (s == null) {
				return null;
			}

			// The comparison is against Unit.ToString(), ignoring case under the invariant
			// culture. The first match wins, and no match returns null.
			return units.FirstOrDefault(x => x.Unit.ToString().Equals(s, StringComparison.InvariantCultureIgnoreCase));
		}

		public static string UnitFromSymbol(IEnumerable<IUnitSymbol> units, string s) {
			if (s == null) {
				return null;
			}

			// The match is exact and case-sensitive. The result is either the matching unit's own
			// symbol or null, so it acts as a membership check on s.
			return units.FirstOrDefault(x => x.Symbol == s)?.Symbol;
		}

		public static UnitTypebase LengthUnitFromSymbol(string s) {
			return UnitFromSymbol(GetAllLengthUnits(), s);
		}

		public static UnitTypebase AngleUnitFromSymbol(string s) {
			return UnitFromSymbol(GetAllAngleUnits(), s);
		}

		#endregion
	}
}
