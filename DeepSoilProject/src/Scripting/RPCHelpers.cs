/*
 * Provides helpers that RPC services share. It fetches the scripting ObjectReferences through a
 * messenger request and converts colours to and from packed bytes. It also checks that a
 * PropertyValue carries the expected oneof case. The Require methods look only at which case is
 * set, not at the value inside, and ParseEnumValue builds on RequireEnumValue. Argument failures
 * come back as InvalidArgument RpcExceptions built by one private factory.
 */
using CommonMessages;
using CommunityToolkit.Mvvm.Messaging;
using Google.Protobuf;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using System;
using System.Drawing;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Small helpers shared by service implementations so conversion and argument
/// validation stay consistent across the application-facing RPCs.
/// </summary>
public static class RPCHelpers
{
    public static ObjectReferences GetObjectReferences()
    {
        // Throws a plain Exception, not an RpcException, when no scripting data is returned.
        ScriptingData? data = WeakReferenceMessenger.Default.Send<ScriptingDataRequestMessage>().Response;
        if (data is null)
        {
            throw new Exception("Scripting data was not set up correctly");
        }

        return data.ObjectReferences;
    }

    public static Color ParseColor(ByteString bytes)
    {
        // Colors cross the gRPC boundary as packed RGB or RGBA bytes.
        if (bytes.Length < 3)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "Color value must have at least RGB bytes."));
        }

        // A fourth byte sets alpha; otherwise the colour is opaque. For example, {255,0,0} gives
        // opaque red, and any bytes after the fourth are ignored.
        int alpha = bytes.Length > 3 ? bytes[3] : 255;
        return Color.FromArgb(alpha, bytes[0], bytes[1], bytes[2]);
    }

    public static ByteString EncodeColor(Color color)
    {
        // Always writes four bytes in R, G, B, A order, matching ParseColor, so alpha survives a
        // round trip.
        return ByteString.CopyFrom(new byte[] { color.R, color.G, color.B, color.A });
    }

    public static void RequireBoolValue(PropertyValue value, string propertyName)
    {
        if (value.ValueCase != PropertyValue.ValueOneofCase.BoolValue)
        {
            throw InvalidArgument($"Property '{propertyName}' requires a boolean value.");
        }
    }

    /// <summary>
    /// Float and double have separate checks that share the "numeric" message, so a FloatValue sent
    /// here fails even though it is numeric.
    /// </summary>
    public static void RequireDoubleValue(PropertyValue value, string propertyName)
    {
        if (value.ValueCase != PropertyValue.ValueOneofCase.DoubleValue)
        {
            throw InvalidArgument($"Property '{propertyName}' requires a numeric value.");
        }
    }

    public static void RequireFloatValue(PropertyValue value, string propertyName)
    {
        if (value.ValueCase != PropertyValue.ValueOneofCase.FloatValue)
        {
            throw InvalidArgument($"Property '{propertyName}' requires a numeric value.");
        }
    }

    public static void RequireIntValue(PropertyValue value, string propertyName)
    {
        if (value.ValueCase != PropertyValue.ValueOneofCase.IntValue)
        {
            throw InvalidArgument($"Property '{propertyName}' requires an integer value.");
        }
    }

    public static void RequireLongValue(PropertyValue value, string propertyName)
    {
        if (value.ValueCase != PropertyValue.ValueOneofCase.LongValue)
        {
            throw InvalidArgument($"Property '{propertyName}' requires an integer value.");
        }
    }

    public static void RequireStringValue(PropertyValue value, string propertyName)
    {
        if (value.ValueCase != PropertyValue.ValueOneofCase.StringValue)
        {
            throw InvalidArgument($"Property '{propertyName}' requires a string value.");
        }
    }

    public static void RequireEnumValue(PropertyValue value, string propertyName)
    {
        if (value.ValueCase != PropertyValue.ValueOneofCase.EnumValue)
        {
            throw InvalidArgument($"Property '{propertyName}' requires an enum value.");
        }
    }

    public static TEnum ParseEnumValue<TEnum>(PropertyValue value, string propertyName)
        where TEnum : struct, Enum
    {
        RequireEnumValue(value, propertyName);
        // Names match case-insensitively, and any parse failure becomes InvalidArgument naming the
        // enum type and the property.
        try
        {
            return Enum.Parse<TEnum>(value.EnumValue, ignoreCase: true);
        }
        catch (Exception)
        {
            throw InvalidArgument($"Unable to convert '{value.EnumValue}' to {typeof(TEnum).Name} for property '{propertyName}'.");
        }
    }

    private static RpcException InvalidArgument(string detail)
    {
        return new RpcException(new Status(StatusCode.InvalidArgument, detail));
    }
}
