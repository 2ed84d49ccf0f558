/*
 * Wraps clipboard access as IDataObject. GetData's result is nullable, so check it before use.
 */
using System.Windows.Forms;

namespace VelbeBex.Clipboard
{
    public interface IClipboard
    {
        public IDataObject? GetData();

        public void SetData(IDataObject obj);

        public void SetSourceClientId(string sourceClientId);
    }

}
