using System;
using System.Collections.Generic;
using System.Net;
using DorreTia;
using global::VelbeBex;
using global::VelbeBex.Common;
using static global::VelbeBex.Common.SKvmException;

namespace DDMextension.VelbeBex
{
    /// <summary>
    /// What a connect of the network KVM came to, for the UI: the failure the core returned or
    /// threw, as a result and the resource key of its message.
    /// </summary>
    public class SKvmConnectHelper
    {
        /// <summary>
        /// The pages name the results in two ways (the PIN page and the IP dialog); names of one
        /// outcome share its value.
        /// </summary>
        public enum ConnectResult
        {
            Success,
            Successful = Success,
            /// <summary>The peer wants this PC's PIN (a wrong or missing one).</summary>
            NeedEnterPin,
            EnterPin = NeedEnterPin,
            ErrorAuthRequired = NeedEnterPin,
            /// <summary>A connect that might sign in with a PIN failed to.</summary>
            ErrorFailedTryingPinCode,
            NeedAuthenticate = ErrorFailedTryingPinCode,
            /// <summary>The peer is in another cluster.</summary>
            WrongCluster,
            AlreadyInCluster = WrongCluster,
            AlreadyConnected,
            AlreadyConnectedSuccessful = AlreadyConnected,
            /// <summary>The peer answered as another PC than the member to resume.</summary>
            RemoveClusterMember,
            PCNotExists,
            ReachMaxClusterMember,
            /// <summary>The peer can't be reached on the network.</summary>
            NotConnectToLAN,
            ErrorSocketException = NotConnectToLAN,
            /// <summary>Pairing is locked (too many tries or a flood).</summary>
            AccessFail,
            /// <summary>Another connect is going on.</summary>
            OtherPcConnecting,
            ErrorServerBusy = OtherPcConnecting,
            ErrorCaptureServerNotInstalled,
            ErrorApiConnection,
            ErrorApiClosed,
            ErrorSessionRejected,
            ErrorUnknown,
            ErrorUndefined,
        }

        /// <summary>
        /// The resource key of each result's message.
        /// </summary>
        public static readonly Dictionary<ConnectResult, string> ERROR_MESSAGE = new Dictionary<ConnectResult, string>
        {
            { ConnectResult.NeedEnterPin, "ERRAuthenticationFailure" },
            { ConnectResult.ErrorFailedTryingPinCode, "NetworkKVMERRFailedTryingPinCode" },
            { ConnectResult.WrongCluster, "NetworkKvmAddPCAlreadyInCluster" },
            { ConnectResult.AlreadyConnected, "NetworkKVMERRAlreadyConnected" },
            { ConnectResult.RemoveClusterMember, "NetworkKVMERRRemoveClusterMember" },
            { ConnectResult.PCNotExists, "NetworkKVMERRPCNotExists" },
            { ConnectResult.ReachMaxClusterMember, "NetworkKVMERRReachMaxClusterMember" },
            { ConnectResult.NotConnectToLAN, "NetworkKVMERRNotConnectToLAN" },
            { ConnectResult.AccessFail, "NetworkKVMERRAccessFail" },
            { ConnectResult.OtherPcConnecting, "NetworkKVMERROtherPcConnecting" },
            { ConnectResult.ErrorCaptureServerNotInstalled, "NetworkKVMERRCaptureServerNotInstalled" },
            { ConnectResult.ErrorApiConnection, "NetworkKVMERRApiConnection" },
            { ConnectResult.ErrorApiClosed, "NetworkKVMERRApiClosed" },
            { ConnectResult.ErrorSessionRejected, "ERRDifferentSetup" },
            { ConnectResult.ErrorUnknown, "NetworkKVMERRUnknown" },
            { ConnectResult.ErrorUndefined, "NetworkKVMERRUnknown" },
        };

        /// <summary>The resource key of a failure's message, shown as a warning.</summary>
        public event EventHandler<string> Notified;

        public static ConnectResult GetErrorResult(Exception e)
        {
            switch (e)
            {
                case null:
                    return ConnectResult.Success;
                case ConnectAuthFailedException:
                    return ConnectResult.NeedEnterPin;
                case WrongClusterException:
                    return ConnectResult.WrongCluster;
                case AlreadyConnectedException:
                case DuplicateClientException:
                case DuplicateSystemIdException:
                    return ConnectResult.AlreadyConnected;
                case WrongClientException:
                    return ConnectResult.RemoveClusterMember;
                case ClientNotExistException:
                    return ConnectResult.PCNotExists;
                case ClusterFullException:
                    return ConnectResult.ReachMaxClusterMember;
                case ClientOfflineException:
                case ConnectTimeoutException:
                case ConnectLocalhostException:
                case System.Net.Sockets.SocketException:
                    return ConnectResult.NotConnectToLAN;
                case UDPFloodException:
                    return ConnectResult.AccessFail;
                case RedirectTooManyTimesException:
                case BindPortFailedException:
                    return ConnectResult.OtherPcConnecting;
                case AccessibilityDisabledException:
                case UniversalControlIsActiveException:
                    return ConnectResult.ErrorCaptureServerNotInstalled;
                case BadProtocolException:
                case IncompatibleProcotolException:
                    return ConnectResult.ErrorApiConnection;
                case OperationCanceledException:
                case System.IO.IOException:
                    return ConnectResult.ErrorApiClosed;
                case DifferentSetupException:
                case DifferentMonitorException:
                case SingleDisplayUnsupportedException:
                case InvalidClusterException:
                case NotActiveClientException:
                    return ConnectResult.ErrorSessionRejected;
                default:
                    return ConnectResult.ErrorUnknown;
            }
        }

        public static string GetErrorMessage(Exception e) =>
            ERROR_MESSAGE.TryGetValue(GetErrorResult(e), out string key) ? key : null;

        /// <summary>
        /// Links again to a member of the cluster (inviting it when inviteClientFlag is set); a
        /// failure other than a PIN wanted or another cluster is told through Notified.
        /// </summary>
        public ConnectResult Reconnect(string clientId, bool isUserActive, bool inviteClientFlag)
        {
            Exception e;
            try
            {
                e = SKvmControl.GetInstance().Reconnect(clientId, isUserActive, inviteClientFlag);
            }
            catch (Exception ex)
            {
                e = ex;
            }
            var result = GetErrorResult(e);
            if (result != ConnectResult.Success && result != ConnectResult.NeedEnterPin && result != ConnectResult.WrongCluster)
            {
                Logger.LogLine(LogLevel.Info, "[SKVM] Reconnect failed: " + e.Message);
                Notified?.Invoke(this, ERROR_MESSAGE[result]);
            }
            return result;
        }

        /// <summary>
        /// Connects to the PC at address.
        /// </summary>
        public ConnectResult ConnectIP(IPAddress address, SKvmSetup setup)
        {
            try
            {
                SKvmControl.GetInstance().NewConnect(address, setup);
                return ConnectResult.Success;
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Info, "[SKVM] Connect failed: " + e.Message);
                return GetErrorResult(e);
            }
        }
    }
}
