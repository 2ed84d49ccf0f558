/*
 * Builds and answers the Hello handshake that is exchanged over a cluster connection. CreateHello
 * packs the local client's id and protocol version together with a report tag and a timestamp. On
 * the receiving side, HandleHello inspects that command under SyncLocks.CLUSTER and replies either
 * with an error or with the local cluster's id, version, activity flag, active client's address
 * and online flag. The sender passes the reply to ParseResponse. An error reply becomes an
 * exception, a different major protocol version is rejected, and anything else is turned into a
 * HandshakeResult.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using App.Cluster;
using Resources;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using static VelbeBex.Common.SKvmException;
// ReSharper disable InconsistentNaming

namespace App.Connection
{
    /// <summary>
    /// All members are static; the only data this class carries is the nested HandshakeResult.
    /// </summary>
    internal class AcknowledgementCommands
    {
        /// <summary>
        /// generate a new discovery command structure
        /// </summary>
        /// <param name="core"></param>
        /// <param name="reportTag"></param>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public static BaseClusterCommand CreateHello(IClusterOperations core, string reportTag,
            long timestamp)
        {
            // The protocol version sent here comes from the local client, not from the cluster's
            // latest version that HandleHello reports back.
            var local = core.GetLocalClient();
            return BaseCommandFactory.A(local.ClientId, local.ProtocolMajorVersion,
                local.ProtocolMinorVersion, reportTag, timestamp);
        }

        /// <summary>
        /// Handle a packet of Hello message to generate response packet
        /// </summary>
        /// <param name="b"></param>
        /// <param name="core"></param>
        /// <returns></returns>
        // ReSharper disable once InconsistentNaming
        public static BaseClusterCommand HandleHello(BaseClusterCommand b, IClusterOperations core)
        {
            // Any command type other than Hello falls through to the BadProtocol error at the end
            // instead of being answered.
            if (b.Type == BaseClusterCommand.Types.Type.Hello)
                lock (SyncLocks.CLUSTER)
                {
                    // The cluster is read while SyncLocks.CLUSTER is held, so the id, version,
                    // active flag and active address in the reply all come from one consistent
                    // state.
                    var cluster = core.GetCluster();

                    var (item1, item2) = cluster.GetLatestProtocolVersion();

                    // An empty ResumeClusterId means the sender is not resuming, so the membership
                    // check is skipped.
                    if (b.Hello.ResumeClusterId != string.Empty)
                    {
                        var id = b.Hello.ResumeClusterId;
                        var resumeTime = core.GetClusterTimestamp(id);
                        // Example: the local timestamp for the cluster is 120, the request carries
                        // 100, and the sender is absent from the cluster, so the reply is
                        // ClientNotExist. With a request timestamp of 130 the check is skipped and
                        // the normal reply follows.
                        if (resumeTime >= b.Hello.ResumeClusterTimestamp &&
                            !core.IsClientInCluster(id, b.Hello.ClientId))
                        {
                            //返回错误，由主机发起 Hello
                            return BaseCommandFactory.A(b.Id, ErrorType.ClientNotExist,
                                StringResources.GetString21(), StringResources.GetString21());
                        }
                    }

                    // The tuple from GetLatestProtocolVersion is passed through in order.
                    return BaseCommandFactory.A(b.Id, cluster.ClusterId, cluster.Local.ClientId,
                        item1, item2, cluster.IsActive(),
                        GetActiveClientAddress(cluster), core.IsCurrentClusterOnline());
                }

            return BaseCommandFactory.A(b.Id, ErrorType.BadProtocol, StringResources.GetString21(), StringResources.GetString21());
        }

        /// Get moving client's IP address
        private static string GetActiveClientAddress(VelbeBex.Common.Cluster cluster)
        {
            // When the local client is itself active, no address is sent; this is the same empty
            // value used when the active client cannot be found.
            if (cluster.IsActive())
                return string.Empty;

            var active = cluster.GetRemote(cluster.ActiveClientId);
            if (active != null)
                return active.Ep.Address.ToString();
            // A missing remote entry for ActiveClientId is logged but still yields an empty
            // address, so the handshake does not fail.
            Logger.LogError(StringResources.GetString585());
            return string.Empty;
        }

        /// <summary>
        /// Response for HelloResponse structure（send）
        /// </summary>
        /// <param name="b"></param>
        /// <returns></returns>
        public static HandshakeResult ParseResponse(BaseClusterCommand b)
        {
            // There are three outcomes: a parsed result, the exception mapped from an Error reply,
            // or BadProtocolException for any other type.
            if (b.Type == BaseClusterCommand.Types.Type.HelloResponse)
                return ParseHelloResponse(b.HelloResponse);
            if (b.Type == BaseClusterCommand.Types.Type.Error)
                throw ProtoErrorMapper.ToException(b.Error);
            throw new BadProtocolException();
        }

        //The TCP connection has been connected and the remote client has been started to listen for requests
        //The remote client receives a hello message from the main client
        //Secondary client responds to hello 
        private static HandshakeResult ParseHelloResponse(CommandHelloResponse b)
        {
            BuildResult(b);
            // A major version mismatch throws IncompatibleProcotolException before any result is
            // returned; minor versions are not compared.
            CheckProtocolVersion(b);
            return BuildResult(b);
        }

        private static void CheckProtocolVersion(CommandHelloResponse b)
        {
            if (BaseCommandFactory.PROTOCOL_MAJOR_VERSION != b.ProtocolMajorVersion)
                throw new IncompatibleProcotolException();
        }

        private static HandshakeResult BuildResult(CommandHelloResponse b)
        {
            HandshakeResult retval = new HandshakeResult();
            // An offline response leaves isOnline false and clusterid null, the defaults declared
            // in HandshakeResult.
            if (b.IsOnline) // 已经在线，解析声明
            {
                retval.isOnline = true;
                // An empty cluster id leaves clusterid null, so callers only need to test for
                // null.
                if (!string.IsNullOrEmpty(b.ClusterId))
                {
                    retval.clusterid = b.ClusterId;
                }
            }

            return retval;
        }

        /// <summary>
        /// Plain data holder filled in by BuildResult.
        /// </summary>
        public class HandshakeResult
        {
            public bool HasRedirect;
            public IPAddress RedirectIp;

            public bool isOnline = false;

            public string clusterid = null;
        }
    }
}
