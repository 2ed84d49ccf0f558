/*
 * Runs the last page of a wizard that sets when a saved display profile is applied: by hand,
 * automatically at a chosen clock time, and optionally when the PC starts. The constructor fills
 * the controls from the ClassEAProfileInfo passed in, or from the current time for a new profile.
 * The hour and minute text handlers keep the Hour and Minute fields in step with the boxes. The
 * Finish handler turns the 12-hour entry back into a 24-hour TimeSpan with convertTime and checks
 * it against other saved profiles for the same monitor. If there is no clash, it publishes the
 * profile, sends telemetry and closes the host window.
 */
using DorreTia;
using DorreTia.Utility;
using DDMExtension.Utility;
using DorreTia.UISetting;
using ModernWpf;
using ModernWpf.Controls;
using System.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;
using static System.Net.Mime.MediaTypeNames;
using DDM2._0_UX.UI.UIComponent;
using DDMExtension.DDMHandler;
using static DDMExtension.Utility.MISCEX;

using DorreTia.Monitor;
using NumericUpDownTextBox = DDM2._0_UX.UI.UIComponent.NumericUpDownTextBox;
using LaunchOption = DorreTia.Utility.LaunchOption;
using Newtonsoft.Json;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    ///     Interaction logic for EAProfile3.xaml
    /// </summary>
    public sealed partial class EAProfile3 : Page
    {
        /// <summary>
        /// Last launch-type string sent to telemetry, such as "Auto,Scheduled". It is static, so it
        /// is shared by every instance of the page, and telemetry is only sent again when the type
        /// changes.
        /// </summary>
        private static string currentUseOption =  "";

        /// <summary>
        /// Shared by every instance because it is static. The constructor and the Loaded handler
        /// create it, and the Unloaded handler closes it and clears it.
        /// </summary>
        private static ShowMsgDialog showMsgDialog;

        private ToolTip toolTip = new ToolTip();
        TimeSpan time;
        /// <summary>
        /// Index 0 is "AM" and index 1 is "PM". AddItems and UpdateItems select entries by these
        /// positions.
        /// </summary>
        private List<string> AMPMList = new List<string> { "AM", "PM" };
        /// <summary>
        /// Replaced by the object passed to the constructor. The page edits that same object and
        /// publishes it from the Finish handler.
        /// </summary>
        private ClassEAProfileInfo EAProfileInfo = new ClassEAProfileInfo();
        /// <summary>
        /// store the personalized preferences set by user.
        /// </summary>
        private PersonalizeSetting setting { get; set; }

        /// <summary>
        /// storethe hour and minute that user select
        /// </summary>
        private int Hour = 0,Minute = 0;

        public EAProfile3 (ClassEAProfileInfo info)
        {
            InitializeComponent();

            // Default for a new profile. Edit mode below may switch it to automatic.
            LaunchManually.IsChecked = true;

            //当Profile3第一次加载时
            this.Loaded += EAProfile3_Loaded;

            //当Profile3卸载时
            this.Unloaded += EAProfile3_Unloaded;

            // Starts the AM/PM picker on index 0 ("AM"). It is read-only, so the user can only
            // pick one of the two entries.
            ntTimeFormat.AddItems(AMPMList, 0);
            ntTimeFormat.IsReadOnly = true;

            EAProfileInfo = info;

            setting = ClassPersonalizeSetting.GetInstance().GetPersonalizeSetting();

            showMsgDialog = new ShowMsgDialog();

            // Only profiles being edited get their saved choices restored. Every other status
            // falls through to the current time.
            if(EAProfileInfo.currStatus == profileStatus.Edit)
            {
                if(EAProfileInfo.bLaunchStartUp == true)
                {
                    ckbLaunchStartup.IsChecked = true;
                }

                // In manual mode no time is saved, so the picker shows the current time but is
                // disabled.
                if (EAProfileInfo.launchOption == LaunchOption.Manual)
                {
                    SetCurrentTime();

                    LaunchManually.IsChecked = true;
                    LaunchAuto.IsChecked = false;

                    ntHour.IsEnabled = false;
                    ntMinute.IsEnabled = false;
                    ntTimeFormat.IsEnabled = false;
                }
                else
                {
                    // Converts the stored 24-hour TimeSpan hour to 12-hour form. For example, 15
                    // becomes 3 PM, 12 stays 12 PM, 0 becomes 12 AM, and 1 to 11 stay as they are
                    // with AM.
                    if (EAProfileInfo.selTime.Hours > 12 && EAProfileInfo.selTime.Hours < 24)
                    {
                        ntHour.Value = EAProfileInfo.selTime.Hours - 12;
                        ntTimeFormat.Text = "PM";
                    }
                    else if (EAProfileInfo.selTime.Hours == 12)
                    {
                        ntHour.Value = EAProfileInfo.selTime.Hours;
                        ntTimeFormat.Text = "PM";
                    }
                    else if(EAProfileInfo.selTime.Hours == 0)
                    {
                        ntHour.Value = EAProfileInfo.selTime.Hours + 12;
                        ntTimeFormat.Text = "AM";
                    }
                    else
                    {
                        ntHour.Value = EAProfileInfo.selTime.Hours;
                        ntTimeFormat.Text = "AM";
                    }

                    ntMinute.Value = EAProfileInfo.selTime.Minutes;

                    LaunchManually.IsChecked = false;
                    LaunchAuto.IsChecked = true;
                    
                    ntHour.IsEnabled = true;
                    ntMinute.IsEnabled = true;
                    ntTimeFormat.IsEnabled = true;
                }
            }
            else
            {
                SetCurrentTime();
            }


            // Sets the controls' Disenabled flag from the final radio state. The
            // LaunchManually_Checked and LaunchAuto_Checked handlers do the same when the user
            // changes the option later.
            if (LaunchAuto.IsChecked == false)
            {
                ntHour.Disenabled = true;
                ntMinute.Disenabled = true;
                ntTimeFormat.Disenabled = true;
            }
            else
            {
                ntHour.Disenabled = false;
                ntMinute.Disenabled = false;
                ntTimeFormat.Disenabled = false;
            }

           
        }

        private void EATips_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the tooltip of the clicked icon. The cast needs the element's ToolTip
            // property to hold a ToolTip object, not plain content.
            var tipIcon = sender as FrameworkElement;

            if(tipIcon != null)
            {
                ((ToolTip)tipIcon.ToolTip).IsOpen = !((ToolTip)tipIcon.ToolTip).IsOpen;
            }
        }

        /// <summary>
        /// set the current time.
        /// </summary>
        private void SetCurrentTime()
        {
            // Shows the clock time in 12-hour form. Hours 13 to 23 lose 12 and get PM (for example
            // 17 becomes 5 PM), 12 gets PM, and hours 0 to 11 are shown as they are with AM.
            // UpdateItems moves the picker to the matching AMPMList index.
            if (DateTime.Now.Hour > 12 && DateTime.Now.Hour < 24)
            {
                ntHour.Value = DateTime.Now.Hour - 12;
                ntTimeFormat.Text = "PM";
                ntTimeFormat.UpdateItems(1, AMPMList);
            }
            else if (DateTime.Now.Hour == 12)
            {
                ntHour.Value = DateTime.Now.Hour;
                ntTimeFormat.Text = "PM";
                ntTimeFormat.UpdateItems(1, AMPMList);
            }
            else
            {
                ntHour.Value = DateTime.Now.Hour;
                ntTimeFormat.Text = "AM";
                ntTimeFormat.UpdateItems(0, AMPMList);
            }

            ntMinute.Value = DateTime.Now.Minute;
        }

        private void EATips_MouseLeave(object sender, MouseEventArgs e)
        {
            // Closes the icon's tooltip when the pointer leaves, so a tooltip opened by a click
            // does not stay open.
            var tipIcon = sender as FrameworkElement;

            if (tipIcon != null)
            {
                ((ToolTip)tipIcon.ToolTip).IsOpen = false;
            }
        }

        private void EAProfile3_Unloaded(object sender, RoutedEventArgs e)
        {
            // Closes any open dialog and clears the shared reference. Because the field is static,
            // this also clears it for other instances, which is why Loaded creates it again.
            showMsgDialog?.CloseDialog();
            showMsgDialog = null;
        }

        /// <summary>
        /// Recreates the dialog when the page comes back after an unload, so later handlers have
        /// one to show.
        /// </summary>
        private void EAProfile3_Loaded(object sender, RoutedEventArgs e)
        {
            Logger.LogLine(LogLevel.Debug, "[EasyMemory] EAProfile3_Loaded");
            if (showMsgDialog == null)
            {
                showMsgDialog = new ShowMsgDialog();
            }
        }

        private async void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            bool bAutoModeConflict = false;
            string Format = "";
            string launchType = ""; 
            // The two radio buttons are set to exclude each other here before the profile is
            // updated, so only one launch option is saved.
            if (LaunchManually.IsChecked == true)
            {
                EAProfileInfo.launchOption = LaunchOption.Manual;
                LaunchAuto.IsChecked = false;
            }

            if (LaunchAuto.IsChecked == true)
            {
                EAProfileInfo.launchOption = LaunchOption.Auto;
                LaunchManually.IsChecked = false;

                // Hour and Minute come from the text-changed handlers, not from the controls
                // directly. The AM check turns 12 into 0 before convertTime runs.
                Format = ntTimeFormat.Text;
                if (Format.Equals("AM") && Hour == 12)
                {
                    Hour = 0;
                }
                time = new TimeSpan(Hour, Minute,0);
                // convertTime gives the value actually stored. For example, "PM", 7, 30 becomes
                // 19:30, and "AM", 0, 5 stays 00:05.
                time = convertTime(Format, Hour, Minute);
                EAProfileInfo.selTime = time;
                EAProfileInfo.AMPM = Format;

                // A clash shows the "TimeAlreadyExists" message. The window then stays open,
                // because publishing and closing below only happen when there is no clash.
                bAutoModeConflict = checkAutoModeProfile();

                if (bAutoModeConflict == true)
                {
                    showMsgDialog.SetButton("OK", "");

                    MyResult res = await showMsgDialog.ShowDialog("", "TimeAlreadyExists", true, "", "");
               }
            }

            // The startup flag is only copied while the checkbox is enabled. Otherwise the profile
            // keeps its earlier value.
            if(ckbLaunchStartup.IsEnabled == true)
            {
                EAProfileInfo.bLaunchStartUp = ckbLaunchStartup.IsChecked == true;
            }
            
            //传递参数
            if (EAProfileInfo.currStatus == profileStatus.Save)
            {
                // A profile being saved for the first time is marked Saved before it is published.
                EAProfileInfo.currStatus = profileStatus.Saved;
            }

            if (bAutoModeConflict == false)
            {
                // Sends the updated profile to subscribers through the message broker, then builds
                // the telemetry launch type. For example, automatic mode with startup launch gives
                // "Auto,Scheduled".
                ClassMessageBroker.Publish_EAProfileUpdate(EAProfileInfo);
                DDMHandler hDDM = DDMHandler.GetInstance();
                if (EAProfileInfo.launchOption==LaunchOption.Manual)
                {
                    launchType = "Manual";
                }
                else
                {
                    launchType = "Auto";
                }
                if (EAProfileInfo.bLaunchStartUp == true)
                {
                    launchType= launchType + ",Scheduled";
                }
                
                // Telemetry for the current monitor, hDDM.monitorInfos[hDDM.iCurrMonitorIndex], is
                // only sent when the launch type differs from the last one recorded in the static
                // field.
                if (!currentUseOption.Equals(launchType)) DDMHandler.GetInstance().TelemetryHandler.Send(global::DorreTia.Data.EventTag.MyDisplayFeatures, new global::DorreTia.Data.TelemEventData.DisplayFeatures(hDDM.monitorInfos[hDDM.iCurrMonitorIndex])
                {
                    EasyMemory = launchType
                });
                currentUseOption = launchType;

                // The cast needs the page to be the direct content of a Window. If its parent is
                // anything else, this throws InvalidCastException.
                Window win = (Window)this.Parent;
                win.Close();
            }
        }

        /// <summary>
        /// check if there is any profile which has the same selected time.
        /// </summary>
        /// <returns></returns>
        private bool checkAutoModeProfile()
        {
            try
            {
                // Profiles are read for the selected monitor. They are looked up by model name,
                // service tag and a virtual desktop ID built from info.iMST and the monitor index.
                var currMonitorName = ClassMonitorControllerBase.GetInstance().GetCurrMonitorName();
                var currMonitorSerialNum = ClassMonitorControllerBase.GetInstance().GetCurrSerialNum();
                int monitorIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
                MonitorInfo info = GetMonitorInfo(monitorIndex);
                List<ProfileSetting> mProfileSetting = new List<ProfileSetting>();
                mProfileSetting = DDMMonitorSettings.getProfileSettings(ClassEASetting.getModelName(), ClassEASetting.getServiceTag(), ClassEASetting.getVirtualDesktopID(info.iMST, monitorIndex));
                if (mProfileSetting != null && mProfileSetting.Count > 0)
                {
                    foreach (var item in mProfileSetting)
                    {
                        // A clash is another profile, with a different ID, that is in automatic
                        // mode and has the same start time stored as ticks. Comparing IDs stops a
                        // profile being edited from clashing with its own saved copy.
                        if (item.AutoStartTime == EAProfileInfo.selTime.Ticks && item.Auto == true && EAProfileInfo.profileID != item.ID)
                        { 
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while reading settings is logged and counted as no clash, so the
                // Finish handler still goes ahead.
                string errMsg = string.Format("[EasyMemory] checkAutoModeProfile() error: {0}", ex.ToString());
                Logger.LogLine(LogLevel.Debug, errMsg);
            }
           
            return false;
        }

        private void btnGO2EaProfile2_Click(object sender, RoutedEventArgs e)
        {
            // Goes back to the previous wizard page and passes the same info object, so choices
            // made so far are kept.
            NavigationService.Navigate(new EAProfile2(EAProfileInfo));
        }

        private void LaunchManually_Checked(object sender, RoutedEventArgs e)
        {
            ntHour.Disenabled = true;
            ntMinute.Disenabled = true;
            ntTimeFormat.Disenabled = true;
        }

        private void LaunchAuto_Checked(object sender, RoutedEventArgs e)
        {
            ntHour.Disenabled = false;
            ntMinute.Disenabled = false;
            ntTimeFormat.Disenabled = false;
        }

        private TimeSpan convertTime( string format, int hour,int min)
        {
            // A format other than "AM" or "PM" returns this zero TimeSpan, which is midnight.
            TimeSpan time = new TimeSpan();
            switch (format)
            {
                case "AM":
                    {
                        if (hour == 12)
                        {
                            hour = 0;
                        }

                        time = new TimeSpan(hour, min, 0);
                    }
                    break;
               
                case "PM":
                    {
                        // Hours 1 to 11 in PM become 13 to 23. Any other value, including 12,
                        // becomes 12, which is noon.
                        if(hour == 1)
                        {
                            hour = 13;
                        }
                        else if (hour == 2)
                        {
                            hour = 14;
                        }
                        else if (hour == 3)
                        {
                            hour = 15;
                        }
                        else if (hour == 4)
                        {
                            hour = 16;
                        }
                        else if (hour == 5)
                        {
                            hour = 17;
                        }
                        else if (hour == 6)
                        {
                            hour = 18;
                        }
                        else if (hour == 7)
                        {
                            hour = 19;
                        }
                        else if (hour == 8)
                        {
                            hour = 20;
                        }
                        else if (hour == 9)
                        {
                            hour = 21;
                        }
                        else if (hour == 10)
                        {
                            hour = 22;
                        }
                        else if (hour == 11)
                        {
                            hour = 23;
                        }
                        else
                        {
                            hour = 12;
                        }
                        time = new TimeSpan(hour, min, 0);
                    }
                    break;

                default:
                    break;
            }
            return time;

        }

        private void ntHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is NumericUpDownTextBox)
            {
                var ntHour = sender as NumericUpDownTextBox;

                var val = int.MinValue;

                // A valid hour outside 1 to 12 is stored as 1. Text that does not parse leaves
                // Hour as it was.
                if (int.TryParse(ntHour.Text, out val))
                {
                    Hour = (val >= 1 && val <= 12) ? val : 01;
                }
            }
        }

        private void ntHour_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            
        }

        private void ntHour_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Blocks clipboard and delete commands, so the hour text can't be changed by pasting
            // or cutting.
            if (e.Command == ApplicationCommands.Copy ||
             e.Command == ApplicationCommands.Paste ||
             e.Command == ApplicationCommands.Delete ||
             e.Command == ApplicationCommands.Cut)
            {
                e.Handled = true;
            }
        }

        private void ntMinute_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is NumericUpDownTextBox)
            {
                var ntMinute = sender as NumericUpDownTextBox;

                var val = int.MinValue;

                if (int.TryParse(ntMinute.Text, out val))
                {
                    // A valid minute outside 0 to 59 is stored as 0. Text that does not parse
                    // leaves Minute as it was.
                    Minute = (val >= 00 && val <= 59) ? val : 00;
                }
            }
        }

        private void ntMinute_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

        }

        private void ntMinute_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Blocks the same clipboard and delete commands for the minute box as for the hour
            // box.
            if (e.Command == ApplicationCommands.Copy ||
             e.Command == ApplicationCommands.Paste ||
             e.Command == ApplicationCommands.Delete ||
             e.Command == ApplicationCommands.Cut)
            {
                e.Handled = true;
            }
        }

        private void ntTimeFormat_PreviewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private async void ckbLaunchStartup_Checked(object sender, RoutedEventArgs e)
        {
            int monitorIndex;
            MonitorInfo info = null;
            // Startup launch only works if the app itself runs at PC startup. If it doesn't yet,
            // the user is asked first; answering No unchecks the box and stops here.
            if (setting.runStartup == false)
            {
                showMsgDialog.SetButton("Yes", "No");

                MyResult res = await showMsgDialog.ShowDialog("", "PCStartUpWarning", true, "", "");


                if (res == MyResult.No)
                {
                    ckbLaunchStartup.IsChecked = false;
                    return;
                }

                DDM2._0_UX.DorreTia.Utility.SetAutoStart autoStarter = new DDM2._0_UX.DorreTia.Utility.SetAutoStart();
                // Registers the app to start automatically and saves that preference, so this
                // prompt is not shown again.
                autoStarter.SetMeAutoStart(true);
                setting.runStartup = true;
                setting.SaveRunStartupPreference();
             
            }
            /** check conflict **/
            monitorIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
            info = MISCEX.GetMonitorInfo(monitorIndex);
            List<ProfileSetting> mProfileSetting = new List<ProfileSetting>();
            mProfileSetting = DDMMonitorSettings.getProfileSettings(ClassEASetting.getModelName(), ClassEASetting.getServiceTag(), ClassEASetting.getVirtualDesktopID(info.iMST, monitorIndex));
            // Only one profile per monitor may launch at startup. This finds others that have the
            // flag, leaving out the profile being edited.
            IEnumerable<ProfileSetting> find = mProfileSetting.Where(data => data.StartUpLaunch == true && data.ID != EAProfileInfo.profileID);
            if (find.ToList().Count > 0)
            {
                showMsgDialog.SetButton("Yes", "No");
                // Answering No keeps the existing startup profile and unchecks this box. Answering
                // Yes clears the flag on the first match only.
                MyResult res = await showMsgDialog.ShowDialog("", "ReplaceLaunchStartupProfile", true, "", "");
                if (res == MyResult.No)
                {
                    ckbLaunchStartup.IsChecked = false;
                    return;
                }
                SaveProfile(find.First());
            }

        }

        internal bool SaveProfile(ProfileSetting profile)
        {
            // Clears the startup flag on the object passed in, then saves it again with its
            // existing ID, auto mode and start time for the current monitor.
            profile.StartUpLaunch = false;
            bool setprofile = false;
            int monitorIndex;
            MonitorInfo info = null;
            monitorIndex = ClassMonitorInfo.GetInstance().iCurrentMonitorSelectIndex;
            info = MISCEX.GetMonitorInfo(monitorIndex);
            setprofile = DDMMonitorSettings.saveProfileSettings(ClassEASetting.getModelName(), ClassEASetting.getServiceTag(), ClassEASetting.getVirtualDesktopID(info.iMST, monitorIndex), profile.ID, profile.Auto, profile.AutoStartTime.Value, profile.StartUpLaunch);
            if (!setprofile)
            {
                Logger.LogLine(LogLevel.Info, "[EasyMemory] Update profile settings fail");
            }
            else
            {
                string str = String.Format("[EasyMemory] Update profile settings success, ID: {0}", profile.ID);
                Logger.LogLine(LogLevel.Info, str);
            }
            // Returns the result of the save. Both success and failure are only logged; the caller
            // in ckbLaunchStartup_Checked ignores the result.
            return setprofile;
        }

        private void OnManipulationBoundaryFeedback(object sender, System.Windows.Input.ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from moving the window as feedback when a touch
            // pan reaches the end of its scroll.
            e.Handled = true;
        }
    }
}
