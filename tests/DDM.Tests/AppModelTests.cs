using System.Net;
using System.Security.Cryptography;
using App.Connection;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using Xunit;

public class AppModelTests
{
    private const int Port = 5567;

    private static Cluster NewCluster(string clientId) =>
        new Cluster(new LocalClient(clientId, null, null, clientId + "-sys", false), null, false);

    private static RemoteClient Remote(string clientId, string ip = "10.0.0.9") =>
        RemoteClient.From(new ClientInfo { ClientId = clientId, SystemClientId = clientId + "-sys", IpAddress = ip, ProtocolMajorVersion = 5 }, Port);

    // J4: the host takes a joining client in, and the joiner's copy follows the host's state.
    [Fact]
    public void JoinedClientIsSyncedToThePeer()
    {
        var host = NewCluster("A");
        host.InitCluster("cluster-1", "KVM_1", SetupType.MultipleDisplays, null);
        host.AddRemoteClient(Remote("B"));
        host.SetActive(3, "B");

        var joiner = NewCluster("B");
        var (state, data) = host.GetClusterAll();
        joiner.InitCluster(state.ClusterId, data.ClusterName, state.Setup, null);
        joiner.SetClusterAll(state, data, Port);

        Assert.Equal(new[] { "A" }, joiner.GetRemoteClientIds());
        Assert.Equal(new[] { "A", "B" }, joiner.GetArrangement());
        Assert.True(joiner.IsActive());
        Assert.Equal(3UL, joiner.ActiveTerm);
        Assert.Equal(new IPEndPoint(IPAddress.Parse("10.0.0.9"), Port), host.GetRemote("B").Ep);
    }

    [Fact]
    public void ClusterHoldsFourScreensAndCloseRanksWhenOneLeaves()
    {
        var cluster = NewCluster("A");
        var removed = new List<string>();
        int arrangementChanges = 0;
        cluster.OnRemoteClientRemoved += (_, id) => removed.Add(id);
        cluster.OnArrangementChanged += (_, _) => arrangementChanges++;

        foreach (var id in new[] { "B", "C", "D" })
        {
            Assert.False(cluster.IsFull());
            cluster.AddRemoteClient(Remote(id));
        }
        Assert.True(cluster.IsFull());
        Assert.Equal(3, arrangementChanges);

        cluster.RemoveRemote("B");
        Assert.Equal(new[] { "B" }, removed);
        Assert.Equal(new[] { "A", "C", "D" }, cluster.GetArrangement());
        Assert.Equal("C", cluster.GetClientIdByMultipleDisplaysPosition(1));
        Assert.Null(cluster.GetClientIdByMultipleDisplaysPosition(3));
        Assert.Equal(new[] { "A", "C", "D" }, cluster.GetJoinedSequence());
        Assert.False(cluster.IsFull());

        cluster.RemoveRemote("B");
        Assert.Single(removed);
    }

    [Fact]
    public void StateFromThePeerDropsMembersItNoLongerListsAndKeepsTheLocalClient()
    {
        var host = NewCluster("A");
        host.InitCluster("cluster-1", "KVM_1", SetupType.MultipleDisplays, null);
        host.AddRemoteClient(Remote("B"));
        host.AddRemoteClient(Remote("C"));
        var peer = NewCluster("B");
        var (state, data) = host.GetClusterAll();
        peer.SetClusterAll(state, data, Port);
        var removed = new List<string>();
        peer.OnRemoteClientRemoved += (_, id) => removed.Add(id);

        host.RemoveRemote("C");
        (state, data) = host.GetClusterAll();
        peer.SetClusterState(state, Port);

        Assert.Equal(new[] { "C" }, removed);
        Assert.Equal(new[] { "A" }, peer.GetRemoteClientIds());
        Assert.True(peer.IsClientExist("B"));
        Assert.True(peer.isLocalClient("B-sys", null));
    }

    [Fact]
    public void StateWithAnOlderTermLeavesTheActiveClient()
    {
        var host = NewCluster("A");
        host.AddRemoteClient(Remote("B"));
        var peer = NewCluster("B");
        var (stale, data) = host.GetClusterAll();
        host.SetActive(5, "B");
        var (current, _) = host.GetClusterAll();
        peer.SetClusterAll(current, data, Port);

        peer.SetClusterState(stale, Port);

        Assert.True(peer.IsActive());
        Assert.Equal(5UL, peer.ActiveTerm);
    }

