/*
 * Enumerations for window snapping: layout kind, snap job, support type and working-area
 * orientation; three begin with Undefined, so their default value is Undefined.
 */
namespace SnapWpfLibrary.AppWindowSnap.MVVM.DefinedEnum
{
    public enum LayoutType
    {
        Undefined,

        Display,

        EA_MRU
    }

    public enum SnapJob
    {
        /// <summary>
        /// SnapJob has no Undefined member, so an unassigned SnapJob defaults to
        /// UpdateDisplaysInfo.
        /// </summary>
        UpdateDisplaysInfo,

        ShowAppWindowSnapBand,

        HideAppWindowSnapBand,
        UpdateDisplayInfoAndMRULayouts,
        UpdateAllDisplaysSpanArea
    }

    public enum SupportType
    {
        Undefined,
        Torritix,
        NonTorritix
    }

    public enum WorkingAreaOrientation
    {
        Undefined,
        Horizontal,
        Vertical,
    }

}
