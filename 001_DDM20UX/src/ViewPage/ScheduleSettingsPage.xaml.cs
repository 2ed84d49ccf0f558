using DDM2._0_UX.UI.UIComponent;
using DDM2._0_UX.UIComponent;
using DorreTia.Monitor;
using DorreTia.Utility;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// The brightness page's schedule dialog (in a CustomWindow): the two profiles' names, times,
    /// lead-in minutes, brightness and contrast. A brightness or contrast let go of is shown on
    /// the monitor (RaiseSetBriCon); Save writes the profiles to the page's schedule and raises
    /// RaiseSaveProfile (true when a time, lead-in or value changed, which the schedule then
    /// applies); closing without saving raises RaiseRestoreBriCon (whether the schedule runs).
    /// </summary>
    public partial class ScheduleSettingsPage : Page
    {
        public delegate void onDelegateHandler(string sTask);
        public static event onDelegateHandler onDelegate;

        public delegate void SaveProfileHandler(bool isNeedApplyProfile);
        public event SaveProfileHandler RaiseSaveProfile;

        public delegate void SetBriConHandler(VcpTypes vcpTypes, int value);
        public event SetBriConHandler RaiseSetBriCon;

        public delegate void RestoreBriConHandler(bool isScheduleRunning);
        public event RestoreBriConHandler RaiseRestoreBriCon;

        private readonly BriConScheduleProperty property;
        private readonly CustomWindow window;
        private bool saved;

        public ScheduleSettingsPage(BriConScheduleProperty property, ref CustomWindow window, bool briEnabled, bool conEnabled)
        {
            InitializeComponent();
            this.property = property;
            this.window = window;
            MonitorInfo mi = DDMExtension.Utility.MISCEX.GetMonitorInfo(int.MinValue);
            int briMax = mi?.vcpValues.GetVCPValue(VcpTypes.Brightness).Max ?? 0;
            int conMax = mi?.vcpValues.GetVCPValue(VcpTypes.Contrast).Max ?? 0;
            Init(P1_Name, P1_Hour, P1_Mins, P1_ShortTime, P1_Duration, property.P1_Name, property.P1_Time, property.P1_Duration);
            Init(P2_Name, P2_Hour, P2_Mins, P2_ShortTime, P2_Duration, property.P2_Name, property.P2_Time, property.P2_Duration);
            foreach (Slider bri in new[] { P1_Brightness, P2_Brightness })
            {
                // UP monitors take luminance in cd/m2 from 45, as the page's slider.
                bri.Minimum = MonitorCategoryTable.IsUPSeries(mi?.name) ? 45 : 0;
                bri.Maximum = briMax > 0 ? briMax : 100;
                bri.IsEnabled = briEnabled;
            }
            foreach (Slider con in new[] { P1_Contrast, P2_Contrast })
            {
                // Contrast is never set below 25 (BrightnessContrastPage).
                con.Minimum = 25;
                con.Maximum = conMax > 0 ? conMax : 100;
                con.IsEnabled = conEnabled;
            }
            P1_Brightness.Value = property.P1_Brightness;
            P2_Brightness.Value = property.P2_Brightness;
            P1_Contrast.Value = property.P1_Contrast;
            P2_Contrast.Value = property.P2_Contrast;
            window.Closed += (sender, e) =>
            {
                if (!saved)
                    RaiseRestoreBriCon?.Invoke(property.IsEnabled);
            };
        }

        private static void Init(TextBox name, ComboBox hour, ComboBox mins, ComboBox shortTime, NumericUpDownTextBox2 duration,
            string nameValue, string time, byte durationValue)
        {
            name.Text = nameValue;
            for (int h = 1; h <= 12; h++)
                hour.Items.Add(h.ToString("00"));
            for (int m = 0; m < 60; m++)
                mins.Items.Add(m.ToString("00"));
            shortTime.Items.Add("AM");
            shortTime.Items.Add("PM");
            // The stored time is "hh:mm tt" (BriConProfile.Time).
            DateTime at = DateTime.TryParseExact(time, "hh:mm tt", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out DateTime parsed) ? parsed : DateTime.MinValue;
            hour.SelectedItem = at.ToString("hh", CultureInfo.InvariantCulture);
            mins.SelectedItem = at.ToString("mm", CultureInfo.InvariantCulture);
            shortTime.SelectedItem = at.ToString("tt", CultureInfo.InvariantCulture);
            duration.Value = durationValue;
        }

        private static string Time(ComboBox hour, ComboBox mins, ComboBox shortTime)
        {
            return $"{hour.SelectedItem}:{mins.SelectedItem} {shortTime.SelectedItem}";
        }

        private void Brightness_Done(object sender, RoutedEventArgs e)
        {
            RaiseSetBriCon?.Invoke(VcpTypes.Brightness, Convert.ToInt32(((Slider)sender).Value));
        }

        private void Contrast_Done(object sender, RoutedEventArgs e)
        {
            RaiseSetBriCon?.Invoke(VcpTypes.Contrast, Convert.ToInt32(((Slider)sender).Value));
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            string p1Time = Time(P1_Hour, P1_Mins, P1_ShortTime), p2Time = Time(P2_Hour, P2_Mins, P2_ShortTime);
            bool changed = p1Time != property.P1_Time || p2Time != property.P2_Time
                || P1_Duration.Value != property.P1_Duration || P2_Duration.Value != property.P2_Duration
                || (ushort)P1_Brightness.Value != property.P1_Brightness || (ushort)P2_Brightness.Value != property.P2_Brightness
                || (ushort)P1_Contrast.Value != property.P1_Contrast || (ushort)P2_Contrast.Value != property.P2_Contrast;
            property.P1_Name = P1_Name.Text;
            property.P1_Time = p1Time;
            property.P1_Time_Hour = (string)P1_Hour.SelectedItem;
            property.P1_Time_Mins = (string)P1_Mins.SelectedItem;
            property.P1_Time_ShortTime = (string)P1_ShortTime.SelectedItem;
            property.P1_Duration = (byte)P1_Duration.Value;
            property.P1_Brightness = (ushort)P1_Brightness.Value;
            property.P1_Contrast = (ushort)P1_Contrast.Value;
            property.P2_Name = P2_Name.Text;
            property.P2_Time = p2Time;
            property.P2_Time_Hour = (string)P2_Hour.SelectedItem;
            property.P2_Time_Mins = (string)P2_Mins.SelectedItem;
            property.P2_Time_ShortTime = (string)P2_ShortTime.SelectedItem;
            property.P2_Duration = (byte)P2_Duration.Value;
            property.P2_Brightness = (ushort)P2_Brightness.Value;
            property.P2_Contrast = (ushort)P2_Contrast.Value;
            saved = true;
            RaiseSaveProfile?.Invoke(changed);
            window.Close();
        }
    }
}
