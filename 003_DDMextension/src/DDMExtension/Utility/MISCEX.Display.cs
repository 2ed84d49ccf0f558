using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;

namespace DDMExtension.Utility
{
    public partial class MISCEX
    {
        /// <summary>Gives the monitor's display the scale percent (one Windows offers it).</summary>
        public static bool SetDPIScaling(MonitorInfo info, int percent)
        {
            return MISCLibrary.SetDisplayConfigSourceDpiScale(info, percent);
        }

        /// <summary>Asks the UI to show the monitors' state (and colour presets) in the tray's tooltip again.</summary>
        public void showReadyInfo2Notify()
        {
            CommunityDataStruct data = new CommunityDataStruct();
            data.AddVal("Job", TargetJob.CallBackGroundToShowNotifyIconInfo);
            MessageBroker.Notify(data);
        }
    }
}
