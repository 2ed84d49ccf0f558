using Google.Protobuf;
using VelbeBex.Common.Proto;
using VelbeBex.DragDrop;
using VelbeBex.FileTransfer;
using Xunit;

/// <summary>
/// 010's input side where it reaches neither Windows nor the hidden string table: the drag's file
/// list as it crosses in a CommandStartDrag (J8).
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
}
