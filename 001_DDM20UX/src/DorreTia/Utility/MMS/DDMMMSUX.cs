/*
 * Exports a monitor's MMS settings to a .bin file and imports such a file into the per-user
 * OSDClone folder, reporting results as toasts and, for CLI-driven commands, on the console.
 * Export and Import each get a path (from a dialog unless one is passed), send telemetry, then do
 * the work on a new thread that holds a static lock, so imports and exports from any instance run
 * one at a time. Export reads data over the SDK connection and writes a version, model name,
 * service tag, the data and a SHA-256 trailer. Import checks length, checksum and version, lets
 * MMSConfig upgrade old layouts, stores the file and has DDMMMS loop over all monitors. The Show
 * helpers map each outcome to a resource key and send it through ShowToastAndConsoleWrite.
 */
using DDMExtension.Utility;
using DorreTia;
using DorreTia.Data;
using DorreTia.Monitor;
using DorreTia.Utility;
using DorreTia.Utility.Securiry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Microsoft.Toolkit.Uwp.Notifications;

namespace DDM2._0_UX.DorreTia.Utility.MMS
{
    /// <summary>
    /// Holds an optional CLI and a flag that decides whether messages also go to that CLI's
    /// console; Export and Import take no other instance state.
    /// </summary>
    internal class DDMMMSUX
    {
        /// <summary>
        /// False by default, so runs started from the UI produce only toasts and log lines; set it
        /// to true before calling Export or Import from the CLI to get console output as well.
        /// </summary>
        bool _bIsCommandFromCli = false;
        public bool bIsCommandFromCli { get => _bIsCommandFromCli; set => _bIsCommandFromCli = value; }

        /// <summary>
        /// Weak, so this object does not keep the CLI alive; ConsoleWriteLine reads Target on each
        /// call and skips the console once the CLI is gone.
        /// </summary>
        WeakReference weak_CLI;
        /// <summary>
        /// Also passes the same CLI, which may be null, to the DDMMMS singleton when that instance
        /// exists.
        /// </summary>
        internal DDMMMSUX(CLI cli = null)
        {
            weak_CLI = new WeakReference(cli);

            DDMMMS ddmMMS = ClassDDMMMS.GetInstance();
            if (ddmMMS != null)
            {
                ddmMMS.SetCli(cli);
            }
        }

        /// <summary>
        /// Returns the dialog result and sets filePath to the full path on OK, or to an empty
        /// string on any other result, so callers must check the result before using the path.
        /// </summary>
        internal DialogResult OpenFileToImport(ref string filePath)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = MMSConfig.BIN_FILE_FILTER;
            openFileDialog.RestoreDirectory = true;
            DialogResult dialogResult = openFileDialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                filePath = Path.GetFullPath(openFileDialog.FileName);
            }
            else
            {
                filePath = "";
            }
            Logger.LogLine(LogLevel.Info, $"{GetType().Name} OpenFile2Import, result = {dialogResult}, filePath = {filePath}");

