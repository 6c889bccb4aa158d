/*
 * Connects the unary gRPC service MotionServiceDefinition.MotionService to its Protobuf message
 * types, for code that calls the service and for code that implements it. Every message goes
 * through one pair of shared helpers. The serializer writes straight into the transport buffer
 * when the message supports it. The deserializer picks its parse path once per message type.
 * Per-type marshallers built from those helpers are attached to static Method descriptors. The
 * client class passes those descriptors to its CallInvoker, and BindService pairs them with the
 * overridable handlers of MotionServiceBase. All shared state sits in static readonly fields whose
 * initializers run top to bottom, so each field must stay below the fields it reads.
 */
#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace MotionServiceDefinition {
#region Service: MotionServiceDefinition.MotionService
/// <summary>
/// Static container for the service's wire-level description. It owns the marshallers and method
/// descriptors and nests the server base class and the client class, so both sides read the very
/// same descriptor objects. No field holds per-call state: after type initialization every field is
/// read-only, and one set of descriptors serves every client and server in the process.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
public static class MotionService
{
  /// <summary>
  /// Fully qualified Protobuf service name. gRPC joins it with each method name to form the request
  /// path, so ListMotions travels as /MotionServiceDefinition.MotionService/ListMotions. Caller and
  /// server must agree on this string exactly. It is declared first because the method descriptors
  /// below read it while the class initializes, and a field read before its initializer runs would
  /// still be null.
  /// </summary>
  static readonly string __ServiceName = "MotionServiceDefinition.MotionService";

  /// <summary>
  /// Serializer shared by every marshaller in this class. It accepts any IMessage rather than one
  /// concrete type, so a single delegate serves all message types. The choice between writing in
  /// place and copying through an array is made on each call from the runtime type of the message
  /// passed in.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
  {
    // Messages that implement IBufferMessage can encode into an IBufferWriter, which avoids an
    // intermediate array; any other message falls through to the array path at the end.
    if (message is global::Google.Protobuf.IBufferMessage)
    {
      // The exact encoded size is computed and reported before the buffer writer is requested, so
      // the context can reserve room for the whole payload at once. For a message that encodes to
      // 120 bytes, the payload length is set to 120 and the writer then receives exactly those 120
      // bytes.
      context.SetPayloadLength(message.CalculateSize());
      // Encodes the message directly into the buffer supplied by the serialization context rather
      // than into an array of its own.
      global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
      // Marks the bytes already written as the complete payload. The return right after it keeps
      // the array path below from completing the same context a second time.
      context.Complete();
      return;
    }
    // Fallback for messages without buffer support. The whole message is encoded into a fresh byte
    // array, and that array is handed to the context as the finished payload in a single step.
    context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
  }

  /// <summary>
  /// Per-type cache of whether T supports buffer-based parsing. Each closed generic type gets its
  /// own copy of the static field, so the reflection check runs once per message type on first use
  /// rather than on every incoming message.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static class __Helper_MessageCache<T>
  {
    /// <summary>
    /// True when T can be assigned to IBufferMessage, that is, when T implements the interface
    /// directly or through inheritance; false otherwise. The value is fixed once the type
    /// initializes.
    /// </summary>
    public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
  }

  /// <summary>
  /// Deserializer shared by every marshaller; each marshaller closes over the Parser of its own
  /// message type. The constraint T : IMessage&lt;T&gt; ties the parser and the result to one type,
  /// so a marshaller cannot return a message of a different type than the one it was built for.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T>
  {
    // Reads the cached flag instead of inspecting the type again; for a given T this branch goes
    // the same way for the life of the process.
    if (__Helper_MessageCache<T>.IsBufferMessage)
    {
      // Parses straight from the received ReadOnlySequence, which may be split across several
      // segments, without joining those segments into one array first.
      return parser.ParseFrom(context.PayloadAsReadOnlySequence());
    }
    // Array path: PayloadAsNewBuffer copies the whole payload into a newly allocated byte array,
    // which the parser then reads. An empty payload parses to a message whose fields all hold
    // their default values.
    return parser.ParseFrom(context.PayloadAsNewBuffer());
  }

