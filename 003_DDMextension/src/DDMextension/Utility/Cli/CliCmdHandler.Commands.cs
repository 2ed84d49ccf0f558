using System.Runtime.InteropServices;
using System.Security.Principal;
using DdmCommon.VCP;
using DDMExtension;
using DDMExtension.Utility;
using DDMextension.VelbeBex;
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using static DorreTia.Utility.DisplayConfigStructure;

namespace DDMextension.Utility.Cli
{
    /// <summary>
    /// The commands of the command line, one method a command (CmdBackground calls them for each
    /// monitor the command is for and writes the status they return). VCP codes that no line of
    /// the first commit names take their MCCS values; a feature whose code neither gives is
    /// answered OtherFailure.
    /// </summary>
    public static partial class CliCmdHandler
    {
        // MCCS codes the VcpTypes of the first commit don't name.
        private const byte VcpRestoreLuminanceContrast = 0x05, VcpRestoreColor = 0x08, VcpAutoSetup = 0x1E, VcpSaveCurrentSettings = 0xB0,
            VcpTechnologyType = 0xB6, VcpUsageTime = 0xC0, VcpFirmwareLevel = 0xC9, VcpOsd = 0xCA, VcpOsdLanguage = 0xCC, VcpPowerMode = 0xD6;

        /// <summary>MCCS display technology types (VCP B6).</summary>
        private static readonly Dictionary<int, string> TechnologyTypes = new Dictionary<int, string>
        {
            [1] = "CRT (shadow mask)", [2] = "CRT (aperture grill)", [3] = "LCD (active matrix)", [4] = "LCoS", [5] = "Plasma",
            [6] = "OLED", [7] = "EL", [8] = "Dynamic MEM", [9] = "Static MEM",
        };

        /// <summary>MCCS display modes (VCP DC), and the names WriteUC takes for them.</summary>
        private static readonly Dictionary<int, string> DisplayModes = new Dictionary<int, string>
        {
            [0] = "Standard", [1] = "Productivity", [2] = "Mixed", [3] = "Movie", [4] = "User", [5] = "Game", [6] = "Sports", [7] = "Professional",
        };
        private static readonly Dictionary<string, int> UseCases = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["Reset"] = 0, ["Lecture"] = 1, ["Movie"] = 3, ["User"] = 4, ["Game"] = 5,
        };

        /// <summary>MCCS OSD languages (VCP CC).</summary>
        private static readonly string[] OsdLanguages =
        {
            "", "ChineseTraditional", "English", "French", "German", "Italian", "Japanese", "Korean", "PortuguesePortugal", "Russian",
            "Spanish", "Swedish", "Turkish", "ChineseSimplified", "PortugueseBrazil", "Arabic", "Bulgarian", "Croatian", "Czech", "Danish",
            "Dutch", "Estonian", "Finnish", "Greek", "Hebrew", "Hindi", "Hungarian", "Latvian", "Lithuanian", "Norwegian", "Polish",
            "Romanian", "Serbian", "Slovak", "Slovenian", "Thai", "Ukrainian", "Vietnamese",
        };

