using DorreTia;
using DorreTia.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text.Json;

namespace DDM2._0_UX
{
    /// <summary>
    /// A queue file of the command line: the commands given to the program that have not run yet
    /// (JSON). The program runs them through CmdBackground, which takes each out of its file once
    /// it ran (Restore, Remove, Store), so the commands a restart or an exit cut off run at the next
    /// start. A file is replaced whole (written beside it, then moved over it), so a reader never
    /// sees half of it.
    /// </summary>
    public abstract class CliQueueHandlerBase
    {
        public List<CliCmd> Cmds { get; private set; } = new List<CliCmd>();

        /// <summary>The order number given last (the all-user queue numbers its commands and never reuses one).</summary>
        public uint LastOrderNumber { get; private set; }

        public abstract string FilePath { get; }

        /// <summary>The file may be read as the queue it stands for.</summary>
        protected virtual bool IsTrusted()
        {
            return true;
        }

        private class QueueFile
        {
            public uint LastOrderNumber { get; set; }
            public List<CliCmd> Cmds { get; set; } = new List<CliCmd>();
        }

        /// <summary>Reads the file; a missing or unreadable file is an empty queue.</summary>
        public void Restore()
        {
            Cmds = new List<CliCmd>();
            try
            {
                if (!File.Exists(FilePath) || !IsTrusted())
                    return;
                QueueFile file = JsonSerializer.Deserialize<QueueFile>(File.ReadAllText(FilePath));
                Cmds = file?.Cmds?.Where(c => c != null).ToList() ?? Cmds;
                LastOrderNumber = file?.LastOrderNumber ?? 0;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
                Logger.LogLine(LogLevel.ERROR, $"{GetType().Name} Restore {FilePath}: {e.Message}");
            }
        }

        /// <summary>False when the file could not be written.</summary>
        public bool Store()
        {
            string temp = FilePath + ".tmp";
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(temp, JsonSerializer.Serialize(new QueueFile { LastOrderNumber = LastOrderNumber, Cmds = Cmds }));
                File.Move(temp, FilePath, true);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.ERROR, $"{GetType().Name} Store {FilePath}: {e.Message}");
                return false;
            }
        }

        /// <summary>Queues the commands; an all-user command gets the next order number.</summary>
        public void Add(IEnumerable<CliCmd> cmds)
        {
            foreach (CliCmd cmd in cmds)
            {
                if (cmd.IsCmdExecuteForAllUser())
                    cmd.OrderNumber = ++LastOrderNumber;
                Cmds.Add(cmd);
            }
        }

        public void Remove(CliCmd cmd)
        {
            Cmds.RemoveAll(c => c.IsCmdEquals(cmd.Cmd) && c.Ticks == cmd.Ticks && c.OrderNumber == cmd.OrderNumber);
        }
    }

    /// <summary>
    /// The commands given with administrator rights: they are for every user of the machine. The
    /// file is in the program's folder shared by all accounts; its commands stay in it, and each
    /// user's program records which of them it ran (UserExecutedHandler).
    /// </summary>
    public class CliQueueHandlerAdmin : CliQueueHandlerBase
    {
        public override string FilePath => Path.Combine(ProgramDataHandler.ProgramDataRootPth, "CliQueueAdmin.json");

        /// <summary>
        /// A file that an ordinary user made in the shared folder (its owner is neither the
        /// administrators nor the system) holds no administrator's commands: it reads as empty.
        /// </summary>
        protected override bool IsTrusted()
        {
            if (!OperatingSystem.IsWindows())
                return true;
            SecurityIdentifier owner = (SecurityIdentifier)new FileInfo(FilePath).GetAccessControl().GetOwner(typeof(SecurityIdentifier));
            bool trusted = owner.IsWellKnown(WellKnownSidType.BuiltinAdministratorsSid) || owner.IsWellKnown(WellKnownSidType.LocalSystemSid);
            if (!trusted)
                Logger.LogLine(LogLevel.ERROR, $"{GetType().Name} {FilePath} is owned by {owner}, not read");
            return trusted;
        }
    }

    /// <summary>The commands given to this user's program, in the user's data folder.</summary>
    public class CliQueueHandlerUser : CliQueueHandlerBase
    {
        public override string FilePath => Path.Combine(ProgramDataHandler.UserProfilePth, "CliQueue.json");
    }
}