    [Fact]
    public void ActiveChangeIsAnnouncedEvenForTheSameClientAndClearStartsOver()
    {
        var cluster = NewCluster("A");
        cluster.AddRemoteClient(Remote("B"));
        int announced = 0;
        cluster.OnActiveClientChanged += (_, _) => announced++;

        cluster.SetActive(cluster.ActiveTerm + 1, "B");
        cluster.SetActive(cluster.ActiveTerm, cluster.ActiveClientId);
        Assert.Equal(2, announced);
        Assert.False(cluster.IsActive());

        cluster.Clear();
        Assert.True(cluster.IsActive());
        Assert.Equal(0UL, cluster.ActiveTerm);
        Assert.False(cluster.InCluster);
        Assert.Empty(cluster.GetRemoteClientIds());
        Assert.Equal(new[] { "A" }, cluster.GetArrangement());
    }

    [Fact]
    public void LatestProtocolVersionIsTheHighestAmongTheMembers()
    {
        var cluster = NewCluster("A");
        var (major, minor) = cluster.GetLatestProtocolVersion();
        Assert.Equal(BaseCommandFactory.PROTOCOL_MAJOR_VERSION, major);

        cluster.AddRemoteClient(RemoteClient.From(new ClientInfo { ClientId = "B", ProtocolMajorVersion = major, ProtocolMinorVersion = minor + 3 }, Port));
        Assert.Equal((major, minor + 3), cluster.GetLatestProtocolVersion());
    }

    // J9: the PbP windows' input sources sent by a peer place every member in the windows that
    // show its own source; a monitor-window answer moves one member.
    [Fact]
    public void PbpSourcesPlaceEachMemberInTheWindowsShowingItsSource()
    {
        var cluster = NewCluster("A");
        cluster.AddRemoteClient(RemoteClient.From(new ClientInfo { ClientId = "B", MonitorSource = 17 }, Port));
        cluster.AddRemoteClient(RemoteClient.From(new ClientInfo { ClientId = "C", MonitorSource = 15 }, Port));

        cluster.SetSingleDisplayPositions(new[] { 15, 17, 0, 17 });
        var (state, _) = cluster.GetClusterAll();
        Assert.Equal(new[] { 1, 3 }, state.Clients.Single(c => c.ClientId == "B").MonitorWindows);
        Assert.Equal(new[] { 0 }, state.Clients.Single(c => c.ClientId == "C").MonitorWindows);

        cluster.UpdateSingleDisplayClientPosition("C", 2);
        cluster.UpdateSingleDisplayClientPosition("A", 3);
        (state, _) = cluster.GetClusterAll();
        Assert.Equal(new[] { 2 }, state.Clients.Single(c => c.ClientId == "C").MonitorWindows);
        Assert.Equal(new[] { 3 }, state.Clients.Single(c => c.ClientId == "A").MonitorWindows);
    }

    // J14: the status the UI is given lists every member with its positions; only the local
    // client is online until the core marks the connected ones, and a PbP cluster shows as a
    // single display.
    [Fact]
    public void UiStatusListsTheMembersWithTheirPositions()
    {
        var cluster = NewCluster("A");
        cluster.InitCluster("cluster-1", "KVM_1", SetupType.Pbp, null);
        cluster.AddRemoteClient(Remote("B"));
        cluster.UpdateSingleDisplayClientPosition("B", 1);

        var status = cluster.GetUiStatus();

        Assert.Equal(SKvmSetup.SingleDisplay, status.Setup);
        Assert.Equal("KVM_1", status.ClusterName);
        Assert.Equal("A", status.ActiveClientId);
        var local = status.Clients.Single(c => c.IsLocal);
        var remote = status.Clients.Single(c => !c.IsLocal);
        Assert.True(local.IsOnline);
        Assert.Equal(("B", false, 1, "10.0.0.9"), (remote.Id, remote.IsOnline, remote.MultipleDisplaysPosition, remote.Ip));
        Assert.Equal(new List<int> { 1 }, remote.SingleDisplayPositions);
    }

