/*
 * Shows Windows toast notifications for the app and turns clicks on them back into app actions. A
 * lazily created single instance subscribes to the compat notification manager's activation event,
 * and each ShowToast overload builds its content on the WPF dispatcher. Buttons and toast bodies
 * carry an integer "action" and sometimes a "keyString" argument, which the activation handler
 * parses and passes to CheckInput for dispatch. Before any toast is shown, IsShowToast checks the
 * user's notification setting, the shell's notification state and the time since setup completed.
 * On session end the notification manager is uninstalled once.
 */
using Validator = ShareMouseUtility.Security.SecurePathValidator;

using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;

using DorreTia;

using DorreTia.UISetting;
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.DorreTia.Utility.MMS;

using DorreTia.Communication;
using DorreTia.Utility;

using static DDMExtension.ApplicationStartUp;
using DDMExtension.DDMHandler;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

using Windows.UI.Notifications;

namespace DDM2._0_UX.DorreTia.Utility
{
    public class ToastHandler
    {
        /// <summary>
        /// Single shared instance; GetInstance creates it on first call and never replaces it.
        /// </summary>
        private static ToastHandler INSTANCE = null;

        /// <summary>
        /// Native shell query for whether the user can be shown notifications right now; its
        /// HRESULT return value is ignored by the caller below.
        /// </summary>
        [DllImport("shell32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern int SHQueryUserNotificationState(out QUERY_USER_NOTIFICATION_STATE pquns);

        /// <summary>
        /// The numeric values have to match the integers shell32 writes into the out parameter,
        /// because the enum is marshalled as a plain int.
        /// </summary>
        enum QUERY_USER_NOTIFICATION_STATE : int
        {
            /// <summary>
            /// A screen saver is displayed, the machine is locked, or a nonactive Fast User Switching session is in progress.
            /// </summary>
            QUNS_NOT_PRESENT = 1,
            /// <summary>
            /// A full-screen application is running or Presentation Settings is applied. For more information, see the Remarks section. Developers should use this value in games.
            /// </summary>
            QUNS_BUSY = 2,
            /// <summary>
            /// A full-screen Direct3D application is running.
            /// </summary>
            QUNS_RUNNING_D3D_FULL_SCREEN = 3,
            /// <summary>
            /// Windows is in Presentation Mode. Presentation Mode is like "do not disturb" mode. A user might use Presentation Mode when using Windows with a projector, for example.
            /// </summary>
            QUNS_PRESENTATION_MODE = 4,
            /// <summary>
            /// None of the previous states apply. The foreground application can display a notification.
            /// </summary>
            QUNS_ACCEPTS_NOTIFICATIONS = 5,
            /// <summary>
            /// The current user has turned on Quiet Hours. Quiet Hours include any time during which the user does not want to be disturbed and includes Presentation Mode.
            /// </summary>
            QUNS_QUIET_TIME = 6,
        }

        /// <summary>
        /// Holds only the most recent settings read; IsShowToast overwrites it on every call, so
        /// this initial object is never consulted.
        /// </summary>
        private PersonalizeSetting personalizeSetting = new PersonalizeSetting();

        /// <summary>
        /// Every constructed instance adds its own activation handler and never removes it, so each
        /// toast activation reaches every instance created, not just the one GetInstance returns.
        /// </summary>
        public ToastHandler()
        {
            ToastNotificationManagerCompat.OnActivated += toastArgs =>
            {
                // The argument string holds whatever was attached with AddArgument, on a button or
                // on the toast body.
                ToastArguments args = ToastArguments.Parse(toastArgs.Argument);
                // An activation with no arguments, such as clicking a toast built without any, is
                // ignored.
                if (args.Count > 0)
                {
                    // The integer was written as (int)ToastMsg by the ShowToast methods, so
                    // casting it back restores the same enum member.
                    ToastMsg group = (ToastMsg)args.GetInt("action");
                    // Buttons built in the first ShowToast overload carry only "action", so
                    // keyString stays empty for them; only ToastButtonEx buttons add it.
                    string keyString = string.Empty;
                    if (args.Contains("keyString"))
                    {
                        keyString = args.Get("keyString");
                    }
                    CheckInput(group, keyString);
                }
            };
        }

        public static ToastHandler GetInstance()
        {
            // The session-ending handler is subscribed only when the instance is first created, so
            // it is attached at most once.
            if (INSTANCE == null)
            {
                INSTANCE = new ToastHandler();
                SystemEvents.SessionEnding += SystemEvents_SessionEnding;
            }
            return INSTANCE;
        }

        private static void SystemEvents_SessionEnding(object sender, SessionEndingEventArgs e)
        {
            // Clears toasts before logoff or shutdown so none from this session remain.
            ClearToast();
            // Unsubscribes so the static handler runs only once, even if further session-ending
            // events arrive.
            SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
        }

        /// <summary>
        /// Clear all toasts
        /// </summary>
        public static void ClearToast()
        {
            try
            {
                // Errors are logged at DEBUG and swallowed, so callers get no signal that clearing
                // failed.
                ToastNotificationManagerCompat.Uninstall();
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] ClearToast error:" + e.Message);
            }
        }

        public static void ClearHistoryToast()
        {
            try
            {
                // Clears this app's toasts from the notification history; failures are only
                // logged.
                ToastNotificationManagerCompat.History.Clear();
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] ClearHistoryToast error:" + e.Message);
            }
        }

