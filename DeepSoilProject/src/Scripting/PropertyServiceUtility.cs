/*
 * Sets and reads public object properties by name for scripting RPCs, converting between the
 * protobuf PropertyValue oneof and CLR values. SetValue resolves the property case-insensitively
 * and turns the incoming value into a CLR object. It then runs range validation driven by the
 * property's DisplayPropertyAttribute, and only after that assigns the value. GetValue works the
 * other way, packing the property's current value into the matching oneof field.
 * ValidatePropertyAccess is a separate check of a name against a caller-supplied block list.
 */
using Grpc.Core;
using QuasaLia;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text.RegularExpressions;
using static Grpc.Core.Metadata;
using CommonMessages;
namespace DeepSoilProject.Scripting;

public static class PropertyServiceUtility
{
    /// <summary>
    /// IgnoreCase lets "thickness" find "Thickness"; only public instance properties qualify.
    /// </summary>
    private const BindingFlags PropertyBindingFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

    public static PropertyInfo GetPropertyInfo(Type type, string propertyName)
    {
        if (string.IsNullOrWhiteSpace(propertyName))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "propertyName is required."));
        }

        PropertyInfo propInfo = type.GetProperty(propertyName, PropertyBindingFlags);
        if (propInfo == null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, $"Property {propertyName} not found in object {type}."));
        }

        return propInfo;
    }

    /// <summary>
    /// Validates a value against the range parameters of its DisplayPropertyAttribute.
    /// Returns an error message if invalid, or empty string if valid.
    /// </summary>
    public static string ValidateNumericalData(object obj, PropertyInfo property, object value)
    {
        if (value == null)
        {
            return $"Value cannot be null for property {property.Name}.";
        }

        Type propType = property.PropertyType;
        var displayAttr = property.GetCustomAttribute<DisplayPropertyAttribute>();
        // Without the attribute or its range string, the range is unbounded.
        string rangeString = displayAttr?.rangeString ?? "(-inf,inf)";

        // If the upper bound names another property, it is replaced by that property's current
        // value before parsing.
        rangeString = ReplacePropertyNameInRangeString(obj, rangeString);

        try
        {
            // float, long, uint and ulong pass without a range check. Only double and int are
            // checked, and any other type falls through to success.
            if (propType == typeof(float))
            {
                return string.Empty;
            }
            else if (propType == typeof(long))
            {
                return string.Empty;
            }
            else if (propType == typeof(uint))
            {
                return string.Empty;
            }
            else if (propType == typeof(ulong))
            {
                return string.Empty;
            }
            else if (propType == typeof(double))
            {
                // The range string is parsed by the validation object, which supplies min and max.
                var validation = new LORRAVIADoubleValidation(rangeString, null);
                double min = validation.getMinValue();
                double max = validation.getMaxValue();
                double val = Convert.ToDouble(value);

                // The comparison uses < and >, so a value equal to a reported bound passes; for
                // example, range [0,10] accepts 10 and rejects 10.5.
                if (val < min || val > max)
                {
                    return $"Value {val} is out of range {rangeString} for {property.Name}.";
                }
            }
            else if (propType == typeof(int))
            {
                var validation = new LORRAVIAIntValidation(rangeString, null);
                int min = validation.getMinValue();
                int max = validation.getMaxValue();
                // Convert.ToInt32 rounds a fractional value and throws on overflow; the catch
                // below turns that throw into a message.
                int val = Convert.ToInt32(value);

                if (val < min || val > max)
                {
                    return $"Value {val} is out of range {rangeString} for {property.Name}.";
                }
            }
        }
        catch (Exception ex)
        {
            // Parsing and conversion failures become an error message instead of an exception, so
            // SetValue reports them as InvalidArgument.
            return $"Validation error for {property.Name}: {ex.Message}";
        }

        return string.Empty;
    }

    private static string ReplacePropertyNameInRangeString(object obj, string rangeString)
    {
        if (string.IsNullOrWhiteSpace(rangeString))
        {
            return rangeString;
        }

        // Pattern for range strings: bracket, value, comma, value, bracket
        var match = Regex.Match(rangeString, @"^([\[\(])\s*(.*?)\s*,\s*(.*?)\s*([\]\)])$");
        // Strings that do not have the bracket, min, comma, max, bracket form are returned
        // unchanged.
        if (!match.Success)
        {
            return rangeString;
        }

        string leftBracket = match.Groups[1].Value;
        string minVal = match.Groups[2].Value;
        string maxVal = match.Groups[3].Value;
        string rightBracket = match.Groups[4].Value;

        // Resolve maxVal
        if (!double.TryParse(maxVal, out _))
        {
            // Not a numeric value, likely a property name
            var maxProp = obj.GetType().GetProperty(maxVal);
            // This lookup is case-sensitive, unlike GetPropertyInfo. A missing or non-double
            // property, or a null value, leaves the bound as "inf".
            if (maxProp != null && maxProp.PropertyType == typeof(double))
            {
                // Invariant culture keeps a decimal point, so 12.5 is written as "12.5" regardless
                // of the current culture.
                maxVal = (maxProp.GetValue(obj) as double?)?.ToString(CultureInfo.InvariantCulture) ?? "inf";
            }
            else
            {
                maxVal = "inf";
            }
        }

        // Rebuilt without inner spaces, and the lower bound is kept as written; for example, "[0,
        // Depth]" with Depth = 12.5 becomes "[0,12.5]".
        return $"{leftBracket}{minVal},{maxVal}{rightBracket}";
    }

    public static object ParsePropertyValue(PropertyInfo propInfo, PropertyValue value)
    {
        // Returns the oneof's value as is. Only the enum case uses the target property type,
        // parsing the name case-insensitively, and an unset oneof falls to the default arm.
        return value.ValueCase switch
        {
            PropertyValue.ValueOneofCase.DoubleValue => value.DoubleValue,
            PropertyValue.ValueOneofCase.FloatValue => value.FloatValue,
            PropertyValue.ValueOneofCase.IntValue => value.IntValue,
            PropertyValue.ValueOneofCase.LongValue => value.LongValue,
            PropertyValue.ValueOneofCase.UintValue => value.UintValue,
            PropertyValue.ValueOneofCase.UlongValue => value.UlongValue,
            PropertyValue.ValueOneofCase.BoolValue => value.BoolValue,
            PropertyValue.ValueOneofCase.StringValue => value.StringValue,
            PropertyValue.ValueOneofCase.BytesValue => value.BytesValue,
            PropertyValue.ValueOneofCase.EnumValue => Enum.Parse(propInfo.PropertyType, value.EnumValue, true),
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, $"Unknown value type {value.ValueCase}")),
        };
    }

    public static void SetValue(object obj, string propertyName, PropertyValue value)
    {
        if (obj is null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "The object is null and cannot be assigned a value."));
        }

        var propInfo = GetPropertyInfo(obj.GetType(), propertyName);
        var convertedValue = ParsePropertyValue(propInfo, value);

        // Validation runs on the converted value before assignment, so a number outside the range
        // never reaches the property.
        string validationMessage = ValidateNumericalData(obj, propInfo, convertedValue);
        if (!string.IsNullOrEmpty(validationMessage))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, validationMessage));
        }

        try
        {
            // Any exception from the assignment, such as a type the property cannot accept, is
            // rethrown as InvalidArgument with the value and property named.
            propInfo.SetValue(obj, convertedValue);
        }
        catch (Exception ex)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, $"Unable to set value '{convertedValue}' on property '{propertyName}': {ex.Message}"));
        }
    }

    /// <summary>
    /// The parameter named property is the owning object whose property is read.
    /// </summary>
    public static PropertyValue GetValue(object property, string propertyName)
    {
        if (property == null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, $"The object is null and cannot be read."));
        }

        var propInfo = GetPropertyInfo(property.GetType(), propertyName);
        object? obj = propInfo.GetValue(property);
        if (obj is null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, $"Property {propertyName} returned null."));
        }

        var returnValue = new PropertyValue();

        // Primitive and string types map to their own oneof fields, and any enum type is returned
        // by name. Every other type, including ByteString, raises Internal.
        switch (obj)
        {
            case double value:
                returnValue.DoubleValue = value;
                break;
            case float value:
                returnValue.FloatValue = value;
                break;
            case int value:
                returnValue.IntValue = value;
                break;
            case long value:
                returnValue.LongValue = value;
                break;
            case uint value:
                returnValue.UintValue = value;
                break;
            case ulong value:
                returnValue.UlongValue = value;
                break;
            case bool value:
                returnValue.BoolValue = value;
                break;
            case string value:
                returnValue.StringValue = value;
                break;
            case Enum value:
                returnValue.EnumValue = value.ToString();
                break;
            default:
                throw new RpcException(new Status(StatusCode.Internal, $"Unknown value type {obj.GetType()}"));
        }

        return returnValue;
    }

    /// <summary>
    /// A name is blocked only if the set contains it under the set's own comparer. The hint, if one
    /// is given, is appended to the message; a null hint appends nothing.
    /// </summary>
    public static void ValidatePropertyAccess(string propertyName, HashSet<string> BlockedPropertyNames, Func<string, string?>? PropertyHint = null)
    {
        if (string.IsNullOrWhiteSpace(propertyName))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "propertyName is required."));
        }

        if (BlockedPropertyNames.Contains(propertyName))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                $"Property '{propertyName}' is not available through SetProperty/GetProperty. " +
                $"{PropertyHint?.Invoke(propertyName)}"));
        }
    }
}
