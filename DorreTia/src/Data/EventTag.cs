namespace DorreTia.Data
{
    /// <summary>
    /// The tag of a telemetry event sent with a TelemEventData payload. ushort: BasicUI.xaml.cs:1573
    /// casts the engine's number through ushort.
    /// </summary>
    public enum EventTag : ushort
    {
        DisplaySettings = 1,
        DISPLAYSETTINGS = DisplaySettings, // the same name in capitals, with a DisplaySettings payload (expKVMUCUSB.xaml.cs:518)
        DisplayerSettingSingle = DisplaySettings, // KVMPageUSB7_Single.xaml.cs:296 sends what expKVMUCUSB.xaml.cs:518 sends on a PC switch
        AdjustImage = DisplaySettings, // BCHKHandler.cs:358-365 is BrightnessContrastPage.Property.xaml.cs:150 (Luminance on UP models, else Brightness)
        N0010 = DisplaySettings, // BrightnessContrastPage.Sliders.xaml.cs:242 sends the contrast that BCHKHandler.cs:423 sends as AdjustImage
        DisplayFeatures = 2,
        DisplayStatus = DisplayFeatures, // BS.cs:73 is VCPStatusChangeHandler.cs:80 under other names
        SettingChange = DisplayFeatures, // KVMPageUSB7.xaml.cs:74 sends the KVMMode that KVMPage.xaml.cs:186 sends as DisplayFeatures
        MyDisplayFeatures = 3,
        ApplicationSettings = 4,
        Application_Settings = ApplicationSettings, // DDMMMSUX.cs:107,385 send the ApplicationSettings payload that SettingPage.xaml.cs:679 sends
        N0304 = 5,
        MenuLancherFunction = 6,
        NetworkKVM = 7,
    }
}
