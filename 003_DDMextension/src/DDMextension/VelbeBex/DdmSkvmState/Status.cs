/*
 * Identifies which concrete state object is active, one value per class.
 */
namespace DDMextension.VelbeBex.DdmSkvmState
{
    public enum Status
    {
        Init,
        DDMReadyDisplaySettingSet,

        DDMDisconnect,
        DDMPause,
        DDMSuspend,
        DDMLockScreen
    }
}