        public static void RemoveToast(string tag, string group)
        {
            try
            {
                // An empty group removes by tag alone, which matches toasts shown by the tagged
                // overloads below, since they set Tag but no Group. A null group throws inside the
                // try and is only logged.
                if (group.Length > 0)
                    ToastNotificationManagerCompat.History.Remove(tag, group);
                else
                    ToastNotificationManagerCompat.History.Remove(tag);
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] RemoveToast error:" + e.Message);
            }
        }

        /// <summary>
        /// Looks up localized title and body text for two enum keys and queues the toast on the UI
        /// thread. It returns true once the work is queued, false when showing is suppressed or
        /// lookup throws. Exceptions inside the queued action happen later on the UI thread and are
        /// not caught by this try.
        /// </summary>
        public bool ShowToast(ToastTitle title, ToastMsg mag)
        {
            try
            {
                if (IsShowToast())
                {
                    // Titles outside the three handled cases leave the first text line empty.
                    string stitle = "";
                    // Messages with no case below leave the body empty; the toast is still shown
                    // with whatever title was found.
                    string sMsg = "";
                    switch (title)
                    {
                        case ToastTitle.CONNECT_FAIL:
                            stitle = LanguageLibrary.FindResourceString("ConnectFail");
                            break;

                        case ToastTitle.CONNECT_MSG:
                            stitle = LanguageLibrary.FindResourceString("ConnectMsg");
                            break;

                        case ToastTitle.New_Version_Available:
                            stitle = LanguageLibrary.FindResourceString("NewVersionAvailable");
                            break;
                    }
                    switch (mag)
                    {
                        case ToastMsg.CONNECT_FAIL:
                            sMsg = LanguageLibrary.FindResourceString("ConnectFailMsg");
                            break;

                        case ToastMsg.DDM15_CANUPGRADE:
                            try
                            {
                                sMsg = LanguageLibrary.FindResourceString("UpgradeDDM15");
                                // The resource text is a format string filled with the assembly
                                // title. If formatting throws, sMsg keeps the unformatted resource
                                // text, because it was assigned before Format ran.
                                sMsg = string.Format(sMsg, Logger.Assemblytitle);
                            }
                            catch
                            {
                                Logger.LogLine(LogLevel.DEBUG, "OnActivated Error");
                            }
                            break;

                        case ToastMsg.DDM15_CANUNINSTALL:
                            try
                            {
                                sMsg = LanguageLibrary.FindResourceString("UninstallDDM15");
                            }
                            catch
                            {
                                Logger.LogLine(LogLevel.DEBUG, "OnActivated Error");
                            }
                            break;

                        case ToastMsg.ALL_NOT_SUPPORT_DDM_20:
                            try
                            {
                                sMsg = LanguageLibrary.FindResourceString("AllNotSupport20");
                            }
                            catch
                            {
                                Logger.LogLine(LogLevel.DEBUG, "OnActivated Error");
                            }
                            break;

                        case ToastMsg.New_Version_Available_Content:
                            try
                            {
                                sMsg = LanguageLibrary.FindResourceString("NewVersionAvailableContent");
                            }
                            catch
                            {
                                Logger.LogLine(LogLevel.DEBUG, "OnActivated Error");
                            }
                            break;
                        case ToastMsg.urgentUpdateNotification:
                            try
                            {
                                sMsg = LanguageLibrary.FindResourceString("CriticalUpdateNitification");
                            }
                            catch
                            {
                                Logger.LogLine(LogLevel.DEBUG, "OnActivated Error");
                            }
                            break;
                        case ToastMsg.WRONG_CLUSTERS:
                            try
                            {
                                sMsg = LanguageLibrary.FindResourceString("ResumeFail");
                            }
                            catch
                            {
                                Logger.LogLine(LogLevel.DEBUG, "OnActivated Error");
                            }
                            break;

                        case ToastMsg.NetworkKvmEnterPinLocked:
                            try
                            {
                                sMsg = LanguageLibrary.FindResourceString("NetworkKvmEnterPinLocked");
                            }
                            catch
                            {
                                Logger.LogLine(LogLevel.DEBUG, "OnActivated Error");
                            }
                            break;

                        case ToastMsg.NetworkKvmUDPLocked:
                            try
                            {
                                sMsg = LanguageLibrary.FindResourceString("NetworkKvmUDPLocked");
                            }
                            catch
                            {
                                Logger.LogLine(LogLevel.DEBUG, "OnActivated Error");
                            }
                            break;
                    }

                    // Toast building and showing run on the WPF dispatcher, so callers on any
                    // thread can use this method.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                    {
                        var content = new ToastContentBuilder().AddText(stitle).AddText(sMsg);
                        // Messages that need a follow-up get a button whose "action" argument is
                        // read back in CheckInput. SetBackgroundActivation routes the click to
                        // OnActivated.
                        if (mag == ToastMsg.DDM15_CANUNINSTALL)
                        {
                            string btn = LanguageLibrary.FindResourceString("Uninstall");
                            content.AddButton(new ToastButton().SetContent(btn).AddArgument("action", (int)ToastMsg.DDM15_CANUNINSTALL)
                                .SetBackgroundActivation());
                            Logger.LogLine(LogLevel.DEBUG, "Show Toast: Uninstall");
                        }
                        else if (mag == ToastMsg.ALL_NOT_SUPPORT_DDM_20)
                        {
                            string btn = LanguageLibrary.FindResourceString("here");
                            content.AddButton(new ToastButton().SetContent(btn).AddArgument("action", (int)ToastMsg.ALL_NOT_SUPPORT_DDM_20)
                                .SetBackgroundActivation());
                            Logger.LogLine(LogLevel.DEBUG, "Show Toast: AllNotSupportDDM20");
                        }
                        else if (mag == ToastMsg.New_Version_Available_Content)
                        {
                            string btn = LanguageLibrary.FindResourceString("ClickHere");
                            // The button and the toast body use two different action ids, so
                            // clicking either one can be told apart. CheckInput treats both the
                            // same way.
                            content.AddButton(new ToastButton().SetContent(btn).AddArgument("action", (int)ToastMsg.New_Version_Available_Content_CLICK_HERE_BUTTON)
                                .SetBackgroundActivation());
                            // A toast-level argument makes a click on the body itself, not just
                            // the button, raise OnActivated with this action.
                            content.AddArgument("action", (int)ToastMsg.New_Version_Available_Content_CLICK_WHOLE_TOAST);
                            Logger.LogLine(LogLevel.DEBUG, "Show Toast: NewVersionAvailableContent");
                        }
                        else if (mag == ToastMsg.urgentUpdateNotification)
                        {
                            // Urgent updates have no button; only a click on the body is wired,
                            // using the same action as a new-version body click, and they log the
                            // same text.
                            content.AddArgument("action", (int)ToastMsg.New_Version_Available_Content_CLICK_WHOLE_TOAST);
                            Logger.LogLine(LogLevel.DEBUG, "Show Toast: NewVersionAvailableContent");
                        }
                        else if (mag == ToastMsg.WRONG_CLUSTERS)
                        {
                            string btn = LanguageLibrary.FindResourceString("here");

                            content.AddButton(new ToastButton().SetContent(btn).AddArgument("action", (int)ToastMsg.WRONG_CLUSTERS)
                                .SetBackgroundActivation());
                            Logger.LogLine(LogLevel.DEBUG, "Show Toast: WrongClusters");
                        }
                        else if (mag == ToastMsg.NetworkKvmEnterPinLocked)
                        {
                            string btn = LanguageLibrary.FindResourceString("here");

                            content.AddButton(new ToastButton().SetContent(btn).AddArgument("action", (int)ToastMsg.NetworkKvmEnterPinLocked)
                                .SetBackgroundActivation());
                            Logger.LogLine(LogLevel.DEBUG, "Show Toast: NetworkKvmEnterPinLocked");
                        }
                        else if (mag == ToastMsg.NetworkKvmUDPLocked)
                        {
                            string btn = LanguageLibrary.FindResourceString("here");

                            content.AddButton(new ToastButton().SetContent(btn).AddArgument("action", (int)ToastMsg.NetworkKvmUDPLocked)
                                .SetBackgroundActivation());
                            Logger.LogLine(LogLevel.DEBUG, "Show Toast: NetworkKvmUDPLocked");
                        }
                        // Messages without a branch above are shown as plain text with no actions.
                        content.Show();

                        Logger.LogLine(LogLevel.DEBUG, "Show Toast: Success");
                    }));
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] ShowToast error:" + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Dispatches a toast activation by action id. Unlisted ids fall through the switch and do
        /// nothing. Any exception not handled by an inner catch is logged and swallowed. keyString
        /// is used only by the restart and MMS cases.
        /// </summary>
        public void CheckInput(ToastMsg arg, string keyString)
        {
            try
            {
                switch (arg)
                {
                    case ToastMsg.DDM15_CANUNINSTALL:
                        // Builds the rundll32 path from the system directory and passes it through
                        // the path filter before launching.
                        string path = Validator.PathFilter(Path.Combine(Environment.SystemDirectory, "rundll32.exe"));
                        var p = new Process();
                        p.StartInfo.FileName = path;
                        // These arguments open the Programs and Features control panel, where the
                        // user can uninstall.
                        p.StartInfo.Arguments = @"shell32.dll,Control_RunDLL appwiz.cpl";
                        MISCLibrary.RunProcess(p, true, false);
                        break;
                    case ToastMsg.ALL_NOT_SUPPORT_DDM_20:
                        // A fixed support web page is opened through the explorer helper.
                        string sMsg = @"https://support.example/kbdoc/000060112";
                        MISCLibrary.OpenPathbyExplorer(sMsg);
                        break;

                    case ToastMsg.WRONG_CLUSTERS:
                        try
                        {
                            // Wraps a single "Job" byte in a data struct and hands it to the
                            // DDMHandler event entry point. The Job value must fit in a byte
                            // because of the cast.
                            CommunityDataStruct data = new CommunityDataStruct();
                            data.AddVal("Job", (byte)Job.JOB_MAINWIN_RESUME_FAIL);
                            DDMHandler.Clinet_RecieveEvent(data);
                        }
                        catch (Exception e)
                        {
                            Logger.LogLine(LogLevel.DEBUG, "Click UpdateHere fail:" + e.ToString());
                        }
                        break;
                    // Two lock messages from ShowToast and the key-expiry warning from the string
                    // overload all lead to the same network KVM warning job.
                    case ToastMsg.NetworkKvmEnterPinLocked:
                    case ToastMsg.NetworkKvmUDPLocked:
                    case ToastMsg.NetworkKvmKeyExpiredWarning:
                        try
                        {
                            CommunityDataStruct data = new CommunityDataStruct();
                            data.AddVal("Job", (byte)Job.JOB_MAINWIN_NETWORKKVM_WARNING);
                            DDMHandler.Clinet_RecieveEvent(data);
                        }
                        catch (Exception e)
                        {
                            Logger.LogLine(LogLevel.DEBUG, "Click UpdateHere fail:" + e.ToString());
                        }
                        break;

                    // A click on the button and a click on the toast body both open the same
                    // main-window page.
                    case ToastMsg.New_Version_Available_Content_CLICK_HERE_BUTTON:
                    case ToastMsg.New_Version_Available_Content_CLICK_WHOLE_TOAST:
                        try
                        {
                            CommunityDataStruct data = new CommunityDataStruct();
                            data.AddVal("Job", (byte)Job.JOB_MAINWIN_INITPAGEWHNNESHOW);
                            DDMHandler.Clinet_RecieveEvent(data);
                        }
                        catch (Exception e)
                        {
                            Logger.LogLine(LogLevel.DEBUG, "Click UpdateHere fail:" + e.ToString());
                        }
                        break;
                    case ToastMsg.ToastMsg_RESTART:
                        // Forwards the action id and the button's keyString to the WPF side under
                        // the set-app job; the trailing 0 is passed through unchanged.
                        ClassMessage.sendMessage2WPF(TargetJob.JOB_SET_APP, (int)arg, 0, keyString);
                        break;
                    case ToastMsg.LaunchNetworkSecuryCommPage:
                    case ToastMsg.NotificationCenterResponse:
                    case ToastMsg.TOAST_MMS_IMPORT_YES:
                    case ToastMsg.TOAST_MMS_IMPORT_NO:
                        // The OSD clone import's Yes/No buttons (DDMMMS.TriggerLoopAllMonitors).
                        ClassDDMMMS.GetInstance()?.OnNotificationButtonClick(arg, keyString);
                        break;
                    case ToastMsg.UPDATE_REBOOT:
                        // Hands a reboot click to the OTA firmware-update routine.
                        Ota.CLIFWUpdateClickNow();
                        break;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] CheckInput error:" + e.Message);
            }
        }

        /// <summary>
        /// Shows a plain two-line toast with caller-supplied text. It has no tag, no buttons and no
        /// return value, and any click on it carries no arguments, so it is ignored.
        /// </summary>
        public void ShowToast(string title, string mag)
        {
            try
            {
                if (IsShowToast())
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                    {
                        var content = new ToastContentBuilder().AddText(title).AddText(mag);
                        content.Show();
                    }));
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] ShowToast error:" + e.Message);
            }
        }

        /// <summary>
        /// Shows caller-supplied text with up to two optional buttons, and tags the toast so
        /// RemoveToast can later withdraw it. Each button carries both an action id and the
        /// caller's keyString, which CheckInput receives on click.
        /// </summary>
        public void ShowToast(string tag, string title, string msg, ToastButtonEx tbe1 = null, ToastButtonEx tbe2 = null)
        {
            try
            {
                if (IsShowToast())
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                    {
                        var content = new ToastContentBuilder().AddText(title).AddText(msg);

                        // Each ToastButtonEx is optional; passing only tbe2 still adds a single
                        // button.
                        if (tbe1 != null)
                        {
                            var toastbtn1 = new ToastButton();
                            toastbtn1.SetContent(tbe1.content);
                            toastbtn1.AddArgument("action", (int)tbe1.toastMsg);
                            toastbtn1.AddArgument("keyString", tbe1.keyString);
                            toastbtn1.SetBackgroundActivation();
                            content.AddButton(toastbtn1);
                        }
                        if (tbe2 != null)
                        {
                            var toastbtn2 = new ToastButton();
                            toastbtn2.SetContent(tbe2.content);
                            toastbtn2.AddArgument("action", (int)tbe2.toastMsg);
                            toastbtn2.AddArgument("keyString", tbe2.keyString);
                            toastbtn2.SetBackgroundActivation();
                            content.AddButton(toastbtn2);
                        }
                        Logger.LogLine(LogLevel.INFO, $"{this.GetType().Name} {System.Reflection.MethodBase.GetCurrentMethod().Name} " +
                            $"tag = {tag}, title = {title}, msg = {msg}");
                        // The tag is assigned in the callback that runs before the toast is shown,
                        // so the notification appears in history under that tag.
                        content.Show(toast =>
                        {
                            toast.Tag = tag;
                        });

                    }));
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] ShowToast error:" + e.Message);
            }
        }

        /// <summary>
        /// Same as the tagged overload, but each list item becomes its own wrapped text line inside
        /// one adaptive group. An empty list leaves only the title.
        /// </summary>
        public void ShowToast(string tag, string title, List<string> msgs, ToastButtonEx tbe1 = null, ToastButtonEx tbe2 = null)
        {
            try
            {
                if (IsShowToast())
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                    {
                        var content = new ToastContentBuilder().AddText(title);
                        AdaptiveSubgroup subgroup = new AdaptiveSubgroup();
                        foreach (var msg in msgs)
                        {
                            // Each line wraps to at most four lines in the base text style; longer
                            // text is cut off by the toast renderer.
                            subgroup.Children.Add(new AdaptiveText()
                            {
                                HintWrap = true,
                                HintMaxLines = 4,
                                HintStyle = AdaptiveTextStyle.Base,
                                Text = msg
                            });
                        }
                        content.AddVisualChild(new AdaptiveGroup() { Children = { subgroup } });

                        if (tbe1 != null)
                        {
                            var toastbtn1 = new ToastButton();
                            toastbtn1.SetContent(tbe1.content);
                            toastbtn1.AddArgument("action", (int)tbe1.toastMsg);
                            toastbtn1.AddArgument("keyString", tbe1.keyString);
                            toastbtn1.SetBackgroundActivation();
                            content.AddButton(toastbtn1);
                        }
                        if (tbe2 != null)
                        {
                            var toastbtn2 = new ToastButton();
                            toastbtn2.SetContent(tbe2.content);
                            toastbtn2.AddArgument("action", (int)tbe2.toastMsg);
                            toastbtn2.AddArgument("keyString", tbe2.keyString);
                            toastbtn2.SetBackgroundActivation();
                            content.AddButton(toastbtn2);
                        }
                        content.Show(toast =>
                        {
                            toast.Tag = tag;
                        });
                    }));
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] ShowToast error:" + e.Message);
            }
        }

        /// <summary>
        /// Like the enum-based overload, but the body text comes from the caller instead of a
        /// resource lookup.
        /// </summary>
        public bool ShowToast(ToastTitle title, ToastMsg mag, string msg)
        {
            try
            {
                if (IsShowToast())
                {
                    string stitle = "";
                    string sMsg = msg;
                    switch (title)
                    {
                        case ToastTitle.CONNECT_FAIL:
                            stitle = LanguageLibrary.FindResourceString("ConnectFail");
                            break;

                        case ToastTitle.CONNECT_MSG:
                            stitle = LanguageLibrary.FindResourceString("ConnectMsg");
                            break;

                        case ToastTitle.New_Version_Available:
                            stitle = LanguageLibrary.FindResourceString("NewVersionAvailable");
                            break;
                    }
                    // A null or empty message throws, and the catch below logs it and returns
                    // false, so nothing is queued. For example, calling with msg "" returns false.
                    if (string.IsNullOrEmpty(sMsg))
                    {
                        throw new ArgumentNullException();
                    }

                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new System.Action(() =>
                    {
                        var content = new ToastContentBuilder().AddText(stitle).AddText(sMsg);

                        // Only the key-expiry warning gets a button; any other message is shown as
                        // plain text.
                        if (mag == ToastMsg.NetworkKvmKeyExpiredWarning)
                        {
                            string btn = LanguageLibrary.FindResourceString("here");
                            content.AddButton(new ToastButton().SetContent(btn).AddArgument("action", (int)ToastMsg.NetworkKvmKeyExpiredWarning)
                                .SetBackgroundActivation());
                            Logger.LogLine(LogLevel.DEBUG, "Show Toast: NetworkKvmKeyExpiredWarning");
                        }

                        content.Show();

                        Logger.LogLine(LogLevel.DEBUG, "Show Toast: Success");
                    }));
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] ShowToast error:" + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Re-reads the personalize setting on every call and returns true only when notifications
        /// are enabled, the shell accepts notifications and more than three hours have passed since
        /// setup completed. The &amp;&amp; short-circuits, so a disabled setting skips the shell
        /// and setup-time checks. If the settings read throws, it returns true.
        /// </summary>
        public bool IsShowToast()
        {
            try
            {
                personalizeSetting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();
                Logger.LogLine(LogLevel.DEBUG, "Notification Enable:" + personalizeSetting.bNotification.ToString());
                if (personalizeSetting.bNotification && getSHQueryUserNotificationStateIsACCEPTS() && getGetOobeCompleteDate())
                {
                    Logger.LogLine(LogLevel.DEBUG, "IsShowToast:" + "True");
                    return true;
                }
                else
                {
                    Logger.LogLine(LogLevel.DEBUG, "IsShowToast:" + "False");
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] IsShowToast error:" + e.Message);
            }
            // Reached only when an exception occurred; the fallback is to allow the toast.
            return true;
        }

        /// <summary>
        /// Runs the same shell-state and setup-time checks as IsShowToast, but ignores the user's
        /// notification setting and is static. It also falls back to true if an exception occurs.
        /// </summary>
        public static bool IsShowStateAviable()
        {
            try
            {
                if (getSHQueryUserNotificationStateIsACCEPTS() && getGetOobeCompleteDate())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] IsShowStateAviable error:" + e.Message);
            }
            return true;
        }

        /// <summary>
        /// Returns true only for the accepts-notifications state (5). Quiet time (6), presentation
        /// mode (4) and the other states return false. If the P/Invoke itself throws, for example
        /// because the DLL or entry point cannot be loaded, the catch returns true.
        /// </summary>
        public static bool getSHQueryUserNotificationStateIsACCEPTS()
        {
            try
            {
                QUERY_USER_NOTIFICATION_STATE state;
                SHQueryUserNotificationState(out state);
                bool isACCEPTS = (state == QUERY_USER_NOTIFICATION_STATE.QUNS_ACCEPTS_NOTIFICATIONS);
                Logger.LogLine(LogLevel.DEBUG, "SHQueryUserNotificationState is:" + state.ToString() + ",isACCEPTS: " + isACCEPTS.ToString());
                return isACCEPTS;
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] getSHQueryUserNotificationStateIsACCEPTS error:" + e.Message);
            }
            return true;
        }

        public static bool getGetOobeCompleteDate()
        {
            try
            {
                // A null result skips the check and falls through to the final return true, so a
                // missing setup time never blocks toasts.
                string OobeCompleteTime = Platinum_DirectApi_Sample.Helper.ProfileHelper.GetOobeCompleteDate();
                if (OobeCompleteTime != null)
                {
                    DateTime now = DateTime.Now;
                    // Parsing uses the current culture; a string that cannot be parsed throws, is
                    // logged, and also ends in true.
                    DateTime oobeTime = Convert.ToDateTime(OobeCompleteTime);
                    oobeTime = oobeTime.AddHours(3);  //OOBE Complete Time + 3 HRS
                    // Example: setup finished at 09:00, so oobeTime becomes 12:00. At 11:30
                    // Compare is negative and the method returns false; at 12:01 it is positive
                    // and returns true. Exactly 12:00 gives 0 and still returns false.
                    if (DateTime.Compare(now, oobeTime) > 0)
                    {
                        Logger.LogLine(LogLevel.DEBUG, string.Format("getGetOobeCompleteDate: true"));
                        return true;
                    }
                    Logger.LogLine(LogLevel.DEBUG, string.Format("getGetOobeCompleteDate: false"));
                    return false;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, "[ToastHandler] getGetOobeCompleteDate error:" + e.Message);
            }
            Logger.LogLine(LogLevel.DEBUG, string.Format("getGetOobeCompleteDate: true"));
            return true;
        }
    }

    /// <summary>
    /// Describes one optional toast button. content is its label, and toastMsg and keyString become
    /// the "action" and "keyString" arguments that OnActivated parses and passes to CheckInput.
    /// </summary>
    public class ToastButtonEx
    {
        public string content;
        public ToastMsg toastMsg;
        public string keyString;

        public ToastButtonEx()
        {
        }
    }
}
