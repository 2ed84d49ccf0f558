/*
 * Queries the reposition states rely on (setup type, SKVM running, VCP data status), plus the
 * repositioning itself, whose PBP-location check is off by default.
 */
namespace DDMextension.VelbeBex.RepositionScreensState
{
    public interface IRepositionScreensOperation
    {
        global::VelbeBex.Common.Proto.SetupType GetSetupType();

        bool IsSkvmRunning();

        DDMextension.VelbeBex.VcpDataState.Status GetVcpDataStateStatus();

        void DoRepositionScreens(bool checkPbpModePbpLocation = false);
    }
}
