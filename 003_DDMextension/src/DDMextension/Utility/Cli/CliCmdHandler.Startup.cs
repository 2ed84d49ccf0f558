using System.Diagnostics;
using DDMExtension.DDMHandler;
using DorreTia;
using DorreTia.Communication;
using DorreTia.UISetting;

namespace DDMextension.Utility.Cli
{
    /// <summary>
    /// The commands the program's start also gives (the installer's UserInputCLI): start with
    /// Windows, telemetry, update lock, restart.
    /// </summary>
    public static partial class CliCmdHandler
    {
        /// <summary>
        /// "AutoStartup on|off": the program starts when the user signs in, or not. The choice is
        /// kept (PersonalizeSetting.runStartup) and the UI hears it (job AutoStartup, Command
        /// "AutoStartup", Result), which registers the start with Windows.
        /// </summary>
        public static CliStatusCode AutoStartup(CliCmd cmd)
        {
            bool on;
            string value = cmd?.GetNthParam(0);
            if (value.IsEquals("on"))
                on = true;
            else if (value.IsEquals("off"))
                on = false;
            else
                return CliStatusCode.InvalidParameter;
            PersonalizeSetting setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
            setting.runStartup = on;
            setting.SaveRunStartupPreference();
            CommunityDataStruct data = new CommunityDataStruct();
            data.AddVal("Job", (byte)TargetJob.AutoStartup);
            data.AddVal("Command", "AutoStartup");
            data.AddVal("Result", on);
            DDMHandler.Clinet_RecieveEvent(data);
            return CliStatusCode.Success;
        }

        /// <summary>
        /// "Telemetry On|Off|Disable": the user's telemetry choice, made for them (the question is
        /// not asked any more). Disable also hides the choice from the user and stops telemetry
        /// in this run.
        /// </summary>
        public static CliStatusCode Telemetry(CliCmd cmd)
        {
            string value = cmd?.GetNthParam(0);
            TelemetryHandler telemetry = DDMHandler.GetInstance().TelemetryHandler;
            PersonalizeSetting setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
            if (value.IsEquals("On"))
                telemetry.TelemetryOn();
            else if (value.IsEquals("Off"))
                telemetry.TelemetryOff();
            else if (value.IsEquals("Disable"))
            {
                telemetry.TelemetryOff();
                setting.bShowTelemetryUI = false;
                setting.SaveShowTelemetryUI();
                telemetry.SetIsTelemetryDisable(true);
            }
            else
                return CliStatusCode.InvalidParameter;
            setting.bTelemetryinit = false;
            setting.SaveTelemetryInit();
            return CliStatusCode.Success;
        }

        /// <summary>"Lockupdate" (true) and "Unlockupdate" (false); CLI.Lockupdate does the work.</summary>
        public static CliStatusCode Lockupdate(bool lockUpdate)
        {
            CLI.Lockupdate(lockUpdate);
            return CliStatusCode.Success;
        }

        /// <summary>
        /// Starts the program again: a new copy, told to wait for this one to go
        /// ("/ForceRestartFromPreviousDDM", App.OnStartup), then this copy ends.
        /// </summary>
        public static void ForceRestart()
        {
            Logger.LogLine(LogLevel.Log_Always, "[CliCmdHandler] ForceRestart");
            Process.Start(new ProcessStartInfo(Environment.ProcessPath, "/ForceRestartFromPreviousDDM") { UseShellExecute = false });
            Process.GetCurrentProcess().Kill();
        }
    }
}
