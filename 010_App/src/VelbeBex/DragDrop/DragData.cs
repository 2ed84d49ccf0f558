using VelbeBex.Common.Proto;
using VelbeBex.FileTransfer;

namespace VelbeBex.DragDrop
{
    /// <summary>
    /// The files of a drag that crosses to another machine, and the client they are on (whose
    /// download server hands them out). It travels as the ContentTransferData of a
    /// CommandStartDrag.
    /// </summary>
    public class DragData
    {
        public string SourceClientId { get; set; } = string.Empty;

        public List<FileItem> Files { get; } = new();

        public bool HasFile => Files.Count > 0;

        /// <summary>
        /// Null when the command carries no content.
        /// </summary>
        public static DragData From(CommandStartDrag command)
        {
            if (command?.Content == null)
            {
                return null;
            }
            var dragData = new DragData { SourceClientId = command.Content.SourceClientId };
            dragData.Files.AddRange(command.Content.Files.Select(f => new FileItem { Path = f.Path, isDirectory = f.IsDirectory }));
            return dragData;
        }

        /// <summary>
        /// Null when there is no file to offer.
        /// </summary>
        public BaseClusterCommand CreateStartDragCommand(string clusterId)
        {
            if (!HasFile)
            {
                return null;
            }
            var content = new ContentTransferData { SourceClientId = SourceClientId };
            content.Files.AddRange(Files.Select(f => new ContentTransferFile { Path = f.Path, IsDirectory = f.isDirectory }));
            return new BaseClusterCommand
            {
                Type = BaseClusterCommand.Types.Type.StartDrag,
                StartDrag = new CommandStartDrag { ClusterId = clusterId, Content = content },
            };
        }
    }
}
