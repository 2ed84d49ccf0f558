using DDMExtension.DDMHandler;
using DDMextension.BackGroundWorker;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using Xunit;

namespace DDM.Tests
{
    /// <summary>
    /// The monitor pages' jobs that need no window: the auto-mode app list and the Easy Memory
    /// profiles kept per monitor, and the engine's answers to the settings page's update jobs.
    /// </summary>
    [Collection(nameof(ProgramDataHandler))]
    public class PagesTests : TempProfileTests
    {
        private readonly MonitorInfo[] _savedInfos = ClassMonitorControllerBase.GetInstance().MonitorInfos;
        private readonly int _savedIndex = ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx;

        public PagesTests()
        {
            // Two monitors of one model, told apart by their service tags.
            ClassMonitorControllerBase.GetInstance().MonitorInfos = new[]
            {
                new MonitorInfo { name = "U2723QE", edid = Edid("AAA1111") },
                new MonitorInfo { name = "U2723QE", edid = Edid("BBB2222") },
            };
            ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx = 0;
        }

        public override void Dispose()
        {
            ClassMonitorControllerBase.GetInstance().MonitorInfos = _savedInfos;
            ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx = _savedIndex;
            base.Dispose();
        }

        private const string FWOffer = "[{\"ModelName\":\"U2723QE\",\"ToVersion\":\"M3T105\",\"url\":\"https://updates.example/U2723QE_M3T105.exe\"}]";

        /// <summary>An EDID base block whose serial number descriptor is serviceTag.</summary>
        private static string Edid(string serviceTag)
        {
            byte[] edid = new byte[128];
            new byte[] { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x10, 0xAC, 0xB2, 0xA0 }.CopyTo(edid, 0);
            new byte[] { 0, 0, 0, 0xFF, 0 }.Concat(serviceTag.Select(c => (byte)c)).Append((byte)0x0A).ToArray().CopyTo(edid, 72);
            return Convert.ToHexString(edid);
        }

        [Fact]
        public void AutoModeAppList_IsSavedAndDeletedForOneMonitor()
        {
            MonitorAppDataHandler apps = MonitorAppDataHandler.GetInstance();
            // The app list ticks and unticks as ApplicationList does: by model and service tag.
            apps.SaveColorMode("U2723QE", "AAA1111", "Word", "WINWORD.EXE", @"C:\Office\WINWORD.EXE", 0, 0);
            apps.SaveColorMode("U2723QE", "AAA1111", "Excel", "EXCEL.EXE", @"C:\Office\EXCEL.EXE", 0, 0);
            apps.SaveColorMode("U2723QE", "BBB2222", "Word", "WINWORD.EXE", @"C:\Office\WINWORD.EXE", 0, 0);
            // Ticking an app again keeps one entry of it.
            apps.SaveColorMode("U2723QE", "AAA1111", "Word", "WINWORD.EXE", @"C:\Office\WINWORD.EXE", 2, 0);

            apps.DeleteColorMode("U2723QE", "AAA1111", new AppInfo("Excel", "EXCEL.EXE", @"C:\Office\EXCEL.EXE", 0, 0));

            AppInfo kept = Assert.Single(apps.GetCurAppDataList().AppInfos);
            Assert.Equal(@"C:\Office\WINWORD.EXE", kept.Path);
            Assert.Equal(2, kept.Color);
            ClassMonitorControllerBase.GetInstance().CurrentMonitorIdx = 1;
            Assert.Equal("WINWORD.EXE", Assert.Single(apps.GetCurAppDataList().AppInfos).ExeName);
        }

