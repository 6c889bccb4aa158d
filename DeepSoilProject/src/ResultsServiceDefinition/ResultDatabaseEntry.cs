/*
 * Represents one results record as a protocol buffers message: a set of string paths, each mostly
 * paired with a boolean flag, plus a motion enum, a repeated list of nested
 * DeconvolutionLayerResultFiles records and three top-of-rock settings. Writing goes from WriteTo
 * into InternalWriteTo, and CalculateSize must predict exactly the bytes that method emits.
 * Reading goes from Parser or MergeFrom(CodedInputStream) into the tag loop in InternalMergeFrom.
 * Proto3 rules hold throughout: empty strings, false, zero and the zero enum value are never
 * written and never overwrite anything in a merge. Unrecognized tags are kept in _unknownFields
 * and written back, compared and hashed with the known fields.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace ResultsServiceDefinition;

/// <summary>
/// The debugger shows each instance through ToString, which produces the JSON diagnostic form
/// rather than the type name.
/// </summary>
[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed class ResultDatabaseEntry : pb::IMessage<ResultDatabaseEntry>, pb::IBufferMessage
{
    /// <summary>
    /// Shared factory-backed parser: each parse starts from a fresh empty instance built by the
    /// lambda and merges the input into it.
    /// </summary>
    private static readonly pb::MessageParser<ResultDatabaseEntry> _parser = new pb::MessageParser<ResultDatabaseEntry>(() => new ResultDatabaseEntry());
    /// <summary>
    /// Stays null until a merge or parse meets a tag this type does not handle, so every use below
    /// checks for null or goes through UnknownFieldSet helpers that accept null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// Entry point for parsing, for example Parser.ParseFrom(bytes), which yields a new instance
    /// instead of altering an existing one.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<ResultDatabaseEntry> Parser { get { return _parser; } }

    /// <summary>
    /// Index 4 must match this message's position in
    /// ResultsServiceReflection.Descriptor.MessageTypes; if the message list there is reordered
    /// without updating this index, reflection and JSON formatting would describe a different type.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor
    {
        get { return ResultsServiceReflection.Descriptor.MessageTypes[4]; }
    }

    /// <summary>
    /// Explicit interface form so code holding only an IMessage still reaches the same static
    /// descriptor.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor
    {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ResultDatabaseEntry() { }

    /// <summary>
    /// Copy constructor behind Clone: strings are immutable and value fields are plain copies, so
    /// only the list and the unknown-field set need their own copies.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ResultDatabaseEntry(ResultDatabaseEntry other) : this()
    {
        profileName_ = other.profileName_;
        motionName_ = other.motionName_;
        motionType_ = other.motionType_;
        resultsFolderPath_ = other.resultsFolderPath_;
        resultDatabasePath_ = other.resultDatabasePath_;
        resultDatabaseExists_ = other.resultDatabaseExists_;
        complementaryResultDatabasePath_ = other.complementaryResultDatabasePath_;
        complementaryResultDatabaseExists_ = other.complementaryResultDatabaseExists_;
        inputFilePath_ = other.inputFilePath_;
        inputFileExists_ = other.inputFileExists_;
        strainConvergencePath_ = other.strainConvergencePath_;
        strainConvergenceExists_ = other.strainConvergenceExists_;
        strainNonConvergenceIdPath_ = other.strainNonConvergenceIdPath_;
        strainNonConvergenceExists_ = other.strainNonConvergenceExists_;
        deconvolutionBedrockMotionPath_ = other.deconvolutionBedrockMotionPath_;
        deconvolutionBedrockMotionExists_ = other.deconvolutionBedrockMotionExists_;
        deconvolutionBedrockFasTransferFunctionPath_ = other.deconvolutionBedrockFasTransferFunctionPath_;
        deconvolutionBedrockFasTransferFunctionExists_ = other.deconvolutionBedrockFasTransferFunctionExists_;
        // Cloning the list gives the copy its own RepeatedField, so adding to or removing from one
        // list leaves the other unchanged.
        deconvolutionLayerFiles_ = other.deconvolutionLayerFiles_.Clone();
        topOfRockOutputEnabled_ = other.topOfRockOutputEnabled_;
        topOfRockLayerID_ = other.topOfRockLayerID_;
        topOfRockLayerIndex1Based_ = other.topOfRockLayerIndex1Based_;
        // Unknown fields are copied as well, so a clone writes the same bytes as its source.
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    /// <summary>
    /// Returns an independent copy; equal to the source under Equals until either one is changed.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ResultDatabaseEntry Clone()
    {
        return new ResultDatabaseEntry(this);
    }

    /// <summary>
    /// The field number is part of the wire format: tag bytes in InternalWriteTo and the cases in
    /// InternalMergeFrom are built from these numbers, so changing one breaks reading of data
    /// written before.
    /// </summary>
    public const int ProfileNameFieldNumber = 1;
    private string profileName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ProfileName
    {
        get { return profileName_; }
        // Every string setter rejects null with an exception, which keeps all string fields
        // non-null so the Length checks in hashing, sizing, writing and merging can never fail.
        set { profileName_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    public const int MotionNameFieldNumber = 2;
    private string motionName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string MotionName
    {
        get { return motionName_; }
        set { motionName_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    public const int MotionTypeFieldNumber = 3;
    /// <summary>
    /// Starts at the enum's zero value; any int read from the wire is stored by cast, so the field
    /// may hold a number with no named member.
    /// </summary>
    private MotionType motionType_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MotionType MotionType
    {
        get { return motionType_; }
        set { motionType_ = value; }
    }

    public const int ResultsFolderPathFieldNumber = 4;
    private string resultsFolderPath_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ResultsFolderPath
    {
        get { return resultsFolderPath_; }
        set { resultsFolderPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    public const int ResultDatabasePathFieldNumber = 5;
    private string resultDatabasePath_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ResultDatabasePath
    {
        get { return resultDatabasePath_; }
        set { resultDatabasePath_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    /// <summary>
    /// Each bool flag defaults to false and is only ever set by assignment, parsing or a merge from
    /// a message where it is true.
    /// </summary>
    public const int ResultDatabaseExistsFieldNumber = 6;
    private bool resultDatabaseExists_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ResultDatabaseExists
    {
        get { return resultDatabaseExists_; }
        set { resultDatabaseExists_ = value; }
    }

    public const int ComplementaryResultDatabasePathFieldNumber = 7;
    private string complementaryResultDatabasePath_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ComplementaryResultDatabasePath
    {
        get { return complementaryResultDatabasePath_; }
        set { complementaryResultDatabasePath_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    public const int ComplementaryResultDatabaseExistsFieldNumber = 8;
    private bool complementaryResultDatabaseExists_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool ComplementaryResultDatabaseExists
    {
        get { return complementaryResultDatabaseExists_; }
        set { complementaryResultDatabaseExists_ = value; }
    }

    public const int InputFilePathFieldNumber = 9;
    private string inputFilePath_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string InputFilePath
    {
        get { return inputFilePath_; }
        set { inputFilePath_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    public const int InputFileExistsFieldNumber = 10;
    private bool inputFileExists_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool InputFileExists
    {
        get { return inputFileExists_; }
        set { inputFileExists_ = value; }
    }

    public const int StrainConvergencePathFieldNumber = 11;
    private string strainConvergencePath_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string StrainConvergencePath
    {
        get { return strainConvergencePath_; }
        set { strainConvergencePath_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    public const int StrainConvergenceExistsFieldNumber = 12;
    private bool strainConvergenceExists_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool StrainConvergenceExists
    {
        get { return strainConvergenceExists_; }
        set { strainConvergenceExists_ = value; }
    }

    public const int StrainNonConvergenceIdPathFieldNumber = 13;
    private string strainNonConvergenceIdPath_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string StrainNonConvergenceIdPath
    {
        get { return strainNonConvergenceIdPath_; }
        set { strainNonConvergenceIdPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    public const int StrainNonConvergenceExistsFieldNumber = 14;
    private bool strainNonConvergenceExists_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool StrainNonConvergenceExists
    {
        get { return strainNonConvergenceExists_; }
        set { strainNonConvergenceExists_ = value; }
    }

    public const int DeconvolutionBedrockMotionPathFieldNumber = 15;
    private string deconvolutionBedrockMotionPath_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string DeconvolutionBedrockMotionPath
    {
        get { return deconvolutionBedrockMotionPath_; }
        set { deconvolutionBedrockMotionPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    public const int DeconvolutionBedrockMotionExistsFieldNumber = 16;
    private bool deconvolutionBedrockMotionExists_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool DeconvolutionBedrockMotionExists
    {
        get { return deconvolutionBedrockMotionExists_; }
        set { deconvolutionBedrockMotionExists_ = value; }
    }

    public const int DeconvolutionBedrockFasTransferFunctionPathFieldNumber = 17;
    private string deconvolutionBedrockFasTransferFunctionPath_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string DeconvolutionBedrockFasTransferFunctionPath
    {
        get { return deconvolutionBedrockFasTransferFunctionPath_; }
        set { deconvolutionBedrockFasTransferFunctionPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    public const int DeconvolutionBedrockFasTransferFunctionExistsFieldNumber = 18;
    private bool deconvolutionBedrockFasTransferFunctionExists_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool DeconvolutionBedrockFasTransferFunctionExists
    {
        get { return deconvolutionBedrockFasTransferFunctionExists_; }
        set { deconvolutionBedrockFasTransferFunctionExists_ = value; }
    }

    public const int DeconvolutionLayerFilesFieldNumber = 19;
    /// <summary>
    /// Codec for list elements; 154 is the full tag, (19 &lt;&lt; 3) | 2, meaning field 19 with
    /// length-delimited wire type, and the same value appears as the parse case for this list.
    /// </summary>
    private static readonly pb::FieldCodec<DeconvolutionLayerResultFiles> _repeated_deconvolutionLayerFiles_codec
        = pb::FieldCodec.ForMessage(154, DeconvolutionLayerResultFiles.Parser);
    /// <summary>
    /// Readonly and created up front, so the list is never null and the property exposes no setter;
    /// callers change its contents in place.
    /// </summary>
    private readonly pbc::RepeatedField<DeconvolutionLayerResultFiles> deconvolutionLayerFiles_ = new pbc::RepeatedField<DeconvolutionLayerResultFiles>();
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<DeconvolutionLayerResultFiles> DeconvolutionLayerFiles
    {
        // Returns the live list, not a copy: changes through it are part of this message's state,
        // its equality and its serialized form.
        get { return deconvolutionLayerFiles_; }
    }

    public const int TopOfRockOutputEnabledFieldNumber = 20;
    private bool topOfRockOutputEnabled_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool TopOfRockOutputEnabled
    {
        get { return topOfRockOutputEnabled_; }
        set { topOfRockOutputEnabled_ = value; }
    }

    public const int TopOfRockLayerIDFieldNumber = 21;
    private string topOfRockLayerID_ = "";
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string TopOfRockLayerID
    {
        get { return topOfRockLayerID_; }
        set { topOfRockLayerID_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }

    /// <summary>
    /// Plain int with no range check; zero is treated as unset everywhere, so a stored 0 is neither
    /// written nor merged.
    /// </summary>
    public const int TopOfRockLayerIndex1BasedFieldNumber = 22;
    private int topOfRockLayerIndex1Based_;
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int TopOfRockLayerIndex1Based
    {
        get { return topOfRockLayerIndex1Based_; }
        set { topOfRockLayerIndex1Based_ = value; }
    }

    /// <summary>
    /// Any non-ResultDatabaseEntry argument becomes null through the as cast and so compares
    /// unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other)
    {
        return Equals(other as ResultDatabaseEntry);
    }

    /// <summary>
    /// Compares field by field in field-number order and stops at the first difference; two
    /// messages that differ only in unknown fields are still unequal.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(ResultDatabaseEntry other)
    {
        // Null check comes first so the field reads below never touch a null other; the same
        // reference returns true without comparing.
        if (ReferenceEquals(other, null)) return false;
        if (ReferenceEquals(other, this)) return true;
        if (ProfileName != other.ProfileName) return false;
        if (MotionName != other.MotionName) return false;
        if (MotionType != other.MotionType) return false;
        if (ResultsFolderPath != other.ResultsFolderPath) return false;
        if (ResultDatabasePath != other.ResultDatabasePath) return false;
        if (ResultDatabaseExists != other.ResultDatabaseExists) return false;
        if (ComplementaryResultDatabasePath != other.ComplementaryResultDatabasePath) return false;
        if (ComplementaryResultDatabaseExists != other.ComplementaryResultDatabaseExists) return false;
        if (InputFilePath != other.InputFilePath) return false;
        if (InputFileExists != other.InputFileExists) return false;
        if (StrainConvergencePath != other.StrainConvergencePath) return false;
        if (StrainConvergenceExists != other.StrainConvergenceExists) return false;
        if (StrainNonConvergenceIdPath != other.StrainNonConvergenceIdPath) return false;
        if (StrainNonConvergenceExists != other.StrainNonConvergenceExists) return false;
        if (DeconvolutionBedrockMotionPath != other.DeconvolutionBedrockMotionPath) return false;
        if (DeconvolutionBedrockMotionExists != other.DeconvolutionBedrockMotionExists) return false;
        if (DeconvolutionBedrockFasTransferFunctionPath != other.DeconvolutionBedrockFasTransferFunctionPath) return false;
        if (DeconvolutionBedrockFasTransferFunctionExists != other.DeconvolutionBedrockFasTransferFunctionExists) return false;
        // RepeatedField.Equals compares the lists element by element in order, so the same records
        // in a different order count as different.
        if (!deconvolutionLayerFiles_.Equals(other.deconvolutionLayerFiles_)) return false;
        if (TopOfRockOutputEnabled != other.TopOfRockOutputEnabled) return false;
        if (TopOfRockLayerID != other.TopOfRockLayerID) return false;
        if (TopOfRockLayerIndex1Based != other.TopOfRockLayerIndex1Based) return false;
        // Static object.Equals treats two null sets as equal, so messages with no unknown fields
        // on either side pass this last check.
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode()
    {
        // Combines hashes with XOR, skipping fields still at their default; equal messages
        // therefore get equal hashes, as Equals requires.
        int hash = 1;
        if (ProfileName.Length != 0) hash ^= ProfileName.GetHashCode();
        if (MotionName.Length != 0) hash ^= MotionName.GetHashCode();
        if ((int)MotionType != 0) hash ^= MotionType.GetHashCode();
        if (ResultsFolderPath.Length != 0) hash ^= ResultsFolderPath.GetHashCode();
        if (ResultDatabasePath.Length != 0) hash ^= ResultDatabasePath.GetHashCode();
        // A true bool hashes to 1, so each set flag flips only the lowest bit; for example two set
        // flags cancel each other in the hash, which lowers spread but keeps correctness.
        if (ResultDatabaseExists) hash ^= ResultDatabaseExists.GetHashCode();
        if (ComplementaryResultDatabasePath.Length != 0) hash ^= ComplementaryResultDatabasePath.GetHashCode();
        if (ComplementaryResultDatabaseExists) hash ^= ComplementaryResultDatabaseExists.GetHashCode();
        if (InputFilePath.Length != 0) hash ^= InputFilePath.GetHashCode();
        if (InputFileExists) hash ^= InputFileExists.GetHashCode();
        if (StrainConvergencePath.Length != 0) hash ^= StrainConvergencePath.GetHashCode();
        if (StrainConvergenceExists) hash ^= StrainConvergenceExists.GetHashCode();
        if (StrainNonConvergenceIdPath.Length != 0) hash ^= StrainNonConvergenceIdPath.GetHashCode();
        if (StrainNonConvergenceExists) hash ^= StrainNonConvergenceExists.GetHashCode();
        if (DeconvolutionBedrockMotionPath.Length != 0) hash ^= DeconvolutionBedrockMotionPath.GetHashCode();
        if (DeconvolutionBedrockMotionExists) hash ^= DeconvolutionBedrockMotionExists.GetHashCode();
        if (DeconvolutionBedrockFasTransferFunctionPath.Length != 0) hash ^= DeconvolutionBedrockFasTransferFunctionPath.GetHashCode();
        if (DeconvolutionBedrockFasTransferFunctionExists) hash ^= DeconvolutionBedrockFasTransferFunctionExists.GetHashCode();
        // The list is hashed even when empty, matching Equals, which also always compares it.
        hash ^= deconvolutionLayerFiles_.GetHashCode();
        if (TopOfRockOutputEnabled) hash ^= TopOfRockOutputEnabled.GetHashCode();
        if (TopOfRockLayerID.Length != 0) hash ^= TopOfRockLayerID.GetHashCode();
        if (TopOfRockLayerIndex1Based != 0) hash ^= TopOfRockLayerIndex1Based.GetHashCode();
        if (_unknownFields != null)
        {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    /// <summary>
    /// Produces the JSON diagnostic text, which includes the field values, so this string is not a
    /// stable key or storage format.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString()
    {
        return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <summary>
    /// Delegates to WriteRawMessage, which ends up in InternalWriteTo below; that method holds the
    /// real encoding.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output)
    {
        output.WriteRawMessage(this);
    }

    /// <summary>
    /// Writes the fields in ascending field number, each only when not at its default, then the
    /// unknown fields last; the tag byte is (fieldNumber &lt;&lt; 3) | wireType, for example field
    /// 1 string gives (1 &lt;&lt; 3) | 2 = 10.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
    {
        if (ProfileName.Length != 0)
        {
            output.WriteRawTag(10);
            output.WriteString(ProfileName);
        }
        if (MotionName.Length != 0)
        {
            output.WriteRawTag(18);
            output.WriteString(MotionName);
        }
        // The enum is written as its int value, so a value with no named member still round-trips.
        if ((int)MotionType != 0)
        {
            output.WriteRawTag(24);
            output.WriteEnum((int)MotionType);
        }
        if (ResultsFolderPath.Length != 0)
        {
            output.WriteRawTag(34);
            output.WriteString(ResultsFolderPath);
        }
        if (ResultDatabasePath.Length != 0)
        {
            output.WriteRawTag(42);
            output.WriteString(ResultDatabasePath);
        }
        // Flags are written only when true; a reader sees a missing flag as false, which gives the
        // same value with no bytes spent.
        if (ResultDatabaseExists)
        {
            output.WriteRawTag(48);
            output.WriteBool(ResultDatabaseExists);
        }
        if (ComplementaryResultDatabasePath.Length != 0)
        {
            output.WriteRawTag(58);
            output.WriteString(ComplementaryResultDatabasePath);
        }
        if (ComplementaryResultDatabaseExists)
        {
            output.WriteRawTag(64);
            output.WriteBool(ComplementaryResultDatabaseExists);
        }
        if (InputFilePath.Length != 0)
        {
            output.WriteRawTag(74);
            output.WriteString(InputFilePath);
        }
        if (InputFileExists)
        {
            output.WriteRawTag(80);
            output.WriteBool(InputFileExists);
        }
        if (StrainConvergencePath.Length != 0)
        {
            output.WriteRawTag(90);
            output.WriteString(StrainConvergencePath);
        }
        if (StrainConvergenceExists)
        {
            output.WriteRawTag(96);
            output.WriteBool(StrainConvergenceExists);
        }
        if (StrainNonConvergenceIdPath.Length != 0)
        {
            output.WriteRawTag(106);
            output.WriteString(StrainNonConvergenceIdPath);
        }
        if (StrainNonConvergenceExists)
        {
            output.WriteRawTag(112);
            output.WriteBool(StrainNonConvergenceExists);
        }
        if (DeconvolutionBedrockMotionPath.Length != 0)
        {
            output.WriteRawTag(122);
            output.WriteString(DeconvolutionBedrockMotionPath);
        }
        if (DeconvolutionBedrockMotionExists)
        {
            // From field 16 on the tag no longer fits in one varint byte: (16 << 3) | 0 = 128 is
            // written as 0x80 0x01, hence the two-byte raw tag here and below.
            output.WriteRawTag(128, 1);
            output.WriteBool(DeconvolutionBedrockMotionExists);
        }
        if (DeconvolutionBedrockFasTransferFunctionPath.Length != 0)
        {
            // Field 17 as a string gives (17 << 3) | 2 = 138, written as the two bytes 138 and 1.
            output.WriteRawTag(138, 1);
            output.WriteString(DeconvolutionBedrockFasTransferFunctionPath);
        }
        if (DeconvolutionBedrockFasTransferFunctionExists)
        {
            output.WriteRawTag(144, 1);
            output.WriteBool(DeconvolutionBedrockFasTransferFunctionExists);
        }
        // The list writes one tagged, length-prefixed record per element using the codec's tag
        // 154; an empty list writes nothing.
        deconvolutionLayerFiles_.WriteTo(ref output, _repeated_deconvolutionLayerFiles_codec);
        if (TopOfRockOutputEnabled)
        {
            output.WriteRawTag(160, 1);
            output.WriteBool(TopOfRockOutputEnabled);
        }
        if (TopOfRockLayerID.Length != 0)
        {
            output.WriteRawTag(170, 1);
            output.WriteString(TopOfRockLayerID);
        }
        if (TopOfRockLayerIndex1Based != 0)
        {
            // Field 22 as a varint gives (22 << 3) | 0 = 176, two tag bytes; WriteInt32 writes a
            // negative number sign-extended to ten bytes.
            output.WriteRawTag(176, 1);
            output.WriteInt32(TopOfRockLayerIndex1Based);
        }
        // Unknown fields come last, after all known fields, so bytes kept from an earlier parse
        // are reproduced verbatim.
        if (_unknownFields != null)
        {
            _unknownFields.WriteTo(ref output);
        }
    }

    /// <summary>
    /// Must count exactly the bytes InternalWriteTo writes, field for field with the same
    /// conditions; if one side changes without the other, length prefixes computed from this total
    /// would be wrong.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize()
    {
        int size = 0;
        // Each term is tag size plus value size; ComputeStringSize counts the length prefix and
        // the UTF-8 bytes, for example "abc" gives 1 + 3 = 4, so the field adds 1 + 4 = 5.
        if (ProfileName.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(ProfileName);
        if (MotionName.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(MotionName);
        if ((int)MotionType != 0) size += 1 + pb::CodedOutputStream.ComputeEnumSize((int)MotionType);
        if (ResultsFolderPath.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(ResultsFolderPath);
        if (ResultDatabasePath.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(ResultDatabasePath);
        // A set flag costs one tag byte plus one value byte.
        if (ResultDatabaseExists) size += 1 + 1;
        if (ComplementaryResultDatabasePath.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(ComplementaryResultDatabasePath);
        if (ComplementaryResultDatabaseExists) size += 1 + 1;
        if (InputFilePath.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(InputFilePath);
        if (InputFileExists) size += 1 + 1;
        if (StrainConvergencePath.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(StrainConvergencePath);
        if (StrainConvergenceExists) size += 1 + 1;
        if (StrainNonConvergenceIdPath.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(StrainNonConvergenceIdPath);
        if (StrainNonConvergenceExists) size += 1 + 1;
        if (DeconvolutionBedrockMotionPath.Length != 0) size += 1 + pb::CodedOutputStream.ComputeStringSize(DeconvolutionBedrockMotionPath);
        // Fields numbered 16 and above use two-byte tags, so a set flag here costs 2 + 1 = 3
        // bytes.
        if (DeconvolutionBedrockMotionExists) size += 2 + 1;
        if (DeconvolutionBedrockFasTransferFunctionPath.Length != 0) size += 2 + pb::CodedOutputStream.ComputeStringSize(DeconvolutionBedrockFasTransferFunctionPath);
        if (DeconvolutionBedrockFasTransferFunctionExists) size += 2 + 1;
        // The codec adds tag, length prefix and body for every element; zero for an empty list.
        size += deconvolutionLayerFiles_.CalculateSize(_repeated_deconvolutionLayerFiles_codec);
        if (TopOfRockOutputEnabled) size += 2 + 1;
        if (TopOfRockLayerID.Length != 0) size += 2 + pb::CodedOutputStream.ComputeStringSize(TopOfRockLayerID);
        // For example an index of 300 needs a two-byte varint, so this field adds 2 + 2 = 4 bytes.
        if (TopOfRockLayerIndex1Based != 0) size += 2 + pb::CodedOutputStream.ComputeInt32Size(TopOfRockLayerIndex1Based);
        if (_unknownFields != null)
        {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    /// <summary>
    /// Merges another message into this one: non-default scalars from other replace the values
    /// here, defaults in other leave them untouched, and the list is appended to; a null other
    /// changes nothing.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(ResultDatabaseEntry other)
    {
        if (other == null) return;
        // Because empty strings are skipped, a merge can never clear a field here; clearing needs
        // a direct assignment.
        if (other.ProfileName.Length != 0) ProfileName = other.ProfileName;
        if (other.MotionName.Length != 0) MotionName = other.MotionName;
        if ((int)other.MotionType != 0) MotionType = other.MotionType;
        if (other.ResultsFolderPath.Length != 0) ResultsFolderPath = other.ResultsFolderPath;
        if (other.ResultDatabasePath.Length != 0) ResultDatabasePath = other.ResultDatabasePath;
        // A false flag in other is never copied, so merging can turn a flag on but never off.
        if (other.ResultDatabaseExists) ResultDatabaseExists = other.ResultDatabaseExists;
        if (other.ComplementaryResultDatabasePath.Length != 0) ComplementaryResultDatabasePath = other.ComplementaryResultDatabasePath;
        if (other.ComplementaryResultDatabaseExists) ComplementaryResultDatabaseExists = other.ComplementaryResultDatabaseExists;
        if (other.InputFilePath.Length != 0) InputFilePath = other.InputFilePath;
        if (other.InputFileExists) InputFileExists = other.InputFileExists;
        if (other.StrainConvergencePath.Length != 0) StrainConvergencePath = other.StrainConvergencePath;
        if (other.StrainConvergenceExists) StrainConvergenceExists = other.StrainConvergenceExists;
        if (other.StrainNonConvergenceIdPath.Length != 0) StrainNonConvergenceIdPath = other.StrainNonConvergenceIdPath;
        if (other.StrainNonConvergenceExists) StrainNonConvergenceExists = other.StrainNonConvergenceExists;
        if (other.DeconvolutionBedrockMotionPath.Length != 0) DeconvolutionBedrockMotionPath = other.DeconvolutionBedrockMotionPath;
        if (other.DeconvolutionBedrockMotionExists) DeconvolutionBedrockMotionExists = other.DeconvolutionBedrockMotionExists;
        if (other.DeconvolutionBedrockFasTransferFunctionPath.Length != 0) DeconvolutionBedrockFasTransferFunctionPath = other.DeconvolutionBedrockFasTransferFunctionPath;
        if (other.DeconvolutionBedrockFasTransferFunctionExists) DeconvolutionBedrockFasTransferFunctionExists = other.DeconvolutionBedrockFasTransferFunctionExists;
        // Appends other's records after the existing ones; merging the same message twice leaves
        // duplicate entries.
        deconvolutionLayerFiles_.Add(other.deconvolutionLayerFiles_);
        if (other.TopOfRockOutputEnabled) TopOfRockOutputEnabled = other.TopOfRockOutputEnabled;
        if (other.TopOfRockLayerID.Length != 0) TopOfRockLayerID = other.TopOfRockLayerID;
        if (other.TopOfRockLayerIndex1Based != 0) TopOfRockLayerIndex1Based = other.TopOfRockLayerIndex1Based;
        // Unknown fields from both sides are combined rather than replaced.
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Reads fields from the stream into this instance in place, following the same merge rules as
    /// the parse loop below.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input)
    {
        input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until the end of the input; for a scalar field seen more than once the last value
    /// wins, while list elements accumulate.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
    {
        uint tag;
        // ReadTag returns 0 once the input or the current length limit is used up, which ends the
        // loop.
        while ((tag = input.ReadTag()) != 0)
        {
            switch (tag)
            {
                default:
                    // Any tag not listed, including a known field number sent with an unexpected
                    // wire type, is stored as an unknown field instead of failing.
                    _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
                    break;
                case 10:
                    ProfileName = input.ReadString();
                    break;
                case 18:
                    MotionName = input.ReadString();
                    break;
                case 24:
                    // The read int is cast without checking against named members, matching how
                    // the writer sends any int.
                    MotionType = (MotionType)input.ReadEnum();
                    break;
                case 34:
                    ResultsFolderPath = input.ReadString();
                    break;
                case 42:
                    ResultDatabasePath = input.ReadString();
                    break;
                case 48:
                    ResultDatabaseExists = input.ReadBool();
                    break;
                case 58:
                    ComplementaryResultDatabasePath = input.ReadString();
                    break;
                case 64:
                    ComplementaryResultDatabaseExists = input.ReadBool();
                    break;
                case 74:
                    InputFilePath = input.ReadString();
                    break;
                case 80:
                    InputFileExists = input.ReadBool();
                    break;
                case 90:
                    StrainConvergencePath = input.ReadString();
                    break;
                case 96:
                    StrainConvergenceExists = input.ReadBool();
                    break;
                case 106:
                    StrainNonConvergenceIdPath = input.ReadString();
                    break;
                case 112:
                    StrainNonConvergenceExists = input.ReadBool();
                    break;
                case 122:
                    DeconvolutionBedrockMotionPath = input.ReadString();
                    break;
                // The two-byte tag written as 128, 1 reads back as the single value 128.
                case 128:
                    DeconvolutionBedrockMotionExists = input.ReadBool();
                    break;
                case 138:
                    DeconvolutionBedrockFasTransferFunctionPath = input.ReadString();
                    break;
                case 144:
                    DeconvolutionBedrockFasTransferFunctionExists = input.ReadBool();
                    break;
                case 154:
                    // Each occurrence of tag 154 adds one more record parsed with the element
                    // type's Parser.
                    deconvolutionLayerFiles_.AddEntriesFrom(ref input, _repeated_deconvolutionLayerFiles_codec);
                    break;
                case 160:
                    TopOfRockOutputEnabled = input.ReadBool();
                    break;
                case 170:
                    TopOfRockLayerID = input.ReadString();
                    break;
                case 176:
                    // Reads a varint and keeps its low 32 bits, so negative values written in ten
                    // bytes come back as the same int.
                    TopOfRockLayerIndex1Based = input.ReadInt32();
                    break;
            }
        }
    }
}
