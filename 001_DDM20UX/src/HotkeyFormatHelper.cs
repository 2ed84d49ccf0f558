/*
 * Converts a protobuf hotkey record into the WinForms-style hotkey structure and a hotkey function
 * value. ToHotkeyWinform copies the Ctrl, Alt and Shift flags, converts the virtual-key code
 * through HotkeyFormatUtils.ToWinKey, and gets the function from ToHotkeyFunTable. Both methods
 * log any exception and return an empty record and HOTKEY_FUN_TABLE_NONE instead of throwing.
 */
using System;
using DorreTia;
using VelbeBex.Utils;
using DorreTia.Utility;
using Utility = DorreTia.Utility;

namespace DDM2._0_UX
{
    public class HotkeyFormatHelper
    {
        public static void ToHotkeyWinform(VelbeBex.Common.Proto.HotkeyInfo hotkeyInfo, out HotkeyFunTable hotkeyType, out global::DorreTia.UISetting.HotkeyWinform hotkeyWinform)
        {
            // A null hotkeyInfo throws on the next lines and goes to the catch, so the caller gets
            // the default pair instead of an exception.
            try
            {
                hotkeyWinform = new global::DorreTia.UISetting.HotkeyWinform();
                hotkeyType = ToHotkeyFunTable(hotkeyInfo.HotkeyFunc);

                hotkeyWinform.isControl = hotkeyInfo.IsControl;
                hotkeyWinform.isAlt = hotkeyInfo.IsAlt;
                hotkeyWinform.isShift = hotkeyInfo.IsShift;
                hotkeyWinform.key = (int)HotkeyFormatUtils.ToWinKey(hotkeyInfo.VkCode);
            }
            catch (Exception e)
            {
                // Both out values are assigned again so the caller gets a new empty record, not
                // one left half-filled when the failure came after some flags were copied.
                hotkeyWinform = new global::DorreTia.UISetting.HotkeyWinform();
                hotkeyType = Utility.HotkeyFunTable.HOTKEY_FUN_TABLE_NONE;

                Logger.LogLine(LogLevel.ERROR, $"HotkeyFormatHelper.ToHotkeyWinform exception({e})");
            }
        }

        /// <summary>
        /// The switch to the next PC and the two toggle functions map to a value (the functions
        /// DDMSKvmSettings.GetHotkey reads). Any other function maps to HOTKEY_FUN_TABLE_NONE.
        /// </summary>
        public static HotkeyFunTable ToHotkeyFunTable(VelbeBex.Common.Proto.HotkeyInfo.Types.HotkeyFuncTable hotkeyFunc)
        {
            try
            {
                switch (hotkeyFunc)
                {
                    case VelbeBex.Common.Proto.HotkeyInfo.Types.HotkeyFuncTable.UsbkvmtoggleInputSource:
                        return HotkeyFunTable.KVM_SWITCH;
                    case VelbeBex.Common.Proto.HotkeyInfo.Types.HotkeyFuncTable.ToggleSeamlessMouse:
                        return HotkeyFunTable.SEAMLESS_TOGGLE;
                    case VelbeBex.Common.Proto.HotkeyInfo.Types.HotkeyFuncTable.ToggleSingleHost:
                        return HotkeyFunTable.SINGLE_HOST_TOGGLE;

                    default:
                        return HotkeyFunTable.HOTKEY_FUN_TABLE_NONE;
                }
            }
            catch (Exception e)
            {
                Logger.LogLine(LogLevel.ERROR, $"HotkeyFormatHelper.ToHotkeyFunTable exception({e})");
                return Utility.HotkeyFunTable.HOTKEY_FUN_TABLE_NONE;
            }
        }
    }
}
