/*
 * Declares local hotkey handling. HotkeyChanged carries the whole HotkeyInfo list and
 * HotkeyPressed a single function. Registration is keyed by that function and returns bool.
 */
using System;
using System.Collections.Generic;
using VelbeBex.Common.Proto;
using VelbeBex.Keyboard;


namespace VelbeBex
{
    public interface ISKvmControl
    {
        event EventHandler<List<HotkeyInfo>> HotkeyChanged;
        event EventHandler<HotkeyInfo.Types.HotkeyFuncTable> HotkeyPressed;

        bool RegisterLocalDDMHotkey(HotkeyInfo.Types.HotkeyFuncTable hotkeyfn, DDMHotkey hotkey);
        void UnregisterLocalDDMHHotkey(HotkeyInfo.Types.HotkeyFuncTable hotkeyfn);

        void SetLocalHotkeyEnabled(bool enable);

    }
}
