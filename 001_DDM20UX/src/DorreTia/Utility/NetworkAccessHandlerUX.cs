/*
 * Records the user's choice about network data access and applies what follows from it. A lazily
 * created singleton reads one personalization settings object when it is built and shares it
 * across all methods. Both popup methods show a Yes/No dialog and send Yes to EnableNetworkAccess
 * and No to DisableNetworkAccess. They then publish the result. The init variant does this only
 * while no choice has been stored. Disabling deletes two cached JSON files, turns off auto-update
 * and telemetry, and then asks for a program restart. Every public method logs exceptions and
 * swallows them.
 */
using DDMextension.BackGroundWorker;
using DDMextension.Utility.ColorManagement;
using DorreTia.UISetting;
using System;
using System.IO;
using System.Threading.Tasks;
using DDM2._0_UX.ViewPage;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Utility;


namespace DDM2._0_UX.DorreTia.Utility
{
    public class NetworkAccessHandlerUX
    {
        /// <summary>
        /// Read once when the singleton is constructed. The flags that DisableNetworkAccess clears
        /// are the same ones EnableNetworkAccess later checks.
        /// </summary>
        private PersonalizeSetting personalizeSetting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();

        private static NetworkAccessHandlerUX INSTANCE;

        /// <summary>
        /// Builds the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static NetworkAccessHandlerUX GetInstance()
        {
            if (INSTANCE == null)
            {
                INSTANCE = new NetworkAccessHandlerUX();
            }
            return INSTANCE;
        }

        public void EnableNetworkAccess()
        {
            try
            {
                Logger.LogLine(LogLevel.Developer_Mode, "User EnableNetworkAccess");
                // The Yes state is stored first. If a later step throws, the catch only logs, so
                // the state stays Yes.
                DDMUserSettings.setNetworkDataAccess(DDMUserSettings.NetworkDataAccessState.NetworkDataAccessYes);
                ClassColorManagement.GetInstance()?.MonitorDetectFinish();
                // Telemetry comes back on only if its saved flag is still set. After a Disable,
                // that flag has been cleared, so Enable alone does not restore telemetry.
                if (personalizeSetting.bAllowTelemetry)
                {
                    DDMExtension.DDMHandler.DDMHandler.GetInstance().TelemetryHandler.TelemetryOn(false);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Developer_Mode, $"[EnableNetworkAccess] {ex.ToString()}");
                return;
            }
        }

        public void DisableNetworkAccess()
        {
            try
            {
                Logger.LogLine(LogLevel.Developer_Mode, "User DisableNetworkAccess");
                DDMUserSettings.setNetworkDataAccess(DDMUserSettings.NetworkDataAccessState.NetworkDataAccessNo);
                string sponsoredJsonPath = Path.Combine(ProgramDataHandler.UserProfilePth, OTAService.SWJonFile);
                if (File.Exists(sponsoredJsonPath))
                {
                    Logger.LogLine(LogLevel.Developer_Mode, $"[DisableNetworkAccess] remove {sponsoredJsonPath}.");
                    // The attributes are reset to Normal because File.Delete fails on a read-only
                    // file.
                    File.SetAttributes(sponsoredJsonPath, FileAttributes.Normal);
                    File.Delete(sponsoredJsonPath);
                }
                // Applies the same removal to the firmware JSON path, reusing the variable.
                sponsoredJsonPath = Path.Combine(ProgramDataHandler.UserProfilePth, OTAService.FWJsonFile);
                if (File.Exists(sponsoredJsonPath))
                {
                    Logger.LogLine(LogLevel.Developer_Mode, $"[DisableNetworkAccess] remove {sponsoredJsonPath}.");
                    File.SetAttributes(sponsoredJsonPath, FileAttributes.Normal);
                    File.Delete(sponsoredJsonPath);
                }

                Logger.LogLine(LogLevel.Developer_Mode, $"[DisableNetworkAccess] AutoCheckUpdate set to false.");
                // The flag is saved locally, and the WinForms side is then told to turn automatic
                // updates off without checking now.
                personalizeSetting.bAutoCheckUpdate = false;
                personalizeSetting.SaveAutoCheckUpdate();
                var automaticupdatedata = new CommunityDataStruct();
                automaticupdatedata.AddVal("Job", (byte)TargetJob.AutomaticupdateOpt);
                automaticupdatedata.AddVal("Enable", false);
                automaticupdatedata.AddVal("Now", false);
                UI2WinformCommunication.GetInstance().Send(automaticupdatedata);

                Logger.LogLine(LogLevel.Developer_Mode, $"[DisableNetworkAccess] Telemetry set to false.");
                // The flag is cleared and saved before the handler is switched off, so the stored
                // setting matches even if TelemetryOff throws.
                personalizeSetting.bAllowTelemetry = false;
                personalizeSetting.SaveAllowTelemetry();
                DDMExtension.DDMHandler.DDMHandler.GetInstance().TelemetryHandler.TelemetryOff(false);

                // The restart request goes out only after every setting has been saved. An
                // exception in any earlier step skips it.
                ClassMessage.sendMessage2WPF(TargetJob.ReStartProgram, 0, 0);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Developer_Mode, $"[DisableNetworkAccess] {ex.ToString()}");
                return;
            }
        }

