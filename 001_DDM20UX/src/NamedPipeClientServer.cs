using DorreTia;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DDM2._0_UX
{
    /// <summary>
    /// Hands a second launch's arguments to the copy of the program already running in the user's
    /// session: the running copy (StartServer) listens on a named pipe of its session that only
    /// the user can open, a second launch (StartClient) writes its arguments to it and ends. The
    /// running copy parses its own arguments and each launch's into commands (CliCmdParser), keeps
    /// them in the user's queue file and gives them to CmdBackground, which runs them in order and
    /// takes each out of the file once it ran. A launch with administrator rights queues its
    /// commands for every user (CliQueueHandlerAdmin) instead; a launch the running copy doesn't
    /// answer queues them in the user's file. The running copy watches both files, and at its
    /// start runs what they hold that it has not run.
    /// </summary>
    public class NamedPipeClientServer
    {
        private static readonly NamedPipeClientServer INSTANCE = new NamedPipeClientServer();
        private const int ConnectTimeoutMs = 3000;
        private CancellationTokenSource listening;
        private FileSystemWatcher userWatcher;
        private FileSystemWatcher adminWatcher;
        /// <summary>The commands given to CmdBackground by this copy (each once).</summary>
        private readonly HashSet<string> handedOver = new HashSet<string>();

        public static NamedPipeClientServer GetInstance() => INSTANCE;

        /// <summary>The pipe of the user's session.</summary>
        internal static string PipeName
        {
            get
            {
                using Process current = Process.GetCurrentProcess();
                return "DDM2.0_" + current.SessionId;
            }
        }

        /// <summary>
        /// Takes the running copy's own arguments as it takes a second launch's, then listens for
        /// the launches to come (once; a second call changes nothing).
        /// </summary>
        public void StartServer(string[] args)
        {
            if (listening != null)
                return;
            listening = new CancellationTokenSource();
            Received(args ?? Array.Empty<string>(), IsAdministrator());
            userWatcher = Watch(new CliQueueHandlerUser().FilePath);
            adminWatcher = Watch(new CliQueueHandlerAdmin().FilePath);
            Run(Queued());
            CancellationToken token = listening.Token;
            Task.Run(() => Listen(token));
        }

        /// <summary>Writes the arguments to the running copy; a copy that doesn't answer in time gets none.</summary>
        public async Task StartClient(string[] args)
        {
            // The running copy works in its own folder: the files named are made absolute here.
            args = CliCmdParser.WithFullPaths(args);
            if (IsAdministrator())
            {
                List<CliCmd> forAllUsers = CliCmdParser.Parse(args, true, DateTime.Now.Ticks);
                if (forAllUsers.Count > 0)
                {
                    Queue(forAllUsers);
                    return;
                }
            }
            try
            {
                using NamedPipeClientStream client = new NamedPipeClientStream(".", PipeName, PipeDirection.Out);
                await client.ConnectAsync(ConnectTimeoutMs);
                await client.WriteAsync(Write(args ?? Array.Empty<string>()));
                await client.FlushAsync();
            }
            catch (Exception ex) when (ex is IOException || ex is TimeoutException || ex is UnauthorizedAccessException)
            {
                Logger.LogLine(LogLevel.Error, "[NamedPipeClientServer] the running copy didn't take the arguments: " + ex.Message);
                List<CliCmd> cmds = CliCmdParser.Parse(args, false, DateTime.Now.Ticks);
                if (cmds.Count > 0)
                    Queue(cmds);
            }
        }

        private async Task Listen(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    using NamedPipeServerStream server = CreateServer();
                    await server.WaitForConnectionAsync(token);
                    using MemoryStream data = new MemoryStream();
                    await server.CopyToAsync(data, token);
                    Received(Read(data.ToArray()), false);
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (Exception ex) when (ex is IOException || ex is EndOfStreamException || ex is UnauthorizedAccessException)
                {
                    Logger.LogLine(LogLevel.Error, "[NamedPipeClientServer] " + ex.Message);
                }
            }
        }

        /// <summary>The pipe's end in this copy, open to the signed-in user only.</summary>
        private static NamedPipeServerStream CreateServer()
        {
            PipeSecurity security = new PipeSecurity();
            security.AddAccessRule(new PipeAccessRule(WindowsIdentity.GetCurrent().User, PipeAccessRights.ReadWrite, AccessControlType.Allow));
            return NamedPipeServerStreamAcl.Create(PipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous, 0, 0, security);
        }

        private void Received(string[] args, bool administrator)
        {
            Logger.LogLine(LogLevel.Info, string.Format("[NamedPipeClientServer] arguments ({0}): {1}", args.Length, string.Join(" ", args)));
            List<CliCmd> cmds = CliCmdParser.Parse(args, administrator, DateTime.Now.Ticks);
            if (cmds.Count == 0)
                return;
            Queue(cmds);
            Run(cmds);
        }

        /// <summary>
        /// Stores the commands in their queue file: the administrators' (for every user) or the
        /// user's, which this copy's watcher doesn't report while this copy writes it.
        /// </summary>
        internal void Queue(List<CliCmd> cmds)
        {
            CliQueueHandlerBase queue = cmds[0].IsCmdExecuteWithAdministratorPrivilege() ? new CliQueueHandlerAdmin() : new CliQueueHandlerUser();
            SetUserFileSystemWatcher(false);
            queue.Restore();
            queue.Add(cmds);
            queue.Store();
            SetUserFileSystemWatcher(true);
        }

        /// <summary>
        /// The commands the queue files hold for this user: the all-user commands the user's
        /// program has not run, then the user's own.
        /// </summary>
        internal static List<CliCmd> Queued()
        {
            CliQueueHandlerAdmin admin = new CliQueueHandlerAdmin();
            admin.Restore();
            CliQueueHandlerUser user = new CliQueueHandlerUser();
            user.Restore();
            UserExecutedHandler executed = new UserExecutedHandler();
            executed.Restore();
            return admin.Cmds.Where(c => !executed.IsOrderNumberLargeThanQueue(c)).Concat(user.Cmds).ToList();
        }

        /// <summary>Gives CmdBackground the commands it has not been given.</summary>
        private void Run(List<CliCmd> cmds)
        {
            lock (handedOver)
            {
                List<CliCmd> fresh = cmds.Where(c => handedOver.Add($"{c.WithAdministratorPrivilege}:{c.OrderNumber}:{c.Ticks}:{c.Cmd}")).ToList();
                if (fresh.Count > 0)
                    CmdBackground.GetInstance().StartService(fresh);
            }
        }

        /// <summary>The user's queue file is watched (true) or not (false, while this copy writes it).</summary>
        public void SetUserFileSystemWatcher(bool enable)
        {
            if (userWatcher != null)
                userWatcher.EnableRaisingEvents = enable;
        }

        /// <summary>Runs what a queue file holds anew each time another program writes it.</summary>
        private FileSystemWatcher Watch(string path)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                FileSystemWatcher watcher = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path))
                {
                    NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.FileName,
                };
                watcher.Changed += (sender, e) => Run(Queued());
                watcher.Created += (sender, e) => Run(Queued());
                watcher.Renamed += (sender, e) => Run(Queued());
                watcher.EnableRaisingEvents = true;
                return watcher;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                Logger.LogLine(LogLevel.Error, "[NamedPipeClientServer] can't watch " + path + ": " + ex.Message);
                return null;
            }
        }

        /// <summary>The program runs with administrator rights (elevated).</summary>
        private static bool IsAdministrator()
        {
            using WindowsIdentity identity = WindowsIdentity.GetCurrent();
            return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>The arguments as sent: their count, then each (length-prefixed UTF-8).</summary>
        internal static byte[] Write(string[] args)
        {
            using MemoryStream data = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(data, Encoding.UTF8, true))
            {
                writer.Write(args.Length);
                foreach (string arg in args)
                    writer.Write(arg ?? "");
            }
            return data.ToArray();
        }

        internal static string[] Read(byte[] data)
        {
            using BinaryReader reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
            string[] args = new string[reader.ReadInt32()];
            for (int i = 0; i < args.Length; i++)
                args[i] = reader.ReadString();
            return args;
        }
    }
}
