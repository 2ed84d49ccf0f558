using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Google.Protobuf;
using VelbeBex.Common.Proto;

namespace VelbeBex.Clipboard
{
    /// <summary>
    /// Clipboard content as a peer sent it or this PC sends it (ContentTransferData of a
    /// CommandSyncClipboard): plain text, rich text, an image, and the client it came from.
    /// </summary>
    public class ClipboardData
    {
        private readonly ContentTransferData _content;

        private ClipboardData(ContentTransferData content)
        {
            _content = content;
        }

        /// <summary>
        /// Null when the command carries no content.
        /// </summary>
        public static ClipboardData From(CommandSyncClipboard command)
        {
            return command?.Content == null ? null : new ClipboardData(command.Content);
        }

        /// <summary>
        /// This PC's clipboard (Windows' data object) as it goes to a peer: its plain text, rich
        /// text and image (as PNG). Null when it holds none of them.
        /// </summary>
        public static ClipboardData FromClipboard(IDataObject data, string sourceClientId)
        {
            if (data == null)
            {
                return null;
            }
            byte[] image = null;
            if (data.GetData(DataFormats.Bitmap) is Image bitmap)
            {
                using var png = new MemoryStream();
                bitmap.Save(png, ImageFormat.Png);
                image = png.ToArray();
            }
            return FromContent(sourceClientId, data.GetData(DataFormats.UnicodeText) as string, data.GetData(DataFormats.Rtf) as string, image);
        }

        /// <summary>
        /// Null when there is no text, rich text or image to send.
        /// </summary>
        public static ClipboardData FromContent(string sourceClientId, string text, string richText, byte[] image)
        {
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(richText) && (image == null || image.Length == 0))
            {
                return null;
            }
            return new ClipboardData(new ContentTransferData
            {
                SourceClientId = sourceClientId ?? string.Empty,
                Text = text ?? string.Empty,
                RichText = richText ?? string.Empty,
                Image = ByteString.CopyFrom(image ?? Array.Empty<byte>()),
            });
        }

        public BaseClusterCommand CreateSyncClipboardCommand(string clusterId)
        {
            return new BaseClusterCommand
            {
                Type = BaseClusterCommand.Types.Type.SyncClipboard,
                SyncClipboard = new CommandSyncClipboard { ClusterId = clusterId, Content = _content },
            };
        }

        public void ToClipboard(IClipboard clipboard)
        {
            var data = new DataObject();
            if (_content.Text.Length > 0)
            {
                data.SetData(DataFormats.UnicodeText, _content.Text);
            }
            if (_content.RichText.Length > 0)
            {
                data.SetData(DataFormats.Rtf, _content.RichText);
            }
            if (!_content.Image.IsEmpty)
            {
                data.SetData(DataFormats.Bitmap, new Bitmap(new MemoryStream(_content.Image.ToByteArray())));
            }
            clipboard.SetSourceClientId(_content.SourceClientId);
            clipboard.SetData(data);
        }
    }
}
