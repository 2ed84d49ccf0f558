/*
 * Where a point lies against a rectangle: Inside, Outside, eight edge values running clockwise
 * from TopLeft, then four corners, numbered 0 to 13.
 */
namespace DDMextension.Utility
{
    public enum PointLocationInRect
    {
        Inside,
        Outside,
        TopLeft,
        TopRight,
        RightTop,
        RightBottom,
        BottomRight,
        BottomLeft,
        LeftBottom,
        LeftTop,
        LeftTopCorner,
        LeftBottomCorner,
        RightTopCorner,
        RightBottomCorner
    }
}
