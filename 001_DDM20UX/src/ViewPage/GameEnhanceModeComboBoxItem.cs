/*
 * Keyed combo-box entry with display text and an enabled flag defaulting to true.
 */
namespace DDM2._0_UX.ViewPage
{
    public class GameEnhanceModeComboBoxItem
    {
        public int Key { get; set; }
        public string Value { get; set; }
        public bool IsEnabled { get; set; } = true;
    }
}
