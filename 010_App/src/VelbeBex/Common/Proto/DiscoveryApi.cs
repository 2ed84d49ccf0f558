// Made by protoc from ../../../../proto/DiscoveryApi.proto and trimmed by proto/trim.py; regenerate with proto/gen.sh, edit neither.
#pragma warning disable 1591, 0612, 3021, 8981
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace VelbeBex.Common.Proto {
  public static partial class DiscoveryApiReflection {
    public static pbr::FileDescriptor Descriptor { get { return descriptor; } }
    private static pbr::FileDescriptor descriptor;
    static DiscoveryApiReflection() {
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChJEaXNjb3ZlcnlBcGkucHJvdG8SEnZlbGJlYmV4LmRpc2NvdmVyeSJrCgtD",
            "b21tYW5kUGluZxIeChZwcm90b2NvbF9tYWpvcl92ZXJzaW9uGAEgASgNEhQK",
            "DGhhc19jcml0ZXJpYRgCIAEoCBISCgpjbGllbnRfaWRzGAMgAygJEhIKCm1v",
            "bml0b3JfaWQYBCABKAkiiwEKC0NvbW1hbmRQb25nEhEKCWNsaWVudF9pZBgB",
            "IAEoCRITCgtjbGllbnRfbmFtZRgCIAEoCRISCgpjbHVzdGVyX2lkGAMgASgJ",
            "EhQKDGNsdXN0ZXJfbmFtZRgEIAEoCRIRCglpc19vbmxpbmUYBSABKAgSFwoP",
            "aXNfc2FtZV9tb25pdG9yGAYgASgIIuEBChRCYXNlRGlzY292ZXJ5Q29tbWFu",
            "ZBI7CgR0eXBlGAEgASgOMi0udmVsYmViZXguZGlzY292ZXJ5LkJhc2VEaXNj",
            "b3ZlcnlDb21tYW5kLlR5cGUSEgoKcmVwb3J0X3RhZxgCIAEoCRItCgRwaW5n",
            "GAMgASgLMh8udmVsYmViZXguZGlzY292ZXJ5LkNvbW1hbmRQaW5nEi0KBHBv",
            "bmcYBCABKAsyHy52ZWxiZWJleC5kaXNjb3ZlcnkuQ29tbWFuZFBvbmciGgoE",
            "VHlwZRIICgRQSU5HEAASCAoEUE9ORxABQhiqAhVWZWxiZUJleC5Db21tb24u",
            "UHJvdG9iBnByb3RvMw=="));
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(CommandPing), CommandPing.Parser, new[]{ "ProtocolMajorVersion", "HasCriteria", "ClientIds", "MonitorId" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(CommandPong), CommandPong.Parser, new[]{ "ClientId", "ClientName", "ClusterId", "ClusterName", "IsOnline", "IsSameMonitor" }, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(BaseDiscoveryCommand), BaseDiscoveryCommand.Parser, new[]{ "Type", "ReportTag", "Ping", "Pong" }, null, new[]{ typeof(BaseDiscoveryCommand.Types.Type) }, null, null)
          }));
    }
  }
  public sealed partial class CommandPing : pb::IMessage<CommandPing>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<CommandPing> _parser = new pb::MessageParser<CommandPing>(() => new CommandPing());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandPing> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return DiscoveryApiReflection.Descriptor.MessageTypes[0]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandPing() { }
    public CommandPing(CommandPing other) : this() {
      protocolMajorVersion_ = other.protocolMajorVersion_;
      hasCriteria_ = other.hasCriteria_;
      clientIds_ = other.clientIds_.Clone();
      monitorId_ = other.monitorId_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandPing Clone() { return new CommandPing(this); }
    private uint protocolMajorVersion_;
    public uint ProtocolMajorVersion {
      get { return protocolMajorVersion_; }
      set { protocolMajorVersion_ = value; }
    }
    private bool hasCriteria_;
    public bool HasCriteria {
      get { return hasCriteria_; }
      set { hasCriteria_ = value; }
    }
    private static readonly pb::FieldCodec<string> _repeated_clientIds_codec
        = pb::FieldCodec.ForString(26);
    private readonly pbc::RepeatedField<string> clientIds_ = new pbc::RepeatedField<string>();
    public pbc::RepeatedField<string> ClientIds { get { return clientIds_; } }
    private string monitorId_ = "";
    public string MonitorId {
      get { return monitorId_; }
      set { monitorId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    public override bool Equals(object other) { return Equals(other as CommandPing); }
    public bool Equals(CommandPing other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ProtocolMajorVersion != other.ProtocolMajorVersion) return false;
      if (HasCriteria != other.HasCriteria) return false;
      if(!clientIds_.Equals(other.clientIds_)) return false;
      if (MonitorId != other.MonitorId) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ProtocolMajorVersion != 0) hash ^= ProtocolMajorVersion.GetHashCode();
      if (HasCriteria != false) hash ^= HasCriteria.GetHashCode();
      hash ^= clientIds_.GetHashCode();
      if (MonitorId.Length != 0) hash ^= MonitorId.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ProtocolMajorVersion != 0) {
        output.WriteRawTag(8);
        output.WriteUInt32(ProtocolMajorVersion);
      }
      if (HasCriteria != false) {
        output.WriteRawTag(16);
        output.WriteBool(HasCriteria);
      }
      clientIds_.WriteTo(ref output, _repeated_clientIds_codec);
      if (MonitorId.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(MonitorId);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ProtocolMajorVersion != 0) { size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ProtocolMajorVersion); }
      if (HasCriteria != false) { size += 1 + 1; }
      size += clientIds_.CalculateSize(_repeated_clientIds_codec);
      if (MonitorId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(MonitorId); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    public void MergeFrom(CommandPing other) {
      if (other == null) { return; }
      if (other.ProtocolMajorVersion != 0) { ProtocolMajorVersion = other.ProtocolMajorVersion; }
      if (other.HasCriteria != false) { HasCriteria = other.HasCriteria; }
      clientIds_.Add(other.clientIds_);
      if (other.MonitorId.Length != 0) { MonitorId = other.MonitorId; }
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
            ProtocolMajorVersion = input.ReadUInt32();
            break;
          }
          case 16: {
            HasCriteria = input.ReadBool();
            break;
          }
          case 26: {
            clientIds_.AddEntriesFrom(ref input, _repeated_clientIds_codec);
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
  public sealed partial class CommandPong : pb::IMessage<CommandPong>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<CommandPong> _parser = new pb::MessageParser<CommandPong>(() => new CommandPong());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<CommandPong> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return DiscoveryApiReflection.Descriptor.MessageTypes[1]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public CommandPong() { }
    public CommandPong(CommandPong other) : this() {
      clientId_ = other.clientId_;
      clientName_ = other.clientName_;
      clusterId_ = other.clusterId_;
      clusterName_ = other.clusterName_;
      isOnline_ = other.isOnline_;
      isSameMonitor_ = other.isSameMonitor_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public CommandPong Clone() { return new CommandPong(this); }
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
    private string clusterId_ = "";
    public string ClusterId {
      get { return clusterId_; }
      set { clusterId_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private string clusterName_ = "";
    public string ClusterName {
      get { return clusterName_; }
      set { clusterName_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private bool isOnline_;
    public bool IsOnline {
      get { return isOnline_; }
      set { isOnline_ = value; }
    }
    private bool isSameMonitor_;
    public bool IsSameMonitor {
      get { return isSameMonitor_; }
      set { isSameMonitor_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as CommandPong); }
    public bool Equals(CommandPong other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (ClientId != other.ClientId) return false;
      if (ClientName != other.ClientName) return false;
      if (ClusterId != other.ClusterId) return false;
      if (ClusterName != other.ClusterName) return false;
      if (IsOnline != other.IsOnline) return false;
      if (IsSameMonitor != other.IsSameMonitor) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (ClientId.Length != 0) hash ^= ClientId.GetHashCode();
      if (ClientName.Length != 0) hash ^= ClientName.GetHashCode();
      if (ClusterId.Length != 0) hash ^= ClusterId.GetHashCode();
      if (ClusterName.Length != 0) hash ^= ClusterName.GetHashCode();
      if (IsOnline != false) hash ^= IsOnline.GetHashCode();
      if (IsSameMonitor != false) hash ^= IsSameMonitor.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (ClientId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(ClientId);
      }
      if (ClientName.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ClientName);
      }
      if (ClusterId.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(ClusterId);
      }
      if (ClusterName.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(ClusterName);
      }
      if (IsOnline != false) {
        output.WriteRawTag(40);
        output.WriteBool(IsOnline);
      }
      if (IsSameMonitor != false) {
        output.WriteRawTag(48);
        output.WriteBool(IsSameMonitor);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (ClientId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientId); }
      if (ClientName.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientName); }
      if (ClusterId.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterId); }
      if (ClusterName.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ClusterName); }
      if (IsOnline != false) { size += 1 + 1; }
      if (IsSameMonitor != false) { size += 1 + 1; }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    public void MergeFrom(CommandPong other) {
      if (other == null) { return; }
      if (other.ClientId.Length != 0) { ClientId = other.ClientId; }
      if (other.ClientName.Length != 0) { ClientName = other.ClientName; }
      if (other.ClusterId.Length != 0) { ClusterId = other.ClusterId; }
      if (other.ClusterName.Length != 0) { ClusterName = other.ClusterName; }
      if (other.IsOnline != false) { IsOnline = other.IsOnline; }
      if (other.IsSameMonitor != false) { IsSameMonitor = other.IsSameMonitor; }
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
            ClusterId = input.ReadString();
            break;
          }
          case 34: {
            ClusterName = input.ReadString();
            break;
          }
          case 40: {
            IsOnline = input.ReadBool();
            break;
          }
          case 48: {
            IsSameMonitor = input.ReadBool();
            break;
          }
        }
      }
    }
  }
  public sealed partial class BaseDiscoveryCommand : pb::IMessage<BaseDiscoveryCommand>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<BaseDiscoveryCommand> _parser = new pb::MessageParser<BaseDiscoveryCommand>(() => new BaseDiscoveryCommand());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<BaseDiscoveryCommand> Parser { get { return _parser; } }
    public static pbr::MessageDescriptor Descriptor { get { return DiscoveryApiReflection.Descriptor.MessageTypes[2]; } }
    pbr::MessageDescriptor pb::IMessage.Descriptor { get { return Descriptor; } }
    public BaseDiscoveryCommand() { }
    public BaseDiscoveryCommand(BaseDiscoveryCommand other) : this() {
      type_ = other.type_;
      reportTag_ = other.reportTag_;
      ping_ = other.ping_ != null ? other.ping_.Clone() : null;
      pong_ = other.pong_ != null ? other.pong_.Clone() : null;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }
    public BaseDiscoveryCommand Clone() { return new BaseDiscoveryCommand(this); }
    private BaseDiscoveryCommand.Types.Type type_ = BaseDiscoveryCommand.Types.Type.Ping;
    public BaseDiscoveryCommand.Types.Type Type {
      get { return type_; }
      set { type_ = value; }
    }
    private string reportTag_ = "";
    public string ReportTag {
      get { return reportTag_; }
      set { reportTag_ = pb::ProtoPreconditions.CheckNotNull(value, "value"); }
    }
    private CommandPing ping_;
    public CommandPing Ping {
      get { return ping_; }
      set { ping_ = value; }
    }
    private CommandPong pong_;
    public CommandPong Pong {
      get { return pong_; }
      set { pong_ = value; }
    }
    public override bool Equals(object other) { return Equals(other as BaseDiscoveryCommand); }
    public bool Equals(BaseDiscoveryCommand other) {
      if (ReferenceEquals(other, null)) { return false; }
      if (ReferenceEquals(other, this)) { return true; }
      if (Type != other.Type) return false;
      if (ReportTag != other.ReportTag) return false;
      if (!object.Equals(Ping, other.Ping)) return false;
      if (!object.Equals(Pong, other.Pong)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }
    public override int GetHashCode() {
      int hash = 1;
      if (Type != BaseDiscoveryCommand.Types.Type.Ping) hash ^= Type.GetHashCode();
      if (ReportTag.Length != 0) hash ^= ReportTag.GetHashCode();
      if (ping_ != null) hash ^= Ping.GetHashCode();
      if (pong_ != null) hash ^= Pong.GetHashCode();
      if (_unknownFields != null) { hash ^= _unknownFields.GetHashCode(); }
      return hash;
    }
    public override string ToString() { return pb::JsonFormatter.ToDiagnosticString(this); }
    public void WriteTo(pb::CodedOutputStream output) { output.WriteRawMessage(this); }
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Type != BaseDiscoveryCommand.Types.Type.Ping) {
        output.WriteRawTag(8);
        output.WriteEnum((int) Type);
      }
      if (ReportTag.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(ReportTag);
      }
      if (ping_ != null) {
        output.WriteRawTag(26);
        output.WriteMessage(Ping);
      }
      if (pong_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Pong);
      }
      if (_unknownFields != null) { _unknownFields.WriteTo(ref output); }
    }
    public int CalculateSize() {
      int size = 0;
      if (Type != BaseDiscoveryCommand.Types.Type.Ping) { size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type); }
      if (ReportTag.Length != 0) { size += 1 + pb::CodedOutputStream.ComputeStringSize(ReportTag); }
      if (ping_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(Ping); }
      if (pong_ != null) { size += 1 + pb::CodedOutputStream.ComputeMessageSize(Pong); }
      if (_unknownFields != null) { size += _unknownFields.CalculateSize(); }
      return size;
    }
    public void MergeFrom(BaseDiscoveryCommand other) {
      if (other == null) { return; }
      if (other.Type != BaseDiscoveryCommand.Types.Type.Ping) { Type = other.Type; }
      if (other.ReportTag.Length != 0) { ReportTag = other.ReportTag; }
      if (other.ping_ != null) {
        if (ping_ == null) { Ping = new CommandPing(); }
        Ping.MergeFrom(other.Ping);
      }
      if (other.pong_ != null) {
        if (pong_ == null) { Pong = new CommandPong(); }
        Pong.MergeFrom(other.Pong);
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
          case 8: {
            Type = (BaseDiscoveryCommand.Types.Type) input.ReadEnum();
            break;
          }
          case 18: {
            ReportTag = input.ReadString();
            break;
          }
          case 26: {
            if (ping_ == null) { Ping = new CommandPing(); }
            input.ReadMessage(Ping);
            break;
          }
          case 34: {
            if (pong_ == null) { Pong = new CommandPong(); }
            input.ReadMessage(Pong);
            break;
          }
        }
      }
    }
    public static partial class Types {
      public enum Type {
        [pbr::OriginalName("PING")] Ping = 0,
        [pbr::OriginalName("PONG")] Pong = 1,
      }
    }
  }
}
