/*
 * Two-way layout axis; Horizontal is zero and so the default value.
 */
namespace DDMextension.EasyArrange
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }
}
