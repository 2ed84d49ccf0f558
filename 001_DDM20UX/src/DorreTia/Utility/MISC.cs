using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using DDMextension.Utility;
using DDM2._0_UX.UIComponent;
using DDM2._0_UX.UI.UIComponent;
using DDM2._0_UX.UI;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using ModernWpf;
using ModernWpf.Controls;
using ModernWpf.Controls.Primitives;
using System.Windows.Threading;
using DDM2._0_UX.ViewPage;
using Rectangle = System.Drawing.Rectangle;

namespace DDM2._0_UX.DorreTia.Utility
{
    class MISC
    {
        private const string TAG = "MISC";
        private static System.Windows.Forms.SaveFileDialog sfd { get; set; }
        private static System.Windows.Forms.OpenFileDialog ofd { get; set; }
        public static void sendHotkeyFocusChanged2Winform(bool bFocus, HotkeyFunTable type = HotkeyFunTable.none)
        {
            global::DorreTia.Communication.ClassMessage.sendMessage2Winform(TargetJob.WINFORM_OPERA_TRAY, 0, bFocus ? 1 : 0, type);
        }

        public static void sendHotkeyUnregistry2Winform(global::DorreTia.UISetting.HotkeyWinform WinHK, int param2 = 0)
        {
            int ID = RegisterDDMHotkey.GetWin32ID(WinHK);
            if (ID != 0)
                global::DorreTia.Communication.ClassMessage.sendMessage2Winform(TargetJob.WINFORM_TRAY_UNREGISTE, ID, param2);
        }


        /// <summary>
        /// Returns true when no monitor info is available, so callers treat an unknown screen as a
        /// large one.
        /// </summary>
        public bool isScreenSizeInchLargeThan(int inch)
        {
            bool bRtn = true;
            MonitorInfo info = MISCEX.GetMonitorInfo();
            if (info != null)
            {
                bRtn = MonitorCategoryTable.GetScreenSize(info.name) > inch;
            }
            return bRtn;
        }

        public bool isMonitorSupportUSBUpStream()
        {
            bool rtn = false;
            DDMHandler handler = DDMHandler.GetInstance();
            MonitorInfo[] infos = handler?.monitorInfos;
            int? index = handler?.iCurrMonitorIndex;

            // A null handler leaves index null. The lifted comparisons then come out false, so the
            // array is never indexed.
            if (index >= 0 && infos != null && infos.Length > index)
            {
                MonitorInfo info = infos[index.Value];
                if (info.CapsDataMap.ContainsKey("E7"))
                {
                    List<string> list = info.CapsDataMap["E7"];
                    if (list.Count > 0)
                    {
                        rtn = true;
                    }
                }
            }
            return rtn;
        }

        public bool isMonitorSupportNetworkKVM()
        {
            bool rtn = false;

            string SN = MonitorCategoryTable.GetModelType("");
            DDMHandler handler = DDMHandler.GetInstance();
            MonitorInfo[] infos = handler?.monitorInfos;
            int? index = handler?.iCurrMonitorIndex;

            // When the feature is switched off, this returns false before any capability check is
            // made.
            if (!DDMNetworkKVMSettings.isNetworkKVMEnable())
                return false;

            if (index >= 0 && infos != null && infos.Length > index)
            {
                MonitorInfo info = infos[index.Value];

                return MISCLibrary.NetworkKVMDetectionLogicWithC6(info.name, info.CapsDataMap);
            }

            return rtn;
        }

        public bool isMonitorSupportPxP(MonitorInfo info = null)
        {
            bool bRtn = false;
            if (info==null)
            {
                info = MISCEX.GetMonitorInfo();
            }
            if (info == null)
                return false;

            if (info.CapsDataMap.ContainsKey("E9"))
            {
                // Works on a copy so that removing entries does not change the monitor's shared
                // capability map.
                List<string> list = new List<string>(info.CapsDataMap["E9"]);
                // Codes "00", "01" and "02" do not count as picture-by-picture or
                // picture-in-picture modes. Any other code left over means support.
                list.Remove("00");
                list.Remove("01");
                list.Remove("02");

                if (list.Count > 0)
                {
                    bRtn = true;
                }
            }

            return bRtn;
        }

        public bool isMonitorSupportPIP()
        {
            bool bRtn = false;
            MonitorInfo info = MISCEX.GetMonitorInfo();
            if (info == null)
                return false;

            if (info.CapsDataMap.ContainsKey("E9"))
            {
                List<string> list = info.CapsDataMap["E9"];

                if (list.Contains("21") || list.Contains("22"))
                {
                    bRtn = true;
                }
            }

            return bRtn;
        }

        public bool isMonitorSupportPBP()
        {
            bool bRtn = false;
            MonitorInfo info = MISCEX.GetMonitorInfo();
            if (info == null)
                return false;

            if (info.CapsDataMap.ContainsKey("E9"))
            {
                List<string> list = info.CapsDataMap["E9"];
                foreach (string var in list)
                {
                    // This is an ordinal-style string compare of two-digit hex codes, so it is
                    // only right while every code has the same length and case. Any code from "23"
                    // up counts.
                    if (var.CompareTo("23") >= 0)
                    {
                        bRtn = true;
                        break;
                    }
                }
            }

            return bRtn;
        }

        public bool isMonitorSupportPIPPosision()
        {
            bool bRtn = false;
            MonitorInfo info = MISCEX.GetMonitorInfo();
            if (info == null)
                return false;

            if (info.CapsDataMap.ContainsKey("E9"))
            {
                List<string> list = info.CapsDataMap["E9"];
                if (list.Contains("02"))
                {
                    bRtn = true;
                }
            }

            return bRtn;
        }

