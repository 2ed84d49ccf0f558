using DorreTia.Monitor;

namespace DorreTia.Utility
{
    public static partial class ClassEASetting
    {
        /// <summary>The layout chosen last on the profile pages.</summary>
        public static int SelectedLayoutID = -1;

        /// <summary>
        /// Per monitor of the engine's list, the folder of the layout previews that fit it:
        /// "EAlayoutImgVertical" for a monitor Windows shows taller than wide, else
        /// "EAlayoutImgHorizontal".
        /// </summary>
        public static string[] layoutOrientation => (ClassMonitorControllerBase.GetInstance().MonitorInfos ?? Array.Empty<MonitorInfo>())
            .Select(info => MISCLibrary.GetCurrentDisplayMode(info, out NativeStructures.DEVMODE mode) && mode.dmPelsHeight > mode.dmPelsWidth
                ? "EAlayoutImgVertical" : "EAlayoutImgHorizontal").ToArray();

        /// <summary>The model of the monitor the UI shows ("" when none).</summary>
        public static string getModelName()
        {
            return MonitorInfo.GetDDMSettingParams(ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo()).model;
        }

        /// <summary>The service tag of the monitor the UI shows ("" when none).</summary>
        public static string getServiceTag()
        {
            return MonitorInfo.GetDDMSettingParams(ClassMonitorControllerBase.GetInstance().GetCurrMonitorInfo()).serviceTag;
        }

        /// <summary>
        /// The virtual desktop the user is on (Explorer's id of it, "" when Windows keeps none),
        /// for the monitor at index (MST chained or not).
        /// </summary>
        public static string getVirtualDesktopID(bool iMST, int index)
        {
            Guid id = CurrentDesktopId();
            return id == Guid.Empty ? "" : id.ToString();
        }
    }

    /// <summary>The preset layouts' zone counts.</summary>
    public static class ClassEAData
    {
        /// <summary>The zones of preset layout id (1-49), 0 for another id.</summary>
        public static int GetWindowCount(int id)
        {
            return EADataDictionary.EADataDic_H.TryGetValue((id - 1).ToString(), out EADataObject layout) ? layout.EAData.Count : 0;
        }
    }
}
