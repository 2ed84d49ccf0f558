/*
 * Holds the brightness/contrast page's bindable flags, its static timers, the telemetry call and
 * the reset-button flow. BriConPageProperty raises PropertyChanged only when a value really
 * changes, so bindings refresh just on change. A reset click takes new request IDs on the UI
 * thread, then a worker thread restores the monitor, publishes refreshes with those IDs and
 * re-enables the button. A second thread holds isReset true for three seconds and then clears it.
 */
using DDM2._0_UX.DorreTia.Utility;
using DDM2._0_UX.UI.UIComponent;
using DDM2._0_UX.ViewPage;
using DDMExtension.DDMHandler;
using DorreTia;
using DorreTia.Data;
using DorreTia.Monitor;
using DorreTia.Utility;
using Microsoft.Win32;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ModernWpf.Controls;
using System.ComponentModel;

namespace DDM2._0_UX.ViewPage
{
    public partial class BrightnessContrastPage : System.Windows.Controls.UserControl
    {
        public class BriConPageProperty : INotifyPropertyChanged
        {
            /// <summary>
            /// Set straight in the constructor, so no PropertyChanged event is raised for the
            /// starting value.
            /// </summary>
            private bool _IsBriEnabled;
            public bool IsBriEnabled
            {
                get
                {
                    return this._IsBriEnabled;
                }
                set
                {
                    // The equality check skips the event when a binding writes back the same
                    // value, which avoids redundant refreshes and feedback loops.
                    if (this._IsBriEnabled != value)
                    {
                        this._IsBriEnabled = value;
                        this.NotifyPropertyChanged("IsBriEnabled");
                    }
                }
            }
            private bool _IsConEnabled;
            public bool IsConEnabled
            {
                get
                {
                    return this._IsConEnabled;
                }
                set
                {
                    if (this._IsConEnabled != value)
                    {
                        this._IsConEnabled = value;
                        this.NotifyPropertyChanged("IsConEnabled");
                    }
                }
            }
            private Visibility _MatrixVisibility;
            public Visibility MatrixVisibility
            {
                get
                {
                    return this._MatrixVisibility;
                }
                set
                {
                    if (this._MatrixVisibility != value)
                    {
                        this._MatrixVisibility = value;
                        this.NotifyPropertyChanged("MatrixVisibility");
                    }
                }
            }
            private bool _MatrixIsEnabled;
            public bool MatrixIsEnabled
            {
                get
                {
                    return this._MatrixIsEnabled;
                }
                set
                {
                    if (this._MatrixIsEnabled != value)
                    {
                        this._MatrixIsEnabled = value;
                        this.NotifyPropertyChanged("MatrixIsEnabled");
                    }
                }
            }
            private bool _IsSupportSchedule;
            public bool IsSupportSchedule
            {
                get
                {
                    return this._IsSupportSchedule;
                }
                set
                {
                    if (this._IsSupportSchedule != value)
                    {
                        this._IsSupportSchedule = value;
                        this.NotifyPropertyChanged("IsSupportSchedule");
                    }
                }
            }
            /// <summary>
            /// Starts with brightness, contrast and the matrix usable, and schedule support off.
            /// </summary>
            public BriConPageProperty()
            {
                this._IsBriEnabled = true;
                this._IsConEnabled = true;
                // Visibility.Visible is the enum's default value, so the setter finds no change
                // here and raises nothing, just like the direct field writes.
                this.MatrixVisibility = Visibility.Visible;
                this._MatrixIsEnabled = true;
                this._IsSupportSchedule = false;
            }
            public event PropertyChangedEventHandler PropertyChanged;
            public void NotifyPropertyChanged(String propName)
            {
                // With no subscribers the event is null, and the check keeps the call from
                // throwing.
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Static, so one set of timers is shared by every instance of the page rather than created
        /// per instance.
        /// </summary>
        private static DispatcherTimer timerBright = new DispatcherTimer();
        private static DispatcherTimer timerBrightunfocus = new DispatcherTimer();
        private static DispatcherTimer timerContrast = new DispatcherTimer();
        private static DispatcherTimer timerContrastunfocus = new DispatcherTimer();
        private static DispatcherTimer timerDialog = new DispatcherTimer();
        private static DispatcherTimer schSettingChangeTimer = new DispatcherTimer();
        private static DispatcherTimer schBriChangeTimer = new DispatcherTimer();
        private static DispatcherTimer schConChangeTimer = new DispatcherTimer();
        private static DispatcherTimer schMouseEnterLeaveProfileTimer = new DispatcherTimer();

        /// <summary>
        /// Reports the current brightness value as text. For a monitor whose name the UP-series
        /// table matches, it goes in the Luminance field; otherwise it goes in the Brightness
        /// field. The current monitor is picked by hDDM.iCurrMonitorIndex.
        /// </summary>
        private void recordTelem() {
            DDMHandler hDDM = DDMHandler.GetInstance();
            string monitorName = hDDM.monitorInfos[hDDM.iCurrMonitorIndex].name;
            if (global::DorreTia.Utility.MonitorCategoryTable.IsUPSeries(monitorName)) DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.DisplaySettings, new global::DorreTia.Data.TelemEventData.DisplaySettings { Luminance = (BrightNessContrastSetting.BrightnessVal).ToString() }); else DDMHandler.GetInstance().TelemetryHandler.Send(EventTag.DisplaySettings, new global::DorreTia.Data.TelemEventData.DisplaySettings { Brightness = (BrightNessContrastSetting.BrightnessVal).ToString() });
        }

