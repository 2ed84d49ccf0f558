/*
 * Declares a hotkey handler fed with WinForms key down and up calls, including system keys, each
 * answering with a bool. Hotkeys are stored per HotkeyFuncTable entry as DDMHotkey values, can be
 * set, cleared or listed, and are reported through two events that carry that function entry.
 */
using System;
using System.Collections.Generic;
using WinForms = System.Windows.Forms;

using VelbeBex.Common.Proto;

namespace VelbeBex.Keyboard
{
    public interface IHotkeyHandler
    {
        public event EventHandler<HotkeyInfo.Types.HotkeyFuncTable> HotkeyPressed;

        public event EventHandler<HotkeyInfo.Types.HotkeyFuncTable> DoHotkey;

        /// <summary>
        /// Enable can be both read and set.
        /// </summary>
        public bool Enable { get; set; }

        public bool KeyDown(WinForms.Keys key);

        public bool KeyUp(WinForms.Keys key);

        public bool SysKeyDown(WinForms.Keys key);

        public bool SysKeyUp(WinForms.Keys key);

        public bool SetHotkey(HotkeyInfo.Types.HotkeyFuncTable func, DDMHotkey hotkey);

        public bool ClearHotkey(HotkeyInfo.Types.HotkeyFuncTable func);

        public Dictionary<HotkeyInfo.Types.HotkeyFuncTable, DDMHotkey> GetHotkeys();
    }
}