            return dialogResult;
        }

        /// <summary>
        /// Always logs the message; it reaches the console only when the CLI is still alive and
        /// bIsCommandFromCli is true.
        /// </summary>
        private void ConsoleWriteLine(string msg)
        {
            Logger.LogLine(LogLevel.Info, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, msg = {msg}");
            CLI cli = (CLI)weak_CLI.Target;
            if (cli != null && bIsCommandFromCli)
            {
                cli.ConsoleWriteLine(msg);
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance; it serializes the worker threads of Export
        /// and Import against each other, not only repeated calls of one method.
        /// </summary>
        private static readonly object lockImportExportThread = new object();
        /// <summary>
        /// When filePath is null the user picks a target in a save dialog; a CLI caller passes the
        /// path directly. The work runs on a new thread, so the method returns before the file is
        /// written and results arrive only as toasts or console lines.
        /// </summary>
        internal void Export(MonitorInfo info, string filePath = null)
        {
            DDMMMS ddmMMS = ClassDDMMMS.GetInstance();
            try
            {
                // remove old notification
                ToastNotificationManagerCompat.History.Remove(MMSConfig.NOTIFICATION_TAG);
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Info, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} exception, e = {e.Message}");
            }

            DialogResult result = DialogResult.OK;
            if (filePath == null)
            {
                result = MISC.CreateFileToExport(ref filePath, MMSConfig.BIN_FILE_FILTER);
            }

            // Telemetry is sent before the thread starts, so exports that later fail validation
            // are still counted.
            if (result == DialogResult.OK)
            {
                MISCEX.TelemetrySend(EventTag.Application_Settings, new global::DorreTia.Data.TelemEventData.ApplicationSettings { MMS = "Export" });

                Thread thread = new Thread(() =>
                {
                    lock (lockImportExportThread)
                    {
                        string errorMsg = "";
                        // Checked before any connection is made, so these early returns never need
                        // SDKDisconnect.
                        if (info.OSDCloningCapability == OSDCloningCapability.NoSupport)
                        {
                            ShowExportMonitorDoesnotSupport(info);
                            return;
                        }

                        if (FileUtils.IsFilePathContainsInvalidChar(filePath))
                        {
                            ShowImportExportHasInvalidCharacters(null);
                            return;
                        }

                        try
                        {
                            // Force file extension as .bin
                            string fileExtension = Path.GetExtension(filePath);
                            if (fileExtension == null || !fileExtension.IsEquals(".bin"))
                            {
                                filePath = $"{filePath}.bin";
                            }
                        }
                        catch (Exception)
                        {
                            ShowImportExportHasInvalidCharacters(null);
                            return;
                        }

                        // Runs after .bin is appended, so the final name is the one that is
                        // measured.
                        if (!FileUtils.CheckFilePathLengthValid(filePath))
                        {
                            ShowImportExportFilePathLengthLargeThanXCharacters(null);
                            return;
                        }

                        // The finally calls SDKDisconnect on every exit from this try, including
                        // the success return and each failure return inside it.
                        try
                        {
                            if (ClassVcpEngine.SDKConnect(ref info, true))
                            {
                                List<byte> exportData = new List<byte>();
                                errorMsg = ddmMMS.ReadMMSFromMonitor(info, ref exportData);
                                if (string.IsNullOrEmpty(errorMsg))
                                {
                                    // Checked just before writing, after the monitor has been
                                    // read; a symbolic path ends the export with the
                                    // invalid-character toast.
                                    if (MISCLibrary.IsSymbolic(filePath, true))
                                    {
                                        ShowImportExportHasInvalidCharacters(null);
                                        return;
                                    }

                                    Logger.LogLine(LogLevel.Info, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} success, MMS level={ddmMMS.GetLevel()}, exportData.Count={exportData.Count}");

                                    // File layout: bytes 0-3 version (BitConverter, machine byte
                                    // order), 4-19 model name, 20-35 service tag, then the MMS
                                    // data; with 86 data bytes the body is 4+16+16+86 = 122 bytes.
                                    byte[] v = BitConverter.GetBytes(MMSConfig.EXPORTED_FILE_VERSION);
                                    byte[] m = Encoding.ASCII.GetBytes(info.name);
                                    byte[] t = Encoding.ASCII.GetBytes((new EDIDParser()).GetServiceTag(info.edid));
                                    int count;
                                    // Model name and service tag are each fixed at 16 ASCII bytes:
                                    // a 10-character name fills 10 bytes followed by 6 zeros, and
                                    // a 20-character name keeps only its first 16 bytes.
                                    byte[] m16 = new byte[16];
                                    for (count = 0; count < m16.Length; count++)
                                    {
                                        if (count < m.Length)
                                        {
                                            m16[count] = m[count];
                                        }
                                        else
                                        {
                                            m16[count] = 0;
                                        }
                                    }
                                    byte[] t16 = new byte[16];
                                    for (count = 0; count < t16.Length; count++)
                                    {
                                        if (count < t.Length)
                                        {
                                            t16[count] = t[count];
                                        }
                                        else
                                        {
                                            t16[count] = 0;
                                        }
                                    }
                                    byte[] exportDataWithFilterModel = new byte[v.Length + m16.Length + t16.Length + exportData.Count];
                                    Buffer.BlockCopy(v, 0, exportDataWithFilterModel, 0, v.Length);
                                    Buffer.BlockCopy(m16, 0, exportDataWithFilterModel, v.Length, m16.Length);
                                    Buffer.BlockCopy(t16, 0, exportDataWithFilterModel, v.Length + m16.Length, t16.Length);
                                    Buffer.BlockCopy(exportData.ToArray(), 0, exportDataWithFilterModel, v.Length + m16.Length + t16.Length, exportData.Count);

                                    /////////////////////
                                    // Add SHA256checksum section at the end
                                    /////////////////////
                                    byte[] SHA256checksum = MISCEX.GetSHA256(exportDataWithFilterModel);
                                    // The checksum covers every byte before it, so a 122-byte body
                                    // becomes 154 bytes, one of the lengths Import accepts.
                                    byte[] exportDataWithFilterModelAndSHA256checksum = new byte[exportDataWithFilterModel.Length + SHA256checksum.Length];
                                    Buffer.BlockCopy(exportDataWithFilterModel, 0, exportDataWithFilterModelAndSHA256checksum, 0, exportDataWithFilterModel.Length);
                                    Buffer.BlockCopy(SHA256checksum, 0, exportDataWithFilterModelAndSHA256checksum, exportDataWithFilterModel.Length, SHA256checksum.Length);

                                    File.WriteAllBytes(filePath, exportDataWithFilterModelAndSHA256checksum);
                                    // The file's access is restricted only after it has been
                                    // written in full.
                                    MISCLibrary.GrantADSystemCurrentUserAccessOnly(filePath);

                                    ShowExportSuccess(info);
                                    return;
                                }
                                else
                                {
                                    Logger.LogLine(LogLevel.Info, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, ReadMMSFromMonitor failed, errorMsg={errorMsg}");
                                    ShowUnableToExport(info);
                                    return;
                                }
                            }
                            else
                            {
                                Logger.LogLine(LogLevel.Info, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, SDKConnect failed.");
                                ShowPleaseConnectMsg(info);
                                return;
                            }
                        }
                        catch (Exception e)
                        {
                            // At this point errorMsg can only come from this catch, because every
                            // other path in the try returns; it is shown raw as the toast text.
                            errorMsg = e.Message;
                        }
                        finally
                        {
                            ClassVcpEngine.SDKDisconnect();
                        }

                        if (!string.IsNullOrEmpty(errorMsg))
                        {
                            Logger.LogLine(LogLevel.Info, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} failed, errorMsg = {errorMsg}");
                            ShowImportExportUnknowError(errorMsg);
                        }
                    }
                });
                thread.Start();
            }
        }

        private void ShowPleaseConnectMsg(MonitorInfo info)
        {
            string key = "MMSExportPleaseConnect";

            // show notification
            ShowToastAndConsoleWrite(info, key);
        }

        private void ShowImportFileCorrupted(MonitorInfo info)
        {
            string key = "MMSImportFileCorrupted";

            // show notification
            ShowToastAndConsoleWrite(info, key);
        }

        private void ShowUnableToExport(MonitorInfo info)
        {
            string key = "MMSExportUnableToExport";

            // show notification
            ShowToastAndConsoleWrite(info, key);
        }

        private void ShowExportSuccess(MonitorInfo info)
        {
            string key = "MMSExportSuccessed";

            // show notification
            ShowToastAndConsoleWrite(info, key);
        }

        /// <summary>
        /// Shows the raw error text with an empty title under the shared tag; there is no resource
        /// lookup here.
        /// </summary>
        private void ShowImportExportUnknowError(string errorMsg)
        {
            ToastHandler toastHandler = ToastHandler.GetInstance();
            toastHandler?.ShowToast(MMSConfig.NOTIFICATION_TAG, "", errorMsg);
            ConsoleWriteLine(errorMsg);
        }

        private void ShowExportMonitorDoesnotSupport(MonitorInfo info)
        {
            string key = "MMSExportDoesnotSupport";

            // show notification
            ShowToastAndConsoleWrite(info, key);
        }

        private void ShowImportExportHasInvalidCharacters(MonitorInfo info)
        {
            string key = "ImportExportHasInvalidCharacters";

            // show notification
            ShowToastAndConsoleWrite(info, key);
        }

        private void ShowImportExportFilePathLengthLargeThanXCharacters(MonitorInfo info)
        {
            string key = "ImportExportFilePathLengthLargeThanXCharacters";

            // show notification
            ShowToastAndConsoleWrite(info, key);
        }

        private void ShowImportFileInvalidExtension(MonitorInfo info)
        {
            string key = "ImportFileInvalidExtension";
            
            // show notification
            ShowToastAndConsoleWrite(info, key);
        }

        private void ShowImportFileLargeThanXMB(MonitorInfo info)
        {
            string key = "ImportFileLargeThanXMB";

            // show notification
            ShowToastAndConsoleWrite(info, key);
        }

        private void ShowImportFileIsNotExist(MonitorInfo info)
        {
            string key = "ImportFileIsNotExist";

            // show notification
            ShowToastAndConsoleWrite(info, key);
        }

        /// <summary>
        /// The toast text comes from FindResourceString and the console text from
        /// GetLocalizationString, so the two lookups can differ. "XXXXX" is replaced by the monitor
        /// name; with a null info, Replace gets null and removes the placeholder.
        /// </summary>
        private void ShowToastAndConsoleWrite(MonitorInfo info, string key)
        {
            string msg = LanguageLibrary.FindResourceString(key);
            msg = msg?.Replace("XXXXX", info?.name);

            ToastHandler toastHandler = ToastHandler.GetInstance();
            toastHandler?.ShowToast(MMSConfig.NOTIFICATION_TAG, "", msg);

            msg = LanguageLibrary.GetLocalizationString(key);
            msg = msg?.Replace("XXXXX", info?.name);
            ConsoleWriteLine(msg);
        }

        /// <summary>
        /// Works like Export: with no path, a dialog is shown and a cancel ends the call; otherwise
        /// checks and import run on a locked background thread, and results arrive later as toasts
        /// or console lines.
        /// </summary>
        internal void Import(string filePath = null)
        {
            Logger.LogLine(LogLevel.Info, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name} IN, filePath = {filePath}");
            DDMMMS ddmMMS = ClassDDMMMS.GetInstance();

            DialogResult result = DialogResult.OK;
            if (filePath == null)
            {
                // The user picks the file to import (an open dialog with the .bin filter); a
                // cancel ends here.
                result = OpenFileToImport(ref filePath);
            }
            if (result == DialogResult.OK)
            {
                MISCEX.TelemetrySend(EventTag.Application_Settings, new global::DorreTia.Data.TelemEventData.ApplicationSettings { MMS = "Import" });

                Thread thread = new Thread(() =>
                {
                    lock (lockImportExportThread)
                    {
                        // Cheap file checks run in order (exists, size, path length, invalid
                        // characters or executable, extension), and each failure ends the thread
                        // with its own toast.
                        if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                        {
                            ShowImportFileIsNotExist(null);
                            return;
                        }

                        if (!FileUtils.IfFileSizeValid(filePath))
                        {
                            ShowImportFileLargeThanXMB(null);
                            return;
                        }

                        if (!FileUtils.CheckFilePathLengthValid(filePath))
                        {
                            ShowImportExportFilePathLengthLargeThanXCharacters(null);
                            return;
                        }

                        if (FileUtils.IsFilePathContainsInvalidChar(filePath) ||
                            FileUtils.IfFileIsExecutable(filePath))
                        {
                            ShowImportExportHasInvalidCharacters(null);
                            return;
                        }

                        try
                        {
                            // Force file extension as bin
                            string fileExtension = Path.GetExtension(filePath);
                            // Unlike Export, a wrong extension is rejected, not fixed by appending
                            // .bin.
                            if (fileExtension == null || !fileExtension.IsEquals(".bin"))
                            {
                                ShowImportFileInvalidExtension(null);
                                return;
                            }
                        }
                        catch (Exception)
                        {
                            ShowImportFileInvalidExtension(null);
                            return;
                        }

                        string error = "";
                        OSDStruct Osdstruct = new OSDStruct();
                        try
                        {
                            // Check if file is an existing symbolic link (file path as no symbolic link)
                            if (MISCLibrary.IsSymbolic(filePath, true))
                                return;

                            // fileBytes is kept as read and is what gets stored in the OSDClone
                            // folder; validation, upgrade and parsing all work on fileBytesCopy.
                            byte[] fileBytes = File.ReadAllBytes(filePath);

                            // Have a copy of fileBytes for input file upgrade (if version is lower)
                            byte[] fileBytesCopy = new byte[fileBytes.Length];
                            fileBytes.CopyTo(fileBytesCopy, 0);

                            /////////////////////
                            // Check length
                            /////////////////////
                            bool isValidLength = false;
                            // Only the two known layouts pass: 144 bytes (version 0) and 154 bytes
                            // (version 1).
                            for (int i = 0; i < MMSConfig.EXPORTED_FILE_LENGTH.Length; i++)
                            {
                                if (fileBytesCopy.Length == MMSConfig.EXPORTED_FILE_LENGTH[i])
                                {
                                    isValidLength = true;

                                    break;
                                }
                            }
                            if (!isValidLength)
                            {
                                ShowImportFileCorrupted(null);
                                return;
                            }

                            /////////////////////
                            // Check SHA256checksum
                            /////////////////////
                            int length = fileBytesCopy.Length - 32;
                            byte[] fileBytesExceptSHA256checksum = new byte[length];
                            Buffer.BlockCopy(fileBytesCopy, 0, fileBytesExceptSHA256checksum, 0, length);
                            byte[] SHA256checksum = MISCEX.GetSHA256(fileBytesExceptSHA256checksum);
                            byte[] fileBytesSHA256checksum = new byte[32];
                            Buffer.BlockCopy(fileBytesCopy, fileBytesCopy.Length - 32, fileBytesSHA256checksum, 0, 32);
                            if (!SHA256checksum.SequenceEqual(fileBytesSHA256checksum))
                            {
                                ShowImportFileCorrupted(null);
                                return;
                            }

                            /////////////////////
                            // Version
                            /////////////////////
                            int version = MMSConfig.GetInputFileVersion(fileBytesCopy);
                            if (version < 0)
                            {
                                ShowImportFileCorrupted(null);
                                return;
                            }
                            else if (version < MMSConfig.EXPORTED_FILE_VERSION)
                            {
                                // The upgrade gets its own copy of the input and replaces
                                // fileBytesCopy with the 154-byte version-1 layout, so the fixed
                                // offsets below hold for both file versions.
                                length = fileBytesCopy.Length;
                                byte[] fileBytesCopyB4update = new byte[length];
                                Buffer.BlockCopy(fileBytesCopy, 0, fileBytesCopyB4update, 0, length);
                                MMSConfig.UpgradeInputFile(fileBytesCopyB4update, out fileBytesCopy, version);
                            }

                            /////////////////////
                            // Model name
                            /////////////////////
                            length = 16;
                            byte[] monitorNameByte = new byte[length];
                            Buffer.BlockCopy(fileBytesCopy, 4, monitorNameByte, 0, length);
                            string modelName = Encoding.ASCII.GetString(MISCEX.TrimByteArrayEndZero(monitorNameByte));
                            /////////////////////
                            // Service Tag
                            /////////////////////
                            length = 16;
                            byte[] serviceTagByte = new byte[length];
                            Buffer.BlockCopy(fileBytesCopy, monitorNameByte.Length + 4, serviceTagByte, 0, length);
                            string serviceTag = Encoding.ASCII.GetString(MISCEX.TrimByteArrayEndZero(serviceTagByte));
                            Logger.LogLine(LogLevel.Info, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, modelName = {modelName}, serviceTag = {serviceTag}");

                            /////////////////////
                            // MMS data
                            /////////////////////
                            length = 86;
                            byte[] mmsData = new byte[length];
                            Buffer.BlockCopy(fileBytesCopy, monitorNameByte.Length + serviceTagByte.Length + 4, mmsData, 0, length);


                            // An import already running for this model ends the thread with a
                            // console line only and no toast.
                            if (DDMMMS.IsModelImporting(modelName) == true)
                            {
                                ConsoleWriteLine($"ImportMMSSettings {filePath} = Fail, Import processing");
                                return;
                            }

                            /////////////////////
                            // Write result into OSDClone folder
                            /////////////////////
                            string fileName = GetOSDCloneBinFilePath(modelName);
                            Logger.LogLine(LogLevel.Info, $"{GetType().Name} {MethodBase.GetCurrentMethod().Name}, filePathBin = {fileName}");
                            File.WriteAllBytes(fileName, fileBytes);

                            // The stored imported-settings state for this model is cleared before
                            // DDMMMS loops over all monitors to pick up the new file.
                            DDMSettings.clearMonitorSetttingsImported(modelName);
                            ConsoleWriteLine($"ImportMMSSettings {filePath} = OK");
                            ddmMMS?.TriggerLoopAllMonitors(); //udpate OSDC
                        }
                        catch (Exception e)
                        {
                            error = e.Message;
                        }
                        finally
                        {
                        }

                        if (!string.IsNullOrEmpty(error))
                        {
                            Logger.LogLine(LogLevel.Info, $"{GetType().Name} ImportV2 failed, errorMsg = {error}");
                            ShowImportExportUnknowError(error);
                        }
                    }
                });
                thread.Start();
            }
        }
        /// <summary>
        /// Builds OSDClone\OSDClone_&lt;model&gt;.bin under the user profile path and returns it
        /// only if the file's resolved folder is exactly the OSDClone folder; otherwise, or on any
        /// exception, it returns an empty string.
        /// </summary>
        internal static string GetOSDCloneBinFilePath(string modelName)
        {
            string ret = "";

            try
            {
                string OSDClonePath = Path.Combine(ProgramDataHandler.UserProfilePth, "OSDClone");
                // Access is granted only when the folder is created here, not on later calls.
                if (!Directory.Exists(OSDClonePath))
                {
                    Directory.CreateDirectory(OSDClonePath);
                    MISCLibrary.GrantAccess(OSDClonePath);
                }

                string binFilePath = Path.Combine(OSDClonePath, $"OSDClone_{modelName}.bin");
                string binFileFolder = Path.GetDirectoryName(Path.GetFullPath(binFilePath));
                string cloneFolder = Path.GetFullPath(OSDClonePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                // A separator in the model name moves the file out of the folder: "a\b" resolves
                // to the folder ...\OSDClone\OSDClone_a, which does not match, so the path is
                // rejected; the comparison ignores case.
                if (string.Equals(binFileFolder, cloneFolder, StringComparison.OrdinalIgnoreCase))
                {
                    ret = binFilePath;
                }
                else
                {
                    Logger.LogLine(LogLevel.Info, $"DDMMMSUX.cs {MethodBase.GetCurrentMethod().Name}, invalid model name, modelName = {modelName}");
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.Info, $"DDMMMSUX.cs {MethodBase.GetCurrentMethod().Name} exception, e = {e.Message}");
            }

            return ret;
        }
    }
}
