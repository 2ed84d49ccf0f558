using DorreTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DDM2._0_UX
{
    /// <summary>
    /// Turns the program's arguments into its commands, in the order given:
    /// <c>DDM.exe [/][index:]Command [parameter ...] [/[index:]Command [parameter ...]] ...</c>.
    /// A "/" in front of an argument starts the next command (the first needs none); "index:"
    /// names the monitor by its place in the program's list (as Inventory counts). Three options,
    /// taken out of the parameters, name the monitor otherwise or where the results go:
    /// <c>-Model &lt;model&gt;</c>, <c>-ServiceTag &lt;tag&gt;</c>, <c>-LogPath &lt;file&gt;</c> (else the console).
    /// The start's own switches (App.OnStartup) are no commands.
    /// </summary>
    public static class CliCmdParser
    {
        private static readonly HashSet<string> LaunchSwitches = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "AutoLaunch", "InstallLaunch", "rightclickopen", "uninstallexitddm", "ForceRestartFromPreviousDDM",
        };

        /// <summary>
        /// The commands of args, given at ticks (each next one a tick later, so they keep their
        /// order); administrator: given with administrator rights, so for every user.
        /// </summary>
        public static List<CliCmd> Parse(string[] args, bool administrator, long ticks)
        {
            List<CliCmd> cmds = new List<CliCmd>();
            CliCmd cmd = null;
            foreach (string arg in args ?? Array.Empty<string>())
            {
                if (string.IsNullOrWhiteSpace(arg) || LaunchSwitches.Contains(arg.TrimStart('/')))
                    continue;
                if (cmd == null || arg.StartsWith("/"))
                {
                    cmd = new CliCmd { Ticks = ticks + cmds.Count, ForAllUser = administrator, WithAdministratorPrivilege = administrator };
                    string name = arg.TrimStart('/');
                    int colon = name.IndexOf(':');
                    if (colon > 0 && int.TryParse(name.Substring(0, colon), out int index))
                    {
                        cmd.PreIndex = index;
                        name = name.Substring(colon + 1);
                    }
                    cmd.Cmd = name;
                    cmds.Add(cmd);
                }
                else
                {
                    cmd.Params.Add(arg);
                }
            }
            foreach (CliCmd each in cmds)
            {
                each.ModelName = TakeOption(each.Params, "Model") ?? "";
                each.ServiceTag = TakeOption(each.Params, "ServiceTag") ?? "";
                each.LogPath = TakeOption(each.Params, "LogPath") ?? "";
            }
            return cmds.Where(c => c.Cmd.Length > 0).ToList();
        }

        /// <summary>The commands whose first parameter names a file (CliCmdHandler.CheckImportExportSettingsParam checks it).</summary>
        private static readonly HashSet<string> FileCommands = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "ExportSettings", "ImportSettings", "ExportOSD", "ImportOSD", "SaveDiagnosticReport", "AssetReport",
        };

        /// <summary>
        /// args with each file they name made absolute against this process's folder: the value of
        /// -LogPath and the first parameter of a command that takes a file (read as Parse reads them),
        /// so that the running copy that runs them finds the files the launch meant.
        /// </summary>
        public static string[] WithFullPaths(string[] args)
        {
            string[] full = (string[])(args ?? Array.Empty<string>()).Clone();
            bool fileDue = false;
            for (int i = 0, count = 0; i < full.Length; i++)
            {
                string arg = full[i];
                if (string.IsNullOrWhiteSpace(arg) || LaunchSwitches.Contains(arg.TrimStart('/')))
                    continue;
                if (count++ == 0 || arg.StartsWith("/"))
                {
                    string name = arg.TrimStart('/');
                    fileDue = FileCommands.Contains(name.Substring(name.IndexOf(':') + 1));
                }
                else if (new[] { "-Model", "-ServiceTag", "-LogPath" }.Contains(arg, StringComparer.OrdinalIgnoreCase))
                {
                    if (arg.Equals("-LogPath", StringComparison.OrdinalIgnoreCase) && i + 1 < full.Length && !string.IsNullOrWhiteSpace(full[i + 1]))
                        full[i + 1] = Path.GetFullPath(full[i + 1]);
                    i++;
                }
                else if (fileDue)
                {
                    full[i] = Path.GetFullPath(arg);
                    fileDue = false;
                }
            }
            return full;
        }

        /// <summary>The value after "-name" (any case), both taken out of the parameters; null when not given.</summary>
        private static string TakeOption(List<string> parameters, string name)
        {
            int option = parameters.FindIndex(p => string.Equals(p, "-" + name, StringComparison.OrdinalIgnoreCase));
            if (option < 0 || option + 1 >= parameters.Count)
                return null;
            string value = parameters[option + 1];
            parameters.RemoveRange(option, 2);
            return value;
        }
    }
}