        /// <summary>The windows WritePxP moves the monitor's USB (its keyboard and mouse) to.</summary>
        private static readonly Dictionary<string, int> PxPWindows = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["Main"] = 1, ["Sub"] = 2, ["Center"] = 3,
        };

        #region The program and its monitors

        /// <summary>E/NA switch the log on, D/DA off; L (or nothing) prints where it is.</summary>
        public static CliStatusCode Log(CliCmd cmd)
        {
            switch ((cmd?.GetNthParam(0) ?? "L").ToUpperInvariant())
            {
                case "E": case "NA":
                    return Logger.SetEnabled(true) ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
                case "D": case "DA":
                    return Logger.SetEnabled(false) ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
                case "L":
                    OutputStatus(cmd, Logger.LogFilePath);
                    return CliStatusCode.Success;
                default:
                    return CliStatusCode.ECG2_InvalidParameter;
            }
        }

        public static CliStatusCode Writeloglevel(CliCmd cmd)
        {
            return Enum.TryParse(cmd?.GetNthParam(0), true, out LoggerLevel level) && Enum.IsDefined(level)
                ? (Logger.SetLevel(level) ? CliStatusCode.Success : CliStatusCode.ExecuteFailure) : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>A line for each monitor of the engine: its index, model, service tag and PnP id.</summary>
        public static CliStatusCode Inventory(CliCmd cmd)
        {
            MonitorInfo[] infos = MISCEX.GetMonitorInfos();
            if (infos == null || infos.Length == 0)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            for (int i = 0; i < infos.Length; i++)
                if (infos[i] != null)
                    OutputStatus(cmd, $"{i}: {infos[i].name} {infos[i].ServiceTag} {infos[i].MVID}");
            return CliStatusCode.Success;
        }

        /// <summary>The inventory, after which the program ends.</summary>
        public static CliStatusCode SurveyOnly(CliCmd cmd)
        {
            return Inventory(cmd);
        }

        /// <summary>The monitors that answer DDC/CI (their capabilities were read).</summary>
        public static int CountMonitorCI()
        {
            return MISCEX.GetMonitorInfos()?.Count(m => m != null && !string.IsNullOrEmpty(m.CapabilityString)) ?? 0;
        }

        /// <summary>
        /// The monitors' report (the path given), written by DiagnosticReport.
        /// </summary>
        public static CliStatusCode SaveDiagnosticReport(CliCmd cmd)
        {
            if (CheckImportExportSettingsParam(cmd) != CliStatusCode.Success)
                return CliStatusCode.ECG2_InvalidParameter;
            bool saved = new DorreTia.Utility.DiagnosticReport().saveDiagnosticreport(MISCEX.GetMonitorInfos(), cmd.GetNthParam(0), "SaveDiagnosticReport");
            return saved ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
        }

        /// <summary>
        /// The monitors' asset report (a .mif at the path given), written by CLI.AssetReport.
        /// </summary>
        public static CliStatusCode AssetReport(CliCmd cmd)
        {
            if (CheckImportExportSettingsParam(cmd) != CliStatusCode.Success)
                return CliStatusCode.ECG2_InvalidParameter;
            bool saved = new CLI().AssetReport(cmd.GetNthParam(0));
            return saved ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
        }

        /// <summary>Scans the monitors again now; a failure when none was found.</summary>
        public static CliStatusCode Rescan()
        {
            return ApplicationStartUp.worker.ForceRescan() ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
        }

        /// <summary>ON: the notices name each monitor's service tag too.</summary>
        public static CliStatusCode TestMode(CliCmd cmd)
        {
            if (!TryParseOnOff(cmd?.GetNthParam(0), out bool on))
                return CliStatusCode.ECG2_InvalidParameter;
            ClassMonitorControllerBase.GetInstance().ddmConfig.bTestMode = on;
            return CliStatusCode.Success;
        }

        /// <summary>
        /// ON keeps the program from offering updates, OFF lets it (CLI.Noupdate). Prints its own
        /// status.
        /// </summary>
        public static CliStatusCode NoUpdate(CliCmd cmd)
        {
            CliStatusCode status = TryParseOnOff(cmd?.GetNthParam(0), out bool on) ? CliStatusCode.Success : CliStatusCode.ECG2_InvalidParameter;
            if (status == CliStatusCode.Success)
                CLI.Noupdate(on);
            OutputStatus(cmd, status);
            return status;
        }

        /// <summary>Opens the update page, which checks for a newer program. Prints its own status.</summary>
        public static CliStatusCode LiveUpdate(CliCmd cmd)
        {
            CommunityDataStruct data = new CommunityDataStruct();
            data.AddVal("Job", TargetJob.MainMenuUpdate);
            MessageBroker.Notify(data);
            OutputStatus(cmd, CliStatusCode.Success);
            return CliStatusCode.Success;
        }

        /// <summary>
        /// A monitor firmware update needs the maker's update engine and frames, which this build
        /// does not have. Prints its own status.
        /// </summary>
        public static CliStatusCode FWUpdate(CliCmd cmd)
        {
            Logger.LogLine(LogLevel.ERROR, "[CliCmdHandler] FWUpdate: no firmware update engine in this build");
            OutputStatus(cmd, CliStatusCode.OtherFailure);
            return CliStatusCode.OtherFailure;
        }

        /// <summary>-Important, -Information and -Update, each ON or OFF; those not given stay.</summary>
        public static CliStatusCode ScreenNotification(CliCmd cmd)
        {
            bool? important = null, information = null, update = null;
            foreach ((string name, Action<bool> set) in new (string, Action<bool>)[] { ("Important", v => important = v), ("Information", v => information = v), ("Update", v => update = v) })
            {
                string value = cmd?.Params?.Any(p => string.Equals(p, "-" + name, StringComparison.OrdinalIgnoreCase)) == true ? Param(cmd, name) : null;
                if (value == null)
                    continue;
                if (!TryParseOnOff(value, out bool on))
                    return CliStatusCode.ECG2_InvalidParameter;
                set(on);
            }
            if (important == null && information == null && update == null)
                return CliStatusCode.ECG2_InvalidParameter;
            DDMUserSettings.setScreenNotification(important, information, update);
            return CliStatusCode.Success;
        }

        /// <summary>The program's language (English, FR, JP, SC, TC, KR); the UI takes it at once.</summary>
        public static CliStatusCode WriteAppLanguage(CliCmd cmd)
        {
            string name = cmd?.GetNthParam(0);
            LocalizationEnum language;
            if (string.Equals(name, "English", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "EN", StringComparison.OrdinalIgnoreCase))
                language = (LocalizationEnum)DDMUserSettings.Languages.English;
            else if (!Enum.TryParse(name, true, out language) || !Enum.IsDefined(language))
                return CliStatusCode.ECG2_InvalidParameter;
            DDMUserSettings.setLanguage(language);
            ClassMessage.sendMessage2WPF(TargetJob.UpdateLanguage, (int)language, 0);
            return CliStatusCode.Success;
        }

        /// <summary>Everyone: a settings import asks the user first; AdministratorsOnly: it applies as given.</summary>
        public static CliStatusCode WriteImportPermission(CliCmd cmd)
        {
            string permission = cmd?.GetNthParam(0);
            if (string.Equals(permission, "Everyone", StringComparison.OrdinalIgnoreCase))
                DDMUserSettings.setImportRequirePermission(true);
            else if (string.Equals(permission, "AdministratorsOnly", StringComparison.OrdinalIgnoreCase))
                DDMUserSettings.setImportRequirePermission(false);
            else
                return CliStatusCode.ECG2_InvalidParameter;
            return CliStatusCode.Success;
        }

        /// <summary>Turns every monitor on (On) or off (Off) as Windows' power saving does.</summary>
        public static CliStatusCode WriteMonitorPower(CliCmd cmd)
        {
            if (!TryParseOnOff(cmd?.GetNthParam(0), out bool on))
                return CliStatusCode.ECG2_InvalidParameter;
            try
            {
                return PostMessage(HWND_BROADCAST, WM_SYSCOMMAND, SC_MONITORPOWER, new IntPtr(on ? -1 : 2)) ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return CliStatusCode.ExecuteFailure;
            }
        }

        /// <summary>Lays the preset layout (1-49) or custom layout given over the monitor's Easy Arrange grid.</summary>
        public static CliStatusCode WriteEALayout(MonitorInfo info, CliCmd cmd)
        {
            int index = MISCEX.GetMonitorIndex(info);
            if (index < 0)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!TryParseNumber(Param(cmd, "Layout"), false, out int layout)
                || !(layout >= 1 && layout <= 49 || DDMUserSettings.getCustLayouts().Any(c => c.ID == layout)))
                return CliStatusCode.ECG2_InvalidParameter;
            ApplicationStartUp startUp = DDMExtension.DDMHandler.DDMHandler.AppStartUp;
            if (startUp == null)
                return CliStatusCode.ExecuteFailure;
            Task.Run(() => startUp.EAMPreivew(new ClassEAProfileInfo { EaLayoutID = layout }, index));
            return CliStatusCode.Success;
        }

        #endregion

        #region Network KVM

        public static CliStatusCode NetworkKVMFeature(CliCmd cmd)
        {
            return TryParseOnOff(cmd?.GetNthParam(0), out bool on) ? Result(SKvmCliCmdHelper.SetNetworkKVMFeature(on)) : CliStatusCode.ECG2_InvalidParameter;
        }

        public static CliStatusCode NetworkKVM(CliCmd cmd)
        {
            return TryParseOnOff(cmd?.GetNthParam(0), out bool on) ? Result(SKvmCliCmdHelper.SetNetworkKVMOn(on)) : CliStatusCode.ECG2_InvalidParameter;
        }

        public static CliStatusCode NetworkKVMAutoConnect(CliCmd cmd)
        {
            return TryParseOnOff(cmd?.GetNthParam(0), out bool on) ? Result(SKvmCliCmdHelper.SetNetworkKVMAutoConnect(on ? "on" : "off")) : CliStatusCode.ECG2_InvalidParameter;
        }

        public static CliStatusCode NetworkKVMContentTransfer(CliCmd cmd)
        {
            return TryParseOnOff(cmd?.GetNthParam(0), out bool on) ? Result(SKvmCliCmdHelper.SetNetworkKVMContentTransfer(on ? "on" : "off")) : CliStatusCode.ECG2_InvalidParameter;
        }

        public static CliStatusCode NetworkKVMIncomingPort(CliCmd cmd)
        {
            return Result(SKvmCliCmdHelper.setAppNetworkKVMPort(cmd?.GetNthParam(0)));
        }

        public static CliStatusCode NetworkKVMOutgoingPort(CliCmd cmd)
        {
            return Result(SKvmCliCmdHelper.setAppNetworkKVMOutgoingPort(cmd?.GetNthParam(0)));
        }

        public static CliStatusCode NetworkKVMContentTransferPort(CliCmd cmd)
        {
            return Result(SKvmCliCmdHelper.setAppContentTransferPort(cmd?.GetNthParam(0)));
        }

        /// <summary>Forgets the user's network KVM keys; an administrator's run forgets the machine's too.</summary>
        public static CliStatusCode NetworkKVMAccessReset()
        {
            bool ok = SKvmCliCmdHelper.ResetUserNetworkAccess();
            if (OperatingSystem.IsWindows() && new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
                ok &= SKvmCliCmdHelper.ResetAdminNetworkAccess();
            return Result(ok);
        }

        #endregion

        #region What the monitor tells

        public static CliStatusCode ReadAssetAttributes(MonitorInfo info, out string rsp)
        {
            rsp = "";
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            EDIDParser edid = new EDIDParser();
            edid.GetManufactureDate(info.edid, out int week, out int year);
            rsp = $"Model={info.name}, ServiceTag={ServiceTagOf(info)}, Manufacturer={edid.GetManufacturer(info.edid)}, ProductCode={edid.GetProductCode(info.edid):X4}, "
                + $"SerialNumber={edid.GetSerialNumber(info.edid)}, ManufacturedDate={year} week {week}";
            return CliStatusCode.Success;
        }

        public static CliStatusCode ReadDecodedEDID(MonitorInfo info, out string rsp)
        {
            rsp = new EDIDParser().Decode(info?.edid)?.Replace(Environment.NewLine, "; ") ?? "";
            return rsp.Length > 0 ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
        }

        public static CliStatusCode ReadManufacturedDate(MonitorInfo info, out string rsp)
        {
            rsp = "";
            if (!new EDIDParser().IsValid(info?.edid) || !new EDIDParser().GetManufactureDate(info.edid, out int week, out int year))
                return CliStatusCode.ExecuteFailure;
            rsp = week > 0 && week <= 54 ? $"{year}, week {week}" : year.ToString();
            return CliStatusCode.Success;
        }

        public static CliStatusCode ReadSerialNumber(MonitorInfo info, out string rsp)
        {
            rsp = "";
            if (!new EDIDParser().IsValid(info?.edid))
                return CliStatusCode.ExecuteFailure;
            rsp = new EDIDParser().GetSerialNumber(info.edid).ToString();
            return CliStatusCode.Success;
        }

        public static CliStatusCode ReadServiceTag(MonitorInfo info, out string rsp)
        {
            rsp = ServiceTagOf(info);
            return rsp.Length > 0 ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
        }

        public static CliStatusCode ReadCapabilities(MonitorInfo info, out string rsp)
        {
            rsp = info?.CapabilityString ?? "";
            return rsp.Length > 0 ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
        }

        /// <summary>The VCP codes the monitor's capabilities list.</summary>
        public static CliStatusCode ReadSupportedControls(MonitorInfo info, out string rsp)
        {
            rsp = string.Join(" ", info?.CapsDataMap?.Keys.OrderBy(k => k) ?? Enumerable.Empty<string>());
            return rsp.Length > 0 ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
        }

        /// <summary>The values the capabilities list for the code (-CN, hex); a code with none: "0-max".</summary>
        public static CliStatusCode ReadPossible(MonitorInfo info, CliCmd cmd, out string rsp)
        {
            rsp = "";
            if (!TryGetCode(cmd, out byte code))
                return CliStatusCode.ECG2_InvalidParameter;
            if (info == null || !info.CapsDataMap.TryGetValue(code.ToString("X2"), out List<string> values))
                return CliStatusCode.OtherFailure;
            if (values.Count > 0)
            {
                rsp = string.Join(" ", values);
                return CliStatusCode.Success;
            }
            CliStatusCode status = Read(info, (VcpTypes)code, out int now, out int max);
            rsp = $"0-{max}";
            return status;
        }

        public static CliStatusCode ReadMax(MonitorInfo info, CliCmd cmd, out string rsp)
        {
            rsp = "";
            if (!TryGetCode(cmd, out byte code))
                return CliStatusCode.ECG2_InvalidParameter;
            CliStatusCode status = Read(info, (VcpTypes)code, out int now, out int max);
            rsp = max.ToString();
            return status;
        }

        public static CliStatusCode ReadControl(MonitorInfo info, CliCmd cmd, out string rsp)
        {
            rsp = "";
            if (!TryGetCode(cmd, out byte code))
                return CliStatusCode.ECG2_InvalidParameter;
            CliStatusCode status = Read(info, (VcpTypes)code, out int now, out int max);
            rsp = now.ToString();
            return status;
        }

        public static CliStatusCode ReadBrightnessLevel(MonitorInfo info, out string rsp)
        {
            return ReadValue(info, VcpTypes.Brightness, out rsp);
        }

        public static CliStatusCode ReadContrastLevel(MonitorInfo info, out string rsp)
        {
            return ReadValue(info, VcpTypes.Contrast, out rsp);
        }

        public static CliStatusCode ReadMonitorActiveHours(MonitorInfo info, out int hours)
        {
            return Read(info, (VcpTypes)VcpUsageTime, out hours, out int max);
        }

        public static CliStatusCode ReadTechnologyType(MonitorInfo info, out string rsp)
        {
            CliStatusCode status = Read(info, (VcpTypes)VcpTechnologyType, out int now, out int max);
            rsp = TechnologyTypes.TryGetValue(now & 0xFF, out string type) ? type : now.ToString();
            return status;
        }

        /// <summary>The firmware level (VCP C9): version.revision.</summary>
        public static CliStatusCode ReadFirmwareVersion(MonitorInfo info, out string rsp)
        {
            CliStatusCode status = Read(info, (VcpTypes)VcpFirmwareLevel, out int now, out int max);
            rsp = $"{(now >> 8) & 0xFF}.{now & 0xFF:D2}";
            return status;
        }

        /// <summary>The colour preset the monitor reports (VCP E2), by name where known.</summary>
        public static CliStatusCode ReadColorPreset(MonitorInfo info, out string rsp)
        {
            CliStatusCode status = Read(info, VcpTypes.VcpColorPreset, out int now, out int max);
            rsp = ColorPresetModeStruct.VCPE2.TryGetValue(now, out string name) ? name : now.ToString();
            return status;
        }

        public static CliStatusCode ReadActiveInput(MonitorInfo info, out string rsp)
        {
            CliStatusCode status = Read(info, VcpTypes.InputSelect, out int now, out int max);
            rsp = InputName(now & 0xFF);
            return status;
        }

        public static CliStatusCode ReadDisplayMode(MonitorInfo info, out string rsp)
        {
            CliStatusCode status = Read(info, VcpTypes.DisplayModes, out int now, out int max);
            rsp = DisplayModes.TryGetValue(now & 0xFF, out string mode) ? mode : now.ToString();
            return status;
        }

        /// <summary>The monitor's privacy feature bits (VCP F2).</summary>
        public static CliStatusCode ReadPrivacy(MonitorInfo info, out string rsp)
        {
            return ReadValue(info, VcpTypes.PrivacyMode, out rsp);
        }

        /// <summary>The USB-C prioritization the monitor has (asked by writing 0xF8FF to its code first).</summary>
        public static CliStatusCode ReadUsbCPrioritization(MonitorInfo info, CliCmd cmd, out string rsp)
        {
            rsp = "";
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!CLI.SetVCP(info, VcpTypes.KVM, 0xF8FF))
                return CliStatusCode.ExecuteFailure;
            return ReadValue(info, VcpTypes.KVM, out rsp);
        }

        /// <summary>The monitor's audio profile: no line of the first commit gives its code.</summary>
        public static CliStatusCode ReadAudioProfile(MonitorInfo info, out string rsp)
        {
            rsp = "";
            return info == null ? CliStatusCode.INVALID_MONITOR_OR_INDEX : CliStatusCode.OtherFailure;
        }

        /// <summary>Windows' orientation of the monitor, in degrees.</summary>
        public static CliStatusCode ReadOrientation(MonitorInfo info, out string rsp)
        {
            rsp = "";
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!MISCLibrary.GetCurrentDisplayMode(info, out NativeStructures.DEVMODE mode))
                return CliStatusCode.ExecuteFailure;
            rsp = (mode.dmDisplayOrientation * 90).ToString();
            return CliStatusCode.Success;
        }

        /// <summary>Writes the current mode as the command's one result line; the caller writes only a failure.</summary>
        public static CliStatusCode ReadCurrentResolutionRefreshRate(MonitorInfo info, CliCmd cmd)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!MISCLibrary.GetCurrentDisplayMode(info, out NativeStructures.DEVMODE mode))
                return CliStatusCode.ExecuteFailure;
            OutputStatus(cmd, ModeText(mode));
            return CliStatusCode.Success;
        }

        /// <summary>Writes the modes Windows offers as the command's one result line; the caller writes only a failure.</summary>
        public static CliStatusCode ReadAllResolutionRefreshRate(MonitorInfo info, CliCmd cmd)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            List<string> modes = MISCLibrary.GetDisplayModes(info).Select(ModeText).Distinct().ToList();
            if (modes.Count == 0)
                return CliStatusCode.ExecuteFailure;
            OutputStatus(cmd, string.Join(", ", modes));
            return CliStatusCode.Success;
        }

        /// <summary>Sends a DDC/CI packet (opcode and data, hex; -CN none) and gives the monitor's reply, hex.</summary>
        public static CliStatusCode DebugRead(MonitorInfo info, CliCmd cmd, out string rsp)
        {
            rsp = "";
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!TryBuildPacket(cmd, out byte[] packet))
                return CliStatusCode.ECG2_InvalidParameter;
            byte[] reply = new byte[38];
            if (ClassVcpEngine.SDKGetDDCCI(ref info, packet, (byte)packet.Length, reply, (byte)reply.Length) != (int)BST_SDK_STATUS.BST_SDK_STATUS_OK)
                return CliStatusCode.ExecuteFailure;
            int length = Math.Min(reply.Length, (reply[1] & 0x7F) + 3);
            rsp = string.Join(" ", reply.Take(length).Select(b => b.ToString("X2")));
            return CliStatusCode.Success;
        }

        #endregion

        #region What the monitor is told

        public static CliStatusCode RestoreFactoryDefaults(MonitorInfo info)
        {
            return Write(info, VcpTypes.factoryResetFactoryDefault, 1);
        }

        public static CliStatusCode RestoreLevelDefaults(MonitorInfo info)
        {
            return Write(info, (VcpTypes)VcpRestoreLuminanceContrast, 1);
        }

        public static CliStatusCode RestoreColorDefaults(MonitorInfo info)
        {
            return Write(info, (VcpTypes)VcpRestoreColor, 1);
        }

        public static CliStatusCode AutoSetup(MonitorInfo info)
        {
            return Write(info, (VcpTypes)VcpAutoSetup, 1);
        }

        public static CliStatusCode SaveCurrentSettings(MonitorInfo info)
        {
            return Write(info, (VcpTypes)VcpSaveCurrentSettings, 1);
        }

        /// <summary>-CN the code (hex), -CV the value.</summary>
        public static CliStatusCode WriteControl(MonitorInfo info, CliCmd cmd)
        {
            if (!TryGetCode(cmd, out byte code) || !TryParseNumber(Param(cmd, "CV", 1), false, out int value))
                return CliStatusCode.ECG2_InvalidParameter;
            return Write(info, (VcpTypes)code, value);
        }

        /// <summary>-CN the code (hex), -STEP how much more (the value stays within 0 and the maximum).</summary>
        public static CliStatusCode Increasecontrol(MonitorInfo info, CliCmd cmd)
        {
            return Step(info, cmd, 1);
        }

        public static CliStatusCode Decreasecontrol(MonitorInfo info, CliCmd cmd)
        {
            return Step(info, cmd, -1);
        }

        public static CliStatusCode WriteBrightnessLevel(MonitorInfo info, CliCmd cmd)
        {
            return WriteLevel(info, cmd, VcpTypes.Brightness);
        }

        public static CliStatusCode WriteContrastLevel(MonitorInfo info, CliCmd cmd)
        {
            return WriteLevel(info, cmd, VcpTypes.Contrast);
        }

        /// <summary>-CP the preset's name: written on the first of VCP DC, F0 and 14 whose table has it.</summary>
        public static CliStatusCode WriteColorPreset(MonitorInfo info, CliCmd cmd)
        {
            string name = Param(cmd, "CP") ?? "";
            foreach (string candidate in new[] { name, name.TrimStart('-') })
            {
                if (ColorPresetModeStruct.VCPDC.TryGetValue(candidate, out byte dc))
                    return Write(info, (VcpTypes)ColorPresetModeStruct.VCP_ColorPresetMode, dc);
                if (ColorPresetModeStruct.VCPF0.TryGetValue(candidate, out byte f0))
                    return Write(info, (VcpTypes)ColorPresetModeStruct.VCP_StandardColorTempAdjustment, f0);
                if (ColorPresetModeStruct.VCP14.TryGetValue(candidate, out byte c14))
                    return Write(info, (VcpTypes)ColorPresetModeStruct.VCP_NoneStandardColorTempAdjustment, c14);
            }
            return CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>ON: the monitor's colour preset follows the application in front (kept with its settings).</summary>
        public static CliStatusCode AutoColorPreset(MonitorInfo info, CliCmd cmd)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!TryParseOnOff(cmd?.GetNthParam(0), out bool on))
                return CliStatusCode.ECG2_InvalidParameter;
            DDMSettingParams monitor = MonitorInfo.GetDDMSettingParams(info);
            DDMMonitorSettings.setAutoColorPreset(monitor.model, monitor.serviceTag, on);
            return CliStatusCode.Success;
        }

        /// <summary>The power mode (VCP D6): a number, or N (on).</summary>
        public static CliStatusCode WritePower(MonitorInfo info, CliCmd cmd)
        {
            string mode = cmd?.GetNthParam(0);
            if (string.Equals(mode, "N", StringComparison.OrdinalIgnoreCase) || string.Equals(mode, "On", StringComparison.OrdinalIgnoreCase))
                return Write(info, (VcpTypes)VcpPowerMode, 1);
            return TryParseNumber(mode, false, out int value) ? Write(info, (VcpTypes)VcpPowerMode, value) : CliStatusCode.ECG2_InvalidParameter;
        }

        public static CliStatusCode WriteActiveInput(MonitorInfo info, CliCmd cmd)
        {
            return TryGetInput(cmd?.GetNthParam(0), out int input) ? Write(info, VcpTypes.InputSelect, InputSelectValue(input)) : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>The input of a PxP sub-window (-Window 2-4, 2 when not given).</summary>
        public static CliStatusCode WriteSubInput(MonitorInfo info, CliCmd cmd)
        {
            if (!TryGetInput(Param(cmd, "Input"), out int input))
                return CliStatusCode.ECG2_InvalidParameter;
            int window = 2;
            if (Param(cmd, "Window", 1) is string text && (!TryParseNumber(text, false, out window) || window < 2 || window > 4))
                return CliStatusCode.ECG2_InvalidParameter;
            CliStatusCode status = Read(info, VcpTypes.InputPipPbpSource, out int now, out int max);
            if (status != CliStatusCode.Success)
                return status;
            int shift = (window - 2) * 5;
            return Write(info, VcpTypes.InputPipPbpSource, (now & ~(0x1F << shift)) | ((input & 0x1F) << shift));
        }

        /// <summary>Swaps the video of two PxP windows ("x,y", 0-3; the main and first sub window when not given).</summary>
        public static CliStatusCode SwapVideo(MonitorInfo info, CliCmd cmd)
        {
            int x = 0, y = 1;
            string windows = cmd?.Params?.FirstOrDefault(p => p.Contains(','));
            if (windows != null)
            {
                string[] parts = windows.Trim('<', '>').Split(',');
                if (parts.Length != 2 || !TryParseNumber(parts[0], false, out x) || !TryParseNumber(parts[1], false, out y) || x == y
                    || x < 0 || x > 3 || y < 0 || y > 3)
                    return CliStatusCode.ECG2_InvalidParameter;
            }
            return Write(info, VcpTypes.VideoSwap, new PipPbpVideoSwap(x, y).Value);
        }

        /// <summary>Gives the monitor's USB (keyboard and mouse) to the Main, Sub or Center (third) PxP window.</summary>
        public static CliStatusCode WritePxP(MonitorInfo info, CliCmd cmd)
        {
            return PxPWindows.TryGetValue(Param(cmd, "Window") ?? "", out int window)
                ? Write(info, VcpTypes.VCP_PXP_ACTIVE_WINDOW, 0xFF00 | window) : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>None/Off, PiP (small), PbP (two windows side by side), or a PxP mode's name or number.</summary>
        public static CliStatusCode WritePxPMode(MonitorInfo info, CliCmd cmd)
        {
            string name = Param(cmd, "Mode") ?? "";
            int mode;
            if (string.Equals(name, "Off", StringComparison.OrdinalIgnoreCase) || string.Equals(name, "None", StringComparison.OrdinalIgnoreCase))
                mode = (int)InputSelectStructure.PxPModeNames.PXP_OFF;
            else if (string.Equals(name, "PiP", StringComparison.OrdinalIgnoreCase))
                mode = (int)InputSelectStructure.PxPModeNames.PIP_SMALL;
            else if (string.Equals(name, "PbP", StringComparison.OrdinalIgnoreCase))
                mode = (int)InputSelectStructure.PxPModeNames.PBP_2H;
            else if (Enum.TryParse(name, true, out InputSelectStructure.PxPModeNames named) && !int.TryParse(name, out _) && !name.StartsWith("PxPMode_", StringComparison.OrdinalIgnoreCase))
                mode = (int)named;
            else if (!TryParseNumber(name, false, out mode) || !InputSelectStructure.PIPPBPMode.ContainsKey(mode))
                return CliStatusCode.ECG2_InvalidParameter;
            return Write(info, VcpTypes.PIPPBPMode, mode);
        }

        /// <summary>Toggles the PiP window's size.</summary>
        public static CliStatusCode Zoom(MonitorInfo info)
        {
            return Write(info, VcpTypes.PIPPBPMode, (int)InputSelectStructure.PxPModeNames.PIP_SIZE_TOGGLE);
        }

        public static CliStatusCode WriteVolume(MonitorInfo info, CliCmd cmd)
        {
            return WriteLevel(info, cmd, VcpTypes.AudioSpeakerVolume);
        }

        /// <summary>The monitor's use case (display mode, VCP DC): Reset, Lecture, Game, Movie or User.</summary>
        public static CliStatusCode WriteUC(MonitorInfo info, CliCmd cmd)
        {
            return UseCases.TryGetValue(cmd?.GetNthParam(0) ?? "", out int mode) ? Write(info, VcpTypes.DisplayModes, mode) : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>The OSD's language (VCP CC), by MCCS name or number.</summary>
        public static CliStatusCode WriteOSDLanguage(MonitorInfo info, CliCmd cmd)
        {
            string name = cmd?.GetNthParam(0);
            int language = Array.FindIndex(OsdLanguages, l => l.Length > 0 && string.Equals(l, name, StringComparison.OrdinalIgnoreCase));
            if (language < 0 && (!TryParseNumber(name, false, out language) || language < 1))
                return CliStatusCode.ECG2_InvalidParameter;
            return Write(info, (VcpTypes)VcpOsdLanguage, language);
        }

        /// <summary>The OSD and the monitor's buttons on or off (VCP CA: 2 on, 1 off).</summary>
        public static CliStatusCode OSD(MonitorInfo info, CliCmd cmd)
        {
            return TryParseOnOff(cmd?.GetNthParam(0), out bool on) ? Write(info, (VcpTypes)VcpOsd, on ? 2 : 1) : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>The monitor's privacy mode: no line of the first commit gives its value.</summary>
        public static CliStatusCode WritePrivacy(MonitorInfo info, CliCmd cmd)
        {
            return Unknown(info, cmd);
        }

        public static CliStatusCode AutoBrightness(MonitorInfo info, CliCmd cmd)
        {
            return Als(info, cmd, on => MISCEX.SetAutoBrightness(info, on, false));
        }

        public static CliStatusCode AutoColorTemp(MonitorInfo info, CliCmd cmd)
        {
            return Als(info, cmd, on => MISCEX.SetAutoColorTemperature(info, on, false));
        }

        public static CliStatusCode PrimaryMonitorforSync(MonitorInfo info, CliCmd cmd)
        {
            return Als(info, cmd, on => MISCEX.SetPrimaryMonitorForSync(info, on));
        }

        /// <summary>The auto brightness range, 0-3 (as ALSStructure.AutoBrightnessRange numbers them).</summary>
        public static CliStatusCode AutoBrightnessRangeLevel(MonitorInfo info, CliCmd cmd)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!TryParseNumber(cmd?.GetNthParam(0), false, out int level) || !Enum.IsDefined((ALSStructure.AutoBrightnessRange)level))
                return CliStatusCode.ECG2_InvalidParameter;
            if (!info.CapsDataMap.ContainsKey(((byte)VcpTypes.VcpALS).ToString("X2")))
                return CliStatusCode.OtherFailure;
            MISCEX.SetAutoBrightnessRange(info, (ALSStructure.AutoBrightnessRange)level, false);
            return CliStatusCode.Success;
        }

        /// <summary>A USB-C prioritization value (its code's value, as ReadUsbCPrioritization gives it).</summary>
        public static CliStatusCode WriteUsbCPrioritization(MonitorInfo info, CliCmd cmd)
        {
            return TryParseNumber(cmd?.GetNthParam(0), false, out int value) && value != 0xF8FF ? Write(info, VcpTypes.KVM, value) : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>The speakers on or off (audio mute, VCP 8D: 2 unmuted, 1 muted).</summary>
        public static CliStatusCode Speaker(MonitorInfo info, CliCmd cmd)
        {
            return TryParseOnOff(cmd?.GetNthParam(0), out bool on) ? Write(info, VcpTypes.AudioMuteOrScreenBlank, on ? 2 : 1) : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>The microphone: no line of the first commit gives its code.</summary>
        public static CliStatusCode Microphone(MonitorInfo info, CliCmd cmd)
        {
            return Unknown(info, cmd);
        }

        public static CliStatusCode SpeakerMicrophone(MonitorInfo info, CliCmd cmd)
        {
            return Unknown(info, cmd);
        }

        public static CliStatusCode WriteAudioProfile(MonitorInfo info, CliCmd cmd)
        {
            return Unknown(info, cmd);
        }

        /// <summary>Power Nap (VCP F7): ON dims into sleep (5), OFF (1).</summary>
        public static CliStatusCode PowerNap(MonitorInfo info, CliCmd cmd)
        {
            return TryParseOnOff(cmd?.GetNthParam(0), out bool on) ? Write(info, VcpTypes.DisplaySleepLevel, on ? 5 : 1) : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>ON: the monitors' colour profiles are installed now and kept weekly; OFF: no weekly refresh.</summary>
        public static CliStatusCode ColorManagement(MonitorInfo info, CliCmd cmd)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!TryParseOnOff(cmd?.GetNthParam(0), out bool on))
                return CliStatusCode.ECG2_InvalidParameter;
            if (on)
            {
                BackGroundWorker.ClassColorManagementService.RegisterTimer();
                new DDMextension.Utility.ColorManagement.ColorManagement().MonitorDetectFinish();
            }
            else
            {
                BackGroundWorker.ClassColorManagementService.UnregisterTimer();
            }
            return CliStatusCode.Success;
        }

        /// <summary>Locking the rotation: no line of the first commit gives how.</summary>
        public static CliStatusCode LockRotate(CliCmd cmd)
        {
            return TryParseOnOff(cmd?.GetNthParam(0), out _) ? CliStatusCode.OtherFailure : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>The monitors' USB passthrough: no line of the first commit gives its code.</summary>
        public static CliStatusCode USBPassthrough(CliCmd cmd)
        {
            return TryParseOnOff(cmd?.GetNthParam(0), out _) ? CliStatusCode.OtherFailure : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>Sends a DDC/CI packet that has no reply (opcode and data, hex).</summary>
        public static CliStatusCode DebugWrite(MonitorInfo info, CliCmd cmd)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!TryBuildPacket(cmd, out byte[] packet))
                return CliStatusCode.ECG2_InvalidParameter;
            return Result(ClassVcpEngine.SDKSetDDCCI(ref info, packet, (byte)packet.Length) == (int)BST_SDK_STATUS.BST_SDK_STATUS_OK);
        }

        #endregion

        #region Windows' display of the monitor

        /// <summary>-Res WIDTHxHEIGHT.</summary>
        public static CliStatusCode WriteResolution(MonitorInfo info, CliCmd cmd)
        {
            return TryParseResolution(Param(cmd, "Res"), out int width, out int height) ? Display(info, MISCLibrary.WriteResolution(info, width, height)) : CliStatusCode.ECG2_InvalidParameter;
        }

        /// <summary>-RR the refresh rate (Hz).</summary>
        public static CliStatusCode WriteRefreshRate(MonitorInfo info, CliCmd cmd)
        {
            return TryParseNumber(Param(cmd, "RR"), false, out int rate) && rate > 0 ? Display(info, MISCLibrary.WriteRefreshRate(info, rate)) : CliStatusCode.ECG2_InvalidParameter;
        }

        public static CliStatusCode WriteResolutionRefreshRate(MonitorInfo info, CliCmd cmd)
        {
            if (!TryParseResolution(Param(cmd, "Res"), out int width, out int height) || !TryParseNumber(Param(cmd, "RR", 1), false, out int rate) || rate <= 0)
                return CliStatusCode.ECG2_InvalidParameter;
            return Display(info, MISCLibrary.ChangeDisplayMode(info, mode => WithMode(mode, width, height, rate)));
        }

        /// <summary>The resolution and refresh rate the monitor prefers (its EDID's first timing).</summary>
        public static CliStatusCode WriteOptimalResolution(MonitorInfo info)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!new EDIDParser().GetPreferredTiming(info.edid, out int width, out int height, out int rate))
                return CliStatusCode.ExecuteFailure;
            return Display(info, MISCLibrary.ChangeDisplayMode(info, mode => WithMode(mode, width, height, rate)));
        }

        /// <summary>Turns Windows' display and the OSD: 0, 90, 180, 270, Landscape or Portrait.</summary>
        public static CliStatusCode Rotate(MonitorInfo info, CliCmd cmd)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            string angle = Param(cmd, "Orientation") ?? "";
            int degrees = string.Equals(angle, "Landscape", StringComparison.OrdinalIgnoreCase) ? 0
                : string.Equals(angle, "Portrait", StringComparison.OrdinalIgnoreCase) ? 90
                : TryParseNumber(angle, false, out int given) ? given : -1;
            if (degrees < 0 || degrees > 270 || degrees % 90 != 0)
                return CliStatusCode.ECG2_InvalidParameter;
            int rotation = (int)DisplayConfigRotation.Identity + degrees / 90;
            CLI cli = new CLI();
            if (!cli.WriteOSOrientation(info, rotation, true))
                return CliStatusCode.ExecuteFailure;
            cli.RotateOSD(info, rotation);
            return CliStatusCode.Success;
        }

        #endregion

        private static CliStatusCode Result(bool ok)
        {
            return ok ? CliStatusCode.Success : CliStatusCode.ExecuteFailure;
        }

        private static CliStatusCode Display(MonitorInfo info, bool ok)
        {
            return info == null ? CliStatusCode.INVALID_MONITOR_OR_INDEX : Result(ok);
        }

        private static CliStatusCode Unknown(MonitorInfo info, CliCmd cmd)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            Logger.LogLine(LogLevel.ERROR, $"[CliCmdHandler] {cmd?.Cmd}: no VCP code known for it");
            return CliStatusCode.OtherFailure;
        }

        private static CliStatusCode Read(MonitorInfo info, VcpTypes code, out int now, out int max)
        {
            now = max = 0;
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            return Result(CLI.GetVCP(info, code, ref now, ref max));
        }

        private static CliStatusCode ReadValue(MonitorInfo info, VcpTypes code, out string rsp)
        {
            CliStatusCode status = Read(info, code, out int now, out int max);
            rsp = now.ToString();
            return status;
        }

        /// <summary>Writes the value; the engine then passes the change on (UI, monitors in sync).</summary>
        private static CliStatusCode Write(MonitorInfo info, VcpTypes code, int value)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!CLI.SetVCP(info, code, value))
                return CliStatusCode.ExecuteFailure;
            ApplicationStartUp.worker.OnVcpStatusChange(MISCEX.GetMonitorIndex(info), TargetJob.TargetAll, code, value, info.GetVCPValue(code).Max);
            return CliStatusCode.Success;
        }

        /// <summary>-STEP (or the value) within 0 and the code's maximum.</summary>
        private static CliStatusCode WriteLevel(MonitorInfo info, CliCmd cmd, VcpTypes code)
        {
            if (!TryParseNumber(Param(cmd, "STEP"), false, out int value) || value < 0)
                return CliStatusCode.ECG2_InvalidParameter;
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            int max = info.GetVCPValue(code).Max;
            return Write(info, code, max > 0 ? Math.Min(value, max) : value);
        }

        private static CliStatusCode Step(MonitorInfo info, CliCmd cmd, int direction)
        {
            if (!TryGetCode(cmd, out byte code) || !TryParseNumber(Param(cmd, "STEP", 1), false, out int step) || step < 0)
                return CliStatusCode.ECG2_InvalidParameter;
            CliStatusCode status = Read(info, (VcpTypes)code, out int now, out int max);
            return status != CliStatusCode.Success ? status : Write(info, (VcpTypes)code, Math.Clamp(now + direction * step, 0, Math.Max(max, 0)));
        }

        private static CliStatusCode Als(MonitorInfo info, CliCmd cmd, Action<bool> set)
        {
            if (info == null)
                return CliStatusCode.INVALID_MONITOR_OR_INDEX;
            if (!TryParseOnOff(cmd?.GetNthParam(0), out bool on))
                return CliStatusCode.ECG2_InvalidParameter;
            if (!info.CapsDataMap.ContainsKey(((byte)VcpTypes.VcpALS).ToString("X2")))
                return CliStatusCode.OtherFailure;
            set(on);
            return CliStatusCode.Success;
        }

        /// <summary>-CN: a VCP code, hex.</summary>
        private static bool TryGetCode(CliCmd cmd, out byte code)
        {
            code = 0;
            if (!TryParseNumber(Param(cmd, "CN"), true, out int value) || value < 0 || value > 0xFF)
                return false;
            code = (byte)value;
            return true;
        }

        /// <summary>A DDC/CI request from its opcode and data (hex): host address, length, payload, checksum.</summary>
        private static bool TryBuildPacket(CliCmd cmd, out byte[] packet)
        {
            packet = null;
            List<byte> payload = new List<byte>();
            foreach (string text in cmd?.Params ?? new List<string>())
            {
                if (!TryParseNumber(text, true, out int value) || value < 0 || value > 0xFF)
                    return false;
                payload.Add((byte)value);
            }
            if (payload.Count == 0 || payload.Count > 32)
                return false;
            packet = new byte[payload.Count + 3];
            packet[0] = 0x51;
            packet[1] = (byte)(0x80 | payload.Count);
            payload.CopyTo(packet, 2);
            byte checksum = 0x6E;
            for (int i = 0; i < packet.Length - 1; i++)
                checksum ^= packet[i];
            packet[packet.Length - 1] = checksum;
            return true;
        }

        /// <summary>An input by name (InputSelectName) or number, in the PxP fields' numbering.</summary>
        private static bool TryGetInput(string text, out int input)
        {
            input = 0;
            if (Enum.TryParse(text, true, out InputSelectStructure.InputSelectName name) && !int.TryParse(text, out _))
                input = (int)name;
            else if (!TryParseNumber(text, false, out input))
                return false;
            return input > 0 && Enum.IsDefined((InputSelectStructure.InputSelectName)input);
        }

        /// <summary>The input select value (VCP 60) of an input: USB-C 1-4 are 10-13 there.</summary>
        private static int InputSelectValue(int input)
        {
            int usbc = input - (int)InputSelectStructure.InputSelectName.USBC1;
            return usbc >= 0 && usbc < 4 ? 10 + usbc : input;
        }

        private static string InputName(int inputSelect)
        {
            int input = inputSelect >= 10 && inputSelect <= 13 ? inputSelect - 10 + (int)InputSelectStructure.InputSelectName.USBC1 : inputSelect;
            return Enum.IsDefined((InputSelectStructure.InputSelectName)input) ? ((InputSelectStructure.InputSelectName)input).ToString() : inputSelect.ToString();
        }

        private static string ServiceTagOf(MonitorInfo info)
        {
            return string.IsNullOrEmpty(info?.ServiceTag) ? new EDIDParser().GetServiceTag(info?.edid) : info.ServiceTag;
        }

        private static bool TryParseResolution(string text, out int width, out int height)
        {
            width = height = 0;
            string[] parts = (text ?? "").ToLowerInvariant().Split('x');
            return parts.Length == 2 && int.TryParse(parts[0], out width) && int.TryParse(parts[1], out height) && width > 0 && height > 0;
        }

        private static NativeStructures.DEVMODE WithMode(NativeStructures.DEVMODE mode, int width, int height, int rate)
        {
            mode.dmPelsWidth = width;
            mode.dmPelsHeight = height;
            mode.dmDisplayFrequency = rate;
            mode.dmFields = DM_PELSWIDTH | DM_PELSHEIGHT | DM_DISPLAYFREQUENCY;
            return mode;
        }

        private static string ModeText(NativeStructures.DEVMODE mode)
        {
            return $"{mode.dmPelsWidth}x{mode.dmPelsHeight}@{mode.dmDisplayFrequency}";
        }

        private const uint DM_PELSWIDTH = 0x80000, DM_PELSHEIGHT = 0x100000, DM_DISPLAYFREQUENCY = 0x400000;
        private static readonly IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);
        private const uint WM_SYSCOMMAND = 0x0112;
        private static readonly IntPtr SC_MONITORPOWER = new IntPtr(0xF170);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
    }
}
