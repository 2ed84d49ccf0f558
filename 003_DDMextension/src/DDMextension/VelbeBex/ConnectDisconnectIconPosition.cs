/*
 * Icon corners; R and L alias RightBottom (2) and LeftBottom (3).
 */
namespace DDMextension.VelbeBex
{
    public enum ConnectDisconnectIconPosition
    {
        None,
        RightTop,
        RightBottom, R = RightBottom,
        LeftBottom, L = LeftBottom,
    }
}
