using System;
using System.Net;
using System.Runtime.InteropServices;
using App.Connection;
using VelbeBex.Common.Proto;

namespace VelbeBex.Common
{
    /// <summary>
    /// This machine as a cluster member. The ids come from settings; the monitor values are read
    /// from the system manager each time, so the next GetClientInfo shows a display change.
    /// </summary>
    public class LocalClient
    {
        public const uint PROTOCOL_MINOR_VERSION = 1;

        private readonly ISKvmSystemManager _systemManager;
        private readonly ISKvmSettings _settings;

        public LocalClient(string clientId, ISKvmSystemManager systemManager, ISKvmSettings settings, string systemClientId, bool isSystemMode)
        {
            ClientId = clientId;
            SystemClientId = systemClientId;
            IsSystemMode = isSystemMode;
            _systemManager = systemManager;
            _settings = settings;
        }

        public string ClientId { get; }
        public string SystemClientId { get; }
        public bool IsSystemMode { get; }
        public string ClientName => Environment.MachineName;
        public uint ProtocolMajorVersion => BaseCommandFactory.PROTOCOL_MAJOR_VERSION;
        public uint ProtocolMinorVersion => PROTOCOL_MINOR_VERSION;

        /// <summary>
        /// The address peers reach this machine at, with the listening port.
        /// </summary>
        public IPEndPoint PreferredEp { get; set; }

        /// <summary>
        /// The PbP window this machine's picture is shown in (single-display position).
        /// </summary>
        public int MonitorWindow { get; set; }

        public string MonitorId => _systemManager?.MonitorId ?? string.Empty;
        public int MonitorSource => _systemManager?.PcInputSource ?? -1;
        public uint SupportMoniterCount => _systemManager?.SupportMoniterCount ?? 0;

        /// <summary>
        /// The orientation Windows shows the screen in, which the PbP boundary turns its windows
        /// by; Windows' orientations (0, 90, 180, 270 degrees) come in the order of its values.
        /// Like the other monitor values, there is none without a system manager.
        /// </summary>
        public ClientInfo.Types.ScreenRotation ScreenRotation => _systemManager == null ? default : ReadScreenOrientation();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static ClientInfo.Types.ScreenRotation ReadScreenOrientation() =>
            (ClientInfo.Types.ScreenRotation)System.Windows.Forms.SystemInformation.ScreenOrientation;

        public ClientInfo GetClientInfo()
        {
            var info = new ClientInfo
            {
                ClientId = ClientId,
                ClientName = ClientName,
                SystemClientId = SystemClientId,
                IpAddress = PreferredEp?.Address.ToString() ?? string.Empty,
                ProtocolMajorVersion = ProtocolMajorVersion,
                ProtocolMinorVersion = ProtocolMinorVersion,
                Os = RuntimeInformation.OSDescription,
                MonitorAmount = _systemManager?.MonitorCountAll ?? 1,
                IsOnline = true,
                MonitorSource = MonitorSource,
                ClientFlag = new ClientFlag { IsSystemMode = IsSystemMode },
                MonitorId = MonitorId,
                ScreenRotation = ScreenRotation,
                // This client's own feature switches, on only when the setting is exactly "on".
                AutoConnectFeature = string.Equals(_settings?.AutoConnectFunctionEnable, "on"),
                ContentTransferFeature = string.Equals(_settings?.ContentTransferFunctionEnable, "on"),
            };
            info.MonitorWindows.Add(MonitorWindow);
            return info;
        }
    }
}
