/*
 * Three modes with explicit values 0 to 2, which stay fixed even if the members are reordered.
 */
namespace DDMExtension.FormUI
{
    public enum ShowType
    {
        /// <summary>ChangeColorMode</summary>
        ChangeColorMode= 0,
        /// <summary>CHangeMonitor</summary>
        CHangeMonitor = 1,
        /// <summary>PerformEAM</summary>
        PerformEAM = 2
    }
}
