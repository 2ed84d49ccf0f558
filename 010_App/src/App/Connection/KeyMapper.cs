/*
 * Translates key codes between Windows Forms Keys values and the protocol's VirtualKey values, in
 * both directions. A fixed static table drives the Windows-to-protocol direction. The reverse
 * table is derived from it in the constructor and extended with a few protocol keys that have no
 * forward entry. Both lookups return a sentinel (InvalidKey or Keys.None) for unknown input
 * instead of throwing. The reverse table is static and is rebuilt from scratch by every
 * constructor call, so all instances share one copy.
 */
using VelbeBex.Common.Proto;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VirtualKey = VelbeBex.Common.Proto.VirtualKey;

namespace App.Connection
{
    class KeyMapper
    {
        /// <summary>
        /// Each Windows key appears once as a dictionary key, because a repeated key in this
        /// initializer would throw when the type initializes. Values may repeat: Oem5 and Oem102
        /// both map to AnsiBackslash. A key carrying modifier bits, such as Keys.A | Keys.Shift, is
        /// a distinct value and has no entry here.
        /// </summary>
        private static readonly Dictionary<Keys, VirtualKey> _winToKvmMap = new()
        {
            { Keys.A, VirtualKey.AnsiA },
            { Keys.S, VirtualKey.AnsiS },
            { Keys.D, VirtualKey.AnsiD },
            { Keys.F, VirtualKey.AnsiF },
            { Keys.H, VirtualKey.AnsiH },
            { Keys.G, VirtualKey.AnsiG },
            { Keys.Z, VirtualKey.AnsiZ },
            { Keys.X, VirtualKey.AnsiX },
            { Keys.C, VirtualKey.AnsiC },
            { Keys.V, VirtualKey.AnsiV },
            { Keys.B, VirtualKey.AnsiB },
            { Keys.Q, VirtualKey.AnsiQ },
            { Keys.W, VirtualKey.AnsiW },
            { Keys.E, VirtualKey.AnsiE },
            { Keys.R, VirtualKey.AnsiR },
            { Keys.Y, VirtualKey.AnsiY },
            { Keys.T, VirtualKey.AnsiT },
            { Keys.D1, VirtualKey.Ansi1 },
            { Keys.D2, VirtualKey.Ansi2 },
            { Keys.D3, VirtualKey.Ansi3 },
            { Keys.D4, VirtualKey.Ansi4 },
            { Keys.D6, VirtualKey.Ansi6 },
            { Keys.D5, VirtualKey.Ansi5 },
            { Keys.Oemplus, VirtualKey.AnsiEqual },
            { Keys.D9, VirtualKey.Ansi9 },
            { Keys.D7, VirtualKey.Ansi7 },
            { Keys.OemMinus, VirtualKey.AnsiMinus },
            { Keys.D8, VirtualKey.Ansi8 },
            { Keys.D0, VirtualKey.Ansi0 },
            { Keys.OemCloseBrackets, VirtualKey.AnsiRightBracket },
            { Keys.O, VirtualKey.AnsiO },
            { Keys.U, VirtualKey.AnsiU },
            { Keys.OemOpenBrackets, VirtualKey.AnsiLeftBracket },
            { Keys.I, VirtualKey.AnsiI },
            { Keys.P, VirtualKey.AnsiP },
            { Keys.L, VirtualKey.AnsiL },
            { Keys.J, VirtualKey.AnsiJ },
            { Keys.OemQuotes, VirtualKey.AnsiQuote },
            { Keys.K, VirtualKey.AnsiK },
            { Keys.Oem1, VirtualKey.AnsiSemicolon },
            { Keys.Oem5, VirtualKey.AnsiBackslash },
            { Keys.Oem102, VirtualKey.AnsiBackslash },
            { Keys.Oemcomma, VirtualKey.AnsiComma },
            { Keys.OemQuestion, VirtualKey.AnsiSlash },
            { Keys.N, VirtualKey.AnsiN },
            { Keys.M, VirtualKey.AnsiM },
            { Keys.OemPeriod, VirtualKey.AnsiPeriod },
            { Keys.Oemtilde, VirtualKey.AnsiGrave },
            { Keys.Decimal, VirtualKey.AnsiKeypadDecimal },
            { Keys.Multiply, VirtualKey.AnsiKeypadMultiply },
            { Keys.Add, VirtualKey.AnsiKeypadPlus },
            { Keys.Clear, VirtualKey.AnsiKeypadClear },
            { Keys.Divide, VirtualKey.AnsiKeypadDivide },
            { Keys.Subtract, VirtualKey.AnsiKeypadMinus },
            { Keys.NumPad0, VirtualKey.AnsiKeypad0 },
            { Keys.NumPad1, VirtualKey.AnsiKeypad1 },
            { Keys.NumPad2, VirtualKey.AnsiKeypad2 },
            { Keys.NumPad3, VirtualKey.AnsiKeypad3 },
            { Keys.NumPad4, VirtualKey.AnsiKeypad4 },
            { Keys.NumPad5, VirtualKey.AnsiKeypad5 },
            { Keys.NumPad6, VirtualKey.AnsiKeypad6 },
            { Keys.NumPad7, VirtualKey.AnsiKeypad7 },
            { Keys.NumPad8, VirtualKey.AnsiKeypad8 },
            { Keys.NumPad9, VirtualKey.AnsiKeypad9 },
            { Keys.Enter, VirtualKey.Return },
            { Keys.Tab, VirtualKey.Tab },
            { Keys.Space, VirtualKey.Space },
            { Keys.Escape, VirtualKey.Escape },
            { Keys.CapsLock, VirtualKey.CapsLock },
            { Keys.LShiftKey, VirtualKey.LeftShift },
            { Keys.LMenu, VirtualKey.LeftOption },
            { Keys.LControlKey, VirtualKey.LeftControl },
            { Keys.RShiftKey, VirtualKey.RightShift },
            { Keys.RMenu, VirtualKey.RightOption },
            { Keys.RControlKey, VirtualKey.RightControl },
            { Keys.Home, VirtualKey.Home },
            { Keys.PageUp, VirtualKey.PageUp },
            { Keys.Delete, VirtualKey.ForwardDelete },
            { Keys.End, VirtualKey.End },
            { Keys.PageDown, VirtualKey.PageDown },
            { Keys.Left, VirtualKey.LeftArrow },
            { Keys.Right, VirtualKey.RightArrow },
            { Keys.Down, VirtualKey.DownArrow },
            { Keys.Up, VirtualKey.UpArrow },
            { Keys.LWin, VirtualKey.LeftWin },
            { Keys.RWin, VirtualKey.RightWin },
            { Keys.NumLock, VirtualKey.NumLock },
            { Keys.Back, VirtualKey.Backspace },
            { Keys.Apps, VirtualKey.Apps },
            { Keys.Insert, VirtualKey.Insert },
            { Keys.F1, VirtualKey.F1 },
            { Keys.F2, VirtualKey.F2 },
            { Keys.F3, VirtualKey.F3 },
            { Keys.F4, VirtualKey.F4 },
            { Keys.F5, VirtualKey.F5 },
            { Keys.F6, VirtualKey.F6 },
            { Keys.F7, VirtualKey.F7 },
            { Keys.F8, VirtualKey.F8 },
            { Keys.F9, VirtualKey.F9 },
            { Keys.F10, VirtualKey.F10 },
            { Keys.F11, VirtualKey.F11 },
            { Keys.F12, VirtualKey.F12 },
            { Keys.KanaMode, VirtualKey.KanaMode },
            { Keys.HanjaMode, VirtualKey.HanjaMode },
            { Keys.PrintScreen, VirtualKey.PrintScreen },
            { Keys.Sleep, VirtualKey.Sleep },
            { Keys.BrowserBack, VirtualKey.BrowserBack },
            { Keys.BrowserForward, VirtualKey.BrowserForward },
            { Keys.BrowserRefresh, VirtualKey.BrowserRefresh },
            { Keys.BrowserStop, VirtualKey.BrowserStop },
            { Keys.BrowserSearch, VirtualKey.BrowserSearch },
            { Keys.BrowserFavorites, VirtualKey.BrowserFavorites },
            { Keys.BrowserHome, VirtualKey.BrowserHome },
            { Keys.VolumeMute, VirtualKey.VolumeMute },
            { Keys.VolumeDown, VirtualKey.VolumeDown },
            { Keys.VolumeUp, VirtualKey.VolumeUp },
            { Keys.MediaNextTrack, VirtualKey.MediaNextTrack },
            { Keys.MediaPreviousTrack, VirtualKey.MediaPreviousTrack },
            { Keys.MediaStop, VirtualKey.MediaStop },
            { Keys.MediaPlayPause, VirtualKey.MediaPlayPause },
            { Keys.LaunchMail, VirtualKey.LaunchMail },
            { Keys.SelectMedia, VirtualKey.SelectMedia },
            { Keys.LaunchApplication1, VirtualKey.LaunchApplication1 },
            { Keys.LaunchApplication2, VirtualKey.LaunchApplication2 },
            { Keys.IMEConvert, VirtualKey.Imeconvert },
            { Keys.IMENonconvert, VirtualKey.Imenonconvert },
            { Keys.IMEModeChange, VirtualKey.Imemodechange },
            { Keys.F13, VirtualKey.F13 },
            { Keys.F14, VirtualKey.F14 },
            { Keys.F15, VirtualKey.F15 },
            { Keys.F16, VirtualKey.F16 },
            { Keys.F17, VirtualKey.F17 },
            { Keys.F18, VirtualKey.F18 },
            { Keys.F19, VirtualKey.F19 },
            { Keys.F20, VirtualKey.F20 },
            { Keys.F21, VirtualKey.F21 },
            { Keys.F22, VirtualKey.F22 },
            { Keys.F23, VirtualKey.F23 },
            { Keys.F24, VirtualKey.F24 }
        };

