namespace VelbeBex.Net.Ssh
{
    /// <summary>
    /// IStreamWrapper over a stream of OpenStreams; ChannelClosed comes from the SshNetStream
    /// under it.
    /// </summary>
    internal class SshNetStreamWrapper : IStreamWrapper
    {
        private readonly Stream _stream;

        public SshNetStreamWrapper(Stream stream)
        {
            _stream = stream;
        }

        public event EventHandler ChannelClosed
        {
            add { if (_stream is SshNetStream s) s.ChannelClosed += value; }
            remove { if (_stream is SshNetStream s) s.ChannelClosed -= value; }
        }

        public Stream GetStream() => _stream;

        public void Close() => _stream.Close();
    }
}
