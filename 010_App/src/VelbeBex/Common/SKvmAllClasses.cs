/*
 * Defines the exception types the program raises and the plain data objects passed to and from its
 * UI: file overwrite prompts, file transfer notices, remembered cluster clients, security notices
 * and a status snapshot. Every specific exception is nested inside SKvmException and derives from
 * it, so a single catch of the base type handles all of them. The data classes keep no shared
 * state and have no ordering rules; they are mutable objects whose fields start at defaults that
 * readers should expect to see.
 */
using VelbeBex.Common.Proto;
using System.Net;
using System.Text.Json.Serialization;

namespace VelbeBex.Common
{
    [Serializable]
    public class SKvmException : Exception
    {
        public SKvmException() { }
        public SKvmException(String message) : base(message) { }

        /// <summary>
        /// Each nested exception calls the parameterless base constructor, so it carries no custom
        /// message. The exception type itself tells the caller what failed, and code outside the
        /// class refers to it as SKvmException.BadProtocolException.
        /// </summary>
        public class BadProtocolException : SKvmException
        {
            public BadProtocolException() : base() { }
        }

        public class UDPFloodException : SKvmException
        {
            public UDPFloodException() : base() { }
        }

        /// <summary>
        /// This is the only nested exception that carries data: the address given when it was
        /// thrown.
        /// </summary>
        public class NotActiveClientException : SKvmException
        {
            private readonly IPAddress _address;
            public IPAddress address
            {
                get { return _address; }
            }

            /// <summary>
            /// The address is stored as given and is never checked for null. It cannot change after
            /// construction because the property has only a getter.
            /// </summary>
            public NotActiveClientException(IPAddress address) : base() {
                _address = address;
            }
        }

        public class ClusterFullException : SKvmException
        {
            public ClusterFullException() : base() { }
        }

        public class DifferentSetupException : SKvmException
        {
            public DifferentSetupException() : base() { }
        }

        public class DifferentMonitorException : SKvmException
        {
            public DifferentMonitorException() : base() { }
        }

        public class WrongClusterException : SKvmException
        {
            public WrongClusterException() : base() { }
        }

        public class DuplicateClientException : SKvmException
        {
            public DuplicateClientException() : base() { }
        }

        public class ClientNotExistException : SKvmException
        {
            public ClientNotExistException() : base() { }
        }

        public class IncompatibleProcotolException : SKvmException
        {
            public IncompatibleProcotolException() : base() { }
        }

        public class InvalidClusterException : SKvmException
        {
            public InvalidClusterException() : base() { }
        }

        public class WrongClientException : SKvmException
        {
            public WrongClientException() : base() { }
        }

        public class AlreadyConnectedException : SKvmException
        {
            public AlreadyConnectedException() : base() { }
        }

        public class ConnectAuthFailedException : SKvmException
        {
            public ConnectAuthFailedException() : base() { }
        }

        public class EmptyClusterNameException : SKvmException
        {
            public EmptyClusterNameException() : base() { }
        }

        public class DuplicateClusterNameException : SKvmException
        {
            public DuplicateClusterNameException() : base() { }
        }

        public class TooLongClusterNameException : SKvmException
        {
            public TooLongClusterNameException() : base() { }
        }

        public class RedirectTooManyTimesException : SKvmException
        {
            public RedirectTooManyTimesException() : base() { }
        }

        public class AccessibilityDisabledException : SKvmException
        {
            public AccessibilityDisabledException() : base() { }
        }

        public class BindPortFailedException : SKvmException
        {
            public BindPortFailedException() : base() { }
        }

        public class ClientOfflineException : SKvmException
        {
            public ClientOfflineException() : base() { }
        }

        public class ConnectTimeoutException : SKvmException
        {
            public ConnectTimeoutException() : base() { }
        }

        public class SingleDisplayUnsupportedException : SKvmException
        {
            public SingleDisplayUnsupportedException() : base() { }
        }

        public class UniversalControlIsActiveException : SKvmException
        {
            public UniversalControlIsActiveException() : base() { }
        }

        public class DuplicateSystemIdException : SKvmException
        {
            public DuplicateSystemIdException() : base() { }
        }

        public class ConnectLocalhostException : SKvmException
        {
            public ConnectLocalhostException() : base() { }
        }

    }

    public class SKvmFileOverwritePromptArg
    { 
        /// <summary>
        /// The enum has a uint base type. YesForAll is an alias with the same value as All (2), so
        /// the two names compare equal and a switch can list only one of them.
        /// </summary>
        public enum OverwriteResult : uint
        {
            No = 0,
            Yes = 1,
            All = 2,
            YesForAll = All, // NetworkKvmFileOverwritePrompt.xaml.cs:45, the prompt's "yes to all"
        }
        /// <summary>
        /// A new instance starts with an empty DestPath. Result starts at its zero value, No, until
        /// the prompt sets it.
        /// </summary>
        public string DestPath = string.Empty;
        public OverwriteResult Result;
    }

    public class SKvmFileNotifyFromUI
    {
        /// <summary>
        /// RequestId starts at 0 and Host and both paths start empty, so a notice that was never
        /// filled in is easy to spot.
        /// </summary>
        public uint RequestId;
        public string Host = string.Empty;
        public string SrcPath = string.Empty;
        public string DestPath = string.Empty;
        public SKvmFileDownloadForUi.DownloadStatus Status;
    }