    // J1: a scan's ping and the answering pong go through the discovery framing, and the pong
    // lands in the report of its tag.
    [Fact]
    public void PongCarriedThroughTheCodecFillsTheReportOfItsTag()
    {
        var store = new DiscoveryReportStore();
        var tag = store.CreateReport();
        var ping = DiscoveryCodec.Decode(DiscoveryCodec.Encode(PingBuilder.Build(tag, 5, new List<string> { "B" }, "MON-1")));
        Assert.Equal(tag, ping.ReportTag);
        Assert.True(ping.Ping.HasCriteria);
        Assert.Equal(new[] { "B" }, ping.Ping.ClientIds);

        var pong = DiscoveryCodec.Decode(DiscoveryCodec.Encode(PongBuilder.A(ping.ReportTag, "B", "pc-b", "cluster-1", "KVM_1", true, true)));
        store.AddReportItem(pong.ReportTag, new DiscoveryReport.Item { ClientId = pong.Pong.ClientId, IsOnline = pong.Pong.IsOnline, IsSameMoniter = pong.Pong.IsSameMonitor });
        store.AddReportItem(pong.ReportTag, new DiscoveryReport.Item { ClientId = "B", IsOnline = false });
        store.AddReportItem("other-tag", new DiscoveryReport.Item { ClientId = "C" });

        var item = Assert.Single(store.GetReport(tag).Items);
        Assert.Equal("B", item.ClientId);
        Assert.False(item.IsOnline);
        store.RemoveReport(tag);
        Assert.Null(store.GetReport(tag));
    }

    /// <summary>
    /// A key pair: the private key as the pairing side sends it (a CSP blob), and the key as the
    /// SSH server is shown it at sign-in: offered by SSH.NET through RsaPrivateKeySource, read
    /// by DevTunnels, as DevTunnelsSshListener hands it to the authenticator.
    /// </summary>
    private static (string privateBlob, string keyType, string publicKey) NewIdentity()
    {
        using var rsa = new RSACryptoServiceProvider(2048);
        var rsaKey = new Renci.SshNet.Security.RsaKey(rsa.ExportRSAPrivateKey());
        var offered = new RsaPrivateKeySource(rsaKey, "rsa-sha2-256", new Renci.SshNet.Security.Cryptography.RsaDigitalSignature(rsaKey, HashAlgorithmName.SHA256));
        var seen = new Microsoft.DevTunnels.Ssh.Algorithms.Rsa.KeyPair();
        seen.SetPublicKeyBytes(Microsoft.DevTunnels.Ssh.Buffer.From(offered.HostKeyAlgorithms.First().Data));
        return (Convert.ToBase64String(rsa.ExportCspBlob(true)), seen.KeyAlgorithmName, seen.GetPublicKeyBytes(seen.KeyAlgorithmName).ToBase64());
    }

    // J2: a peer's identity, sent as a private key's public half, authorizes the key the SSH
    // server is shown, and names the client it belongs to.
    [Fact]
    public void CopiedIdentityAuthorizesTheKeyAndNamesItsClient()
    {
        var (privateBlob, keyType, publicKey) = NewIdentity();
        var store = new AuthorizedKeysStore();
        store.BuildFromIdentityKeyFiles(new List<IdentityKeyFile> { new IdentityKeyFile(KeyParameterSets.RSA_KEY_TYPE, privateBlob, "B") });

        string clientId = string.Empty;
        Assert.True(store.TryGetIdentity(keyType, publicKey, ref clientId));
        Assert.Equal("B", clientId);
        Assert.False(store.TryGetIdentity(keyType, NewIdentity().publicKey, ref clientId));
    }

    [Fact]
    public void PairingAgainReplacesTheClientsKeysAndRemovingTheClientRevokesThem()
    {
        var (oldBlob, keyType, oldKey) = NewIdentity();
        var (newBlob, _, newKey) = NewIdentity();
        var (otherBlob, _, otherKey) = NewIdentity();
        var store = new AuthorizedKeysStore();
        store.BuildFromIdentityKeyFiles(new List<IdentityKeyFile> {
            new IdentityKeyFile(KeyParameterSets.RSA_KEY_TYPE, oldBlob, "B"),
            new IdentityKeyFile(KeyParameterSets.RSA_KEY_TYPE, otherBlob, "C"),
            new IdentityKeyFile(KeyParameterSets.RSA_KEY_TYPE, "not a key", "D") });

        store.BuildFromIdentityKeyFiles(new List<IdentityKeyFile> { new IdentityKeyFile(KeyParameterSets.RSA_KEY_TYPE, newBlob, "B") });
        string clientId = null;
        Assert.False(store.TryGetIdentity(keyType, oldKey, ref clientId));
        Assert.True(store.TryGetIdentity(keyType, newKey, ref clientId));
        Assert.True(store.TryGetIdentity(keyType, otherKey, ref clientId));
        Assert.False(store.TryGetIdentity(keyType, string.Empty, ref clientId));

        store.OnRemoteClientIds(new List<string> { "C" });
        Assert.False(store.TryGetIdentity(keyType, otherKey, ref clientId));
        Assert.True(store.TryGetIdentity(keyType, newKey, ref clientId));
    }
}
