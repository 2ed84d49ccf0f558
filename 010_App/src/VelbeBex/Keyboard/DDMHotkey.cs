using System.Collections.Generic;

namespace VelbeBex.Keyboard
{
    /// <summary>
    /// A hotkey in the form the display manager's settings keep it: the Windows key codes of the
    /// modifiers and the key, as GetHotkey returns them.
    /// </summary>
    public class DDMHotkey
    {
        public List<int> Keys = new();
    }
}