        [Fact]
        public void EAProfile_IsStoredAndReadBackPerMonitor()
        {
            var work = new ClassEAProfileInfo { profileName = "Work", EaLayoutID = 5, launchOption = LaunchOption.Auto, selTime = new TimeSpan(9, 30, 0) };
            work.AppDocLsit.Add(new EasyArrangeAppInfo { index = 1, exePath = @"C:\Office\WINWORD.EXE" });
            Assert.True(ClassEAProfileInfo.SaveProfile(0, work));
            Assert.True(ClassEAProfileInfo.SaveProfile(0, new ClassEAProfileInfo { profileName = "Play", EaLayoutID = 1, bLaunchStartUp = true }));

            List<ClassEAProfileInfo> first = ClassEAProfileInfo.GetAllProfiles(0);
            Assert.Equal(new[] { 0, 1 }, first.Select(p => p.profileID));
            Assert.Equal(@"C:\Office\WINWORD.EXE", first[0].AppDocLsit.Single().exePath);
            Assert.Equal(profileStatus.Existed, first[0].currStatus);
            Assert.Empty(ClassEAProfileInfo.GetAllProfiles(1));

            // A stored profile edited and finished again replaces itself, under its new name.
            first[0].profileName = "Office";
            first[0].EaLayoutID = 14;
            Assert.True(ClassEAProfileInfo.SaveProfile(0, first[0]));
            Assert.Equal(new[] { "Office", "Play" }, ClassEAProfileInfo.GetAllProfiles(0).Select(p => p.profileName));
            Assert.Equal(new[] { "Office", "Play" }, DDMUserSettings.getProfiles().Select(p => p.Name).OrderBy(n => n));

            // The pages' clash checks read the launch settings, and the start-up launch moves.
            List<ProfileSetting> settings = DDMMonitorSettings.getProfileSettings("U2723QE", "AAA1111", "");
            Assert.True(settings[0].Auto);
            Assert.Equal(new TimeSpan(9, 30, 0).Ticks, settings[0].AutoStartTime);
            Assert.True(DDMMonitorSettings.saveProfileSettings("U2723QE", "AAA1111", "", 1, false, 0, false));
            Assert.False(ClassEAProfileInfo.GetAllProfiles(0)[1].bLaunchStartUp);

            // A monitor keeps at most getmaxProfile profiles.
            for (int i = 2; i < DDMUserSettings.getmaxProfile(); i++)
                Assert.True(ClassEAProfileInfo.SaveProfile(0, new ClassEAProfileInfo { profileName = "P" + i }));
            Assert.False(ClassEAProfileInfo.SaveProfile(0, new ClassEAProfileInfo { profileName = "One too many" }));
        }

        [Fact]
        public void UpdateJobs_TheEngineOffersTheStoredUpdatesAndTellsWhetherAPackageIsThere()
        {
            Directory.CreateDirectory(Path.Combine(_profile, "OTA"));
            File.WriteAllText(Path.Combine(_profile, OTAService.SWJonFile), "{\"ToVersion\":\"2.4.0.1\",\"url\":\"https://updates.example/DDM_2.4.0.1.exe\"}");
            File.WriteAllText(Path.Combine(_profile, OTAService.FWJsonFile), FWOffer);

            CommunityDataStruct request = new CommunityDataStruct();
            request.AddVal("Job", (byte)TargetJob.UpdateHandle);
            request.AddVal("DDMVer", "2.3.2.23");
            request.AddVal("inline", true);
            CommunityDataStruct reply = DDMHandler.GetInstance().SendRequest2DLL(request);

            UpdateInfo program = (UpdateInfo)reply.Value["DDMSWUpdateInfo"];
            Assert.Equal(("2.3.2.23", "2.4.0.1"), (program.FromVersion, program.ToVersion));
            List<UpdateInfo> firmware = (List<UpdateInfo>)reply.Value["FWUpdateList"];
            Assert.Equal(2, firmware.Count);
            Assert.All(firmware, fw => Assert.Equal("M3T105", fw.ToVersion));
            Assert.Equal("AAA1111", firmware[0].Modelkey);
            Assert.True(reply.Value.ContainsKey("Lastcheck"));

            // The row's button: a package not yet downloaded is offered for download, one there is installed.
            List<CommunityDataStruct> heard = Heard(() =>
            {
                foreach (bool downloaded in new[] { false, true })
                {
                    if (downloaded)
                        File.WriteAllText(Path.Combine(_profile, "OTA", "U2723QE_M3T105.exe"), "");
                    CommunityDataStruct check = new CommunityDataStruct();
                    check.AddVal("Job", (byte)TargetJob.OTACheckUpdateReport);
                    check.AddVal("Status", (byte)3);
                    check.AddVal("updateInfo", new UpdateInfo("U2723QE", "M3T101", "M3T105", "AAA1111"));
                    DDMHandler.GetInstance().SendRequest2DLL(check);
                }
            });
            List<CommunityDataStruct> answers = heard.Where(m => Equals(m.Value["Job"], TargetJob.OTACheckUpdateReport)).ToList();
            Assert.Equal(new[] { UpdateStatue.Available, UpdateStatue.Complete }, answers.Select(m => (UpdateStatue)m.Value["Status"]));
            Assert.Equal("https://updates.example/U2723QE_M3T105.exe", answers[0].Value["url"]);
        }

