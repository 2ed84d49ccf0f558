using System.Security.Cryptography;
using System.Text;
using DDMextension.Utility.ColorManagement;
using DorreTia.Monitor;
using DorreTia.Utility;
using Xunit;

namespace DDM.Tests
{
    // The colour profiles' complete list (ids joined by "***", then the SHA-256 of that text) in a
    // temporary user data folder.
    [Collection(nameof(ProgramDataHandler))]
    public class ColorManagementTests : TempProfileTests
    {



        // A monitor whose EDID names the service tag in its serial number descriptor.
        private static MonitorInfo Monitor(string name, string serviceTag)
        {
            byte[] edid = new byte[128];
            edid[57] = 0xFF;
            Encoding.ASCII.GetBytes(serviceTag + "\n").CopyTo(edid, 59);
            return new MonitorInfo { name = name, MVID = "DELA0B2", edid = Convert.ToHexString(edid) };
        }

        private static string ListFile => Path.Combine(ColorManagement.ICC_PROFILE_FOLDER, "iccCompleteList");

        [Fact]
        public void CompleteList_FindsASavedMonitor_KeepsItOnce_AndForgetsARemovedOne()
        {
            ICCCompleteList list = ClassICCCompleteList.GetInstance();
            MonitorInfo tagged = Monitor("U2723QE", "ABC1234"), untagged = Monitor("P2425H", "");

            list.SaveMonitorToList(tagged);
            list.SaveMonitorToList(untagged);
            list.SaveMonitorToList(tagged);

            Assert.True(list.IsMonitorInCompleteList(tagged));
            Assert.True(list.IsMonitorInCompleteList(untagged));
            byte[] file = File.ReadAllBytes(ListFile);
            byte[] ids = file[..^32];
            Assert.Equal("P2425H******DELA0B2***U2723QE***ABC1234***DELA0B2", Encoding.ASCII.GetString(ids));
            Assert.Equal(SHA256.HashData(ids), file[^32..]);

            list.RemoveMonitor(tagged);
            Assert.False(list.IsMonitorInCompleteList(tagged));
            Assert.True(list.IsMonitorInCompleteList(untagged));
        }

        [Fact]
        public void ATamperedList_ReadsAsEmpty_AndTheRefreshStartsItAgain_OnlyWithNetworkAccess()
        {
            ICCCompleteList list = ClassICCCompleteList.GetInstance();
            MonitorInfo monitor = Monitor("U2723QE", "ABC1234");
            list.SaveMonitorToList(monitor);
            byte[] file = File.ReadAllBytes(ListFile);
            file[0] ^= 0x20;
            File.WriteAllBytes(ListFile, file);

            Assert.False(list.IsMonitorInCompleteList(monitor));
            list.SaveMonitorToList(monitor);
            Assert.False(list.IsMonitorInCompleteList(monitor));

            ClassColorManagement.GetInstance().OnTimerExpire();
            Assert.Equal(file, File.ReadAllBytes(ListFile));

            DDMUserSettings.setNetworkDataAccess(DDMUserSettings.NetworkDataAccessState.NetworkDataAccessYes);
            ClassColorManagement.GetInstance().OnTimerExpire();
            list.SaveMonitorToList(monitor);
            Assert.True(list.IsMonitorInCompleteList(monitor));
        }

        [Fact]
        public void WeeklyRefresh_IsDoneOnlyOverMonitorsFound_WithNetworkAccess()
        {
            ClassMonitorControllerBase controller = ClassMonitorControllerBase.GetInstance();
            MonitorInfo[] saved = controller.MonitorInfos;
            try
            {
                controller.MonitorInfos = new[] { Monitor("U2723QE", "ABC1234") };
                Assert.False(ClassColorManagement.GetInstance().OnTimerExpire());
                DDMUserSettings.setNetworkDataAccess(DDMUserSettings.NetworkDataAccessState.NetworkDataAccessYes);
                Assert.True(ClassColorManagement.GetInstance().OnTimerExpire());
                // The start's first run, before the scan found any monitor.
                controller.MonitorInfos = new MonitorInfo[0];
                Assert.False(ClassColorManagement.GetInstance().OnTimerExpire());
            }
            finally
            {
                controller.MonitorInfos = saved;
            }
        }
    }
}
