namespace VelbeBex.FileTransfer
{
    /// <summary>
    /// One dragged file or folder offered for download; a folder whitelists everything under it.
    /// </summary>
    public class FileItem
    {
        public string Path { get; set; }
        public bool isDirectory { get; set; }
    }
}
