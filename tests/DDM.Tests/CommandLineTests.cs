using System.Security.Cryptography;
using System.Text;
using DDM2._0_UX;
using DDM2._0_UX.DorreTia.Utility.MMS;
using DorreTia;
using DorreTia.Utility;
using Xunit;

namespace DDM.Tests
{
    /// <summary>
    /// The WPF program's command line on the paths that need no window: its arguments parsed into
    /// commands, the queue files that hold them until they ran (the administrators' for every
    /// user, each user's own), and the OSD clone file the import task checks before it writes a
    /// monitor. CmdBackground's worker itself reaches the tray (WinForms) and can't run here.
    /// </summary>
    [Collection(nameof(ProgramDataHandler))]
    public class CommandLineTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "ddm-cmd-" + Guid.NewGuid().ToString("N"));
        private readonly string _savedProfile = ProgramDataHandler.UserProfilePth;
        private readonly string _savedProgramData = ProgramDataHandler.ProgramDataRootPth;

        public CommandLineTests()
        {
            ProgramDataHandler.UserProfilePth = Path.Combine(_root, "user1");
            ProgramDataHandler.ProgramDataRootPth = Path.Combine(_root, "programdata");
        }

        public void Dispose()
        {
            ProgramDataHandler.UserProfilePth = _savedProfile;
            ProgramDataHandler.ProgramDataRootPth = _savedProgramData;
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        [Fact]
        public void ACommandLineBecomesItsCommandsInOrder()
        {
            string[] args = { "AutoLaunch", "Log", "E", "/2:WriteControl", "-CN", "10", "-LogPath", @"C:\out.txt", "-CV", "50",
                "/ForceRestartFromPreviousDDM", "/ReadServiceTag", "-ServiceTag", "ABC1234", "/PostAdminMessage", "Back", "at", "5", "-Model", "U2723QE" };

            List<CliCmd> cmds = CliCmdParser.Parse(args, false, 1000);

            // The start's own switches are no commands; options leave the parameters.
            Assert.Equal(new[] { "Log E", "2:WriteControl -CN 10 -CV 50", "ReadServiceTag", "PostAdminMessage Back at 5" }, cmds.Select(c => c.GetConsoleOutputComposeAll()));
            Assert.Equal(new long[] { 1000, 1001, 1002, 1003 }, cmds.Select(c => c.Ticks));
            Assert.Equal(new[] { -1, 2, -1, -1 }, cmds.Select(c => c.PreIndex));
            Assert.Equal(@"C:\out.txt", cmds[1].LogPath);
            Assert.Equal("", cmds[0].LogPath);
            Assert.Equal("ABC1234", cmds[2].ServiceTag);
            Assert.Equal("U2723QE", cmds[3].ModelName);
            Assert.All(cmds, c => Assert.False(c.IsCmdExecuteForAllUser() || c.IsCmdExecuteWithAdministratorPrivilege()));
            Assert.All(CliCmdParser.Parse(new[] { "Lockupdate" }, true, 0), c => Assert.True(c.IsCmdExecuteForAllUser() && c.IsCmdExecuteWithAdministratorPrivilege()));
            Assert.Empty(CliCmdParser.Parse(new[] { "rightclickopen" }, false, 0));
        }

        [Fact]
        public void ASecondLaunchSendsTheFilesItNamesAsFullPaths()
        {
            string[] args = { "ExportSettings", "s.json", "-LogPath", "out.txt", "/0:ImportOSD", "-Model", "U2723QE", "osd.bin", "/WriteControl", "-CN", "10" };

            Assert.Equal(new[] { "ExportSettings", Path.GetFullPath("s.json"), "-LogPath", Path.GetFullPath("out.txt"), "/0:ImportOSD", "-Model", "U2723QE",
                Path.GetFullPath("osd.bin"), "/WriteControl", "-CN", "10" }, CliCmdParser.WithFullPaths(args));
        }

        [Fact]
        public void QueuedCommandsWaitUntilTheyRanAndEachUserRunsTheAdministratorsOnce()
        {
            NamedPipeClientServer server = NamedPipeClientServer.GetInstance();
            server.Queue(CliCmdParser.Parse(new[] { "Lockupdate", "/Telemetry", "Off" }, true, 100));
            server.Queue(CliCmdParser.Parse(new[] { "0:ReadEDID" }, false, 200));

            List<CliCmd> queued = NamedPipeClientServer.Queued();
            Assert.Equal(new[] { "Lockupdate", "Telemetry", "ReadEDID" }, queued.Select(c => c.Cmd));
            Assert.Equal(new uint[] { 1, 2, 0 }, queued.Select(c => c.OrderNumber));
            Assert.True(queued[1].IsCmdExecuteForAllUser());
            Assert.Equal(new[] { "Off" }, queued[1].Params);

            // What CmdBackground does after a command ran: an all-user command is recorded for the
            // user, the user's own is taken out of the user's queue.
            UserExecutedHandler executed = new UserExecutedHandler();
            executed.Restore();
            executed.Add(queued[0], queued[0].OrderNumber);
            executed.Store();
            CliQueueHandlerUser user = new CliQueueHandlerUser();
            user.Restore();
            user.Remove(queued[2]);
            user.Store();

            CliCmd left = Assert.Single(NamedPipeClientServer.Queued());
            Assert.Equal("Telemetry", left.Cmd);
            Assert.True(new UserExecutedHandler { LastOrderNumber = 1 }.IsOrderNumberLargeThanQueue(queued[0]));
            Assert.False(new UserExecutedHandler { LastOrderNumber = 1 }.IsOrderNumberLargeThanQueue(queued[1]));

            // Another user of the machine runs all of the administrators' commands.
            ProgramDataHandler.UserProfilePth = Path.Combine(_root, "user2");
            Assert.Equal(new[] { "Lockupdate", "Telemetry" }, NamedPipeClientServer.Queued().Select(c => c.Cmd));
            // An order number is never given twice.
            server.Queue(CliCmdParser.Parse(new[] { "Rescan" }, true, 300));
            Assert.Equal(3u, NamedPipeClientServer.Queued().Last().OrderNumber);
        }

        /// <summary>An OSD clone file as the export writes it (version 1) or an older one wrote it (version 0).</summary>
        private static byte[] OsdCloneFile(int version, byte[] data)
        {
            byte[] header = version == 1 ? BitConverter.GetBytes(1) : Array.Empty<byte>();
            byte[] model = new byte[16], tag = new byte[16];
            Encoding.ASCII.GetBytes("U2723QE").CopyTo(model, 0);
            Encoding.ASCII.GetBytes("ABC1234").CopyTo(tag, 0);
            byte[] body = header.Concat(model).Concat(tag).Concat(data).ToArray();
            return body.Concat(SHA256.HashData(body)).ToArray();
        }

        [Fact]
        public void AnOsdCloneFileIsCheckedBeforeAMonitorIsGivenIt()
        {
            byte[] data = Enumerable.Range(1, 86).Select(i => (byte)i).ToArray();
            string stored = DDMMMSUX.GetOSDCloneBinFilePath("U2723QE");
            Assert.Equal(Path.Combine(ProgramDataHandler.UserProfilePth, "OSDClone", "OSDClone_U2723QE.bin"), stored);

            File.WriteAllBytes(stored, OsdCloneFile(1, data));
            Assert.Equal(data, MMSImportTask.ReadOSDCloneFile(stored, out int version, out string model, out string tag));
            Assert.Equal((1, "U2723QE", "ABC1234"), (version, model, tag));

            // A version 0 file has no status bytes: it is read in the version 1 layout.
            File.WriteAllBytes(stored, OsdCloneFile(0, data.Skip(6).ToArray()));
            Assert.Equal(new byte[6].Concat(data.Skip(6)), MMSImportTask.ReadOSDCloneFile(stored, out version, out model, out _));
            Assert.Equal((0, "U2723QE"), (version, model));

            byte[] changed = OsdCloneFile(1, data);
            changed[50] ^= 1;
            File.WriteAllBytes(stored, changed);
            Assert.Null(MMSImportTask.ReadOSDCloneFile(stored, out _, out _, out _));
            File.WriteAllBytes(stored, OsdCloneFile(1, data.Take(80).ToArray()));
            Assert.Null(MMSImportTask.ReadOSDCloneFile(stored, out _, out _, out _));
        }
    }
}
