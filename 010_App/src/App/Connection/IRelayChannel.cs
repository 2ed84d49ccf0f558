using System.Net;
using App.Cluster;
using Renci.SshNet;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using Stream = System.IO.Stream;

namespace App.Connection;

internal interface IRelayChannel {
	/// <summary>
	/// localEndPoint is nullable while remoteEndPoint is not, so a relay can proceed without a
	/// known local address.
	/// </summary>
	public void Relay(BaseClusterCommand command, IClusterOperations operations, IPEndPoint? localEndPoint, IPEndPoint remoteEndPoint, Stream input, Stream output);
	public BaseClusterCommand CreateJoinCommand(ulong id, CommandJoin join, IClusterOperations operations, IPEndPoint? localEndPoint, IPEndPoint remoteEndPoint, Stream input, Stream output);
	/// <summary>
	/// Unlike the other members, this takes no streams.
	/// </summary>
	public BaseClusterCommand CreateSetupCommand(IClusterOperations operations, IPEndPoint endPoint, SetupType setupType, bool flag, string value);
}
