namespace VelbeBex.Common
{
    /// <summary>
    /// Progress of one downloaded file, as reported to the UI; the UI identifies a row by host and
    /// paths, and shows Downloaded * 100 / Size.
    /// </summary>
    public class SKvmFileDownloadForUi
    {
        public enum DownloadStatus
        {
            Downloading,
            Completed,
            Canceled,
            Failed,
        }

        public uint RequestId;
        public string Host = string.Empty;
        public string SrcPath = string.Empty;
        public string DestPath = string.Empty;
        public long Downloaded;
        public long Size;
        public DownloadStatus Status;
    }
}
