using System.Text.Json.Serialization;
using DorreTia.Utility;

namespace DorreTia.UISetting
{
    /// <summary>
    /// The program's hotkeys as the KVM pages show them, and the input hotkeys of the input source
    /// page (one a supported input: the input it switches to and its key).
    /// </summary>
    public partial class HotkeySetting
    {
        /// <summary>Per input hotkey, its key.</summary>
        public List<HotkeyWinform> hkInput { get; set; } = new List<HotkeyWinform>();

        /// <summary>The monitor (model_serviceTag) the setting is kept under.</summary>
        [JsonIgnore]
        internal string Key { get; set; } = "_";

        /// <summary>The stored hotkey of a function (DDMUserSettings), no key when none is set.</summary>
        public HotkeyWinform GetHotkeyWinform(HotkeyFunTable function)
        {
            HotkeyWinform hotkey = new HotkeyWinform();
            hotkey.setHotkeyBykeyList(DDMUserSettings.getHotKey((int)function));
            return hotkey;
        }

        /// <summary>The input hotkey at index switches to inputId with hotkey; stored at once.</summary>
        public void SavePreferenceInputInput(int index, int inputId, HotkeyWinform hotkey)
        {
            PadInputHotkeys(index + 1);
            inputIDHotkey[index] = inputId;
            hkInput[index] = hotkey ?? new HotkeyWinform();
            ClassHotkeySetting.GetInstance().Save(this);
        }

        /// <summary>At least count input hotkeys (no input, no key).</summary>
        internal void PadInputHotkeys(int count)
        {
            while (inputIDHotkey.Count < count)
                inputIDHotkey.Add(-1);
            while (hkInput.Count < count)
                hkInput.Add(new HotkeyWinform());
        }
    }
}
