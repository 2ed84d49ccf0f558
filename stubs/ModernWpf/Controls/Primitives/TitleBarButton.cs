// Stand-in for the ModernWpfUI package's TitleBarButton (not served here): a flat caption-bar button
// (the program's close button) that shades when the pointer is over it.
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls.Primitives;

public class TitleBarButton : Button
{
    static TitleBarButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(TitleBarButton), new FrameworkPropertyMetadata(typeof(TitleBarButton)));
    }
}