        public bool isMonitorSupportPBP2Split() 
        {
            bool bRtn = false;
            MonitorInfo info = MISCEX.GetMonitorInfo();
            if (info == null)
                return false;

            if (info.CapsDataMap.ContainsKey("E9"))
            {
                List<string> list = info.CapsDataMap["E9"];
                foreach (string var in list)
                {                   
                    // Only codes from "23" to "2F" count as a two-way split. The loop keeps going
                    // after a match, which changes nothing because the result can only turn true.
                    if (var.CompareTo("23") >= 0 && var.CompareTo("2F")<=0)
                    {
                        bRtn = true;
                    }
                }
            }
            return bRtn;
        }

        public bool isMonitorSupportAudio()
        {
            bool bRtn = false;
            MonitorInfo info = MISCEX.GetMonitorInfo();
            if (info == null)
                return false;

            if (info.IsMonitorSupportAudioProfiles)
            {
                bRtn = true;
            }

            return bRtn;
        }

        public bool isMonitorSupportUnderScan(int F1 = int.MinValue)
        {
            bool bUnderscan = false;
            // Stays 0 when there is no current monitor, which the bit test below turns into false.
            int values = 0;

            // Both int.MinValue (the default) and 0 mean no value was passed, so the value is read
            // from the current monitor instead. A real value of 0 cannot be passed in through F1.
            if (F1 == int.MinValue || F1 == 0)
            {
                DDMHandler handler = DDMHandler.GetInstance();
                MonitorInfo[] infos = handler?.monitorInfos;
                int? index = handler?.iCurrMonitorIndex;

                if (index >= 0 && infos != null && infos.Length > index)
                {
                    
                    MonitorInfo info = infos[index.Value];
                    
                    int maxValue = 0;
                    

                    MISCEX.GetVCP(info, VcpTypes.ApplyScalingMode, ref values, ref maxValue);
                }
            }
            else
            {
                values = F1;
            }

            // Bits 4-5 of the scaling-mode value decide underscan; only the value 2 in those bits
            // counts. Example: 0x20 gives (0x20 >> 4) & 3 = 2, so true; 0x30 gives 3, so false.
            values = (values >> 4) & 0x03;
            bUnderscan = (values == 0x02) ? true : false;

            return bUnderscan;
        }

        public bool isCapabilityStringContainKey(string key)
        {
            bool bRtn = false;
            DDMHandler handler = DDMHandler.GetInstance(); 
            MonitorInfo[] infos = handler?.monitorInfos;
            int? index = handler?.iCurrMonitorIndex;
            if (index >= 0 && infos != null && infos.Length > index)
            {
                MonitorInfo info = infos[index.Value];
                if (info.CapsDataMap.ContainsKey(key))
                {
                    bRtn = true;
                }
            }
            return bRtn;
        }
        public bool isCapabilityStringContainVCPTypes(VcpTypes t) 
        {
            int a = (int)t;
            // The capability map is keyed by upper-case hex with no leading zero, so for example
            // 0xE7 becomes "E7" and 0x60 becomes "60".
            string key = a.ToString("X");
            return isCapabilityStringContainKey(key);
        }

        /// <summary>
        /// Input IDs 25 to 30 count as USB ports. All other IDs do not.
        /// </summary>
        public bool isInputEqualUSBport(int inputID)
        {
            switch (inputID)
            {
                case 25:
                case 26:
                case 27:
                case 28:
                case 29:
                case 30:
                    return true;
                default:
                    return false;
            }
        }

