using System.Text;
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DorreTia
{
    public partial class CLI
    {
        /// <summary>
        /// Writes the monitors' asset report to path as a MIF (management information format)
        /// file: a group per monitor with its model, service tag, PnP id, date made and firmware.
        /// False when it could not be written.
        /// </summary>
        public bool AssetReport(string path)
        {
            MonitorInfo[] monitors = ClassMonitorControllerBase.GetInstance().MonitorInfos ?? Array.Empty<MonitorInfo>();
            StringBuilder mif = new StringBuilder();
            mif.AppendLine("START COMPONENT");
            mif.AppendLine($"  NAME = \"{Logger.Assemblytitle} Monitor Asset Report\"");
            for (int i = 0; i < monitors.Length; i++)
            {
                MonitorInfo info = monitors[i];
                if (info == null)
                    continue;
                int[] made = new EDIDParser().GetManufacturedDate(info.edid);
                mif.AppendLine("  START GROUP");
                mif.AppendLine("    NAME = \"Monitor\"");
                mif.AppendLine($"    ID = {i + 1}");
                Attribute(mif, 1, "Model", info.name);
                Attribute(mif, 2, "Service Tag", info.ServiceTag);
                Attribute(mif, 3, "PnP ID", info.MVID);
                Attribute(mif, 4, "Manufacture Date", $"{made[1]} week {made[0]}");
                Attribute(mif, 5, "Firmware", new DiagnosticReport().getFW(info));
                mif.AppendLine("  END GROUP");
            }
            mif.AppendLine("END COMPONENT");
            try
            {
                File.WriteAllText(path, mif.ToString());
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.ERROR, "[CLI] AssetReport " + path + ": " + ex.Message);
                return false;
            }
        }

        private static void Attribute(StringBuilder mif, int id, string name, string value)
        {
            mif.AppendLine("    START ATTRIBUTE");
            mif.AppendLine($"      NAME = \"{name}\"");
            mif.AppendLine($"      ID = {id}");
            mif.AppendLine("      TYPE = STRING(64)");
            mif.AppendLine($"      VALUE = \"{(value ?? "").Replace("\"", "'")}\"");
            mif.AppendLine("    END ATTRIBUTE");
        }
    }
}
