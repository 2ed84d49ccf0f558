using Renci.SshNet;

namespace VelbeBex.Net.Ssh
{
    /// <summary>
    /// The one channel of a connected SshNetClient as a stream (a shell channel without a
    /// terminal, which carries bytes as they are). ChannelClosed is raised when the channel
    /// closes; Close ends the channel and the connection.
    /// </summary>
    internal class SshNetStream : Stream
    {
        private readonly SshNetClient _client;
        private readonly ShellStream _shell;

        public event EventHandler ChannelClosed;

        public SshNetStream(SshNetClient client)
        {
            _client = client;
            _shell = client.Client.CreateShellStreamNoTerminal();
            _shell.Closed += (sender, e) => ChannelClosed?.Invoke(this, EventArgs.Empty);
        }

        public override bool CanRead => true;
        public override bool CanWrite => true;
        public override bool CanSeek => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override int Read(byte[] buffer, int offset, int count) => _shell.Read(buffer, offset, count);
        public override void Write(byte[] buffer, int offset, int count) => _shell.Write(buffer, offset, count);
        public override void Flush() => _shell.Flush();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        public override void Close()
        {
            _shell.Dispose();
            _client.Client.Dispose();
            base.Close();
        }

        public override string ToString() => _client.ToString();
    }
}