  /// <summary>
  /// Request marshaller for ListMotionDirectories. Like every marshaller here, it pairs the shared
  /// serializer with a lambda bound to one message Parser. It can therefore write any message, but
  /// it reads only ListMotionDirectoriesRequest.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ListMotionDirectoriesRequest> __Marshaller_MotionServiceDefinition_ListMotionDirectoriesRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ListMotionDirectoriesRequest.Parser));
  /// <summary>
  /// Response marshaller for ListMotionDirectories. On the client it turns the server's bytes into
  /// ListMotionDirectoriesResponse; on the server it encodes whatever the handler returned.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ListMotionDirectoriesResponse> __Marshaller_MotionServiceDefinition_ListMotionDirectoriesResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ListMotionDirectoriesResponse.Parser));
  /// <summary>
  /// Request marshaller for AddMotionDirectory. The parsing lambda is created once, when this field
  /// initializes, and is reused for every call, so parsing allocates no new delegate per message.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.AddMotionDirectoryRequest> __Marshaller_MotionServiceDefinition_AddMotionDirectoryRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.AddMotionDirectoryRequest.Parser));
  /// <summary>
  /// Response marshaller for AddMotionDirectory; only the AddMotionDirectory descriptor reads it.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.AddMotionDirectoryResponse> __Marshaller_MotionServiceDefinition_AddMotionDirectoryResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.AddMotionDirectoryResponse.Parser));
  /// <summary>
  /// Request marshaller for RemoveMotionDirectory. It must remain above the descriptor that reads
  /// it, because static initializers run in the order written.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.RemoveMotionDirectoryRequest> __Marshaller_MotionServiceDefinition_RemoveMotionDirectoryRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.RemoveMotionDirectoryRequest.Parser));
  /// <summary>
  /// Response marshaller for RemoveMotionDirectory, which decodes into
  /// RemoveMotionDirectoryResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.RemoveMotionDirectoryResponse> __Marshaller_MotionServiceDefinition_RemoveMotionDirectoryResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.RemoveMotionDirectoryResponse.Parser));
  /// <summary>
  /// Request marshaller for RefreshMotionsList, bound to RefreshMotionsListRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.RefreshMotionsListRequest> __Marshaller_MotionServiceDefinition_RefreshMotionsListRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.RefreshMotionsListRequest.Parser));
  /// <summary>
  /// Response marshaller for RefreshMotionsList, bound to RefreshMotionsListResponse.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.RefreshMotionsListResponse> __Marshaller_MotionServiceDefinition_RefreshMotionsListResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.RefreshMotionsListResponse.Parser));
  /// <summary>
  /// Request marshaller for ListMotions. The parser fixes the target type, so bytes encoded from
  /// some other message are still read as a ListMotionsRequest, with fields matched only by their
  /// numbers.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ListMotionsRequest> __Marshaller_MotionServiceDefinition_ListMotionsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ListMotionsRequest.Parser));
  /// <summary>
  /// Response marshaller for ListMotions, which decodes into ListMotionsResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ListMotionsResponse> __Marshaller_MotionServiceDefinition_ListMotionsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ListMotionsResponse.Parser));
  /// <summary>
  /// Request marshaller for SetMotionSelection, bound to SetMotionSelectionRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.SetMotionSelectionRequest> __Marshaller_MotionServiceDefinition_SetMotionSelectionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.SetMotionSelectionRequest.Parser));
  /// <summary>
  /// Response marshaller for SetMotionSelection, used by that method's descriptor alone.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.SetMotionSelectionResponse> __Marshaller_MotionServiceDefinition_SetMotionSelectionResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.SetMotionSelectionResponse.Parser));
  /// <summary>
  /// Request marshaller for ListMotionPairs, bound to ListMotionPairsRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ListMotionPairsRequest> __Marshaller_MotionServiceDefinition_ListMotionPairsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ListMotionPairsRequest.Parser));
  /// <summary>
  /// Response marshaller for ListMotionPairs, which decodes into ListMotionPairsResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ListMotionPairsResponse> __Marshaller_MotionServiceDefinition_ListMotionPairsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ListMotionPairsResponse.Parser));
  /// <summary>
  /// Request marshaller for SetMotionPairSelection, bound to SetMotionPairSelectionRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.SetMotionPairSelectionRequest> __Marshaller_MotionServiceDefinition_SetMotionPairSelectionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.SetMotionPairSelectionRequest.Parser));
  /// <summary>
  /// Response marshaller for SetMotionPairSelection, which decodes into
  /// SetMotionPairSelectionResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.SetMotionPairSelectionResponse> __Marshaller_MotionServiceDefinition_SetMotionPairSelectionResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.SetMotionPairSelectionResponse.Parser));
  /// <summary>
  /// Request marshaller for ListMotionTriplets, bound to ListMotionTripletsRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ListMotionTripletsRequest> __Marshaller_MotionServiceDefinition_ListMotionTripletsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ListMotionTripletsRequest.Parser));
  /// <summary>
  /// Response marshaller for ListMotionTriplets, which decodes into ListMotionTripletsResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ListMotionTripletsResponse> __Marshaller_MotionServiceDefinition_ListMotionTripletsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ListMotionTripletsResponse.Parser));
  /// <summary>
  /// Request marshaller for SetMotionTripletSelection, bound to
  /// SetMotionTripletSelectionRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.SetMotionTripletSelectionRequest> __Marshaller_MotionServiceDefinition_SetMotionTripletSelectionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.SetMotionTripletSelectionRequest.Parser));
  /// <summary>
  /// Response marshaller for SetMotionTripletSelection, which decodes into
  /// SetMotionTripletSelectionResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.SetMotionTripletSelectionResponse> __Marshaller_MotionServiceDefinition_SetMotionTripletSelectionResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.SetMotionTripletSelectionResponse.Parser));
  /// <summary>
  /// Request marshaller for SelectAllMotions. It goes through the same serialize and parse path as
  /// the larger messages, whatever the message carries.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.SelectAllMotionsRequest> __Marshaller_MotionServiceDefinition_SelectAllMotionsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.SelectAllMotionsRequest.Parser));
  /// <summary>
  /// Response marshaller for SelectAllMotions, which decodes into SelectAllMotionsResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.SelectAllMotionsResponse> __Marshaller_MotionServiceDefinition_SelectAllMotionsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.SelectAllMotionsResponse.Parser));
  /// <summary>
  /// Request marshaller for DeselectAllMotions, bound to DeselectAllMotionsRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.DeselectAllMotionsRequest> __Marshaller_MotionServiceDefinition_DeselectAllMotionsRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.DeselectAllMotionsRequest.Parser));
  /// <summary>
  /// Response marshaller for DeselectAllMotions, which decodes into DeselectAllMotionsResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.DeselectAllMotionsResponse> __Marshaller_MotionServiceDefinition_DeselectAllMotionsResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.DeselectAllMotionsResponse.Parser));
  /// <summary>
  /// Request marshaller for SelectAllMotionsInDirectory, bound to
  /// SelectAllMotionsInDirectoryRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.SelectAllMotionsInDirectoryRequest> __Marshaller_MotionServiceDefinition_SelectAllMotionsInDirectoryRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.SelectAllMotionsInDirectoryRequest.Parser));
  /// <summary>
  /// Response marshaller for SelectAllMotionsInDirectory, which decodes into
  /// SelectAllMotionsInDirectoryResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.SelectAllMotionsInDirectoryResponse> __Marshaller_MotionServiceDefinition_SelectAllMotionsInDirectoryResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.SelectAllMotionsInDirectoryResponse.Parser));
  /// <summary>
  /// Request marshaller for DeselectAllMotionsInDirectory, bound to
  /// DeselectAllMotionsInDirectoryRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest> __Marshaller_MotionServiceDefinition_DeselectAllMotionsInDirectoryRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest.Parser));
  /// <summary>
  /// Response marshaller for DeselectAllMotionsInDirectory, which decodes into
  /// DeselectAllMotionsInDirectoryResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse> __Marshaller_MotionServiceDefinition_DeselectAllMotionsInDirectoryResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse.Parser));
  /// <summary>
  /// Request marshaller for GetMotionProperties, bound to GetMotionPropertiesRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionPropertiesRequest> __Marshaller_MotionServiceDefinition_GetMotionPropertiesRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionPropertiesRequest.Parser));
  /// <summary>
  /// Response marshaller for GetMotionProperties, which decodes into GetMotionPropertiesResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionPropertiesResponse> __Marshaller_MotionServiceDefinition_GetMotionPropertiesResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionPropertiesResponse.Parser));
  /// <summary>
  /// Request marshaller for ScaleMotionToG. Unlike most requests here, its response marshaller is
  /// not a matching ScaleMotionToGResponse; it is the shared ScaleMotionResponse marshaller
  /// declared next.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ScaleMotionToGRequest> __Marshaller_MotionServiceDefinition_ScaleMotionToGRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ScaleMotionToGRequest.Parser));
  /// <summary>
  /// Single response marshaller for two methods: the descriptors of both ScaleMotionToG and
  /// ScaleMotionBy point here. A change to ScaleMotionResponse therefore affects the replies of
  /// both calls.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ScaleMotionResponse> __Marshaller_MotionServiceDefinition_ScaleMotionResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ScaleMotionResponse.Parser));
  /// <summary>
  /// Request marshaller for ScaleMotionBy. No separate response marshaller follows it, because that
  /// method replies with ScaleMotionResponse through the shared marshaller above.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ScaleMotionByRequest> __Marshaller_MotionServiceDefinition_ScaleMotionByRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ScaleMotionByRequest.Parser));
  /// <summary>
  /// Request marshaller for GetMotionTimeHistoryTable, bound to
  /// GetMotionTimeHistoryTableRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionTimeHistoryTableRequest> __Marshaller_MotionServiceDefinition_GetMotionTimeHistoryTableRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionTimeHistoryTableRequest.Parser));
  /// <summary>
  /// Response marshaller for GetMotionTimeHistoryTable. A large reply reaches the parser as a
  /// multi-segment sequence when the message type supports buffer parsing.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionTimeHistoryTableResponse> __Marshaller_MotionServiceDefinition_GetMotionTimeHistoryTableResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionTimeHistoryTableResponse.Parser));
  /// <summary>
  /// Request marshaller for GetMotionSpectralDataTables, bound to
  /// GetMotionSpectralDataTablesRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionSpectralDataTablesRequest> __Marshaller_MotionServiceDefinition_GetMotionSpectralDataTablesRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionSpectralDataTablesRequest.Parser));
  /// <summary>
  /// Response marshaller for GetMotionSpectralDataTables, which decodes into
  /// GetMotionSpectralDataTablesResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionSpectralDataTablesResponse> __Marshaller_MotionServiceDefinition_GetMotionSpectralDataTablesResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionSpectralDataTablesResponse.Parser));
  /// <summary>
  /// Request marshaller for EstimateKappaFromBoundingFrequencies; this method's reply uses the
  /// shared EstimateKappaResponse marshaller declared next.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest> __Marshaller_MotionServiceDefinition_EstimateKappaFromBoundingFrequenciesRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest.Parser));
  /// <summary>
  /// Response marshaller shared by EstimateKappaFromBoundingFrequencies and
  /// EstimateKappaFromConstantIntercept, so both methods return the same message type and a change
  /// to it touches both.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.EstimateKappaResponse> __Marshaller_MotionServiceDefinition_EstimateKappaResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.EstimateKappaResponse.Parser));
  /// <summary>
  /// Request marshaller for EstimateKappaFromConstantIntercept. No response marshaller of its own
  /// follows, because the reply goes through the shared EstimateKappaResponse marshaller above.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest> __Marshaller_MotionServiceDefinition_EstimateKappaFromConstantInterceptRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest.Parser));
  /// <summary>
  /// Request marshaller for ApplyBaselineCorrection, bound to
  /// ApplyBaselineCorrectionRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ApplyBaselineCorrectionRequest> __Marshaller_MotionServiceDefinition_ApplyBaselineCorrectionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ApplyBaselineCorrectionRequest.Parser));
  /// <summary>
  /// Response marshaller for ApplyBaselineCorrection, which decodes into
  /// ApplyBaselineCorrectionResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ApplyBaselineCorrectionResponse> __Marshaller_MotionServiceDefinition_ApplyBaselineCorrectionResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ApplyBaselineCorrectionResponse.Parser));
  /// <summary>
  /// Request marshaller for ApplyTimestepReduction, bound to ApplyTimestepReductionRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ApplyTimestepReductionRequest> __Marshaller_MotionServiceDefinition_ApplyTimestepReductionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ApplyTimestepReductionRequest.Parser));
  /// <summary>
  /// Response marshaller for ApplyTimestepReduction, which decodes into
  /// ApplyTimestepReductionResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ApplyTimestepReductionResponse> __Marshaller_MotionServiceDefinition_ApplyTimestepReductionResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ApplyTimestepReductionResponse.Parser));
  /// <summary>
  /// Request marshaller for GetMotionPairInfo, bound to GetMotionPairInfoRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionPairInfoRequest> __Marshaller_MotionServiceDefinition_GetMotionPairInfoRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionPairInfoRequest.Parser));
  /// <summary>
  /// Response marshaller for GetMotionPairInfo, which decodes into GetMotionPairInfoResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionPairInfoResponse> __Marshaller_MotionServiceDefinition_GetMotionPairInfoResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionPairInfoResponse.Parser));
  /// <summary>
  /// Request marshaller for GetMotionPairProperties, bound to
  /// GetMotionPairPropertiesRequest.Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionPairPropertiesRequest> __Marshaller_MotionServiceDefinition_GetMotionPairPropertiesRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionPairPropertiesRequest.Parser));
  /// <summary>
  /// Response marshaller for GetMotionPairProperties, which decodes into
  /// GetMotionPairPropertiesResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionPairPropertiesResponse> __Marshaller_MotionServiceDefinition_GetMotionPairPropertiesResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionPairPropertiesResponse.Parser));
  /// <summary>
  /// Request marshaller for GetMotionPairGeometricMeanSpectrum, bound to that request type's
  /// Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest> __Marshaller_MotionServiceDefinition_GetMotionPairGeometricMeanSpectrumRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest.Parser));
  /// <summary>
  /// Response marshaller for GetMotionPairGeometricMeanSpectrum, which decodes into
  /// GetMotionPairGeometricMeanSpectrumResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse> __Marshaller_MotionServiceDefinition_GetMotionPairGeometricMeanSpectrumResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse.Parser));
  /// <summary>
  /// Request marshaller for GetMotionPairEffectiveAmplitudeSpectrum, bound to that request type's
  /// Parser.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest> __Marshaller_MotionServiceDefinition_GetMotionPairEffectiveAmplitudeSpectrumRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest.Parser));
  /// <summary>
  /// Response marshaller for GetMotionPairEffectiveAmplitudeSpectrum, which decodes into
  /// GetMotionPairEffectiveAmplitudeSpectrumResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse> __Marshaller_MotionServiceDefinition_GetMotionPairEffectiveAmplitudeSpectrumResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse.Parser));
  /// <summary>
  /// Request marshaller for ScaleMotionPairToG; its reply goes through the shared
  /// ScaleMotionPairResponse marshaller declared next.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ScaleMotionPairToGRequest> __Marshaller_MotionServiceDefinition_ScaleMotionPairToGRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ScaleMotionPairToGRequest.Parser));
  /// <summary>
  /// Response marshaller shared by ScaleMotionPairToG and ScaleMotionPairBy, mirroring how the
  /// single-motion scaling calls share ScaleMotionResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ScaleMotionPairResponse> __Marshaller_MotionServiceDefinition_ScaleMotionPairResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ScaleMotionPairResponse.Parser));
  /// <summary>
  /// Request marshaller for ScaleMotionPairBy and the last marshaller field. Every method
  /// descriptor below reads marshallers from this block, so the block has to stay above them.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Marshaller<global::MotionServiceDefinition.ScaleMotionPairByRequest> __Marshaller_MotionServiceDefinition_ScaleMotionPairByRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::MotionServiceDefinition.ScaleMotionPairByRequest.Parser));

