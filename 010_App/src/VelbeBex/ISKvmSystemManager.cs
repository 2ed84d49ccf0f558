/*
 * Declares what the app asks of the local monitor system. That covers model and input-source data,
 * PIP/PBP and single-display layout, converting hotkeys to DDMHotkey and language lookups. It also
 * raises events for network, display and connection changes, and DisplayChanged carries
 * DisplayChangedItem bits that can be combined.
 */
using System;
using System.Collections.Generic;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Keyboard;
using VelbeBex.Utils;

namespace VelbeBex
{
    public interface ISKvmSystemManager
    {
        // data properties
        public String ModelName { get; }
        public String SerialNumber { get; }
        public String ServiceTag { get; }

        public int PbpLayout { get; }
        public int PbpLayoutCount { get; }
        public int PbpWindow { get; }
        public int PcInputSource { get; }
        public int PrimarySource { get; }
        public int MonitorCt { get; }
        /// <summary>
        /// The all-monitors count is a uint, while MonitorCt is an int.
        /// </summary>
        public uint MonitorCountAll { get; }
        public string DeviceName { get; }
        public uint SupportMoniterCount { get; }

        public String MonitorId { get; set; }


        public bool LimitedSW { get; }
        public bool IsDDPMConnected { get; }

        public void RefreshBoundarys();

        public int[] GetPBPPosition(int Source);
        public void Update();
        public void StopScreenSaver();
        public int[] GetInputSources();

        public bool GetPIPPBPSupported();

        public int[] GetPipPbpSupportMode();

        public void SetPipPbpMode(int pipPbpMode);

        public void SetPipPbpSources(int[] pipPbpSources);


        public void SwapSingleDisplayPositions(int X, int Y);
        public void SetSingleDisplayPosition(int position, int source);

        public void SetMainSource(int mainSource);

        public void PipPbpSourcesIsChanged(int[] pipPbpSources);

        public void PipPbpModeIsChanged(int pipPbpMode);

        public Dictionary<string, int> GetEventHandlersSubscribeCount();

        /// <summary>
        /// Each converter returns bool and fills out parameters. C# assigns the outs even when
        /// false is returned, so read them only after a true result.
        /// </summary>
        bool HotkeyInfoToDDMHotkey(HotkeyInfo hotkeyInfo, out int hotkeyfunc, out DDMHotkey hotkey);

        bool JsonToDDMHotkey(object obj, int hotkeyfunc, out DDMHotkey hotkey);

        bool HotkeyWinformToDDMHotkey(object obj, int hotkeyfunc, out DDMHotkey hotkey);

        List<HotkeyInfo> SkipOcuppiedHotkeys(List<HotkeyInfo> hotkeyInfos);

        bool IsiMSTOn();

        /// <summary>
        /// NetworkIsChanged takes the same NetworkItem type that the NetworkChanged event carries.
        /// </summary>
        public void NetworkIsChanged(NetworkItem e);
        public event EventHandler UpdateAll;
        public event EventHandler Disconnect;
        public event EventHandler<NetworkItem> NetworkChanged;
        public event EventHandler<DisplayChangedItem> DisplayChanged;

        public event EventHandler<bool> DDPMConnectChanged;

        /// <summary>
        /// These are the same three signatures as ILanguageLibrary, which this interface does not
        /// extend, so a reference of this type reaches them without that interface.
        /// </summary>
        public SKVMLanguages changeLanguage(SKVMLanguages language, bool save = true);

        public String GetLocalizationString(String key, SKVMLanguages language);
        public String FindResourceString(String key);
    }
}
