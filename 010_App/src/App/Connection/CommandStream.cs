using VelbeBex.Common.Proto;
using VelbeBex.Common.SKvm;

namespace App.Connection;

/// <summary>
/// Writes and reads one framed BaseClusterCommand (see CommandFraming); A is the same pair under
/// the short name some callers use.
/// </summary>
internal static class CommandStream
{
    public static void WriteCommand(Stream stream, BaseClusterCommand command) => stream.SendCommand(command);

    public static BaseClusterCommand ReadCommand(Stream stream) => stream.ReadCommand();

    public static void A(Stream stream, BaseClusterCommand command) => stream.SendCommand(command);

    public static BaseClusterCommand A(Stream stream) => stream.ReadCommand();
}