        private void enableBri()
        {
            // This blocks only the calling worker thread. The button is a WPF control owned by the
            // UI thread, so it is re-enabled through the dispatcher.
            Thread.Sleep(1000);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate ()
            {
                btnResetBri.IsEnabled = true;
            });
        }

        private void sleepReset()
        {
            // Set again here so the three-second window is counted from when this thread starts.
            isReset = true;

            Thread.Sleep(3000);
            isReset = false;
        }

        /// <summary>
        /// The reset button: the monitor restores its factory brightness and contrast (MCCS 05)
        /// and both are read back; for three seconds (isReset) only those replies of this page
        /// are shown, at once. The button comes back after a second.
        /// </summary>
        private void btnResetBri_Click(object sender, RoutedEventArgs e)
        {
            MonitorInfo info = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
            // With no monitor info the click does nothing and the button stays enabled.
            if (info == null)
                return;
            // The button is disabled first so a second click cannot start another restore until
            // enableBri turns it back on.
            btnResetBri.IsEnabled = false;
            // The IDs are pre-incremented on the UI thread before any thread starts, so each reset
            // gets fresh IDs. For example, if SendBriID was 4, this reset sends 5 and the field
            // now holds 5.
            int briID = ++SendBriID, conID = ++SendConID;
            // Raised before the threads start, so a reply that arrives right after the restore is
            // already inside the reset window.
            isReset = true;
            new Thread(() =>
            {
                DDMExtension.Utility.MISCEX.SetVCP(info, VcpTypes.RestoreFactoryLuminanceContrast, 1);
                ClassMessageBroker.Publish_RefreshBri(briID);
                ClassMessageBroker.Publish_RefreshCons(conID);
                MISCLibrary.SendAdjustedByManualEvent(info);
                // This runs on the same worker thread, so the one-second wait starts only after
                // the restore and the publishes have been sent.
                enableBri();
            }).Start();
            new Thread(sleepReset).Start();
        }

        /// <summary>
        /// A value type, so each copy holds its own on/off flag, sync flag and two
        /// brightness/contrast pairs (P1 and P2) as ushort.
        /// </summary>
        internal struct ScheduleUISetting
        {
            public bool IsOn { get; set; }
            public bool IsSync { get; set; }
            public ushort P1_Brightness { get; set; }
            public ushort P1_Contrast { get; set; }
            public ushort P2_Brightness { get; set; }
            public ushort P2_Contrast { get; set; }
        }
    }
}
