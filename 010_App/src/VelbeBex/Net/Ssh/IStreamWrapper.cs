namespace VelbeBex.Net.Ssh
{
    /// <summary>
    /// One SSH channel seen as a stream; ChannelClosed is raised when the peer closes it.
    /// </summary>
    public interface IStreamWrapper
    {
        event EventHandler ChannelClosed;

        Stream GetStream();

        void Close();
    }
}
