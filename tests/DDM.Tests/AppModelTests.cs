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

    [Fact]
    public void PingWithoutClientIdsHasNoCriteria()
    {
        var ping = DiscoveryCodec.Decode(DiscoveryCodec.Encode(PingBuilder.Build("t", 5, null, null)));
        Assert.False(ping.Ping.HasCriteria);
        Assert.Empty(ping.Ping.ClientIds);
    }

    private static (string privateBlob, string publicKey) NewIdentity()
    {
        using var rsa = new RSACryptoServiceProvider(2048);
        var keyPair = new Microsoft.DevTunnels.Ssh.Algorithms.Rsa.KeyPair();
        keyPair.ImportParameters(rsa.ExportParameters(false));
        return (Convert.ToBase64String(rsa.ExportCspBlob(true)), keyPair.GetPublicKeyBytes(KeyParameterSets.RSA_KEY_TYPE).ToBase64());
    }

    // J2: a peer's identity, sent as a private key's public half, authorizes the key the SSH
    // server is shown, and names the client it belongs to.
    [Fact]
    public void CopiedIdentityAuthorizesTheKeyAndNamesItsClient()
    {
        var (privateBlob, publicKey) = NewIdentity();
        var store = new AuthorizedKeysStore();
        store.BuildFromIdentityKeyFiles(new List<IdentityKeyFile> { new IdentityKeyFile(KeyParameterSets.RSA_KEY_TYPE, privateBlob, "B") });

        string clientId = string.Empty;
        Assert.True(store.TryGetIdentity(KeyParameterSets.RSA_KEY_TYPE, publicKey, ref clientId));
        Assert.Equal("B", clientId);
        Assert.False(store.TryGetIdentity(KeyParameterSets.RSA_KEY_TYPE, NewIdentity().publicKey, ref clientId));
    }

    [Fact]
    public void PairingAgainReplacesTheClientsKeysAndRemovingTheClientRevokesThem()
    {
        var (oldBlob, oldKey) = NewIdentity();
        var (newBlob, newKey) = NewIdentity();
        var (otherBlob, otherKey) = NewIdentity();
        var store = new AuthorizedKeysStore();
        store.BuildFromIdentityKeyFiles(new List<IdentityKeyFile> {
            new IdentityKeyFile(KeyParameterSets.RSA_KEY_TYPE, oldBlob, "B"),
            new IdentityKeyFile(KeyParameterSets.RSA_KEY_TYPE, otherBlob, "C"),
            new IdentityKeyFile(KeyParameterSets.RSA_KEY_TYPE, "not a key", "D") });

        store.BuildFromIdentityKeyFiles(new List<IdentityKeyFile> { new IdentityKeyFile(KeyParameterSets.RSA_KEY_TYPE, newBlob, "B") });
        string clientId = null;
        Assert.False(store.TryGetIdentity(KeyParameterSets.RSA_KEY_TYPE, oldKey, ref clientId));
        Assert.True(store.TryGetIdentity(KeyParameterSets.RSA_KEY_TYPE, newKey, ref clientId));
        Assert.True(store.TryGetIdentity(KeyParameterSets.RSA_KEY_TYPE, otherKey, ref clientId));
        Assert.False(store.TryGetIdentity(KeyParameterSets.RSA_KEY_TYPE, string.Empty, ref clientId));

        store.OnRemoteClientIds(new List<string> { "C" });
        Assert.False(store.TryGetIdentity(KeyParameterSets.RSA_KEY_TYPE, otherKey, ref clientId));
        Assert.True(store.TryGetIdentity(KeyParameterSets.RSA_KEY_TYPE, newKey, ref clientId));
    }
}
