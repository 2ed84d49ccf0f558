using System.Globalization;
using DorreTia;
using DorreTia.Monitor;
using DorreTia.Utility.Securiry;

namespace DDMextension.Utility.Cli
{
    /// <summary>
    /// The command line's output and the reading of its parameters. Each result is one line,
    /// "&lt;command as given&gt; = &lt;value or status&gt;", written to the console or appended to the
    /// log path the command names.
    /// </summary>
    public static partial class CliCmdHandler
    {
        public static void Output(string logPath, string text)
        {
            CLI.WriteLine(logPath, text);
        }

        public static void OutputStatus(CliCmd cmd, string value)
        {
            Output(cmd?.LogPath, $"{cmd?.GetConsoleOutputComposeAll()} = {value}");
        }

        public static void OutputStatus(CliCmd cmd, CliStatusCode status)
        {
            OutputStatus(cmd, StatusText(status));
        }

        /// <summary>"Ok", "N/A" for no result (every monitor passed over), else the failure's code.</summary>
        public static string StatusText(CliStatusCode status)
        {
            return status == CliStatusCode.Success ? "Ok" : status == CliStatusCode.None ? "N/A" : $"Failed ({(int)status})";
        }

        /// <summary>
        /// One status line stands for all the monitors: the command named none and it went to
        /// more than minimum of them.
        /// </summary>
        public static bool IsOutputOnly1LineWhenPreindexNotSpecific(List<MonitorInfo> monitors, CliCmd cmd, int minimum = 0)
        {
            return cmd != null && cmd.PreIndex < 0 && string.IsNullOrEmpty(cmd.ServiceTag) && string.IsNullOrEmpty(cmd.ModelName)
                && (monitors?.Count ?? 0) > minimum;
        }

        /// <summary>The settings or OSD file path (the first parameter) is given and usable.</summary>
        public static CliStatusCode CheckImportExportSettingsParam(CliCmd cmd)
        {
            string path = cmd?.GetNthParam(0);
            return string.IsNullOrWhiteSpace(path) || FileUtils.IsFilePathContainsInvalidChar(path) || !FileUtils.CheckFilePathLengthValid(path)
                ? CliStatusCode.ECG2_InvalidParameter : CliStatusCode.ECG2_Occur_No_Error;
        }

        /// <summary>Opens the program's console window, where the results of the next commands show.</summary>
        public static void ConsoleShow(CliCmd cmd)
        {
            bool shown = CLI.ShowConsole();
            OutputStatus(cmd, shown ? CliStatusCode.Success : CliStatusCode.ExecuteFailure);
        }

        /// <summary>
        /// A parameter: the one after "-name" (any case), else the position-th of those that are
        /// neither an option nor an option's value; null when there is none.
        /// </summary>
        private static string Param(CliCmd cmd, string name, int position = 0)
        {
            List<string> parameters = cmd?.Params ?? new List<string>();
            int option = parameters.FindIndex(p => string.Equals(p, "-" + name, StringComparison.OrdinalIgnoreCase));
            if (option >= 0)
                return option + 1 < parameters.Count ? parameters[option + 1] : null;
            List<string> values = new List<string>();
            for (int i = 0; i < parameters.Count; i++)
            {
                if (IsOption(parameters[i]))
                    i++;
                else
                    values.Add(parameters[i]);
            }
            return position < values.Count ? values[position] : null;
        }

        private static bool IsOption(string parameter)
        {
            return parameter != null && parameter.Length > 1 && parameter[0] == '-' && char.IsLetter(parameter[1]);
        }

        /// <summary>ON/OFF (also Enable/Disable, True/False, 1/0).</summary>
        private static bool TryParseOnOff(string text, out bool on)
        {
            switch ((text ?? "").Trim().ToLowerInvariant())
            {
                case "on": case "enable": case "true": case "1":
                    on = true;
                    return true;
                case "off": case "disable": case "false": case "0":
                    on = false;
                    return true;
                default:
                    on = false;
                    return false;
            }
        }

        /// <summary>A number: decimal, or hex with "0x"; with hex, hex also without it (VCP codes).</summary>
        private static bool TryParseNumber(string text, bool hex, out int value)
        {
            text = (text ?? "").Trim();
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return int.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            return int.TryParse(text, hex ? NumberStyles.HexNumber : NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }
    }
}
