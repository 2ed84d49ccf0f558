using DorreTia;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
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
    /// arguments are the running copy's to run; it receives and logs each launch's.
    /// </summary>
    public class NamedPipeClientServer
    {
        private static readonly NamedPipeClientServer INSTANCE = new NamedPipeClientServer();
        private const int ConnectTimeoutMs = 3000;
        private CancellationTokenSource listening;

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
            Received(args ?? Array.Empty<string>());
            CancellationToken token = listening.Token;
            Task.Run(() => Listen(token));
        }

        /// <summary>Writes the arguments to the running copy; a copy that doesn't answer in time gets none.</summary>
        public async Task StartClient(string[] args)
        {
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
                    Received(Read(data.ToArray()));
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

        private static void Received(string[] args)
        {
            Logger.LogLine(LogLevel.Info, string.Format("[NamedPipeClientServer] arguments ({0}): {1}", args.Length, string.Join(" ", args)));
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
