using System.Xml.Linq;
using DDMextension.VelbeBex;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using VelbeBex;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Utils;
using Xunit;
using static DDMextension.VelbeBex.SKvmConnectHelper;
using static DorreTia.Utility.InputSelectStructure;

namespace DDM.Tests
{
    /// <summary>
    /// What the network KVM's pages read and write without a window: the messages they look up,
    /// the setup the core stores, the recent clusters, the PbP layouts they draw.
    /// </summary>
    [Collection(nameof(ProgramDataHandler))]
    public class NetworkKvmPageTests : TempProfileTests
    {



        /// <summary>
        /// A refused PIN comes back from the core as ConnectAuthFailedException: the PIN page shows
        /// the text of its result's key (FindResource, which throws on a key the program lacks), as
        /// every other result's.
        /// </summary>
        [Fact]
        public void RefusedPinShowsItsMessage()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "DDM.sln")))
                dir = Path.GetDirectoryName(dir);
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            var texts = XDocument.Load(Path.Combine(dir, "001_DDM20UX", "src", "UI", "Language", "English.xaml")).Root.Elements()
                .ToDictionary(e => (string)e.Attribute(x + "Key"), e => e.Value);

            var result = GetErrorResult(new SKvmException.ConnectAuthFailedException());
            Assert.Equal(ConnectResult.NeedEnterPin, result);
            Assert.Contains("PIN", texts[ERROR_MESSAGE[result]]);
            Assert.All(ERROR_MESSAGE.Values, key => Assert.True(texts.ContainsKey(key), key));
        }

        /// <summary>
        /// The wizard's state and the last setup are what the core stores when a cluster is set up
        /// (ISKvmSettings); the pages read them per monitor and keep the scan's network.
        /// </summary>
        [Fact]
        public void PagesReadTheSetupTheCoreStores()
        {
            ISKvmSettings core = new DDMSKvmSettings();
            var monitor = new MonitorInfo { name = "U4025QW" };
            var setting = ClassNetworkKvmSetting.GetInstance().GetNetworkKvmSetting(monitor);
            Assert.Equal((false, 0), (setting.IsWizardRuned, setting.KVMMode));

            core.setNetworkWizardRuned = true;
            core.setSetupType = 2;
            setting.ScanInterfaceId = "{NIC-1}";

            setting = ClassNetworkKvmSetting.GetInstance().GetNetworkKvmSetting(monitor);
            Assert.True(setting.IsWizardRuned);
            Assert.True(setting.IsLastSetupMultipleDisplays);
            Assert.False(setting.IsLastSetupSingleDisplay);
            Assert.Equal("{NIC-1}", setting.ScanInterfaceId);
            setting.IsWizardRuned = false;
            Assert.False(DDMNetworkKVMSettings.NetworkWizardRuned);
            Assert.Null(ClassNetworkKvmSetting.GetInstance().GetNetworkKvmSetting(null));
        }

        /// <summary>
        /// The core keeps its cluster on each change (the program's recent-cluster manager); the
        /// settings page's rename and switches stay across the next save, a removed one is gone.
        /// </summary>
        [Fact]
        public void RecentClusterKeepsTheUsersNameAndSwitches()
        {
            var manager = new DDMSKvmSettings().RecentClusterManager;
            var cluster = new Cluster(new LocalClient("A", null, null, "A-sys", false), null, false);
            cluster.InitCluster("cluster-1", "KVM_1234", SetupType.MultipleDisplays, null);
            cluster.AutoConnect = true;

            manager.RecClusterSaveCluster(cluster);
            manager.RecClusterSetClusterName("Desk", "cluster-1");
            manager.RecClusterSetContentTransferEnabled(true, "cluster-1");
            manager.RecClusterSaveCluster(cluster);

            var kept = Assert.Single(new DDMSKvmSettings().RecentClusterManager.RecClusterGetRecentCluster());
            Assert.Equal(("cluster-1", "Desk", true, true), (kept.ClusterId, kept.ClusterName, kept.AutoConnect, kept.ContentTransfer));
            Assert.Equal("A", Assert.Single(kept.RecentClusterClients).ClientId);
            Assert.True(manager.RecClusterIsClusterNameExist("desk"));
            Assert.True(manager.RecClusterIsClientIdExist("cluster-1", "A"));

            manager.RecClusterRemoveClusterWithId("cluster-1");
            Assert.Empty(manager.RecClusterGetRecentCluster());
        }

        /// <summary>
        /// The page draws a PbP layout for each code listed in its layout switch: every PbP code a
        /// monitor reports must be one of them, while the modes the pages offer stay the monitor's.
        /// </summary>
        [Fact]
        public void EveryMonitorPbPCodeIsALayoutThePageDraws()
        {
            var layouts = Enum.GetNames<PxPModeNames>().Where(n => n.StartsWith("PxPMode_") && n != "PxPMode_Off")
                .Select(n => (int)Enum.Parse<PxPModeNames>(n)).ToList();
            Assert.Equal(layouts.Count, layouts.Distinct().Count());
            var pbp = new[] { 0x23, 0x24, 0x25, 0x26, 0x27, 0x28, 0x29, 0x2A, 0x2B, 0x2C, 0x2D, 0x2E, 0x2F, 0x31, 0x32, 0x33, 0x34, 0x35, 0x41, 0x42 };
            Assert.Subset(layouts.ToHashSet(), pbp.ToHashSet());
            Assert.Equal(new[] { 0, 0x21, 0x22 }.Concat(pbp), PIPPBPMode.Keys.OrderBy(k => k));
        }

        /// <summary>
        /// The page's picture of a monitor is no square: a layout is turned as the monitor is, then
        /// stretched to the picture (a 2H turned to portrait, Rotate270 as the boundary check has it, puts the first window on top).
        /// </summary>
        [Fact]
        public void PbPWindowsFillThePictureOfTheMonitor()
        {
            var helper = new PbpRotationHelper(200.0, 400.0);
            helper.Setup(0x23, MonitorRotation.Rotate270);
            var rects = helper.GetRectangleFs();
            Assert.Equal(new System.Drawing.RectangleF(0, 0, 200, 200), rects[0]);
            Assert.Equal(new System.Drawing.RectangleF(0, 200, 200, 200), rects[1]);
        }
    }
}