        /// <summary>
        /// This field is not readonly because BuildReverseMap assigns a new dictionary on each
        /// call. Since it is static, every instance reads the table built by the most recent
        /// constructor call.
        /// </summary>
        private static Dictionary<VirtualKey, Keys> _kvmToWinMap;

        /// <summary>
        /// Each construction rebuilds the shared reverse table from the same static source, so its
        /// contents are identical whichever instance built it.
        /// </summary>
        public KeyMapper()
        {
            BuildReverseMap();
        }

        private void BuildReverseMap()
        {
            // Starting from a fresh dictionary means the Add calls below never meet entries left
            // by an earlier build, which would make them throw ArgumentException.
            _kvmToWinMap = new Dictionary<VirtualKey, Keys>();
            foreach (var kvp in _winToKvmMap)
            {
                // TryAdd is used instead of Add because forward values repeat. For AnsiBackslash,
                // whichever of Oem5 and Oem102 is enumerated second is skipped rather than
                // throwing, and the one kept is replaced explicitly below.
                _kvmToWinMap.TryAdd(kvp.Value, kvp.Key);
            }

            // Add additional mappings that might not be in the base mapping
            _kvmToWinMap.Add(VirtualKey.AnsiKeypadEnter, Keys.Enter);
            // These Add calls rely on none of these protocol keys being a value in the forward
            // table; otherwise TryAdd above would already have stored it and Add here would throw.
            // After them the reverse map is many-to-one: Return and AnsiKeypadEnter both give
            // Keys.Enter, and LeftCommand and LeftWin both give Keys.LWin.
            _kvmToWinMap.Add(VirtualKey.BackwardDelete, Keys.Back);
            _kvmToWinMap.Add(VirtualKey.LeftCommand, Keys.LWin);
            _kvmToWinMap.Add(VirtualKey.RightCommand, Keys.RWin);

            // Handle the backslash case specifically
            _kvmToWinMap.Remove(VirtualKey.AnsiBackslash);
            // Removing and re-adding pins AnsiBackslash to Oem5 whichever key TryAdd kept, so
            // ToWindowsKey(ToVirtualKey(Keys.Oem102)) yields Keys.Oem5. Remove simply returns
            // false if the entry is absent, so this step cannot fail on that account.
            _kvmToWinMap.Add(VirtualKey.AnsiBackslash, Keys.Oem5);
        }

        public VirtualKey ToVirtualKey(Keys k)
        {
            // Any key without an exact entry yields InvalidKey rather than an exception. Examples
            // are Keys.ShiftKey, since only the left and right variants are listed, and any key
            // combined with modifier flags.
            return _winToKvmMap.TryGetValue(k, out var kvmKey) ? kvmKey : VirtualKey.InvalidKey;
        }

        /// <summary>
        /// Round trips are not guaranteed. ToWindowsKey(VirtualKey.LeftCommand) gives Keys.LWin,
        /// but ToVirtualKey(Keys.LWin) gives LeftWin, not LeftCommand.
        /// </summary>
        public Keys ToWindowsKey(VirtualKey k)
        {
            // Unmapped protocol keys come back as Keys.None, and so does InvalidKey itself, since
            // it is neither a forward value nor one of the added entries.
            return _kvmToWinMap.TryGetValue(k, out var winKey) ? winKey : Keys.None;
        }
    }
}
