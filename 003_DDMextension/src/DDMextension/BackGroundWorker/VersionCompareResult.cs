/*
 * Byte-backed three-way comparison; the default value reads as LessThan, not Equal.
 */
namespace DDMextension.BackGroundWorker
{
    public enum VersionCompareResult : byte
    {
        LessThan,
        Equal,
        MoreThan
    }
}