        public void showReadyInfo2Notify()
        {
            if (NotifyIconHandler.status == MainBackgroundStatus.Ready)
            {
                try
                {
                    DDMHandler handler = DDMHandler.GetInstance();
                    if (handler.monitorInfos != null)
                    {
                        try
                        {
                            string result = "";
                            for (int i = 0; i < handler.monitorInfos.Length; i++)
                            {
                                string modelname = handler.monitorInfos[i].name;
                                int ColorPresetMode = handler.monitorInfos[i].ColorInfos.PresetMode;
                                string LocalizationString = "";
                                // A preset mode of -1 means the monitor is busy. It must be
                                // checked before the mode is used as a table index.
                                if(ColorPresetMode == -1)
                                {
                                    LocalizationString = " - " + MISCEX.getLocalizationStr("Busy");
                                }
                                else if (handler.monitorInfos[i].bLimitedSW == LimitedSWType.FULL)
                                {
                                    // Without HDR support or with HDR off, the name comes from the
                                    // VCPE2 table and may be adjusted for the model. Otherwise it
                                    // comes from the VCPF4 table.
                                    if (!handler.monitorInfos[i].ColorInfos.bSupportSHDR || !handler.monitorInfos[i].ColorInfos.bHDROn)
                                    {
                                        LocalizationString = ColorPresetModeStruct.VCPE2[ColorPresetMode];
                                        ColorPresetModeStruct.CheckSpecialCase(modelname, ref LocalizationString, handler.monitorInfos[i].ColorArray);
                                        string SpecialCaseString = MISCEX.getLocalizationStr(LocalizationString);
                                        LocalizationString = " - " + SpecialCaseString;
                                    }
                                    else
                                    {
                                        LocalizationString = ColorPresetModeStruct.VCPF4[ColorPresetMode];
                                        string SpecialCaseString = MISCEX.getLocalizationStr(LocalizationString);
                                        LocalizationString = " - " + SpecialCaseString;
                                    }
                                }
                                string prefix = MonitorCategoryTable.Getprefix(handler.monitorInfos[i].name);
                                result = result + (i + 1).ToString() + ". " + prefix + LocalizationString + "\n";
                            }
                            // Drops the trailing newline. An empty monitor array leaves result
                            // empty, so Substring throws and the catch skips the status update.
                            result = result.Substring(0, result.Length - 1);
                            if (handler.monitorInfos.Length == 1)
                            {
                                // With a single monitor, the "1. " numbering is removed from the
                                // tray text.
                                result = result.Replace("1. ", "");
                            }
                            MainBackgroundStatus st = MainBackgroundStatus.Ready;
                            NotifyIconHandler.GetInstance().changeStatus(st, result);
                        }
                        catch (Exception) { }
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Returns the supported inputs in ascending order. The list from the parser is sorted in
        /// place.
        /// </summary>
        public List<int> getParseSupportInputList()
        {
            List<int> list = parseSupportInputList();
            list.Sort();

            return list;
        }
        public List<int> parseSupportInputList()
        {
            MonitorInfo info = MISCEX.GetMonitorInfo();

            return MISCLibrary.parseSupportInputList(info);
        }

        public List<int> getSupportInputListSortedByGroup()
        {
            List<int> supportedList = getParseSupportInputList();
            return InputSelectStructure.getSupportInputListSortedByGroup(supportedList);
        }



        public List<USBUpstreamPort> parseSupportUSBUpstreamPortList()
        {
            List<USBUpstreamPort> result = new List<USBUpstreamPort>();
            try
            {
                MonitorInfo info = MISCEX.GetMonitorInfo();
                if (info == null)
                    return result;

                string cabinity = info.CapabilityString;

                // If "E7(" is missing, IndexOf returns -1 and Substring throws. The catch below
                // then returns an empty list rather than failing.
                int startStringIndex = cabinity.IndexOf("E7(", StringComparison.Ordinal);
                int endStringIndex = cabinity.Substring(startStringIndex).IndexOf(")", StringComparison.Ordinal);

                // Skips the three characters of "E7(" and stops before ")". Example: "E7(1 2)"
                // gives "1 2".
                string[] values = cabinity.Substring(startStringIndex + 3, endStringIndex - 3)
                    .Split(" ");

                foreach (string var in values)
                {
                    string value = var.Trim();
                    if (value.Length > 0)
                    {
                        // When VCPEE is present, each listed number is a position in that table
                        // and not a port value. Example: "1" reads VCPEE[1].
                        if (info.VCPEE != null)
                        {
                            int pos = int.Parse(value);
                            value = info.VCPEE[pos].ToString();
                        }
                        // A value that names no USBUpstreamPort throws. The catch then keeps only
                        // the ports that were parsed before it.
                        USBUpstreamPort inputSetting =
                            (USBUpstreamPort)Enum.Parse(typeof(USBUpstreamPort), value);
                        result.Add(inputSetting);
                    }
                }
            }
            catch (Exception e)
            {
                TryCacheLogger.LogLine(string.Format("{0} {1} exception, e = {2}",
                GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return result;
        }

        /// <summary>
        /// The default icon is kept for a theme that is neither dark nor light, or for a name that
        /// matches nothing.
        /// </summary>
        public static Uri getInputBitmapUriByName(string inputName) 
        {
            Uri uri = new Uri("pack://application:,,,/Icon/new.png");
            if(ModernWpf.ThemeManager.Current.ApplicationTheme == ModernWpf.ApplicationTheme.Dark)
            {
                if (inputName.Contains("HDMI"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-hdmi_B.png");
                }
                else if (inputName.Contains("mDP"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-mDP_B.png");
                }
                else if (inputName.Contains("DP"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-dp_B.png");
                }
                else if (inputName.Contains("USB"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-TYPEC_B.png");
                }
                else if (inputName.Contains("DVI"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-DVI_B.png");
                }
                else if (inputName.Contains("VGA"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-VGA_B.png");
                }
                else if (inputName.Contains("Thunderbolt"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-Thunderbolt_B.png");
                }
            }
            else if(ModernWpf.ThemeManager.Current.ApplicationTheme == ModernWpf.ApplicationTheme.Light)
            {
                if (inputName.Contains("HDMI"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-hdmi_W.png");
                }
                else if (inputName.Contains("mDP"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-mDP_W.png");
                }
                else if (inputName.Contains("DP"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-dp_W.png");
                }
                else if (inputName.Contains("USB"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-TYPEC_W.png");
                }
                else if (inputName.Contains("DVI"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-DVI_W.png");
                }
                else if (inputName.Contains("VGA"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-VGA_W.png");
                }
                else if (inputName.Contains("Thunderbolt"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-Thunderbolt_W.png");
                }
            }
            return uri;
        }

        public static Uri getUSBBitmapUriByName(string inputName)
        {
            Uri uri = new Uri("pack://application:,,,/Icon/new.png");
            if (ModernWpf.ThemeManager.Current.ApplicationTheme == ModernWpf.ApplicationTheme.Dark)
            {
                if (inputName.Contains("USB-A"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-mDP_B.png");
                }
                else if (inputName.Contains("USB-B"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-USBB_B.png");
                }
                else if (inputName.Contains("USB-C"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-TYPEC_B.png");
                }
                else if (inputName.Contains("Thunderbolt"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-Thunderbolt_B.png");
                }
            }
            else if (ModernWpf.ThemeManager.Current.ApplicationTheme == ModernWpf.ApplicationTheme.Light)
            {
                if (inputName.Contains("USB-A"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-mDP_W.png");
                }
                else if (inputName.Contains("USB-B"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-USBB_W.png");
                }
                else if (inputName.Contains("USB-C"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-TYPEC_W.png");
                }
                else if (inputName.Contains("Thunderbolt"))
                {
                    uri = new Uri("pack://application:,,,/Icon/P-Thunderbolt_W.png");
                }
            }
            return uri;
        }

        /// <summary>
        /// Queues the work on the UI thread and returns at once. The dialog then shows modally
        /// inside the queued action.
        /// </summary>
        public static void showFullSizeDialog(object o)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                PopupStyleWindow dialog = new()
                {
                    AllowsTransparency = true,
                    WindowStyle = WindowStyle.None,
                    Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0x00, 0, 0, 0)),
                    Content = o
                };
                // Falls back to the basic UI size at the origin when no MainMenu window is open.
                Rectangle basesize = new Rectangle(0, 0, UISetting.BasicUIWidth, UISetting.BasicUIHeight);

                foreach (Window _window in Application.Current.Windows)
                {
                    string type = _window.GetType().Name;
                    if (type.Equals("MainMenu"))
                    {
                        basesize.Width = (int)_window.Width;
                        basesize.Height = (int)_window.Height;
                        basesize.X = (int)_window.Left;
                        basesize.Y = (int)_window.Top;
                        break;
                    }
                }

                System.Windows.Forms.IWin32Window owner = new WindowWrapper(FormHandler.GetInstance()?.GetCurrentShowWindow());

                float curDPI = FormHandler.GetInstance().FullUIForm.curDPI;
                WindowInteropHelper wnd = new WindowInteropHelper(dialog);
                wnd.Owner = owner.Handle;
                WindowInteropHelper interop = new WindowInteropHelper(dialog);
                interop.EnsureHandle();
                IntPtr hwnd = interop.Handle;
                // Only the position is scaled by the DPI factor before the native move. Width and
                // height are passed through unscaled.
                Rectangle rc = new Rectangle((int)(basesize.Left * curDPI), (int)(basesize.Top * curDPI), basesize.Width, basesize.Height);
                NativeMethods.MoveThisWindow(rc, hwnd);

                // The WPF size and position are then set in unscaled units as well.
                dialog.Width = basesize.Width;
                dialog.Height = basesize.Height;
                dialog.Left = basesize.Left;
                dialog.Top = basesize.Top;
                dialog.ShowDialog();
            }));
        }

        /// <summary>
        /// Assumes the handler and a valid current index. An out-of-range index throws here.
        /// </summary>
        public static string GetCurrentModelName()
        {
            DDMHandler handler = DDMHandler.GetInstance();
            MonitorInfo info = handler.monitorInfos[handler.iCurrMonitorIndex];
            return info.name;
        }

        public static string GetCurrentServiceTag()
        {
            DDMHandler handler = DDMHandler.GetInstance();
            MonitorInfo info = handler.monitorInfos[handler.iCurrMonitorIndex];
            EDIDParser _EDIDParser = new EDIDParser();
            return _EDIDParser.GetServiceTag(info.edid);
        }

        /// <summary>
        /// Returns an empty string when the ID has no default name.
        /// </summary>
        public static string GetInputNameDefaultByInputID(int inputID)
        {
            string name = "";
            DDMHandler handler = DDMHandler.GetInstance();
            MonitorInfo info = handler.monitorInfos[handler.iCurrMonitorIndex];

            Dictionary<int, string> inputsDefault = InputSelectStructure.GetInputSourceNameDefault(info);
            if (inputsDefault != null && inputsDefault.ContainsKey(inputID))
            {
                name = inputsDefault[inputID];
            }
            return name;
        }

        /// <summary>
        /// The async lambda makes Invoke return at its first await, so the user's answer is handled
        /// later on the UI thread.
        /// </summary>
        internal static void ShowNotifyUserEnableTelemetryDiaog()
        {
            Application.Current.Dispatcher.Invoke(async () =>
            {
                try
                {
                    // Closes any open content dialog first, because only one ContentDialog can be
                    // shown at a time.
                    ClosePreviousPopup();
                    CustomDialog cd = new CustomDialog();
                    cd.Owner = FormHandler.GetInstance()?.GetCurrentShowWindow();
                    cd.SetContent(LanguageLibrary.FindResourceString("NotifyUserEnableTelemetry"));
                    cd.SetButton((int)CustomDialog.ButtonResult.No, LanguageLibrary.FindResourceString("No"));
                    cd.SetButton((int)CustomDialog.ButtonResult.Yes, LanguageLibrary.FindResourceString("Yes"));
                    cd.SetDefault((int)CustomDialog.ButtonResult.Yes);
                    cd.Parent?.SetValue(System.Windows.Controls.ContentPresenter.ContentProperty, null);
                    Logger.LogLine(LogLevel.DEBUG, "[MISC.ShowNotifyUserEnableTelemetryDiaog] show NotifyUserEnableTelemetry ShowAsync");
                    await cd.ShowAsync();

                    DDMHandler hDDM = DDMHandler.GetInstance();
                    if (hDDM != null)
                    {
                        var th = hDDM.TelemetryHandler;
                        // Closing the dialog without choosing Yes or No leaves the telemetry
                        // setting unchanged.
                        switch (cd.actionIndex)
                        {
                            case (int)CustomDialog.ButtonResult.Yes:
                                th.TelemetryOn(true);
                                break;
                            case (int)CustomDialog.ButtonResult.No:
                                th.TelemetryOff(false);
                                break;
                            default: break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogLine(LogLevel.DEBUG, "[ShowNotifyUserEnableTelemetryDiaog]" + ex.ToString());
                }

            });
        }

        /// <summary>
        /// Counts the inputs listed under code "60". Returns 0 when there is no monitor info or the
        /// code is absent.
        /// </summary>
        internal int GetVideoInputCount(MonitorInfo info = null)
        {
            int count = 0;
            if (info == null)
            {
                info = MISCEX.GetMonitorInfo();
            }
            if (info == null)
                return count;

            try
            {
                if (info.CapsDataMap.ContainsKey("60"))
                {
                    var list = info.CapsDataMap["60"];

                    if (list != null)
                    {
                        return list.Count;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG,
                string.Format("{0} {1} exception, e = {2}",
                GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message));
            }
            return count;
        }

        /// <summary>
        /// Saves the page state and releases the power, tray, toast and startup resources before
        /// the process is killed. Anything placed after Kill never runs.
        /// </summary>
        public static void ExitDDM()
        {
            //save last page and last sub page
            string registryPath = Path.Combine(Registry.CurrentUser.Name, @"SOFTWARE\Torritix\Torritix Display Manager\DDMSettings");
            // Stores the current page as a string and the current sub page as a DWORD under the
            // current user's key.
            Microsoft.Win32.Registry.SetValue(registryPath, "LastPageName", FormHandler.GetInstance().curPageType, RegistryValueKind.String);
            Microsoft.Win32.Registry.SetValue(registryPath, "LastSubPage", FormHandler.GetInstance().curSubPage, RegistryValueKind.DWord);

            PowerStatusNotification.GetInstance().Unregister();

            NotifyIconHandler.GetInstance()?.dispose();
            
            ToastHandler.ClearToast();

            // A first launch told to exit (uninstallexitddm) has no engine yet.
            DDMHandler.AppStartUp?.DisposeEA();

            Process.GetCurrentProcess().Kill();
            Environment.Exit(0);
        }

        /// <summary>
        /// Hides content dialogs in both main forms and, when given, in the extra window.
        /// DialogCloser then runs later on the dispatcher.
        /// </summary>
        public static void ClosePreviousPopup(Window w = null)
        {

            FormHandler fr = FormHandler.GetInstance();
            if (fr != null)
            {
                //close the popup
                ContentDialog popup = MISCLibrary.FindChild<ContentDialog>(fr.FullUIForm);
                if (popup != null)
                {
                    popup.Hide();
                }

                popup = MISCLibrary.FindChild<ContentDialog>(fr.BasicUIForm);
                if (popup != null)
                {
                    popup.Hide();
                }
            }

            //close the second dilog
            if (w != null)
            {
                //close the popup
                ContentDialog popup = MISCLibrary.FindChild<ContentDialog>(w);
                if (popup != null)
                {
                    popup.Hide();
                }
            }

            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                DialogCloser.Execute();
            }));
        }

        public static void CheckHighContrast()
        {
            try
            {
                // In high contrast, backgrounds take the system window brush and lines take the
                // window text brush, so they follow the user's contrast theme.
                if (SystemParameters.HighContrast)
                {
                    #region Windows High Contrast Mode
                    Collection<ResourceDictionary> MergedDictionaries = Application.Current.Resources.MergedDictionaries;
                    for (int i = 0; i < MergedDictionaries.Count; i++)
                    {
                        // Only existing values are replaced here. Keys are never added or removed
                        // while they are being enumerated.
                        foreach (object res in MergedDictionaries[i].Keys)
                        {
                            string ResName = res.ToString();
                            switch (ResName)
                            {
                                #region MSD-14304
                                case "SystemBackgroundColor":
                                case "MenuLauncherBackgroundColor":
                                case "myExpanderBackground":
                                case "SilderBackground":
                                case "AnalyticsPageBackground":
                                case "menuLeftBackground":
                                case "SplashBackground":
                                case "CustomWindowBackground":
                                case "AppsListBackgroundColor":
                                    MergedDictionaries[i][res] = System.Windows.SystemColors.WindowBrush;
                                    break;

                                case "SplitLineColor":
                                case "AppsListBorderColor":
                                    MergedDictionaries[i][res] = System.Windows.SystemColors.WindowTextBrush;
                                    break;
                                    #endregion
                            }
                        }
                    }
                    #endregion
                }
                else
                {
                    #region Windows default Theme
                    Collection<ResourceDictionary> MergedDictionaries = Application.Current.Resources.MergedDictionaries;
                    for (int i = 0; i < MergedDictionaries.Count; i++)
                    {
                        foreach (object res in MergedDictionaries[i].Keys)
                        {
                            string ResName = res.ToString();
                            switch (ResName)
                            {
                                #region MSD-14304
                                case "SystemBackgroundColor":
                                    MergedDictionaries[i][res] = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#191919"));
                                    break;

                                case "MenuLauncherBackgroundColor":
                                case "SplashBackground":
                                    MergedDictionaries[i][res] = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#282D32"));
                                    break;

                                case "myExpanderBackground":
                                    MergedDictionaries[i][res] = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#22252a"));
                                    break;

                                case "SilderBackground":
                                case "CustomWindowBackground":
                                    MergedDictionaries[i][res] = Brushes.Black;
                                    break;

                                case "AnalyticsPageBackground":
                                    MergedDictionaries[i][res] = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#2f2f2f"));
                                    break;

                                case "menuLeftBackground":
                                    MergedDictionaries[i][res] = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#2A2A2A"));
                                    break;

                                case "SplitLineColor":
                                    MergedDictionaries[i][res] = Brushes.White;
                                    break;

                                case "AppsListBackgroundColor":
                                    MergedDictionaries[i][res] = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#282D32"));
                                    break;

                                case "AppsListBorderColor":
                                    MergedDictionaries[i][res] = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#4E4E4E"));
                                    break;
                                    #endregion
                            }
                        }
                    }

                    ThemeManager.Current.AccentColor = (System.Windows.Media.Color)ColorConverter.ConvertFromString("#FF0078D7");
                    #endregion
                }
            }
            catch (Exception e) 
            {
                Logger.LogLine(LogLevel.DEBUG, "[CheckHighContrast] error:" + e.ToString());
            }
        }

        /// <summary>
        /// In high contrast, the system window brush is used and the given colour is ignored.
        /// </summary>
        public static SolidColorBrush GetCustomWindowProperBackground(System.Windows.Media.Color _normalColor)
        {
            if (SystemParameters.HighContrast)
                return SystemColors.WindowBrush;
            else
                return new SolidColorBrush(_normalColor);
        }

        /// <summary>
        /// Splits the second word into single characters and two-digit groups, joined by spaces.
        /// Example: "Model U2723QE" gives "Model U 27 23 Q E " with a trailing space. A name with
        /// no space is returned unchanged.
        /// </summary>
        public static string GetNarratorModelName(string modelName)
        {
            string name;
            string modelNam = string.Empty;
            string[] res = modelName.Split();

            if (res.Length < 2)
            {
                return modelName;
            }
            else
            {
                char[] mod = res[1].ToCharArray();
                for (int i = 0; i < mod.Length; i++)
                {
                    if (Char.IsDigit(mod[i]))
                    {
                        // At most two digits stay together. Example: "2723" becomes "27 23 " and
                        // not "2723 ".
                        if (i + 1 < mod.Length && Char.IsDigit(mod[i + 1]))
                        {
                            modelNam += new string(mod, i, 2) + " ";
                            i++;
                        }
                        else
                        {
                            modelNam += mod[i] + " ";
                        }
                    }
                    else
                    {
                        modelNam += mod[i] + " ";
                    }
                }
                name = res[0] + " " + modelNam;

                return name;
            }
        } 
        /// <summary>
        /// Walks the template by fixed child positions, so it depends on the ModernWpf
        /// AutoSuggestBox template. A change to the template makes these casts or indexes throw.
        /// </summary>
        public static void SetSuggestionBoxCustom(DependencyObject _object)
        {
            #region Auto-suggestion box
            FrameworkElement child1 = (FrameworkElement)VisualTreeHelper.GetChild(_object, 0);
            TextBox textBox = (TextBox)child1.FindName("TextBox");
            textBox.SetResourceReference(AutomationProperties.NameProperty, "Search");
            FrameworkElement child2 = (FrameworkElement)VisualTreeHelper.GetChild(textBox, 0);
            FrameworkElement child3 = (FrameworkElement)VisualTreeHelper.GetChild(child2, 3);
            FrameworkElement child4 = (FrameworkElement)VisualTreeHelper.GetChild(child3, 0);
            FrameworkElement child5 = (FrameworkElement)VisualTreeHelper.GetChild(child4, 0);
            child5?.SetValue(System.Windows.Documents.TextElement.ForegroundProperty, System.Windows.Media.Brushes.Black);
            FrameworkElement rct = (FrameworkElement)VisualTreeHelper.GetChild(child2, 5);
            rct?.SetValue(Control.ForegroundProperty, (SolidColorBrush)new BrushConverter().ConvertFromString("#FF0078D7"));
            FrameworkElement selectedBorder = (FrameworkElement)VisualTreeHelper.GetChild(child2, 4);
            selectedBorder?.SetValue(UIElement.VisibilityProperty, Visibility.Hidden);
            #endregion
        }
        public static void SetDeleteButtonOfSuggestionBox(DependencyObject _object, bool _isShow)
        {
            // Queued on the dispatcher so the template parts exist before the tree walk begins.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                #region Auto-suggestion box
                FrameworkElement child1 = (FrameworkElement)VisualTreeHelper.GetChild(_object, 0);
                TextBox textBox = (TextBox)child1.FindName("TextBox");
                FrameworkElement child2 = (FrameworkElement)VisualTreeHelper.GetChild(textBox, 0);
                FrameworkElement child3 = (FrameworkElement)VisualTreeHelper.GetChild(child2, 4);
                FrameworkElement child4 = (FrameworkElement)VisualTreeHelper.GetChild(child3, 0);
                FrameworkElement child5 = (FrameworkElement)VisualTreeHelper.GetChild(child4, 0);
                // The delete button is hidden by making its foreground transparent. It is not
                // collapsed.
                if (_isShow)
                    child5?.SetValue(Control.ForegroundProperty, (SolidColorBrush)new BrushConverter().ConvertFromString("#FF0078D7"));
                else
                    child5?.SetValue(Control.ForegroundProperty, System.Windows.Media.Brushes.Transparent);
                #endregion
            }));
        }
        public static void SetSuggestionBoxPopClick(DependencyObject _object, bool _isEnable)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                #region listbox of Auto-suggestion box
              
                FrameworkElement child1 = (FrameworkElement)VisualTreeHelper.GetChild(_object, 0);
                Popup suggestionsPopup = (Popup)child1.FindName("SuggestionsPopup");     
                Border suggestionsContainer = (Border)suggestionsPopup.FindName("SuggestionsContainer");
                AutoSuggestBoxListView suggestionsList = (AutoSuggestBoxListView)suggestionsContainer.FindName("SuggestionsList");               
                suggestionsList.IsEnabled = _isEnable;
                #endregion
            }));
        }

        /// <summary>
        /// Hides one template part and sets another to 15 by 15. Both are found by fixed child
        /// positions in the slider template.
        /// </summary>
        public static void SetSchSliderInSettings(DependencyObject _object)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                #region Scheduler placeholder slider
                FrameworkElement child1 = (FrameworkElement)VisualTreeHelper.GetChild(_object, 0);
                Grid SliderContainer = (Grid)child1.FindName("SliderContainer");
                FrameworkElement child2 = (FrameworkElement)VisualTreeHelper.GetChild(SliderContainer, 0);
                FrameworkElement child3 = (FrameworkElement)VisualTreeHelper.GetChild(child2, 1);
                child3.Visibility = System.Windows.Visibility.Collapsed;

                FrameworkElement child4 = (FrameworkElement)VisualTreeHelper.GetChild(child2, 4);
                FrameworkElement child5 = (FrameworkElement)VisualTreeHelper.GetChild(child4, 2);
                child5.Width = 15;
                child5.Height = 15;
                #endregion
            }));
        }

        public static Window InitCustomWindowForShowDialog(String _tag, int _tabIndex = -1)
        {
            // A DPI of -1 means the full UI has not measured yet, so it is shown hidden once to
            // get a value.
            float curDPI = FormHandler.GetInstance().FullUIForm.curDPI;
            if (curDPI == -1)
            {
                FormHandler.GetInstance().FullUIForm.FullUIShow(false);
                curDPI = FormHandler.GetInstance().FullUIForm.curDPI;
            }

            // A blank Window stands in when no owner is found, so the dialog takes that window's
            // default size and position.
            Window owner = new Window();
            CustomWindow dialog = new CustomWindow();
            Rectangle basesize = new Rectangle(0, 0, UISetting.BasicUIWidth, UISetting.BasicUIHeight);

            // These pages open over an already owned CustomWindow. All others are placed over
            // MainMenu.
            switch (_tag)
            {
                case "AnalyticsPage":
                case "ThirdPartyLicensesPage":
                case "NetworkKvmEnterPinPage2":
                    foreach (Window _window in Application.Current.Windows)
                    {
                        string type = _window.GetType().Name;
                        if (type.Equals("CustomWindow") && _window.Owner != null)
                        {
                            basesize.Width = (int)_window.Width;
                            basesize.Height = (int)_window.Height;
                            basesize.X = (int)_window.Left;
                            basesize.Y = (int)_window.Top;
                            dialog.Owner = _window;
                            owner = _window;
                            break;
                        }
                    }
                    break;
                default:
                    foreach (Window _window in Application.Current.Windows)
                    {
                        string type = _window.GetType().Name;
                        if (type.Equals("MainMenu"))
                        {
                            basesize.Width = (int)_window.Width;
                            basesize.Height = (int)_window.Height;
                            basesize.X = (int)_window.Left;
                            basesize.Y = (int)_window.Top;
                            dialog.Owner = _window;
                            owner = _window;
                            break;
                        }
                    }
                    break;

            }
            switch (_tag)
            {
                case "AnalyticsPage":
                    {
                        AnalyticsPage page = new AnalyticsPage(dialog);

                        dialog.PageContent = page;
                        dialog.Background = GetCustomWindowProperBackground(Color.FromArgb(0xFF, 0x2F, 0x2F, 0x2F));
                        dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "Setting");
                        break;
                    }

                case "HelpPage":
                    dialog.Tag = "HelpPage";
                    dialog.PageContent = new HelpPage();
                    dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "OpenHelp");
                    break;
                case "SettingPage":
                    dialog.PageContent = new DDM2._0_UX.ViewPage.SettingPage(_tabIndex, dialog);
                    dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "Setting");
                    break;
                case "ApplicationList":
                    dialog.Background = GetCustomWindowProperBackground(Color.FromArgb(0xFF, 0x00, 0x00, 0x00));
                    dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "AppList");
                    break;

                case "ThirdPartyLicensesPage":
                    dialog.Tag = "ThirdPartyLicensesPage";
                    dialog.PageContent = new ThirdPartyLicensesPage(dialog);
                    dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "ThirdPartyLicenses");
                    break;


                // These cases only set the visibility, background and narrator text. The caller
                // must supply the content.
                case "KVMConfigureScreenPage":
                    {
                        dialog.UserControlContentVisibility = Visibility.Visible;
                        dialog.PageContentVisibility = Visibility.Collapsed;
                        dialog.Background = GetCustomWindowProperBackground(Color.FromArgb(0xFF, 0x19, 0x19, 0x19));
                        dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "KVMConfigureScreen");
                        break;
                    }
             
                case "MenuLauncherConfigPage":
                    dialog.PageContent = new MenuLauncherConfigPage();
                    dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "MLauncherConfigScript");
                    break;
                case "NetworkKvmSettingPage":
                    {
                        dialog.UserControlContentVisibility = Visibility.Visible;
                        dialog.PageContentVisibility = Visibility.Collapsed;
                        dialog.Background = GetCustomWindowProperBackground(Color.FromArgb(0xFF, 0x19, 0x19, 0x19));
                        dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "KVMSetting");
                        break;
                    }
                case "NetworkKvmConfigureScreenPage":
                    {
                        dialog.UserControlContentVisibility = Visibility.Collapsed;
                        dialog.PageContentVisibility = Visibility.Visible;
                        dialog.Background = GetCustomWindowProperBackground(Color.FromArgb(0xFF, 0x19, 0x19, 0x19));
                        dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "KVMConfigureScreen");
                        break;
                    }

                case "NetworkKvmAddPCPage":
                    {
                        dialog.Background = GetCustomWindowProperBackground(Color.FromArgb(0xFF, 0x28, 0x2D, 0x32));
                        dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "NetworkKVMAddPC");
                        break;
                    }
                case "NetworkKvmEnterPinPage1":
                case "NetworkKvmEnterPinPage2":
                    {
                        dialog.Background = GetCustomWindowProperBackground(Color.FromArgb(0xFF, 0x28, 0x2D, 0x32));
                        dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "NetworkKVMEnterPinPage");
                        break;
                    }
                case "ScheduleSettingsPage":
                    {
                        dialog.SetResourceReference(CustomWindow.NarratorContentProperty, "Schedule");
                        break;
                    }
                case "HotkeyBriPage":   
                        dialog.PageContent = new HotkeyBriPage();
                    break;
#if COLOR_MANAGEMENT_PAGE
                case "ColorManagementPage":
                    dialog.PageContent = new ColorManagementPage();
                    break;
#endif
                case "DisplayAdvancedPage":
                    dialog.PageContent = new DisplayAdvancedPage();
                    break;
            }

            // The dialog copies the owner's size and position, so it covers the owner exactly.
            dialog.Width = owner.Width;
            dialog.Height = owner.Height;
            dialog.Left = owner.Left;
            dialog.Top = owner.Top;

            return dialog;
        }


