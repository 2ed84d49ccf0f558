// Made by protoc from ../../../../proto/ClusterApi.proto and trimmed by proto/trim.py; regenerate with proto/gen.sh, edit neither.
#pragma warning disable 1591, 0612, 3021, 8981
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace VelbeBex.Common.Proto {
  public sealed partial class CommandSuccess : pb::IMessage<CommandSuccess>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared static parser. Parser.ParseFrom calls the factory lambda for a new CommandSuccess and
    /// merges the bytes into it, so a parse never reuses an existing instance. The lambda must
    /// return a new object on every call, or parsed results would share state.
    /// </summary>
    private static readonly pb::MessageParser<CommandSuccess> _parser = new pb::MessageParser<CommandSuccess>(() => new CommandSuccess());
    /// <summary>
    /// Stores each field read from the wire whose tag this class does not recognize. It stays null
    /// until such a field arrives. InternalWriteTo writes it back, so bytes this class cannot read
    /// survive a parse and re-serialize round trip. Equals, GetHashCode, CalculateSize and
    /// MergeFrom all include it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSuccess> Parser { get { return _parser; } }
    /// <summary>
    /// Index 0 is this message's position in the file descriptor's MessageTypes list. Each class
    /// here reads its own fixed index, from CommandError at 1 and ClusterData at 2 up to
    /// BaseClusterCommand at 41. If an index points at the wrong slot, reflection and JSON
    /// formatting describe the wrong message.
    /// </summary>
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[0]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSuccess() { }
    /// <summary>
    /// Copy constructor behind Clone. There are no declared fields, so the copy only needs the
    /// unknown-field set, and it is cloned so that later merges into the copy cannot change the
    /// source.
    /// </summary>
    public CommandSuccess(CommandSuccess other) : this() { _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields); }
    public CommandSuccess Clone() { return new CommandSuccess(this); }
    public override bool Equals(object other) { return Equals(other as CommandSuccess); }
    /// <summary>
    /// Type-specific equality. Null is never equal and the same reference always is. Otherwise two
    /// instances are equal only when their unknown-field sets match, so two newly constructed
    /// instances compare equal.
    /// </summary>
    public bool Equals(CommandSuccess other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      return Equals(_unknownFields, other._unknownFields);
    }
    /// <summary>
    /// Starts from 1 and XORs in the unknown fields when they are present. This stays consistent
    /// with Equals, because equal instances hold equal unknown-field sets.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Serialization body, reached through WriteTo's WriteRawMessage. With no declared fields it
    /// writes only unknown fields, so a new CommandSuccess encodes to zero bytes and CalculateSize
    /// returns 0 for it.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) { if (_unknownFields != null) { _unknownFields.WriteTo(ref output); } }
    public int CalculateSize() {
      int size = 0;
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// A null argument is ignored. Otherwise the unknown fields of other are merged into this
    /// instance's set, which is created when first needed.
    /// </summary>
    public void MergeFrom(CommandSuccess other) {
      if (other == null) { return; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    /// <summary>
    /// Stream entry point. ReadRawMessage passes control to InternalMergeFrom below with a parse
    /// context over the stream, so the tag loop there does the real work.
    /// </summary>
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Reads tags until ReadTag returns 0, which marks the end of the input, or the end of the
    /// length limit when this message is nested. Every tag falls to the default branch because the
    /// message declares no fields. Malformed or truncated input makes the reader throw, and
    /// anything already merged stays in place.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 is end-group. When this message was encoded as a group, the loop must stop
      // here so the enclosing parser can consume the group end, instead of storing it as an
      // unknown field.
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
        }
      }
    }
  }
  public sealed partial class CommandError : pb::IMessage<CommandError>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandError. Each ParseFrom starts from a new instance with Error at
    /// UnknownError and Message and Detail both empty.
    /// </summary>
    private static readonly pb::MessageParser<CommandError> _parser = new pb::MessageParser<CommandError>(() => new CommandError());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandError> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[1]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandError() { }
    /// <summary>
    /// Field-by-field copy. The enum and the two strings are immutable, so assigning them shares
    /// nothing that can change. Only the unknown-field set needs a real clone.
    /// </summary>
    public CommandError(CommandError other) : this() {
      error_ = other.error_;
      message_ = other.message_;
      detail_ = other.detail_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandError Clone() { return new CommandError(this); }
    /// <summary>
    /// UnknownError works as the unset value. InternalWriteTo, CalculateSize, GetHashCode and
    /// MergeFrom all skip it, so a receiver cannot tell an explicit UnknownError from an absent
    /// field 1.
    /// </summary>
    private ErrorType error_ = ErrorType.UnknownError;
    public ErrorType Error {
      get { return error_; }
      set { error_ = value; }
    }
    private string message_ = "";
    public string Message {
      get { return message_; }
      // CheckNotNull throws ArgumentNullException for null. Together with the empty-string
      // initializer this keeps Message non-null at all times. To clear it, assign an empty string,
      // which also drops the field from the encoding.
      set { message_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string detail_ = "";
    public string Detail {
      get { return detail_; }
      set { detail_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandError); }
    /// <summary>
    /// Compares Error, Message and Detail, then unknown fields. The string comparison uses ==,
    /// which is ordinal and case-sensitive, so two messages that differ only in letter case are
    /// unequal.
    /// </summary>
    public bool Equals(CommandError other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (Error != other.Error) return false;
      if (Message != other.Message) return false;
      if (Detail != other.Detail) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      // Each field is XORed in only when it differs from its unset value, starting from 1. A
      // CommandError with every field unset and no unknown fields hashes to exactly 1.
      int hash = 1;
      if (Error != ErrorType.UnknownError) hash ^= Error.GetHashCode();
      if (Message.Length != 0) hash ^= Message.GetHashCode();
      if (Detail.Length != 0) hash ^= Detail.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes fields in field-number order, each after its raw tag byte, where tag = field number ×
    /// 8 + wire type. Tag 8 is field 1 as a varint; 18 and 26 are fields 2 and 3, length-delimited.
    /// Unset fields write no bytes.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Error != ErrorType.UnknownError) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Error);
      }
      if (Message.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Message);
      }
      if (Detail.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(Detail);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      // Must match InternalWriteTo byte for byte, because serializers size their buffers from this
      // value. Example: an Error whose numeric value is 3 adds 1 + 1 = 2, and Message "abc" adds 1
      // tag byte + 1 length byte + 3 bytes = 5. With an empty Detail the total is 7.
      if (Error != ErrorType.UnknownError) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Error); }
      if (Message.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(Message); }
      if (Detail.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(Detail); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    public void MergeFrom(CommandError other) {
      if (other == null) { return; }
      // Merge copies only values that differ from their unset state, so it can overwrite but never
      // clear. Merging a CommandError with an empty Message leaves this Message unchanged.
      if (other.Error != ErrorType.UnknownError) { Error = other.Error; }
      if (other.Message.Length != 0) { Message = other.Message; }
      if (other.Detail.Length != 0) { Detail = other.Detail; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// For each recognized tag the value is assigned directly, so when a field appears twice the
    /// later value wins. Unrecognized tags go to the unknown-field set. This includes a known field
    /// number with an unexpected wire type, such as tag 10 for field 1.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // ReadEnum returns the raw integer, and the C# cast keeps it even when ErrorType
            // declares no member with that number. A value this code does not know is therefore
            // preserved and written back unchanged.
            Error = (ErrorType) input.ReadEnum();
            break;
          }
          case 18: {
            Message = input.ReadString();
            break;
          }
          case 26: {
            Detail = input.ReadString();
            break;
          }
        }
      }
    }
  }
  public sealed partial class ClusterData : pb::IMessage<ClusterData>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser whose factory returns a ClusterData with empty strings, false flags, empty lists and
    /// a zero Timestamp.
    /// </summary>
    private static readonly pb::MessageParser<ClusterData> _parser = new pb::MessageParser<ClusterData>(() => new ClusterData());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ClusterData> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[2]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public ClusterData() { }
    /// <summary>
    /// Strings, booleans and the long are copied by value. Both RepeatedField lists are cloned, so
    /// adding to the copy's Arrangement or JoinedSequence does not touch the source.
    /// </summary>
    public ClusterData(ClusterData other) : this() {
      clusterId_ = other.clusterId_;
      clusterName_ = other.clusterName_;
      autoConnect_ = other.autoConnect_;
      contentTransferEnabled_ = other.contentTransferEnabled_;
      arrangement_ = other.arrangement_.Clone();
      joinedSequence_ = other.joinedSequence_.Clone();
      timestamp_ = other.timestamp_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public ClusterData Clone() { return new ClusterData(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      // Rejects null through CheckNotNull. An empty ClusterId is the unset value and is not
      // written, hashed or merged.
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string clusterName_ = "";
    public string ClusterName {
      get { return clusterName_; }
      set { clusterName_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private bool autoConnect_;
    public bool AutoConnect {
      get { return autoConnect_; }
      set { autoConnect_ = value; }
    }
    private bool contentTransferEnabled_;
    public bool ContentTransferEnabled {
      get { return contentTransferEnabled_; }
      set { contentTransferEnabled_ = value; }
    }
    /// <summary>
    /// Codec for Arrangement elements with tag 42, which is field 5, length-delimited. Strings
    /// cannot be packed, so each element is written as its own tag, length and UTF-8 bytes.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_arrangement_codec
        = pb::FieldCodec.ForString(42);
    /// <summary>
    /// Readonly list with no setter, so it can never be null. Callers change its contents in place
    /// through Arrangement. RepeatedField refuses null elements, so every stored entry is a real
    /// string.
    /// </summary>
    private readonly pbc::RepeatedField<string> arrangement_ = new pbc::RepeatedField<string>();
    public pbc::RepeatedField<string> Arrangement { get { return arrangement_; } }
    /// <summary>
    /// Tag 50 is field 6, another list of length-delimited strings, encoded element by element in
    /// the same way as Arrangement.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_joinedSequence_codec
        = pb::FieldCodec.ForString(50);
    private readonly pbc::RepeatedField<string> joinedSequence_ = new pbc::RepeatedField<string>();
    public pbc::RepeatedField<string> JoinedSequence { get { return joinedSequence_; } }
    /// <summary>
    /// Signed 64-bit value for field 7 (tag 56, varint). Zero counts as unset and is skipped in
    /// every method below.
    /// </summary>
    private long timestamp_;
    public long Timestamp {
      get { return timestamp_; }
      set { timestamp_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as ClusterData); }
    /// <summary>
    /// Compares the scalars first, then both lists element by element in order. The same strings in
    /// a different order therefore make two ClusterData unequal, and so do unknown fields present
    /// on only one side.
    /// </summary>
    public bool Equals(ClusterData other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (ClusterName != other.ClusterName) return false;
      if (AutoConnect != other.AutoConnect) return false;
      if (ContentTransferEnabled != other.ContentTransferEnabled) return false;
      if(!arrangement_.Equals(other.arrangement_)) return false;
      if(!joinedSequence_.Equals(other.joinedSequence_)) return false;
      if (Timestamp != other.Timestamp) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (ClusterName.Length != 0) hash ^= ClusterName.GetHashCode();
      if (AutoConnect != false) hash ^= AutoConnect.GetHashCode();
      if (ContentTransferEnabled != false) hash ^= ContentTransferEnabled.GetHashCode();
      // The list hashes are XORed in unconditionally, because RepeatedField computes its hash from
      // its contents and so already reflects an empty list.
      hash ^= arrangement_.GetHashCode();
      hash ^= joinedSequence_.GetHashCode();
      if (Timestamp != 0L) hash ^= Timestamp.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes fields in ascending field-number order: ClusterId (tag 10), ClusterName (18), the two
    /// flags as varints (24, 32), both lists, then Timestamp (56). A false flag or an empty string
    /// writes nothing.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (ClusterName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ClusterName);
      }
      if (AutoConnect != false) {
        output.WriteRawTag(24);
        output.WriteBool(AutoConnect);
      }
      if (ContentTransferEnabled != false) {
        output.WriteRawTag(32);
        output.WriteBool(ContentTransferEnabled);
      }
      // An empty list writes no bytes. A two-string list writes two separate tag-42 entries in
      // list order, followed by the JoinedSequence entries under tag 50.
      arrangement_.WriteTo(ref output, _repeated_arrangement_codec);
      joinedSequence_.WriteTo(ref output, _repeated_joinedSequence_codec);
      if (Timestamp != 0L) {
        output.WriteRawTag(56);
        output.WriteInt64(Timestamp);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (ClusterName.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterName); }
      // A true bool always costs 2 bytes: 1 tag byte plus a 1-byte varint holding 1.
      if (AutoConnect != false) { size += 1 + 1; }
      if (ContentTransferEnabled != false) { size += 1 + 1; }
      // List sizes come from the codec. Example: Arrangement ["a", "bc"] costs (1 + 1 + 1) + (1 +
      // 1 + 2) = 7 bytes, one tag byte, one length byte and the UTF-8 bytes for each element.
      size += arrangement_.CalculateSize(_repeated_arrangement_codec);
      size += joinedSequence_.CalculateSize(_repeated_joinedSequence_codec);
      // The cost depends on the varint width of the long. Timestamp 1 costs 1 + 1 = 2 bytes and
      // 300 costs 1 + 2 = 3. Any negative value takes the full 10-byte varint, 11 bytes in all.
      if (Timestamp != 0L) { size += 1 + pb::CodedOutputStream.ComputeInt64Size(Timestamp); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Non-empty strings, true flags and a non-zero Timestamp from other overwrite this instance's
    /// values. Both lists are appended, so merging the same ClusterData twice duplicates every
    /// Arrangement and JoinedSequence entry.
    /// </summary>
    public void MergeFrom(ClusterData other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.ClusterName.Length != 0) { ClusterName = other.ClusterName; }
      if (other.AutoConnect != false) { AutoConnect = other.AutoConnect; }
      if (other.ContentTransferEnabled != false) { ContentTransferEnabled = other.ContentTransferEnabled; }
      arrangement_.Add(other.arrangement_);
      joinedSequence_.Add(other.joinedSequence_);
      if (other.Timestamp != 0L) { Timestamp = other.Timestamp; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            ClusterName = input.ReadString();
            break;
          }
          case 24: {
            AutoConnect = input.ReadBool();
            break;
          }
          case 32: {
            ContentTransferEnabled = input.ReadBool();
            break;
          }
          case 42: {
            // Each tag-42 occurrence adds one string to the end of the list. Elements keep their
            // wire order, and parsing again into the same instance appends rather than replaces.
            arrangement_.AddEntriesFrom(ref input, _repeated_arrangement_codec);
            break;
          }
          case 50: {
            joinedSequence_.AddEntriesFrom(ref input, _repeated_joinedSequence_codec);
            break;
          }
          case 56: {
            // ReadInt64 decodes the 10-byte form of a negative value back into the same long that
            // WriteInt64 wrote.
            Timestamp = input.ReadInt64();
            break;
          }
        }
      }
    }
  }
  public sealed partial class ClusterState : pb::IMessage<ClusterState>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for ClusterState. Each parse starts with Setup at SetupType.Invalid, empty Clients
    /// and Hotkeys, and a zero ActiveTerm.
    /// </summary>
    private static readonly pb::MessageParser<ClusterState> _parser = new pb::MessageParser<ClusterState>(() => new ClusterState());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ClusterState> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[3]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public ClusterState() { }
    /// <summary>
    /// RepeatedField.Clone deep-clones message elements, so each ClientInfo and HotkeyInfo in the
    /// copy is a separate object. Editing a client in the copy leaves the source state unchanged.
    /// </summary>
    public ClusterState(ClusterState other) : this() {
      clusterId_ = other.clusterId_;
      setup_ = other.setup_;
      clients_ = other.clients_.Clone();
      activeClientId_ = other.activeClientId_;
      activeTerm_ = other.activeTerm_;
      hotkeys_ = other.hotkeys_.Clone();
      pbpMode_ = other.pbpMode_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public ClusterState Clone() { return new ClusterState(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// SetupType.Invalid serves as the unset value for Setup. Write, hash and merge all skip it, so
    /// an explicit Invalid is not transmitted.
    /// </summary>
    private SetupType setup_ = SetupType.Invalid;
    public SetupType Setup {
      get { return setup_; }
      set { setup_ = value; }
    }
    /// <summary>
    /// Codec for Clients. Tag 26 is field 3, length-delimited, and ClientInfo.Parser builds a new
    /// ClientInfo for each element read. Each element is written as tag, length and its nested
    /// encoding.
    /// </summary>
    private static readonly pb::FieldCodec<ClientInfo> _repeated_clients_codec
        = pb::FieldCodec.ForMessage(26, ClientInfo.Parser);
    private readonly pbc::RepeatedField<ClientInfo> clients_ = new pbc::RepeatedField<ClientInfo>();
    public pbc::RepeatedField<ClientInfo> Clients { get { return clients_; } }
    private string activeClientId_ = "";
    public string ActiveClientId {
      get { return activeClientId_; }
      set { activeClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Unsigned 64-bit varint in field 5 (tag 40); zero is unset. ComputeUInt64Size gives 1 byte
    /// for values below 128, 2 below 16384, and up to 10 for the largest values.
    /// </summary>
    private ulong activeTerm_;
    public ulong ActiveTerm {
      get { return activeTerm_; }
      set { activeTerm_ = value; }
    }
    /// <summary>
    /// Hotkeys use the same HotkeyInfo type as CommandSyncHotkey. Here they sit under field 6, tag
    /// 50, while CommandSyncHotkey uses tag 26.
    /// </summary>
    private static readonly pb::FieldCodec<HotkeyInfo> _repeated_hotkeys_codec
        = pb::FieldCodec.ForMessage(50, HotkeyInfo.Parser);
    private readonly pbc::RepeatedField<HotkeyInfo> hotkeys_ = new pbc::RepeatedField<HotkeyInfo>();
    public pbc::RepeatedField<HotkeyInfo> Hotkeys { get { return hotkeys_; } }
    /// <summary>
    /// Signed 32-bit integer in field 7 (tag 56). It is written with WriteInt32, so a negative
    /// value is sign-extended to a 10-byte varint.
    /// </summary>
    private int pbpMode_;
    public int PbpMode {
      get { return pbpMode_; }
      set { pbpMode_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as ClusterState); }
    /// <summary>
    /// Clients and Hotkeys compare element by element through each element's own Equals, so both
    /// the order and every nested field matter.
    /// </summary>
    public bool Equals(ClusterState other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (Setup != other.Setup) return false;
      if(!clients_.Equals(other.clients_)) return false;
      if (ActiveClientId != other.ActiveClientId) return false;
      if (ActiveTerm != other.ActiveTerm) return false;
      if(!hotkeys_.Equals(other.hotkeys_)) return false;
      if (PbpMode != other.PbpMode) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (Setup != SetupType.Invalid) hash ^= Setup.GetHashCode();
      hash ^= clients_.GetHashCode();
      if (ActiveClientId.Length != 0) hash ^= ActiveClientId.GetHashCode();
      if (ActiveTerm != 0UL) hash ^= ActiveTerm.GetHashCode();
      hash ^= hotkeys_.GetHashCode();
      if (PbpMode != 0) hash ^= PbpMode.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Output follows field numbers 1 to 7. The two lists are written through their codecs at their
    /// own positions in that sequence, at the same points where CalculateSize counts them.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (Setup != SetupType.Invalid) {
        output.WriteRawTag(16);
        output.WriteEnum((int) Setup);
      }
      clients_.WriteTo(ref output, _repeated_clients_codec);
      if (ActiveClientId.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(ActiveClientId);
      }
      if (ActiveTerm != 0UL) {
        output.WriteRawTag(40);
        output.WriteUInt64(ActiveTerm);
      }
      hotkeys_.WriteTo(ref output, _repeated_hotkeys_codec);
      if (PbpMode != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(PbpMode);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (Setup != SetupType.Invalid) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Setup); }
      // Each client adds 1 tag byte, the varint length of its encoding and the encoding itself. A
      // ClientInfo whose CalculateSize is 20 contributes 1 + 1 + 20 = 22 bytes.
      size += clients_.CalculateSize(_repeated_clients_codec);
      if (ActiveClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ActiveClientId); }
      if (ActiveTerm != 0UL) { size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ActiveTerm); }
      size += hotkeys_.CalculateSize(_repeated_hotkeys_codec);
      // A PbpMode of -1 costs 1 + 10 = 11 bytes because of sign extension, while a value of 1
      // costs 2.
      if (PbpMode != 0) { size += 1 + pb::CodedOutputStream.ComputeInt32Size(PbpMode); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Scalars overwrite when other sets them. Clients and Hotkeys are appended without matching by
    /// ClientId, so merging two states that list the same client leaves that client in the list
    /// twice.
    /// </summary>
    public void MergeFrom(ClusterState other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.Setup != SetupType.Invalid) { Setup = other.Setup; }
      clients_.Add(other.clients_);
      if (other.ActiveClientId.Length != 0) { ActiveClientId = other.ActiveClientId; }
      if (other.ActiveTerm != 0UL) { ActiveTerm = other.ActiveTerm; }
      hotkeys_.Add(other.hotkeys_);
      if (other.PbpMode != 0) { PbpMode = other.PbpMode; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 16: {
            Setup = (SetupType) input.ReadEnum();
            break;
          }
          case 26: {
            // Each tag-26 occurrence parses one more ClientInfo and appends it, so clients end up
            // in the order they were written.
            clients_.AddEntriesFrom(ref input, _repeated_clients_codec);
            break;
          }
          case 34: {
            ActiveClientId = input.ReadString();
            break;
          }
          case 40: {
            ActiveTerm = input.ReadUInt64();
            break;
          }
          case 50: {
            hotkeys_.AddEntriesFrom(ref input, _repeated_hotkeys_codec);
            break;
          }
          case 56: {
            PbpMode = input.ReadInt32();
            break;
          }
        }
      }
    }
  }
  public sealed partial class ClientInfo : pb::IMessage<ClientInfo>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for ClientInfo. It is also the one the ClusterState and CommandJoin code paths use
    /// for nested clients.
    /// </summary>
    private static readonly pb::MessageParser<ClientInfo> _parser = new pb::MessageParser<ClientInfo>(() => new ClientInfo());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ClientInfo> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[4]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public ClientInfo() { }
    /// <summary>
    /// Deep copy. Scalars and strings are assigned, MonitorWindows is cloned, and ClientFlag is
    /// cloned when present or left null. The copy shares no mutable nested state with the source.
    /// </summary>
    public ClientInfo(ClientInfo other) : this() {
      clientId_ = other.clientId_;
      clientName_ = other.clientName_;
      systemClientId_ = other.systemClientId_;
      ipAddress_ = other.ipAddress_;
      protocolMajorVersion_ = other.protocolMajorVersion_;
      protocolMinorVersion_ = other.protocolMinorVersion_;
      os_ = other.os_;
      monitorAmount_ = other.monitorAmount_;
      isOnline_ = other.isOnline_;
      monitorSource_ = other.monitorSource_;
      monitorWindows_ = other.monitorWindows_.Clone();
      multipleDisplaysPosition_ = other.multipleDisplaysPosition_;
      screenRotation_ = other.screenRotation_;
      clientFlag_ = other.clientFlag_ != null ? other.clientFlag_.Clone() : null;
      monitorId_ = other.monitorId_;
      autoConnectFeature_ = other.autoConnectFeature_;
      contentTransferFeature_ = other.contentTransferFeature_;
      osVersion_ = other.osVersion_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public ClientInfo Clone() { return new ClientInfo(this); }
    private string clientId_ = "";
    public string ClientId {
      get { return clientId_; }
      set { clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string clientName_ = "";
    public string ClientName {
      get { return clientName_; }
      set { clientName_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string systemClientId_ = "";
    public string SystemClientId {
      get { return systemClientId_; }
      set { systemClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string ipAddress_ = "";
    public string IpAddress {
      get { return ipAddress_; }
      set { ipAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Unsigned 32-bit field 5 (tag 40); zero is unset. ProtocolMinorVersion below uses field 6 and
    /// tag 48 in the same way.
    /// </summary>
    private uint protocolMajorVersion_;
    public uint ProtocolMajorVersion {
      get { return protocolMajorVersion_; }
      set { protocolMajorVersion_ = value; }
    }
    private uint protocolMinorVersion_;
    public uint ProtocolMinorVersion {
      get { return protocolMinorVersion_; }
      set { protocolMinorVersion_ = value; }
    }
    /// <summary>
    /// String field 7 (tag 58). Like the other strings here it can never be null, and it is left
    /// out of the encoding when empty.
    /// </summary>
    private string os_ = "";
    public string Os {
      get { return os_; }
      set { os_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Unsigned 32-bit field 8 (tag 64); zero is unset and is skipped on write, hash and merge.
    /// </summary>
    private uint monitorAmount_;
    public uint MonitorAmount {
      get { return monitorAmount_; }
      set { monitorAmount_ = value; }
    }
    /// <summary>
    /// Field 9 (tag 72). False is the unset value, so merging can set it to true but never back to
    /// false.
    /// </summary>
    private bool isOnline_;
    public bool IsOnline {
      get { return isOnline_; }
      set { isOnline_ = value; }
    }
    /// <summary>
    /// Signed field 10 (tag 80), written with WriteInt32, so a negative value takes the
    /// sign-extended 10-byte varint.
    /// </summary>
    private int monitorSource_;
    public int MonitorSource {
      get { return monitorSource_; }
      set { monitorSource_ = value; }
    }
    /// <summary>
    /// Codec for MonitorWindows with tag 90, which is field 11, length-delimited. That means the
    /// list is written packed: one tag, one length, then the varints back to back.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_monitorWindows_codec
        = pb::FieldCodec.ForInt32(90);
    /// <summary>
    /// Never null and has no setter. Change its contents through the MonitorWindows list itself.
    /// </summary>
    private readonly pbc::RepeatedField<int> monitorWindows_ = new pbc::RepeatedField<int>();
    public pbc::RepeatedField<int> MonitorWindows { get { return monitorWindows_; } }
    /// <summary>
    /// Signed field 12 (tag 96), encoded like MonitorSource.
    /// </summary>
    private int multipleDisplaysPosition_;
    public int MultipleDisplaysPosition {
      get { return multipleDisplaysPosition_; }
      set { multipleDisplaysPosition_ = value; }
    }
    /// <summary>
    /// Landscape is the unset value for ScreenRotation. A Landscape client writes nothing for field
    /// 13, and merging a Landscape value never overwrites another rotation.
    /// </summary>
    private ClientInfo.Types.ScreenRotation screenRotation_ = ClientInfo.Types.ScreenRotation.Landscape;
    public ClientInfo.Types.ScreenRotation ScreenRotation {
      get { return screenRotation_; }
      set { screenRotation_ = value; }
    }
    /// <summary>
    /// Optional nested message. Null means absent, which differs from a ClientFlag with both flags
    /// false: that one still writes its tag and a zero length.
    /// </summary>
    private ClientFlag clientFlag_;
    public ClientFlag ClientFlag {
      get { return clientFlag_; }
      set { clientFlag_ = value; }
    }
    /// <summary>
    /// String field 15 (tag 122), the last field number whose tag still fits in a single byte.
    /// </summary>
    private string monitorId_ = "";
    public string MonitorId {
      get { return monitorId_; }
      set { monitorId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Field 16. Its tag value 128 no longer fits in one varint byte, which is why the write uses
    /// two tag bytes.
    /// </summary>
    private bool autoConnectFeature_;
    public bool AutoConnectFeature {
      get { return autoConnectFeature_; }
      set { autoConnectFeature_ = value; }
    }
    private bool contentTransferFeature_;
    public bool ContentTransferFeature {
      get { return contentTransferFeature_; }
      set { contentTransferFeature_ = value; }
    }
    /// <summary>
    /// String field 18; tag value 146 is encoded in two bytes.
    /// </summary>
    private string osVersion_ = "";
    public string OsVersion {
      get { return osVersion_; }
      set { osVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as ClientInfo); }
    /// <summary>
    /// Compares all eighteen declared fields in field order, then unknown fields. ClientFlag goes
    /// through object.Equals: two nulls match, a null and a non-null do not, and two non-null flags
    /// compare by content.
    /// </summary>
    public bool Equals(ClientInfo other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClientId != other.ClientId) return false;
      if (ClientName != other.ClientName) return false;
      if (SystemClientId != other.SystemClientId) return false;
      if (IpAddress != other.IpAddress) return false;
      if (ProtocolMajorVersion != other.ProtocolMajorVersion) return false;
      if (ProtocolMinorVersion != other.ProtocolMinorVersion) return false;
      if (Os != other.Os) return false;
      if (MonitorAmount != other.MonitorAmount) return false;
      if (IsOnline != other.IsOnline) return false;
      if (MonitorSource != other.MonitorSource) return false;
      if(!monitorWindows_.Equals(other.monitorWindows_)) return false;
      if (MultipleDisplaysPosition != other.MultipleDisplaysPosition) return false;
      if (ScreenRotation != other.ScreenRotation) return false;
      if (!object.Equals(ClientFlag, other.ClientFlag)) return false;
      if (MonitorId != other.MonitorId) return false;
      if (AutoConnectFeature != other.AutoConnectFeature) return false;
      if (ContentTransferFeature != other.ContentTransferFeature) return false;
      if (OsVersion != other.OsVersion) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    /// <summary>
    /// Hash over the non-default fields. The nested ClientFlag contributes through its own
    /// GetHashCode only when it is present.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
      if (ClientName.Length != 0) hash ^= ClientName.GetHashCode();
      if (SystemClientId.Length != 0) hash ^= SystemClientId.GetHashCode();
      if (IpAddress.Length != 0) hash ^= IpAddress.GetHashCode();
      if (ProtocolMajorVersion != 0) hash ^= ProtocolMajorVersion.GetHashCode();
      if (ProtocolMinorVersion != 0) hash ^= ProtocolMinorVersion.GetHashCode();
      if (Os.Length != 0) hash ^= Os.GetHashCode();
      if (MonitorAmount != 0) hash ^= MonitorAmount.GetHashCode();
      if (IsOnline != false) hash ^= IsOnline.GetHashCode();
      if (MonitorSource != 0) hash ^= MonitorSource.GetHashCode();
      hash ^= monitorWindows_.GetHashCode();
      if (MultipleDisplaysPosition != 0) hash ^= MultipleDisplaysPosition.GetHashCode();
      if (ScreenRotation != ClientInfo.Types.ScreenRotation.Landscape) hash ^= ScreenRotation.GetHashCode();
      if (clientFlag_ != null) hash ^= ClientFlag.GetHashCode();
      if (MonitorId.Length != 0) hash ^= MonitorId.GetHashCode();
      if (AutoConnectFeature != false) hash ^= AutoConnectFeature.GetHashCode();
      if (ContentTransferFeature != false) hash ^= ContentTransferFeature.GetHashCode();
      if (OsVersion.Length != 0) hash ^= OsVersion.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes all eighteen fields in field-number order, skipping each one at its unset value.
    /// Unknown fields come last.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClientId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClientId);
      }
      if (ClientName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ClientName);
      }
      if (SystemClientId.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(SystemClientId);
      }
      if (IpAddress.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(IpAddress);
      }
      if (ProtocolMajorVersion != 0) {
        output.WriteRawTag(40);
        output.WriteUInt32(ProtocolMajorVersion);
      }
      if (ProtocolMinorVersion != 0) {
        output.WriteRawTag(48);
        output.WriteUInt32(ProtocolMinorVersion);
      }
      if (Os.Length != 0) {
        output.WriteRawTag(58);
        output.WriteString(Os);
      }
      if (MonitorAmount != 0) {
        output.WriteRawTag(64);
        output.WriteUInt32(MonitorAmount);
      }
      if (IsOnline != false) {
        output.WriteRawTag(72);
        output.WriteBool(IsOnline);
      }
      if (MonitorSource != 0) {
        output.WriteRawTag(80);
        output.WriteInt32(MonitorSource);
      }
      // Packed write example: MonitorWindows [1, 2, 300] gives tag 90, a length byte of 4 (1 + 1 +
      // 2 varint bytes), then the values, 6 bytes in all. An empty list writes nothing, not even
      // the tag.
      monitorWindows_.WriteTo(ref output, _repeated_monitorWindows_codec);
      if (MultipleDisplaysPosition != 0) {
        output.WriteRawTag(96);
        output.WriteInt32(MultipleDisplaysPosition);
      }
      if (ScreenRotation != ClientInfo.Types.ScreenRotation.Landscape) {
        output.WriteRawTag(104);
        output.WriteEnum((int) ScreenRotation);
      }
      // Written whenever present. A ClientFlag with both flags false still produces tag 114 plus a
      // zero length byte, 2 bytes, so its presence survives a round trip.
      if (clientFlag_ != null) {
        output.WriteRawTag(114);
        output.WriteMessage(ClientFlag);
      }
      if (MonitorId.Length != 0) {
        output.WriteRawTag(122);
        output.WriteString(MonitorId);
      }
      if (AutoConnectFeature != false) {
        // Field 16 as a varint has tag value 128, which encodes as the two bytes 128 and 1. For
        // the same reason CalculateSize counts 2 tag bytes for this field and the next two.
        output.WriteRawTag(128, 1);
        output.WriteBool(AutoConnectFeature);
      }
      if (ContentTransferFeature != false) {
        // The bytes 136 and 1 encode tag value 136, field 17 as a varint.
        output.WriteRawTag(136, 1);
        output.WriteBool(ContentTransferFeature);
      }
      if (OsVersion.Length != 0) {
        // The bytes 146 and 1 encode tag value 146, field 18 length-delimited.
        output.WriteRawTag(146, 1);
        output.WriteString(OsVersion);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId); }
      if (ClientName.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientName); }
      if (SystemClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SystemClientId); }
      if (IpAddress.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(IpAddress); }
      if (ProtocolMajorVersion != 0) { size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ProtocolMajorVersion); }
      if (ProtocolMinorVersion != 0) { size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ProtocolMinorVersion); }
      if (Os.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(Os); }
      if (MonitorAmount != 0) { size += 1 + pb::CodedOutputStream.ComputeUInt32Size(MonitorAmount); }
      if (IsOnline != false) { size += 1 + 1; }
      if (MonitorSource != 0) { size += 1 + pb::CodedOutputStream.ComputeInt32Size(MonitorSource); }
      // The packed size counts tag, length prefix and payload together. For [1, 2, 300] it returns
      // 6, matching the write example.
      size += monitorWindows_.CalculateSize(_repeated_monitorWindows_codec);
      if (MultipleDisplaysPosition != 0) { size += 1 + pb::CodedOutputStream.ComputeInt32Size(MultipleDisplaysPosition); }
      if (ScreenRotation != ClientInfo.Types.ScreenRotation.Landscape) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ScreenRotation); }
      // ComputeMessageSize includes the nested length prefix. An all-false ClientFlag gives 0 + 1,
      // so with the tag byte this field costs 2.
      if (clientFlag_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClientFlag); }
      if (MonitorId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(MonitorId); }
      // 2 tag bytes plus 1 value byte for a true bool; a false bool costs nothing.
      if (AutoConnectFeature != false) { size += 2 + 1; }
      if (ContentTransferFeature != false) { size += 2 + 1; }
      if (OsVersion.Length != 0) { size += 2 + pb::CodedOutputStream.ComputeStringSize(OsVersion); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Overwrites scalars that other sets, appends other's MonitorWindows, and merges ClientFlag
    /// field by field instead of replacing it.
    /// </summary>
    public void MergeFrom(ClientInfo other) {
      if (other == null) { return; }
      if (other.ClientId.Length != 0) { ClientId = other.ClientId; }
      if (other.ClientName.Length != 0) { ClientName = other.ClientName; }
      if (other.SystemClientId.Length != 0) { SystemClientId = other.SystemClientId; }
      if (other.IpAddress.Length != 0) { IpAddress = other.IpAddress; }
      if (other.ProtocolMajorVersion != 0) { ProtocolMajorVersion = other.ProtocolMajorVersion; }
      if (other.ProtocolMinorVersion != 0) { ProtocolMinorVersion = other.ProtocolMinorVersion; }
      if (other.Os.Length != 0) { Os = other.Os; }
      if (other.MonitorAmount != 0) { MonitorAmount = other.MonitorAmount; }
      if (other.IsOnline != false) { IsOnline = other.IsOnline; }
      if (other.MonitorSource != 0) { MonitorSource = other.MonitorSource; }
      monitorWindows_.Add(other.monitorWindows_);
      if (other.MultipleDisplaysPosition != 0) { MultipleDisplaysPosition = other.MultipleDisplaysPosition; }
      if (other.ScreenRotation != ClientInfo.Types.ScreenRotation.Landscape) { ScreenRotation = other.ScreenRotation; }
      // When this ClientFlag is absent, an empty one is created first and then merged.
      // ClientFlag.MergeFrom's rule then applies: a true flag in other sets the flag here, but a
      // false one never clears it.
      if (other.clientFlag_ != null) {
        if (clientFlag_ == null) { ClientFlag = new ClientFlag(); }
        ClientFlag.MergeFrom(other.ClientFlag);
      }
      if (other.MonitorId.Length != 0) { MonitorId = other.MonitorId; }
      if (other.AutoConnectFeature != false) { AutoConnectFeature = other.AutoConnectFeature; }
      if (other.ContentTransferFeature != false) { ContentTransferFeature = other.ContentTransferFeature; }
      if (other.OsVersion.Length != 0) { OsVersion = other.OsVersion; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClientId = input.ReadString();
            break;
          }
          case 18: {
            ClientName = input.ReadString();
            break;
          }
          case 26: {
            SystemClientId = input.ReadString();
            break;
          }
          case 34: {
            IpAddress = input.ReadString();
            break;
          }
          case 40: {
            ProtocolMajorVersion = input.ReadUInt32();
            break;
          }
          case 48: {
            ProtocolMinorVersion = input.ReadUInt32();
            break;
          }
          case 58: {
            Os = input.ReadString();
            break;
          }
          case 64: {
            MonitorAmount = input.ReadUInt32();
            break;
          }
          case 72: {
            IsOnline = input.ReadBool();
            break;
          }
          case 80: {
            MonitorSource = input.ReadInt32();
            break;
          }
          // Accepts field 11 in packed form (tag 90) and unpacked form (tag 88, one varint per
          // tag). AddEntriesFrom picks the form from the tag, so input in either form fills the
          // same list.
          case 90:
          case 88: {
            monitorWindows_.AddEntriesFrom(ref input, _repeated_monitorWindows_codec);
            break;
          }
          case 96: {
            MultipleDisplaysPosition = input.ReadInt32();
            break;
          }
          case 104: {
            ScreenRotation = (ClientInfo.Types.ScreenRotation) input.ReadEnum();
            break;
          }
          case 114: {
            // A second occurrence of field 14 merges into the existing ClientFlag instead of
            // replacing it, because ReadMessage parses into the instance it is given.
            if (clientFlag_ == null) { ClientFlag = new ClientFlag(); }
            input.ReadMessage(ClientFlag);
            break;
          }
          case 122: {
            MonitorId = input.ReadString();
            break;
          }
          // ReadTag returns the decoded tag value, so the two wire bytes 128 and 1 arrive here as
          // 128. Cases 136 and 146 work the same way.
          case 128: {
            AutoConnectFeature = input.ReadBool();
            break;
          }
          case 136: {
            ContentTransferFeature = input.ReadBool();
            break;
          }
          case 146: {
            OsVersion = input.ReadString();
            break;
          }
        }
      }
    }
    public static partial class Types {
      /// <summary>
      /// Values carried by field 13. Landscape, value 0, is the default and is never written.
      /// OriginalName keeps each member's proto name for reflection and JSON.
      /// </summary>
      public enum ScreenRotation {
        [pbr::OriginalName("LANDSCAPE")] Landscape = 0,
        [pbr::OriginalName("PORTRAIT")] Portrait = 1,
        [pbr::OriginalName("LANDSCAPE_FLIPPED")] LandscapeFlipped = 2,
        [pbr::OriginalName("PORTRAIT_FLIPPED")] PortraitFlipped = 3,
      }
    }
  }
  public sealed partial class ClientFlag : pb::IMessage<ClientFlag>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for ClientFlag, the nested message in ClientInfo field 14.
    /// </summary>
    private static readonly pb::MessageParser<ClientFlag> _parser = new pb::MessageParser<ClientFlag>(() => new ClientFlag());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ClientFlag> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[5]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public ClientFlag() { }
    /// <summary>
    /// Copies both flags and clones the unknown fields. A cloned ClientFlag is never shared with
    /// the ClientInfo it came from.
    /// </summary>
    public ClientFlag(ClientFlag other) : this() {
      isSystemMode_ = other.isSystemMode_;
      isUserActive_ = other.isUserActive_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public ClientFlag Clone() { return new ClientFlag(this); }
    /// <summary>
    /// Field 1 (tag 8); false is the unset value. IsUserActive below is field 2, tag 16.
    /// </summary>
    private bool isSystemMode_;
    public bool IsSystemMode {
      get { return isSystemMode_; }
      set { isSystemMode_ = value; }
    }
    private bool isUserActive_;
    public bool IsUserActive {
      get { return isUserActive_; }
      set { isUserActive_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as ClientFlag); }
    /// <summary>
    /// Equal when both flags match and the unknown fields match. An all-false instance therefore
    /// equals a new one, even though its presence inside ClientInfo is still encoded.
    /// </summary>
    public bool Equals(ClientFlag other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (IsSystemMode != other.IsSystemMode) return false;
      if (IsUserActive != other.IsUserActive) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (IsSystemMode != false) hash ^= IsSystemMode.GetHashCode();
      if (IsUserActive != false) hash ^= IsUserActive.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // With both flags true this encodes to 4 bytes: tag 8, 1, tag 16, 1. With both flags false
      // it encodes to nothing.
      if (IsSystemMode != false) {
        output.WriteRawTag(8);
        output.WriteBool(IsSystemMode);
      }
      if (IsUserActive != false) {
        output.WriteRawTag(16);
        output.WriteBool(IsUserActive);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (IsSystemMode != false) { size += 1 + 1; }
      if (IsUserActive != false) { size += 1 + 1; }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// False counts as unset, so merging can turn a flag on but never off. To clear a flag, assign
    /// false directly.
    /// </summary>
    public void MergeFrom(ClientFlag other) {
      if (other == null) { return; }
      if (other.IsSystemMode != false) { IsSystemMode = other.IsSystemMode; }
      if (other.IsUserActive != false) { IsUserActive = other.IsUserActive; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Tags 8 and 16 are fields 1 and 2 as varints. ReadBool treats any non-zero varint as
          // true.
          case 8: {
            IsSystemMode = input.ReadBool();
            break;
          }
          case 16: {
            IsUserActive = input.ReadBool();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandHello : pb::IMessage<CommandHello>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandHello. Each parse starts with empty ClientId and ResumeClusterId and zero
    /// version numbers.
    /// </summary>
    private static readonly pb::MessageParser<CommandHello> _parser = new pb::MessageParser<CommandHello>(() => new CommandHello());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandHello> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[6]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandHello() { }
    /// <summary>
    /// All five fields are immutable values, so only the unknown-field set needs cloning.
    /// </summary>
    public CommandHello(CommandHello other) : this() {
      clientId_ = other.clientId_;
      protocolMajorVersion_ = other.protocolMajorVersion_;
      protocolMinorVersion_ = other.protocolMinorVersion_;
      resumeClusterId_ = other.resumeClusterId_;
      resumeClusterTimestamp_ = other.resumeClusterTimestamp_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandHello Clone() { return new CommandHello(this); }
    private string clientId_ = "";
    public string ClientId {
      get { return clientId_; }
      set { clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Unsigned 32-bit field 2 (tag 16); ComputeUInt32Size gives 1 to 5 bytes. ProtocolMinorVersion
    /// is field 3, tag 24.
    /// </summary>
    private uint protocolMajorVersion_;
    public uint ProtocolMajorVersion {
      get { return protocolMajorVersion_; }
      set { protocolMajorVersion_ = value; }
    }
    private uint protocolMinorVersion_;
    public uint ProtocolMinorVersion {
      get { return protocolMinorVersion_; }
      set { protocolMinorVersion_ = value; }
    }
    /// <summary>
    /// String field 4 (tag 34). Empty means unset and is left out of the encoding.
    /// </summary>
    private string resumeClusterId_ = "";
    public string ResumeClusterId {
      get { return resumeClusterId_; }
      set { resumeClusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Signed 64-bit field 5 (tag 40). Zero is unset, and a negative value costs 11 bytes.
    /// </summary>
    private long resumeClusterTimestamp_;
    public long ResumeClusterTimestamp {
      get { return resumeClusterTimestamp_; }
      set { resumeClusterTimestamp_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandHello); }
    /// <summary>
    /// Compares the five fields in declaration order, then unknown fields. Strings use ordinal
    /// comparison.
    /// </summary>
    public bool Equals(CommandHello other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClientId != other.ClientId) return false;
      if (ProtocolMajorVersion != other.ProtocolMajorVersion) return false;
      if (ProtocolMinorVersion != other.ProtocolMinorVersion) return false;
      if (ResumeClusterId != other.ResumeClusterId) return false;
      if (ResumeClusterTimestamp != other.ResumeClusterTimestamp) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
      if (ProtocolMajorVersion != 0) hash ^= ProtocolMajorVersion.GetHashCode();
      if (ProtocolMinorVersion != 0) hash ^= ProtocolMinorVersion.GetHashCode();
      if (ResumeClusterId.Length != 0) hash ^= ResumeClusterId.GetHashCode();
      if (ResumeClusterTimestamp != 0L) hash ^= ResumeClusterTimestamp.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Five fields in order 1 to 5. A CommandHello with ClientId "c1" and ProtocolMajorVersion 2
    /// encodes to tag 10, length 2, the two bytes, then tag 16 and 2: 6 bytes in all.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClientId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClientId);
      }
      if (ProtocolMajorVersion != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(ProtocolMajorVersion);
      }
      if (ProtocolMinorVersion != 0) {
        output.WriteRawTag(24);
        output.WriteUInt32(ProtocolMinorVersion);
      }
      if (ResumeClusterId.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(ResumeClusterId);
      }
      if (ResumeClusterTimestamp != 0L) {
        output.WriteRawTag(40);
        output.WriteInt64(ResumeClusterTimestamp);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    /// <summary>
    /// For the same example this returns (1 + 1 + 2) + (1 + 1) = 6, which must equal the number of
    /// bytes InternalWriteTo emits.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (ClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId); }
      if (ProtocolMajorVersion != 0) { size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ProtocolMajorVersion); }
      if (ProtocolMinorVersion != 0) { size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ProtocolMinorVersion); }
      if (ResumeClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ResumeClusterId); }
      if (ResumeClusterTimestamp != 0L) { size += 1 + pb::CodedOutputStream.ComputeInt64Size(ResumeClusterTimestamp); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Copies only the set fields of other. A zero version number in other cannot reset a version
    /// already held here.
    /// </summary>
    public void MergeFrom(CommandHello other) {
      if (other == null) { return; }
      if (other.ClientId.Length != 0) { ClientId = other.ClientId; }
      if (other.ProtocolMajorVersion != 0) { ProtocolMajorVersion = other.ProtocolMajorVersion; }
      if (other.ProtocolMinorVersion != 0) { ProtocolMinorVersion = other.ProtocolMinorVersion; }
      if (other.ResumeClusterId.Length != 0) { ResumeClusterId = other.ResumeClusterId; }
      if (other.ResumeClusterTimestamp != 0L) { ResumeClusterTimestamp = other.ResumeClusterTimestamp; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Maps tags 10, 16, 24, 34 and 40 to the five fields. Other tags are kept as unknown fields
    /// and re-emitted on write.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClientId = input.ReadString();
            break;
          }
          case 16: {
            ProtocolMajorVersion = input.ReadUInt32();
            break;
          }
          case 24: {
            ProtocolMinorVersion = input.ReadUInt32();
            break;
          }
          case 34: {
            ResumeClusterId = input.ReadString();
            break;
          }
          case 40: {
            ResumeClusterTimestamp = input.ReadInt64();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandHelloResponse : pb::IMessage<CommandHelloResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandHelloResponse, which has seven scalar and string fields and no nested
    /// messages.
    /// </summary>
    private static readonly pb::MessageParser<CommandHelloResponse> _parser = new pb::MessageParser<CommandHelloResponse>(() => new CommandHelloResponse());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandHelloResponse> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[7]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandHelloResponse() { }
    /// <summary>
    /// Copies all seven fields by value and clones the unknown-field set.
    /// </summary>
    public CommandHelloResponse(CommandHelloResponse other) : this() {
      clusterId_ = other.clusterId_;
      clientId_ = other.clientId_;
      protocolMajorVersion_ = other.protocolMajorVersion_;
      protocolMinorVersion_ = other.protocolMinorVersion_;
      isActive_ = other.isActive_;
      activeClientAddress_ = other.activeClientAddress_;
      isOnline_ = other.isOnline_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandHelloResponse Clone() { return new CommandHelloResponse(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string clientId_ = "";
    public string ClientId {
      get { return clientId_; }
      set { clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private uint protocolMajorVersion_;
    public uint ProtocolMajorVersion {
      get { return protocolMajorVersion_; }
      set { protocolMajorVersion_ = value; }
    }
    private uint protocolMinorVersion_;
    public uint ProtocolMinorVersion {
      get { return protocolMinorVersion_; }
      set { protocolMinorVersion_ = value; }
    }
    /// <summary>
    /// Field 5 (tag 40); false is unset.
    /// </summary>
    private bool isActive_;
    public bool IsActive {
      get { return isActive_; }
      set { isActive_ = value; }
    }
    /// <summary>
    /// String field 6 (tag 50). Empty is unset and is skipped on write, hash and merge.
    /// </summary>
    private string activeClientAddress_ = "";
    public string ActiveClientAddress {
      get { return activeClientAddress_; }
      set { activeClientAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Field 7 (tag 56); false is unset.
    /// </summary>
    private bool isOnline_;
    public bool IsOnline {
      get { return isOnline_; }
      set { isOnline_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandHelloResponse); }
    /// <summary>
    /// Compares all seven fields plus unknown fields. Two responses that differ only in a flag are
    /// unequal.
    /// </summary>
    public bool Equals(CommandHelloResponse other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (ClientId != other.ClientId) return false;
      if (ProtocolMajorVersion != other.ProtocolMajorVersion) return false;
      if (ProtocolMinorVersion != other.ProtocolMinorVersion) return false;
      if (IsActive != other.IsActive) return false;
      if (ActiveClientAddress != other.ActiveClientAddress) return false;
      if (IsOnline != other.IsOnline) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
      if (ProtocolMajorVersion != 0) hash ^= ProtocolMajorVersion.GetHashCode();
      if (ProtocolMinorVersion != 0) hash ^= ProtocolMinorVersion.GetHashCode();
      if (IsActive != false) hash ^= IsActive.GetHashCode();
      if (ActiveClientAddress.Length != 0) hash ^= ActiveClientAddress.GetHashCode();
      if (IsOnline != false) hash ^= IsOnline.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes fields 1 to 7 in order, each only when set. The tags run 10, 18, 24, 32, 40, 50, 56.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (ClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ClientId);
      }
      if (ProtocolMajorVersion != 0) {
        output.WriteRawTag(24);
        output.WriteUInt32(ProtocolMajorVersion);
      }
      if (ProtocolMinorVersion != 0) {
        output.WriteRawTag(32);
        output.WriteUInt32(ProtocolMinorVersion);
      }
      if (IsActive != false) {
        output.WriteRawTag(40);
        output.WriteBool(IsActive);
      }
      if (ActiveClientAddress.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(ActiveClientAddress);
      }
      if (IsOnline != false) {
        output.WriteRawTag(56);
        output.WriteBool(IsOnline);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    /// <summary>
    /// Each true bool costs 2 bytes, so a response with only IsActive and IsOnline set encodes to 4
    /// bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (ClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId); }
      if (ProtocolMajorVersion != 0) { size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ProtocolMajorVersion); }
      if (ProtocolMinorVersion != 0) { size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ProtocolMinorVersion); }
      if (IsActive != false) { size += 1 + 1; }
      if (ActiveClientAddress.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ActiveClientAddress); }
      if (IsOnline != false) { size += 1 + 1; }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Booleans from other can only switch flags on, and empty strings never clear existing ones. A
    /// true IsOnline here stays true after any merge.
    /// </summary>
    public void MergeFrom(CommandHelloResponse other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.ClientId.Length != 0) { ClientId = other.ClientId; }
      if (other.ProtocolMajorVersion != 0) { ProtocolMajorVersion = other.ProtocolMajorVersion; }
      if (other.ProtocolMinorVersion != 0) { ProtocolMinorVersion = other.ProtocolMinorVersion; }
      if (other.IsActive != false) { IsActive = other.IsActive; }
      if (other.ActiveClientAddress.Length != 0) { ActiveClientAddress = other.ActiveClientAddress; }
      if (other.IsOnline != false) { IsOnline = other.IsOnline; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// The parse loop assigns directly on each recognized tag, so the last occurrence of a field
    /// wins.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            ClientId = input.ReadString();
            break;
          }
          case 24: {
            ProtocolMajorVersion = input.ReadUInt32();
            break;
          }
          case 32: {
            ProtocolMinorVersion = input.ReadUInt32();
            break;
          }
          case 40: {
            IsActive = input.ReadBool();
            break;
          }
          case 50: {
            ActiveClientAddress = input.ReadString();
            break;
          }
          case 56: {
            IsOnline = input.ReadBool();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandJoin : pb::IMessage<CommandJoin>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandJoin, which carries one optional nested ClientInfo.
    /// </summary>
    private static readonly pb::MessageParser<CommandJoin> _parser = new pb::MessageParser<CommandJoin>(() => new CommandJoin());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandJoin> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[8]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandJoin() { }
    /// <summary>
    /// Client is the only nested message here. It is cloned when present, so the copy owns its own
    /// ClientInfo and MonitorWindows list.
    /// </summary>
    public CommandJoin(CommandJoin other) : this() {
      setup_ = other.setup_;
      monitorId_ = other.monitorId_;
      client_ = other.client_ != null ? other.client_.Clone() : null;
      guest_ = other.guest_;
      resumeClusterId_ = other.resumeClusterId_;
      resumeClusterTimestamp_ = other.resumeClusterTimestamp_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandJoin Clone() { return new CommandJoin(this); }
    /// <summary>
    /// Field 1 (tag 8); SetupType.Invalid is the unset value and is not written.
    /// </summary>
    private SetupType setup_ = SetupType.Invalid;
    public SetupType Setup {
      get { return setup_; }
      set { setup_ = value; }
    }
    private string monitorId_ = "";
    public string MonitorId {
      get { return monitorId_; }
      set { monitorId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Optional ClientInfo under field 3. Null means no client was sent, and the setter accepts
    /// null to remove it.
    /// </summary>
    private ClientInfo client_;
    public ClientInfo Client {
      get { return client_; }
      set { client_ = value; }
    }
    /// <summary>
    /// Field 4 (tag 32); false is unset.
    /// </summary>
    private bool guest_;
    public bool Guest {
      get { return guest_; }
      set { guest_ = value; }
    }
    private string resumeClusterId_ = "";
    public string ResumeClusterId {
      get { return resumeClusterId_; }
      set { resumeClusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private long resumeClusterTimestamp_;
    public long ResumeClusterTimestamp {
      get { return resumeClusterTimestamp_; }
      set { resumeClusterTimestamp_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandJoin); }
    /// <summary>
    /// Client is compared with object.Equals, so presence and content both matter. The other five
    /// fields compare by value.
    /// </summary>
    public bool Equals(CommandJoin other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (Setup != other.Setup) return false;
      if (MonitorId != other.MonitorId) return false;
      if (!object.Equals(Client, other.Client)) return false;
      if (Guest != other.Guest) return false;
      if (ResumeClusterId != other.ResumeClusterId) return false;
      if (ResumeClusterTimestamp != other.ResumeClusterTimestamp) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (Setup != SetupType.Invalid) hash ^= Setup.GetHashCode();
      if (MonitorId.Length != 0) hash ^= MonitorId.GetHashCode();
      if (client_ != null) hash ^= Client.GetHashCode();
      if (Guest != false) hash ^= Guest.GetHashCode();
      if (ResumeClusterId.Length != 0) hash ^= ResumeClusterId.GetHashCode();
      if (ResumeClusterTimestamp != 0L) hash ^= ResumeClusterTimestamp.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Client is written with tag 26, then its length and its encoding. The nested ClientInfo's own
    /// CalculateSize supplies that length.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Setup != SetupType.Invalid) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Setup);
      }
      if (MonitorId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(MonitorId);
      }
      if (client_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Client);
      }
      if (Guest != false) {
        output.WriteRawTag(32);
        output.WriteBool(Guest);
      }
      if (ResumeClusterId.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(ResumeClusterId);
      }
      if (ResumeClusterTimestamp != 0L) {
        output.WriteRawTag(48);
        output.WriteInt64(ResumeClusterTimestamp);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (Setup != SetupType.Invalid) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Setup); }
      if (MonitorId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(MonitorId); }
      // A nested ClientInfo of 20 bytes adds 1 tag byte + 1 length byte + 20 = 22 bytes.
      if (client_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(Client); }
      if (Guest != false) { size += 1 + 1; }
      if (ResumeClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ResumeClusterId); }
      if (ResumeClusterTimestamp != 0L) { size += 1 + pb::CodedOutputStream.ComputeInt64Size(ResumeClusterTimestamp); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Client is merged recursively, so a partial ClientInfo in other overwrites only the client
    /// fields it sets and appends its MonitorWindows to the existing ones.
    /// </summary>
    public void MergeFrom(CommandJoin other) {
      if (other == null) { return; }
      if (other.Setup != SetupType.Invalid) { Setup = other.Setup; }
      if (other.MonitorId.Length != 0) { MonitorId = other.MonitorId; }
      if (other.client_ != null) {
        if (client_ == null) { Client = new ClientInfo(); }
        Client.MergeFrom(other.Client);
      }
      if (other.Guest != false) { Guest = other.Guest; }
      if (other.ResumeClusterId.Length != 0) { ResumeClusterId = other.ResumeClusterId; }
      if (other.ResumeClusterTimestamp != 0L) { ResumeClusterTimestamp = other.ResumeClusterTimestamp; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            Setup = (SetupType) input.ReadEnum();
            break;
          }
          case 18: {
            MonitorId = input.ReadString();
            break;
          }
          case 26: {
            // When field 3 repeats, the second ClientInfo merges into the first instead of
            // replacing it, because ReadMessage parses into the existing instance.
            if (client_ == null) { Client = new ClientInfo(); }
            input.ReadMessage(Client);
            break;
          }
          case 32: {
            Guest = input.ReadBool();
            break;
          }
          case 42: {
            ResumeClusterId = input.ReadString();
            break;
          }
          case 48: {
            ResumeClusterTimestamp = input.ReadInt64();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandJoinResponse : pb::IMessage<CommandJoinResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandJoinResponse, which can carry both a ClusterState and a ClusterData.
    /// </summary>
    private static readonly pb::MessageParser<CommandJoinResponse> _parser = new pb::MessageParser<CommandJoinResponse>(() => new CommandJoinResponse());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandJoinResponse> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[9]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandJoinResponse() { }
    /// <summary>
    /// Both nested messages are deep-cloned when present. The copy's client lists and arrangement
    /// lists are separate from the source's.
    /// </summary>
    public CommandJoinResponse(CommandJoinResponse other) : this() {
      clusterId_ = other.clusterId_;
      clientId_ = other.clientId_;
      clusterState_ = other.clusterState_ != null ? other.clusterState_.Clone() : null;
      clusterData_ = other.clusterData_ != null ? other.clusterData_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandJoinResponse Clone() { return new CommandJoinResponse(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string clientId_ = "";
    public string ClientId {
      get { return clientId_; }
      set { clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Optional ClusterState under field 3 (tag 26); null means absent.
    /// </summary>
    private ClusterState clusterState_;
    public ClusterState ClusterState {
      get { return clusterState_; }
      set { clusterState_ = value; }
    }
    /// <summary>
    /// Optional ClusterData under field 4 (tag 34); null means absent.
    /// </summary>
    private ClusterData clusterData_;
    public ClusterData ClusterData {
      get { return clusterData_; }
      set { clusterData_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandJoinResponse); }
    /// <summary>
    /// Nested messages go through object.Equals, which compares them by content when both are
    /// present.
    /// </summary>
    public bool Equals(CommandJoinResponse other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (ClientId != other.ClientId) return false;
      if (!object.Equals(ClusterState, other.ClusterState)) return false;
      if (!object.Equals(ClusterData, other.ClusterData)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
      if (clusterState_ != null) hash ^= ClusterState.GetHashCode();
      if (clusterData_ != null) hash ^= ClusterData.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Strings first, then each nested message as tag, length and encoding. An absent nested
    /// message writes nothing.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (ClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ClientId);
      }
      if (clusterState_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(ClusterState);
      }
      if (clusterData_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(ClusterData);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (ClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId); }
      // An empty but present ClusterState still costs 1 + 1 = 2 bytes: its tag plus a zero length.
      if (clusterState_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClusterState); }
      if (clusterData_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClusterData); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Nested messages merge recursively, so other's Clients are appended to this ClusterState's
    /// Clients and other's Arrangement is appended to this ClusterData's.
    /// </summary>
    public void MergeFrom(CommandJoinResponse other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.ClientId.Length != 0) { ClientId = other.ClientId; }
      if (other.clusterState_ != null) {
        if (clusterState_ == null) { ClusterState = new ClusterState(); }
        ClusterState.MergeFrom(other.ClusterState);
      }
      if (other.clusterData_ != null) {
        if (clusterData_ == null) { ClusterData = new ClusterData(); }
        ClusterData.MergeFrom(other.ClusterData);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            ClientId = input.ReadString();
            break;
          }
          case 26: {
            // A missing ClusterState is created before reading, and an existing one is merged
            // into. ClusterData at tag 34 follows the same rule.
            if (clusterState_ == null) { ClusterState = new ClusterState(); }
            input.ReadMessage(ClusterState);
            break;
          }
          case 34: {
            if (clusterData_ == null) { ClusterData = new ClusterData(); }
            input.ReadMessage(ClusterData);
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandInvite : pb::IMessage<CommandInvite>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandInvite, which has two string lists and a resume flag.
    /// </summary>
    private static readonly pb::MessageParser<CommandInvite> _parser = new pb::MessageParser<CommandInvite>(() => new CommandInvite());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandInvite> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[10]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandInvite() { }
    /// <summary>
    /// Both lists are cloned, so the copy's SystemIds and ClientIds can change independently of the
    /// source.
    /// </summary>
    public CommandInvite(CommandInvite other) : this() {
      setup_ = other.setup_;
      monitorId_ = other.monitorId_;
      clientId_ = other.clientId_;
      systemIds_ = other.systemIds_.Clone();
      clientIds_ = other.clientIds_.Clone();
      isResume_ = other.isResume_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandInvite Clone() { return new CommandInvite(this); }
    private SetupType setup_ = SetupType.Invalid;
    public SetupType Setup {
      get { return setup_; }
      set { setup_ = value; }
    }
    private string monitorId_ = "";
    public string MonitorId {
      get { return monitorId_; }
      set { monitorId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string clientId_ = "";
    public string ClientId {
      get { return clientId_; }
      set { clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// SystemIds codec: tag 34, field 4, one length-delimited entry per string.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_systemIds_codec
        = pb::FieldCodec.ForString(34);
    private readonly pbc::RepeatedField<string> systemIds_ = new pbc::RepeatedField<string>();
    public pbc::RepeatedField<string> SystemIds { get { return systemIds_; } }
    /// <summary>
    /// ClientIds codec: tag 42, field 5, written the same way as SystemIds.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_clientIds_codec
        = pb::FieldCodec.ForString(42);
    private readonly pbc::RepeatedField<string> clientIds_ = new pbc::RepeatedField<string>();
    public pbc::RepeatedField<string> ClientIds { get { return clientIds_; } }
    /// <summary>
    /// Field 6 (tag 48); false is unset.
    /// </summary>
    private bool isResume_;
    public bool IsResume {
      get { return isResume_; }
      set { isResume_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandInvite); }
    /// <summary>
    /// Both lists compare in order, so the same IDs in a different order make two invites unequal.
    /// </summary>
    public bool Equals(CommandInvite other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (Setup != other.Setup) return false;
      if (MonitorId != other.MonitorId) return false;
      if (ClientId != other.ClientId) return false;
      if(!systemIds_.Equals(other.systemIds_)) return false;
      if(!clientIds_.Equals(other.clientIds_)) return false;
      if (IsResume != other.IsResume) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (Setup != SetupType.Invalid) hash ^= Setup.GetHashCode();
      if (MonitorId.Length != 0) hash ^= MonitorId.GetHashCode();
      if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
      hash ^= systemIds_.GetHashCode();
      hash ^= clientIds_.GetHashCode();
      if (IsResume != false) hash ^= IsResume.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes the scalars, then every SystemIds entry, then every ClientIds entry, then IsResume.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Setup != SetupType.Invalid) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Setup);
      }
      if (MonitorId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(MonitorId);
      }
      if (ClientId.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(ClientId);
      }
      systemIds_.WriteTo(ref output, _repeated_systemIds_codec);
      clientIds_.WriteTo(ref output, _repeated_clientIds_codec);
      if (IsResume != false) {
        output.WriteRawTag(48);
        output.WriteBool(IsResume);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (Setup != SetupType.Invalid) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Setup); }
      if (MonitorId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(MonitorId); }
      if (ClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId); }
      // SystemIds ["ab", "c"] contributes (1 + 1 + 2) + (1 + 1 + 1) = 7 bytes.
      size += systemIds_.CalculateSize(_repeated_systemIds_codec);
      size += clientIds_.CalculateSize(_repeated_clientIds_codec);
      if (IsResume != false) { size += 1 + 1; }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Both lists are appended, not replaced, so merging an invite into itself doubles both lists.
    /// </summary>
    public void MergeFrom(CommandInvite other) {
      if (other == null) { return; }
      if (other.Setup != SetupType.Invalid) { Setup = other.Setup; }
      if (other.MonitorId.Length != 0) { MonitorId = other.MonitorId; }
      if (other.ClientId.Length != 0) { ClientId = other.ClientId; }
      systemIds_.Add(other.systemIds_);
      clientIds_.Add(other.clientIds_);
      if (other.IsResume != false) { IsResume = other.IsResume; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            Setup = (SetupType) input.ReadEnum();
            break;
          }
          case 18: {
            MonitorId = input.ReadString();
            break;
          }
          case 26: {
            ClientId = input.ReadString();
            break;
          }
          // Each tag 34 or 42 appends one string, so entries keep their wire order.
          case 34: {
            systemIds_.AddEntriesFrom(ref input, _repeated_systemIds_codec);
            break;
          }
          case 42: {
            clientIds_.AddEntriesFrom(ref input, _repeated_clientIds_codec);
            break;
          }
          case 48: {
            IsResume = input.ReadBool();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandSyncFull : pb::IMessage<CommandSyncFull>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandSyncFull, which holds a ClusterId and optional ClusterState and
    /// ClusterData.
    /// </summary>
    private static readonly pb::MessageParser<CommandSyncFull> _parser = new pb::MessageParser<CommandSyncFull>(() => new CommandSyncFull());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSyncFull> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[11]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSyncFull() { }
    /// <summary>
    /// Deep-clones both nested messages when they are present and leaves null ones null.
    /// </summary>
    public CommandSyncFull(CommandSyncFull other) : this() {
      clusterId_ = other.clusterId_;
      clusterState_ = other.clusterState_ != null ? other.clusterState_.Clone() : null;
      clusterData_ = other.clusterData_ != null ? other.clusterData_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandSyncFull Clone() { return new CommandSyncFull(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// ClusterState is field 2 (tag 18) here, while CommandJoinResponse puts the same type in field
    /// 3. The tags differ between the two messages.
    /// </summary>
    private ClusterState clusterState_;
    public ClusterState ClusterState {
      get { return clusterState_; }
      set { clusterState_ = value; }
    }
    private ClusterData clusterData_;
    public ClusterData ClusterData {
      get { return clusterData_; }
      set { clusterData_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandSyncFull); }
    /// <summary>
    /// Compares ClusterId, then both nested messages by content, then unknown fields.
    /// </summary>
    public bool Equals(CommandSyncFull other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (!object.Equals(ClusterState, other.ClusterState)) return false;
      if (!object.Equals(ClusterData, other.ClusterData)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (clusterState_ != null) hash ^= ClusterState.GetHashCode();
      if (clusterData_ != null) hash ^= ClusterData.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes ClusterId (10), ClusterState (18) and ClusterData (26), each only when set or
    /// present.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (clusterState_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(ClusterState);
      }
      if (clusterData_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(ClusterData);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (clusterState_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClusterState); }
      if (clusterData_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClusterData); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Creates missing nested messages before merging into them, so other's nested lists are
    /// appended to this instance's lists.
    /// </summary>
    public void MergeFrom(CommandSyncFull other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.clusterState_ != null) {
        if (clusterState_ == null) { ClusterState = new ClusterState(); }
        ClusterState.MergeFrom(other.ClusterState);
      }
      if (other.clusterData_ != null) {
        if (clusterData_ == null) { ClusterData = new ClusterData(); }
        ClusterData.MergeFrom(other.ClusterData);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          // Parsing into an instance that already has a ClusterState merges the incoming one into
          // it, with its list entries appended.
          case 18: {
            if (clusterState_ == null) { ClusterState = new ClusterState(); }
            input.ReadMessage(ClusterState);
            break;
          }
          case 26: {
            if (clusterData_ == null) { ClusterData = new ClusterData(); }
            input.ReadMessage(ClusterData);
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandSyncState : pb::IMessage<CommandSyncState>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandSyncState, a ClusterId plus an optional ClusterState.
    /// </summary>
    private static readonly pb::MessageParser<CommandSyncState> _parser = new pb::MessageParser<CommandSyncState>(() => new CommandSyncState());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSyncState> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[12]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSyncState() { }
    /// <summary>
    /// The nested ClusterState is cloned when present, including its Clients and Hotkeys lists.
    /// </summary>
    public CommandSyncState(CommandSyncState other) : this() {
      clusterId_ = other.clusterId_;
      clusterState_ = other.clusterState_ != null ? other.clusterState_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandSyncState Clone() { return new CommandSyncState(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Optional ClusterState under field 2 (tag 18); null means absent.
    /// </summary>
    private ClusterState clusterState_;
    public ClusterState ClusterState {
      get { return clusterState_; }
      set { clusterState_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandSyncState); }
    public bool Equals(CommandSyncState other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (!object.Equals(ClusterState, other.ClusterState)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (clusterState_ != null) hash ^= ClusterState.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// ClusterId under tag 10, then ClusterState under tag 18 as a length-delimited nested message.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (clusterState_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(ClusterState);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (clusterState_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClusterState); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Recursive merge of ClusterState. Clients are appended, not matched, so repeated merges
    /// accumulate entries.
    /// </summary>
    public void MergeFrom(CommandSyncState other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.clusterState_ != null) {
        if (clusterState_ == null) { ClusterState = new ClusterState(); }
        ClusterState.MergeFrom(other.ClusterState);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          // A repeated field 2 merges into the same ClusterState, growing its lists.
          case 18: {
            if (clusterState_ == null) { ClusterState = new ClusterState(); }
            input.ReadMessage(ClusterState);
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandSyncData : pb::IMessage<CommandSyncData>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandSyncData, a ClusterId plus an optional ClusterData.
    /// </summary>
    private static readonly pb::MessageParser<CommandSyncData> _parser = new pb::MessageParser<CommandSyncData>(() => new CommandSyncData());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSyncData> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[13]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSyncData() { }
    /// <summary>
    /// The nested ClusterData is cloned when present, including both of its string lists.
    /// </summary>
    public CommandSyncData(CommandSyncData other) : this() {
      clusterId_ = other.clusterId_;
      clusterData_ = other.clusterData_ != null ? other.clusterData_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandSyncData Clone() { return new CommandSyncData(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Optional ClusterData under field 2 (tag 18); null means absent.
    /// </summary>
    private ClusterData clusterData_;
    public ClusterData ClusterData {
      get { return clusterData_; }
      set { clusterData_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandSyncData); }
    public bool Equals(CommandSyncData other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (!object.Equals(ClusterData, other.ClusterData)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (clusterData_ != null) hash ^= ClusterData.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// ClusterId under tag 10, then ClusterData as tag 18, length and nested encoding.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (clusterData_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(ClusterData);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (clusterData_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(ClusterData); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// A missing ClusterData is created and then merged, so Arrangement and JoinedSequence from
    /// other are appended.
    /// </summary>
    public void MergeFrom(CommandSyncData other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.clusterData_ != null) {
        if (clusterData_ == null) { ClusterData = new ClusterData(); }
        ClusterData.MergeFrom(other.ClusterData);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          // ReadMessage merges into the existing ClusterData when field 2 appears more than once.
          case 18: {
            if (clusterData_ == null) { ClusterData = new ClusterData(); }
            input.ReadMessage(ClusterData);
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandStartDirect : pb::IMessage<CommandStartDirect>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandStartDirect, which has four scalar and string fields.
    /// </summary>
    private static readonly pb::MessageParser<CommandStartDirect> _parser = new pb::MessageParser<CommandStartDirect>(() => new CommandStartDirect());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandStartDirect> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[14]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandStartDirect() { }
    /// <summary>
    /// Copies all four fields by value and clones the unknown-field set.
    /// </summary>
    public CommandStartDirect(CommandStartDirect other) : this() {
      clusterId_ = other.clusterId_;
      clientId_ = other.clientId_;
      setup_ = other.setup_;
      monitorId_ = other.monitorId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandStartDirect Clone() { return new CommandStartDirect(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string clientId_ = "";
    public string ClientId {
      get { return clientId_; }
      set { clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Field 3 (tag 24); SetupType.Invalid is unset and is not written.
    /// </summary>
    private SetupType setup_ = SetupType.Invalid;
    public SetupType Setup {
      get { return setup_; }
      set { setup_ = value; }
    }
    private string monitorId_ = "";
    public string MonitorId {
      get { return monitorId_; }
      set { monitorId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandStartDirect); }
    public bool Equals(CommandStartDirect other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (ClientId != other.ClientId) return false;
      if (Setup != other.Setup) return false;
      if (MonitorId != other.MonitorId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
      if (Setup != SetupType.Invalid) hash ^= Setup.GetHashCode();
      if (MonitorId.Length != 0) hash ^= MonitorId.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes fields 1 to 4 with tags 10, 18, 24 and 34, skipping unset ones.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (ClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ClientId);
      }
      if (Setup != SetupType.Invalid) {
        output.WriteRawTag(24);
        output.WriteEnum((int) Setup);
      }
      if (MonitorId.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(MonitorId);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    /// <summary>
    /// With only ClusterId "x" set the size is 1 + 1 + 1 = 3.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (ClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId); }
      if (Setup != SetupType.Invalid) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Setup); }
      if (MonitorId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(MonitorId); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Copies set fields only. An Invalid Setup in other leaves this Setup unchanged.
    /// </summary>
    public void MergeFrom(CommandStartDirect other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.ClientId.Length != 0) { ClientId = other.ClientId; }
      if (other.Setup != SetupType.Invalid) { Setup = other.Setup; }
      if (other.MonitorId.Length != 0) { MonitorId = other.MonitorId; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Recognized tags assign their field; any other tag is kept in the unknown-field set.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            ClientId = input.ReadString();
            break;
          }
          case 24: {
            Setup = (SetupType) input.ReadEnum();
            break;
          }
          case 34: {
            MonitorId = input.ReadString();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandSetActive : pb::IMessage<CommandSetActive>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandSetActive, which mixes strings, an enum, two floats and an unsigned
    /// counter.
    /// </summary>
    private static readonly pb::MessageParser<CommandSetActive> _parser = new pb::MessageParser<CommandSetActive>(() => new CommandSetActive());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSetActive> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[15]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSetActive() { }
    /// <summary>
    /// All seven fields are immutable values, so the copy only needs a clone of the unknown fields.
    /// </summary>
    public CommandSetActive(CommandSetActive other) : this() {
      clusterId_ = other.clusterId_;
      fromClientId_ = other.fromClientId_;
      toClientId_ = other.toClientId_;
      reason_ = other.reason_;
      startPercentX_ = other.startPercentX_;
      startPercentY_ = other.startPercentY_;
      term_ = other.term_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandSetActive Clone() { return new CommandSetActive(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string fromClientId_ = "";
    public string FromClientId {
      get { return fromClientId_; }
      set { fromClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string toClientId_ = "";
    public string ToClientId {
      get { return toClientId_; }
      set { toClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// MouseCrossing, value 0, is the unset Reason. It is never written, and merging it cannot
    /// overwrite Hotkey or ChangeSource.
    /// </summary>
    private CommandSetActive.Types.ActiveReason reason_ = CommandSetActive.Types.ActiveReason.MouseCrossing;
    public CommandSetActive.Types.ActiveReason Reason {
      get { return reason_; }
      set { reason_ = value; }
    }
    /// <summary>
    /// Float field 5, written as fixed 32-bit (wire type 5). StartPercentY is field 6 in the same
    /// format.
    /// </summary>
    private float startPercentX_;
    public float StartPercentX {
      get { return startPercentX_; }
      set { startPercentX_ = value; }
    }
    private float startPercentY_;
    public float StartPercentY {
      get { return startPercentY_; }
      set { startPercentY_ = value; }
    }
    /// <summary>
    /// Unsigned 64-bit field 7 (tag 56); zero is unset.
    /// </summary>
    private ulong term_;
    public ulong Term {
      get { return term_; }
      set { term_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandSetActive); }
    /// <summary>
    /// Compares strings and enum by value, the floats bitwise, then Term and unknown fields.
    /// </summary>
    public bool Equals(CommandSetActive other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (FromClientId != other.FromClientId) return false;
      if (ToClientId != other.ToClientId) return false;
      if (Reason != other.Reason) return false;
      // The bitwise comparer treats two NaNs with the same bits as equal, and treats 0.0 and -0.0
      // as different, unlike the float == operator.
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(StartPercentX, other.StartPercentX)) return false;
      if (!pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.Equals(StartPercentY, other.StartPercentY)) return false;
      if (Term != other.Term) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (FromClientId.Length != 0) hash ^= FromClientId.GetHashCode();
      if (ToClientId.Length != 0) hash ^= ToClientId.GetHashCode();
      if (Reason != CommandSetActive.Types.ActiveReason.MouseCrossing) hash ^= Reason.GetHashCode();
      // Floats hash through the same bitwise comparer that Equals uses. A value of 0 is skipped
      // because it is the unset value.
      if (StartPercentX != 0F) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(StartPercentX);
      if (StartPercentY != 0F) hash ^= pbc::ProtobufEqualityComparers.BitwiseSingleEqualityComparer.GetHashCode(StartPercentY);
      if (Term != 0UL) hash ^= Term.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (FromClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(FromClientId);
      }
      if (ToClientId.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(ToClientId);
      }
      if (Reason != CommandSetActive.Types.ActiveReason.MouseCrossing) {
        output.WriteRawTag(32);
        output.WriteEnum((int) Reason);
      }
      // The test StartPercentX != 0F is false for -0.0, so negative zero is not written and reads
      // back as 0.0.
      if (StartPercentX != 0F) {
        // Tag 45 is field 5 with wire type 5, which is followed by exactly 4 little-endian bytes.
        output.WriteRawTag(45);
        output.WriteFloat(StartPercentX);
      }
      if (StartPercentY != 0F) {
        output.WriteRawTag(53);
        output.WriteFloat(StartPercentY);
      }
      if (Term != 0UL) {
        output.WriteRawTag(56);
        output.WriteUInt64(Term);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (FromClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(FromClientId); }
      if (ToClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ToClientId); }
      if (Reason != CommandSetActive.Types.ActiveReason.MouseCrossing) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Reason); }
      // Fixed-width floats always cost 1 tag byte + 4 bytes = 5, whatever the value.
      if (StartPercentX != 0F) { size += 1 + 4; }
      if (StartPercentY != 0F) { size += 1 + 4; }
      if (Term != 0UL) { size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Term); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// A non-zero float or Term in other overwrites this one. Zero and MouseCrossing in other are
    /// ignored.
    /// </summary>
    public void MergeFrom(CommandSetActive other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.FromClientId.Length != 0) { FromClientId = other.FromClientId; }
      if (other.ToClientId.Length != 0) { ToClientId = other.ToClientId; }
      if (other.Reason != CommandSetActive.Types.ActiveReason.MouseCrossing) { Reason = other.Reason; }
      if (other.StartPercentX != 0F) { StartPercentX = other.StartPercentX; }
      if (other.StartPercentY != 0F) { StartPercentY = other.StartPercentY; }
      if (other.Term != 0UL) { Term = other.Term; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            FromClientId = input.ReadString();
            break;
          }
          case 26: {
            ToClientId = input.ReadString();
            break;
          }
          case 32: {
            Reason = (CommandSetActive.Types.ActiveReason) input.ReadEnum();
            break;
          }
          // ReadFloat takes the next 4 bytes as a little-endian float. Tag 53 does the same for
          // StartPercentY.
          case 45: {
            StartPercentX = input.ReadFloat();
            break;
          }
          case 53: {
            StartPercentY = input.ReadFloat();
            break;
          }
          case 56: {
            Term = input.ReadUInt64();
            break;
          }
        }
      }
    }
    public static partial class Types {
      /// <summary>
      /// Reasons carried by field 4. MouseCrossing is 0 and is therefore the default on the wire.
      /// </summary>
      public enum ActiveReason {
        [pbr::OriginalName("MOUSE_CROSSING")] MouseCrossing = 0,
        [pbr::OriginalName("HOTKEY")] Hotkey = 1,
        [pbr::OriginalName("CHANGE_SOURCE")] ChangeSource = 2,
      }
    }
  }
  public sealed partial class CommandGetMonitorWindow : pb::IMessage<CommandGetMonitorWindow>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandGetMonitorWindow, which holds only a ClusterId.
    /// </summary>
    private static readonly pb::MessageParser<CommandGetMonitorWindow> _parser = new pb::MessageParser<CommandGetMonitorWindow>(() => new CommandGetMonitorWindow());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandGetMonitorWindow> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[16]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandGetMonitorWindow() { }
    /// <summary>
    /// Copies the ClusterId and clones the unknown-field set.
    /// </summary>
    public CommandGetMonitorWindow(CommandGetMonitorWindow other) : this() {
      clusterId_ = other.clusterId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandGetMonitorWindow Clone() { return new CommandGetMonitorWindow(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandGetMonitorWindow); }
    /// <summary>
    /// Equal when the ClusterIds match ordinally and the unknown fields match.
    /// </summary>
    public bool Equals(CommandGetMonitorWindow other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Only tag 10 is ever written. An empty ClusterId gives an empty encoding.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// A non-empty ClusterId from other replaces this one; an empty one leaves it unchanged.
    /// </summary>
    public void MergeFrom(CommandGetMonitorWindow other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Tag 10 fills ClusterId; every other tag goes to the unknown-field set.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandGetMonitorWindowResponse : pb::IMessage<CommandGetMonitorWindowResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandGetMonitorWindowResponse, which carries a list of integers under
    /// Positions.
    /// </summary>
    private static readonly pb::MessageParser<CommandGetMonitorWindowResponse> _parser = new pb::MessageParser<CommandGetMonitorWindowResponse>(() => new CommandGetMonitorWindowResponse());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandGetMonitorWindowResponse> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[17]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandGetMonitorWindowResponse() { }
    /// <summary>
    /// Positions is cloned, so the copy's list can change independently of the source.
    /// </summary>
    public CommandGetMonitorWindowResponse(CommandGetMonitorWindowResponse other) : this() {
      clusterId_ = other.clusterId_;
      clientId_ = other.clientId_;
      positions_ = other.positions_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandGetMonitorWindowResponse Clone() { return new CommandGetMonitorWindowResponse(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string clientId_ = "";
    public string ClientId {
      get { return clientId_; }
      set { clientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Codec tag 26 is field 3 length-delimited, so Positions is written packed: one tag, one
    /// length, then the varints.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_positions_codec
        = pb::FieldCodec.ForInt32(26);
    private readonly pbc::RepeatedField<int> positions_ = new pbc::RepeatedField<int>();
    public pbc::RepeatedField<int> Positions { get { return positions_; } }
    public override bool Equals(object other) { return Equals(other as CommandGetMonitorWindowResponse); }
    public bool Equals(CommandGetMonitorWindowResponse other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (ClientId != other.ClientId) return false;
      // Positions compares element by element in order.
      if(!positions_.Equals(other.positions_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
      hash ^= positions_.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (ClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ClientId);
      }
      // Positions [0, 5] writes tag 26, length 2, then 0 and 5: 4 bytes. An empty list writes
      // nothing.
      positions_.WriteTo(ref output, _repeated_positions_codec);
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (ClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId); }
      // For [0, 5] this adds 1 + 1 + 2 = 4. A negative element adds 10 bytes of payload.
      size += positions_.CalculateSize(_repeated_positions_codec);
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    public void MergeFrom(CommandGetMonitorWindowResponse other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.ClientId.Length != 0) { ClientId = other.ClientId; }
      // Other's positions are appended after this instance's.
      positions_.Add(other.positions_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            ClientId = input.ReadString();
            break;
          }
          // Accepts packed (26) and unpacked (24) encodings of field 3 and appends to the same
          // list either way.
          case 26:
          case 24: {
            positions_.AddEntriesFrom(ref input, _repeated_positions_codec);
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandUpdatePbpPositions : pb::IMessage<CommandUpdatePbpPositions>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandUpdatePbpPositions, a ClusterId and a list of integers under InputSources.
    /// </summary>
    private static readonly pb::MessageParser<CommandUpdatePbpPositions> _parser = new pb::MessageParser<CommandUpdatePbpPositions>(() => new CommandUpdatePbpPositions());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandUpdatePbpPositions> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[18]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandUpdatePbpPositions() { }
    /// <summary>
    /// InputSources is cloned so the copy owns its list.
    /// </summary>
    public CommandUpdatePbpPositions(CommandUpdatePbpPositions other) : this() {
      clusterId_ = other.clusterId_;
      inputSources_ = other.inputSources_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandUpdatePbpPositions Clone() { return new CommandUpdatePbpPositions(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Tag 18 is field 2 length-delimited, so InputSources is written packed.
    /// </summary>
    private static readonly pb::FieldCodec<int> _repeated_inputSources_codec
        = pb::FieldCodec.ForInt32(18);
    private readonly pbc::RepeatedField<int> inputSources_ = new pbc::RepeatedField<int>();
    public pbc::RepeatedField<int> InputSources { get { return inputSources_; } }
    public override bool Equals(object other) { return Equals(other as CommandUpdatePbpPositions); }
    public bool Equals(CommandUpdatePbpPositions other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if(!inputSources_.Equals(other.inputSources_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      hash ^= inputSources_.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      // InputSources [1, 2] writes tag 18, length 2, then 1 and 2: 4 bytes in all.
      inputSources_.WriteTo(ref output, _repeated_inputSources_codec);
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      // The packed size for [1, 2] is 1 + 1 + 2 = 4, counted after ClusterId's own bytes.
      size += inputSources_.CalculateSize(_repeated_inputSources_codec);
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    public void MergeFrom(CommandUpdatePbpPositions other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      // Merging appends other's InputSources, so the list grows with each merge.
      inputSources_.Add(other.inputSources_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          // Field 2 arrives packed under tag 18 or unpacked under tag 16. Both forms append to
          // InputSources.
          case 18:
          case 16: {
            inputSources_.AddEntriesFrom(ref input, _repeated_inputSources_codec);
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandUpdatePbpMode : pb::IMessage<CommandUpdatePbpMode>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandUpdatePbpMode, a ClusterId and a single signed integer.
    /// </summary>
    private static readonly pb::MessageParser<CommandUpdatePbpMode> _parser = new pb::MessageParser<CommandUpdatePbpMode>(() => new CommandUpdatePbpMode());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandUpdatePbpMode> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[19]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandUpdatePbpMode() { }
    /// <summary>
    /// Both fields are copied by value and the unknown fields are cloned.
    /// </summary>
    public CommandUpdatePbpMode(CommandUpdatePbpMode other) : this() {
      clusterId_ = other.clusterId_;
      pbpMode_ = other.pbpMode_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandUpdatePbpMode Clone() { return new CommandUpdatePbpMode(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Signed 32-bit field 2 (tag 16). Zero is unset, and a negative value costs 11 bytes with its
    /// tag.
    /// </summary>
    private int pbpMode_;
    public int PbpMode {
      get { return pbpMode_; }
      set { pbpMode_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandUpdatePbpMode); }
    public bool Equals(CommandUpdatePbpMode other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (PbpMode != other.PbpMode) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (PbpMode != 0) hash ^= PbpMode.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes ClusterId under tag 10 and PbpMode under tag 16, each only when set.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (PbpMode != 0) {
        output.WriteRawTag(16);
        output.WriteInt32(PbpMode);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      // PbpMode 3 adds 1 + 1 = 2 bytes; PbpMode -1 adds 1 + 10 = 11.
      if (PbpMode != 0) { size += 1 + pb::CodedOutputStream.ComputeInt32Size(PbpMode); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// A zero PbpMode in other does not replace a non-zero one here.
    /// </summary>
    public void MergeFrom(CommandUpdatePbpMode other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.PbpMode != 0) { PbpMode = other.PbpMode; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          // ReadInt32 takes the 10-byte varint of a negative number back to the same int.
          case 16: {
            PbpMode = input.ReadInt32();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandAlive : pb::IMessage<CommandAlive>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandAlive, which has no declared fields.
    /// </summary>
    private static readonly pb::MessageParser<CommandAlive> _parser = new pb::MessageParser<CommandAlive>(() => new CommandAlive());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandAlive> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[20]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandAlive() { }
    /// <summary>
    /// Only the unknown fields are copied, because the message declares nothing else.
    /// </summary>
    public CommandAlive(CommandAlive other) : this() { _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields); }
    public CommandAlive Clone() { return new CommandAlive(this); }
    public override bool Equals(object other) { return Equals(other as CommandAlive); }
    /// <summary>
    /// Two CommandAlive instances are equal when their unknown-field sets match, so two new ones
    /// are equal.
    /// </summary>
    public bool Equals(CommandAlive other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// With no declared fields, a new CommandAlive encodes to zero bytes.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) { if (_unknownFields != null) { _unknownFields.WriteTo(ref output); } }
    public int CalculateSize() {
      int size = 0;
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Merging only combines unknown fields; a null argument is ignored.
    /// </summary>
    public void MergeFrom(CommandAlive other) {
      if (other == null) { return; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Every tag read is stored as an unknown field, apart from the end-group check.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
        }
      }
    }
  }
  public sealed partial class CommandNotifyUnreachable : pb::IMessage<CommandNotifyUnreachable>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandNotifyUnreachable, which has two string fields.
    /// </summary>
    private static readonly pb::MessageParser<CommandNotifyUnreachable> _parser = new pb::MessageParser<CommandNotifyUnreachable>(() => new CommandNotifyUnreachable());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandNotifyUnreachable> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[21]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandNotifyUnreachable() { }
    /// <summary>
    /// Both strings are copied by value and the unknown fields are cloned.
    /// </summary>
    public CommandNotifyUnreachable(CommandNotifyUnreachable other) : this() {
      clusterId_ = other.clusterId_;
      unreachableClientId_ = other.unreachableClientId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandNotifyUnreachable Clone() { return new CommandNotifyUnreachable(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// String field 2 (tag 18). Empty means unset.
    /// </summary>
    private string unreachableClientId_ = "";
    public string UnreachableClientId {
      get { return unreachableClientId_; }
      set { unreachableClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandNotifyUnreachable); }
    /// <summary>
    /// Equal when both strings match ordinally and the unknown fields match.
    /// </summary>
    public bool Equals(CommandNotifyUnreachable other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (UnreachableClientId != other.UnreachableClientId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (UnreachableClientId.Length != 0) hash ^= UnreachableClientId.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes ClusterId (10) and UnreachableClientId (18), skipping empty ones.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (UnreachableClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(UnreachableClientId);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (UnreachableClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(UnreachableClientId); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Non-empty strings in other overwrite; empty ones leave this instance unchanged.
    /// </summary>
    public void MergeFrom(CommandNotifyUnreachable other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.UnreachableClientId.Length != 0) { UnreachableClientId = other.UnreachableClientId; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Tags 10 and 18 fill the two strings; other tags are kept as unknown fields.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            UnreachableClientId = input.ReadString();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandDisconnect : pb::IMessage<CommandDisconnect>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandDisconnect, which has three strings and a reason enum.
    /// </summary>
    private static readonly pb::MessageParser<CommandDisconnect> _parser = new pb::MessageParser<CommandDisconnect>(() => new CommandDisconnect());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandDisconnect> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[22]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandDisconnect() { }
    /// <summary>
    /// All four fields are immutable values, so only the unknown fields need cloning.
    /// </summary>
    public CommandDisconnect(CommandDisconnect other) : this() {
      clusterId_ = other.clusterId_;
      disconnectClientId_ = other.disconnectClientId_;
      reason_ = other.reason_;
      sourceClientId_ = other.sourceClientId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandDisconnect Clone() { return new CommandDisconnect(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string disconnectClientId_ = "";
    public string DisconnectClientId {
      get { return disconnectClientId_; }
      set { disconnectClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// UserRequest, value 0, is the only declared reason and is the unset value. A declared reason
    /// is therefore never written; only a numeric value outside the enum reaches the wire.
    /// </summary>
    private CommandDisconnect.Types.DisconnectReason reason_ = CommandDisconnect.Types.DisconnectReason.UserRequest;
    public CommandDisconnect.Types.DisconnectReason Reason {
      get { return reason_; }
      set { reason_ = value; }
    }
    private string sourceClientId_ = "";
    public string SourceClientId {
      get { return sourceClientId_; }
      set { sourceClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandDisconnect); }
    /// <summary>
    /// Compares the three strings, the reason, then unknown fields.
    /// </summary>
    public bool Equals(CommandDisconnect other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (DisconnectClientId != other.DisconnectClientId) return false;
      if (Reason != other.Reason) return false;
      if (SourceClientId != other.SourceClientId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (DisconnectClientId.Length != 0) hash ^= DisconnectClientId.GetHashCode();
      if (Reason != CommandDisconnect.Types.DisconnectReason.UserRequest) hash ^= Reason.GetHashCode();
      if (SourceClientId.Length != 0) hash ^= SourceClientId.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes the fields in order with tags 10, 18, 24 and 34.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (DisconnectClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(DisconnectClientId);
      }
      // Because UserRequest is the default, this branch writes only for an undeclared numeric
      // reason.
      if (Reason != CommandDisconnect.Types.DisconnectReason.UserRequest) {
        output.WriteRawTag(24);
        output.WriteEnum((int) Reason);
      }
      if (SourceClientId.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(SourceClientId);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (DisconnectClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(DisconnectClientId); }
      if (Reason != CommandDisconnect.Types.DisconnectReason.UserRequest) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Reason); }
      if (SourceClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceClientId); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Copies set values from other, so an empty SourceClientId in other keeps the current one.
    /// </summary>
    public void MergeFrom(CommandDisconnect other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.DisconnectClientId.Length != 0) { DisconnectClientId = other.DisconnectClientId; }
      if (other.Reason != CommandDisconnect.Types.DisconnectReason.UserRequest) { Reason = other.Reason; }
      if (other.SourceClientId.Length != 0) { SourceClientId = other.SourceClientId; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            DisconnectClientId = input.ReadString();
            break;
          }
          // ReadEnum's raw value is cast without a range check, so reasons this enum does not
          // declare are kept as numbers.
          case 24: {
            Reason = (CommandDisconnect.Types.DisconnectReason) input.ReadEnum();
            break;
          }
          case 34: {
            SourceClientId = input.ReadString();
            break;
          }
        }
      }
    }
    public static partial class Types {
      /// <summary>
      /// Declares a single member, value 0. OriginalName records its proto name for reflection and
      /// JSON.
      /// </summary>
      public enum DisconnectReason { [pbr::OriginalName("USER_REQUEST")] UserRequest = 0, }
    }
  }
  public sealed partial class CommandIdentify : pb::IMessage<CommandIdentify>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandIdentify, which has no declared fields.
    /// </summary>
    private static readonly pb::MessageParser<CommandIdentify> _parser = new pb::MessageParser<CommandIdentify>(() => new CommandIdentify());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandIdentify> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[23]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandIdentify() { }
    /// <summary>
    /// The copy holds only a clone of the unknown fields.
    /// </summary>
    public CommandIdentify(CommandIdentify other) : this() { _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields); }
    public CommandIdentify Clone() { return new CommandIdentify(this); }
    public override bool Equals(object other) { return Equals(other as CommandIdentify); }
    /// <summary>
    /// Equality rests on unknown fields alone, so two new instances are equal.
    /// </summary>
    public bool Equals(CommandIdentify other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes only unknown fields, so a new instance encodes to nothing.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) { if (_unknownFields != null) { _unknownFields.WriteTo(ref output); } }
    public int CalculateSize() {
      int size = 0;
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Merges unknown fields and ignores a null argument.
    /// </summary>
    public void MergeFrom(CommandIdentify other) {
      if (other == null) { return; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Stops on end-group or end of input; every other tag becomes an unknown field.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
        }
      }
    }
  }
  public sealed partial class CommandLeave : pb::IMessage<CommandLeave>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandLeave, which has two string fields.
    /// </summary>
    private static readonly pb::MessageParser<CommandLeave> _parser = new pb::MessageParser<CommandLeave>(() => new CommandLeave());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandLeave> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[24]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandLeave() { }
    /// <summary>
    /// Copies both strings and clones the unknown fields.
    /// </summary>
    public CommandLeave(CommandLeave other) : this() {
      clusterId_ = other.clusterId_;
      leaveClientId_ = other.leaveClientId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandLeave Clone() { return new CommandLeave(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// String field 2 (tag 18). Empty means unset.
    /// </summary>
    private string leaveClientId_ = "";
    public string LeaveClientId {
      get { return leaveClientId_; }
      set { leaveClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandLeave); }
    /// <summary>
    /// Ordinal comparison of both strings, then of the unknown fields.
    /// </summary>
    public bool Equals(CommandLeave other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (LeaveClientId != other.LeaveClientId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (LeaveClientId.Length != 0) hash ^= LeaveClientId.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes tags 10 and 18 for non-empty strings only.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (LeaveClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(LeaveClientId);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (LeaveClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(LeaveClientId); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Non-empty values from other replace this instance's values.
    /// </summary>
    public void MergeFrom(CommandLeave other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.LeaveClientId.Length != 0) { LeaveClientId = other.LeaveClientId; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Tags 10 and 18 fill the strings; the last occurrence of each wins.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            LeaveClientId = input.ReadString();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandKeyboard : pb::IMessage<CommandKeyboard>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandKeyboard, which has a ClusterId and two enums.
    /// </summary>
    private static readonly pb::MessageParser<CommandKeyboard> _parser = new pb::MessageParser<CommandKeyboard>(() => new CommandKeyboard());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandKeyboard> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[25]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandKeyboard() { }
    /// <summary>
    /// The three fields are copied by value and the unknown fields are cloned.
    /// </summary>
    public CommandKeyboard(CommandKeyboard other) : this() {
      clusterId_ = other.clusterId_;
      type_ = other.type_;
      vkCode_ = other.vkCode_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandKeyboard Clone() { return new CommandKeyboard(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Keydown, value 0, is the unset Type, so a key-down event writes no field 2.
    /// </summary>
    private CommandKeyboard.Types.SubType type_ = CommandKeyboard.Types.SubType.Keydown;
    public CommandKeyboard.Types.SubType Type {
      get { return type_; }
      set { type_ = value; }
    }
    /// <summary>
    /// VirtualKey.InvalidKey is the unset VkCode and is skipped on write, hash and merge.
    /// </summary>
    private VirtualKey vkCode_ = VirtualKey.InvalidKey;
    public VirtualKey VkCode {
      get { return vkCode_; }
      set { vkCode_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandKeyboard); }
    /// <summary>
    /// Compares ClusterId, Type and VkCode, then unknown fields.
    /// </summary>
    public bool Equals(CommandKeyboard other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (Type != other.Type) return false;
      if (VkCode != other.VkCode) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (Type != CommandKeyboard.Types.SubType.Keydown) hash ^= Type.GetHashCode();
      if (VkCode != VirtualKey.InvalidKey) hash ^= VkCode.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// A Keyup event writes tag 16 then 1. A Keydown writes nothing for Type, and the receiver
    /// reads the default Keydown.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (Type != CommandKeyboard.Types.SubType.Keydown) {
        output.WriteRawTag(16);
        output.WriteEnum((int) Type);
      }
      if (VkCode != VirtualKey.InvalidKey) {
        output.WriteRawTag(24);
        output.WriteEnum((int) VkCode);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      // A Type of Keyup adds 1 + 1 = 2 bytes; a Keydown adds 0.
      if (Type != CommandKeyboard.Types.SubType.Keydown) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type); }
      if (VkCode != VirtualKey.InvalidKey) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) VkCode); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Merging a Keydown or InvalidKey value never replaces what is already set here.
    /// </summary>
    public void MergeFrom(CommandKeyboard other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.Type != CommandKeyboard.Types.SubType.Keydown) { Type = other.Type; }
      if (other.VkCode != VirtualKey.InvalidKey) { VkCode = other.VkCode; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          // Type and VkCode are cast from the raw numbers, so values outside either enum are kept.
          case 16: {
            Type = (CommandKeyboard.Types.SubType) input.ReadEnum();
            break;
          }
          case 24: {
            VkCode = (VirtualKey) input.ReadEnum();
            break;
          }
        }
      }
    }
    public static partial class Types {
      /// <summary>
      /// Field 2 values. Keydown is 0 and is therefore the default.
      /// </summary>
      public enum SubType {
        [pbr::OriginalName("KEYDOWN")] Keydown = 0,
        [pbr::OriginalName("KEYUP")] Keyup = 1,
      }
    }
  }
  public sealed partial class CommandMouse : pb::IMessage<CommandMouse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandMouse, which has a ClusterId, a sub-type and three signed integers.
    /// </summary>
    private static readonly pb::MessageParser<CommandMouse> _parser = new pb::MessageParser<CommandMouse>(() => new CommandMouse());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandMouse> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[26]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandMouse() { }
    /// <summary>
    /// All five fields are copied by value and the unknown fields are cloned.
    /// </summary>
    public CommandMouse(CommandMouse other) : this() {
      clusterId_ = other.clusterId_;
      type_ = other.type_;
      dx_ = other.dx_;
      dy_ = other.dy_;
      delta_ = other.delta_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandMouse Clone() { return new CommandMouse(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Move, value 0, is the unset Type, so a Move command writes no field 2.
    /// </summary>
    private CommandMouse.Types.SubType type_ = CommandMouse.Types.SubType.Move;
    public CommandMouse.Types.SubType Type {
      get { return type_; }
      set { type_ = value; }
    }
    /// <summary>
    /// Signed field 3 (tag 24). Dy is field 4 (tag 32) and Delta is field 5 (tag 40), all encoded
    /// with WriteInt32.
    /// </summary>
    private int dx_;
    public int Dx {
      get { return dx_; }
      set { dx_ = value; }
    }
    private int dy_;
    public int Dy {
      get { return dy_; }
      set { dy_ = value; }
    }
    private int delta_;
    public int Delta {
      get { return delta_; }
      set { delta_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandMouse); }
    /// <summary>
    /// Compares each field by value, then unknown fields.
    /// </summary>
    public bool Equals(CommandMouse other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (Type != other.Type) return false;
      if (Dx != other.Dx) return false;
      if (Dy != other.Dy) return false;
      if (Delta != other.Delta) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (Type != CommandMouse.Types.SubType.Move) hash ^= Type.GetHashCode();
      if (Dx != 0) hash ^= Dx.GetHashCode();
      if (Dy != 0) hash ^= Dy.GetHashCode();
      if (Delta != 0) hash ^= Delta.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes tags 10, 16, 24, 32 and 40 for set fields. A zero-valued integer writes nothing.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (Type != CommandMouse.Types.SubType.Move) {
        output.WriteRawTag(16);
        output.WriteEnum((int) Type);
      }
      // A negative Dx is sign-extended to a 10-byte varint, so -1 costs 11 bytes with its tag.
      if (Dx != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(Dx);
      }
      if (Dy != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(Dy);
      }
      if (Delta != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(Delta);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (Type != CommandMouse.Types.SubType.Move) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type); }
      // Dx = 5 adds 1 + 1 = 2 bytes; Dx = -1 adds 1 + 10 = 11.
      if (Dx != 0) { size += 1 + pb::CodedOutputStream.ComputeInt32Size(Dx); }
      if (Dy != 0) { size += 1 + pb::CodedOutputStream.ComputeInt32Size(Dy); }
      if (Delta != 0) { size += 1 + pb::CodedOutputStream.ComputeInt32Size(Delta); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Zero values in other do not overwrite, so merging cannot reset Dx, Dy or Delta to 0.
    /// </summary>
    public void MergeFrom(CommandMouse other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.Type != CommandMouse.Types.SubType.Move) { Type = other.Type; }
      if (other.Dx != 0) { Dx = other.Dx; }
      if (other.Dy != 0) { Dy = other.Dy; }
      if (other.Delta != 0) { Delta = other.Delta; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Tags 24, 32 and 40 map to the three integers; ReadInt32 takes the 10-byte form back to a
    /// negative int.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 16: {
            Type = (CommandMouse.Types.SubType) input.ReadEnum();
            break;
          }
          case 24: {
            Dx = input.ReadInt32();
            break;
          }
          case 32: {
            Dy = input.ReadInt32();
            break;
          }
          case 40: {
            Delta = input.ReadInt32();
            break;
          }
        }
      }
    }
    public static partial class Types {
      /// <summary>
      /// Field 2 values. Move is 0 and is the default; the others are numbered 1 to 7.
      /// </summary>
      public enum SubType {
        [pbr::OriginalName("MOVE")] Move = 0,
        [pbr::OriginalName("LEFT_DOWN")] LeftDown = 1,
        [pbr::OriginalName("LEFT_UP")] LeftUp = 2,
        [pbr::OriginalName("RIGHT_DOWN")] RightDown = 3,
        [pbr::OriginalName("RIGHT_UP")] RightUp = 4,
        [pbr::OriginalName("MIDDLE_DOWN")] MiddleDown = 5,
        [pbr::OriginalName("MIDDLE_UP")] MiddleUp = 6,
        [pbr::OriginalName("WHEEL")] Wheel = 7,
      }
    }
  }
  public sealed partial class ContentTransferData : pb::IMessage<ContentTransferData>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for ContentTransferData, which has strings, a byte payload and a list of
    /// ContentTransferFile entries.
    /// </summary>
    private static readonly pb::MessageParser<ContentTransferData> _parser = new pb::MessageParser<ContentTransferData>(() => new ContentTransferData());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ContentTransferData> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[27]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public ContentTransferData() { }
    /// <summary>
    /// Image is a ByteString, which is immutable, so the copy shares it. Files is deep-cloned, so
    /// each ContentTransferFile in the copy is separate.
    /// </summary>
    public ContentTransferData(ContentTransferData other) : this() {
      sourceClientId_ = other.sourceClientId_;
      text_ = other.text_;
      richText_ = other.richText_;
      image_ = other.image_;
      files_ = other.files_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public ContentTransferData Clone() { return new ContentTransferData(this); }
    private string sourceClientId_ = "";
    public string SourceClientId {
      get { return sourceClientId_; }
      set { sourceClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string text_ = "";
    public string Text {
      get { return text_; }
      set { text_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string richText_ = "";
    public string RichText {
      get { return richText_; }
      set { richText_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Starts as ByteString.Empty, and CheckNotNull rejects null, so Image is never null. An empty
    /// payload is not written.
    /// </summary>
    private pb::ByteString image_ = pb::ByteString.Empty;
    public pb::ByteString Image {
      get { return image_; }
      set { image_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Files codec: tag 42 is field 5, and each ContentTransferFile is written as tag, length and
    /// nested encoding.
    /// </summary>
    private static readonly pb::FieldCodec<ContentTransferFile> _repeated_files_codec
        = pb::FieldCodec.ForMessage(42, ContentTransferFile.Parser);
    private readonly pbc::RepeatedField<ContentTransferFile> files_ = new pbc::RepeatedField<ContentTransferFile>();
    public pbc::RepeatedField<ContentTransferFile> Files { get { return files_; } }
    public override bool Equals(object other) { return Equals(other as ContentTransferData); }
    /// <summary>
    /// ByteString's != operator compares contents, so two images with the same bytes are equal.
    /// Files compares element by element in order.
    /// </summary>
    public bool Equals(ContentTransferData other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (SourceClientId != other.SourceClientId) return false;
      if (Text != other.Text) return false;
      if (RichText != other.RichText) return false;
      if (Image != other.Image) return false;
      if(!files_.Equals(other.files_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (SourceClientId.Length != 0) hash ^= SourceClientId.GetHashCode();
      if (Text.Length != 0) hash ^= Text.GetHashCode();
      if (RichText.Length != 0) hash ^= RichText.GetHashCode();
      // The image is hashed only when non-empty, through ByteString's content-based hash.
      if (Image.Length != 0) hash ^= Image.GetHashCode();
      hash ^= files_.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (SourceClientId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(SourceClientId);
      }
      if (Text.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Text);
      }
      if (RichText.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(RichText);
      }
      // Writes tag 34, a varint length, then the raw bytes of Image.
      if (Image.Length != 0) {
        output.WriteRawTag(34);
        output.WriteBytes(Image);
      }
      files_.WriteTo(ref output, _repeated_files_codec);
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (SourceClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceClientId); }
      if (Text.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(Text); }
      if (RichText.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(RichText); }
      // A 3-byte image adds 1 + 1 + 3 = 5. A 200-byte image needs a 2-byte length, so it adds 1 +
      // 2 + 200 = 203.
      if (Image.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeBytesSize(Image); }
      size += files_.CalculateSize(_repeated_files_codec);
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// A non-empty Image in other replaces this one whole, while Files from other are appended.
    /// </summary>
    public void MergeFrom(ContentTransferData other) {
      if (other == null) { return; }
      if (other.SourceClientId.Length != 0) { SourceClientId = other.SourceClientId; }
      if (other.Text.Length != 0) { Text = other.Text; }
      if (other.RichText.Length != 0) { RichText = other.RichText; }
      if (other.Image.Length != 0) { Image = other.Image; }
      files_.Add(other.files_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            SourceClientId = input.ReadString();
            break;
          }
          case 18: {
            Text = input.ReadString();
            break;
          }
          case 26: {
            RichText = input.ReadString();
            break;
          }
          case 34: {
            // ReadBytes returns a new ByteString for the payload, replacing any earlier Image.
            Image = input.ReadBytes();
            break;
          }
          case 42: {
            files_.AddEntriesFrom(ref input, _repeated_files_codec);
            break;
          }
        }
      }
    }
  }
  public sealed partial class ContentTransferFile : pb::IMessage<ContentTransferFile>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for ContentTransferFile, which has a path, a directory flag and a size.
    /// </summary>
    private static readonly pb::MessageParser<ContentTransferFile> _parser = new pb::MessageParser<ContentTransferFile>(() => new ContentTransferFile());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ContentTransferFile> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[28]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public ContentTransferFile() { }
    /// <summary>
    /// All three fields are immutable values, so the copy only needs a clone of the unknown fields.
    /// </summary>
    public ContentTransferFile(ContentTransferFile other) : this() {
      path_ = other.path_;
      isDirectory_ = other.isDirectory_;
      size_ = other.size_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public ContentTransferFile Clone() { return new ContentTransferFile(this); }
    /// <summary>
    /// String field 1 (tag 10). Empty means unset.
    /// </summary>
    private string path_ = "";
    public string Path {
      get { return path_; }
      set { path_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private bool isDirectory_;
    public bool IsDirectory {
      get { return isDirectory_; }
      set { isDirectory_ = value; }
    }
    /// <summary>
    /// Signed 64-bit field 3 (tag 24); zero is unset. The local variable named size in
    /// CalculateSize is a different thing from this property.
    /// </summary>
    private long size_;
    public long Size {
      get { return size_; }
      set { size_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as ContentTransferFile); }
    /// <summary>
    /// Compares Path ordinally, then IsDirectory and Size, then unknown fields.
    /// </summary>
    public bool Equals(ContentTransferFile other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (Path != other.Path) return false;
      if (IsDirectory != other.IsDirectory) return false;
      if (Size != other.Size) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (Path.Length != 0) hash ^= Path.GetHashCode();
      if (IsDirectory != false) hash ^= IsDirectory.GetHashCode();
      if (Size != 0L) hash ^= Size.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes tags 10, 16 and 24 for set fields only.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Path.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(Path);
      }
      if (IsDirectory != false) {
        output.WriteRawTag(16);
        output.WriteBool(IsDirectory);
      }
      if (Size != 0L) {
        output.WriteRawTag(24);
        output.WriteInt64(Size);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (Path.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(Path); }
      if (IsDirectory != false) { size += 1 + 1; }
      // Size 1000 adds 1 + 2 = 3 bytes; a negative Size adds 1 + 10 = 11.
      if (Size != 0L) { size += 1 + pb::CodedOutputStream.ComputeInt64Size(Size); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Copies only set values, so a false IsDirectory in other cannot clear a true one here.
    /// </summary>
    public void MergeFrom(ContentTransferFile other) {
      if (other == null) { return; }
      if (other.Path.Length != 0) { Path = other.Path; }
      if (other.IsDirectory != false) { IsDirectory = other.IsDirectory; }
      if (other.Size != 0L) { Size = other.Size; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// The three known tags fill their fields; anything else is kept as unknown.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            Path = input.ReadString();
            break;
          }
          case 16: {
            IsDirectory = input.ReadBool();
            break;
          }
          case 24: {
            Size = input.ReadInt64();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandSyncClipboard : pb::IMessage<CommandSyncClipboard>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandSyncClipboard, a ClusterId plus an optional ContentTransferData.
    /// </summary>
    private static readonly pb::MessageParser<CommandSyncClipboard> _parser = new pb::MessageParser<CommandSyncClipboard>(() => new CommandSyncClipboard());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSyncClipboard> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[29]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSyncClipboard() { }
    /// <summary>
    /// Content is deep-cloned when present, including its Files list.
    /// </summary>
    public CommandSyncClipboard(CommandSyncClipboard other) : this() {
      clusterId_ = other.clusterId_;
      content_ = other.content_ != null ? other.content_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandSyncClipboard Clone() { return new CommandSyncClipboard(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Optional ContentTransferData under field 2 (tag 18); null means no content.
    /// </summary>
    private ContentTransferData content_;
    public ContentTransferData Content {
      get { return content_; }
      set { content_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandSyncClipboard); }
    /// <summary>
    /// Content compares through object.Equals, so presence and content both matter.
    /// </summary>
    public bool Equals(CommandSyncClipboard other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (!object.Equals(Content, other.Content)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (content_ != null) hash ^= Content.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Content is written as tag 18, its length and its encoding, which includes any Image bytes
    /// and Files entries.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (content_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Content);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      // A Content whose CalculateSize is 5 adds 1 + 1 + 5 = 7 bytes.
      if (content_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(Content); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Merging into existing Content replaces its Image only when other's Image is non-empty, and
    /// appends other's Files.
    /// </summary>
    public void MergeFrom(CommandSyncClipboard other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.content_ != null) {
        if (content_ == null) { Content = new ContentTransferData(); }
        Content.MergeFrom(other.Content);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          // A repeated field 2 merges into the existing Content instead of replacing it.
          case 18: {
            if (content_ == null) { Content = new ContentTransferData(); }
            input.ReadMessage(Content);
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandStartDrag : pb::IMessage<CommandStartDrag>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandStartDrag. It has the same two fields as CommandSyncClipboard, so on the
    /// wire the two are told apart only by their field in BaseClusterCommand.
    /// </summary>
    private static readonly pb::MessageParser<CommandStartDrag> _parser = new pb::MessageParser<CommandStartDrag>(() => new CommandStartDrag());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandStartDrag> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[30]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandStartDrag() { }
    /// <summary>
    /// Content is deep-cloned when present.
    /// </summary>
    public CommandStartDrag(CommandStartDrag other) : this() {
      clusterId_ = other.clusterId_;
      content_ = other.content_ != null ? other.content_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandStartDrag Clone() { return new CommandStartDrag(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Optional ContentTransferData under field 2 (tag 18).
    /// </summary>
    private ContentTransferData content_;
    public ContentTransferData Content {
      get { return content_; }
      set { content_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandStartDrag); }
    /// <summary>
    /// Equal when ClusterId, Content and the unknown fields all match.
    /// </summary>
    public bool Equals(CommandStartDrag other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (!object.Equals(Content, other.Content)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (content_ != null) hash ^= Content.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Same layout as CommandSyncClipboard: tag 10 for ClusterId, tag 18 for Content.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (content_ != null) {
        output.WriteRawTag(18);
        output.WriteMessage(Content);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (content_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(Content); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Creates Content when it is missing, then merges other's Content into it.
    /// </summary>
    public void MergeFrom(CommandStartDrag other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.content_ != null) {
        if (content_ == null) { Content = new ContentTransferData(); }
        Content.MergeFrom(other.Content);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          // ReadMessage fills the existing or newly created Content.
          case 18: {
            if (content_ == null) { Content = new ContentTransferData(); }
            input.ReadMessage(Content);
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandDownload : pb::IMessage<CommandDownload>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandDownload, which has three string fields.
    /// </summary>
    private static readonly pb::MessageParser<CommandDownload> _parser = new pb::MessageParser<CommandDownload>(() => new CommandDownload());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandDownload> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[31]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandDownload() { }
    /// <summary>
    /// Copies the three strings and clones the unknown fields.
    /// </summary>
    public CommandDownload(CommandDownload other) : this() {
      clusterId_ = other.clusterId_;
      destClientId_ = other.destClientId_;
      sourceFilePath_ = other.sourceFilePath_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandDownload Clone() { return new CommandDownload(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// String field 2 (tag 18). Empty means unset.
    /// </summary>
    private string destClientId_ = "";
    public string DestClientId {
      get { return destClientId_; }
      set { destClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// String field 3 (tag 26). Empty means unset.
    /// </summary>
    private string sourceFilePath_ = "";
    public string SourceFilePath {
      get { return sourceFilePath_; }
      set { sourceFilePath_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandDownload); }
    /// <summary>
    /// Ordinal comparison of all three strings, then unknown fields.
    /// </summary>
    public bool Equals(CommandDownload other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (DestClientId != other.DestClientId) return false;
      if (SourceFilePath != other.SourceFilePath) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (DestClientId.Length != 0) hash ^= DestClientId.GetHashCode();
      if (SourceFilePath.Length != 0) hash ^= SourceFilePath.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes tags 10, 18 and 26 for non-empty strings.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (DestClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(DestClientId);
      }
      if (SourceFilePath.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(SourceFilePath);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (DestClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(DestClientId); }
      if (SourceFilePath.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceFilePath); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Non-empty strings from other replace this instance's values.
    /// </summary>
    public void MergeFrom(CommandDownload other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.DestClientId.Length != 0) { DestClientId = other.DestClientId; }
      if (other.SourceFilePath.Length != 0) { SourceFilePath = other.SourceFilePath; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// The three known tags map to the strings; the last occurrence of each wins.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            DestClientId = input.ReadString();
            break;
          }
          case 26: {
            SourceFilePath = input.ReadString();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandDownloadResponse : pb::IMessage<CommandDownloadResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandDownloadResponse, which carries one byte payload.
    /// </summary>
    private static readonly pb::MessageParser<CommandDownloadResponse> _parser = new pb::MessageParser<CommandDownloadResponse>(() => new CommandDownloadResponse());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandDownloadResponse> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[32]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandDownloadResponse() { }
    /// <summary>
    /// The ByteString is immutable and is shared with the copy.
    /// </summary>
    public CommandDownloadResponse(CommandDownloadResponse other) : this() {
      data_ = other.data_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandDownloadResponse Clone() { return new CommandDownloadResponse(this); }
    /// <summary>
    /// Never null; it starts as ByteString.Empty and the setter rejects null.
    /// </summary>
    private pb::ByteString data_ = pb::ByteString.Empty;
    public pb::ByteString Data {
      get { return data_; }
      set { data_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandDownloadResponse); }
    /// <summary>
    /// Data is compared by content through ByteString's operator.
    /// </summary>
    public bool Equals(CommandDownloadResponse other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (Data != other.Data) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (Data.Length != 0) hash ^= Data.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes tag 10, a varint length, then the bytes. An empty payload writes nothing.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Data.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(Data);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      // A 128-byte payload needs a 2-byte length, so it costs 1 + 2 + 128 = 131.
      if (Data.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeBytesSize(Data); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// A non-empty payload in other replaces Data whole; bytes are not concatenated.
    /// </summary>
    public void MergeFrom(CommandDownloadResponse other) {
      if (other == null) { return; }
      if (other.Data.Length != 0) { Data = other.Data; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // ReadBytes copies the length-delimited payload into a new ByteString.
            Data = input.ReadBytes();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandSshCopyId : pb::IMessage<CommandSshCopyId>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandSshCopyId, which has two strings and a flag.
    /// </summary>
    private static readonly pb::MessageParser<CommandSshCopyId> _parser = new pb::MessageParser<CommandSshCopyId>(() => new CommandSshCopyId());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSshCopyId> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[33]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSshCopyId() { }
    /// <summary>
    /// All fields are immutable values, so only the unknown fields are cloned.
    /// </summary>
    public CommandSshCopyId(CommandSshCopyId other) : this() {
      sourceIdentities_ = other.sourceIdentities_;
      sourceClientId_ = other.sourceClientId_;
      requestRelay_ = other.requestRelay_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandSshCopyId Clone() { return new CommandSshCopyId(this); }
    /// <summary>
    /// String field 1 (tag 10). Empty means unset.
    /// </summary>
    private string sourceIdentities_ = "";
    public string SourceIdentities {
      get { return sourceIdentities_; }
      set { sourceIdentities_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string sourceClientId_ = "";
    public string SourceClientId {
      get { return sourceClientId_; }
      set { sourceClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Field 3 (tag 24); false is unset.
    /// </summary>
    private bool requestRelay_;
    public bool RequestRelay {
      get { return requestRelay_; }
      set { requestRelay_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandSshCopyId); }
    /// <summary>
    /// Compares both strings ordinally, then the flag and unknown fields.
    /// </summary>
    public bool Equals(CommandSshCopyId other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (SourceIdentities != other.SourceIdentities) return false;
      if (SourceClientId != other.SourceClientId) return false;
      if (RequestRelay != other.RequestRelay) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (SourceIdentities.Length != 0) hash ^= SourceIdentities.GetHashCode();
      if (SourceClientId.Length != 0) hash ^= SourceClientId.GetHashCode();
      if (RequestRelay != false) hash ^= RequestRelay.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes tags 10, 18 and 24 for set fields.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (SourceIdentities.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(SourceIdentities);
      }
      if (SourceClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(SourceClientId);
      }
      if (RequestRelay != false) {
        output.WriteRawTag(24);
        output.WriteBool(RequestRelay);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (SourceIdentities.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceIdentities); }
      if (SourceClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceClientId); }
      if (RequestRelay != false) { size += 1 + 1; }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// The flag can be switched on by a merge but never off.
    /// </summary>
    public void MergeFrom(CommandSshCopyId other) {
      if (other == null) { return; }
      if (other.SourceIdentities.Length != 0) { SourceIdentities = other.SourceIdentities; }
      if (other.SourceClientId.Length != 0) { SourceClientId = other.SourceClientId; }
      if (other.RequestRelay != false) { RequestRelay = other.RequestRelay; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Known tags fill their fields; others are kept as unknown fields.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            SourceIdentities = input.ReadString();
            break;
          }
          case 18: {
            SourceClientId = input.ReadString();
            break;
          }
          case 24: {
            RequestRelay = input.ReadBool();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandSshCopyIdResponse : pb::IMessage<CommandSshCopyIdResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandSshCopyIdResponse, which has one string.
    /// </summary>
    private static readonly pb::MessageParser<CommandSshCopyIdResponse> _parser = new pb::MessageParser<CommandSshCopyIdResponse>(() => new CommandSshCopyIdResponse());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSshCopyIdResponse> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[34]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSshCopyIdResponse() { }
    /// <summary>
    /// Copies the string and clones the unknown fields.
    /// </summary>
    public CommandSshCopyIdResponse(CommandSshCopyIdResponse other) : this() {
      destIdentities_ = other.destIdentities_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandSshCopyIdResponse Clone() { return new CommandSshCopyIdResponse(this); }
    /// <summary>
    /// String field 1 (tag 10). Empty means unset.
    /// </summary>
    private string destIdentities_ = "";
    public string DestIdentities {
      get { return destIdentities_; }
      set { destIdentities_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandSshCopyIdResponse); }
    /// <summary>
    /// Equal when the strings match ordinally and the unknown fields match.
    /// </summary>
    public bool Equals(CommandSshCopyIdResponse other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (DestIdentities != other.DestIdentities) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (DestIdentities.Length != 0) hash ^= DestIdentities.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes tag 10 only for a non-empty DestIdentities.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (DestIdentities.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(DestIdentities);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (DestIdentities.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(DestIdentities); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// A non-empty DestIdentities from other replaces this one.
    /// </summary>
    public void MergeFrom(CommandSshCopyIdResponse other) {
      if (other == null) { return; }
      if (other.DestIdentities.Length != 0) { DestIdentities = other.DestIdentities; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Tag 10 fills DestIdentities; any other tag is kept.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            DestIdentities = input.ReadString();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandSshKeyScan : pb::IMessage<CommandSshKeyScan>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandSshKeyScan, which has two strings and a flag.
    /// </summary>
    private static readonly pb::MessageParser<CommandSshKeyScan> _parser = new pb::MessageParser<CommandSshKeyScan>(() => new CommandSshKeyScan());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSshKeyScan> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[35]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSshKeyScan() { }
    /// <summary>
    /// Copies all three fields and clones the unknown fields.
    /// </summary>
    public CommandSshKeyScan(CommandSshKeyScan other) : this() {
      sourceKnownHosts_ = other.sourceKnownHosts_;
      sourceClientId_ = other.sourceClientId_;
      requestScanAll_ = other.requestScanAll_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandSshKeyScan Clone() { return new CommandSshKeyScan(this); }
    private string sourceKnownHosts_ = "";
    public string SourceKnownHosts {
      get { return sourceKnownHosts_; }
      set { sourceKnownHosts_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string sourceClientId_ = "";
    public string SourceClientId {
      get { return sourceClientId_; }
      set { sourceClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Field 3 (tag 24); false is unset.
    /// </summary>
    private bool requestScanAll_;
    public bool RequestScanAll {
      get { return requestScanAll_; }
      set { requestScanAll_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandSshKeyScan); }
    /// <summary>
    /// Compares SourceKnownHosts, SourceClientId and RequestScanAll, then unknown fields.
    /// </summary>
    public bool Equals(CommandSshKeyScan other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (SourceKnownHosts != other.SourceKnownHosts) return false;
      if (SourceClientId != other.SourceClientId) return false;
      if (RequestScanAll != other.RequestScanAll) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (SourceKnownHosts.Length != 0) hash ^= SourceKnownHosts.GetHashCode();
      if (SourceClientId.Length != 0) hash ^= SourceClientId.GetHashCode();
      if (RequestScanAll != false) hash ^= RequestScanAll.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes tags 10, 18 and 24 for set fields only.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (SourceKnownHosts.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(SourceKnownHosts);
      }
      if (SourceClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(SourceClientId);
      }
      if (RequestScanAll != false) {
        output.WriteRawTag(24);
        output.WriteBool(RequestScanAll);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (SourceKnownHosts.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceKnownHosts); }
      if (SourceClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceClientId); }
      if (RequestScanAll != false) { size += 1 + 1; }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Empty strings and a false flag in other leave this instance unchanged.
    /// </summary>
    public void MergeFrom(CommandSshKeyScan other) {
      if (other == null) { return; }
      if (other.SourceKnownHosts.Length != 0) { SourceKnownHosts = other.SourceKnownHosts; }
      if (other.SourceClientId.Length != 0) { SourceClientId = other.SourceClientId; }
      if (other.RequestScanAll != false) { RequestScanAll = other.RequestScanAll; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Known tags assign; the last occurrence of each wins.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            SourceKnownHosts = input.ReadString();
            break;
          }
          case 18: {
            SourceClientId = input.ReadString();
            break;
          }
          case 24: {
            RequestScanAll = input.ReadBool();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandSshKeyScanResponse : pb::IMessage<CommandSshKeyScanResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandSshKeyScanResponse, which has one string.
    /// </summary>
    private static readonly pb::MessageParser<CommandSshKeyScanResponse> _parser = new pb::MessageParser<CommandSshKeyScanResponse>(() => new CommandSshKeyScanResponse());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSshKeyScanResponse> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[36]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSshKeyScanResponse() { }
    /// <summary>
    /// Copies the string and clones the unknown fields.
    /// </summary>
    public CommandSshKeyScanResponse(CommandSshKeyScanResponse other) : this() {
      destKnownHosts_ = other.destKnownHosts_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandSshKeyScanResponse Clone() { return new CommandSshKeyScanResponse(this); }
    /// <summary>
    /// String field 1 (tag 10). Empty means unset.
    /// </summary>
    private string destKnownHosts_ = "";
    public string DestKnownHosts {
      get { return destKnownHosts_; }
      set { destKnownHosts_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandSshKeyScanResponse); }
    public bool Equals(CommandSshKeyScanResponse other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (DestKnownHosts != other.DestKnownHosts) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (DestKnownHosts.Length != 0) hash ^= DestKnownHosts.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes tag 10 only for a non-empty DestKnownHosts.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (DestKnownHosts.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(DestKnownHosts);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (DestKnownHosts.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(DestKnownHosts); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// A non-empty DestKnownHosts from other replaces this one.
    /// </summary>
    public void MergeFrom(CommandSshKeyScanResponse other) {
      if (other == null) { return; }
      if (other.DestKnownHosts.Length != 0) { DestKnownHosts = other.DestKnownHosts; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    /// <summary>
    /// Tag 10 fills DestKnownHosts; other tags are kept as unknown fields.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            DestKnownHosts = input.ReadString();
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandNotifyError : pb::IMessage<CommandNotifyError>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandNotifyError, which has two strings and an ErrorType.
    /// </summary>
    private static readonly pb::MessageParser<CommandNotifyError> _parser = new pb::MessageParser<CommandNotifyError>(() => new CommandNotifyError());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandNotifyError> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[37]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandNotifyError() { }
    /// <summary>
    /// All three fields are immutable values, so only the unknown fields are cloned.
    /// </summary>
    public CommandNotifyError(CommandNotifyError other) : this() {
      clusterId_ = other.clusterId_;
      sourceClientId_ = other.sourceClientId_;
      error_ = other.error_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandNotifyError Clone() { return new CommandNotifyError(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string sourceClientId_ = "";
    public string SourceClientId {
      get { return sourceClientId_; }
      set { sourceClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Here Error is field 3 (tag 24), while CommandError uses field 1 for the same enum.
    /// UnknownError is unset in both.
    /// </summary>
    private ErrorType error_ = ErrorType.UnknownError;
    public ErrorType Error {
      get { return error_; }
      set { error_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandNotifyError); }
    /// <summary>
    /// Compares the two strings, then Error, then unknown fields.
    /// </summary>
    public bool Equals(CommandNotifyError other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (SourceClientId != other.SourceClientId) return false;
      if (Error != other.Error) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (SourceClientId.Length != 0) hash ^= SourceClientId.GetHashCode();
      if (Error != ErrorType.UnknownError) hash ^= Error.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes tags 10, 18 and 24 for set fields.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (SourceClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(SourceClientId);
      }
      if (Error != ErrorType.UnknownError) {
        output.WriteRawTag(24);
        output.WriteEnum((int) Error);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (SourceClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceClientId); }
      if (Error != ErrorType.UnknownError) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Error); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// An UnknownError in other does not overwrite an Error already set here.
    /// </summary>
    public void MergeFrom(CommandNotifyError other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.SourceClientId.Length != 0) { SourceClientId = other.SourceClientId; }
      if (other.Error != ErrorType.UnknownError) { Error = other.Error; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            SourceClientId = input.ReadString();
            break;
          }
          // The raw enum number is cast without a range check, so undeclared ErrorType values are
          // kept.
          case 24: {
            Error = (ErrorType) input.ReadEnum();
            break;
          }
        }
      }
    }
  }
  public sealed partial class HotkeyInfo : pb::IMessage<HotkeyInfo>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for HotkeyInfo, the element type of the Hotkeys lists in ClusterState and
    /// CommandSyncHotkey.
    /// </summary>
    private static readonly pb::MessageParser<HotkeyInfo> _parser = new pb::MessageParser<HotkeyInfo>(() => new HotkeyInfo());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<HotkeyInfo> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[38]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public HotkeyInfo() { }
    /// <summary>
    /// All six fields are immutable values, so only the unknown fields are cloned.
    /// </summary>
    public HotkeyInfo(HotkeyInfo other) : this() {
      hotkeyFunc_ = other.hotkeyFunc_;
      vkCode_ = other.vkCode_;
      isControl_ = other.isControl_;
      isAlt_ = other.isAlt_;
      isShift_ = other.isShift_;
      timestamp_ = other.timestamp_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public HotkeyInfo Clone() { return new HotkeyInfo(this); }
    /// <summary>
    /// None, value 0, is the unset HotkeyFunc and is never written.
    /// </summary>
    private HotkeyInfo.Types.HotkeyFuncTable hotkeyFunc_ = HotkeyInfo.Types.HotkeyFuncTable.None;
    public HotkeyInfo.Types.HotkeyFuncTable HotkeyFunc {
      get { return hotkeyFunc_; }
      set { hotkeyFunc_ = value; }
    }
    /// <summary>
    /// VirtualKey.InvalidKey is the unset VkCode.
    /// </summary>
    private VirtualKey vkCode_ = VirtualKey.InvalidKey;
    public VirtualKey VkCode {
      get { return vkCode_; }
      set { vkCode_ = value; }
    }
    /// <summary>
    /// Field 3 (tag 24). IsAlt is field 4 (tag 32) and IsShift is field 5 (tag 40); false is unset
    /// for all three.
    /// </summary>
    private bool isControl_;
    public bool IsControl {
      get { return isControl_; }
      set { isControl_ = value; }
    }
    private bool isAlt_;
    public bool IsAlt {
      get { return isAlt_; }
      set { isAlt_ = value; }
    }
    private bool isShift_;
    public bool IsShift {
      get { return isShift_; }
      set { isShift_ = value; }
    }
    /// <summary>
    /// Signed 32-bit field 6 (tag 48), narrower than the 64-bit Timestamp in ClusterData.
    /// </summary>
    private int timestamp_;
    public int Timestamp {
      get { return timestamp_; }
      set { timestamp_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as HotkeyInfo); }
    /// <summary>
    /// Compares all six fields, then unknown fields. Hotkey lists in the parent messages use this
    /// Equals for each element.
    /// </summary>
    public bool Equals(HotkeyInfo other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (HotkeyFunc != other.HotkeyFunc) return false;
      if (VkCode != other.VkCode) return false;
      if (IsControl != other.IsControl) return false;
      if (IsAlt != other.IsAlt) return false;
      if (IsShift != other.IsShift) return false;
      if (Timestamp != other.Timestamp) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (HotkeyFunc != HotkeyInfo.Types.HotkeyFuncTable.None) hash ^= HotkeyFunc.GetHashCode();
      if (VkCode != VirtualKey.InvalidKey) hash ^= VkCode.GetHashCode();
      if (IsControl != false) hash ^= IsControl.GetHashCode();
      if (IsAlt != false) hash ^= IsAlt.GetHashCode();
      if (IsShift != false) hash ^= IsShift.GetHashCode();
      if (Timestamp != 0) hash ^= Timestamp.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// A hotkey with HotkeyFunc 3 and IsControl true writes tag 8, 3, tag 24, 1: 4 bytes.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (HotkeyFunc != HotkeyInfo.Types.HotkeyFuncTable.None) {
        output.WriteRawTag(8);
        output.WriteEnum((int) HotkeyFunc);
      }
      if (VkCode != VirtualKey.InvalidKey) {
        output.WriteRawTag(16);
        output.WriteEnum((int) VkCode);
      }
      if (IsControl != false) {
        output.WriteRawTag(24);
        output.WriteBool(IsControl);
      }
      if (IsAlt != false) {
        output.WriteRawTag(32);
        output.WriteBool(IsAlt);
      }
      if (IsShift != false) {
        output.WriteRawTag(40);
        output.WriteBool(IsShift);
      }
      if (Timestamp != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(Timestamp);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      // Each true modifier adds 2 bytes. A negative Timestamp adds 11.
      if (HotkeyFunc != HotkeyInfo.Types.HotkeyFuncTable.None) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) HotkeyFunc); }
      if (VkCode != VirtualKey.InvalidKey) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) VkCode); }
      if (IsControl != false) { size += 1 + 1; }
      if (IsAlt != false) { size += 1 + 1; }
      if (IsShift != false) { size += 1 + 1; }
      if (Timestamp != 0) { size += 1 + pb::CodedOutputStream.ComputeInt32Size(Timestamp); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Modifiers can only be switched on by a merge, and a None HotkeyFunc never replaces a set
    /// one.
    /// </summary>
    public void MergeFrom(HotkeyInfo other) {
      if (other == null) { return; }
      if (other.HotkeyFunc != HotkeyInfo.Types.HotkeyFuncTable.None) { HotkeyFunc = other.HotkeyFunc; }
      if (other.VkCode != VirtualKey.InvalidKey) { VkCode = other.VkCode; }
      if (other.IsControl != false) { IsControl = other.IsControl; }
      if (other.IsAlt != false) { IsAlt = other.IsAlt; }
      if (other.IsShift != false) { IsShift = other.IsShift; }
      if (other.Timestamp != 0) { Timestamp = other.Timestamp; }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // HotkeyFunc and VkCode keep undeclared numeric values through the unchecked cast.
          case 8: {
            HotkeyFunc = (HotkeyInfo.Types.HotkeyFuncTable) input.ReadEnum();
            break;
          }
          case 16: {
            VkCode = (VirtualKey) input.ReadEnum();
            break;
          }
          case 24: {
            IsControl = input.ReadBool();
            break;
          }
          case 32: {
            IsAlt = input.ReadBool();
            break;
          }
          case 40: {
            IsShift = input.ReadBool();
            break;
          }
          case 48: {
            Timestamp = input.ReadInt32();
            break;
          }
        }
      }
    }
    public static partial class Types {
      /// <summary>
      /// Values for field 1. None is 0 and is the default; the declared values run to 4.
      /// </summary>
      public enum HotkeyFuncTable {
        [pbr::OriginalName("NONE")] None = 0,
        [pbr::OriginalName("USBKVMTOGGLE_INPUT_SOURCE")] UsbkvmtoggleInputSource = 1,
        [pbr::OriginalName("KVMRESTORE_MOUSE_CURSOR")] KvmrestoreMouseCursor = 2,
        [pbr::OriginalName("TOGGLE_SEAMLESS_MOUSE")] ToggleSeamlessMouse = 3,
        [pbr::OriginalName("TOGGLE_SINGLE_HOST")] ToggleSingleHost = 4,
      }
    }
  }
  public sealed partial class CommandSyncHotkey : pb::IMessage<CommandSyncHotkey>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandSyncHotkey, which has two strings and a HotkeyInfo list.
    /// </summary>
    private static readonly pb::MessageParser<CommandSyncHotkey> _parser = new pb::MessageParser<CommandSyncHotkey>(() => new CommandSyncHotkey());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandSyncHotkey> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[39]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandSyncHotkey() { }
    /// <summary>
    /// Hotkeys is deep-cloned, so the HotkeyInfo elements in the copy are separate objects.
    /// </summary>
    public CommandSyncHotkey(CommandSyncHotkey other) : this() {
      clusterId_ = other.clusterId_;
      sourceClientId_ = other.sourceClientId_;
      hotkeys_ = other.hotkeys_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandSyncHotkey Clone() { return new CommandSyncHotkey(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string sourceClientId_ = "";
    public string SourceClientId {
      get { return sourceClientId_; }
      set { sourceClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Codec tag 26 puts Hotkeys in field 3 here, while ClusterState stores its hotkeys under tag
    /// 50.
    /// </summary>
    private static readonly pb::FieldCodec<HotkeyInfo> _repeated_hotkeys_codec
        = pb::FieldCodec.ForMessage(26, HotkeyInfo.Parser);
    private readonly pbc::RepeatedField<HotkeyInfo> hotkeys_ = new pbc::RepeatedField<HotkeyInfo>();
    public pbc::RepeatedField<HotkeyInfo> Hotkeys { get { return hotkeys_; } }
    public override bool Equals(object other) { return Equals(other as CommandSyncHotkey); }
    /// <summary>
    /// Hotkeys compare in order, element by element.
    /// </summary>
    public bool Equals(CommandSyncHotkey other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (SourceClientId != other.SourceClientId) return false;
      if(!hotkeys_.Equals(other.hotkeys_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (SourceClientId.Length != 0) hash ^= SourceClientId.GetHashCode();
      hash ^= hotkeys_.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes the strings, then each hotkey as tag 26, length and nested encoding.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (SourceClientId.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(SourceClientId);
      }
      hotkeys_.WriteTo(ref output, _repeated_hotkeys_codec);
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (SourceClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceClientId); }
      // Each hotkey adds 1 tag byte, a length byte and its encoding. A 4-byte HotkeyInfo adds 6.
      size += hotkeys_.CalculateSize(_repeated_hotkeys_codec);
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Other's hotkeys are appended, so repeated merges accumulate duplicates.
    /// </summary>
    public void MergeFrom(CommandSyncHotkey other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.SourceClientId.Length != 0) { SourceClientId = other.SourceClientId; }
      hotkeys_.Add(other.hotkeys_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            SourceClientId = input.ReadString();
            break;
          }
          // Each tag-26 occurrence appends a new HotkeyInfo parsed by HotkeyInfo.Parser.
          case 26: {
            hotkeys_.AddEntriesFrom(ref input, _repeated_hotkeys_codec);
            break;
          }
        }
      }
    }
  }
  public sealed partial class CommandNotify : pb::IMessage<CommandNotify>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for CommandNotify, which has three strings and a string-to-string map.
    /// </summary>
    private static readonly pb::MessageParser<CommandNotify> _parser = new pb::MessageParser<CommandNotify>(() => new CommandNotify());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandNotify> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[40]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandNotify() { }
    /// <summary>
    /// ExtraInfo is cloned, so adding keys to the copy does not change the source map.
    /// </summary>
    public CommandNotify(CommandNotify other) : this() {
      clusterId_ = other.clusterId_;
      notificationKey_ = other.notificationKey_;
      sourceClientId_ = other.sourceClientId_;
      extraInfo_ = other.extraInfo_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandNotify Clone() { return new CommandNotify(this); }
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string notificationKey_ = "";
    public string NotificationKey {
      get { return notificationKey_; }
      set { notificationKey_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string sourceClientId_ = "";
    public string SourceClientId {
      get { return sourceClientId_; }
      set { sourceClientId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    /// <summary>
    /// Map codec: each entry is a nested message under tag 34 (field 4), with the key under tag 10
    /// and the value under tag 18, both strings defaulting to "".
    /// </summary>
    private static readonly pbc::MapField<string, string>.Codec _map_extraInfo_codec
        = new pbc::MapField<string, string>.Codec(pb::FieldCodec.ForString(10, ""), pb::FieldCodec.ForString(18, ""), 34);
    /// <summary>
    /// Readonly map with no setter. MapField rejects null keys and values, so every entry holds
    /// real strings.
    /// </summary>
    private readonly pbc::MapField<string, string> extraInfo_ = new pbc::MapField<string, string>();
    public pbc::MapField<string, string> ExtraInfo { get { return extraInfo_; } }
    public override bool Equals(object other) { return Equals(other as CommandNotify); }
    /// <summary>
    /// ExtraInfo compares by key lookup, so two maps with the same pairs are equal regardless of
    /// insertion order.
    /// </summary>
    public bool Equals(CommandNotify other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClusterId != other.ClusterId) return false;
      if (NotificationKey != other.NotificationKey) return false;
      if (SourceClientId != other.SourceClientId) return false;
      if (!ExtraInfo.Equals(other.ExtraInfo)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (NotificationKey.Length != 0) hash ^= NotificationKey.GetHashCode();
      if (SourceClientId.Length != 0) hash ^= SourceClientId.GetHashCode();
      // The map hash combines its entries independently of order, which matches the
      // order-insensitive Equals.
      hash ^= ExtraInfo.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClusterId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClusterId);
      }
      if (NotificationKey.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(NotificationKey);
      }
      if (SourceClientId.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(SourceClientId);
      }
      // Writes one tag-34 entry per key. An empty map writes nothing.
      extraInfo_.WriteTo(ref output, _map_extraInfo_codec);
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (NotificationKey.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(NotificationKey); }
      if (SourceClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(SourceClientId); }
      // The entry {"a": "bc"} holds (1 + 1 + 1) + (1 + 1 + 2) = 7 bytes, so with its tag and
      // length it adds 9.
      size += extraInfo_.CalculateSize(_map_extraInfo_codec);
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    public void MergeFrom(CommandNotify other) {
      if (other == null) { return; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.NotificationKey.Length != 0) { NotificationKey = other.NotificationKey; }
      if (other.SourceClientId.Length != 0) { SourceClientId = other.SourceClientId; }
      // Keys from other overwrite matching keys here and new keys are added; keys only present
      // here are kept.
      extraInfo_.MergeFrom(other.extraInfo_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            ClusterId = input.ReadString();
            break;
          }
          case 18: {
            NotificationKey = input.ReadString();
            break;
          }
          case 26: {
            SourceClientId = input.ReadString();
            break;
          }
          case 34: {
            // Each entry is added in turn, so when a key is repeated on the wire the later value
            // replaces the earlier one.
            extraInfo_.AddEntriesFrom(ref input, _map_extraInfo_codec);
            break;
          }
        }
      }
    }
  }
  public sealed partial class BaseClusterCommand : pb::IMessage<BaseClusterCommand>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser for BaseClusterCommand, the envelope that holds an Id, an IsResponse flag, a Type and
    /// any of 34 sub-message fields.
    /// </summary>
    private static readonly pb::MessageParser<BaseClusterCommand> _parser = new pb::MessageParser<BaseClusterCommand>(() => new BaseClusterCommand());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<BaseClusterCommand> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return ClusterApiReflection.Descriptor.MessageTypes[41]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public BaseClusterCommand() { }
    /// <summary>
    /// Clones every non-null sub-message and leaves the rest null. A cloned envelope shares no
    /// mutable nested state with the source.
    /// </summary>
    public BaseClusterCommand(BaseClusterCommand other) : this() {
      id_ = other.id_;
      isResponse_ = other.isResponse_;
      type_ = other.type_;
      success_ = other.success_ != null ? other.success_.Clone() : null;
      error_ = other.error_ != null ? other.error_.Clone() : null;
      hello_ = other.hello_ != null ? other.hello_.Clone() : null;
      helloResponse_ = other.helloResponse_ != null ? other.helloResponse_.Clone() : null;
      join_ = other.join_ != null ? other.join_.Clone() : null;
      joinResponse_ = other.joinResponse_ != null ? other.joinResponse_.Clone() : null;
      invite_ = other.invite_ != null ? other.invite_.Clone() : null;
      syncFull_ = other.syncFull_ != null ? other.syncFull_.Clone() : null;
      syncState_ = other.syncState_ != null ? other.syncState_.Clone() : null;
      syncData_ = other.syncData_ != null ? other.syncData_.Clone() : null;
      startDirect_ = other.startDirect_ != null ? other.startDirect_.Clone() : null;
      setActive_ = other.setActive_ != null ? other.setActive_.Clone() : null;
      getMonitorWindow_ = other.getMonitorWindow_ != null ? other.getMonitorWindow_.Clone() : null;
      getMonitorWindowResponse_ = other.getMonitorWindowResponse_ != null ? other.getMonitorWindowResponse_.Clone() : null;
      updatePbpPositions_ = other.updatePbpPositions_ != null ? other.updatePbpPositions_.Clone() : null;
      updatePbpMode_ = other.updatePbpMode_ != null ? other.updatePbpMode_.Clone() : null;
      alive_ = other.alive_ != null ? other.alive_.Clone() : null;
      notifyUnreachable_ = other.notifyUnreachable_ != null ? other.notifyUnreachable_.Clone() : null;
      disconnect_ = other.disconnect_ != null ? other.disconnect_.Clone() : null;
      identify_ = other.identify_ != null ? other.identify_.Clone() : null;
      leave_ = other.leave_ != null ? other.leave_.Clone() : null;
      keyboard_ = other.keyboard_ != null ? other.keyboard_.Clone() : null;
      mouse_ = other.mouse_ != null ? other.mouse_.Clone() : null;
      syncClipboard_ = other.syncClipboard_ != null ? other.syncClipboard_.Clone() : null;
      startDrag_ = other.startDrag_ != null ? other.startDrag_.Clone() : null;
      download_ = other.download_ != null ? other.download_.Clone() : null;
      downloadResponse_ = other.downloadResponse_ != null ? other.downloadResponse_.Clone() : null;
      sshCopyId_ = other.sshCopyId_ != null ? other.sshCopyId_.Clone() : null;
      sshCopyIdResponse_ = other.sshCopyIdResponse_ != null ? other.sshCopyIdResponse_.Clone() : null;
      sshKeyScan_ = other.sshKeyScan_ != null ? other.sshKeyScan_.Clone() : null;
      sshKeyScanResponse_ = other.sshKeyScanResponse_ != null ? other.sshKeyScanResponse_.Clone() : null;
      notifyError_ = other.notifyError_ != null ? other.notifyError_.Clone() : null;
      syncHotkey_ = other.syncHotkey_ != null ? other.syncHotkey_.Clone() : null;
      notify_ = other.notify_ != null ? other.notify_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public BaseClusterCommand Clone() { return new BaseClusterCommand(this); }
    /// <summary>
    /// Unsigned 64-bit field 1 (tag 8); zero is unset.
    /// </summary>
    private ulong id_;
    public ulong Id {
      get { return id_; }
      set { id_ = value; }
    }
    /// <summary>
    /// Field 2 (tag 16); false is unset.
    /// </summary>
    private bool isResponse_;
    public bool IsResponse {
      get { return isResponse_; }
      set { isResponse_ = value; }
    }
    /// <summary>
    /// Success, value 0, is the unset Type and is not written, so a receiver reads a missing Type
    /// as Success.
    /// </summary>
    private BaseClusterCommand.Types.Type type_ = BaseClusterCommand.Types.Type.Success;
    public BaseClusterCommand.Types.Type Type {
      get { return type_; }
      set { type_ = value; }
    }
    /// <summary>
    /// Each sub-message field below is null when absent. The setters accept null, which removes
    /// that sub-message from the encoding.
    /// </summary>
    private CommandSuccess success_;
    public CommandSuccess Success {
      get { return success_; }
      set { success_ = value; }
    }
    private CommandError error_;
    public CommandError Error {
      get { return error_; }
      set { error_ = value; }
    }
    private CommandHello hello_;
    public CommandHello Hello {
      get { return hello_; }
      set { hello_ = value; }
    }
    private CommandHelloResponse helloResponse_;
    public CommandHelloResponse HelloResponse {
      get { return helloResponse_; }
      set { helloResponse_ = value; }
    }
    private CommandJoin join_;
    public CommandJoin Join {
      get { return join_; }
      set { join_ = value; }
    }
    private CommandJoinResponse joinResponse_;
    public CommandJoinResponse JoinResponse {
      get { return joinResponse_; }
      set { joinResponse_ = value; }
    }
    private CommandInvite invite_;
    public CommandInvite Invite {
      get { return invite_; }
      set { invite_ = value; }
    }
    private CommandSyncFull syncFull_;
    public CommandSyncFull SyncFull {
      get { return syncFull_; }
      set { syncFull_ = value; }
    }
    private CommandSyncState syncState_;
    public CommandSyncState SyncState {
      get { return syncState_; }
      set { syncState_ = value; }
    }
    private CommandSyncData syncData_;
    public CommandSyncData SyncData {
      get { return syncData_; }
      set { syncData_ = value; }
    }
    private CommandStartDirect startDirect_;
    public CommandStartDirect StartDirect {
      get { return startDirect_; }
      set { startDirect_ = value; }
    }
    private CommandSetActive setActive_;
    public CommandSetActive SetActive {
      get { return setActive_; }
      set { setActive_ = value; }
    }
    private CommandGetMonitorWindow getMonitorWindow_;
    public CommandGetMonitorWindow GetMonitorWindow {
      get { return getMonitorWindow_; }
      set { getMonitorWindow_ = value; }
    }
    private CommandGetMonitorWindowResponse getMonitorWindowResponse_;
    public CommandGetMonitorWindowResponse GetMonitorWindowResponse {
      get { return getMonitorWindowResponse_; }
      set { getMonitorWindowResponse_ = value; }
    }
    private CommandUpdatePbpPositions updatePbpPositions_;
    public CommandUpdatePbpPositions UpdatePbpPositions {
      get { return updatePbpPositions_; }
      set { updatePbpPositions_ = value; }
    }
    private CommandUpdatePbpMode updatePbpMode_;
    public CommandUpdatePbpMode UpdatePbpMode {
      get { return updatePbpMode_; }
      set { updatePbpMode_ = value; }
    }
    private CommandAlive alive_;
    public CommandAlive Alive {
      get { return alive_; }
      set { alive_ = value; }
    }
    private CommandNotifyUnreachable notifyUnreachable_;
    public CommandNotifyUnreachable NotifyUnreachable {
      get { return notifyUnreachable_; }
      set { notifyUnreachable_ = value; }
    }
    private CommandDisconnect disconnect_;
    public CommandDisconnect Disconnect {
      get { return disconnect_; }
      set { disconnect_ = value; }
    }
    private CommandIdentify identify_;
    public CommandIdentify Identify {
      get { return identify_; }
      set { identify_ = value; }
    }
    private CommandLeave leave_;
    public CommandLeave Leave {
      get { return leave_; }
      set { leave_ = value; }
    }
    private CommandKeyboard keyboard_;
    public CommandKeyboard Keyboard {
      get { return keyboard_; }
      set { keyboard_ = value; }
    }
    private CommandMouse mouse_;
    public CommandMouse Mouse {
      get { return mouse_; }
      set { mouse_ = value; }
    }
    private CommandSyncClipboard syncClipboard_;
    public CommandSyncClipboard SyncClipboard {
      get { return syncClipboard_; }
      set { syncClipboard_ = value; }
    }
    private CommandStartDrag startDrag_;
    public CommandStartDrag StartDrag {
      get { return startDrag_; }
      set { startDrag_ = value; }
    }
    private CommandDownload download_;
    public CommandDownload Download {
      get { return download_; }
      set { download_ = value; }
    }
    private CommandDownloadResponse downloadResponse_;
    public CommandDownloadResponse DownloadResponse {
      get { return downloadResponse_; }
      set { downloadResponse_ = value; }
    }
    private CommandSshCopyId sshCopyId_;
    public CommandSshCopyId SshCopyId {
      get { return sshCopyId_; }
      set { sshCopyId_ = value; }
    }
    private CommandSshCopyIdResponse sshCopyIdResponse_;
    public CommandSshCopyIdResponse SshCopyIdResponse {
      get { return sshCopyIdResponse_; }
      set { sshCopyIdResponse_ = value; }
    }
    private CommandSshKeyScan sshKeyScan_;
    public CommandSshKeyScan SshKeyScan {
      get { return sshKeyScan_; }
      set { sshKeyScan_ = value; }
    }
    private CommandSshKeyScanResponse sshKeyScanResponse_;
    public CommandSshKeyScanResponse SshKeyScanResponse {
      get { return sshKeyScanResponse_; }
      set { sshKeyScanResponse_ = value; }
    }
    private CommandNotifyError notifyError_;
    public CommandNotifyError NotifyError {
      get { return notifyError_; }
      set { notifyError_ = value; }
    }
    private CommandSyncHotkey syncHotkey_;
    public CommandSyncHotkey SyncHotkey {
      get { return syncHotkey_; }
      set { syncHotkey_ = value; }
    }
    private CommandNotify notify_;
    public CommandNotify Notify {
      get { return notify_; }
      set { notify_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as BaseClusterCommand); }
    /// <summary>
    /// Compares Id, IsResponse and Type, then every sub-message through object.Equals, then unknown
    /// fields. Two envelopes differing in any one sub-message are unequal.
    /// </summary>
    public bool Equals(BaseClusterCommand other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (Id != other.Id) return false;
      if (IsResponse != other.IsResponse) return false;
      if (Type != other.Type) return false;
      if (!object.Equals(Success, other.Success)) return false;
      if (!object.Equals(Error, other.Error)) return false;
      if (!object.Equals(Hello, other.Hello)) return false;
      if (!object.Equals(HelloResponse, other.HelloResponse)) return false;
      if (!object.Equals(Join, other.Join)) return false;
      if (!object.Equals(JoinResponse, other.JoinResponse)) return false;
      if (!object.Equals(Invite, other.Invite)) return false;
      if (!object.Equals(SyncFull, other.SyncFull)) return false;
      if (!object.Equals(SyncState, other.SyncState)) return false;
      if (!object.Equals(SyncData, other.SyncData)) return false;
      if (!object.Equals(StartDirect, other.StartDirect)) return false;
      if (!object.Equals(SetActive, other.SetActive)) return false;
      if (!object.Equals(GetMonitorWindow, other.GetMonitorWindow)) return false;
      if (!object.Equals(GetMonitorWindowResponse, other.GetMonitorWindowResponse)) return false;
      if (!object.Equals(UpdatePbpPositions, other.UpdatePbpPositions)) return false;
      if (!object.Equals(UpdatePbpMode, other.UpdatePbpMode)) return false;
      if (!object.Equals(Alive, other.Alive)) return false;
      if (!object.Equals(NotifyUnreachable, other.NotifyUnreachable)) return false;
      if (!object.Equals(Disconnect, other.Disconnect)) return false;
      if (!object.Equals(Identify, other.Identify)) return false;
      if (!object.Equals(Leave, other.Leave)) return false;
      if (!object.Equals(Keyboard, other.Keyboard)) return false;
      if (!object.Equals(Mouse, other.Mouse)) return false;
      if (!object.Equals(SyncClipboard, other.SyncClipboard)) return false;
      if (!object.Equals(StartDrag, other.StartDrag)) return false;
      if (!object.Equals(Download, other.Download)) return false;
      if (!object.Equals(DownloadResponse, other.DownloadResponse)) return false;
      if (!object.Equals(SshCopyId, other.SshCopyId)) return false;
      if (!object.Equals(SshCopyIdResponse, other.SshCopyIdResponse)) return false;
      if (!object.Equals(SshKeyScan, other.SshKeyScan)) return false;
      if (!object.Equals(SshKeyScanResponse, other.SshKeyScanResponse)) return false;
      if (!object.Equals(NotifyError, other.NotifyError)) return false;
      if (!object.Equals(SyncHotkey, other.SyncHotkey)) return false;
      if (!object.Equals(Notify, other.Notify)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      // Starts from 1 and XORs in the non-default scalars and the hash of each present
      // sub-message.
      int hash = 1;
      if (Id != 0UL) hash ^= Id.GetHashCode();
      if (IsResponse != false) hash ^= IsResponse.GetHashCode();
      if (Type != BaseClusterCommand.Types.Type.Success) hash ^= Type.GetHashCode();
      if (success_ != null) hash ^= Success.GetHashCode();
      if (error_ != null) hash ^= Error.GetHashCode();
      if (hello_ != null) hash ^= Hello.GetHashCode();
      if (helloResponse_ != null) hash ^= HelloResponse.GetHashCode();
      if (join_ != null) hash ^= Join.GetHashCode();
      if (joinResponse_ != null) hash ^= JoinResponse.GetHashCode();
      if (invite_ != null) hash ^= Invite.GetHashCode();
      if (syncFull_ != null) hash ^= SyncFull.GetHashCode();
      if (syncState_ != null) hash ^= SyncState.GetHashCode();
      if (syncData_ != null) hash ^= SyncData.GetHashCode();
      if (startDirect_ != null) hash ^= StartDirect.GetHashCode();
      if (setActive_ != null) hash ^= SetActive.GetHashCode();
      if (getMonitorWindow_ != null) hash ^= GetMonitorWindow.GetHashCode();
      if (getMonitorWindowResponse_ != null) hash ^= GetMonitorWindowResponse.GetHashCode();
      if (updatePbpPositions_ != null) hash ^= UpdatePbpPositions.GetHashCode();
      if (updatePbpMode_ != null) hash ^= UpdatePbpMode.GetHashCode();
      if (alive_ != null) hash ^= Alive.GetHashCode();
      if (notifyUnreachable_ != null) hash ^= NotifyUnreachable.GetHashCode();
      if (disconnect_ != null) hash ^= Disconnect.GetHashCode();
      if (identify_ != null) hash ^= Identify.GetHashCode();
      if (leave_ != null) hash ^= Leave.GetHashCode();
      if (keyboard_ != null) hash ^= Keyboard.GetHashCode();
      if (mouse_ != null) hash ^= Mouse.GetHashCode();
      if (syncClipboard_ != null) hash ^= SyncClipboard.GetHashCode();
      if (startDrag_ != null) hash ^= StartDrag.GetHashCode();
      if (download_ != null) hash ^= Download.GetHashCode();
      if (downloadResponse_ != null) hash ^= DownloadResponse.GetHashCode();
      if (sshCopyId_ != null) hash ^= SshCopyId.GetHashCode();
      if (sshCopyIdResponse_ != null) hash ^= SshCopyIdResponse.GetHashCode();
      if (sshKeyScan_ != null) hash ^= SshKeyScan.GetHashCode();
      if (sshKeyScanResponse_ != null) hash ^= SshKeyScanResponse.GetHashCode();
      if (notifyError_ != null) hash ^= NotifyError.GetHashCode();
      if (syncHotkey_ != null) hash ^= SyncHotkey.GetHashCode();
      if (notify_ != null) hash ^= Notify.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    /// <summary>
    /// Writes Id, IsResponse and Type, then every non-null sub-message in field order. Type and the
    /// sub-message fields are handled separately here: each non-null sub-message is written
    /// whatever Type says.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Id != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(Id);
      }
      if (IsResponse != false) {
        output.WriteRawTag(16);
        output.WriteBool(IsResponse);
      }
      if (Type != BaseClusterCommand.Types.Type.Success) {
        output.WriteRawTag(24);
        output.WriteEnum((int) Type);
      }
      // Tag 34 is field 4 length-delimited. Success sub-messages follow the tag with their length,
      // which is 0 for one without unknown fields.
      if (success_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Success);
      }
      if (error_ != null) {
        output.WriteRawTag(42);
        output.WriteMessage(Error);
      }
      if (hello_ != null) {
        output.WriteRawTag(50);
        output.WriteMessage(Hello);
      }
      if (helloResponse_ != null) {
        output.WriteRawTag(58);
        output.WriteMessage(HelloResponse);
      }
      if (join_ != null) {
        output.WriteRawTag(66);
        output.WriteMessage(Join);
      }
      if (joinResponse_ != null) {
        output.WriteRawTag(74);
        output.WriteMessage(JoinResponse);
      }
      if (invite_ != null) {
        output.WriteRawTag(82);
        output.WriteMessage(Invite);
      }
      if (syncFull_ != null) {
        output.WriteRawTag(90);
        output.WriteMessage(SyncFull);
      }
      if (syncState_ != null) {
        output.WriteRawTag(98);
        output.WriteMessage(SyncState);
      }
      if (syncData_ != null) {
        output.WriteRawTag(106);
        output.WriteMessage(SyncData);
      }
      if (startDirect_ != null) {
        output.WriteRawTag(114);
        output.WriteMessage(StartDirect);
      }
      if (setActive_ != null) {
        output.WriteRawTag(122);
        output.WriteMessage(SetActive);
      }
      if (getMonitorWindow_ != null) {
        // Field 16 length-delimited has tag value 130, encoded in the two bytes 130 and 1. Every
        // sub-message from here to field 31 takes a two-byte tag.
        output.WriteRawTag(130, 1);
        output.WriteMessage(GetMonitorWindow);
      }
      if (getMonitorWindowResponse_ != null) {
        output.WriteRawTag(138, 1);
        output.WriteMessage(GetMonitorWindowResponse);
      }
      if (updatePbpPositions_ != null) {
        output.WriteRawTag(146, 1);
        output.WriteMessage(UpdatePbpPositions);
      }
      if (updatePbpMode_ != null) {
        output.WriteRawTag(154, 1);
        output.WriteMessage(UpdatePbpMode);
      }
      if (alive_ != null) {
        output.WriteRawTag(162, 1);
        output.WriteMessage(Alive);
      }
      if (notifyUnreachable_ != null) {
        output.WriteRawTag(170, 1);
        output.WriteMessage(NotifyUnreachable);
      }
      if (disconnect_ != null) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(Disconnect);
      }
      if (identify_ != null) {
        output.WriteRawTag(186, 1);
        output.WriteMessage(Identify);
      }
      if (leave_ != null) {
        output.WriteRawTag(194, 1);
        output.WriteMessage(Leave);
      }
      if (keyboard_ != null) {
        output.WriteRawTag(202, 1);
        output.WriteMessage(Keyboard);
      }
      if (mouse_ != null) {
        output.WriteRawTag(210, 1);
        output.WriteMessage(Mouse);
      }
      if (syncClipboard_ != null) {
        output.WriteRawTag(218, 1);
        output.WriteMessage(SyncClipboard);
      }
      if (startDrag_ != null) {
        output.WriteRawTag(226, 1);
        output.WriteMessage(StartDrag);
      }
      if (download_ != null) {
        output.WriteRawTag(234, 1);
        output.WriteMessage(Download);
      }
      if (downloadResponse_ != null) {
        output.WriteRawTag(242, 1);
        output.WriteMessage(DownloadResponse);
      }
      if (sshCopyId_ != null) {
        output.WriteRawTag(250, 1);
        output.WriteMessage(SshCopyId);
      }
      if (sshCopyIdResponse_ != null) {
        // Field 32 has tag value 258 = 256 + 2, encoded as 130 and 2. Fields 32 to 37 use this
        // second byte.
        output.WriteRawTag(130, 2);
        output.WriteMessage(SshCopyIdResponse);
      }
      if (sshKeyScan_ != null) {
        output.WriteRawTag(138, 2);
        output.WriteMessage(SshKeyScan);
      }
      if (sshKeyScanResponse_ != null) {
        output.WriteRawTag(146, 2);
        output.WriteMessage(SshKeyScanResponse);
      }
      if (notifyError_ != null) {
        output.WriteRawTag(154, 2);
        output.WriteMessage(NotifyError);
      }
      if (syncHotkey_ != null) {
        output.WriteRawTag(162, 2);
        output.WriteMessage(SyncHotkey);
      }
      if (notify_ != null) {
        // Field 37 has tag value 298 = 2 × 128 + 42, encoded as 42 + 128 = 170 followed by 2.
        output.WriteRawTag(170, 2);
        output.WriteMessage(Notify);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (Id != 0UL) { size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Id); }
      if (IsResponse != false) { size += 1 + 1; }
      if (Type != BaseClusterCommand.Types.Type.Success) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type); }
      if (success_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(Success); }
      if (error_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(Error); }
      if (hello_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(Hello); }
      if (helloResponse_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(HelloResponse); }
      if (join_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(Join); }
      if (joinResponse_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(JoinResponse); }
      if (invite_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(Invite); }
      if (syncFull_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(SyncFull); }
      if (syncState_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(SyncState); }
      if (syncData_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(SyncData); }
      if (startDirect_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(StartDirect); }
      if (setActive_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(SetActive); }
      // Sub-messages from field 16 on count 2 tag bytes instead of 1, matching the two-byte
      // WriteRawTag calls.
      if (getMonitorWindow_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetMonitorWindow); }
      if (getMonitorWindowResponse_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(GetMonitorWindowResponse); }
      if (updatePbpPositions_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(UpdatePbpPositions); }
      if (updatePbpMode_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(UpdatePbpMode); }
      // An empty Alive still costs 2 tag bytes + 1 length byte = 3, so its presence survives a
      // round trip.
      if (alive_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(Alive); }
      if (notifyUnreachable_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(NotifyUnreachable); }
      if (disconnect_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(Disconnect); }
      if (identify_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(Identify); }
      if (leave_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(Leave); }
      if (keyboard_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(Keyboard); }
      if (mouse_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(Mouse); }
      if (syncClipboard_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(SyncClipboard); }
      if (startDrag_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(StartDrag); }
      if (download_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(Download); }
      if (downloadResponse_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(DownloadResponse); }
      if (sshCopyId_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(SshCopyId); }
      if (sshCopyIdResponse_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(SshCopyIdResponse); }
      if (sshKeyScan_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(SshKeyScan); }
      if (sshKeyScanResponse_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(SshKeyScanResponse); }
      if (notifyError_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(NotifyError); }
      if (syncHotkey_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(SyncHotkey); }
      if (notify_ != null) { size += 2 + pb::CodedOutputStream.ComputeMessageSize(Notify); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    /// <summary>
    /// Copies set scalars, then merges each present sub-message of other into this one's, creating
    /// the sub-message first when it is missing.
    /// </summary>
    public void MergeFrom(BaseClusterCommand other) {
      if (other == null) { return; }
      if (other.Id != 0UL) { Id = other.Id; }
      if (other.IsResponse != false) { IsResponse = other.IsResponse; }
      // A Type of Success in other does not replace a different Type here, because Success is the
      // unset value.
      if (other.Type != BaseClusterCommand.Types.Type.Success) { Type = other.Type; }
      if (other.success_ != null) {
        if (success_ == null) { Success = new CommandSuccess(); }
        Success.MergeFrom(other.Success);
      }
      if (other.error_ != null) {
        if (error_ == null) { Error = new CommandError(); }
        Error.MergeFrom(other.Error);
      }
      if (other.hello_ != null) {
        if (hello_ == null) { Hello = new CommandHello(); }
        Hello.MergeFrom(other.Hello);
      }
      if (other.helloResponse_ != null) {
        if (helloResponse_ == null) { HelloResponse = new CommandHelloResponse(); }
        HelloResponse.MergeFrom(other.HelloResponse);
      }
      if (other.join_ != null) {
        if (join_ == null) { Join = new CommandJoin(); }
        Join.MergeFrom(other.Join);
      }
      if (other.joinResponse_ != null) {
        if (joinResponse_ == null) { JoinResponse = new CommandJoinResponse(); }
        JoinResponse.MergeFrom(other.JoinResponse);
      }
      if (other.invite_ != null) {
        if (invite_ == null) { Invite = new CommandInvite(); }
        Invite.MergeFrom(other.Invite);
      }
      if (other.syncFull_ != null) {
        if (syncFull_ == null) { SyncFull = new CommandSyncFull(); }
        SyncFull.MergeFrom(other.SyncFull);
      }
      if (other.syncState_ != null) {
        if (syncState_ == null) { SyncState = new CommandSyncState(); }
        SyncState.MergeFrom(other.SyncState);
      }
      if (other.syncData_ != null) {
        if (syncData_ == null) { SyncData = new CommandSyncData(); }
        SyncData.MergeFrom(other.SyncData);
      }
      if (other.startDirect_ != null) {
        if (startDirect_ == null) { StartDirect = new CommandStartDirect(); }
        StartDirect.MergeFrom(other.StartDirect);
      }
      if (other.setActive_ != null) {
        if (setActive_ == null) { SetActive = new CommandSetActive(); }
        SetActive.MergeFrom(other.SetActive);
      }
      if (other.getMonitorWindow_ != null) {
        if (getMonitorWindow_ == null) { GetMonitorWindow = new CommandGetMonitorWindow(); }
        GetMonitorWindow.MergeFrom(other.GetMonitorWindow);
      }
      if (other.getMonitorWindowResponse_ != null) {
        if (getMonitorWindowResponse_ == null) { GetMonitorWindowResponse = new CommandGetMonitorWindowResponse(); }
        GetMonitorWindowResponse.MergeFrom(other.GetMonitorWindowResponse);
      }
      if (other.updatePbpPositions_ != null) {
        if (updatePbpPositions_ == null) { UpdatePbpPositions = new CommandUpdatePbpPositions(); }
        UpdatePbpPositions.MergeFrom(other.UpdatePbpPositions);
      }
      if (other.updatePbpMode_ != null) {
        if (updatePbpMode_ == null) { UpdatePbpMode = new CommandUpdatePbpMode(); }
        UpdatePbpMode.MergeFrom(other.UpdatePbpMode);
      }
      if (other.alive_ != null) {
        if (alive_ == null) { Alive = new CommandAlive(); }
        Alive.MergeFrom(other.Alive);
      }
      if (other.notifyUnreachable_ != null) {
        if (notifyUnreachable_ == null) { NotifyUnreachable = new CommandNotifyUnreachable(); }
        NotifyUnreachable.MergeFrom(other.NotifyUnreachable);
      }
      if (other.disconnect_ != null) {
        if (disconnect_ == null) { Disconnect = new CommandDisconnect(); }
        Disconnect.MergeFrom(other.Disconnect);
      }
      if (other.identify_ != null) {
        if (identify_ == null) { Identify = new CommandIdentify(); }
        Identify.MergeFrom(other.Identify);
      }
      if (other.leave_ != null) {
        if (leave_ == null) { Leave = new CommandLeave(); }
        Leave.MergeFrom(other.Leave);
      }
      if (other.keyboard_ != null) {
        if (keyboard_ == null) { Keyboard = new CommandKeyboard(); }
        Keyboard.MergeFrom(other.Keyboard);
      }
      if (other.mouse_ != null) {
        if (mouse_ == null) { Mouse = new CommandMouse(); }
        Mouse.MergeFrom(other.Mouse);
      }
      if (other.syncClipboard_ != null) {
        if (syncClipboard_ == null) { SyncClipboard = new CommandSyncClipboard(); }
        SyncClipboard.MergeFrom(other.SyncClipboard);
      }
      if (other.startDrag_ != null) {
        if (startDrag_ == null) { StartDrag = new CommandStartDrag(); }
        StartDrag.MergeFrom(other.StartDrag);
      }
      if (other.download_ != null) {
        if (download_ == null) { Download = new CommandDownload(); }
        Download.MergeFrom(other.Download);
      }
      if (other.downloadResponse_ != null) {
        if (downloadResponse_ == null) { DownloadResponse = new CommandDownloadResponse(); }
        DownloadResponse.MergeFrom(other.DownloadResponse);
      }
      if (other.sshCopyId_ != null) {
        if (sshCopyId_ == null) { SshCopyId = new CommandSshCopyId(); }
        SshCopyId.MergeFrom(other.SshCopyId);
      }
      if (other.sshCopyIdResponse_ != null) {
        if (sshCopyIdResponse_ == null) { SshCopyIdResponse = new CommandSshCopyIdResponse(); }
        SshCopyIdResponse.MergeFrom(other.SshCopyIdResponse);
      }
      if (other.sshKeyScan_ != null) {
        if (sshKeyScan_ == null) { SshKeyScan = new CommandSshKeyScan(); }
        SshKeyScan.MergeFrom(other.SshKeyScan);
      }
      if (other.sshKeyScanResponse_ != null) {
        if (sshKeyScanResponse_ == null) { SshKeyScanResponse = new CommandSshKeyScanResponse(); }
        SshKeyScanResponse.MergeFrom(other.SshKeyScanResponse);
      }
      if (other.notifyError_ != null) {
        if (notifyError_ == null) { NotifyError = new CommandNotifyError(); }
        NotifyError.MergeFrom(other.NotifyError);
      }
      if (other.syncHotkey_ != null) {
        if (syncHotkey_ == null) { SyncHotkey = new CommandSyncHotkey(); }
        SyncHotkey.MergeFrom(other.SyncHotkey);
      }
      if (other.notify_ != null) {
        if (notify_ == null) { Notify = new CommandNotify(); }
        Notify.MergeFrom(other.Notify);
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
    public void MergeFrom(pb::CodedInputStream input) { input.ReadRawMessage(this); }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // End-group stops the loop so an enclosing group parse can finish. Tag 0 ends the loop at
      // the end of input.
      if ((tag & 7) == 4) { return; }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            Id = input.ReadUInt64();
            break;
          }
          case 16: {
            IsResponse = input.ReadBool();
            break;
          }
          case 24: {
            Type = (BaseClusterCommand.Types.Type) input.ReadEnum();
            break;
          }
          case 34: {
            // A missing sub-message is created before ReadMessage. An existing one is merged into,
            // so a repeated field combines its contents.
            if (success_ == null) { Success = new CommandSuccess(); }
            input.ReadMessage(Success);
            break;
          }
          case 42: {
            if (error_ == null) { Error = new CommandError(); }
            input.ReadMessage(Error);
            break;
          }
          case 50: {
            if (hello_ == null) { Hello = new CommandHello(); }
            input.ReadMessage(Hello);
            break;
          }
          case 58: {
            if (helloResponse_ == null) { HelloResponse = new CommandHelloResponse(); }
            input.ReadMessage(HelloResponse);
            break;
          }
          case 66: {
            if (join_ == null) { Join = new CommandJoin(); }
            input.ReadMessage(Join);
            break;
          }
          case 74: {
            if (joinResponse_ == null) { JoinResponse = new CommandJoinResponse(); }
            input.ReadMessage(JoinResponse);
            break;
          }
          case 82: {
            if (invite_ == null) { Invite = new CommandInvite(); }
            input.ReadMessage(Invite);
            break;
          }
          case 90: {
            if (syncFull_ == null) { SyncFull = new CommandSyncFull(); }
            input.ReadMessage(SyncFull);
            break;
          }
          case 98: {
            if (syncState_ == null) { SyncState = new CommandSyncState(); }
            input.ReadMessage(SyncState);
            break;
          }
          case 106: {
            if (syncData_ == null) { SyncData = new CommandSyncData(); }
            input.ReadMessage(SyncData);
            break;
          }
          case 114: {
            if (startDirect_ == null) { StartDirect = new CommandStartDirect(); }
            input.ReadMessage(StartDirect);
            break;
          }
          case 122: {
            if (setActive_ == null) { SetActive = new CommandSetActive(); }
            input.ReadMessage(SetActive);
            break;
          }
          // Case 130 is field 16: ReadTag has already decoded the two wire bytes into a single tag
          // value.
          case 130: {
            if (getMonitorWindow_ == null) { GetMonitorWindow = new CommandGetMonitorWindow(); }
            input.ReadMessage(GetMonitorWindow);
            break;
          }
          case 138: {
            if (getMonitorWindowResponse_ == null) { GetMonitorWindowResponse = new CommandGetMonitorWindowResponse(); }
            input.ReadMessage(GetMonitorWindowResponse);
            break;
          }
          case 146: {
            if (updatePbpPositions_ == null) { UpdatePbpPositions = new CommandUpdatePbpPositions(); }
            input.ReadMessage(UpdatePbpPositions);
            break;
          }
          case 154: {
            if (updatePbpMode_ == null) { UpdatePbpMode = new CommandUpdatePbpMode(); }
            input.ReadMessage(UpdatePbpMode);
            break;
          }
          case 162: {
            if (alive_ == null) { Alive = new CommandAlive(); }
            input.ReadMessage(Alive);
            break;
          }
          case 170: {
            if (notifyUnreachable_ == null) { NotifyUnreachable = new CommandNotifyUnreachable(); }
            input.ReadMessage(NotifyUnreachable);
            break;
          }
          case 178: {
            if (disconnect_ == null) { Disconnect = new CommandDisconnect(); }
            input.ReadMessage(Disconnect);
            break;
          }
          case 186: {
            if (identify_ == null) { Identify = new CommandIdentify(); }
            input.ReadMessage(Identify);
            break;
          }
          case 194: {
            if (leave_ == null) { Leave = new CommandLeave(); }
            input.ReadMessage(Leave);
            break;
          }
          case 202: {
            if (keyboard_ == null) { Keyboard = new CommandKeyboard(); }
            input.ReadMessage(Keyboard);
            break;
          }
          case 210: {
            if (mouse_ == null) { Mouse = new CommandMouse(); }
            input.ReadMessage(Mouse);
            break;
          }
          case 218: {
            if (syncClipboard_ == null) { SyncClipboard = new CommandSyncClipboard(); }
            input.ReadMessage(SyncClipboard);
            break;
          }
          case 226: {
            if (startDrag_ == null) { StartDrag = new CommandStartDrag(); }
            input.ReadMessage(StartDrag);
            break;
          }
          case 234: {
            if (download_ == null) { Download = new CommandDownload(); }
            input.ReadMessage(Download);
            break;
          }
          case 242: {
            if (downloadResponse_ == null) { DownloadResponse = new CommandDownloadResponse(); }
            input.ReadMessage(DownloadResponse);
            break;
          }
          case 250: {
            if (sshCopyId_ == null) { SshCopyId = new CommandSshCopyId(); }
            input.ReadMessage(SshCopyId);
            break;
          }
          // Case 258 is field 32, decoded from the wire bytes 130 and 2.
          case 258: {
            if (sshCopyIdResponse_ == null) { SshCopyIdResponse = new CommandSshCopyIdResponse(); }
            input.ReadMessage(SshCopyIdResponse);
            break;
          }
          case 266: {
            if (sshKeyScan_ == null) { SshKeyScan = new CommandSshKeyScan(); }
            input.ReadMessage(SshKeyScan);
            break;
          }
          case 274: {
            if (sshKeyScanResponse_ == null) { SshKeyScanResponse = new CommandSshKeyScanResponse(); }
            input.ReadMessage(SshKeyScanResponse);
            break;
          }
          case 282: {
            if (notifyError_ == null) { NotifyError = new CommandNotifyError(); }
            input.ReadMessage(NotifyError);
            break;
          }
          case 290: {
            if (syncHotkey_ == null) { SyncHotkey = new CommandSyncHotkey(); }
            input.ReadMessage(SyncHotkey);
            break;
          }
          case 298: {
            if (notify_ == null) { Notify = new CommandNotify(); }
            input.ReadMessage(Notify);
            break;
          }
        }
      }
    }
    public static partial class Types {
      /// <summary>
      /// Values for field 3. For each member, the value is 4 less than the field number of the
      /// sub-message with the same name: Success 0 is field 4 and Notify 33 is field 37.
      /// </summary>
      public enum Type {
        [pbr::OriginalName("SUCCESS")] Success = 0,
        [pbr::OriginalName("ERROR")] Error = 1,
        [pbr::OriginalName("HELLO")] Hello = 2,
        [pbr::OriginalName("HELLO_RESPONSE")] HelloResponse = 3,
        [pbr::OriginalName("JOIN")] Join = 4,
        [pbr::OriginalName("JOIN_RESPONSE")] JoinResponse = 5,
        [pbr::OriginalName("INVITE")] Invite = 6,
        [pbr::OriginalName("SYNC_FULL")] SyncFull = 7,
        [pbr::OriginalName("SYNC_STATE")] SyncState = 8,
        [pbr::OriginalName("SYNC_DATA")] SyncData = 9,
        [pbr::OriginalName("START_DIRECT")] StartDirect = 10,
        [pbr::OriginalName("SET_ACTIVE")] SetActive = 11,
        [pbr::OriginalName("GET_MONITOR_WINDOW")] GetMonitorWindow = 12,
        [pbr::OriginalName("GET_MONITOR_WINDOW_RESPONSE")] GetMonitorWindowResponse = 13,
        [pbr::OriginalName("UPDATE_PBP_POSITIONS")] UpdatePbpPositions = 14,
        [pbr::OriginalName("UPDATE_PBP_MODE")] UpdatePbpMode = 15,
        [pbr::OriginalName("ALIVE")] Alive = 16,
        [pbr::OriginalName("NOTIFY_UNREACHABLE")] NotifyUnreachable = 17,
        [pbr::OriginalName("DISCONNECT")] Disconnect = 18,
        [pbr::OriginalName("IDENTIFY")] Identify = 19,
        [pbr::OriginalName("LEAVE")] Leave = 20,
        [pbr::OriginalName("KEYBOARD")] Keyboard = 21,
        [pbr::OriginalName("MOUSE")] Mouse = 22,
        [pbr::OriginalName("SYNC_CLIPBOARD")] SyncClipboard = 23,
        [pbr::OriginalName("START_DRAG")] StartDrag = 24,
        [pbr::OriginalName("DOWNLOAD")] Download = 25,
        [pbr::OriginalName("DOWNLOAD_RESPONSE")] DownloadResponse = 26,
        [pbr::OriginalName("SSH_COPY_ID")] SshCopyId = 27,
        [pbr::OriginalName("SSH_COPY_ID_RESPONSE")] SshCopyIdResponse = 28,
        [pbr::OriginalName("SSH_KEY_SCAN")] SshKeyScan = 29,
        [pbr::OriginalName("SSH_KEY_SCAN_RESPONSE")] SshKeyScanResponse = 30,
        [pbr::OriginalName("NOTIFY_ERROR")] NotifyError = 31,
        [pbr::OriginalName("SYNC_HOTKEY")] SyncHotkey = 32,
        [pbr::OriginalName("NOTIFY")] Notify = 33,
      }
    }
  }
}
