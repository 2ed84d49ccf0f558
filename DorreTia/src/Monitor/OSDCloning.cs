namespace DorreTia.Monitor
{
    /// <summary>
    /// What a monitor does with OSD clone files: an MMS monitor's OSD settings can be exported
    /// (the command line exports only those), and a monitor that only takes OSD control
    /// (LimitedSW_OSDControl_Only) is given its model's imported file.
    /// </summary>
    public enum OSDCloningCapability
    {
        NoSupport,
        Export,
        Import,
    }

    /// <summary>
    /// The parts of an OSD clone file: its version, the model and service tag it was read from, the
    /// OSD data and its SHA-256; the import reads them at their offsets.
    /// </summary>
    public class OSDStruct
    {
    }
}
