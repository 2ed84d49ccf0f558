using System.Windows.Forms;

namespace DorreTia.UISetting
{
    /// <summary>
    /// A hotkey as Windows registers it: the modifiers and the key (a System.Windows.Forms.Keys
    /// value; -1 for none). A stored hotkey is its key list (DDMUserSettings.getHotKey): modifier
    /// keys and one other key.
    /// </summary>
    public class HotkeyWinform
    {
        public bool isControl;
        public bool isAlt;
        public bool isShift;
        public int key = -1;
        /// <summary>The key without the modifier bits it may carry (Keys.KeyCode), None for none.</summary>
        public Keys keyExclusiveSpecial;
        /// <summary>The id Windows holds the hotkey under (RegisterDDMHotkey.GetWin32ID), 0 for none.</summary>
        public int win32ID;

        public void setHotkeyBykeyList(List<int> keys)
        {
            isControl = isAlt = isShift = false;
            key = -1;
            foreach (int k in keys ?? new List<int>())
            {
                switch ((Keys)k)
                {
                    case Keys.ControlKey: case Keys.LControlKey: case Keys.RControlKey: case Keys.Control:
                        isControl = true;
                        break;
                    case Keys.Menu: case Keys.LMenu: case Keys.RMenu: case Keys.Alt:
                        isAlt = true;
                        break;
                    case Keys.ShiftKey: case Keys.LShiftKey: case Keys.RShiftKey: case Keys.Shift:
                        isShift = true;
                        break;
                    default:
                        key = k;
                        break;
                }
            }
        }

        public void setKeyExclusiveSpecial(int key)
        {
            keyExclusiveSpecial = key < 0 ? Keys.None : (Keys)key & Keys.KeyCode;
        }

        public void setKeyExclusiveSpecial(Keys key)
        {
            keyExclusiveSpecial = key & Keys.KeyCode;
        }

        /// <summary>
        /// The key without its modifier bits; false for a modifier key itself (Ctrl, Alt, Shift,
        /// Windows) or no key, which make no hotkey alone.
        /// </summary>
        public bool getKeyExclusiveSpecial(Keys key, out Keys exclusive)
        {
            exclusive = key & Keys.KeyCode;
            switch (exclusive)
            {
                case Keys.None:
                case Keys.ControlKey: case Keys.LControlKey: case Keys.RControlKey:
                case Keys.Menu: case Keys.LMenu: case Keys.RMenu:
                case Keys.ShiftKey: case Keys.LShiftKey: case Keys.RShiftKey:
                case Keys.LWin: case Keys.RWin:
                    return false;
            }
            return true;
        }

        /// <summary>Takes the modifiers held now.</summary>
        public void updateSpecialKeyState()
        {
            Keys modifiers = Control.ModifierKeys;
            isControl = (modifiers & Keys.Control) != 0;
            isAlt = (modifiers & Keys.Alt) != 0;
            isShift = (modifiers & Keys.Shift) != 0;
        }

        /// <summary>A key without modifiers.</summary>
        public bool IsSingleKey()
        {
            return key > 0 && !isControl && !isAlt && !isShift;
        }

        /// <summary>The same modifiers and key.</summary>
        public bool CompareKey(HotkeyWinform other)
        {
            return other != null && other.key == key && other.isControl == isControl && other.isAlt == isAlt && other.isShift == isShift;
        }

        public void Clear()
        {
            isControl = isAlt = isShift = false;
            key = -1;
            keyExclusiveSpecial = Keys.None;
            win32ID = 0;
        }

        /// <summary>The hotkey as the user reads it ("Ctrl + Shift + F5"), "" when none is set.</summary>
        public string getDisplayString()
        {
            List<string> parts = new List<string>();
            if (isControl) parts.Add("Ctrl");
            if (isAlt) parts.Add("Alt");
            if (isShift) parts.Add("Shift");
            Keys code = keyExclusiveSpecial != Keys.None ? keyExclusiveSpecial : key > 0 ? (Keys)key & Keys.KeyCode : Keys.None;
            if (code != Keys.None) parts.Add(code.ToString());
            return string.Join(" + ", parts);
        }
    }
}
