using System.Drawing;
using System.Windows.Forms;
using VelbeBex.Common.Proto;

namespace VelbeBex.Clipboard
{
    /// <summary>
    /// Clipboard content as a peer sent it (ContentTransferData of a CommandSyncClipboard): plain
    /// text, rich text, an image, and the client it came from.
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
