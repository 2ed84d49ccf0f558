/*
 * Eight move directions, four straight then four diagonal, numbered 0 to 7 in declaration order.
 */
namespace DDMextension.EasyArrange
{
    public enum MoveType
    {
        Left, Right, Up, Down, TopLeft, TopRight, BottomLeft, BottomRight
    }
}
