using DorreTia.Monitor;

namespace DorreTia
{
    /// <summary>
    /// One command of the command line: its name, its parameters as typed ("-CN", "10", ...), the
    /// monitor it names (by index in the engine's list, model or service tag), when it was given
    /// (Ticks orders the commands) and where its output goes (LogPath; empty: the console).
    /// </summary>
    public class CliCmd
    {
        /// <summary>
        /// The commands that need no monitor: they run at once, also while the monitors are being
        /// found.
        /// </summary>
        private static readonly HashSet<string> Immediate = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Log", "Console", "Wait", "Exit", "ForceRestart", "Rescan", "PostAdminMessage", "Writeloglevel", "NoUpdate",
            "Telemetry", "TelemetryOnOff", "TelemetryEnableDisable", "ScreenNotification", "AutoStartup", "WriteAppLanguage",
            "Lockupdate", "Unlockupdate", "TestMode", "ImportSettings", "ImportOSD", "WriteImportPermission", "WriteMonitorPower",
            "NetworkKVMFeature", "NetworkKVM", "NetworkKVMAutoConnect", "NetworkKVMContentTransfer", "NetworkKVMIncomingPort",
            "NetworkKVMOutgoingPort", "NetworkKVMContentTransferPort", "NetworkKVMAccessReset", "LiveUpdate",
        };

        public string Cmd { get; set; } = "";
        public List<string> Params { get; set; } = new List<string>();
        /// <summary>The monitor's index in the engine's list; -1 when the command names none.</summary>
        public int PreIndex { get; set; } = -1;
        public string ModelName { get; set; } = "";
        public string ServiceTag { get; set; } = "";
        public long Ticks { get; set; }
        /// <summary>The command's place in the all-user queue, which each user runs once.</summary>
        public uint OrderNumber { get; set; }
        public string LogPath { get; set; } = "";
        /// <summary>The command came from the queue every user of the machine runs.</summary>
        public bool ForAllUser { get; set; }
        /// <summary>The command came from the administrators' queue.</summary>
        public bool WithAdministratorPrivilege { get; set; }

        public bool IsCmdEquals(string cmd)
        {
            return string.Equals(Cmd, cmd, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The nth parameter, or null when there are fewer.</summary>
        public string GetNthParam(int n)
        {
            return Params != null && n >= 0 && n < Params.Count ? Params[n] : null;
        }

        public bool IsCmdExecuteImmediately()
        {
            return Immediate.Contains(Cmd ?? "");
        }

        public bool IsCmdExecuteForAllUser()
        {
            return ForAllUser;
        }

        public bool IsCmdExecuteWithAdministratorPrivilege()
        {
            return WithAdministratorPrivilege;
        }

        /// <summary>
        /// False when the command names a monitor index that the list doesn't have.
        /// </summary>
        public bool IsPreindexLegal(MonitorInfo[] infos)
        {
            return PreIndex < 0 || (infos != null && PreIndex < infos.Length && infos[PreIndex] != null);
        }

        /// <summary>
        /// The monitors the command is for: the one with its service tag, else the one at its
        /// index, else those of its model; a command that names none is for every monitor (all)
        /// or for the monitor the program shows (first one when none is shown).
        /// </summary>
        public List<MonitorInfo> GetMonitorInfosFitPreindexAndServicetag(MonitorInfo[] infos, bool all)
        {
            List<MonitorInfo> monitors = (infos ?? new MonitorInfo[0]).Where(m => m != null).ToList();
            if (!string.IsNullOrEmpty(ServiceTag))
                return monitors.FindAll(m => string.Equals(m.ServiceTag, ServiceTag, StringComparison.OrdinalIgnoreCase));
            if (PreIndex >= 0)
                return IsPreindexLegal(infos) ? new List<MonitorInfo> { infos[PreIndex] } : new List<MonitorInfo>();
            if (!string.IsNullOrEmpty(ModelName))
                return monitors.FindAll(m => string.Equals(m.name, ModelName, StringComparison.OrdinalIgnoreCase));
            if (all || monitors.Count == 0)
                return monitors;
            int current = ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;
            return new List<MonitorInfo> { current >= 0 && current < infos.Length && infos[current] != null ? infos[current] : monitors[0] };
        }

        /// <summary>
        /// The command as an output line starts: "[index:]Cmd param ...".
        /// </summary>
        public string GetConsoleOutputComposeAll()
        {
            string text = (PreIndex >= 0 ? PreIndex + ":" : "") + Cmd;
            return Params == null || Params.Count == 0 ? text : text + " " + string.Join(" ", Params);
        }
    }
}
