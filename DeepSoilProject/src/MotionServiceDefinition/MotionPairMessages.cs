using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace MotionServiceDefinition
{
    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class GetMotionPairPropertiesRequest : IMessage<GetMotionPairPropertiesRequest>, IMessage, IEquatable<GetMotionPairPropertiesRequest>, IDeepCloneable<GetMotionPairPropertiesRequest>, IBufferMessage
    {
        private static readonly MessageParser<GetMotionPairPropertiesRequest> _parser =
            new MessageParser<GetMotionPairPropertiesRequest>(() => new GetMotionPairPropertiesRequest());

        private UnknownFieldSet _unknownFields;

        public const int PairIdFieldNumber = 1;
        private string pairId_ = "";

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<GetMotionPairPropertiesRequest> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => MotionServiceReflection.Descriptor.MessageTypes[51];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMotionPairPropertiesRequest()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMotionPairPropertiesRequest(GetMotionPairPropertiesRequest other) : this()
        {
            pairId_ = other.pairId_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMotionPairPropertiesRequest Clone() => new GetMotionPairPropertiesRequest(this);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string PairId
        {
            get => pairId_;
            set => pairId_ = ProtoPreconditions.CheckNotNull(value, "value");
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other) => Equals(other as GetMotionPairPropertiesRequest);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(GetMotionPairPropertiesRequest other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (PairId != other.PairId) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (PairId.Length != 0) hash ^= PairId.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString() => JsonFormatter.ToDiagnosticString(this);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (PairId.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(PairId);
            }
            _unknownFields?.WriteTo(ref output);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (PairId.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(PairId);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(GetMotionPairPropertiesRequest other)
        {
            if (other == null) return;
            if (other.PairId.Length != 0) PairId = other.PairId;
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 10:
                        PairId = input.ReadString();
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }

    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class GetMotionPairPropertiesResponse : IMessage<GetMotionPairPropertiesResponse>, IMessage, IEquatable<GetMotionPairPropertiesResponse>, IDeepCloneable<GetMotionPairPropertiesResponse>, IBufferMessage
    {
        private static readonly MessageParser<GetMotionPairPropertiesResponse> _parser =
            new MessageParser<GetMotionPairPropertiesResponse>(() => new GetMotionPairPropertiesResponse());

        private UnknownFieldSet _unknownFields;

        public const int SuccessFieldNumber = 1;
        private bool success_;

        public const int ErrorMessageFieldNumber = 2;
        private string errorMessage_ = "";

        public const int PairIdFieldNumber = 3;
        private string pairId_ = "";

        public const int MotionH1NameFieldNumber = 4;
        private string motionH1Name_ = "";

        public const int MotionH2NameFieldNumber = 5;
        private string motionH2Name_ = "";

        public const int H1PropertiesFieldNumber = 6;
        private MotionProperties h1Properties_;

        public const int H2PropertiesFieldNumber = 7;
        private MotionProperties h2Properties_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<GetMotionPairPropertiesResponse> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => MotionServiceReflection.Descriptor.MessageTypes[52];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMotionPairPropertiesResponse()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMotionPairPropertiesResponse(GetMotionPairPropertiesResponse other) : this()
        {
            success_ = other.success_;
            errorMessage_ = other.errorMessage_;
            pairId_ = other.pairId_;
            motionH1Name_ = other.motionH1Name_;
            motionH2Name_ = other.motionH2Name_;
            h1Properties_ = other.h1Properties_?.Clone();
            h2Properties_ = other.h2Properties_?.Clone();
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMotionPairPropertiesResponse Clone() => new GetMotionPairPropertiesResponse(this);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Success
        {
            get => success_;
            set => success_ = value;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string ErrorMessage
        {
            get => errorMessage_;
            set => errorMessage_ = ProtoPreconditions.CheckNotNull(value, "value");
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string PairId
        {
            get => pairId_;
            set => pairId_ = ProtoPreconditions.CheckNotNull(value, "value");
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string MotionH1Name
        {
            get => motionH1Name_;
            set => motionH1Name_ = ProtoPreconditions.CheckNotNull(value, "value");
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string MotionH2Name
        {
            get => motionH2Name_;
            set => motionH2Name_ = ProtoPreconditions.CheckNotNull(value, "value");
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public MotionProperties H1Properties
        {
            get => h1Properties_;
            set => h1Properties_ = value;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public MotionProperties H2Properties
        {
            get => h2Properties_;
            set => h2Properties_ = value;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other) => Equals(other as GetMotionPairPropertiesResponse);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(GetMotionPairPropertiesResponse other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (Success != other.Success) return false;
            if (ErrorMessage != other.ErrorMessage) return false;
            if (PairId != other.PairId) return false;
            if (MotionH1Name != other.MotionH1Name) return false;
            if (MotionH2Name != other.MotionH2Name) return false;
            if (!Equals(H1Properties, other.H1Properties)) return false;
            if (!Equals(H2Properties, other.H2Properties)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (Success) hash ^= Success.GetHashCode();
            if (ErrorMessage.Length != 0) hash ^= ErrorMessage.GetHashCode();
            if (PairId.Length != 0) hash ^= PairId.GetHashCode();
            if (MotionH1Name.Length != 0) hash ^= MotionH1Name.GetHashCode();
            if (MotionH2Name.Length != 0) hash ^= MotionH2Name.GetHashCode();
            if (h1Properties_ != null) hash ^= H1Properties.GetHashCode();
            if (h2Properties_ != null) hash ^= H2Properties.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString() => JsonFormatter.ToDiagnosticString(this);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (Success)
            {
                output.WriteRawTag(8);
                output.WriteBool(Success);
            }
            if (ErrorMessage.Length != 0)
            {
                output.WriteRawTag(18);
                output.WriteString(ErrorMessage);
            }
            if (PairId.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(PairId);
            }
            if (MotionH1Name.Length != 0)
            {
                output.WriteRawTag(34);
                output.WriteString(MotionH1Name);
            }
            if (MotionH2Name.Length != 0)
            {
                output.WriteRawTag(42);
                output.WriteString(MotionH2Name);
            }
            if (h1Properties_ != null)
            {
                output.WriteRawTag(50);
                output.WriteMessage(H1Properties);
            }
            if (h2Properties_ != null)
            {
                output.WriteRawTag(58);
                output.WriteMessage(H2Properties);
            }
            _unknownFields?.WriteTo(ref output);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (Success) size += 1 + 1;
            if (ErrorMessage.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(ErrorMessage);
            if (PairId.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(PairId);
            if (MotionH1Name.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(MotionH1Name);
            if (MotionH2Name.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(MotionH2Name);
            if (h1Properties_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(H1Properties);
            if (h2Properties_ != null) size += 1 + CodedOutputStream.ComputeMessageSize(H2Properties);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(GetMotionPairPropertiesResponse other)
        {
            if (other == null) return;
            if (other.Success) Success = other.Success;
            if (other.ErrorMessage.Length != 0) ErrorMessage = other.ErrorMessage;
            if (other.PairId.Length != 0) PairId = other.PairId;
            if (other.MotionH1Name.Length != 0) MotionH1Name = other.MotionH1Name;
            if (other.MotionH2Name.Length != 0) MotionH2Name = other.MotionH2Name;
            if (other.h1Properties_ != null)
            {
                if (h1Properties_ == null) H1Properties = new MotionProperties();
                H1Properties.MergeFrom(other.H1Properties);
            }
            if (other.h2Properties_ != null)
            {
                if (h2Properties_ == null) H2Properties = new MotionProperties();
                H2Properties.MergeFrom(other.H2Properties);
            }
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 8:
                        Success = input.ReadBool();
                        break;
                    case 18:
                        ErrorMessage = input.ReadString();
                        break;
                    case 26:
                        PairId = input.ReadString();
                        break;
                    case 34:
                        MotionH1Name = input.ReadString();
                        break;
                    case 42:
                        MotionH2Name = input.ReadString();
                        break;
                    case 50:
                        if (h1Properties_ == null) H1Properties = new MotionProperties();
                        input.ReadMessage(H1Properties);
                        break;
                    case 58:
                        if (h2Properties_ == null) H2Properties = new MotionProperties();
                        input.ReadMessage(H2Properties);
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }

    [DebuggerDisplay("{ToString(),nq}")]
    public sealed class GetMotionPairGeometricMeanSpectrumRequest : IMessage<GetMotionPairGeometricMeanSpectrumRequest>, IMessage, IEquatable<GetMotionPairGeometricMeanSpectrumRequest>, IDeepCloneable<GetMotionPairGeometricMeanSpectrumRequest>, IBufferMessage
    {
        private static readonly MessageParser<GetMotionPairGeometricMeanSpectrumRequest> _parser =
            new MessageParser<GetMotionPairGeometricMeanSpectrumRequest>(() => new GetMotionPairGeometricMeanSpectrumRequest());

        private UnknownFieldSet _unknownFields;

        public const int PairIdFieldNumber = 1;
        private string pairId_ = "";

        public const int SpectralTypeFieldNumber = 2;
        private GeometricMeanSpectralType spectralType_;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageParser<GetMotionPairGeometricMeanSpectrumRequest> Parser => _parser;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public static MessageDescriptor Descriptor => MotionServiceReflection.Descriptor.MessageTypes[53];

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        MessageDescriptor IMessage.Descriptor => Descriptor;

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMotionPairGeometricMeanSpectrumRequest()
        {
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMotionPairGeometricMeanSpectrumRequest(GetMotionPairGeometricMeanSpectrumRequest other) : this()
        {
            pairId_ = other.pairId_;
            spectralType_ = other.spectralType_;
            _unknownFields = UnknownFieldSet.Clone(other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GetMotionPairGeometricMeanSpectrumRequest Clone() => new GetMotionPairGeometricMeanSpectrumRequest(this);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public string PairId
        {
            get => pairId_;
            set => pairId_ = ProtoPreconditions.CheckNotNull(value, "value");
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public GeometricMeanSpectralType SpectralType
        {
            get => spectralType_;
            set => spectralType_ = value;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override bool Equals(object other) => Equals(other as GetMotionPairGeometricMeanSpectrumRequest);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public bool Equals(GetMotionPairGeometricMeanSpectrumRequest other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(other, this)) return true;
            if (PairId != other.PairId) return false;
            if (SpectralType != other.SpectralType) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (PairId.Length != 0) hash ^= PairId.GetHashCode();
            if (SpectralType != default(GeometricMeanSpectralType)) hash ^= SpectralType.GetHashCode();
            if (_unknownFields != null) hash ^= _unknownFields.GetHashCode();
            return hash;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public override string ToString() => JsonFormatter.ToDiagnosticString(this);

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void WriteTo(CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalWriteTo(ref WriteContext output)
        {
            if (PairId.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(PairId);
            }
            if (SpectralType != default(GeometricMeanSpectralType))
            {
                output.WriteRawTag(16);
                output.WriteEnum((int)SpectralType);
            }
            _unknownFields?.WriteTo(ref output);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (PairId.Length != 0) size += 1 + CodedOutputStream.ComputeStringSize(PairId);
            if (SpectralType != default(GeometricMeanSpectralType)) size += 1 + CodedOutputStream.ComputeEnumSize((int)SpectralType);
            if (_unknownFields != null) size += _unknownFields.CalculateSize();
            return size;
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(GetMotionPairGeometricMeanSpectrumRequest other)
        {
            if (other == null) return;
            if (other.PairId.Length != 0) PairId = other.PairId;
            if (other.SpectralType != default(GeometricMeanSpectralType)) SpectralType = other.SpectralType;
            _unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        public void MergeFrom(CodedInputStream input)
        {
            input.ReadRawMessage(this);
        }

        [DebuggerNonUserCode]
        [GeneratedCode("protoc", null)]
        void IBufferMessage.InternalMergeFrom(ref ParseContext input)
        {
            uint tag;
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    case 10:
                        PairId = input.ReadString();
                        break;
                    case 16:
                        SpectralType = (GeometricMeanSpectralType)input.ReadEnum();
                        break;
                    default:
                        _unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                        break;
                }
            }
        }
    }
}
