using Google.Protobuf;
using App.Resume;
using VelbeBex.Clipboard;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.DragDrop;
using VelbeBex.FileTransfer;
using VelbeBex.Mouse.Boundary;
using Xunit;

/// <summary>
/// 010's input side where it reaches neither Windows nor the hidden string table: the drag's file
/// list as it crosses in a CommandStartDrag (J8), and the PbP boundary that decides when the
/// pointer crosses to another machine and where it enters (J6).
/// </summary>
public class AppInputTests
{
    [Fact]
    public void DraggedFilesReachThePeerWithTheirSource()
    {
        var dragged = new DragData { SourceClientId = "source" };
        dragged.Files.Add(new FileItem { Path = @"C:\Users\a\report.docx", isDirectory = false });
        dragged.Files.Add(new FileItem { Path = @"C:\Users\a\photos", isDirectory = true });

        var sent = dragged.CreateStartDragCommand("cluster");
        var received = BaseClusterCommand.Parser.ParseFrom(sent.ToByteArray());
        var dropped = DragData.From(received.StartDrag);

        Assert.Equal(BaseClusterCommand.Types.Type.StartDrag, received.Type);
        Assert.Equal("cluster", received.StartDrag.ClusterId);
        Assert.Equal("source", dropped.SourceClientId);
        Assert.True(dropped.HasFile);
        Assert.Equal(new[] { (@"C:\Users\a\report.docx", false), (@"C:\Users\a\photos", true) },
            dropped.Files.Select(f => (f.Path, f.isDirectory)));
    }

    [Fact]
    public void ADragWithoutFilesSendsNothingAndAnEmptyCommandStartsNoDrag()
    {
        Assert.Null(new DragData { SourceClientId = "source" }.CreateStartDragCommand("cluster"));
        Assert.Null(DragData.From(new CommandStartDrag { ClusterId = "cluster" }));
    }

    [Fact]
    public void TheFileServerSendsTheDraggedFilesAndNoOther()
    {
        var folder = Path.Combine(Path.GetTempPath(), "dragged");
        var server = new FileDownloadServer(null);
        server.SetWhiteListPaths(new List<FileItem>
        {
            new FileItem { Path = Path.Combine(folder, "report.docx"), isDirectory = false },
            new FileItem { Path = Path.Combine(folder, "photos"), isDirectory = true },
        });

        // GetResponse sends a file only past this check (its log lines reach the hidden table).
        Assert.True(server.IsInWhiteListPaths(Path.Combine(folder, "report.docx"), out _));
        Assert.True(server.IsInWhiteListPaths(Path.Combine(folder, "photos", "a.jpg"), out _));
        Assert.False(server.IsInWhiteListPaths(Path.Combine(folder, "other.docx"), out _));
    }

    /// <summary>
    /// J7: this PC's clipboard goes to the peer as the command it applies; an empty one sends
    /// nothing.
    /// </summary>
    [Fact]
    public void ClipboardReachesThePeerAsTheCommandItApplies()
    {
        Assert.Null(ClipboardData.FromContent("source", "", null, null));
        var sent = ClipboardData.FromContent("source", "hello", @"{\rtf1 hello}", new byte[] { 1, 2 }).CreateSyncClipboardCommand("cluster");
        var received = BaseClusterCommand.Parser.ParseFrom(sent.ToByteArray());

        Assert.Equal(BaseClusterCommand.Types.Type.SyncClipboard, received.Type);
        var content = received.SyncClipboard.Content;
        Assert.Equal(("cluster", "source", "hello", @"{\rtf1 hello}"), (received.SyncClipboard.ClusterId, content.SourceClientId, content.Text, content.RichText));
        Assert.Equal(new byte[] { 1, 2 }, content.Image.ToByteArray());
        Assert.NotNull(ClipboardData.From(received.SyncClipboard));
    }

    private static readonly System.Drawing.Rectangle FullHd = new(0, 0, 1920, 1080);

    /// <summary>
    /// A PbP boundary as BoundaryCheckHandler sets one up: layout and rotation, the layout
    /// adjustment, then the local window and the remotes' windows.
    /// </summary>
    private static GridScreenMapper PbpBoundary(int layout, MonitorRotation rotation, System.Drawing.Rectangle localScreen, params (string Id, int Window)[] remotes)
    {
        var cluster = new Cluster(new LocalClient("local", null, null, "local-system", false), "kvm", false);
        cluster.Setup = SetupType.Pbp;
        cluster.UpdateSingleDisplayLocalClientPosition(0);
        foreach (var (id, window) in remotes)
        {
            var info = new ClientInfo { ClientId = id, SystemClientId = id + "-system" };
            info.MonitorWindows.Add(window);
            cluster.AddRemoteClient(RemoteClient.From(info, 5567));
        }
        var data = ClusterDataForBoundary.From(cluster, "", id => true);
        var boundary = new GridScreenMapper();
        boundary.SetupRotatedGrid(layout, rotation);
        boundary.UpdateRotatedGrid(layout, rotation, data);
        boundary.ClearClients();
        boundary.SetLocalScreen(0, "local", localScreen);
        foreach (var (id, window) in remotes)
        {
            boundary.SetClientAt(window, id);
        }
        return boundary;
    }

    [Fact]
    public void LeavingAPbpWindowMakesTheClientInTheNextWindowActive()
    {
        var boundary = PbpBoundary(0x23, MonitorRotation.Rotate0, FullHd, ("right", 1));

        Assert.False(boundary.IsValid(1900, 540));
        Assert.True(boundary.IsValid(1930, 540));
        var result = boundary.GetCell(1930, 540);
        Assert.True(result.Crossed);
        Assert.Equal("right", result.NewClientId);
        Assert.Equal(1, result.NewPosition);
        Assert.InRange(result.StartPercentX, 0f, 0.02f);
        Assert.Equal(0.5f, result.StartPercentY, 3);
    }

    [Fact]
    public void APortraitMonitorStacksTheWindowsAndAnEmptyWindowTakesNoCrossing()
    {
        // Portrait is Rotate270 for BoundaryCheckHandler: the left window is on top.
        var portrait = new System.Drawing.Rectangle(0, 0, 1080, 1920);
        var boundary = PbpBoundary(0x23, MonitorRotation.Rotate270, portrait, ("below", 1));

        Assert.False(boundary.GetCell(1090, 960).Crossed);
        var down = boundary.GetCell(270, 1930);
        Assert.True(down.Crossed);
        Assert.Equal("below", down.NewClientId);
        Assert.Equal(0.25f, down.StartPercentX, 3);

        Assert.False(PbpBoundary(0x23, MonitorRotation.Rotate0, FullHd).GetCell(1930, 540).Crossed);
    }

    [Fact]
    public void InAColumnLayoutFreeColumnsAreSkipped()
    {
        // Four columns, this machine in the first, a peer in the third and the second free.
        var boundary = PbpBoundary(0x42, MonitorRotation.Rotate0, FullHd, ("third", 2));

        var result = boundary.GetCell(1925, 540);
        Assert.True(result.Crossed);
        Assert.Equal("third", result.NewClientId);
        Assert.Equal(2, result.NewPosition);
    }
}
