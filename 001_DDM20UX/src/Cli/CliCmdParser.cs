using DorreTia;
using System;
using System.Collections.Generic;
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
