using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DDM2._0_UX.ViewPage
{
    /// <summary>
    /// The brightness/contrast schedule the page shows and edits (the stored BriConSchedule of
    /// the monitor, with each profile's time also as hour, minutes and AM/PM). Once IsInitFinish
    /// is set, each change of a value raises RaiseMainMenuSchSettingsChange, which the page
    /// saves after a pause.
    /// </summary>
    public class BriConScheduleProperty : INotifyPropertyChanged
    {
        public delegate void RaiseMainMenuSchSettingsChangeHandler();
        public event RaiseMainMenuSchSettingsChangeHandler RaiseMainMenuSchSettingsChange;
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsInitFinish { get; set; }

        private bool _IsEnabled, _IsSync;
        public bool IsEnabled { get => _IsEnabled; set => Set(ref _IsEnabled, value); }
        public bool IsSync { get => _IsSync; set => Set(ref _IsSync, value); }

        private string _P1_Name, _P1_Time, _P1_Time_Hour, _P1_Time_Mins, _P1_Time_ShortTime;
        private byte _P1_Duration;
        private ushort _P1_Brightness, _P1_Contrast;
        public string P1_Name { get => _P1_Name; set => Set(ref _P1_Name, value); }
        /// <summary>"hh:mm tt", as BriConProfile.Time.</summary>
        public string P1_Time { get => _P1_Time; set => Set(ref _P1_Time, value); }
        public string P1_Time_Hour { get => _P1_Time_Hour; set => Set(ref _P1_Time_Hour, value); }
        public string P1_Time_Mins { get => _P1_Time_Mins; set => Set(ref _P1_Time_Mins, value); }
        public string P1_Time_ShortTime { get => _P1_Time_ShortTime; set => Set(ref _P1_Time_ShortTime, value); }
        public byte P1_Duration { get => _P1_Duration; set => Set(ref _P1_Duration, value); }
        public ushort P1_Brightness { get => _P1_Brightness; set => Set(ref _P1_Brightness, value); }
        public ushort P1_Contrast { get => _P1_Contrast; set => Set(ref _P1_Contrast, value); }

        private string _P2_Name, _P2_Time, _P2_Time_Hour, _P2_Time_Mins, _P2_Time_ShortTime;
        private byte _P2_Duration;
        private ushort _P2_Brightness, _P2_Contrast;
        public string P2_Name { get => _P2_Name; set => Set(ref _P2_Name, value); }
        public string P2_Time { get => _P2_Time; set => Set(ref _P2_Time, value); }
        public string P2_Time_Hour { get => _P2_Time_Hour; set => Set(ref _P2_Time_Hour, value); }
        public string P2_Time_Mins { get => _P2_Time_Mins; set => Set(ref _P2_Time_Mins, value); }
        public string P2_Time_ShortTime { get => _P2_Time_ShortTime; set => Set(ref _P2_Time_ShortTime, value); }
        public byte P2_Duration { get => _P2_Duration; set => Set(ref _P2_Duration, value); }
        public ushort P2_Brightness { get => _P2_Brightness; set => Set(ref _P2_Brightness, value); }
        public ushort P2_Contrast { get => _P2_Contrast; set => Set(ref _P2_Contrast, value); }

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            if (IsInitFinish)
                RaiseMainMenuSchSettingsChange?.Invoke();
        }
    }

    /// <summary>
    /// What allows the brightness slider (BrightnessContrastPage.UpdateBriEnableStatus): it is
    /// enabled only while every flag is true.
    /// </summary>
    public class BrightnessEnalbeStatus
    {
        /// <summary>Neither HDR nor dynamic contrast is on (model years up to 24).</summary>
        public bool F2 = true;
        /// <summary>Bit 0 of the privacy-mode value is clear (later models).</summary>
        public bool F2_0 = true;
        public bool HDRoff = true;
        /// <summary>No colour preset that locks brightness (0x0A, 0x15) is on.</summary>
        public bool Color = true;
        /// <summary>No ambient light sensor dialog is open.</summary>
        public bool ALSfunc = true;
        /// <summary>The monitor offers brightness (capability 10).</summary>
        public bool CapSupport10 = true;
        /// <summary>The slider is not being set from a hotkey's value.</summary>
        public bool unlock = true;
    }
}
