/*
 * Protobuf contracts that put the owning object in field 1, This, and an optional single input in
 * field 2, so one method call fits into one message.
 */
using ProtoBuf;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Configuration;
using System.Runtime.CompilerServices;
using System.ServiceModel;

namespace AppAPI
{
    // Generic definition for member function calls.
    [ProtoContract]
    public class ProtoMemberFunction<TFunctionOwner> where TFunctionOwner : class
    {
        [ProtoMember(1)] public TFunctionOwner This;
    }

    [ProtoContract]
    public class ProtoMemberFunction<TFunctionOwner, TInput1> where TFunctionOwner : class
    {
        [ProtoMember(1)] public TFunctionOwner This;
        [ProtoMember(2)] public TInput1 Input1;
    }
}