        public static Window CustomWindowRepositionScreenForShowDialog(String _tag, int _tabIndex = -1)
        {
            float curDPI = FormHandler.GetInstance().FullUIForm.curDPI;
            if (curDPI == -1)
            {
                FormHandler.GetInstance().FullUIForm.FullUIShow(false);
                curDPI = FormHandler.GetInstance().FullUIForm.curDPI;
            }

            Window owner = new Window();
            CustomWindowRepositionScreen dialog = new CustomWindowRepositionScreen();
            Rectangle basesize = new Rectangle(0, 0, UISetting.BasicUIWidth, UISetting.BasicUIHeight);

            switch (_tag)
            {
                case "AnalyticsPage":
                case "ThirdPartyLicensesPage":
                    foreach (Window _window in Application.Current.Windows)
                    {
                        string type = _window.GetType().Name;
                        if (type.Equals("CustomWindow") && _window.Owner != null)
                        {
                            basesize.Width = (int)_window.Width;
                            basesize.Height = (int)_window.Height;
                            basesize.X = (int)_window.Left;
                            basesize.Y = (int)_window.Top;
                            dialog.Owner = _window;
                            owner = _window;
                            break;
                        }
                    }
                    break;
                default:
                    foreach (Window _window in Application.Current.Windows)
                    {
                        string type = _window.GetType().Name;
                        if (type.Equals("MainMenu"))
                        {
                            basesize.Width = (int)_window.Width;
                            basesize.Height = (int)_window.Height;
                            basesize.X = (int)_window.Left;
                            basesize.Y = (int)_window.Top;
                            dialog.Owner = _window;
                            owner = _window;
                            break;
                        }
                    }
                    break;

            }
            switch (_tag)
            {
                case "NetworkKvmRepositionScreenPage":
                    {
                        dialog.PageContent = new DDM2._0_UX.ViewPage.NetworkKVM.RepositionScreen();
                    }
                    break;
            }
            dialog.Width = owner.Width;
            dialog.Height = owner.Height;
            dialog.Left = owner.Left;
            dialog.Top = owner.Top;

            return dialog;
        }

