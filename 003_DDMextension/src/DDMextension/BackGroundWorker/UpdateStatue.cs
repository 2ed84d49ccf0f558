namespace DDMextension.BackGroundWorker
{
    /// <summary>
    /// An update's state in the engine's replies (UpdateHandle, UpdateDownloadStatue): one is
    /// available, it is downloading, it stopped, or it is done.
    /// </summary>
    public enum UpdateStatue
    {
        Available,
        Downloading,
        Stop,
        Complete,
    }
}
