// Stand-in for the ModernWpfUI package's HyperlinkButton (not served here): a button drawn as a link
// in the accent colour; its Click is the program's to handle.
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls;

public class HyperlinkButton : Button
{
    static HyperlinkButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperlinkButton), new FrameworkPropertyMetadata(typeof(HyperlinkButton)));
    }

    public HyperlinkButton()
    {
        ThemeManager.EnsureResources();
    }
}
