using System.Windows.Input;

namespace DDM2._0_UX
{
    public partial class MainMenu
    {
        /// <summary>
        /// While a page with hotkey boxes shows (Personalize, the hotkeys of brightness and
        /// contrast), a click in the main menu takes the keyboard focus from the box waiting for
        /// keys, as forceHKUnfocus does; the box clicked takes it again.
        /// </summary>
        public void Registry_MouseLeftButtonDown()
        {
            PreviewMouseLeftButtonDown -= HotkeyBoxes_MouseLeftButtonDown;
            PreviewMouseLeftButtonDown += HotkeyBoxes_MouseLeftButtonDown;
        }

        public void UnRegistry_MouseLeftButtonDown()
        {
            PreviewMouseLeftButtonDown -= HotkeyBoxes_MouseLeftButtonDown;
        }

        private void HotkeyBoxes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            forceHKUnfocus();
        }
    }
}
