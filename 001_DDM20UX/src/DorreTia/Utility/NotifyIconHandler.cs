/*
 * Runs the system-tray icon for the app. One shared handler, created on first request, loads three
 * status icons and then builds the tray icon with a localized context menu; each menu item keeps
 * its resource key in Tag. changeStatus swaps the icon and tooltip for the background status and
 * copies that status into ClassMainBackground. The click and menu handlers read the same static
 * status to decide whether to open the UI, show a splash screen, show a not-found toast or change
 * a setting. Most menu actions become CommunityDataStruct jobs, which are sent through
 * UI2WinformCommunication or handed to DDMHandler.Clinet_RecieveEvent. Checkable items show their
 * state through an image supplied by SetCheckMarkImage.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.Monitor;
using DorreTia.Utility;
using Validator = ShareMouseUtility.Security.SecurePathValidator;
using SplashVisability = DDM2._0_UX.FormHandler.SplashUI;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using static DorreTia.Monitor.ClassMonitorControllerBase;
using DDM2._0_UX;
using DDM2._0_UX.DorreTia.Utility;
using Application = System.Windows.Forms.Application;
using ComboBox = System.Windows.Forms.ComboBox;
using Control = System.Windows.Forms.Control;
using MessageBox = System.Windows.Forms.MessageBox;
using Screen = System.Windows.Forms.Screen;
using Timer = System.Windows.Forms.Timer;
using DDMExtension;
using DDMExtension.DDMHandler;
using DDMExtension.Utility;
using DDMextension.EasyArrange;

namespace DorreTia.Utility
{
    public class NotifyIconHandler
    {
        //需要加System.Drawing reference
        private static string iconPath = Path.GetDirectoryName(Application.ExecutablePath.ToString());

        private static NotifyIconHandler INSTANCE = null;
        /// <summary>
        /// The field is static, so it is shared by all instances, and each constructor call
        /// replaces it in InitNotifyIcon.
        /// </summary>
        private static NotifyIcon notifyIcon1;

        /// <summary>
        /// The .ico files must load before InitNotifyIcon runs, because that method uses
        /// SearchingIcon as the first tray image. If a file is missing, the exception leaves this
        /// constructor; GetInstance then logs it and returns null.
        /// </summary>
        public NotifyIconHandler() {
            ReadyIcon = new System.Drawing.Icon(iconPath + "/Icon/DDM-ready.ico", 32, 32);
            SearchingIcon = new System.Drawing.Icon(iconPath + "/Icon/DDM-searching.ico", 32, 32);
            NotfoundIcon = new System.Drawing.Icon(iconPath + "/Icon/DDM-notfound.ico", 32, 32);
            InitNotifyIcon();
        }

        ~NotifyIconHandler() {
            notifyIcon1.Dispose();
        }
        public static NotifyIconHandler GetInstance()
        {
            try
            {
                Logger.LogLine(LogLevel.Log_Always, "NotifyIconHandler GetInstance. ");
                if (INSTANCE == null)
                {
                    Logger.LogLine(LogLevel.Log_Always, "NotifyIconHandler New Instance. ");
                    INSTANCE = new NotifyIconHandler();
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine(LogLevel.Log_Always, "[NotifyIconHandler GetInstance]" + ex.ToString());
            }

            return INSTANCE;
        }

        /// <summary>
        /// Hiding the icon and clearing its image before Dispose takes it out of the tray. INSTANCE
        /// still refers to this handler afterwards.
        /// </summary>
        public void dispose() {
            notifyIcon1.Visible = false;
            notifyIcon1.Icon = null;
            notifyIcon1.Dispose();
        }

        /// <summary>
        /// This static status is read by every click and menu handler. It starts as Processing to
        /// match the searching icon and tooltip set in InitNotifyIcon.
        /// </summary>
        public static MainBackgroundStatus status = MainBackgroundStatus.Processing;
        /// <summary>
        /// Holds the tooltip for the current status, which MouseMove puts back on hover. It stays
        /// empty until changeStatus sets it for a status other than Ready, or for Ready with
        /// non-empty text.
        /// </summary>
        private string originalText = "";
        private bool bEAControl = false;

        #region notifyicon
        public delegate void IconClickHandler();
        /// <summary>
        /// Called on a left click while the status is Ready. Because it is a public delegate field
        /// rather than an event, callers can assign it directly.
        /// </summary>
        public IconClickHandler IconClickEvent;

        /// <summary>
        /// bitmap and icon hold the fallback image built from a PNG when an .ico field is null.
        /// icon also keeps the image last chosen by changeStatus, and the default case reuses it.
        /// </summary>
        private static Bitmap bitmap = null;

        private static Icon icon = null;
        private Icon ReadyIcon;
        private Icon SearchingIcon;
        private Icon NotfoundIcon;

        /// <summary>
        /// Each AddnotifyIconItem call appends one item, and separators are added between groups,
        /// so the menu order is fixed by the order of these calls. With ShowCheckMargin off, check
        /// state is shown through each item's image from SetCheckMarkImage.
        /// </summary>
        private void InitNotifyIcon()
        {
            try {
                Logger.LogLine(LogLevel.Log_Always, "InitNotifyIcon");
                notifyIcon1 = new NotifyIcon();
                notifyIcon1.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
                notifyIcon1.ContextMenuStrip.ShowCheckMargin = false;

                // Here the fallback is used only when the constructor left SearchingIcon unset;
                // the PNG is converted into an icon handle.
                if (SearchingIcon != null)
                    notifyIcon1.Icon = SearchingIcon;
                else
                {
                    bitmap = (Bitmap)Bitmap.FromFile(iconPath + "/Icon/DDM-searching.png");
                    icon = Icon.FromHandle(bitmap.GetHicon());
                    notifyIcon1.Icon = icon;
                }
                // The tooltip starts with the Processing text to match the initial value of
                // status.
                notifyIcon1.Text = LanguageLibrary.FindResourceString("Processing");
                AddnotifyIconItem("OpenDDM");
                notifyIcon1.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                AddnotifyIconItem("saveDiagnostic");
                AddnotifyIconItem("saveAsset");
                notifyIcon1.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                AddnotifyIconItem("SaveCurrentWindowLayout");
                // The restore item starts disabled; the SaveCurrentWindowLayout menu action
                // enables it.
                AddnotifyIconItem("RestoreSavedWindowLayout", false, false, CheckState.Unchecked);
                bool winLayout = DDMUserSettings.isAutoRestoreWindowLayout();
                // The checked state comes from the stored user setting. For example, true gives an
                // item that is checked and shows the check-mark image.
                AddnotifyIconItem("AutoRestoreWindowLayout", true, winLayout, winLayout?CheckState.Checked:CheckState.Unchecked);
                notifyIcon1.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                AddnotifyIconItem("Snap");
                notifyIcon1.ContextMenuStrip.Items.Add(new ToolStripSeparator());
                AddnotifyIconItem("OpenHelp");
                AddnotifyIconItem("ReadMe");
                AddnotifyIconItem("Refresh");
                AddnotifyIconItem("Exit");
                // A single handler serves every item and picks the action from the clicked item's
                // Tag.
                notifyIcon1.ContextMenuStrip.ItemClicked += ContextMenuStrip_ItemClicked;

                notifyIcon1.MouseClick += NotifyIcon1_MouseClick;
                notifyIcon1.Visible = true;
                notifyIcon1.MouseMove += NotifyIcon1_MouseMove;

                // This must run after the items are added, because it searches the menu for the
                // Snap item.
                CheckSnapDefault();
            }catch(Exception ex){
                Logger.LogLine(LogLevel.Log_Always, ex.ToString());
            }
        }

        /// <summary>
        /// Looks up each item's text again from its Tag key, so the menu follows the current
        /// LanguageLibrary resources. Separators have no Tag and are skipped.
        /// </summary>
        public void refreshNotifyIcon(){
            for (int i = 0; i < notifyIcon1.ContextMenuStrip.Items.Count; i++)
            {
                if (notifyIcon1.ContextMenuStrip.Items[i].Tag != null) {
                    notifyIcon1.ContextMenuStrip.Items[i].Text = LanguageLibrary.FindResourceString(notifyIcon1.ContextMenuStrip.Items[i].Tag.ToString());
                }
            }
        }

        /// <summary>
        /// This only sets the checked look. When snap is off, the item keeps the unchecked look
        /// that AddnotifyIconItem already gave it.
        /// </summary>
        private void CheckSnapDefault() {
            foreach (var item in notifyIcon1.ContextMenuStrip.Items)
            {
                if (item is ToolStripMenuItem)
                {
                    if ((item as ToolStripMenuItem).Tag.Equals("Snap"))
                    {
                        if (DDMUserSettings.isSnapEnable())
                        {
                            (item as ToolStripMenuItem).Image = SetCheckMarkImage(true);
                            (item as ToolStripMenuItem).CheckState = CheckState.Checked;
                            (item as ToolStripMenuItem).Checked = true;

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Changes only how the Snap item looks. It does not touch DDMUserSettings and sends no
        /// job.
        /// </summary>
        public void changeSnapState(bool isOn) {
            foreach (var item in notifyIcon1.ContextMenuStrip.Items)
            {
                if (item is ToolStripMenuItem)
                {
                    if ((item as ToolStripMenuItem).Tag.Equals("Snap"))
                    {
                        if (isOn)
                        {
                            (item as ToolStripMenuItem).Image = SetCheckMarkImage(true);
                            (item as ToolStripMenuItem).CheckState = CheckState.Checked;
                            (item as ToolStripMenuItem).Checked = true;
                        }
                        else {
                            (item as ToolStripMenuItem).Image = SetCheckMarkImage(false);
                            (item as ToolStripMenuItem).CheckState = CheckState.Unchecked;
                            (item as ToolStripMenuItem).Checked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tag keeps the resource key, so refreshNotifyIcon and ContextMenuStrip_ItemClicked can
        /// find the item whatever language it is shown in. ImageScaling None draws the check or
        /// blank image at its own size. Checked and state are set separately, so callers pass both.
        /// </summary>
        private void AddnotifyIconItem(string ItemName, bool enable = true, bool Checked = false, CheckState state = CheckState.Unchecked) {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Text = LanguageLibrary.FindResourceString(ItemName);
            item.Tag = ItemName;
            item.Image = SetCheckMarkImage(Checked);
            item.ImageScaling = ToolStripItemImageScaling.None;
            item.Checked = Checked;
            item.CheckState = state;
            item.Enabled = enable;
            notifyIcon1.ContextMenuStrip.Items.Add(item);
        }

        /// <summary>
        /// Each bitmap is created on first use and then shared by every item that shows that state.
        /// An unchecked item gets the blank 28x28 bitmap in place of the check mark.
        /// </summary>
        private System.Drawing.Image SetCheckMarkImage(bool isChecked) {
            if (isChecked)
            {
                if (checkMarkImage == null)
                    checkMarkImage = (System.Drawing.Bitmap)Bitmap.FromFile(iconPath + "/Icon/CheckMark.png");
                return checkMarkImage;
            }
            else
            {
                if (emptyMarkImage == null)
                    emptyMarkImage = new System.Drawing.Bitmap(28,28);
                return emptyMarkImage;
            }
        }
        
        private System.Drawing.Bitmap checkMarkImage = null;
        private System.Drawing.Bitmap emptyMarkImage = null;
        /// <summary>
        /// The status is stored in the static field and in ClassMainBackground before any icon is
        /// loaded, so both change even if loading the icon fails. For Ready, the tooltip is the
        /// caller's text; the other statuses use resource strings. If Ready is passed with empty
        /// text, originalText becomes empty and the tooltip keeps its previous value.
        /// </summary>
        public void changeStatus(MainBackgroundStatus curstatus, string text = "")
        {
            Logger.LogLine(LogLevel.Log_Verbose, string.Format("[changeStatus] {0}", curstatus.ToString()));
            status = curstatus;
            DDMExtension.ClassMainBackground.NotifyIconStatus = curstatus;
            try
            {
                switch (status)
                {
                    case MainBackgroundStatus.NotFound:
                        if (NotfoundIcon != null)
                            icon = NotfoundIcon;
                        else
                        {
                            bitmap = (Bitmap)Bitmap.FromFile(iconPath + @"/Icon/DDM-notfound.png");
                            icon = Icon.FromHandle(bitmap.GetHicon());
                        }
                        originalText = LanguageLibrary.FindResourceString("NotFound");
                        break;
                    case MainBackgroundStatus.Ready:
                        if (NotfoundIcon != null)
                            icon = ReadyIcon;
                        else
                        {
                            bitmap = (Bitmap)Bitmap.FromFile(iconPath + @"/Icon/DDM-ready.png");
                            icon = Icon.FromHandle(bitmap.GetHicon());
                        }
                        originalText = text;
                        Logger.LogLine(LogLevel.Log_Verbose,"[changeStatus]" + originalText);
                        break;
                    case MainBackgroundStatus.Processing:
                        if (NotfoundIcon != null)
                            icon = SearchingIcon;
                        else
                        {
                            bitmap = (Bitmap)Bitmap.FromFile(iconPath + @"/Icon/DDM-searching.png");
                            icon = Icon.FromHandle(bitmap.GetHicon());
                        }
                        originalText = LanguageLibrary.FindResourceString("Processing");
                        break;
                    // Firmware updating shows the not-found icon together with the DDMDisable
                    // text.
                    case MainBackgroundStatus.FWUpdating:
                        if (NotfoundIcon != null)
                            icon = NotfoundIcon;
                        else
                        {
                            bitmap = (Bitmap)Bitmap.FromFile(iconPath + @"/Icon/DDM-notfound.png");
                            icon = Icon.FromHandle(bitmap.GetHicon());
                        }
                        originalText = LanguageLibrary.FindResourceString("DDMDisable");
                        break;
                    // Other statuses keep the previous icon and text, and the previous icon is
                    // assigned again below.
                    default:
                        break;
                }
                // A single assignment after the switch updates the tray image in every case.
                notifyIcon1.Icon = icon;
            }
            catch
            {
                Logger.LogLine(LogLevel.Log_Verbose, "icon get fail.");
            }
            if (originalText.Length > 0)
                SetNotifyIconText(notifyIcon1, originalText);
        }
        /// <summary>
        /// A null text is ignored. Text of 128 characters or more is cut to its first 123
        /// characters plus "...". For example, a 200-character text becomes 126 characters, while a
        /// 127-character text passes through unchanged. Any exception thrown when setting the text
        /// is logged.
        /// </summary>
        public static void SetNotifyIconText(NotifyIcon ni, string text)
        {
            try
            {
                if (text == null) return;
                if (text.Length >= 128)
                {
                    text = text.Substring(0, 123);
                    text += "...";
                }
                if (ni != null)
                    ni.Text = text;
            }catch(Exception ex){
                Logger.LogLine("[SetNotifyIconText]"+ex.ToString(),LogLevel.Log_Always);
            }
        }


        /// <summary>
        /// The switch uses the Tag key set in AddnotifyIconItem. A Tag that matches no case does
        /// nothing.
        /// </summary>
        private void ContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            switch (e.ClickedItem.Tag)
            {
                // The SDK connection is closed before the app exits.
                case "Exit":
                    ClassVcpEngine.SDKDisconnect();
                    MISC.ExitDDM();
                    break;
                case "OpenDDM":
                    Logger.LogLine(LogLevel.Log_Always, "Click NotifyIcon to open UI");
                    // Only the Ready status opens the UI: job 18 is built with the standard hotkey
                    // target and onMousePosition false, handled locally, and then a UI-show
                    // message is published. NotFound shows a toast. Processing shows the full
                    // splash screen only while the app window is not visible. Any other status
                    // does nothing.
                    if (status == MainBackgroundStatus.Ready) {
                        CommunityDataStruct sendData = new CommunityDataStruct();
                        sendData.AddVal("Job", (byte)18);
                        sendData.AddVal("OpenTarget", HotkeyFunTable.TrigerHotkeyStd);
                        sendData.AddVal("onMousePosition", false);
                        DDMExtension.DDMHandler.DDMHandler.Clinet_RecieveEvent(sendData);
                        ClassMessageBroker.Publish_UIShow((TargetJob)18);
                    }
                    else if (status == MainBackgroundStatus.NotFound){
                        ToastHandler.GetInstance().ShowToast(ToastTitle.MCCSFail, ToastMsg.MonitorNotFoundEx);
                    }
                    else if (status == MainBackgroundStatus.Processing) {
                        if (FormHandler.GetInstance().APPVisable == false)
                            FormHandler.GetInstance().SplashFullForm.SplashFullShow();
                    }
                    break;
                // Toggling happens only while the status is Ready. Telemetry is sent only when the
                // menu item's state matches the stored setting. After that, the stored setting and
                // the item's look are flipped.
                case "Snap":
                    ToolStripMenuItem item = e.ClickedItem as ToolStripMenuItem;
                    if (item != null)
                    {
                        if (status == MainBackgroundStatus.Ready)
                        {
                            if (item.Checked)
                            {
                                item.Image = SetCheckMarkImage(false);
                                if (item.Checked == DDMUserSettings.isSnapEnable())
                                {
                                    DDMHandler.GetInstance().TelemetryHandler.Send(DorreTia.Data.EventTag.DisplayFeatures, new DorreTia.Data.TelemEventData.DisplayFeatures
                                    {
                                        EasyArrange = @"App-Snap"
                                    });
                                }
                                DDMUserSettings.setSnapEnable(false);
                                // Only turning snap off sets eaMode; turning it on leaves eaMode
                                // as it was.
                                DDMExtension.ApplicationStartUp.eaMode = true;
                                item.Checked = false;
                                item.CheckState = CheckState.Unchecked;
                            }
                            else
                            {
                                item.Image = SetCheckMarkImage(true);
                                if (item.Checked == DDMUserSettings.isSnapEnable())
                                {
                                    DDMHandler.GetInstance().TelemetryHandler.Send(DorreTia.Data.EventTag.DisplayFeatures, new DorreTia.Data.TelemEventData.DisplayFeatures
                                    {
                                        EasyArrange = @"App-Snap"
                                    });
                                }
                                DDMUserSettings.setSnapEnable(true);
                                item.Checked = true;
                                item.CheckState = CheckState.Checked;
                            }
                            // Job 93 is built after the setting is saved, so Enable carries the
                            // new value. The job is sent to the DLL and also handled locally.
                            CommunityDataStruct value = new CommunityDataStruct();
                            value.AddVal("Job", (TargetJob)93);
                            value.AddVal("Enable", DDMUserSettings.isSnapEnable());
                            UI2WinformCommunication.GetInstance().Send(value);
                            DDMExtension.DDMHandler.DDMHandler.Clinet_RecieveEvent(value);
                        }
                    }
                    break;
                // Job 51 is sent, and its reply is not used.
                case "Refresh": 
                    CommunityDataStruct sendData2 = new CommunityDataStruct();
                    sendData2.AddVal("Job", (byte)51);
                    UI2WinformCommunication.GetInstance().Send(sendData2);
                    break;
                case "OpenHelp":

                    // Help is not opened while EACustomizeHandler reports that it is open.
                    if (EACustomizeHandler.GetInstance(null) != null)
                    {
                        if (EACustomizeHandler.GetInstance(null).IsOpen()) return;
                    }
                    
                    CommunityDataStruct sendData3 = new CommunityDataStruct();
                    sendData3.AddVal("Job", (byte)100);
                    DDMExtension.DDMHandler.DDMHandler.Clinet_RecieveEvent(sendData3);
                    break;
                case "ReadMe":
                    try
                    {
                        // Opens readme.txt from the startup folder in notepad from the system
                        // directory. Both paths go through the validator first. Any failure is
                        // only logged.
                        string path = Path.Combine(Application.StartupPath, "readme.txt");
                        path = Validator.SecurityPathFilter(path);
                        Logger.LogLine(LogLevel.Log_Verbose, "[path]" + path);
                        string notepadPath = Validator.PathFilter(Path.Combine(Environment.SystemDirectory, "notepad.exe"));
                        System.Diagnostics.Process process = new System.Diagnostics.Process();
                        process.StartInfo.FileName = notepadPath;
                        process.StartInfo.Arguments = path;
                        MISCLibrary.RunProcess(process);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogLine(LogLevel.Log_Verbose, "[ReadMe]" + ex.ToString());
                    }
                    break;
                // Each report uses a new DiagnosticReportUI.
                case "saveDiagnostic":
                    var diagnosticReport = new DiagnosticReportUI();
                    diagnosticReport.ExportDiagnosticReport();
                    break;
                case "saveAsset":
                    var assetReport = new DiagnosticReportUI();
                    assetReport.ExportMonitorAssetReport();
                    break;
                // After job 71 is sent, the restore item is enabled. Nothing in this handler
                // disables it again.
                case "SaveCurrentWindowLayout":
                    CommunityDataStruct sendData4 = new CommunityDataStruct();
                    sendData4.AddVal("Job", (TargetJob)71);
                    UI2WinformCommunication.GetInstance().Send(sendData4);
                    foreach (object entry in notifyIcon1.ContextMenuStrip.Items)
                    {
                        if (entry is ToolStripMenuItem)
                        {
                            ToolStripMenuItem thisItem = entry as ToolStripMenuItem;
                            if (thisItem.Tag.Equals("RestoreSavedWindowLayout"))
                            {
                                if(!thisItem.Enabled)thisItem.Enabled = true;
                            }
                        }
                    }
                    break;
                case "RestoreSavedWindowLayout":
                    CommunityDataStruct sendData5 = new CommunityDataStruct();
                    sendData5.AddVal("Job", (TargetJob)72);
                    UI2WinformCommunication.GetInstance().Send(sendData5);
                    break;
                // Flips the item's look and the stored setting, then sends job 120 with the new
                // value. Unlike Snap, this works whatever the status is.
                case "AutoRestoreWindowLayout":
                    if (e.ClickedItem is ToolStripMenuItem)
                    {
                        ToolStripMenuItem thisItem = e.ClickedItem as ToolStripMenuItem;
                        if (thisItem.Checked)
                        {
                            thisItem.Image = SetCheckMarkImage(false);
                            thisItem.Checked = false;
                            thisItem.CheckState = CheckState.Unchecked;
                            DDMUserSettings.setAutoRestoreWindowLayout(false);
                            CommunityDataStruct sendData6 = new CommunityDataStruct();
                            sendData6.AddVal("Job", (TargetJob)120);
                            sendData6.AddVal("Enabled", false);
                            UI2WinformCommunication.GetInstance().Send(sendData6);
                        }
                        else
                        {
                            thisItem.Image = SetCheckMarkImage(true);
                            thisItem.Checked = true;
                            thisItem.CheckState = CheckState.Checked;
                            DDMUserSettings.setAutoRestoreWindowLayout(true);
                            CommunityDataStruct sendData6 = new CommunityDataStruct();
                            sendData6.AddVal("Job", (TargetJob)120);
                            sendData6.AddVal("Enabled", true);
                            UI2WinformCommunication.GetInstance().Send(sendData6);
                        }

                    }
                    break;
            }
        }

        /// <summary>
        /// A left click raises IconClickEvent when Ready, toggles the splash screen for the current
        /// page when Processing, and shows a toast when NotFound. The method has no await, so it
        /// runs synchronously. A right click does nothing here.
        /// </summary>
        private async void NotifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            
            if (e.Button == MouseButtons.Right)
            {
                if (status == MainBackgroundStatus.Processing)
                    return;
            }
            else if (e.Button == MouseButtons.Left)
            {
                if (status == MainBackgroundStatus.Ready)
                {
                    IconClickEvent();
                }
                else if (status == MainBackgroundStatus.Processing)
                {
                    // The toggle hides a visible splash and shows a hidden one. If curPage is
                    // "Full", the full splash form is used; any other value uses the basic form.
                    if (FormHandler.GetInstance().curPage == "Full")
                    {
                        if (FormHandler.GetInstance().SplashVisable != SplashVisability.None)
                            FormHandler.GetInstance().SplashFullForm.SplashFullHide();
                        else
                            FormHandler.GetInstance().SplashFullForm.SplashFullShow();
                    }
                    else
                    {
                        if (FormHandler.GetInstance().SplashVisable != SplashVisability.None)
                        {
                            FormHandler.GetInstance().SplashBasicForm.SplashBasicHide();
                        }
                        else
                        {
                            FormHandler.GetInstance().SplashBasicForm.SplashBasicShow();
                        }
                    }
                }
                else if (status == MainBackgroundStatus.NotFound)
                {
                    ToastHandler.GetInstance().ShowToast(ToastTitle.MCCSFail, ToastMsg.MonitorNotFoundEx);
                }
            }
        }
        /// <summary>
        /// Runs on every mouse move over the icon. In test mode with the status Ready, the tooltip
        /// shows the test-mode string. Otherwise originalText is restored, which removes the test
        /// string once the status leaves Ready.
        /// </summary>
        private void NotifyIcon1_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (ClassMonitorControllerBase.GetInstance().ddmConfig.bTestMode)
                {
                    if (status == MainBackgroundStatus.Ready)
                    {
                        string Str = MISCEX.GetTestModeDisplayString();
                        SetNotifyIconText(notifyIcon1, Str);
                    }
                    else
                        SetNotifyIconText(notifyIcon1, originalText);
                }
                else
                {
                    SetNotifyIconText(notifyIcon1, originalText);
                }
            }
            catch (Exception ex)
            {
                Logger.LogLine("[NotifyIcon1_MouseMove]" + ex.ToString(), LogLevel.Log_Always);
            }
        }
        #endregion
    }
}
