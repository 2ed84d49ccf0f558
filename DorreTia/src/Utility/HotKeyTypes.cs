namespace DorreTia.Utility
{
    /// <summary>
    /// The kind of hotkey the broker's RegisterHotKey request names (sent as its number under
    /// "type"). No line of the first commit names a kind, so none is listed.
    /// </summary>
    public enum HotKeyTypes
    {
    }
}
