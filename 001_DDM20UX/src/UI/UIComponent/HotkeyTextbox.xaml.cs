/*
 * Lets the user record a key combination for one hotkey function, shows it in the tbHotkey text
 * box and exchanges it with a companion Winform process that registers it. On focus the control
 * subscribes BasicRecieveEvent and announces itself. PreviewKeyDown unregisters the old
 * combination and builds a new HotkeyWinform in hk from the pressed key and modifiers; KeyUp
 * checks it, asks for confirmation of single keys and sends it as a SendSetting message.
 * Registration results and conflict reports come back through BasicRecieveEvent, which reloads the
 * stored setting or opens a dialog through showconflictMsg. While keys are pressed, every
 * HotkeyTextbox in the window stops hit testing, and the 500 ms timerUnfocus turns it back on
 * after the last key or dialog.
 */
using DorreTia;
using DorreTia.Communication;
using DorreTia.UISetting;
using DorreTia.Utility;
using DDM2._0_UX.ViewPage;
using DDMExtension.DDMHandler;
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Windows.Resources;
using System.Windows.Threading;
using static DDM2._0_UX.UI.UIComponent.HotkeyTextbox;
using Application = System.Windows.Application;
using UserControl = System.Windows.Controls.UserControl;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using ListViewItem = System.Windows.Controls.ListViewItem;
using System.Reflection;
using DDM2._0_UX.DorreTia.Utility;
namespace DDM2._0_UX.UI.UIComponent
{
    /// <summary>
    /// Interaction logic for HotkeyTextbox.xaml
    /// </summary>
    public partial class HotkeyTextbox : UserControl
    {
        /// <summary>
        /// Shared by all instances; after a dialog completes it is replaced with a fresh
        /// ShowMsgDialog, so button settings from one dialog do not carry into the next.
        /// </summary>
        private static ShowMsgDialog showMsgDialog = new ShowMsgDialog();
        /// <summary>
        /// Static, so it records whether any instance has BasicRecieveEvent subscribed; GotFocus
        /// sets it and LostFocus clears it for all instances.
        /// </summary>
        private static bool EventRegedit = false;
        /// <summary>
        /// Registered under the name "HotkeyType" and read by the HotkeyType property; its value
        /// selects which function's setting is loaded, sent and matched against incoming results.
        /// </summary>
        public static readonly System.Windows.DependencyProperty SetName = DependencyProperty.Register(
        "HotkeyType", typeof(HotkeyFunTable), typeof(HotkeyTextbox));
        public HotkeyFunTable HotkeyType
        {
            get
            {
                return (HotkeyFunTable)GetValue(SetName);
            }
            set
            {
                SetValue(SetName, value);
            }
        }

        /// <summary>
        /// Stored hotkey settings, taken from ClassDDMHotKeySetting by InitText, KeyUp and
        /// updateHotkey; KeyUp reads it before refreshing it, so InitText must have run first or
        /// the read throws and KeyUp's catch logs the failure.
        /// </summary>
        private DDMHotKeySetting hkDDM
        {
            get; set;
        }

        private Type _T = Type.File;
        public Type T
        {
            get { return _T; }
            set { _T = value; }
        }
        public enum Type
        {
            File,
            Folder
        }

        /// <summary>
        /// Set only while setTextboxValue assigns the Text; PreviewKeyDown returns early during
        /// that window.
        /// </summary>
        private bool blockHandlers = false;

