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
        /// <summary>The key without the modifier bits it may carry (Keys.KeyCode), 0 for none.</summary>
        public int keyExclusiveSpecial;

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

        /// <summary>The hotkey as the pages show it, e.g. "Ctrl+Shift+K"; empty when it has no key.</summary>
        public string getDisplayString()
        {
            if (key < 0)
                return "";
            List<string> parts = new List<string>();
            if (isControl) parts.Add("Ctrl");
            if (isAlt) parts.Add("Alt");
            if (isShift) parts.Add("Shift");
            parts.Add(((Keys)key & Keys.KeyCode).ToString());
            return string.Join("+", parts);
        }

        public void setKeyExclusiveSpecial(int key)
        {
            keyExclusiveSpecial = key < 0 ? 0 : (int)((Keys)key & Keys.KeyCode);
        }
    }
}
