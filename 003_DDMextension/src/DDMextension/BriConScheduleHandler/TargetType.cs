/*
 * Byte-backed adjustment target; Undefined is zero, the default, ahead of Brightness and Contrast.
 */
namespace DDMextension.BriConScheduleHandler
{
    public enum TargetType:byte
    {
        Undefined,
        Brightness,
        Contrast
    }
}
