using DorreTia.Utility;
using ModernWpf.Controls;
using System.Windows;

namespace DDM2._0_UX.UIComponent
{
    /// <summary>
    /// Closes the content dialogs still open over any of the program's windows (one dialog at a
    /// time may show), after MISC.ClosePreviousPopup closed those of the two main windows.
    /// </summary>
    public static class DialogCloser
    {
        public static void Execute()
        {
            foreach (Window window in Application.Current.Windows)
                MISCLibrary.FindChild<ContentDialog>(window)?.Hide();
        }
    }
}