        public static Window InitPopupStyleWindowForShowDialog()
        {
            Window owner = new Window();
            PopupStyleWindow dialog = new PopupStyleWindow();
            Rectangle basesize = new Rectangle(0, 0, UISetting.BasicUIWidth, UISetting.BasicUIHeight);

            foreach (Window _window in Application.Current.Windows)
            {
                string type = _window.GetType().Name;
                if (type.Equals("MainMenu"))
                {
                    basesize.Width = (int)_window.Width;
                    basesize.Height = (int)_window.Height;
                    basesize.X = (int)_window.Left;
                    basesize.Y = (int)_window.Top;
                    dialog.Owner = _window;
                    owner = _window;
                    break;
                }
            }

            dialog.Width = owner.Width;
            dialog.Height = owner.Height;
            dialog.Left = owner.Left;
            dialog.Top = owner.Top;

            return dialog;
        }

        /// <summary>
        /// Returns null when there is no controller, no monitor list or no match. Both the model
        /// and the service tag must match exactly.
        /// </summary>
        public static MonitorInfo GetMonitorInfoByModelServiceTag(string model, string servicetag)
        {
            ClassMonitorControllerBase controller = ClassMonitorControllerBase.GetInstance();
            return controller?.MonitorInfos?.ToList().Find(x => x.name.Equals(model) && x.ServiceTag.Equals(servicetag));
        }

