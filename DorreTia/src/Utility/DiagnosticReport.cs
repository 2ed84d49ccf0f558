using System.Text;
using DorreTia.Monitor;

namespace DorreTia.Utility
{
    /// <summary>
    /// The diagnostic report the tray, the settings page and the command line save: the program
    /// and Windows, "Total number of monitors enumerated" and each monitor's identity,
    /// capabilities and VCP values read, then the program's log (DiagnosticReportUI keeps the
    /// report's head and the log's last 50000 lines).
    /// </summary>
    public class DiagnosticReport
    {
        /// <summary>The code the monitor's firmware version is read under (MCCS display firmware level).</summary>
        private const VcpTypes FirmwareLevel = (VcpTypes)0xC9;

        /// <summary>Writes the report to path; caller names who asked (the tray's menu, a command). False when it could not be written.</summary>
        public bool saveDiagnosticreport(MonitorInfo[] monitors, string path, string caller)
        {
            StringBuilder report = new StringBuilder();
            report.AppendLine($"{Logger.Assemblytitle} {Logger.version} diagnostic report ({caller}), {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            report.AppendLine($"Windows {Environment.OSVersion.Version}, {MISCLibrary.GetSystemProductName()}, {MISCLibrary.GetProcessorNameString()}");
            monitors ??= Array.Empty<MonitorInfo>();
            report.AppendLine($"Total number of monitors enumerated: {monitors.Length}");
            for (int i = 0; i < monitors.Length; i++)
            {
                MonitorInfo info = monitors[i];
                if (info == null)
                    continue;
                report.AppendLine($"[{i}] {info.name} service tag {info.ServiceTag} PnP {info.MVID} display {info.deviceName} firmware {getFW(info)} support {info.bLimitedSW}");
                report.AppendLine($"    device {info.DeviceID}");
                report.AppendLine($"    capabilities {info.CapabilityString}");
                report.AppendLine($"    EDID {info.edid}");
                foreach (VcpTypes code in info.vcpValues.Codes)
                {
                    VCPValue value = info.GetVCPValue(code);
                    report.AppendLine($"    VCP {(byte)code:X2} = {value.Now} (max {value.Max})");
                }
            }
            string log = Path.Combine(ProgramDataHandler.UserProfilePth, "Log", Logger.Assemblytitle + ".log");
            try
            {
                File.WriteAllText(path, report.ToString());
                if (File.Exists(log))
                {
                    using FileStream input = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    using FileStream output = new FileStream(path, FileMode.Append, FileAccess.Write);
                    input.CopyTo(output);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.ERROR, "[DiagnosticReport] " + path + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>The monitor's firmware version (its display firmware level, high and low byte), "" when it doesn't answer.</summary>
        public string getFW(MonitorInfo info)
        {
            int now = 0, max = 0;
            return CLI.GetVCP(info, FirmwareLevel, ref now, ref max) ? $"{now >> 8}.{now & 0xFF:D2}" : "";
        }
    }
}