    public class SkvmRecentClusterClient 
    {
        private string _clientId;
        private string _clientName;
        private string _systemClientId;
        private string _ip;
        private string _os;
        private int _inputSource;
        private int _position;
        private int _monitorAmount;
        /// <summary>
        /// Both feature flags default to true here. In SKvmStatusForUi.Client they default to
        /// false, so copying between the two types must set them explicitly.
        /// </summary>
        private bool _autoConnectFeature = true;
        private bool _contentTransferFeature = true;

        public string ClientId { get => _clientId; set => _clientId = value; }
        public string ClientName { get => _clientName; set => _clientName = value; }
        public string SystemClientId { get => _systemClientId; set => _systemClientId = value; }
        public string Ip { get => _ip; set => _ip = value; }
        public string OS { get => _os; set => _os = value; }
        public int InputSource { get => _inputSource; set => _inputSource = value; }
        public int Position { get => _position; set => _position = value; }
        public int MonitorAmount { get => _monitorAmount; set => _monitorAmount = value; }
        public bool AutoConnectFeature { get => _autoConnectFeature; set => _autoConnectFeature = value; }
        public bool ContentTransferFeature { get => _contentTransferFeature; set => _contentTransferFeature = value; }

        /// <summary>
        /// The parameterless constructor leaves every string null and every int at 0. Only the two
        /// feature flags have set starting values.
        /// </summary>
        public SkvmRecentClusterClient() { }

        /// <summary>
        /// The parameters come in a different order from the properties (client id, system id, then
        /// name). Positional callers must follow this order. The feature flags keep their true
        /// defaults.
        /// </summary>
        public SkvmRecentClusterClient(string clientid, string systemclientid, string name, string ip, string os, int input, int pos, int amount)
        {
            ClientId = clientid;
            SystemClientId = systemclientid;
            ClientName = name;
            Ip = ip;
            OS = os;
            InputSource = input;
            Position = pos;
            MonitorAmount = amount;
        }

        /// <summary>
        /// Only the three id and name values are copied from the remote client. Ip and OS stay
        /// null, the three ints stay 0 and both flags stay true.
        /// </summary>
        public SkvmRecentClusterClient(RemoteClient remote) {
            ClientId = remote.ClientId;
            ClientName = remote.ClientName;
            SystemClientId = remote.SystemClientId;
        }
    }

    public class SKvmSecurityForUi
    {
        /// <summary>
        /// Each alias shares its number with another member. A switch on this enum can use only one
        /// name per value, and a case written for one name also matches its alias. The key status
        /// values begin at 11, apart from the PIN and UDP values 1 to 5.
        /// </summary>
        public enum SecurityAction
        { 
            ShowPinCode = 1,
            PinCodeUpdate = ShowPinCode, // SKvmUIControlHandler.cs:494 shows the PIN it carries
            HidePinCode = 2,
            PinCodeRemoved = HidePinCode, // SKvmUIControlHandler.cs:495 hides the PIN page
            WaitForPinCode = 3,
            ForbidPinCode = 4,
            PortForbidden = ForbidPinCode, // SKvmUIControlHandler.cs:496, the PIN lockout
            UDPFlood = 5,
            UDPPortForbidden = UDPFlood, // SKvmUIControlHandler.cs:497, the UDP lockout
            KeyNotExpired = 11,
            KeyExpiredWarning = 12,
            KeyExpired = 13,
            KeyIllegal = 14,
        }

        public SecurityAction Action;
        /// <summary>
        /// This constructor chains to the PIN code constructor with an empty string. AllowTime is
        /// left at default(DateTime), which is DateTime.MinValue.
        /// </summary>
        public SKvmSecurityForUi(SecurityAction action) : this(action, string.Empty)
        {
        }

        public string PinCode = string.Empty;
        public SKvmSecurityForUi(SecurityAction action, string pincode)
        {
            Action = action;
            PinCode = pincode;
        }

        public DateTime AllowTime;
        /// <summary>
        /// This constructor does not chain, so PinCode keeps its field default, the empty string,
        /// while AllowTime takes the given time.
        /// </summary>
        public SKvmSecurityForUi(SecurityAction action, DateTime nextTime)
        {
            Action = action;
            AllowTime = nextTime;
        }
    }

    public class SKvmStatusForUi
    {
        /// <summary>
        /// The defaults mark an unfilled client: MonitorSource and MultipleDisplaysPosition are -1
        /// and MonitorAmount is 1. SingleDisplayPositions starts with one -1 element rather than
        /// empty, so its Count is 1 before any real position is added.
        /// </summary>
        public class Client
        {
            public string Id = string.Empty;
            public string Name = string.Empty;
            public bool IsOnline = false;
            public string Ip = string.Empty;
            public bool IsLocal = false;
            public string Os = string.Empty;
            public int MonitorSource = -1;
            public uint MonitorAmount = 1;
            public List<int> SingleDisplayPositions = new() { -1 };
            public int MultipleDisplaysPosition = -1;
            public string SystemId = string.Empty;

            public bool AutoConnectFeature = false;
            public bool ContentTransferFeature = false;
        }
        /// <summary>
        /// Hotkeys starts null rather than empty, so readers must check it before use; Setup and
        /// MonitorRotation start at None.
        /// </summary>
        public SKvmSetup Setup;
        public string ClusterName = string.Empty;
        /// <summary>
        /// PxPMode starts at -1 and ActiveClientId starts empty, so a fresh snapshot names no
        /// active client.
        /// </summary>
        public int PxPMode = -1;
        public string ActiveClientId = string.Empty;
        /// <summary>
        /// Clients starts as an empty list, so it can be enumerated without a null check, unlike
        /// Hotkeys.
        /// </summary>
        public List<Client> Clients = new();
        public Dictionary<int, List<int>> Hotkeys = null;
        public MonitorRotation MonitorRotation;
    }
}