        /// <summary>
        /// The combination being edited and displayed; PreviewKeyDown replaces or clears it, KeyUp
        /// sends it, and InitText reloads it from the stored settings.
        /// </summary>
        private global::DorreTia.UISetting.HotkeyWinform hk = new global::DorreTia.UISetting.HotkeyWinform();
        private bool isEdit = false;
        /// <summary>
        /// Counts subscriptions made in GotFocus across all instances; it is only written to the
        /// log.
        /// </summary>
        private static int registryCt = 0;
        /// <summary>
        /// Last combination KeyUp sent as a change; updateHotkey compares it with hk to decide
        /// whether a failed registration belongs to this edit.
        /// </summary>
        private HotkeyWinform hkSend = new HotkeyWinform();
        /// <summary>
        /// The stored setting for HotkeyType as last read by KeyUp or updateHotkey; Shift+Tab
        /// resends it and showconflictMsg may unregister it.
        /// </summary>
        private HotkeyWinform hkCur = new HotkeyWinform();
        /// <summary>
        /// Time of the last accepted single-key release; both key handlers ignore keys that arrive
        /// within DDMConfig.HotekeyInvokeDelay of it.
        /// </summary>
        private DateTime onSingleKeyLastInvoked = DateTime.MinValue;
        /// <summary>
        /// One timer per instance, so each constructor adds a Tick handler only to its own timer;
        /// the handler only stops the timer and restores hit testing.
        /// </summary>
        private DispatcherTimer timerUnfocus = new DispatcherTimer();
        /// <summary>
        /// Set while showconflictMsg runs its dialog; KeyUp's single-key path stops without a
        /// warning when it finds it set, and clears it.
        /// </summary>
        private bool conflict = false;
        /// <summary>
        /// Set by a key down that passed the delay check and cleared by the single-key KeyUp path,
        /// which reports a conflict when a key comes up without such a key down and hk differs from
        /// the stored key.
        /// </summary>
        private bool bKeyDown = false;
        /// <summary>
        /// Set when a Shift key goes down; a later Tab then resends the stored setting and clears
        /// it.
        /// </summary>
        private bool bShift = false;
        public HotkeyTextbox()
        {
            InitializeComponent();
            // Starts two seconds in the past so the first key falls outside the delay window,
            // unless DDMConfig.HotekeyInvokeDelay is longer than that.
            onSingleKeyLastInvoked = DateTime.Now.AddSeconds(-2);
            // Each key event, lost focus and finished dialog restarts this 500 ms timer, so hit
            // testing on the hotkey boxes comes back half a second after the last of them.
            timerUnfocus.Interval = TimeSpan.FromMilliseconds(500);
            timerUnfocus.Tick += Unfocustimer_Tick;
        }
        private void tbHotkey_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // prevent lose focus when alt + tab
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Delegate)(new Action(() =>
            {
                // Runs synchronously on the UI dispatcher; while keyIsDown is set by
                // PreviewKeyDown and Tab is not held, the focus change is cancelled by marking it
                // handled, so Tab can still move focus away.
                if (FormHandler.GetInstance().keyIsDown && !Keyboard.IsKeyDown(System.Windows.Input.Key.Tab))
                    e.Handled = true;
            })));
        }
        /// <summary>
        /// Other boxes are blocked and the timer restarted before any early return, so even ignored
        /// keys keep hit testing off for another 500 ms.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Delegate)(new Action(() =>
            {
                ChangeFocusabilityOfOtherHotkeyTextBoxes(false);
            })));

            // Read by the lost-focus preview handler to hold focus; KeyUp and LostFocus clear it.
            FormHandler.GetInstance().keyIsDown = true;
            timerUnfocus.Stop();
            timerUnfocus.Start();
            // Shift followed by Tab resends hkCur and returns without marking the event handled,
            // so WPF's own Shift+Tab navigation can still run.
            if (bShift && e.Key == System.Windows.Input.Key.Tab)
            {
                bShift = false;
                ClassMessage.sendMessage2Winform(TargetJob.hotkeyCommunicate, (int)HotkeyType, (int)CommunicatePara.SendSetting, hkCur);
                return;
            }
            if (e.Key == System.Windows.Input.Key.LeftShift || e.Key == System.Windows.Input.Key.RightShift)
                bShift = true;
            else if (e.Key == System.Windows.Input.Key.Tab)
            {
                // A plain Tab moves focus to the next element and returns before any key is
                // recorded.
                TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
                MoveFocus(request);
                return;
            }
            if (blockHandlers)
                return;

            // Inside the delay window after a single key was accepted, the key is swallowed and
            // nothing is recorded; with a one second delay, a key 0.4 s after the last accepted
            // single key is dropped.
            if (DateTime.Now - onSingleKeyLastInvoked <= DDMConfig.HotekeyInvokeDelay)
            {
                Logger.LogLine(LogLevel.DEBUG, string.Format("{0} {1} DateTime.Now({2}) - onSingleKeyLastInvoked({3}) <= DDMConfig.HotekeyInvokeDelay({4})",
                    GetType().Name, MethodBase.GetCurrentMethod().Name, DateTime.Now, onSingleKeyLastInvoked, DDMConfig.HotekeyInvokeDelay));
                e.Handled = true;
                return;
            }
            bKeyDown = true;
            isEdit = true;
            Logger.LogLine(LogLevel.IMPORTANT, $"Hotkey {HotkeyType.ToString()} PreviewKeyDown.");
            // Asks the companion to unregister the combination currently held in hk before hk is
            // changed below.
            MISC.sendHotkeyUnregistry2Winform(hk);

            hkSend = new HotkeyWinform();
            e.Handled = true;
            // While Alt is held WPF reports Key.System and puts the real key in SystemKey.
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            // Converts the WPF key to its Win32 virtual-key code and reads it as a Windows Forms
            // Keys value, the type HotkeyWinform works with.
            Keys tmp = (System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(key);
            // Backspace or Escape clears the hotkey: key -1 and no special key mark it empty, and
            // the cleared value is sent as the new setting and shown in the box.
            if (tmp == Keys.Back || tmp == Keys.Escape)
            {
                hk.keyExclusiveSpecial = Keys.None;
                hk.key = -1;
                ClassMessage.sendMessage2Winform(TargetJob.hotkeyCommunicate, (int)HotkeyType, (int)CommunicatePara.SendSetting, hk);
                setTextboxValue(sender, hk);
            }
            else if (tmp == Keys.Return || tmp == Keys.LWin || tmp == Keys.RWin)
            {
                // Enter or a Windows key sends hk as it stands, then clears its key fields
                // locally; KeyUp treats these keys as a request to leave the box.
                ClassMessage.sendMessage2Winform(TargetJob.hotkeyCommunicate, (int)HotkeyType, (int)CommunicatePara.SendSetting, hk);
                hk.keyExclusiveSpecial = Keys.None;
                hk.key = -1;
                timerUnfocus.Stop();
                timerUnfocus.Start();
            }
            else
            {
                // Each other key starts from a fresh HotkeyWinform; after updateSpecialKeyState
                // the isControl, isAlt and isShift flags are read.
                hk = new global::DorreTia.UISetting.HotkeyWinform();
                hk.updateSpecialKeyState();
                // for normal key a short delay after the key avoids a dead lock with the hotkey message.
                if (!hk.isControl && !hk.isAlt && !hk.isShift)
                    Thread.Sleep(50);
                Keys keyExclusiveSpecial;
                string s="";
                // hk.key and its special key are set only when getKeyExclusiveSpecial accepts the
                // key; IsValidHotkey then decides whether the box is updated.
                if (hk.getKeyExclusiveSpecial(tmp, out keyExclusiveSpecial))
                {
                    hk.key = (int)tmp;
                    hk.setKeyExclusiveSpecial(keyExclusiveSpecial);
                    s = keyExclusiveSpecial.ToString();
                }
                // The text is rewritten only for a valid combination, so a press that produced
                // nothing usable leaves the previous text visible.
                if (IsValidHotkey(hk))
                    setTextboxValue(sender, hk);

                Logger.LogLine(LogLevel.IMPORTANT, $"tbHotkey_PreviewKeyDown1 hk   , isShift = {hk.isShift}, isControl = {hk.isControl}, isAlt = {hk.isAlt}, key = {hk.key.ToString()},dkekeekekej keyExclusiveSpecial={hk.keyExclusiveSpecial.ToString()}");
                Logger.LogLine(LogLevel.IMPORTANT, $"tbHotkey_PreviewKeyDown1 hk=" + hk.getDisplayString());
            }
            Logger.LogLine(LogLevel.IMPORTANT, $"TextBox_PreviewKeyDown: " + HotkeyType.ToString() + " " + key.ToString());
            timerUnfocus.Stop();
            timerUnfocus.Start();
            return;
        }
        /// <summary>
        /// Writes hk's display string into the text box that raised the event, with blockHandlers
        /// set around the assignment.
        /// </summary>
        private void setTextboxValue(object sender, HotkeyWinform hk)
        {
            var sHotkey = hk.getDisplayString();
            blockHandlers = true;
            ((System.Windows.Controls.TextBox)sender).Text = sHotkey;
            blockHandlers = false;
            Logger.LogLine(LogLevel.IMPORTANT, $"setTextboxValue, sTbHotkey={sHotkey}");
        }
        

        /// <summary>
        /// Ends the edit session: drops this instance's subscription, clears the shared
        /// EventRegedit flag and keyIsDown, tells the companion no hotkey box has focus, and
        /// restarts the timer so hit testing returns after 500 ms.
        /// </summary>
        private void tbHotkey_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox t = sender as System.Windows.Controls.TextBox;
            if (t != null)
            {
                Logger.LogLine(LogLevel.DEBUG,$"Hotkey at {HotkeyType.ToString()} LostFocus.");
                Logger.LogLine(LogLevel.DEBUG, $"-----------------------------------------------LostFocus -= BasicRecieveEvent{HotkeyType.ToString()}, registryCt:{registryCt.ToString()}");

                DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                EventRegedit = false;
                isEdit = false;
                FormHandler.GetInstance().keyIsDown = false;
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Delegate)(new Action(() =>
                {
                    MISC.sendHotkeyFocusChanged2Winform(false, HotkeyFunTable.other);
                    timerUnfocus.Stop();
                    timerUnfocus.Start();
                })));
            }
        }

        /// <summary>
        /// Tells the companion which function now has focus and subscribes BasicRecieveEvent once,
        /// guarded by the shared EventRegedit flag.
        /// </summary>
        private void tbHotkey_GotFocus(object sender, RoutedEventArgs e)
        {
            isEdit = false;
            Logger.LogLine(LogLevel.DEBUG,$"Hotkey at {HotkeyType.ToString()} GotFocus Unregistry2Winform.");
            MISC.sendHotkeyFocusChanged2Winform(true, HotkeyType);
            if (EventRegedit == false)
            {
                // Removing a handler that is not attached does nothing, so up to ten leftover
                // subscriptions of this instance's handler are dropped before exactly one is
                // added.
                for (int i = 0; i < 10; i++)
                {
                    DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                }
                DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;
                registryCt++;
                EventRegedit = true;

                Logger.LogLine(LogLevel.DEBUG,$"-----------------------------------------------GotFocus += BasicRecieveEvent{HotkeyType.ToString()}, registryCt:{registryCt.ToString()}");
            }
        }

        /// <summary>
        /// Ends hotkey editing by a route chosen by HotkeyType; each of the first two branches
        /// returns after sending its message.
        /// </summary>
        public void hkUnfocus()
        {
            // Relies on the enum's numeric order: every HotkeyFunTable value from imageSelect to
            // inputSource inclusive goes through ClassApp2AppCommunication with one Job value, and
            // autoColor and hotPlug use another.
            if (HotkeyType >= HotkeyFunTable.imageSelect && HotkeyType <= HotkeyFunTable.inputSource)
            {
                CommunityDataStruct args = new();
                args.AddVal("Job", (byte)97);
                ClassApp2AppCommunication.GetInstance().Send(args);
                return;
            }
            else if (HotkeyType == HotkeyFunTable.autoColor || HotkeyType == HotkeyFunTable.hotPlug)
            {
                CommunityDataStruct args = new();
                args.AddVal("Job", (byte)99);
                ClassApp2AppCommunication.GetInstance().Send(args);
                return;
            }
            // All other types go to the main form's forceHKUnfocus.
            FormHandler.GetInstance().FullUIForm.forceHKUnfocus();
        }
        /// <summary>
        /// Stops the timer so it fires once per restart, then makes every hotkey box in the window
        /// hit-testable again.
        /// </summary>
        private void Unfocustimer_Tick(object? sender, EventArgs? e)
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Delegate)(new Action(() =>
            {
                timerUnfocus.Stop();
                ChangeFocusabilityOfOtherHotkeyTextBoxes(true);
            })));
        }

        /// <summary>
        /// Applies to every HotkeyTextbox found in the window, this one included; a control not yet
        /// in a window changes nothing.
        /// </summary>
        private void ChangeFocusabilityOfOtherHotkeyTextBoxes(bool canFocus)
        {
            Window wnd = Window.GetWindow(this);
            if (wnd != null)
            {
                IEnumerable<HotkeyTextbox> childs = FindVisualChildren<HotkeyTextbox>(wnd);
                foreach (HotkeyTextbox tb in childs)
                    tb.IsHitTestVisible = canFocus;
            }
        }
        /// <summary>
        /// Walks the visual tree depth first, yielding a match before its own descendants and still
        /// searching inside matches; a null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after each key release and decides what to do with the combination PreviewKeyDown
        /// built in hk: single keys need confirmation, Enter and Windows keys end editing, and
        /// other valid combinations are sent to the companion. As an async void method, its
        /// failures are caught and logged here.
        /// </summary>
        private async void tbHotkey_KeyUp(object sender, KeyEventArgs e)
        {
            FormHandler.GetInstance().keyIsDown = false;
            if (e.Key == Key.Tab)
            {
                TraversalRequest request = new TraversalRequest(FocusNavigationDirection.Next);
                MoveFocus(request);
                return;
            }
            try
            {
                isEdit = true;
                Key key = e.Key == Key.System ? e.SystemKey : e.Key;
                Keys tmp = (System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(key);
                Logger.LogLine(LogLevel.DEBUG,"key:"+ key.ToString());
                Logger.LogLine(LogLevel.DEBUG,$"Hotkey_KeyUp.");
                // Reads the stored setting before hkDDM is refreshed further down.
                HotkeyWinform hksetting = hkDDM.GetKey(HotkeyType);
                RegisterDDMHotkey.GetInstance().HkType = HotkeyType;
                Logger.LogLine(LogLevel.DEBUG, $"[Hotkey_KeyUp] HotkeyType={HotkeyType} hk={hk.getDisplayString()}");

                // A single-key combination takes its own path with its own delay check and a
                // confirmation dialog.
                if (hk.IsSingleKey())
                {
                    Logger.LogLine(LogLevel.DEBUG, $"Hotkey_KeyUp IsSingleKey");
                    if (DateTime.Now - onSingleKeyLastInvoked <= DDMConfig.HotekeyInvokeDelay)
                    {
                        Logger.LogLine(LogLevel.DEBUG, string.Format("{0} {1} DateTime.Now({2}) - onSingleKeyLastInvoked({3}) <= DDMConfig.HotekeyInvokeDelay({4})",
                            GetType().Name, MethodBase.GetCurrentMethod().Name, DateTime.Now, onSingleKeyLastInvoked, DDMConfig.HotekeyInvokeDelay));
                        e.Handled = true;
                        return;
                    }
                    // Stamped before the checks below, so any single-key release past the delay
                    // starts a new window even if it then stops early.
                    onSingleKeyLastInvoked = DateTime.Now;

                    // A release with no accepted key down in this box, for a set key that differs
                    // from the stored one, is reported as a conflict.
                    if (!bKeyDown && hk.key != -1 && hk.key != hksetting.key)
                    {
                        showconflictMsg("HKconflictMsg");
                        return;
                    }
                    // Unchanged single key: resend it and leave the box without asking.
                    if (hk.CompareKey(hksetting))
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Delegate)(new Action(() =>
                        {
                            ClassMessage.sendMessage2Winform(TargetJob.hotkeyCommunicate, (int)HotkeyType, (int)CommunicatePara.SendSetting, hk);
                        })));
                        hkUnfocus();
                        return;
                    }
                    bKeyDown = false;
                    // A conflict dialog is already open, so no single-key warning is shown; the
                    // flag is cleared here.
                    if (conflict)
                    {
                        conflict = false;
                        return;
                    }
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Delegate)(new Action(() =>
                    {
                        ChangeFocusabilityOfOtherHotkeyTextBoxes(false);
                    })));
                    // Yes/No warning about using a single key; other boxes are blocked and editing
                    // is ended before the answer is awaited.
                    showMsgDialog.SetButton("Yes", "No");
                    hkUnfocus();
                    // The await frees the UI thread; the steps after it run once the user answers.
                    MyResult res = await showMsgDialog.ShowDialog("HKTitle", "HKSingleKeyWarn");
                    showMsgDialog = new ShowMsgDialog();
                    MISC.sendHotkeyFocusChanged2Winform(true, HotkeyType);
                    hkUnfocus();

                    Logger.LogLine(LogLevel.IMPORTANT, "showMsgDialog HKSingleKeyWarn");
                    // Resubscribes when LostFocus cleared the shared flag while the dialog was
                    // open.
                    if (!EventRegedit)
                        DDMHandler.GetInstance().RecieveEvent += BasicRecieveEvent;

                    timerUnfocus.Stop();
                    timerUnfocus.Start();

                    // No: InitText with reg true reloads the stored key into hk and the box,
                    // resends it and reports focus lost, then the subscription is dropped.
                    if (res == MyResult.No)
                    {
                        InitText(HotkeyFunTable.other, true);
                        DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                        return;
                    }
                    // Yes: falls through to send the single key like any other combination.
                    MISC.sendHotkeyFocusChanged2Winform(false, HotkeyFunTable.other);
                }
                else
                {
                    // hk.key is -1 after a clear, Enter or Windows key down; releasing any key
                    // other than those and Shift while it is -1 is reported as a conflict.
                    if (hk.key == -1 && tmp != Keys.Back && tmp != Keys.Escape && tmp != Keys.Return && tmp != Keys.LWin && tmp != Keys.RWin && tmp != Keys.LShiftKey && tmp != Keys.RShiftKey)
                    {
                        showconflictMsg("HKconflictMsg");
                        return;
                    }

                    // Enter and the Windows keys end editing without sending anything further.
                    if (tmp == Keys.Return || tmp == Keys.LWin || tmp == Keys.RWin)
                    {
                        hkUnfocus();
                        return;
                    }
                }

                // Refreshes the stored settings so hkCur holds the current stored value for
                // HotkeyType.
                hkDDM = ClassDDMHotKeySetting.GetInstance().DDMHotKeySettings;
                hkCur = hkDDM.GetKey(HotkeyType);
                Logger.LogLine(LogLevel.DEBUG, "[Hotkey_KeyUp] hkCur=" + hkCur.getDisplayString() + " hk=" + hk.getDisplayString());
                if (IsValidHotkey(hk))
                {
                    // Both branches send hk; this one also records it in hkSend. It is taken when
                    // hk differs from the stored key or the stored key uses Ctrl or Shift, and hk
                    // is not what was last sent; stored Alt+F3 with hk Alt+F3 takes the else
                    // branch.
                    if ((!hk.CompareKey(hkCur) || hkCur.isControl || hkCur.isShift) && !hk.CompareKey(hkSend))
                    {
                        Logger.LogLine(LogLevel.IMPORTANT, $"[Hotkey_KeyUp] hkSend {HotkeyType.ToString()} KeyUp, Send hkSend:{hkSend.getDisplayString()}.");
                        Logger.LogLine(LogLevel.IMPORTANT, $"[Hotkey_KeyUp] Hotkey {HotkeyType.ToString()} KeyUp, Send hk:{hk.getDisplayString()}.");
                        ClassMessage.sendMessage2Winform(TargetJob.hotkeyCommunicate, (int)HotkeyType, (int)CommunicatePara.SendSetting, hk);
                        // Keeps a reference to hk, not a copy; PreviewKeyDown gives hkSend a new
                        // object before changing hk, so later edits do not change it.
                        hkSend = hk;
                    }
                    else
                    {
                        Logger.LogLine(LogLevel.IMPORTANT, "Hotkey SAME.");
                        Logger.LogLine(LogLevel.IMPORTANT, $"[Hotkey_KeyUp] SAME. hkSend {HotkeyType.ToString()} KeyUp, Send hkSend:{hkSend.getDisplayString()}.");
                        Logger.LogLine(LogLevel.IMPORTANT, $"[Hotkey_KeyUp] SAME. Hotkey {HotkeyType.ToString()} KeyUp, Send hk:{hk.getDisplayString()}.");
                        Logger.LogLine(LogLevel.IMPORTANT, $"[Hotkey_KeyUp] SAME. hkCur {HotkeyType.ToString()} KeyUp, Send hk:{hkCur.getDisplayString()}.");
                        ClassMessage.sendMessage2Winform(TargetJob.hotkeyCommunicate, (int)HotkeyType, (int)CommunicatePara.SendSetting, hk);
                    }
                }

                timerUnfocus.Stop();
                timerUnfocus.Start();
            }
            catch
            {
                // Any failure in the steps above, including an unset hkDDM, ends here with only a
                // log line.
                Logger.LogLine(LogLevel.IMPORTANT," Hotkey KeyUp Fail.");
            }
            return;
        }

        /// <summary>
        /// Loads the stored combination for HotkeyType into hk and the box; passing other keeps the
        /// current HotkeyType.
        /// </summary>
        internal void InitText(HotkeyFunTable type = HotkeyFunTable.other, bool reg = false)
        {
            if (type != HotkeyFunTable.other)
                HotkeyType = type;
            string sHotkey = "None";
            hkDDM = ClassDDMHotKeySetting.GetInstance().DDMHotKeySettings;
            // Queued with BeginInvoke, so hk and the text change only after InitText returns and
            // the dispatcher reaches this work.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Delegate)(new Action(() =>
            {
                hk = hkDDM.GetKey(HotkeyType);
                // Rebuilds the special-key part of the loaded setting from its key code, as
                // BasicRecieveEvent also does for results.
                hk.setKeyExclusiveSpecial(hk.key);
                sHotkey = hk.getDisplayString();
                // An empty display string shows the InputSourceHotkeyNone resource string instead.
                sHotkey = sHotkey.Length == 0 ? LanguageLibrary.FindResourceString("InputSourceHotkeyNone") : sHotkey;
                tbHotkey.Text = sHotkey;
                // With reg, the reloaded value is sent back as the setting and the companion is
                // told no box has focus.
                if (reg)
                {
                    ClassMessage.sendMessage2Winform(TargetJob.hotkeyCommunicate, (int)HotkeyType, (int)CommunicatePara.SendSetting, hk);
                    MISC.sendHotkeyFocusChanged2Winform(false, HotkeyFunTable.other);
                }
            })));
        }

        internal HotkeyWinform GetKey()
        {
            return hk;
        }

        /// <summary>
        /// Handles a registration result for this HotkeyType: reloads the stored value and shows a
        /// conflict dialog when registering the key KeyUp sent failed.
        /// </summary>
        private void updateHotkey(RegistryResult res)
        {

            InitText();
            hkDDM = ClassDDMHotKeySetting.GetInstance().DDMHotKeySettings;
            hkCur = hkDDM.GetKey(HotkeyType);
            // A conflict is reported only if the companion rejected the key KeyUp sent as new
            // (KeyUp's test, with hkSend now holding that key).
            if ((!hk.CompareKey(hkCur) || hkCur.isControl || hkCur.isShift) && hk.CompareKey(hkSend))
                if (!res.bRegistryResult)
                {
                    showconflictMsg("HKconflictMsg");
                }
        }
        /// <summary>
        /// With oldfunc and newfunc from a hotkeyConfilt message it asks Yes/No and replies to the
        /// companion; otherwise it shows only a close button. Editing is ended both before and
        /// after the dialog.
        /// </summary>
        private async void showconflictMsg(string msg, int oldfunc = -1, int newfunc = -1,
            HotkeyWinform? tiggerhk = null)
        {
            try
            {
                isEdit = true;
                conflict = true;
                // Detached while the dialog is shown so focus returning to the box does not
                // resubscribe or announce it; it is reattached after the answer.
                tbHotkey.GotFocus -= tbHotkey_GotFocus;
                hkUnfocus();
                DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, (Delegate)(new Action(() =>
                {
                    ChangeFocusabilityOfOtherHotkeyTextBoxes(false);
                })));
                // Both indexes come from BasicRecieveEvent's hotkeyConfilt case; the defaults of
                // -1 select the message-only dialog.
                if (oldfunc != -1 && newfunc != -1)
                {
                    showMsgDialog.SetButton("Yes", "No");
                    MyResult res = await showMsgDialog.ShowDialog("HKTitle", msg);
                    MISC.sendHotkeyFocusChanged2Winform(true, HotkeyType);

                    Logger.LogLine(LogLevel.DEBUG, "showMsgDialog HKSingleKeyWarn");
                    tbHotkey.GotFocus += tbHotkey_GotFocus;
                    CommunityDataStruct args = new();
                    args.AddVal("Job", (byte)95);
                    // Yes replies "replace" with old, new and the trigger combination; No replies
                    // "restore" with only new.
                    if (res == MyResult.Yes)
                    {
                        args.AddVal("res", "replace");
                        args.AddVal("old", oldfunc);
                        args.AddVal("new", newfunc);
                        args.AddVal("hk", tiggerhk);
                    }
                    else
                    {
                        args.AddVal("res", "restore");
                        args.AddVal("new", newfunc);
                        // On restore, a stored combination that is set and is not a single key is
                        // unregistered as well.
                        if (hkCur.IsSingleKey() == false && hkCur.key != -1)
                            MISC.sendHotkeyUnregistry2Winform(hkCur);
                    }
                    UI2WinformCommunication.GetInstance().Send(args);
                }
                else
                {
                    showMsgDialog.SetButton("swClose", "");
                    MyResult res = await showMsgDialog.ShowDialog("HKTitle", msg);
                    MISC.sendHotkeyFocusChanged2Winform(true, HotkeyType);

                    Logger.LogLine(LogLevel.IMPORTANT, "showMsgDialog confilt with another hotkey configured in other application");

                    tbHotkey.GotFocus += tbHotkey_GotFocus;
                }
                timerUnfocus.Stop();
                timerUnfocus.Start();
                // A fresh dialog for the next caller; conflict is cleared only now, after the user
                // answered.
                showMsgDialog = new ShowMsgDialog();
                conflict = false;
                hkUnfocus();
                MISC.sendHotkeyFocusChanged2Winform(false, HotkeyFunTable.other);
                timerUnfocus.Stop();
                timerUnfocus.Start();
            }
            catch (Exception e)
            {
                // If anything above throws, the shared dialog is closed and the remaining steps
                // are skipped.
                showMsgDialog.CloseDialog();
            }
        }
        /// <summary>
        /// Handler for messages from the companion, subscribed by GotFocus and dropped on lost
        /// focus, on conflicts and after single-key results.
        /// </summary>
        private void BasicRecieveEvent(CommunityDataStruct args)
        {
            try
            {
                // Every message carries a Job byte that selects the case; other jobs are ignored.
                TargetJob job = (TargetJob)(byte)args.Value["Job"];

                switch (job)
                {
                    case TargetJob.uiAck:
                        if (MessageObject.parseMessage(args, out MessageObject mo))
                        {
                            // Only registration results for this control's HotkeyType are handled;
                            // results for other functions are ignored.
                            if (mo.job == TargetJob.hotkeyRegistryWin32Result && (HotkeyFunTable)mo.param1 == HotkeyType)
                            {
                                int state = (int)mo.param2;

                                RegistryResult res = JsonConvert.DeserializeObject<RegistryResult>(mo.obj.ToString());
                                res.hk.setKeyExclusiveSpecial(res.hk.key);
                                updateHotkey(res);
                                isEdit = true;
                                // After a single-key result the subscription is dropped, so
                                // further results wait for the next GotFocus.
                                if (hk.IsSingleKey())
                                {
                                    DDMHandler.GetInstance().RecieveEvent -= BasicRecieveEvent;
                                }
                            }
                        }
                        break;
                    case TargetJob.hotkeyConfilt:
                        Logger.LogLine(LogLevel.DEBUG, "showconflictMsg");
                        // The old and new function indexes and the triggering combination are read
                        // from the message dictionary; a missing entry throws and is logged below.
                        int oldfunc = (int)((Dictionary<string, dynamic?>)args.Value)["old"];
                        int newfunc = (int)((Dictionary<string, dynamic?>)args.Value)["new"];
                        HotkeyWinform tiggerhk = (HotkeyWinform)((Dictionary<string, dynamic?>)args.Value)["hk"];
                        showconflictMsg("HKconflictMsg2", oldfunc, newfunc, tiggerhk);
                        break;

                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.DEBUG, $"{GetType().Name} BasicRecieveEvent exception, e = {e.ToString()}");
            }
        }

        /// <summary>
        /// Valid when any of key, the special key or win32ID is set; a cleared hk with key -1 still
        /// counts, since -1 is not 0.
        /// </summary>
        private bool IsValidHotkey(HotkeyWinform hkTest)
        { return hkTest.key != 0 || hkTest.keyExclusiveSpecial != Keys.None || hkTest.win32ID != 0; }

        /// <summary>
        /// The four drag handlers mark each drag and drop event handled, so later handlers on the
        /// route skip it unless they listen for handled events.
        /// </summary>
        private void tbPreviewDragOver(object sender, System.Windows.DragEventArgs e)
        {
            e.Handled = true;
        }

        private void tbDrop(object sender, System.Windows.DragEventArgs e)
        {
            e.Handled = true;
        }

        private void tbPreviewDragEnter(object sender, System.Windows.DragEventArgs e)
        {
            e.Handled = true;
        }

        private void tbPreviewDrop(object sender, System.Windows.DragEventArgs e)
        {
            e.Handled = true;
        }
    }
}
