using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Connection;
using VelbeBex.Common.Proto;

namespace VelbeBex.Utils
{
    /// <summary>
    /// Converts hotkeys between the settings form (a list of Windows key codes, modifiers
    /// included) and the cluster's HotkeyInfo.
    /// </summary>
    public static class HotkeyFormatUtils
    {
        private static readonly KeyMapper _keyMapper = new KeyMapper();

        public static void ToKeyList(List<int> keyCodes, out List<Keys> keyList)
        {
            keyList = keyCodes.ConvertAll(code => (Keys)code);
        }

        public static List<int> ToKeyCodes(HotkeyInfo hotkeyInfo)
        {
            var keyCodes = new List<int>();
            if (hotkeyInfo.IsControl) keyCodes.Add((int)Keys.ControlKey);
            if (hotkeyInfo.IsAlt) keyCodes.Add((int)Keys.Menu);
            if (hotkeyInfo.IsShift) keyCodes.Add((int)Keys.ShiftKey);
            keyCodes.Add((int)ToWinKey(hotkeyInfo.VkCode));
            return keyCodes;
        }

        /// <summary>
        /// Control, Alt and Shift (either side) become the flags; the last other key is the key.
        /// </summary>
        public static void ToHotkeyInfo(List<Keys> keyList, HotkeyInfo.Types.HotkeyFuncTable function, int timestamp, out HotkeyInfo hotkeyInfo)
        {
            hotkeyInfo = new HotkeyInfo { HotkeyFunc = function, Timestamp = timestamp };
            foreach (var key in keyList)
            {
                switch (key)
                {
                    case Keys.ControlKey or Keys.LControlKey or Keys.RControlKey:
                        hotkeyInfo.IsControl = true;
                        break;
                    case Keys.Menu or Keys.LMenu or Keys.RMenu:
                        hotkeyInfo.IsAlt = true;
                        break;
                    case Keys.ShiftKey or Keys.LShiftKey or Keys.RShiftKey:
                        hotkeyInfo.IsShift = true;
                        break;
                    default:
                        hotkeyInfo.VkCode = _keyMapper.ToVirtualKey(key);
                        break;
                }
            }
        }

        public static Keys ToWinKey(VirtualKey vkCode) => _keyMapper.ToWindowsKey(vkCode);

        /// <summary>
        /// A usable hotkey names a key and at least one modifier, so it cannot swallow plain typing.
        /// </summary>
        public static bool IsUsableHotkey(HotkeyInfo hotkeyInfo)
        {
            return hotkeyInfo.VkCode != VirtualKey.InvalidKey &&
                   (hotkeyInfo.IsControl || hotkeyInfo.IsAlt || hotkeyInfo.IsShift);
        }

        public static string GetDisplayString(this HotkeyInfo hotkeyInfo)
        {
            var parts = new List<string>();
            if (hotkeyInfo.IsControl) parts.Add("Ctrl");
            if (hotkeyInfo.IsAlt) parts.Add("Alt");
            if (hotkeyInfo.IsShift) parts.Add("Shift");
            parts.Add(hotkeyInfo.VkCode.ToString());
            return $"{hotkeyInfo.HotkeyFunc}: {string.Join("+", parts)}";
        }
    }
}
