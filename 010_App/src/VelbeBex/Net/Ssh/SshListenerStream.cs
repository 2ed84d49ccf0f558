using System.Net;
using Microsoft.DevTunnels.Ssh;

namespace VelbeBex.Net.Ssh
{
    /// <summary>
    /// The server end of one accepted SSH connection: its single channel as a stream, with the
    /// TCP endpoints it came in on. CloseReceived is raised when the channel closes (the peer
    /// closed it or the connection dropped); Close ends the channel and the SSH session.
    /// </summary>
    internal class SshListenerStream : Stream
    {
        private readonly SshChannel _channel;
        private readonly SshStream _stream;

        public IPEndPoint LocalEp { get; }
        public IPEndPoint RemoteEp { get; }
        public event EventHandler CloseReceived;

        public SshListenerStream(SshChannel channel, IPEndPoint localEp, IPEndPoint remoteEp)
        {
            _channel = channel;
            _stream = new SshStream(channel);
            LocalEp = localEp;
            RemoteEp = remoteEp;
            channel.Closed += (sender, e) => CloseReceived?.Invoke(this, EventArgs.Empty);
        }

        public override bool CanRead => true;
        public override bool CanWrite => true;
        public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override int Read(byte[] buffer, int offset, int count) => _stream.Read(buffer, offset, count);
        public override void Write(byte[] buffer, int offset, int count) => _stream.Write(buffer, offset, count);
        public override void Flush() => _stream.Flush();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Close()
        {
            _stream.Close();
            _channel.Session.Dispose();
            base.Close();
        }

        public override string ToString() => $"{RemoteEp}->{LocalEp}";
    }
}
