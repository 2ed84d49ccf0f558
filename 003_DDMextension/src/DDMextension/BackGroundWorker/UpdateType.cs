/*
 * Byte-backed choice of two update kinds, SW (zero, the default) and FW.
 */
namespace DDMextension.BackGroundWorker
{
    public enum UpdateType : byte
    {
        SW,
        FW
    }
}