        public async Task<MyResult> popupNetworkAccess()
        {
            Logger.LogLine(LogLevel.Developer_Mode, "popupNetworkAccess");
            MyResult res = MyResult.Nothing; ;
            try
            {
                ShowMsgDialog showMsgDialog1 = new ShowMsgDialog();
                showMsgDialog1.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                // The state is marked Set before the dialog opens. If the dialog returns neither
                // Yes nor No, it stays Set and neither handler runs.
                DDMUserSettings.setNetworkDataAccess(DDMUserSettings.NetworkDataAccessState.NetworkDataAccessSet);

                res = await showMsgDialog1.ShowNetworkDataAccess("", "NetworkAccess", ShowMsgDialog.ButtonValue.No, ShowMsgDialog.ButtonValue.Yes);
                // Any other result changes no settings, but it is still published and returned.
                switch (res)
                {
                    case MyResult.Yes: EnableNetworkAccess(); break;
                    case MyResult.No: DisableNetworkAccess(); break;
                }
                ClassMessageBroker.Publish_ChangeNetwokAccess(res);
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Developer_Mode, $"[popupNetworkAccess] {ex.ToString()}");
            }
            // Returns MyResult.Nothing if an exception occurred before the dialog produced a
            // result.
            return res;
        }

        public async Task<MyResult> popupNetworkAccessinit()
        {
            Logger.LogLine(LogLevel.Developer_Mode, "popupNetworkAccessinit");
            MyResult res = MyResult.Nothing; ;
            try
            {
                ShowMsgDialog showMsgDialog1 = new ShowMsgDialog();
                showMsgDialog1.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                // Prompts only when no choice has been recorded. Otherwise it returns Nothing
                // without showing a dialog or publishing anything.
                if (DDMUserSettings.getNetworkDataAccess() == DDMUserSettings.NetworkDataAccessState.NetworkDataAccessNoSet)
                {
                    DDMUserSettings.setNetworkDataAccess(DDMUserSettings.NetworkDataAccessState.NetworkDataAccessSet);

                    res = await showMsgDialog1.ShowNetworkDataAccess("", "NetworkAccess", ShowMsgDialog.ButtonValue.No, ShowMsgDialog.ButtonValue.Yes);
                    switch (res)
                    {
                        case MyResult.Yes: EnableNetworkAccess(); break;
                        case MyResult.No: DisableNetworkAccess(); break;
                    }
                    ClassMessageBroker.Publish_ChangeNetwokAccess(res);
                }
            }
            catch (Exception ex)
            {
                // Errors here are logged under the same tag as popupNetworkAccess.
                Logger.LogLine(LogLevel.Developer_Mode, $"[popupNetworkAccess] {ex.ToString()}");
            }
            return res;
        }
    }
}
