using VelbeBex.Common.Proto;
using VelbeBex.Common.SKvm;

namespace App.Connection;

/// <summary>
/// Writes and reads one framed BaseClusterCommand (see CommandFraming).
/// </summary>
internal static class CommandStream
{
    public static void WriteCommand(Stream stream, BaseClusterCommand command) => stream.SendCommand(command);

    public static BaseClusterCommand ReadCommand(Stream stream) => stream.ReadCommand();
}
