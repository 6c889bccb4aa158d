using DeepSoilFile;
using Google.Protobuf.Reflection;
using Grpc.Core;
using System.Reflection;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Maps enum values between the program and the generated gRPC types by name, not by number.
/// Matching member names must therefore be kept in step across both sides.
/// </summary>
public static class GRPCUtility
{
    /// <summary>
    /// Converts a program enum value to the corresponding gRPC enum value.
    /// Uses the names of the enum values to find the corresponding "OriginalName" attribute.
    /// </summary>
    /// <typeparam name="GRPCEnumType">The gRPC enum type.</typeparam>
    /// <param name="programEnumValue">The program enum value.</param>
    /// <returns>The corresponding gRPC enum value.</returns>
    public static GRPCEnumType GetGRPCEnumValueFromEnum<GRPCEnumType, ProgramEnumType>(ProgramEnumType programEnumValue)
        where ProgramEnumType : Enum
        where GRPCEnumType : Enum
    {
        var programName = programEnumValue.ToString();
        foreach (var field in typeof(GRPCEnumType).GetFields())
        {
            // The lookup uses the protobuf OriginalName (the name in the .proto file), not the C#
            // member name. The program enum name must equal the proto name exactly, including
            // case.
            if (Attribute.GetCustomAttribute(field, typeof(OriginalNameAttribute)) is OriginalNameAttribute attribute && attribute.Name == programName)
            {
                // Static enum fields are read with a null instance.
                return (GRPCEnumType)field.GetValue(null)!;
            }
        }

        throw new RpcException(new Status(StatusCode.InvalidArgument, $"No enum value with original name {programName} found in {typeof(GRPCEnumType)}"));
    }

    /// <summary>
    /// Converts a gRPC enum value to the corresponding program enum value.
    /// Uses the names of the enum values to convert.
    /// </summary>
    /// <typeparam name="ProgramEnumType">The program enum type.</typeparam>
    /// <param name="grpcEnumValue">The gRPC enum value.</param>
    /// <returns>The corresponding program enum value.</returns>
    public static ProgramEnumType GetEnumValueFromGRPCEnum<ProgramEnumType, GRPCEnumType>(GRPCEnumType grpcEnumValue)
        where ProgramEnumType : struct
        where GRPCEnumType : Enum
    {
        // The gRPC value's OriginalName is parsed as a program enum name. Enum.TryParse here is
        // case-sensitive and also accepts numeric strings.
        var grpcName = grpcEnumValue.GetAttribute<OriginalNameAttribute>().Name;
        if(!Enum.TryParse<ProgramEnumType>(grpcName, out var programEnumValue))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, $"No enum value with name {grpcName} found in {typeof(ProgramEnumType)}."));
        }
        
        return programEnumValue;
    }

    /// <summary>
    /// Reads the attribute of type TAttribute placed on the enum member of the given value.
    /// </summary>
    public static TAttribute GetAttribute<TAttribute>(this Enum enumValue) where TAttribute : Attribute =>
        enumValue.GetType().GetField(enumValue.ToString())!.GetCustomAttribute<TAttribute>()!;
}