  /// <summary>
  /// Descriptor for ListMotionDirectories: one request in, one response out, at path
  /// /MotionServiceDefinition.MotionService/ListMotionDirectories. The client passes this object to
  /// its CallInvoker and BindService registers the handler under it. Changing the name string here
  /// therefore changes the path on both sides at once.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.ListMotionDirectoriesRequest, global::MotionServiceDefinition.ListMotionDirectoriesResponse> __Method_ListMotionDirectories = new grpc::Method<global::MotionServiceDefinition.ListMotionDirectoriesRequest, global::MotionServiceDefinition.ListMotionDirectoriesResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ListMotionDirectories",
      __Marshaller_MotionServiceDefinition_ListMotionDirectoriesRequest,
      __Marshaller_MotionServiceDefinition_ListMotionDirectoriesResponse);

  /// <summary>
  /// Descriptor for AddMotionDirectory. It reads __ServiceName and two marshallers while
  /// initializing, which is why all three are declared above it.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.AddMotionDirectoryRequest, global::MotionServiceDefinition.AddMotionDirectoryResponse> __Method_AddMotionDirectory = new grpc::Method<global::MotionServiceDefinition.AddMotionDirectoryRequest, global::MotionServiceDefinition.AddMotionDirectoryResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "AddMotionDirectory",
      __Marshaller_MotionServiceDefinition_AddMotionDirectoryRequest,
      __Marshaller_MotionServiceDefinition_AddMotionDirectoryResponse);

  /// <summary>
  /// Descriptor for RemoveMotionDirectory. MethodType.Unary here must match the shape of the
  /// handler bound to it and of the invoker call the client makes, a single request and a single
  /// reply.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.RemoveMotionDirectoryRequest, global::MotionServiceDefinition.RemoveMotionDirectoryResponse> __Method_RemoveMotionDirectory = new grpc::Method<global::MotionServiceDefinition.RemoveMotionDirectoryRequest, global::MotionServiceDefinition.RemoveMotionDirectoryResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "RemoveMotionDirectory",
      __Marshaller_MotionServiceDefinition_RemoveMotionDirectoryRequest,
      __Marshaller_MotionServiceDefinition_RemoveMotionDirectoryResponse);

  /// <summary>
  /// Descriptor for RefreshMotionsList, at path
  /// /MotionServiceDefinition.MotionService/RefreshMotionsList.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.RefreshMotionsListRequest, global::MotionServiceDefinition.RefreshMotionsListResponse> __Method_RefreshMotionsList = new grpc::Method<global::MotionServiceDefinition.RefreshMotionsListRequest, global::MotionServiceDefinition.RefreshMotionsListResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "RefreshMotionsList",
      __Marshaller_MotionServiceDefinition_RefreshMotionsListRequest,
      __Marshaller_MotionServiceDefinition_RefreshMotionsListResponse);

  /// <summary>
  /// Descriptor for ListMotions. Its name string "ListMotions" is the method segment of the request
  /// path, so it is matched exactly as written.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.ListMotionsRequest, global::MotionServiceDefinition.ListMotionsResponse> __Method_ListMotions = new grpc::Method<global::MotionServiceDefinition.ListMotionsRequest, global::MotionServiceDefinition.ListMotionsResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ListMotions",
      __Marshaller_MotionServiceDefinition_ListMotionsRequest,
      __Marshaller_MotionServiceDefinition_ListMotionsResponse);

  /// <summary>
  /// Descriptor for SetMotionSelection, pairing SetMotionSelectionRequest with
  /// SetMotionSelectionResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.SetMotionSelectionRequest, global::MotionServiceDefinition.SetMotionSelectionResponse> __Method_SetMotionSelection = new grpc::Method<global::MotionServiceDefinition.SetMotionSelectionRequest, global::MotionServiceDefinition.SetMotionSelectionResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SetMotionSelection",
      __Marshaller_MotionServiceDefinition_SetMotionSelectionRequest,
      __Marshaller_MotionServiceDefinition_SetMotionSelectionResponse);

  /// <summary>
  /// Descriptor for ListMotionPairs, pairing ListMotionPairsRequest with ListMotionPairsResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.ListMotionPairsRequest, global::MotionServiceDefinition.ListMotionPairsResponse> __Method_ListMotionPairs = new grpc::Method<global::MotionServiceDefinition.ListMotionPairsRequest, global::MotionServiceDefinition.ListMotionPairsResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ListMotionPairs",
      __Marshaller_MotionServiceDefinition_ListMotionPairsRequest,
      __Marshaller_MotionServiceDefinition_ListMotionPairsResponse);

  /// <summary>
  /// Descriptor for SetMotionPairSelection, pairing its own request and response marshallers.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.SetMotionPairSelectionRequest, global::MotionServiceDefinition.SetMotionPairSelectionResponse> __Method_SetMotionPairSelection = new grpc::Method<global::MotionServiceDefinition.SetMotionPairSelectionRequest, global::MotionServiceDefinition.SetMotionPairSelectionResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SetMotionPairSelection",
      __Marshaller_MotionServiceDefinition_SetMotionPairSelectionRequest,
      __Marshaller_MotionServiceDefinition_SetMotionPairSelectionResponse);

  /// <summary>
  /// Descriptor for ListMotionTriplets, at path
  /// /MotionServiceDefinition.MotionService/ListMotionTriplets.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.ListMotionTripletsRequest, global::MotionServiceDefinition.ListMotionTripletsResponse> __Method_ListMotionTriplets = new grpc::Method<global::MotionServiceDefinition.ListMotionTripletsRequest, global::MotionServiceDefinition.ListMotionTripletsResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ListMotionTriplets",
      __Marshaller_MotionServiceDefinition_ListMotionTripletsRequest,
      __Marshaller_MotionServiceDefinition_ListMotionTripletsResponse);

  /// <summary>
  /// Descriptor for SetMotionTripletSelection, pairing its own request and response marshallers.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.SetMotionTripletSelectionRequest, global::MotionServiceDefinition.SetMotionTripletSelectionResponse> __Method_SetMotionTripletSelection = new grpc::Method<global::MotionServiceDefinition.SetMotionTripletSelectionRequest, global::MotionServiceDefinition.SetMotionTripletSelectionResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SetMotionTripletSelection",
      __Marshaller_MotionServiceDefinition_SetMotionTripletSelectionRequest,
      __Marshaller_MotionServiceDefinition_SetMotionTripletSelectionResponse);

  /// <summary>
  /// Descriptor for SelectAllMotions, at path
  /// /MotionServiceDefinition.MotionService/SelectAllMotions.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.SelectAllMotionsRequest, global::MotionServiceDefinition.SelectAllMotionsResponse> __Method_SelectAllMotions = new grpc::Method<global::MotionServiceDefinition.SelectAllMotionsRequest, global::MotionServiceDefinition.SelectAllMotionsResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SelectAllMotions",
      __Marshaller_MotionServiceDefinition_SelectAllMotionsRequest,
      __Marshaller_MotionServiceDefinition_SelectAllMotionsResponse);

  /// <summary>
  /// Descriptor for DeselectAllMotions, pairing DeselectAllMotionsRequest with
  /// DeselectAllMotionsResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.DeselectAllMotionsRequest, global::MotionServiceDefinition.DeselectAllMotionsResponse> __Method_DeselectAllMotions = new grpc::Method<global::MotionServiceDefinition.DeselectAllMotionsRequest, global::MotionServiceDefinition.DeselectAllMotionsResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "DeselectAllMotions",
      __Marshaller_MotionServiceDefinition_DeselectAllMotionsRequest,
      __Marshaller_MotionServiceDefinition_DeselectAllMotionsResponse);

  /// <summary>
  /// Descriptor for SelectAllMotionsInDirectory, at path
  /// /MotionServiceDefinition.MotionService/SelectAllMotionsInDirectory.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.SelectAllMotionsInDirectoryRequest, global::MotionServiceDefinition.SelectAllMotionsInDirectoryResponse> __Method_SelectAllMotionsInDirectory = new grpc::Method<global::MotionServiceDefinition.SelectAllMotionsInDirectoryRequest, global::MotionServiceDefinition.SelectAllMotionsInDirectoryResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "SelectAllMotionsInDirectory",
      __Marshaller_MotionServiceDefinition_SelectAllMotionsInDirectoryRequest,
      __Marshaller_MotionServiceDefinition_SelectAllMotionsInDirectoryResponse);

  /// <summary>
  /// Descriptor for DeselectAllMotionsInDirectory, pairing its own request and response
  /// marshallers.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest, global::MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse> __Method_DeselectAllMotionsInDirectory = new grpc::Method<global::MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest, global::MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "DeselectAllMotionsInDirectory",
      __Marshaller_MotionServiceDefinition_DeselectAllMotionsInDirectoryRequest,
      __Marshaller_MotionServiceDefinition_DeselectAllMotionsInDirectoryResponse);

  /// <summary>
  /// Descriptor for GetMotionProperties, pairing GetMotionPropertiesRequest with
  /// GetMotionPropertiesResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.GetMotionPropertiesRequest, global::MotionServiceDefinition.GetMotionPropertiesResponse> __Method_GetMotionProperties = new grpc::Method<global::MotionServiceDefinition.GetMotionPropertiesRequest, global::MotionServiceDefinition.GetMotionPropertiesResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetMotionProperties",
      __Marshaller_MotionServiceDefinition_GetMotionPropertiesRequest,
      __Marshaller_MotionServiceDefinition_GetMotionPropertiesResponse);

  /// <summary>
  /// Descriptor for ScaleMotionToG. Its response side is the ScaleMotionResponse marshaller, which
  /// the ScaleMotionBy descriptor also uses; the two differ only in name and request type.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.ScaleMotionToGRequest, global::MotionServiceDefinition.ScaleMotionResponse> __Method_ScaleMotionToG = new grpc::Method<global::MotionServiceDefinition.ScaleMotionToGRequest, global::MotionServiceDefinition.ScaleMotionResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ScaleMotionToG",
      __Marshaller_MotionServiceDefinition_ScaleMotionToGRequest,
      __Marshaller_MotionServiceDefinition_ScaleMotionResponse);

  /// <summary>
  /// Descriptor for ScaleMotionBy, sharing ScaleMotionResponse with ScaleMotionToG. Callers can
  /// handle both replies with the same code.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.ScaleMotionByRequest, global::MotionServiceDefinition.ScaleMotionResponse> __Method_ScaleMotionBy = new grpc::Method<global::MotionServiceDefinition.ScaleMotionByRequest, global::MotionServiceDefinition.ScaleMotionResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ScaleMotionBy",
      __Marshaller_MotionServiceDefinition_ScaleMotionByRequest,
      __Marshaller_MotionServiceDefinition_ScaleMotionResponse);

  /// <summary>
  /// Descriptor for GetMotionTimeHistoryTable, pairing its own request and response marshallers.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.GetMotionTimeHistoryTableRequest, global::MotionServiceDefinition.GetMotionTimeHistoryTableResponse> __Method_GetMotionTimeHistoryTable = new grpc::Method<global::MotionServiceDefinition.GetMotionTimeHistoryTableRequest, global::MotionServiceDefinition.GetMotionTimeHistoryTableResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetMotionTimeHistoryTable",
      __Marshaller_MotionServiceDefinition_GetMotionTimeHistoryTableRequest,
      __Marshaller_MotionServiceDefinition_GetMotionTimeHistoryTableResponse);

  /// <summary>
  /// Descriptor for GetMotionSpectralDataTables, at path
  /// /MotionServiceDefinition.MotionService/GetMotionSpectralDataTables.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.GetMotionSpectralDataTablesRequest, global::MotionServiceDefinition.GetMotionSpectralDataTablesResponse> __Method_GetMotionSpectralDataTables = new grpc::Method<global::MotionServiceDefinition.GetMotionSpectralDataTablesRequest, global::MotionServiceDefinition.GetMotionSpectralDataTablesResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetMotionSpectralDataTables",
      __Marshaller_MotionServiceDefinition_GetMotionSpectralDataTablesRequest,
      __Marshaller_MotionServiceDefinition_GetMotionSpectralDataTablesResponse);

  /// <summary>
  /// Descriptor for EstimateKappaFromBoundingFrequencies. Its reply type, EstimateKappaResponse, is
  /// the same one EstimateKappaFromConstantIntercept returns.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest, global::MotionServiceDefinition.EstimateKappaResponse> __Method_EstimateKappaFromBoundingFrequencies = new grpc::Method<global::MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest, global::MotionServiceDefinition.EstimateKappaResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "EstimateKappaFromBoundingFrequencies",
      __Marshaller_MotionServiceDefinition_EstimateKappaFromBoundingFrequenciesRequest,
      __Marshaller_MotionServiceDefinition_EstimateKappaResponse);

  /// <summary>
  /// Descriptor for EstimateKappaFromConstantIntercept, sharing the EstimateKappaResponse
  /// marshaller with the other kappa estimate.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest, global::MotionServiceDefinition.EstimateKappaResponse> __Method_EstimateKappaFromConstantIntercept = new grpc::Method<global::MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest, global::MotionServiceDefinition.EstimateKappaResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "EstimateKappaFromConstantIntercept",
      __Marshaller_MotionServiceDefinition_EstimateKappaFromConstantInterceptRequest,
      __Marshaller_MotionServiceDefinition_EstimateKappaResponse);

  /// <summary>
  /// Descriptor for ApplyBaselineCorrection, pairing its own request and response marshallers.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.ApplyBaselineCorrectionRequest, global::MotionServiceDefinition.ApplyBaselineCorrectionResponse> __Method_ApplyBaselineCorrection = new grpc::Method<global::MotionServiceDefinition.ApplyBaselineCorrectionRequest, global::MotionServiceDefinition.ApplyBaselineCorrectionResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ApplyBaselineCorrection",
      __Marshaller_MotionServiceDefinition_ApplyBaselineCorrectionRequest,
      __Marshaller_MotionServiceDefinition_ApplyBaselineCorrectionResponse);

  /// <summary>
  /// Descriptor for ApplyTimestepReduction, at path
  /// /MotionServiceDefinition.MotionService/ApplyTimestepReduction.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.ApplyTimestepReductionRequest, global::MotionServiceDefinition.ApplyTimestepReductionResponse> __Method_ApplyTimestepReduction = new grpc::Method<global::MotionServiceDefinition.ApplyTimestepReductionRequest, global::MotionServiceDefinition.ApplyTimestepReductionResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ApplyTimestepReduction",
      __Marshaller_MotionServiceDefinition_ApplyTimestepReductionRequest,
      __Marshaller_MotionServiceDefinition_ApplyTimestepReductionResponse);

  /// <summary>
  /// Descriptor for GetMotionPairInfo, pairing GetMotionPairInfoRequest with
  /// GetMotionPairInfoResponse.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.GetMotionPairInfoRequest, global::MotionServiceDefinition.GetMotionPairInfoResponse> __Method_GetMotionPairInfo = new grpc::Method<global::MotionServiceDefinition.GetMotionPairInfoRequest, global::MotionServiceDefinition.GetMotionPairInfoResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetMotionPairInfo",
      __Marshaller_MotionServiceDefinition_GetMotionPairInfoRequest,
      __Marshaller_MotionServiceDefinition_GetMotionPairInfoResponse);

  /// <summary>
  /// Descriptor for GetMotionPairProperties, pairing its own request and response marshallers.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.GetMotionPairPropertiesRequest, global::MotionServiceDefinition.GetMotionPairPropertiesResponse> __Method_GetMotionPairProperties = new grpc::Method<global::MotionServiceDefinition.GetMotionPairPropertiesRequest, global::MotionServiceDefinition.GetMotionPairPropertiesResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetMotionPairProperties",
      __Marshaller_MotionServiceDefinition_GetMotionPairPropertiesRequest,
      __Marshaller_MotionServiceDefinition_GetMotionPairPropertiesResponse);

  /// <summary>
  /// Descriptor for GetMotionPairGeometricMeanSpectrum, at path
  /// /MotionServiceDefinition.MotionService/GetMotionPairGeometricMeanSpectrum.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest, global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse> __Method_GetMotionPairGeometricMeanSpectrum = new grpc::Method<global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest, global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetMotionPairGeometricMeanSpectrum",
      __Marshaller_MotionServiceDefinition_GetMotionPairGeometricMeanSpectrumRequest,
      __Marshaller_MotionServiceDefinition_GetMotionPairGeometricMeanSpectrumResponse);

  /// <summary>
  /// Descriptor for GetMotionPairEffectiveAmplitudeSpectrum, pairing its own request and response
  /// marshallers.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest, global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse> __Method_GetMotionPairEffectiveAmplitudeSpectrum = new grpc::Method<global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest, global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "GetMotionPairEffectiveAmplitudeSpectrum",
      __Marshaller_MotionServiceDefinition_GetMotionPairEffectiveAmplitudeSpectrumRequest,
      __Marshaller_MotionServiceDefinition_GetMotionPairEffectiveAmplitudeSpectrumResponse);

  /// <summary>
  /// Descriptor for ScaleMotionPairToG, whose reply goes through the ScaleMotionPairResponse
  /// marshaller shared with ScaleMotionPairBy.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.ScaleMotionPairToGRequest, global::MotionServiceDefinition.ScaleMotionPairResponse> __Method_ScaleMotionPairToG = new grpc::Method<global::MotionServiceDefinition.ScaleMotionPairToGRequest, global::MotionServiceDefinition.ScaleMotionPairResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ScaleMotionPairToG",
      __Marshaller_MotionServiceDefinition_ScaleMotionPairToGRequest,
      __Marshaller_MotionServiceDefinition_ScaleMotionPairResponse);

  /// <summary>
  /// Descriptor for ScaleMotionPairBy, the last of the 29 unary descriptors, all of which
  /// BindService registers.
  /// </summary>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  static readonly grpc::Method<global::MotionServiceDefinition.ScaleMotionPairByRequest, global::MotionServiceDefinition.ScaleMotionPairResponse> __Method_ScaleMotionPairBy = new grpc::Method<global::MotionServiceDefinition.ScaleMotionPairByRequest, global::MotionServiceDefinition.ScaleMotionPairResponse>(
      grpc::MethodType.Unary,
      __ServiceName,
      "ScaleMotionPairBy",
      __Marshaller_MotionServiceDefinition_ScaleMotionPairByRequest,
      __Marshaller_MotionServiceDefinition_ScaleMotionPairResponse);

  /// <summary>Service descriptor</summary>
  public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
  {
    // Returns the first service in the file descriptor held by MotionServiceReflection. The index
    // is fixed at 0, so this property describes MotionService only while MotionService is the
    // first service in that file.
    get { return global::MotionServiceDefinition.MotionServiceReflection.Descriptor.Services[0]; }
  }

  /// <summary>Base class for server-side implementations of MotionService</summary>
  [grpc::BindServiceMethod(typeof(MotionService), "BindService")]
  public abstract class MotionServiceBase
  {
    /// <summary>
    /// Default server handler for ListMotionDirectories. Until a subclass overrides it, every call
    /// ends with status Unimplemented and an empty detail string, and the request is never read.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.ListMotionDirectoriesResponse> ListMotionDirectories(global::MotionServiceDefinition.ListMotionDirectoriesRequest request, grpc::ServerCallContext context)
    {
      // Throws before any Task exists, so the failure surfaces synchronously to the server, which
      // sends the carried status back to the caller.
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for AddMotionDirectory. An override should return a Task that completes with
    /// the response; to report a specific failure status, it can throw RpcException in the same
    /// way.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.AddMotionDirectoryResponse> AddMotionDirectory(global::MotionServiceDefinition.AddMotionDirectoryRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for RemoveMotionDirectory. The ServerCallContext argument gives an override
    /// the call's deadline, cancellation token and request headers.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.RemoveMotionDirectoryResponse> RemoveMotionDirectory(global::MotionServiceDefinition.RemoveMotionDirectoryRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for RefreshMotionsList; a caller reaching it without an override receives
    /// StatusCode.Unimplemented.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.RefreshMotionsListResponse> RefreshMotionsList(global::MotionServiceDefinition.RefreshMotionsListRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for ListMotions. Because BindService binds every handler, a method left
    /// without an override is still routed here rather than rejected as unknown.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.ListMotionsResponse> ListMotions(global::MotionServiceDefinition.ListMotionsRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for SetMotionSelection; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.SetMotionSelectionResponse> SetMotionSelection(global::MotionServiceDefinition.SetMotionSelectionRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for ListMotionPairs; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.ListMotionPairsResponse> ListMotionPairs(global::MotionServiceDefinition.ListMotionPairsRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for SetMotionPairSelection. An override receives the already parsed request,
    /// because deserialization happens before the handler runs.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.SetMotionPairSelectionResponse> SetMotionPairSelection(global::MotionServiceDefinition.SetMotionPairSelectionRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for ListMotionTriplets; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.ListMotionTripletsResponse> ListMotionTriplets(global::MotionServiceDefinition.ListMotionTripletsRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for SetMotionTripletSelection; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.SetMotionTripletSelectionResponse> SetMotionTripletSelection(global::MotionServiceDefinition.SetMotionTripletSelectionRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for SelectAllMotions; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.SelectAllMotionsResponse> SelectAllMotions(global::MotionServiceDefinition.SelectAllMotionsRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for DeselectAllMotions; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.DeselectAllMotionsResponse> DeselectAllMotions(global::MotionServiceDefinition.DeselectAllMotionsRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for SelectAllMotionsInDirectory; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.SelectAllMotionsInDirectoryResponse> SelectAllMotionsInDirectory(global::MotionServiceDefinition.SelectAllMotionsInDirectoryRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for DeselectAllMotionsInDirectory; it answers Unimplemented until
    /// overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse> DeselectAllMotionsInDirectory(global::MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for GetMotionProperties; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.GetMotionPropertiesResponse> GetMotionProperties(global::MotionServiceDefinition.GetMotionPropertiesRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for ScaleMotionToG. Its declared return type is Task of ScaleMotionResponse,
    /// the same as ScaleMotionBy, so an implementation can build both replies with one helper.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.ScaleMotionResponse> ScaleMotionToG(global::MotionServiceDefinition.ScaleMotionToGRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for ScaleMotionBy, returning the shared ScaleMotionResponse type once
    /// overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.ScaleMotionResponse> ScaleMotionBy(global::MotionServiceDefinition.ScaleMotionByRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for GetMotionTimeHistoryTable; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.GetMotionTimeHistoryTableResponse> GetMotionTimeHistoryTable(global::MotionServiceDefinition.GetMotionTimeHistoryTableRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for GetMotionSpectralDataTables; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.GetMotionSpectralDataTablesResponse> GetMotionSpectralDataTables(global::MotionServiceDefinition.GetMotionSpectralDataTablesRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for EstimateKappaFromBoundingFrequencies; both kappa handlers declare Task
    /// of EstimateKappaResponse.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.EstimateKappaResponse> EstimateKappaFromBoundingFrequencies(global::MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for EstimateKappaFromConstantIntercept; it answers Unimplemented until
    /// overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.EstimateKappaResponse> EstimateKappaFromConstantIntercept(global::MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for ApplyBaselineCorrection; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.ApplyBaselineCorrectionResponse> ApplyBaselineCorrection(global::MotionServiceDefinition.ApplyBaselineCorrectionRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for ApplyTimestepReduction; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.ApplyTimestepReductionResponse> ApplyTimestepReduction(global::MotionServiceDefinition.ApplyTimestepReductionRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for GetMotionPairInfo; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.GetMotionPairInfoResponse> GetMotionPairInfo(global::MotionServiceDefinition.GetMotionPairInfoRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for GetMotionPairProperties; it answers Unimplemented until overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.GetMotionPairPropertiesResponse> GetMotionPairProperties(global::MotionServiceDefinition.GetMotionPairPropertiesRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for GetMotionPairGeometricMeanSpectrum; it answers Unimplemented until
    /// overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse> GetMotionPairGeometricMeanSpectrum(global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for GetMotionPairEffectiveAmplitudeSpectrum; it answers Unimplemented until
    /// overridden.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse> GetMotionPairEffectiveAmplitudeSpectrum(global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for ScaleMotionPairToG, which returns the ScaleMotionPairResponse type
    /// shared with ScaleMotionPairBy.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.ScaleMotionPairResponse> ScaleMotionPairToG(global::MotionServiceDefinition.ScaleMotionPairToGRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

    /// <summary>
    /// Default handler for ScaleMotionPairBy, the last handler, which BindService maps to the
    /// ScaleMotionPairBy descriptor.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::System.Threading.Tasks.Task<global::MotionServiceDefinition.ScaleMotionPairResponse> ScaleMotionPairBy(global::MotionServiceDefinition.ScaleMotionPairByRequest request, grpc::ServerCallContext context)
    {
      throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
    }

  }

  /// <summary>Client for MotionService</summary>
  public class MotionServiceClient : grpc::ClientBase<MotionServiceClient>
  {
    /// <summary>Creates a new client for MotionService</summary>
    /// <param name="channel">The channel to use to make remote calls.</param>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public MotionServiceClient(grpc::ChannelBase channel) : base(channel)
    {
    }
    /// <summary>Creates a new client for MotionService that uses a custom <c>CallInvoker</c>.</summary>
    /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public MotionServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
    {
    }
    /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    protected MotionServiceClient() : base()
    {
    }
    /// <summary>Protected constructor to allow creation of configured clients.</summary>
    /// <param name="configuration">The client configuration.</param>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    protected MotionServiceClient(ClientBaseConfiguration configuration) : base(configuration)
    {
    }

    /// <summary>
    /// Blocking form of ListMotionDirectories. It packs headers, deadline and token into
    /// CallOptions and forwards them to the options overload, so a subclass that overrides only
    /// that overload still sees every call. Null headers add no metadata, a null deadline sets no
    /// time limit, and the default token never cancels.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ListMotionDirectoriesResponse ListMotionDirectories(global::MotionServiceDefinition.ListMotionDirectoriesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ListMotionDirectories(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ListMotionDirectoriesResponse ListMotionDirectories(global::MotionServiceDefinition.ListMotionDirectoriesRequest request, grpc::CallOptions options)
    {
      // Blocks the calling thread until the reply arrives or the call fails; a non-OK status
      // surfaces as RpcException. The null argument is the host, which leaves the channel's own
      // target in effect.
      return CallInvoker.BlockingUnaryCall(__Method_ListMotionDirectories, null, options, request);
    }
    /// <summary>
    /// Asynchronous form of ListMotionDirectories. A deadline given here is read as a UTC DateTime,
    /// so a timeout of five seconds is passed as DateTime.UtcNow.AddSeconds(5).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ListMotionDirectoriesResponse> ListMotionDirectoriesAsync(global::MotionServiceDefinition.ListMotionDirectoriesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ListMotionDirectoriesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ListMotionDirectoriesResponse> ListMotionDirectoriesAsync(global::MotionServiceDefinition.ListMotionDirectoriesRequest request, grpc::CallOptions options)
    {
      // Starts the call and returns at once. Awaiting the returned AsyncUnaryCall yields the
      // response or throws RpcException, and disposing it before the call completes cancels the
      // call.
      return CallInvoker.AsyncUnaryCall(__Method_ListMotionDirectories, null, options, request);
    }

    /// <summary>
    /// Blocking form of AddMotionDirectory; it builds CallOptions from the three optional arguments
    /// and delegates to the overload below.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.AddMotionDirectoryResponse AddMotionDirectory(global::MotionServiceDefinition.AddMotionDirectoryRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return AddMotionDirectory(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.AddMotionDirectoryResponse AddMotionDirectory(global::MotionServiceDefinition.AddMotionDirectoryRequest request, grpc::CallOptions options)
    {
      // Sends one AddMotionDirectoryRequest through the AddMotionDirectory descriptor and waits
      // for its single reply.
      return CallInvoker.BlockingUnaryCall(__Method_AddMotionDirectory, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.AddMotionDirectoryResponse> AddMotionDirectoryAsync(global::MotionServiceDefinition.AddMotionDirectoryRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return AddMotionDirectoryAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous form of AddMotionDirectory that takes ready-made CallOptions, for callers that
    /// reuse one options value across several calls.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.AddMotionDirectoryResponse> AddMotionDirectoryAsync(global::MotionServiceDefinition.AddMotionDirectoryRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_AddMotionDirectory, null, options, request);
    }

    /// <summary>
    /// Blocking form of RemoveMotionDirectory; cancelling the token while the call is blocked ends
    /// it with a Cancelled status raised as RpcException.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.RemoveMotionDirectoryResponse RemoveMotionDirectory(global::MotionServiceDefinition.RemoveMotionDirectoryRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return RemoveMotionDirectory(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.RemoveMotionDirectoryResponse RemoveMotionDirectory(global::MotionServiceDefinition.RemoveMotionDirectoryRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_RemoveMotionDirectory, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.RemoveMotionDirectoryResponse> RemoveMotionDirectoryAsync(global::MotionServiceDefinition.RemoveMotionDirectoryRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return RemoveMotionDirectoryAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.RemoveMotionDirectoryResponse> RemoveMotionDirectoryAsync(global::MotionServiceDefinition.RemoveMotionDirectoryRequest request, grpc::CallOptions options)
    {
      // Starts RemoveMotionDirectory without waiting; the response headers and the final status
      // can be read from the returned call object separately from the response body.
      return CallInvoker.AsyncUnaryCall(__Method_RemoveMotionDirectory, null, options, request);
    }

    /// <summary>
    /// Blocking form of RefreshMotionsList, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.RefreshMotionsListResponse RefreshMotionsList(global::MotionServiceDefinition.RefreshMotionsListRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return RefreshMotionsList(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.RefreshMotionsListResponse RefreshMotionsList(global::MotionServiceDefinition.RefreshMotionsListRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_RefreshMotionsList, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.RefreshMotionsListResponse> RefreshMotionsListAsync(global::MotionServiceDefinition.RefreshMotionsListRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return RefreshMotionsListAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous RefreshMotionsList with explicit options; it uses the same descriptor as the
    /// blocking form, so both reach the same server handler.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.RefreshMotionsListResponse> RefreshMotionsListAsync(global::MotionServiceDefinition.RefreshMotionsListRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_RefreshMotionsList, null, options, request);
    }

    /// <summary>
    /// Blocking form of ListMotions. If the deadline passes first, the call fails with
    /// DeadlineExceeded instead of blocking further.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ListMotionsResponse ListMotions(global::MotionServiceDefinition.ListMotionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ListMotions(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ListMotionsResponse ListMotions(global::MotionServiceDefinition.ListMotionsRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_ListMotions, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ListMotionsResponse> ListMotionsAsync(global::MotionServiceDefinition.ListMotionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ListMotionsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous ListMotions with explicit options, passed unchanged to the invoker.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ListMotionsResponse> ListMotionsAsync(global::MotionServiceDefinition.ListMotionsRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_ListMotions, null, options, request);
    }

    /// <summary>
    /// Blocking form of SetMotionSelection, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.SetMotionSelectionResponse SetMotionSelection(global::MotionServiceDefinition.SetMotionSelectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return SetMotionSelection(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.SetMotionSelectionResponse SetMotionSelection(global::MotionServiceDefinition.SetMotionSelectionRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_SetMotionSelection, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.SetMotionSelectionResponse> SetMotionSelectionAsync(global::MotionServiceDefinition.SetMotionSelectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return SetMotionSelectionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous SetMotionSelection with explicit options; the request object is serialized when
    /// the call starts.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.SetMotionSelectionResponse> SetMotionSelectionAsync(global::MotionServiceDefinition.SetMotionSelectionRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_SetMotionSelection, null, options, request);
    }

    /// <summary>
    /// Blocking form of ListMotionPairs, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ListMotionPairsResponse ListMotionPairs(global::MotionServiceDefinition.ListMotionPairsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ListMotionPairs(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ListMotionPairsResponse ListMotionPairs(global::MotionServiceDefinition.ListMotionPairsRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_ListMotionPairs, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ListMotionPairsResponse> ListMotionPairsAsync(global::MotionServiceDefinition.ListMotionPairsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ListMotionPairsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous ListMotionPairs with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ListMotionPairsResponse> ListMotionPairsAsync(global::MotionServiceDefinition.ListMotionPairsRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_ListMotionPairs, null, options, request);
    }

    /// <summary>
    /// Blocking form of SetMotionPairSelection, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.SetMotionPairSelectionResponse SetMotionPairSelection(global::MotionServiceDefinition.SetMotionPairSelectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return SetMotionPairSelection(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.SetMotionPairSelectionResponse SetMotionPairSelection(global::MotionServiceDefinition.SetMotionPairSelectionRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_SetMotionPairSelection, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.SetMotionPairSelectionResponse> SetMotionPairSelectionAsync(global::MotionServiceDefinition.SetMotionPairSelectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return SetMotionPairSelectionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous SetMotionPairSelection with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.SetMotionPairSelectionResponse> SetMotionPairSelectionAsync(global::MotionServiceDefinition.SetMotionPairSelectionRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_SetMotionPairSelection, null, options, request);
    }

    /// <summary>
    /// Blocking form of ListMotionTriplets, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ListMotionTripletsResponse ListMotionTriplets(global::MotionServiceDefinition.ListMotionTripletsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ListMotionTriplets(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ListMotionTripletsResponse ListMotionTriplets(global::MotionServiceDefinition.ListMotionTripletsRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_ListMotionTriplets, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ListMotionTripletsResponse> ListMotionTripletsAsync(global::MotionServiceDefinition.ListMotionTripletsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ListMotionTripletsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous ListMotionTriplets with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ListMotionTripletsResponse> ListMotionTripletsAsync(global::MotionServiceDefinition.ListMotionTripletsRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_ListMotionTriplets, null, options, request);
    }

    /// <summary>
    /// Blocking form of SetMotionTripletSelection, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.SetMotionTripletSelectionResponse SetMotionTripletSelection(global::MotionServiceDefinition.SetMotionTripletSelectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return SetMotionTripletSelection(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.SetMotionTripletSelectionResponse SetMotionTripletSelection(global::MotionServiceDefinition.SetMotionTripletSelectionRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_SetMotionTripletSelection, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.SetMotionTripletSelectionResponse> SetMotionTripletSelectionAsync(global::MotionServiceDefinition.SetMotionTripletSelectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return SetMotionTripletSelectionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous SetMotionTripletSelection with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.SetMotionTripletSelectionResponse> SetMotionTripletSelectionAsync(global::MotionServiceDefinition.SetMotionTripletSelectionRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_SetMotionTripletSelection, null, options, request);
    }

    /// <summary>
    /// Blocking form of SelectAllMotions, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.SelectAllMotionsResponse SelectAllMotions(global::MotionServiceDefinition.SelectAllMotionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return SelectAllMotions(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.SelectAllMotionsResponse SelectAllMotions(global::MotionServiceDefinition.SelectAllMotionsRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_SelectAllMotions, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.SelectAllMotionsResponse> SelectAllMotionsAsync(global::MotionServiceDefinition.SelectAllMotionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return SelectAllMotionsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous SelectAllMotions with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.SelectAllMotionsResponse> SelectAllMotionsAsync(global::MotionServiceDefinition.SelectAllMotionsRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_SelectAllMotions, null, options, request);
    }

    /// <summary>
    /// Blocking form of DeselectAllMotions, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.DeselectAllMotionsResponse DeselectAllMotions(global::MotionServiceDefinition.DeselectAllMotionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return DeselectAllMotions(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.DeselectAllMotionsResponse DeselectAllMotions(global::MotionServiceDefinition.DeselectAllMotionsRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_DeselectAllMotions, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.DeselectAllMotionsResponse> DeselectAllMotionsAsync(global::MotionServiceDefinition.DeselectAllMotionsRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return DeselectAllMotionsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous DeselectAllMotions with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.DeselectAllMotionsResponse> DeselectAllMotionsAsync(global::MotionServiceDefinition.DeselectAllMotionsRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_DeselectAllMotions, null, options, request);
    }

    /// <summary>
    /// Blocking form of SelectAllMotionsInDirectory, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.SelectAllMotionsInDirectoryResponse SelectAllMotionsInDirectory(global::MotionServiceDefinition.SelectAllMotionsInDirectoryRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return SelectAllMotionsInDirectory(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.SelectAllMotionsInDirectoryResponse SelectAllMotionsInDirectory(global::MotionServiceDefinition.SelectAllMotionsInDirectoryRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_SelectAllMotionsInDirectory, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.SelectAllMotionsInDirectoryResponse> SelectAllMotionsInDirectoryAsync(global::MotionServiceDefinition.SelectAllMotionsInDirectoryRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return SelectAllMotionsInDirectoryAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous SelectAllMotionsInDirectory with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.SelectAllMotionsInDirectoryResponse> SelectAllMotionsInDirectoryAsync(global::MotionServiceDefinition.SelectAllMotionsInDirectoryRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_SelectAllMotionsInDirectory, null, options, request);
    }

    /// <summary>
    /// Blocking form of DeselectAllMotionsInDirectory, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse DeselectAllMotionsInDirectory(global::MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return DeselectAllMotionsInDirectory(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse DeselectAllMotionsInDirectory(global::MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_DeselectAllMotionsInDirectory, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse> DeselectAllMotionsInDirectoryAsync(global::MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return DeselectAllMotionsInDirectoryAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous DeselectAllMotionsInDirectory with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse> DeselectAllMotionsInDirectoryAsync(global::MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_DeselectAllMotionsInDirectory, null, options, request);
    }

    /// <summary>
    /// Blocking form of GetMotionProperties, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionPropertiesResponse GetMotionProperties(global::MotionServiceDefinition.GetMotionPropertiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionProperties(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionPropertiesResponse GetMotionProperties(global::MotionServiceDefinition.GetMotionPropertiesRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GetMotionProperties, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionPropertiesResponse> GetMotionPropertiesAsync(global::MotionServiceDefinition.GetMotionPropertiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionPropertiesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous GetMotionProperties with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionPropertiesResponse> GetMotionPropertiesAsync(global::MotionServiceDefinition.GetMotionPropertiesRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetMotionProperties, null, options, request);
    }

    /// <summary>
    /// Blocking form of ScaleMotionToG. It returns ScaleMotionResponse, the same type ScaleMotionBy
    /// returns, though each call travels under its own method path.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ScaleMotionResponse ScaleMotionToG(global::MotionServiceDefinition.ScaleMotionToGRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ScaleMotionToG(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ScaleMotionResponse ScaleMotionToG(global::MotionServiceDefinition.ScaleMotionToGRequest request, grpc::CallOptions options)
    {
      // Uses the ScaleMotionToG descriptor; only the descriptor, not the response type, tells the
      // server which of the two scaling handlers to run.
      return CallInvoker.BlockingUnaryCall(__Method_ScaleMotionToG, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ScaleMotionResponse> ScaleMotionToGAsync(global::MotionServiceDefinition.ScaleMotionToGRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ScaleMotionToGAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ScaleMotionResponse> ScaleMotionToGAsync(global::MotionServiceDefinition.ScaleMotionToGRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_ScaleMotionToG, null, options, request);
    }

    /// <summary>
    /// Blocking form of ScaleMotionBy, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ScaleMotionResponse ScaleMotionBy(global::MotionServiceDefinition.ScaleMotionByRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ScaleMotionBy(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ScaleMotionResponse ScaleMotionBy(global::MotionServiceDefinition.ScaleMotionByRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_ScaleMotionBy, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ScaleMotionResponse> ScaleMotionByAsync(global::MotionServiceDefinition.ScaleMotionByRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ScaleMotionByAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ScaleMotionResponse> ScaleMotionByAsync(global::MotionServiceDefinition.ScaleMotionByRequest request, grpc::CallOptions options)
    {
      // Asynchronous ScaleMotionBy through its own descriptor, decoding the reply with the shared
      // ScaleMotionResponse marshaller.
      return CallInvoker.AsyncUnaryCall(__Method_ScaleMotionBy, null, options, request);
    }

    /// <summary>
    /// Blocking form of GetMotionTimeHistoryTable; the thread stays blocked until the whole reply
    /// has arrived and been parsed.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionTimeHistoryTableResponse GetMotionTimeHistoryTable(global::MotionServiceDefinition.GetMotionTimeHistoryTableRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionTimeHistoryTable(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionTimeHistoryTableResponse GetMotionTimeHistoryTable(global::MotionServiceDefinition.GetMotionTimeHistoryTableRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GetMotionTimeHistoryTable, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionTimeHistoryTableResponse> GetMotionTimeHistoryTableAsync(global::MotionServiceDefinition.GetMotionTimeHistoryTableRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionTimeHistoryTableAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous GetMotionTimeHistoryTable with explicit options, which avoids holding a thread
    /// while a large reply is received.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionTimeHistoryTableResponse> GetMotionTimeHistoryTableAsync(global::MotionServiceDefinition.GetMotionTimeHistoryTableRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetMotionTimeHistoryTable, null, options, request);
    }

    /// <summary>
    /// Blocking form of GetMotionSpectralDataTables, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionSpectralDataTablesResponse GetMotionSpectralDataTables(global::MotionServiceDefinition.GetMotionSpectralDataTablesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionSpectralDataTables(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionSpectralDataTablesResponse GetMotionSpectralDataTables(global::MotionServiceDefinition.GetMotionSpectralDataTablesRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GetMotionSpectralDataTables, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionSpectralDataTablesResponse> GetMotionSpectralDataTablesAsync(global::MotionServiceDefinition.GetMotionSpectralDataTablesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionSpectralDataTablesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous GetMotionSpectralDataTables with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionSpectralDataTablesResponse> GetMotionSpectralDataTablesAsync(global::MotionServiceDefinition.GetMotionSpectralDataTablesRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetMotionSpectralDataTables, null, options, request);
    }

    /// <summary>
    /// Blocking form of EstimateKappaFromBoundingFrequencies, returning the EstimateKappaResponse
    /// type it shares with the constant-intercept variant.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.EstimateKappaResponse EstimateKappaFromBoundingFrequencies(global::MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return EstimateKappaFromBoundingFrequencies(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.EstimateKappaResponse EstimateKappaFromBoundingFrequencies(global::MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_EstimateKappaFromBoundingFrequencies, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.EstimateKappaResponse> EstimateKappaFromBoundingFrequenciesAsync(global::MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return EstimateKappaFromBoundingFrequenciesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous EstimateKappaFromBoundingFrequencies with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.EstimateKappaResponse> EstimateKappaFromBoundingFrequenciesAsync(global::MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_EstimateKappaFromBoundingFrequencies, null, options, request);
    }

    /// <summary>
    /// Blocking form of EstimateKappaFromConstantIntercept, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.EstimateKappaResponse EstimateKappaFromConstantIntercept(global::MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return EstimateKappaFromConstantIntercept(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.EstimateKappaResponse EstimateKappaFromConstantIntercept(global::MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_EstimateKappaFromConstantIntercept, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.EstimateKappaResponse> EstimateKappaFromConstantInterceptAsync(global::MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return EstimateKappaFromConstantInterceptAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous EstimateKappaFromConstantIntercept with explicit options; it uses its own
    /// descriptor even though the reply type is shared.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.EstimateKappaResponse> EstimateKappaFromConstantInterceptAsync(global::MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_EstimateKappaFromConstantIntercept, null, options, request);
    }

    /// <summary>
    /// Blocking form of ApplyBaselineCorrection, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ApplyBaselineCorrectionResponse ApplyBaselineCorrection(global::MotionServiceDefinition.ApplyBaselineCorrectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ApplyBaselineCorrection(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ApplyBaselineCorrectionResponse ApplyBaselineCorrection(global::MotionServiceDefinition.ApplyBaselineCorrectionRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_ApplyBaselineCorrection, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ApplyBaselineCorrectionResponse> ApplyBaselineCorrectionAsync(global::MotionServiceDefinition.ApplyBaselineCorrectionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ApplyBaselineCorrectionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous ApplyBaselineCorrection with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ApplyBaselineCorrectionResponse> ApplyBaselineCorrectionAsync(global::MotionServiceDefinition.ApplyBaselineCorrectionRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_ApplyBaselineCorrection, null, options, request);
    }

    /// <summary>
    /// Blocking form of ApplyTimestepReduction, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ApplyTimestepReductionResponse ApplyTimestepReduction(global::MotionServiceDefinition.ApplyTimestepReductionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ApplyTimestepReduction(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ApplyTimestepReductionResponse ApplyTimestepReduction(global::MotionServiceDefinition.ApplyTimestepReductionRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_ApplyTimestepReduction, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ApplyTimestepReductionResponse> ApplyTimestepReductionAsync(global::MotionServiceDefinition.ApplyTimestepReductionRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ApplyTimestepReductionAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous ApplyTimestepReduction with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ApplyTimestepReductionResponse> ApplyTimestepReductionAsync(global::MotionServiceDefinition.ApplyTimestepReductionRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_ApplyTimestepReduction, null, options, request);
    }

    /// <summary>
    /// Blocking form of GetMotionPairInfo, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionPairInfoResponse GetMotionPairInfo(global::MotionServiceDefinition.GetMotionPairInfoRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionPairInfo(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionPairInfoResponse GetMotionPairInfo(global::MotionServiceDefinition.GetMotionPairInfoRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GetMotionPairInfo, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionPairInfoResponse> GetMotionPairInfoAsync(global::MotionServiceDefinition.GetMotionPairInfoRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionPairInfoAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous GetMotionPairInfo with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionPairInfoResponse> GetMotionPairInfoAsync(global::MotionServiceDefinition.GetMotionPairInfoRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetMotionPairInfo, null, options, request);
    }

    /// <summary>
    /// Blocking form of GetMotionPairProperties, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionPairPropertiesResponse GetMotionPairProperties(global::MotionServiceDefinition.GetMotionPairPropertiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionPairProperties(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionPairPropertiesResponse GetMotionPairProperties(global::MotionServiceDefinition.GetMotionPairPropertiesRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GetMotionPairProperties, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionPairPropertiesResponse> GetMotionPairPropertiesAsync(global::MotionServiceDefinition.GetMotionPairPropertiesRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionPairPropertiesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous GetMotionPairProperties with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionPairPropertiesResponse> GetMotionPairPropertiesAsync(global::MotionServiceDefinition.GetMotionPairPropertiesRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetMotionPairProperties, null, options, request);
    }

    /// <summary>
    /// Blocking form of GetMotionPairGeometricMeanSpectrum, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse GetMotionPairGeometricMeanSpectrum(global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionPairGeometricMeanSpectrum(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse GetMotionPairGeometricMeanSpectrum(global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GetMotionPairGeometricMeanSpectrum, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse> GetMotionPairGeometricMeanSpectrumAsync(global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionPairGeometricMeanSpectrumAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous GetMotionPairGeometricMeanSpectrum with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse> GetMotionPairGeometricMeanSpectrumAsync(global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetMotionPairGeometricMeanSpectrum, null, options, request);
    }

    /// <summary>
    /// Blocking form of GetMotionPairEffectiveAmplitudeSpectrum, forwarding to the CallOptions
    /// overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse GetMotionPairEffectiveAmplitudeSpectrum(global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionPairEffectiveAmplitudeSpectrum(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse GetMotionPairEffectiveAmplitudeSpectrum(global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_GetMotionPairEffectiveAmplitudeSpectrum, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse> GetMotionPairEffectiveAmplitudeSpectrumAsync(global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return GetMotionPairEffectiveAmplitudeSpectrumAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous GetMotionPairEffectiveAmplitudeSpectrum with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse> GetMotionPairEffectiveAmplitudeSpectrumAsync(global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_GetMotionPairEffectiveAmplitudeSpectrum, null, options, request);
    }

    /// <summary>
    /// Blocking form of ScaleMotionPairToG, returning the ScaleMotionPairResponse type it shares
    /// with ScaleMotionPairBy.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ScaleMotionPairResponse ScaleMotionPairToG(global::MotionServiceDefinition.ScaleMotionPairToGRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ScaleMotionPairToG(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ScaleMotionPairResponse ScaleMotionPairToG(global::MotionServiceDefinition.ScaleMotionPairToGRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_ScaleMotionPairToG, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ScaleMotionPairResponse> ScaleMotionPairToGAsync(global::MotionServiceDefinition.ScaleMotionPairToGRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ScaleMotionPairToGAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    /// <summary>
    /// Asynchronous ScaleMotionPairToG with explicit options.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ScaleMotionPairResponse> ScaleMotionPairToGAsync(global::MotionServiceDefinition.ScaleMotionPairToGRequest request, grpc::CallOptions options)
    {
      return CallInvoker.AsyncUnaryCall(__Method_ScaleMotionPairToG, null, options, request);
    }

    /// <summary>
    /// Blocking form of ScaleMotionPairBy, forwarding to the CallOptions overload.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ScaleMotionPairResponse ScaleMotionPairBy(global::MotionServiceDefinition.ScaleMotionPairByRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ScaleMotionPairBy(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual global::MotionServiceDefinition.ScaleMotionPairResponse ScaleMotionPairBy(global::MotionServiceDefinition.ScaleMotionPairByRequest request, grpc::CallOptions options)
    {
      return CallInvoker.BlockingUnaryCall(__Method_ScaleMotionPairBy, null, options, request);
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ScaleMotionPairResponse> ScaleMotionPairByAsync(global::MotionServiceDefinition.ScaleMotionPairByRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default)
    {
      return ScaleMotionPairByAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
    }
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    public virtual grpc::AsyncUnaryCall<global::MotionServiceDefinition.ScaleMotionPairResponse> ScaleMotionPairByAsync(global::MotionServiceDefinition.ScaleMotionPairByRequest request, grpc::CallOptions options)
    {
      // Asynchronous ScaleMotionPairBy, the last client call; like the others, it adds nothing
      // beyond selecting the descriptor.
      return CallInvoker.AsyncUnaryCall(__Method_ScaleMotionPairBy, null, options, request);
    }
    /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
    protected override MotionServiceClient NewInstance(ClientBaseConfiguration configuration)
    {
      // Called by ClientBase when it derives a client from this one with a changed configuration,
      // for example another host or added interceptors. The new client keeps the same descriptors
      // and differs only in how its calls are invoked.
      return new MotionServiceClient(configuration);
    }
  }

  /// <summary>Creates service definition that can be registered with a server</summary>
  /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  public static grpc::ServerServiceDefinition BindService(MotionServiceBase serviceImpl)
  {
    // Builds a server definition that maps each of the 29 descriptors to the matching method of
    // serviceImpl, then freezes it with Build. Each method group is turned into a delegate on
    // serviceImpl, so this overload needs a non-null implementation. Methods left without an
    // override are still bound and answer Unimplemented. Only the binder overload below accepts
    // null.
    return grpc::ServerServiceDefinition.CreateBuilder()
        .AddMethod(__Method_ListMotionDirectories, serviceImpl.ListMotionDirectories)
        .AddMethod(__Method_AddMotionDirectory, serviceImpl.AddMotionDirectory)
        .AddMethod(__Method_RemoveMotionDirectory, serviceImpl.RemoveMotionDirectory)
        .AddMethod(__Method_RefreshMotionsList, serviceImpl.RefreshMotionsList)
        .AddMethod(__Method_ListMotions, serviceImpl.ListMotions)
        .AddMethod(__Method_SetMotionSelection, serviceImpl.SetMotionSelection)
        .AddMethod(__Method_ListMotionPairs, serviceImpl.ListMotionPairs)
        .AddMethod(__Method_SetMotionPairSelection, serviceImpl.SetMotionPairSelection)
        .AddMethod(__Method_ListMotionTriplets, serviceImpl.ListMotionTriplets)
        .AddMethod(__Method_SetMotionTripletSelection, serviceImpl.SetMotionTripletSelection)
        .AddMethod(__Method_SelectAllMotions, serviceImpl.SelectAllMotions)
        .AddMethod(__Method_DeselectAllMotions, serviceImpl.DeselectAllMotions)
        .AddMethod(__Method_SelectAllMotionsInDirectory, serviceImpl.SelectAllMotionsInDirectory)
        .AddMethod(__Method_DeselectAllMotionsInDirectory, serviceImpl.DeselectAllMotionsInDirectory)
        .AddMethod(__Method_GetMotionProperties, serviceImpl.GetMotionProperties)
        .AddMethod(__Method_ScaleMotionToG, serviceImpl.ScaleMotionToG)
        .AddMethod(__Method_ScaleMotionBy, serviceImpl.ScaleMotionBy)
        .AddMethod(__Method_GetMotionTimeHistoryTable, serviceImpl.GetMotionTimeHistoryTable)
        .AddMethod(__Method_GetMotionSpectralDataTables, serviceImpl.GetMotionSpectralDataTables)
        .AddMethod(__Method_EstimateKappaFromBoundingFrequencies, serviceImpl.EstimateKappaFromBoundingFrequencies)
        .AddMethod(__Method_EstimateKappaFromConstantIntercept, serviceImpl.EstimateKappaFromConstantIntercept)
        .AddMethod(__Method_ApplyBaselineCorrection, serviceImpl.ApplyBaselineCorrection)
        .AddMethod(__Method_ApplyTimestepReduction, serviceImpl.ApplyTimestepReduction)
        .AddMethod(__Method_GetMotionPairInfo, serviceImpl.GetMotionPairInfo)
        .AddMethod(__Method_GetMotionPairProperties, serviceImpl.GetMotionPairProperties)
        .AddMethod(__Method_GetMotionPairGeometricMeanSpectrum, serviceImpl.GetMotionPairGeometricMeanSpectrum)
        .AddMethod(__Method_GetMotionPairEffectiveAmplitudeSpectrum, serviceImpl.GetMotionPairEffectiveAmplitudeSpectrum)
        .AddMethod(__Method_ScaleMotionPairToG, serviceImpl.ScaleMotionPairToG)
        .AddMethod(__Method_ScaleMotionPairBy, serviceImpl.ScaleMotionPairBy).Build();
  }

  /// <summary>Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.</summary>
  /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
  /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("grpc_csharp_plugin", null)]
  public static void BindService(grpc::ServiceBinderBase serviceBinder, MotionServiceBase serviceImpl)
  {
    // Registers ListMotionDirectories with the binder. When serviceImpl is null, a null handler is
    // passed, so the binder learns the method's path and marshallers without any implementation
    // behind it.
    serviceBinder.AddMethod(__Method_ListMotionDirectories, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.ListMotionDirectoriesRequest, global::MotionServiceDefinition.ListMotionDirectoriesResponse>(serviceImpl.ListMotionDirectories));
    // Registers AddMotionDirectory. The explicit UnaryServerMethod type pins the request and
    // response types to the ones in its descriptor.
    serviceBinder.AddMethod(__Method_AddMotionDirectory, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.AddMotionDirectoryRequest, global::MotionServiceDefinition.AddMotionDirectoryResponse>(serviceImpl.AddMotionDirectory));
    // Registers RemoveMotionDirectory, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_RemoveMotionDirectory, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.RemoveMotionDirectoryRequest, global::MotionServiceDefinition.RemoveMotionDirectoryResponse>(serviceImpl.RemoveMotionDirectory));
    // Registers RefreshMotionsList, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_RefreshMotionsList, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.RefreshMotionsListRequest, global::MotionServiceDefinition.RefreshMotionsListResponse>(serviceImpl.RefreshMotionsList));
    // Registers ListMotions, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_ListMotions, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.ListMotionsRequest, global::MotionServiceDefinition.ListMotionsResponse>(serviceImpl.ListMotions));
    // Registers SetMotionSelection, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_SetMotionSelection, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.SetMotionSelectionRequest, global::MotionServiceDefinition.SetMotionSelectionResponse>(serviceImpl.SetMotionSelection));
    // Registers ListMotionPairs, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_ListMotionPairs, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.ListMotionPairsRequest, global::MotionServiceDefinition.ListMotionPairsResponse>(serviceImpl.ListMotionPairs));
    // Registers SetMotionPairSelection, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_SetMotionPairSelection, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.SetMotionPairSelectionRequest, global::MotionServiceDefinition.SetMotionPairSelectionResponse>(serviceImpl.SetMotionPairSelection));
    // Registers ListMotionTriplets, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_ListMotionTriplets, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.ListMotionTripletsRequest, global::MotionServiceDefinition.ListMotionTripletsResponse>(serviceImpl.ListMotionTriplets));
    // Registers SetMotionTripletSelection, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_SetMotionTripletSelection, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.SetMotionTripletSelectionRequest, global::MotionServiceDefinition.SetMotionTripletSelectionResponse>(serviceImpl.SetMotionTripletSelection));
    // Registers SelectAllMotions, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_SelectAllMotions, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.SelectAllMotionsRequest, global::MotionServiceDefinition.SelectAllMotionsResponse>(serviceImpl.SelectAllMotions));
    // Registers DeselectAllMotions, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_DeselectAllMotions, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.DeselectAllMotionsRequest, global::MotionServiceDefinition.DeselectAllMotionsResponse>(serviceImpl.DeselectAllMotions));
    // Registers SelectAllMotionsInDirectory, or only its descriptor when no implementation is
    // given.
    serviceBinder.AddMethod(__Method_SelectAllMotionsInDirectory, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.SelectAllMotionsInDirectoryRequest, global::MotionServiceDefinition.SelectAllMotionsInDirectoryResponse>(serviceImpl.SelectAllMotionsInDirectory));
    // Registers DeselectAllMotionsInDirectory, or only its descriptor when no implementation is
    // given.
    serviceBinder.AddMethod(__Method_DeselectAllMotionsInDirectory, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest, global::MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse>(serviceImpl.DeselectAllMotionsInDirectory));
    // Registers GetMotionProperties, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_GetMotionProperties, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.GetMotionPropertiesRequest, global::MotionServiceDefinition.GetMotionPropertiesResponse>(serviceImpl.GetMotionProperties));
    // Registers ScaleMotionToG; its delegate type names ScaleMotionResponse, the same response
    // type as the next registration.
    serviceBinder.AddMethod(__Method_ScaleMotionToG, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.ScaleMotionToGRequest, global::MotionServiceDefinition.ScaleMotionResponse>(serviceImpl.ScaleMotionToG));
    // Registers ScaleMotionBy, which shares ScaleMotionResponse with ScaleMotionToG but is bound
    // under its own path.
    serviceBinder.AddMethod(__Method_ScaleMotionBy, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.ScaleMotionByRequest, global::MotionServiceDefinition.ScaleMotionResponse>(serviceImpl.ScaleMotionBy));
    // Registers GetMotionTimeHistoryTable, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_GetMotionTimeHistoryTable, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.GetMotionTimeHistoryTableRequest, global::MotionServiceDefinition.GetMotionTimeHistoryTableResponse>(serviceImpl.GetMotionTimeHistoryTable));
    // Registers GetMotionSpectralDataTables, or only its descriptor when no implementation is
    // given.
    serviceBinder.AddMethod(__Method_GetMotionSpectralDataTables, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.GetMotionSpectralDataTablesRequest, global::MotionServiceDefinition.GetMotionSpectralDataTablesResponse>(serviceImpl.GetMotionSpectralDataTables));
    // Registers EstimateKappaFromBoundingFrequencies, whose delegate returns the shared
    // EstimateKappaResponse.
    serviceBinder.AddMethod(__Method_EstimateKappaFromBoundingFrequencies, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest, global::MotionServiceDefinition.EstimateKappaResponse>(serviceImpl.EstimateKappaFromBoundingFrequencies));
    // Registers EstimateKappaFromConstantIntercept, which returns the same EstimateKappaResponse
    // type as the previous registration.
    serviceBinder.AddMethod(__Method_EstimateKappaFromConstantIntercept, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest, global::MotionServiceDefinition.EstimateKappaResponse>(serviceImpl.EstimateKappaFromConstantIntercept));
    // Registers ApplyBaselineCorrection, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_ApplyBaselineCorrection, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.ApplyBaselineCorrectionRequest, global::MotionServiceDefinition.ApplyBaselineCorrectionResponse>(serviceImpl.ApplyBaselineCorrection));
    // Registers ApplyTimestepReduction, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_ApplyTimestepReduction, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.ApplyTimestepReductionRequest, global::MotionServiceDefinition.ApplyTimestepReductionResponse>(serviceImpl.ApplyTimestepReduction));
    // Registers GetMotionPairInfo, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_GetMotionPairInfo, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.GetMotionPairInfoRequest, global::MotionServiceDefinition.GetMotionPairInfoResponse>(serviceImpl.GetMotionPairInfo));
    // Registers GetMotionPairProperties, or only its descriptor when no implementation is given.
    serviceBinder.AddMethod(__Method_GetMotionPairProperties, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.GetMotionPairPropertiesRequest, global::MotionServiceDefinition.GetMotionPairPropertiesResponse>(serviceImpl.GetMotionPairProperties));
    // Registers GetMotionPairGeometricMeanSpectrum, or only its descriptor when no implementation
    // is given.
    serviceBinder.AddMethod(__Method_GetMotionPairGeometricMeanSpectrum, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest, global::MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse>(serviceImpl.GetMotionPairGeometricMeanSpectrum));
    // Registers GetMotionPairEffectiveAmplitudeSpectrum, or only its descriptor when no
    // implementation is given.
    serviceBinder.AddMethod(__Method_GetMotionPairEffectiveAmplitudeSpectrum, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest, global::MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse>(serviceImpl.GetMotionPairEffectiveAmplitudeSpectrum));
    // Registers ScaleMotionPairToG, whose delegate returns the ScaleMotionPairResponse type shared
    // with ScaleMotionPairBy.
    serviceBinder.AddMethod(__Method_ScaleMotionPairToG, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.ScaleMotionPairToGRequest, global::MotionServiceDefinition.ScaleMotionPairResponse>(serviceImpl.ScaleMotionPairToG));
    // Registers ScaleMotionPairBy, the last of the 29 registrations. These match the 29 AddMethod
    // calls in the builder overload one for one, so a method added to one overload has to be added
    // to the other as well.
    serviceBinder.AddMethod(__Method_ScaleMotionPairBy, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::MotionServiceDefinition.ScaleMotionPairByRequest, global::MotionServiceDefinition.ScaleMotionPairResponse>(serviceImpl.ScaleMotionPairBy));
  }

}
#endregion
}
#endregion