        /// <summary>The messages the UI hears while act runs.</summary>
        private static List<CommunityDataStruct> Heard(Action act)
        {
            List<CommunityDataStruct> heard = new List<CommunityDataStruct>();
            DDMHandler.DDMRecvDataHandler ui = message => { lock (heard) heard.Add(message); };
            DDMHandler.GetInstance().RecieveEvent += ui;
            try { act(); }
            finally { DDMHandler.GetInstance().RecieveEvent -= ui; }
            return heard;
        }

        [Fact]
        public void AutomaticCheck_TellsOfTheOffersWhenOnAndItsTimeHasCome()
        {
            Directory.CreateDirectory(_profile);
            File.WriteAllText(Path.Combine(_profile, OTAService.FWJsonFile), FWOffer);
            DateTime now = new DateTime(2025, 12, 18, 13, 24, 0);
            List<CommunityDataStruct> heard = Heard(() =>
            {
                foreach ((TargetJob job, bool enable, int days) in new[] { (TargetJob.SetAutoCheckUpdate, true, 1), (TargetJob.SetAutoCheckUpdate, true, -1), (TargetJob.AutomaticupdateOpt, false, -1) })
                {
                    CommunityDataStruct set = new CommunityDataStruct();
                    set.AddVal("Job", (byte)job);
                    set.AddVal("Enable", enable);
                    set.AddVal("Now", false);
                    DDMHandler.GetInstance().SendRequest2DLL(set);
                    DDMUserSettings.SetOTANextCheckTime(OTAService.Convert2StringUSFormat(now.AddDays(days)));
                    OTAService.AutoCheck(now);
                }
            });
            // Only the second round (on, its time passed) tells of the offer.
            CommunityDataStruct message = Assert.Single(heard, m => Equals(m.Value["Job"], TargetJob.UpdateMessage));
            Assert.True((bool)message.Value["UpdateAvailable"]);
            Assert.Equal("M3T105", ((List<UpdateInfo>)message.Value["FWUpdateList"])[0].ToVersion);
        }

        [Fact]
        public void DownloadEnd_TheUpdateDialogsWordOpensTheInstallDialog()
        {
            Directory.CreateDirectory(Path.Combine(_profile, "OTA"));
            File.WriteAllText(Path.Combine(_profile, OTAService.FWJsonFile), FWOffer);
            File.WriteAllText(Path.Combine(_profile, "OTA", "U2723QE_M3T105.exe"), "");
            // As UpdateDialog.CloseWindow hands it on at 100 %.
            CommunityDataStruct end = new CommunityDataStruct();
            end.AddVal("Job", (byte)TargetJob.Agree_DDM_ReDownload);
            end.AddVal("Status", (byte)0);
            end.AddVal("updateInfo", new UpdateInfo("U2723QE", "M3T101", "M3T105", "AAA1111"));
            List<CommunityDataStruct> heard = Heard(() => DDMHandler.Clinet_RecieveEvent(end));

            CommunityDataStruct report = Assert.Single(heard, m => Equals(m.Value["Job"], TargetJob.OTACheckUpdateReport));
            Assert.Equal(UpdateStatue.Complete, report.Value["Status"]);
        }
    }
}
