using Google.Protobuf;
using VelbeBex.Common.Proto;

namespace VelbeBex.Common.SKvm
{
    /// <summary>
    /// The cluster protocol's framing on a stream: each write sends one BaseClusterCommand with its
    /// length in front (protobuf's delimited form), and each read takes exactly one back, blocking
    /// until it has arrived. A stream that ends before a whole command throws.
    /// </summary>
    internal static class CommandFraming
    {
        public static void SendCommand(this Stream stream, BaseClusterCommand command)
        {
            command.WriteDelimitedTo(stream);
            stream.Flush();
        }

        public static BaseClusterCommand ReadCommand(this Stream stream) => BaseClusterCommand.Parser.ParseDelimitedFrom(stream);
    }
}
