using System.Windows.Automation;
using System.Windows.Controls;

namespace DDM2._0_UX.UIComponent
{
    /// <summary>An item of the monitor list: the monitor's name, and the name the narrator reads.</summary>
    public class ComboxItem : ComboBoxItem
    {
        public ComboxItem(string text, string narratorName)
        {
            Content = text;
            AutomationProperties.SetName(this, narratorName);
        }
    }
}
