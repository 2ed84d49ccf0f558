using System.Collections.Generic;
using DDM2._0_UX.UI.UIComponent;
using DorreTia.UISetting;

namespace DDM2._0_UX.ViewPage
{
    public partial class InputSourcePage
    {
        /// <summary>A row an input hotkey (one an input the monitor offers): the input it switches to and its key.</summary>
        partial void AddHotkeyRows(InputSelectSetting setting, List<int> inputs)
        {
            for (int i = 0; i < inputs.Count; i++)
            {
                InputSelectHotkeysGrid row = new InputSelectHotkeysGrid();
                row.setInput(i, inputs);
                row.InitSetting(setting);
                spHotkeys.Children.Add(row);
            }
        }
    }
}
