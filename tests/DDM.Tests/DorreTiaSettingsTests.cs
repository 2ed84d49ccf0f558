using System.Globalization;
using DorreTia.UISetting;
using DorreTia.Utility;
using Xunit;

namespace DDM.Tests
{
    [Collection(nameof(ProgramDataHandler))]
    public class DorreTiaSettingsTests : TempProfileTests
    {



        [Fact]
        public void MonitorSchedule_IsKeptPerModelAndServiceTag()
        {
            // A monitor with no record reads a default the schedule page can parse.
            BriConSchedule schedule = DDMMonitorSettings.getBriConSchedule("U2723QE", "ABC1234");
            Assert.False(schedule.IsEnabled);
            DateTime.ParseExact(schedule.Profile1.Time, "hh:mm tt", DateTimeFormatInfo.InvariantInfo);

            schedule.IsEnabled = true;
            schedule.Profile1.Brightness = 80;
            schedule.Profile2.Time = "07:30 PM";
            DDMMonitorSettings.setBriConSchedule("U2723QE", "ABC1234", schedule);

            BriConSchedule stored = DDMMonitorSettings.getBriConSchedule("U2723QE", "ABC1234");
            Assert.True(stored.IsEnabled);
            Assert.Equal(80, stored.Profile1.Brightness);
            Assert.Equal("07:30 PM", stored.Profile2.Time);
            Assert.False(DDMMonitorSettings.getBriConSchedule("U2723QE", "XYZ9876").IsEnabled);
            Assert.False(DDMMonitorSettings.getBriConSchedule("P2425H", "ABC1234").IsEnabled);
        }

        [Fact]
        public void UserSettings_EachChangeKeepsTheOthers_AndAnUnreadableFileReadsTheDefaults()
        {
            DDMUserSettings.setSnapEnable(true);
            DDMUserSettings.setNetworkDataAccess(DDMUserSettings.NetworkDataAccessState.NetworkDataAccessYes);
            DDMUserSettings.setOTAPromptInfo("DDMSWNewest", "2.3.2.23");

            Assert.True(DDMUserSettings.isSnapEnable());
            Assert.Equal(DDMUserSettings.NetworkDataAccessState.Enable, DDMUserSettings.getNetworkDataAccess());
            Assert.Equal("2.3.2.23", DDMUserSettings.getOTAPromptInfo()["DDMSWNewest"]);

            File.WriteAllText(Path.Combine(_profile, "DDMUserSettings.json"), "{ not json");
            Assert.False(DDMUserSettings.isSnapEnable());
            Assert.Equal(DDMUserSettings.NetworkDataAccessState.NotYet, DDMUserSettings.getNetworkDataAccess());
        }

        [Fact]
        public void BrightnessContrastPage_SavedValuesAreReadUnderTheirKey()
        {
            var setting = new BrightNessContrastPageSetting("DISPLAY1");
            setting.BrightnessVal = 65;
            setting.bContrast = true;
            setting.SavePreference();

            var again = new BrightNessContrastPageSetting("DISPLAY1");
            Assert.Equal(65, again.BrightnessVal);
            Assert.True(again.bContrast);
            Assert.Equal(0, new BrightNessContrastPageSetting("DISPLAY2").BrightnessVal);
        }

        [Fact]
        public void SilentInstallConsent_IsReadWhereTheStartWritesIt()
        {
            // App stores the deferred question in PersonalizeSetting; BasicUI asks DDMUserSettings.
            new PersonalizeSetting { bSilentShowTelemetry = true }.SaveSilentShowTelemetry();
            Assert.True(DDMUserSettings.isSilentShowTelemetry());
            DDMUserSettings.setSilentShowTelemetry(false);
            Assert.False(new PersonalizeSetting().bSilentShowTelemetry);
        }
    }
}
