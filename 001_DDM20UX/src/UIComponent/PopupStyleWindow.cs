using System.Windows;
using System.Windows.Media;

namespace DDM2._0_UX.UIComponent
{
    /// <summary>
    /// A borderless, see-through window laid over the main menu (MISC.InitPopupStyleWindowForShowDialog
    /// gives it the main menu's place) that shows a page or dialog as its content.
    /// </summary>
    public class PopupStyleWindow : WindowBase
    {
        public PopupStyleWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            ResizeMode = ResizeMode.NoResize;
        }
    }
}
