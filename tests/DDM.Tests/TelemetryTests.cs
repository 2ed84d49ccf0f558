using DDMExtension.DDMHandler;
using DorreTia.Data;
using DorreTia.Data.TelemEventData;
using DorreTia.Utility;
using Newtonsoft.Json.Linq;
using Platinum_DirectApi_Sample;
using Platinum_DirectApi_Sample.Properties;
using Stubs.DirectApi;
using Xunit;

namespace DDM.Tests
{
    // The engine's telemetry against the stand-in direct-API server, whose address the test puts
    // in 009's settings; the user's choices live in a temporary user data folder.
    [Collection(nameof(ProgramDataHandler))]
    public class TelemetryTests : TempProfileTests
    {
        private const string Secret = "shared-secret";



        [Fact]
        public void AnEvent_ReachesTheServerSigned_OnlyWhileTheUserAllowsTelemetryAndNetworkAccess()
        {
            using var server = new DirectApiServer(Secret);
            AppSettings.Default["DirectApiHostUrl"] = server.Url;
            AppSettings.Default["DirectApiSecretKey"] = Secret;
            TelemetryHandler telemetry = DDMHandler.GetInstance().TelemetryHandler;
            // The device's profile comes from WMI on Windows.
            telemetry.profile = new Profile { SerialNumber = "SN0001", GeoId = "244" };

            DDMUserSettings.setNetworkDataAccess(DDMUserSettings.NetworkDataAccessState.Enable);
            telemetry.TelemetryOff();
            telemetry.Send(EventTag.DisplaySettings, new DisplaySettings { Brightness = "10" });
            DDMUserSettings.setNetworkDataAccess(DDMUserSettings.NetworkDataAccessState.Block);
            telemetry.TelemetryOn();
            telemetry.Send(EventTag.DisplaySettings, new DisplaySettings { Brightness = "20" });
            DDMUserSettings.setNetworkDataAccess(DDMUserSettings.NetworkDataAccessState.Enable);
            telemetry.Send(EventTag.AdjustImage, new DisplaySettings { Brightness = "50" });

            // Events go out in order, so the last one's arrival means the others were handled.
            SpinWait.SpinUntil(() => !server.Messages.IsEmpty, TimeSpan.FromSeconds(20));
            var (action, body) = Assert.Single(server.Messages);
            Assert.Equal(AppSettings.Default.EventAction, action);
            Assert.Equal("DisplaySettings", body["ET"]);
            Assert.Equal("50", (string)JObject.Parse(body["EV"])["Brightness"]);
            Assert.Equal("SN0001", body["SN"]);
        }
    }
}
