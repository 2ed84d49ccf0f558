using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using App.Connection;
using Renci.SshNet;
using Renci.SshNet.Security;
using Renci.SshNet.Security.Cryptography;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Net;
using VelbeBex.Net.Ssh;
using Xunit;

/// <summary>
/// 010's cluster link (J4): framing and RemoteConnection over two loopback TCP connections that
/// stand for the link's two SSH channels, then the SSH channels themselves (SSH.NET dialing,
/// DevTunnels listening) on 127.0.0.1.
/// </summary>
public class AppTransportTests
{
    private static (Stream dialerEnd, Stream listenerEnd) Channel()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var client = new TcpClient();
        client.Connect((IPEndPoint)listener.LocalEndpoint);
        var accepted = listener.AcceptTcpClient();
        listener.Stop();
        return (client.GetStream(), accepted.GetStream());
    }

    /// <summary>
    /// Both ends as the invite flow makes them: the dialer with isClient, the listener without.
    /// </summary>
    private static (RemoteConnection dialer, RemoteConnection listener) Link()
    {
        var (clientReadD, clientReadL) = Channel();
        var (serverReadD, serverReadL) = Channel();
        var ep = new IPEndPoint(IPAddress.Loopback, 5567);
        return (new RemoteConnection(ep, clientReadD, serverReadD, true),
                new RemoteConnection(ep, clientReadL, serverReadL, false));
    }

    private static BaseClusterCommand Hello(string clientId) => BaseCommandFactory.A(clientId, 5, 1, "", 0);

    private static BaseClusterCommand AnswerHello(BaseClusterCommand cmd, string me) =>
        cmd.Type == BaseClusterCommand.Types.Type.Hello
            ? BaseCommandFactory.A(cmd.Id, "cluster", me, 5, 1, false, "", true)
            : null;

    [Fact]
    public void FramesArriveWholeAndInOrderAndATruncatedFrameThrows()
    {
        var (a, b) = Channel();
        var first = BaseCommandFactory.NewMouse("c", CommandMouse.Types.SubType.Wheel, 0, 0, 120);
        var second = BaseCommandFactory.BuildSshCopyId(new string('k', 70000), "me", true);
        CommandStream.WriteCommand(a, first);
        CommandStream.WriteCommand(a, second);

        Assert.Equal(first, CommandStream.ReadCommand(b));
        Assert.Equal(second, CommandStream.ReadCommand(b));

        var bytes = new MemoryStream();
        CommandStream.WriteCommand(bytes, second);
        var cut = new MemoryStream(bytes.ToArray(), 0, (int)bytes.Length - 10);
        Assert.ThrowsAny<Exception>(() => CommandStream.ReadCommand(cut));
        a.Close();
        b.Close();
    }

    [Fact]
    public void EachSideGetsTheReplyToItsOwnRequestWhileBothAsk()
    {
        var (dialer, listener) = Link();
        dialer.OnRequestReceived += (cmd, local, remote) => AnswerHello(cmd, "D");
        listener.OnRequestReceived += (cmd, local, remote) => AnswerHello(cmd, "L");
        dialer.Start();
        listener.Start();

        var asks = Enumerable.Range(0, 20).SelectMany(_ => new[]
        {
            Task.Run(() => (from: "D", reply: dialer.SendAndWaitResponse(Hello("D")))),
            Task.Run(() => (from: "L", reply: listener.SendAndWaitResponse(Hello("L")))),
        }).ToArray();
        Task.WaitAll(asks);

        foreach (var (from, reply) in asks.Select(t => t.Result))
        {
            Assert.NotNull(reply);
            Assert.Equal(BaseClusterCommand.Types.Type.HelloResponse, reply.Type);
            Assert.Equal(from == "D" ? "L" : "D", reply.HelloResponse.ClientId);
        }
        Assert.Equal(20, asks.Where(t => t.Result.from == "D").Select(t => t.Result.reply.Id).Distinct().Count());
        dialer.Close();
        listener.Close();
    }

    [Fact]
    public void RepliesNeverReachTheRequestHandlerAndALaterReplyStillEndsTheWait()
    {
        var (dialer, listener) = Link();
        var dialerHandled = new List<BaseClusterCommand.Types.Type>();
        var listenerHandled = new List<BaseClusterCommand.Types.Type>();
        dialer.OnRequestReceived += (cmd, local, remote) => { dialerHandled.Add(cmd.Type); return null; };
        listener.OnRequestReceived += (cmd, local, remote) =>
        {
            listenerHandled.Add(cmd.Type);
            if (cmd.Type == BaseClusterCommand.Types.Type.SshCopyId)
            {
                // Relayed: no reply now, the answer follows later through Send.
                var id = cmd.Id;
                Task.Run(() => { Thread.Sleep(200); listener.Send(BaseCommandFactory.BuildSecuritySettings(id, "their-keys")); });
                return null;
            }
            return cmd.Type == BaseClusterCommand.Types.Type.Identify ? BaseCommandFactory.CreateAck(cmd.Id) : AnswerHello(cmd, "L");
        };
        dialer.Start();
        listener.Start();

        Assert.True(dialer.Send(new BaseClusterCommand { Type = BaseClusterCommand.Types.Type.Identify, Identify = new CommandIdentify() }));
        var copied = dialer.SendAndWaitResponse(BaseCommandFactory.BuildSshCopyId("my-keys", "D", true));
        Assert.NotNull(dialer.SendAndWaitResponse(Hello("D")));

        Assert.Equal(BaseClusterCommand.Types.Type.SshCopyIdResponse, copied?.Type);
        Assert.Equal("their-keys", copied.SshCopyIdResponse.DestIdentities);
        Assert.Empty(dialerHandled);
        Assert.Equal(new[] { BaseClusterCommand.Types.Type.Identify, BaseClusterCommand.Types.Type.SshCopyId, BaseClusterCommand.Types.Type.Hello }, listenerHandled);
        dialer.Close();
        listener.Close();
    }

    [Fact]
    public void MouseMovesGoOutOnlyOnceTheMoveCommandIsOn()
    {
        var (dialer, listener) = Link();
        var moves = new List<int>();
        listener.OnRequestReceived += (cmd, local, remote) =>
        {
            if (cmd.Type == BaseClusterCommand.Types.Type.Mouse) moves.Add(cmd.Mouse.Dx);
            return AnswerHello(cmd, "L");
        };
        dialer.Start();
        listener.Start();

        dialer.Send(BaseCommandFactory.NewMouse("c", CommandMouse.Types.SubType.Move, 1, 0, 0));
        dialer.Send(BaseCommandFactory.NewMouse("c", CommandMouse.Types.SubType.LeftDown, 2, 0, 0));
        dialer.SetMoveCommandStatus(true);
        dialer.Send(BaseCommandFactory.NewMouse("c", CommandMouse.Types.SubType.Move, 3, 0, 0));
        Assert.NotNull(dialer.SendAndWaitResponse(Hello("D")));

        Assert.Equal(new[] { 2, 3 }, moves);
        dialer.Close();
        listener.Close();
    }

    [Fact]
    public void WhenThePeerClosesTheWaitEndsEmptyAndOnClosedFiresOnce()
    {
        var (dialer, listener) = Link();
        var closed = new List<IRemoteConnection>();
        var closedOnce = new ManualResetEventSlim();
        dialer.OnClosed += c => { lock (closed) closed.Add(c); closedOnce.Set(); };
        var heard = new ManualResetEventSlim();
        listener.OnRequestReceived += (cmd, local, remote) => { heard.Set(); return null; };
        dialer.Start();
        listener.Start();

        var waiting = Task.Run(() => dialer.SendAndWaitResponse(Hello("D")));
        Assert.True(heard.Wait(5000));
        listener.Close();

        Assert.True(waiting.Wait(2000), "the wait should end with the link, not after RESPONSE_TIMEOUT_SEC");
        Assert.Null(waiting.Result);
        Assert.True(dialer.IsClose());
        Assert.False(dialer.Send(Hello("D")));
        dialer.Close();
        Assert.True(closedOnce.Wait(5000));
        Assert.Equal(new IRemoteConnection[] { dialer }, closed);
        Assert.False(dialer.IsDisconnect);
    }

    /// <summary>
    /// SecurityBase as the SSH classes ask it: this side's key, user and password, what it
    /// trusts, and the answers of a listener's sign-in checks (the real authenticators need the
    /// hidden string table).
    /// </summary>
    private class Security : SecurityBase
    {
        private readonly RsaKey _key = new RsaKey(RSA.Create(2048).ExportRSAPrivateKey());
        private readonly RSA _hostKey = RSA.Create(2048);
        public string Password = "pin-hash";
        public bool KnowsClientKey;
        public bool KnowsHost = true;
        public readonly List<string> Asked = new();

        public Security() : base(null, null, null, Array.Empty<KeyGenerationRequest>()) { }

        public override Tuple<string, string> GetKeyPair() => Tuple.Create("md", Password);
        public override IPrivateKeySource GetPrivateKeySource() =>
            new RsaPrivateKeySource(_key, KeyParameterSets.RSA_KEY_TYPE, new RsaDigitalSignature(_key, HashAlgorithmName.SHA256));
        public override RSAParameters GetRsaParameters() => _hostKey.ExportParameters(true);
        public override bool TrustHostKey(string host, int port, string keyName, byte[] key) => KnowsHost;
        public override bool TryVerifyKey(string user, string password) { Asked.Add("password " + user); return password == "pin-hash"; }
        public override bool VerifyHostKey(string userAndIp, string type, string key) { Asked.Add("key query"); return KnowsClientKey; }
        public override bool ValidateHostKey(string userAndIp, string type, string key) { Asked.Add("key " + userAndIp + " " + type); return KnowsClientKey; }

        public override void ApplySetup(SetupType setup) => throw new NotSupportedException();
        public override void SaveKeyPair(string publicKey, string username) => throw new NotSupportedException();
        public override void SetFeatureEnabled(string username, bool hasAccess) => throw new NotSupportedException();
        public override BaseClusterCommand CreateCommand(ulong checkSum, string username) => throw new NotSupportedException();
        public override void SendCommand(string username, string filepath, BaseClusterCommand payload) => throw new NotSupportedException();
        public override void SetClusterEnabled(string username, bool isShared) => throw new NotSupportedException();
        public override BaseClusterCommand CreateKeyScanCommand(ulong checkSum, CommandSshKeyScan payload) => throw new NotSupportedException();
    }

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);

    [Fact]
    public void TwoSshChannelsCarryTheLinkAndItsEnd()
    {
        var server = new Security { KnowsClientKey = true };
        var client = new Security();
        int port = FreePort(), writePort = FreePort();
        var rx = new DevTunnelsSshListener(IPAddress.Loopback, port, server, null);
        var tx = new DevTunnelsSshListener(IPAddress.Loopback, writePort, server, null);
        rx.Start();
        tx.Start();
        try
        {
            // As SshConnectionBuilder.OpenStreams: first the peer's write port, then its port.
            var writeClient = new SshNetClient(new IPEndPoint(IPAddress.Loopback, writePort), client);
            Assert.True(writeClient.Connect(Timeout, true));
            var serverRead = new SshNetStream(writeClient);
            var readClient = new SshNetClient(new IPEndPoint(IPAddress.Loopback, port), client);
            Assert.True(readClient.Connect(Timeout, true));
            var clientRead = new SshNetStream(readClient);
            var listenerServerRead = tx.AcceptSocket();
            var listenerClientRead = rx.AcceptSocket();
            Assert.Equal(writeClient.GetLocalIPEndpoint(), listenerServerRead.RemoteEp);
            Assert.Equal(readClient.GetLocalIPEndpoint(), listenerClientRead.RemoteEp);

            var ep = new IPEndPoint(IPAddress.Loopback, 0);
            var dialer = new RemoteConnection(ep, clientRead, serverRead, false);
            var listener = new RemoteConnection(ep, listenerClientRead, listenerServerRead, true);
            listener.OnRequestReceived += (cmd, local, remote) => AnswerHello(cmd, "L");
            var channelClosed = new ManualResetEventSlim();
            var linkClosed = new ManualResetEventSlim();
            listenerServerRead.CloseReceived += (sender, e) => channelClosed.Set();
            listener.OnClosed += c => linkClosed.Set();
            dialer.Start();
            listener.Start();

            Assert.True(dialer.Send(BaseCommandFactory.BuildSshCopyId(new string('k', 100000), "D", false)));
            Assert.Equal("L", dialer.SendAndWaitResponse(Hello("D"))?.HelloResponse.ClientId);
            Assert.Equal(new[] { "key md@127.0.0.1 ssh-rsa", "key md@127.0.0.1 ssh-rsa" }, server.Asked);

            dialer.Close();
            Assert.True(channelClosed.Wait(5000));
            Assert.True(linkClosed.Wait(5000));
        }
        finally
        {
            rx.Stop();
            tx.Stop();
        }
    }

    [Fact]
    public void SignInTriesTheKeyFirstRefusesAWrongPasswordAndHonoursKnownHosts()
    {
        var server = new Security();
        var ep = new IPEndPoint(IPAddress.Loopback, FreePort());
        var listener = new DevTunnelsSshListener(ep.Address, ep.Port, server, null);
        listener.Start();
        try
        {
            var client = new Security();
            Assert.True(new SshNetClient(ep, client).Connect(Timeout, true));
            Assert.Equal(new[] { "key md@127.0.0.1 ssh-rsa", "password md" }, server.Asked);

            client.Password = "wrong";
            Assert.Throws<SKvmException.ConnectAuthFailedException>(() => new SshNetClient(ep, client).Connect(Timeout, true));

            client.Password = "pin-hash";
            client.KnowsHost = false;
            Assert.False(new SshNetClient(ep, client).Connect(Timeout, true));
            Assert.True(new SshNetClient(ep, client).Connect(Timeout, false));
        }
        finally
        {
            listener.Stop();
        }
    }
}
