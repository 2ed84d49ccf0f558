/*
 * Two operations: AutoSave (zero, the default) and AutoRestore (one).
 */
namespace DDMextension.Utility
{
    public enum AutoOperation
    {
        AutoSave,
        AutoRestore
    }
}
