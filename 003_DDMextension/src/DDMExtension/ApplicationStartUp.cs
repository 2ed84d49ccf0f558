using DDMextension.Utility;
using DorreTia;

namespace DDMExtension
{
    /// <summary>
    /// The engine's services, started by DDMHandler.CreateWndInstance.
    /// </summary>
    public partial class ApplicationStartUp
    {
        /// <summary>Passes VCP changes on to the UI and to the other monitors that follow them.</summary>
        internal static VCPStatusChangeHandler worker { get; } = new VCPStatusChangeHandler();

        /// <summary>Easy Arrange takes windows dropped on its zones (snap off).</summary>
        public static bool eaMode;

        /// <summary>The program's own window is in the foreground.</summary>
        public static bool bDDMforegroundApp;

        /// <summary>The low-level mouse hook the services listen to.</summary>
        public MouseEngine mMouseEngine { get; } = new MouseEngine();

        /// <summary>
        /// Asks the UI to show the window of target (the menu launcher or the main menu); BasicUI
        /// takes it as OpenUI with its OpenTarget.
        /// </summary>
        public static void openUI(DorreTia.Utility.HotkeyFunTable target)
        {
            DorreTia.Communication.CommunityDataStruct data = new DorreTia.Communication.CommunityDataStruct();
            data.AddVal("Job", (byte)DorreTia.Communication.TargetJob.OpenUI);
            data.AddVal("OpenTarget", target);
            DDMHandler.DDMHandler.Clinet_RecieveEvent(data);
        }

        internal void Start()
        {
            Logger.LogLine(LogLevel.Log_Always, "[ApplicationStartUp] start");
            ClassMainBackground.GetInstance().Start(this);
            // The colour profiles' weekly refresh: a run now when a week has passed, then its timer.
            DDMextension.BackGroundWorker.ClassColorManagementService.StartBackgroundWorker();
            DDMextension.BriConScheduleHandler.BriConScheduleHandler.GetInstance().Start();
            DDMextension.BackGroundWorker.OTAService.Start();
            DDMextension.BrightContrastHotkey.HotkeyDispatcher.GetInstance().Start();
            DDMextension.EasyArrange.EasyMemoryProfileHandler.EasyMemoryProfileHandler.GetInstance();
            Snaplayout.SnapLayoutHandler.GetInstance().Enable(DorreTia.Utility.DDMUserSettings.isSnapEnable());
            DDMextension.EasyArrange.EasyArrangeAPI.SetAutoRestoreWindowLayout(DorreTia.Utility.DDMUserSettings.isAutoRestoreWindowLayout());
        }
    }
}
