using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using VelbeBex.Common;
using VelbeBex.Common.Proto;
using VelbeBex.Keyboard;
using VelbeBex.Utils;

namespace VelbeBex
{
    /// <summary>
    /// The base of the monitor-side system managers (the desktop one and the logon screen's): a
    /// subclass tells the monitor's state and raises the events; the hotkey conversions and the
    /// PbP support query are the same for all.
    /// </summary>
    public abstract class SKvmSystemManager : ISKvmSystemManager
    {
        public abstract string ModelName { get; }
        public abstract string SerialNumber { get; }
        public abstract string ServiceTag { get; }
        public abstract int PbpLayout { get; }
        public abstract int PbpLayoutCount { get; }
        public abstract int PbpWindow { get; }
        public abstract int PcInputSource { get; }
        public abstract int PrimarySource { get; }
        public abstract int MonitorCt { get; }
        public abstract uint MonitorCountAll { get; }
        public abstract string DeviceName { get; }
        public abstract uint SupportMoniterCount { get; }
        public virtual string MonitorId { get; set; }
        public abstract bool LimitedSW { get; }
        public virtual bool IsDDPMConnected { get; protected set; }

        public abstract event EventHandler UpdateAll;
        public abstract event EventHandler Disconnect;
        public abstract event EventHandler<NetworkItem> NetworkChanged;
        public abstract event EventHandler<DisplayChangedItem> DisplayChanged;
        public abstract event EventHandler<bool> DDPMConnectChanged;
        public abstract event EventHandler DDMOnline;
        public abstract event EventHandler DDMOffline;

        public abstract void RefreshBoundarys();
        public abstract int[] GetPBPPosition(int Source);
        public abstract void Update();
        public abstract void StopScreenSaver();
        public abstract int[] GetInputSources();
        public abstract void SetPipPbpMode(int pipPbpMode);
        public abstract void SetPipPbpSources(int[] pipPbpSources);
        public abstract void SwapSingleDisplayPositions(int X, int Y);
        public abstract void SetSingleDisplayPosition(int position, int source);
        public abstract void SetMainSource(int mainSource);
        public abstract void PipPbpSourcesIsChanged(int[] pipPbpSources);
        public abstract void PipPbpModeIsChanged(int pipPbpMode);
        public abstract Dictionary<string, int> GetEventHandlersSubscribeCount();
        public abstract List<HotkeyInfo> SkipOcuppiedHotkeys(List<HotkeyInfo> hotkeyInfos);
        public abstract bool IsiMSTOn();
        public abstract void NetworkIsChanged(NetworkItem e);
        public abstract SKVMLanguages changeLanguage(SKVMLanguages language, bool save = true);
        public abstract string GetLocalizationString(string key, SKVMLanguages language);
        public abstract string FindResourceString(string key);

        /// <summary>
        /// The PbP modes the monitor offers; none unless a subclass knows them.
        /// </summary>
        public virtual int[] GetPipPbpSupportMode() => Array.Empty<int>();

        public virtual bool GetPIPPBPSupported() => GetPipPbpSupportMode().Length > 0;

        public virtual bool HotkeyInfoToDDMHotkey(HotkeyInfo hotkeyInfo, out int hotkeyfunc, out DDMHotkey hotkey)
        {
            hotkeyfunc = (int)hotkeyInfo.HotkeyFunc;
            hotkey = new DDMHotkey { Keys = HotkeyFormatUtils.ToKeyCodes(hotkeyInfo) };
            return HotkeyFormatUtils.IsUsableHotkey(hotkeyInfo);
        }

        /// <summary>
        /// obj is the key list as JSON text, e.g. [17,18,65]; -1 marks a key that is not set.
        /// </summary>
        public virtual bool JsonToDDMHotkey(object obj, int hotkeyfunc, out DDMHotkey hotkey)
        {
            hotkey = null;
            try
            {
                var keys = JsonSerializer.Deserialize<List<int>>(obj?.ToString() ?? string.Empty);
                hotkey = new DDMHotkey { Keys = keys ?? new List<int>() };
            }
            catch (JsonException)
            {
                return false;
            }
            return hotkey.Keys.Count > 0 && !hotkey.Keys.Contains(-1);
        }

        /// <summary>
        /// obj is a settings hotkey with isControl, isAlt, isShift and key (a Windows key code).
        /// </summary>
        public virtual bool HotkeyWinformToDDMHotkey(object obj, int hotkeyfunc, out DDMHotkey hotkey)
        {
            dynamic winform = obj;
            hotkey = new DDMHotkey();
            if (winform.isControl) hotkey.Keys.Add((int)System.Windows.Forms.Keys.ControlKey);
            if (winform.isAlt) hotkey.Keys.Add((int)System.Windows.Forms.Keys.Menu);
            if (winform.isShift) hotkey.Keys.Add((int)System.Windows.Forms.Keys.ShiftKey);
            hotkey.Keys.Add((int)winform.key);
            return hotkey.Keys.Count > 1 && !hotkey.Keys.Contains(-1);
        }
    }
}