        /// <summary>
        /// The earlier dialog is disposed before a new one is made, so only one stays alive. On
        /// cancel, filePath is set to empty.
        /// </summary>
        public static System.Windows.Forms.DialogResult CreateFileToExport(ref string filePath, string filter)
        {
            sfd?.Dispose();

            sfd = new System.Windows.Forms.SaveFileDialog();
            sfd.Filter = filter;
            sfd.RestoreDirectory = true;

            Window w = FormHandler.GetInstance()?.GetCurrentShowWindow();
            System.Windows.Forms.IWin32Window owner = new WindowWrapper(w);
            System.Windows.Forms.DialogResult result = sfd.ShowDialog(owner);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                filePath = Path.GetFullPath(sfd.FileName);
            }
            else
            {
                filePath = "";
            }
            Logger.LogLine(LogLevel.DEBUG, string.Format("{0} {1}, result = {2}, filePath = {3}", TAG, MethodBase.GetCurrentMethod().Name, result, filePath));
            return result;

        }

        /// <summary>
        /// Works the same way as CreateFileToExport. The result is OK only when a file was chosen,
        /// and filePath is empty otherwise.
        /// </summary>
        public static System.Windows.Forms.DialogResult OpenFileToImport(ref string filePath, string filter)
        {
            ofd?.Dispose();

            ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = filter;
            ofd.RestoreDirectory = true;

            Window w = FormHandler.GetInstance()?.GetCurrentShowWindow();
            System.Windows.Forms.IWin32Window owner = new WindowWrapper(w);
            System.Windows.Forms.DialogResult result = ofd.ShowDialog(owner);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                filePath = Path.GetFullPath(ofd.FileName);
            }
            else
            {
                filePath = "";
            }
            Logger.LogLine(LogLevel.DEBUG, string.Format("{0} {1}, result = {2}, filePath = {3}", TAG, MethodBase.GetCurrentMethod().Name, result, filePath));
            return result;

        }
    }
}
