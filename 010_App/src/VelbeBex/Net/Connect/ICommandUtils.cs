/*
 * Declares writing one BaseClusterCommand to a stream wrapper and reading one back from it.
 */
using Serilog;

using System.Net.Sockets;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

using Google.Protobuf;

using VelbeBex.Net.Ssh;
using VelbeBex.Common.Proto;


namespace VelbeBex.Net.Connect
{
    public interface ICommandUtils
    {
        public void WriteStream(IStreamWrapper stream, BaseClusterCommand command);

        public BaseClusterCommand ReadStream(IStreamWrapper stream);
    }
}
