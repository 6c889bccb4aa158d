/*
 * Protobuf message wrappers that bundle one, two or three reference-type values into a single
 * contract, numbering fields by argument position so several arguments travel as one gRPC message.
 */
using ProtoBuf;
using ProtoBuf.Grpc;
using ProtoBuf.Grpc.Configuration;
using System.Runtime.CompilerServices;
using System.ServiceModel;

namespace AppAPI
{
	[ProtoContract]
	public class ProtoInput<T1> where T1 : class
	{
		[ProtoMember(1)] public T1 Data1;
	}
	[ProtoContract]
	public class ProtoInput<T1,T2> where T1 : class where T2 : class
	{
		[ProtoMember(1)] public T1 Data1;
		[ProtoMember(2)] public T2 Data2;
	}
	[ProtoContract]
	public class ProtoInput<T1,T2,T3> where T1 : class where T2 : class where T3 : class
	{
		[ProtoMember(1)] public T1 Data1;
		[ProtoMember(2)] public T2 Data2;
		[ProtoMember(3)] public T3 Data3;
	}
}
