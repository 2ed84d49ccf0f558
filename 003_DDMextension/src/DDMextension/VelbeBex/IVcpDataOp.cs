/*
 * Contract for reading monitor data: a settable monitor index, names and device ID, capability
 * lookups by key, SKVM support checks, and VCP readings returned as a bool-and-int pair.
 */
namespace DDMextension.VelbeBex
{
    public interface IVcpDataOp
    {
        int MonitorIdx { get; set; }

        int GetCurrentMonitorIdx();

        bool IsSkvmSupportedMonitorIndex(int index);

        string GetDeviceName();

        string GetModelName();

        string GetDeviceID();

        bool CapabilityContain(string key);

        uint IsSkvmSupportedMonitorCount();

        (bool, int) GetVcpData(DorreTia.Monitor.VcpTypes vcpType);

        bool IsLimitedSW();
    }
}
