/*
 * Carries a borehole import request over protobuf. ImportBoreholesRequest holds a model id, a
 * project id, an optional source, a list of BoreholeImportSpec entries and five options. Each
 * BoreholeImportSpec pairs a borehole id with an optional GroundwaterSelection. Both types follow
 * the Google.Protobuf proto3 pattern: the public WriteTo and MergeFrom(CodedInputStream) hand off
 * to the IBufferMessage methods, which write or read fields by wire tag, and CalculateSize has to
 * agree byte for byte with what InternalWriteTo emits. Fields at their default (empty string, zero
 * enum, false, null message) are skipped on the wire and in hashing, so an absent field and a
 * default one look the same after a round trip. Tags the code does not recognize are kept in an
 * UnknownFieldSet and written back out, so extra data survives a read-and-write pass.
 */
using System;

namespace RSLogServiceDefinition
{
    /// <summary>
    /// Holds one borehole to import: a string id and an optional nested GroundwaterSelection, where
    /// null means absent rather than empty. The debugger shows the JSON text that ToString
    /// produces.
    /// </summary>
    [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class BoreholeImportSpec : global::Google.Protobuf.IMessage<BoreholeImportSpec>, global::Google.Protobuf.IMessage, global::System.IEquatable<BoreholeImportSpec>, global::Google.Protobuf.IDeepCloneable<BoreholeImportSpec>, global::Google.Protobuf.IBufferMessage
    {
        /// <summary>
        /// Tags read by InternalMergeFrom that match no known field are stored here and re-emitted
        /// by InternalWriteTo. It stays null until the first such tag arrives, and every method
        /// checks for null before using it.
        /// </summary>
        private global::Google.Protobuf.UnknownFieldSet _unknownFields;

        /// <summary>
        /// A wire tag is (number &lt;&lt; 3) | wire type, so field 1 as a length-delimited string
        /// gives tag 10 and field 2 as a nested message gives tag 18.
        /// </summary>
        public const int BoreholeIdFieldNumber = 1;
        public const int GroundwaterFieldNumber = 2;

        /// <summary>
        /// Null means the field was never set. InternalWriteTo, CalculateSize and GetHashCode test
        /// this backing field rather than the property.
        /// </summary>
        private GroundwaterSelection groundwater_;
        /// <summary>
        /// Starts as the empty string rather than null, so the Length checks elsewhere need no null
        /// guard, and the setter keeps it that way.
        /// </summary>
        private string boreholeId_ = "";

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static global::Google.Protobuf.MessageParser<BoreholeImportSpec> Parser
        {
            get { return _parser; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor
        {
            // The descriptor is looked up by position in the file's message list, so index 18
            // stays correct only while that order holds.
            get { return RSLogServiceReflection.Descriptor.MessageTypes[18]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public BoreholeImportSpec()
        {

        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public BoreholeImportSpec(BoreholeImportSpec other) : this()
        {
            boreholeId_ = other.boreholeId_;
            groundwater_ = other.groundwater_ != null ? other.groundwater_.Clone() : null;
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public BoreholeImportSpec Clone()
        {
            return new BoreholeImportSpec(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string BoreholeId
        {
            get { return boreholeId_; }
            set
            {
                // Null is rejected with an ArgumentNullException, which keeps boreholeId_
                // non-null; assign "" to clear the id.
                boreholeId_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public GroundwaterSelection Groundwater
        {
            get { return groundwater_; }
            set
            {
                // There is no null check here: assigning null clears the nested message, which is
                // then left out of the wire output and the hash.
                groundwater_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as BoreholeImportSpec);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(BoreholeImportSpec other)
        {
            // Two cheap reference checks come first, then the fields are compared. object.Equals
            // counts two null nested messages as equal and a null against a non-null as unequal.
            // Unknown fields take part too, so two specs that differ only in unrecognized data are
            // unequal.
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            if (BoreholeId != other.BoreholeId) return false;
            if (!object.Equals(Groundwater, other.Groundwater)) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            // Starts at 1 and XORs in the hash of each non-default field. Skipping the empty id
            // and a null nested message keeps the hash consistent with Equals, where those
            // defaults compare equal.
            int hash = 1;
            if (BoreholeId.Length != 0) hash ^= BoreholeId.GetHashCode();
            if (groundwater_ != null) hash ^= Groundwater.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            // Produces a JSON rendering for diagnostics, which the DebuggerDisplay attribute also
            // shows.
            return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(global::Google.Protobuf.CodedOutputStream output)
        {
            // Goes through the buffer-based writer, which calls InternalWriteTo below.
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output)
        {
            // Proto3 omits defaults, so an empty id writes nothing. For the id "BH-1" the output
            // is tag byte 10, length byte 4, then the four UTF-8 bytes: six bytes in all.
            if (BoreholeId.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(BoreholeId);
            }
            if (groundwater_ != null)
            {
                output.WriteRawTag(18);
                output.WriteMessage(Groundwater);
            }
            if (_unknownFields != null)
            {
                // Unknown fields are written after the known ones, so their bytes are kept but not
                // necessarily their original position in the stream.
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            // Must mirror InternalWriteTo branch for branch. Each known field adds 1 for its
            // single-byte tag, plus the length prefix and the payload, so the "BH-1" example gives
            // 1 + (1 + 4) = 6.
            int size = 0;
            if (BoreholeId.Length != 0)
            {
                size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeStringSize(BoreholeId);
            }
            if (groundwater_ != null)
            {
                // ComputeMessageSize includes the nested message's length prefix, which matches
                // the prefix WriteMessage writes.
                size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeMessageSize(Groundwater);
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(BoreholeImportSpec other)
        {
            // Merging a null message does nothing.
            if (other == null)
            {
                return;
            }
            // A non-empty id in other overwrites this one, and an empty id leaves this one
            // unchanged, so a merge can never clear the id back to empty.
            if (other.BoreholeId.Length != 0)
            {
                BoreholeId = other.BoreholeId;
            }
            if (other.groundwater_ != null)
            {
                // The nested message is merged field by field rather than replaced. An empty
                // instance is created first if this side had none, and other's instance is never
                // stored here.
                if (groundwater_ == null)
                {
                    Groundwater = new GroundwaterSelection();
                }
                Groundwater.MergeFrom(other.Groundwater);
            }
            // Unknown fields from other are added to this side's set.
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(global::Google.Protobuf.CodedInputStream input)
        {
            // Delegates to InternalMergeFrom through the buffer-based parser. Values already
            // present are merged into, not cleared first.
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input)
        {
            uint tag;
            // ReadTag returns 0 at the end of this message's data, which ends the loop. A field
            // may appear more than once, and for the string the last value read wins.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    // Any tag not listed here is stored as an unknown field instead of failing the
                    // parse. That includes a known field number that arrives with an unexpected
                    // wire type, for example tag 8.
                    default:
                        {
                            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                            break;
                        }
                    case 10:
                        {
                            BoreholeId = input.ReadString();
                            break;
                        }
                    case 18:
                        {
                            // A second occurrence of tag 18 merges into the message already read
                            // rather than replacing it, in line with protobuf's rule for nested
                            // messages that repeat on the wire.
                            if (groundwater_ == null)
                            {
                                Groundwater = new GroundwaterSelection();
                            }
                            input.ReadMessage(Groundwater);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The parser builds each message from this factory, which supplies the empty instance that
        /// incoming bytes are merged into.
        /// </summary>
        private static readonly global::Google.Protobuf.MessageParser<BoreholeImportSpec> _parser = new global::Google.Protobuf.MessageParser<BoreholeImportSpec>(() => new BoreholeImportSpec());
    }

    /// <summary>
    /// Request to import a batch of boreholes. It holds ModelID, ProjectId, an optional RSLogSource
    /// and the Boreholes list, plus four enum options and one bool. Each option is written only
    /// when it is non-zero or true.
    /// </summary>
    [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed class ImportBoreholesRequest : global::Google.Protobuf.IMessage<ImportBoreholesRequest>, global::Google.Protobuf.IMessage, global::System.IEquatable<ImportBoreholesRequest>, global::Google.Protobuf.IDeepCloneable<ImportBoreholesRequest>, global::Google.Protobuf.IBufferMessage
    {
        /// <summary>
        /// Same role as in BoreholeImportSpec: unrecognized tags are kept here and written back
        /// out.
        /// </summary>
        private global::Google.Protobuf.UnknownFieldSet _unknownFields;

        public const int ModelIDFieldNumber = 1;
        public const int SourceFieldNumber = 2;

        private RSLogSource source_;
        private string modelID_ = "";
        /// <summary>
        /// The tags come from the field numbers 1 to 9, not from declaration order. Field 5 as a
        /// varint gives (5 &lt;&lt; 3) | 0 = 40, and field 9 gives 72.
        /// </summary>
        public const int ProjectIdFieldNumber = 3;
        public const int BoreholesFieldNumber = 4;
        public const int UnitMismatchPolicyFieldNumber = 5;
        /// <summary>
        /// Each enum field starts at its zero value, which the serializer treats as unset and never
        /// writes.
        /// </summary>
        private UnitMismatchPolicy unitMismatchPolicy_;
        public const int MultiProfilePolicyFieldNumber = 6;
        private MultiProfilePolicy multiProfilePolicy_;
        public const int AutoProfilePolicyFieldNumber = 7;
        private AutoProfilePolicy autoProfilePolicy_;
        public const int ProfileMergeModeFieldNumber = 8;
        private ProfileMergeMode profileMergeMode_;
        public const int SetMeanProfileFromFirstFieldNumber = 9;
        private bool setMeanProfileFromFirst_;
        private string projectId_ = "";

        /// <summary>
        /// Readonly and never null. There is no setter to replace the list, so callers change its
        /// contents through the Boreholes getter.
        /// </summary>
        private readonly global::Google.Protobuf.Collections.RepeatedField<BoreholeImportSpec> boreholes_ = new global::Google.Protobuf.Collections.RepeatedField<BoreholeImportSpec>();

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static global::Google.Protobuf.MessageParser<ImportBoreholesRequest> Parser
        {
            get { return _parser; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public static global::Google.Protobuf.Reflection.MessageDescriptor Descriptor
        {
            // Index 19 is looked up by position in the file's message list, like
            // BoreholeImportSpec's 18, so it stays correct only while that order holds.
            get { return RSLogServiceReflection.Descriptor.MessageTypes[19]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        global::Google.Protobuf.Reflection.MessageDescriptor global::Google.Protobuf.IMessage.Descriptor
        {
            get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ImportBoreholesRequest()
        {

        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ImportBoreholesRequest(ImportBoreholesRequest other) : this()
        {
            modelID_ = other.modelID_;
            // Deep copy. Source and the unknown fields are cloned. RepeatedField.Clone copies the
            // list and, because BoreholeImportSpec is deep-cloneable, each entry as well. The
            // enums and the bool are plain values.
            source_ = other.source_ != null ? other.source_.Clone() : null;
            projectId_ = other.projectId_;
            boreholes_ = other.boreholes_.Clone();
            unitMismatchPolicy_ = other.unitMismatchPolicy_;
            multiProfilePolicy_ = other.multiProfilePolicy_;
            autoProfilePolicy_ = other.autoProfilePolicy_;
            profileMergeMode_ = other.profileMergeMode_;
            setMeanProfileFromFirst_ = other.setMeanProfileFromFirst_;
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ImportBoreholesRequest Clone()
        {
            return new ImportBoreholesRequest(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string ModelID
        {
            get { return modelID_; }
            set
            {
                modelID_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public RSLogSource Source
        {
            get { return source_; }
            set
            {
                source_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public string ProjectId
        {
            get { return projectId_; }
            set
            {
                projectId_ = global::Google.Protobuf.ProtoPreconditions.CheckNotNull(value, "value");
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public global::Google.Protobuf.Collections.RepeatedField<BoreholeImportSpec> Boreholes
        {
            // Only a getter is exposed: entries are added or removed on this list directly, and
            // the list object itself never changes.
            get { return boreholes_; }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public UnitMismatchPolicy UnitMismatchPolicy
        {
            get { return unitMismatchPolicy_; }
            set
            {
                // Any int cast to the enum is stored as is, including values the enum does not
                // name, and such values are written back unchanged. The same holds for the other
                // three enum properties.
                unitMismatchPolicy_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public MultiProfilePolicy MultiProfilePolicy
        {
            get { return multiProfilePolicy_; }
            set
            {
                multiProfilePolicy_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public AutoProfilePolicy AutoProfilePolicy
        {
            get { return autoProfilePolicy_; }
            set
            {
                autoProfilePolicy_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public ProfileMergeMode ProfileMergeMode
        {
            get { return profileMergeMode_; }
            set
            {
                profileMergeMode_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool SetMeanProfileFromFirst
        {
            get { return setMeanProfileFromFirst_; }
            set
            {
                // Defaults to false. Because false is neither written nor merged, MergeFrom can
                // set this flag to true but never back to false.
                setMeanProfileFromFirst_ = value;
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override bool Equals(object other)
        {
            return Equals(other as ImportBoreholesRequest);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public bool Equals(ImportBoreholesRequest other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }
            // Every field is checked in turn. Boreholes is compared element by element in list
            // order, so the same specs in a different order make two requests unequal.
            if (ModelID != other.ModelID) return false;
            if (!object.Equals(Source, other.Source)) return false;
            if (ProjectId != other.ProjectId) return false;
            if (!boreholes_.Equals(other.boreholes_)) return false;
            if (UnitMismatchPolicy != other.UnitMismatchPolicy) return false;
            if (MultiProfilePolicy != other.MultiProfilePolicy) return false;
            if (AutoProfilePolicy != other.AutoProfilePolicy) return false;
            if (ProfileMergeMode != other.ProfileMergeMode) return false;
            if (SetMeanProfileFromFirst != other.SetMeanProfileFromFirst) return false;
            return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override int GetHashCode()
        {
            int hash = 1;
            if (ModelID.Length != 0) hash ^= ModelID.GetHashCode();
            if (source_ != null) hash ^= Source.GetHashCode();
            if (ProjectId.Length != 0) hash ^= ProjectId.GetHashCode();
            // The list's hash is XORed in without a default check. The enum and bool fields are
            // skipped at their zero value, which keeps the hash consistent with Equals.
            hash ^= boreholes_.GetHashCode();
            if (UnitMismatchPolicy != 0) hash ^= UnitMismatchPolicy.GetHashCode();
            if (MultiProfilePolicy != 0) hash ^= MultiProfilePolicy.GetHashCode();
            if (AutoProfilePolicy != 0) hash ^= AutoProfilePolicy.GetHashCode();
            if (ProfileMergeMode != 0) hash ^= ProfileMergeMode.GetHashCode();
            if (SetMeanProfileFromFirst != false) hash ^= SetMeanProfileFromFirst.GetHashCode();
            if (_unknownFields != null)
            {
                hash ^= _unknownFields.GetHashCode();
            }
            return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public override string ToString()
        {
            return global::Google.Protobuf.JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void WriteTo(global::Google.Protobuf.CodedOutputStream output)
        {
            output.WriteRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void global::Google.Protobuf.IBufferMessage.InternalWriteTo(ref global::Google.Protobuf.WriteContext output)
        {
            if (ModelID.Length != 0)
            {
                output.WriteRawTag(10);
                output.WriteString(ModelID);
            }
            if (source_ != null)
            {
                output.WriteRawTag(18);
                output.WriteMessage(Source);
            }
            if (ProjectId.Length != 0)
            {
                output.WriteRawTag(26);
                output.WriteString(ProjectId);
            }
            // Writes each entry as tag 34, then its length, then its bytes, in list order; an
            // empty list writes nothing. Its place between fields 3 and 5 keeps the output in
            // field-number order.
            boreholes_.WriteTo(ref output, _repeated_boreholes_codec);
            if (UnitMismatchPolicy != 0)
            {
                // Enums go out as varints of their int value. A value of 0 is skipped, so a reader
                // that finds the field absent gets the enum's zero member.
                output.WriteRawTag(40);
                output.WriteEnum((int)UnitMismatchPolicy);
            }
            if (MultiProfilePolicy != 0)
            {
                output.WriteRawTag(48);
                output.WriteEnum((int)MultiProfilePolicy);
            }
            if (AutoProfilePolicy != 0)
            {
                output.WriteRawTag(56);
                output.WriteEnum((int)AutoProfilePolicy);
            }
            if (ProfileMergeMode != 0)
            {
                output.WriteRawTag(64);
                output.WriteEnum((int)ProfileMergeMode);
            }
            if (SetMeanProfileFromFirst != false)
            {
                // A true bool is written as tag 72 followed by the single varint byte 1.
                output.WriteRawTag(72);
                output.WriteBool(SetMeanProfileFromFirst);
            }
            if (_unknownFields != null)
            {
                _unknownFields.WriteTo(ref output);
            }
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public int CalculateSize()
        {
            int size = 0;
            if (ModelID.Length != 0)
            {
                size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeStringSize(ModelID);
            }
            if (source_ != null)
            {
                size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeMessageSize(Source);
            }
            if (ProjectId.Length != 0)
            {
                size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeStringSize(ProjectId);
            }
            // Uses the same codec as InternalWriteTo, so each entry is counted as its tag byte,
            // its length prefix and its own size, and the two methods stay in step.
            size += boreholes_.CalculateSize(_repeated_boreholes_codec);
            if (UnitMismatchPolicy != 0)
            {
                // ComputeEnumSize gives the varint size of the int. A value of 3 costs 1 + 1 = 2
                // bytes, 200 costs 1 + 2 = 3, and a negative value takes 10 bytes for the varint
                // alone.
                size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeEnumSize((int)UnitMismatchPolicy);
            }
            if (MultiProfilePolicy != 0)
            {
                size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeEnumSize((int)MultiProfilePolicy);
            }
            if (AutoProfilePolicy != 0)
            {
                size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeEnumSize((int)AutoProfilePolicy);
            }
            if (ProfileMergeMode != 0)
            {
                size += 1 + global::Google.Protobuf.CodedOutputStream.ComputeEnumSize((int)ProfileMergeMode);
            }
            if (SetMeanProfileFromFirst != false)
            {
                // One tag byte plus one value byte, since true always encodes as the single byte
                // 1.
                size += 1 + 1;
            }
            if (_unknownFields != null)
            {
                size += _unknownFields.CalculateSize();
            }
            return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(ImportBoreholesRequest other)
        {
            if (other == null)
            {
                return;
            }
            if (other.ModelID.Length != 0)
            {
                ModelID = other.ModelID;
            }
            if (other.source_ != null)
            {
                if (source_ == null)
                {
                    Source = new RSLogSource();
                }
                Source.MergeFrom(other.Source);
            }
            if (other.ProjectId.Length != 0)
            {
                ProjectId = other.ProjectId;
            }
            // Entries from other are appended after this request's entries and are not matched by
            // borehole id, so merging the same request twice lists each entry twice.
            boreholes_.Add(other.boreholes_);
            // Each enum overwrites only when other's value is non-zero, so a zero in other never
            // resets a value already set here.
            if (other.UnitMismatchPolicy != 0)
            {
                UnitMismatchPolicy = other.UnitMismatchPolicy;
            }
            if (other.MultiProfilePolicy != 0)
            {
                MultiProfilePolicy = other.MultiProfilePolicy;
            }
            if (other.AutoProfilePolicy != 0)
            {
                AutoProfilePolicy = other.AutoProfilePolicy;
            }
            if (other.ProfileMergeMode != 0)
            {
                ProfileMergeMode = other.ProfileMergeMode;
            }
            if (other.SetMeanProfileFromFirst != false)
            {
                SetMeanProfileFromFirst = other.SetMeanProfileFromFirst;
            }
            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        public void MergeFrom(global::Google.Protobuf.CodedInputStream input)
        {
            // Delegates to InternalMergeFrom below. Existing fields are merged into, and existing
            // list entries are kept.
            input.ReadRawMessage(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCode]
        [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
        void global::Google.Protobuf.IBufferMessage.InternalMergeFrom(ref global::Google.Protobuf.ParseContext input)
        {
            uint tag;
            // Reads tags until ReadTag returns 0 at the end of the message. When a string or enum
            // tag repeats, the last value read wins.
            while ((tag = input.ReadTag()) != 0)
            {
                switch (tag)
                {
                    default:
                        {
                            // Unlisted tags, including known numbers with an unexpected wire type,
                            // are kept as unknown fields rather than rejected.
                            _unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                            break;
                        }
                    case 10:
                        {
                            ModelID = input.ReadString();
                            break;
                        }
                    case 18:
                        {
                            // A repeated tag 18 merges into the Source already read instead of
                            // replacing it.
                            if (source_ == null)
                            {
                                Source = new RSLogSource();
                            }
                            input.ReadMessage(Source);
                            break;
                        }
                    case 26:
                        {
                            ProjectId = input.ReadString();
                            break;
                        }
                    case 34:
                        {
                            // Each tag-34 occurrence parses one BoreholeImportSpec through the
                            // codec and appends it. Entries keep their wire order even when they
                            // are interleaved with other fields.
                            boreholes_.AddEntriesFrom(ref input, _repeated_boreholes_codec);
                            break;
                        }
                    case 40:
                        {
                            // The raw int is cast to the enum with no range check, so a number the
                            // enum does not name is kept rather than dropped or rejected.
                            UnitMismatchPolicy = (UnitMismatchPolicy)input.ReadEnum();
                            break;
                        }
                    case 48:
                        {
                            MultiProfilePolicy = (MultiProfilePolicy)input.ReadEnum();
                            break;
                        }
                    case 56:
                        {
                            AutoProfilePolicy = (AutoProfilePolicy)input.ReadEnum();
                            break;
                        }
                    case 64:
                        {
                            ProfileMergeMode = (ProfileMergeMode)input.ReadEnum();
                            break;
                        }
                    case 72:
                        {
                            // Any non-zero varint reads as true.
                            SetMeanProfileFromFirst = input.ReadBool();
                            break;
                        }
                }
            }
        }

        static readonly global::Google.Protobuf.MessageParser<ImportBoreholesRequest> _parser = new global::Google.Protobuf.MessageParser<ImportBoreholesRequest>(() => new ImportBoreholesRequest());
        /// <summary>
        /// Codec for the Boreholes list: it writes and expects tag 34 (field 4, length-delimited)
        /// and uses BoreholeImportSpec.Parser to build each entry. Its tag has to match case 34 in
        /// InternalMergeFrom.
        /// </summary>
        static readonly global::Google.Protobuf.FieldCodec<BoreholeImportSpec> _repeated_boreholes_codec
            = global::Google.Protobuf.FieldCodec.ForMessage(34, global::RSLogServiceDefinition.BoreholeImportSpec.Parser);
    }
}
