// Stand-in for the ModernWpfUI package's Flyout (not served here): its Content shown in a popup
// under a placement target (DropDownButton opens it); a click elsewhere or Hide closes it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;

namespace ModernWpf.Controls;

[ContentProperty(nameof(Content))]
public class Flyout
{
    private Popup _popup;

    public UIElement Content { get; set; }

    public void ShowAt(FrameworkElement placementTarget)
    {
        if (_popup == null)
        {
            var frame = new Border { BorderThickness = new Thickness(1), Padding = new Thickness(8) };
            frame.SetResourceReference(Border.BackgroundProperty, ThemeManager.BackgroundKey);
            frame.SetResourceReference(Border.BorderBrushProperty, ThemeManager.BorderKey);
            frame.SetResourceReference(TextElement.ForegroundProperty, ThemeManager.ForegroundKey);
            _popup = new Popup { Child = frame, StaysOpen = false, Placement = PlacementMode.Bottom };
        }
        ((Border)_popup.Child).Child = Content;
        _popup.PlacementTarget = placementTarget;
        _popup.IsOpen = true;
    }

    public void Hide()
    {
        if (_popup != null)
        {
            _popup.IsOpen = false;
        }
    }
}
