using System;
using System.Linq;
using MonitorInfoHelper = DdmCommon.MonitorInfoHelper;
using MonitorUtilities = DdmCommon.MonitorUtilities;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DDMextension.VelbeBex
{
    /// <summary>
    /// The monitor values of the network KVM, read through the engine (its monitor list and
    /// DDC/CI). A monitor counts as supported by the network KVM's own rule (002's model series
    /// and year, or the user's list of models).
    /// </summary>
    public class VcpDataOp : IVcpDataOp
    {
        public int MonitorIdx { get; set; } = -1;

        private static MonitorInfo[] Monitors => ClassMonitorControllerBase.GetInstance().MonitorInfos ?? Array.Empty<MonitorInfo>();

        private MonitorInfo Current
        {
            get
            {
                var monitors = Monitors;
                return MonitorIdx >= 0 && MonitorIdx < monitors.Length ? monitors[MonitorIdx] : null;
            }
        }

        /// <summary>
        /// The monitor selected now when it is supported, else the first supported one; -1 when
        /// none is.
        /// </summary>
        public int GetCurrentMonitorIdx()
        {
            int selected = ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;
            if (IsSkvmSupportedMonitorIndex(selected))
                return selected;
            return Enumerable.Range(0, Monitors.Length).Where(IsSkvmSupportedMonitorIndex).DefaultIfEmpty(-1).First();
        }

        public bool IsSkvmSupportedMonitorIndex(int index)
        {
            var monitors = Monitors;
            if (index < 0 || index >= monitors.Length || monitors[index] == null)
                return false;
            string model = monitors[index].name.Trim().ToUpper();
            return MonitorInfoHelper.IsSupportedModelSeries(model) || DDMNetworkUserSettings.NetworkKVMMonitorList.Contains(model);
        }

        public string GetDeviceName() => Current?.deviceName ?? string.Empty;

        public string GetModelName() => Current?.name ?? string.Empty;

        /// <summary>
        /// The serial number (read off the EDID as 002 reads it) and the service tag, joined by a
        /// dot; empty without a monitor.
        /// </summary>
        public string GetDeviceID()
        {
            var monitor = Current;
            if (monitor == null)
                return string.Empty;
            byte[] edid = string.IsNullOrEmpty(monitor.edid) ? null : Convert.FromHexString(monitor.edid);
            return new MonitorUtilities().GetSerialNumFromEdid(edid) + "." + monitor.ServiceTag;
        }

        /// <summary>
        /// key: a VCP code as two upper-case hex digits.
        /// </summary>
        public bool CapabilityContain(string key) => Current?.CapsDataMap?.ContainsKey(key) ?? false;

        public uint IsSkvmSupportedMonitorCount() => (uint)Enumerable.Range(0, Monitors.Length).Count(IsSkvmSupportedMonitorIndex);

        public (bool, int) GetVcpData(VcpTypes vcpType)
        {
            var monitor = Current;
            int now = 0, max = 0;
            bool success = monitor != null && CLI.GetVCP(monitor, vcpType, ref now, ref max);
            return (success, now);
        }

        public bool IsLimitedSW() => Current == null || Current.bLimitedSW != LimitedSWType.FULL;
    }
}
