/*
 * Gear positions; Bottom aliases RightBottom, so both equal 2.
 */
namespace DDMextension.VelbeBex
{
    public enum GearPosition
    {
        None,
        LeftBottom,
        RightBottom, Bottom = RightBottom,
    }
}
