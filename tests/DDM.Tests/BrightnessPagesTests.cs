using DDM2._0_UX.ViewPage;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using Xunit;

namespace DDM.Tests
{
    /// <summary>
    /// What the brightness, schedule and menu launcher pages rest on and can be reached without
    /// a window: the schedule's edits, the menu launcher's order per monitor and the monitor a
    /// page leaves. The pages' own handlers are WPF's, the hotkeys' keys WinForms'.
    /// </summary>
    [Collection(nameof(ProgramDataHandler))]
    public class BrightnessPagesTests : TempProfileTests
    {
        private readonly MonitorInfo[] _savedInfos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
        private readonly int _savedCurrent = ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;


        public override void Dispose()
        {
            ClassMonitorControllerBase.GetInstance().MonitorInfos = _savedInfos;
            ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx = _savedCurrent;
            ClassMonitorControllerBase.GetInstance().SetIsMonitorChanged(false);
            base.Dispose();
        }

        [Fact]
        public void ScheduleEdits_RaiseTheSaveOnlyOnceSetUpAndOnlyWhenAValueChanges()
        {
            int saves = 0;
            BriConScheduleProperty schedule = new BriConScheduleProperty { P1_Brightness = 30, IsEnabled = true };
            schedule.RaiseMainMenuSchSettingsChange += () => saves++;
            schedule.P1_Time = "07:30 AM";
            Assert.Equal(0, saves);

            schedule.IsInitFinish = true;
            schedule.P1_Brightness = 30;
            schedule.IsEnabled = true;
            Assert.Equal(0, saves);
            schedule.P1_Brightness = 40;
            schedule.IsSync = true;
            Assert.Equal(2, saves);
        }

        [Fact]
        public void MenuLauncherOrder_IsKeptPerMonitor_AndANewMonitorGetsItsModelsDefault()
        {
            MenuLauncherOrderSetting order = ClassMenuLauncherOrderSetting.GetInstance().GetOrderSetting("DEV1", "U2723QE");
            Assert.Equal(MonitorCategoryTable.getDefaultFuncOrder("U2723QE"), order.MenuFuncOrder);

            // The configuration page: a function deleted, two swapped, one added.
            order.MenuFuncOrder.RemoveAt(1);
            (order.MenuFuncOrder[0], order.MenuFuncOrder[2]) = (order.MenuFuncOrder[2], order.MenuFuncOrder[0]);
            order.MenuFuncOrder.Add((int)DorreTia.Utility.Personalize.Menu.Audio);
            order.SavePreference();

            // The menu launcher reads it back for that monitor only.
            Assert.Equal(new List<int> { 3, 2, 0, 4, 6 }, ClassMenuLauncherOrderSetting.GetInstance().GetOrderSetting("DEV1", "U2723QE").MenuFuncOrder);
            Assert.Equal(MonitorCategoryTable.getDefaultFuncOrder("U2723QE"), ClassMenuLauncherOrderSetting.GetInstance().GetOrderSetting("DEV2", "U2723QE").MenuFuncOrder);
            Assert.Equal("Audio", MonitorCategoryTable.totalFuncs[(int)DorreTia.Utility.Personalize.Menu.Audio]);
        }

        [Fact]
        public void MonitorChange_LeavesThePageTheScheduleKeyOfTheMonitorItShowed()
        {
            ClassMonitorControllerBase controller = ClassMonitorControllerBase.GetInstance();
            controller.MonitorInfos = new[] { new MonitorInfo { name = "S2721D", ServiceTag = "TAG0" }, new MonitorInfo { name = "U2723QE", ServiceTag = "TAG1" } };
            controller.CurrentMonitorIdx = 0;
            controller.SetIsMonitorChanged(false);

            controller.CurrentMonitorIdx = 0;
            Assert.False(controller.GetIsMonitorChanged());

            controller.CurrentMonitorIdx = 1;
            Assert.True(controller.GetIsMonitorChanged());
            // BrightnessContrastPage.PageUnloaded saves the schedule under the part after the comma.
            Assert.Equal("S2721D_TAG0", controller.GetPreviousMonitorModelTag().Split(",")[1]);
        }
    }
}
