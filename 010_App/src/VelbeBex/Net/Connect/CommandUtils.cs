using VelbeBex.Common.Proto;
using VelbeBex.Common.SKvm;
using VelbeBex.Net.Ssh;

namespace VelbeBex.Net.Connect
{
    /// <summary>
    /// ICommandUtils on the framing of CommandFraming, over the wrapped channel's stream.
    /// </summary>
    public class CommandUtils : ICommandUtils
    {
        public void WriteStream(IStreamWrapper stream, BaseClusterCommand command) => stream.GetStream().SendCommand(command);

        public BaseClusterCommand ReadStream(IStreamWrapper stream) => stream.GetStream().ReadCommand();
    }
}
