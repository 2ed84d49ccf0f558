// Stand-in for the ModernWpfUI package's DropDownButton (not served here): a button with a chevron
// that opens its Flyout under itself when clicked.
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls;

public class DropDownButton : Button
{
    public static readonly DependencyProperty FlyoutProperty =
        DependencyProperty.Register(nameof(Flyout), typeof(Flyout), typeof(DropDownButton));

    static DropDownButton()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownButton), new FrameworkPropertyMetadata(typeof(DropDownButton)));
    }

    public DropDownButton()
    {
        ThemeManager.EnsureResources();
    }

    public Flyout Flyout
    {
        get => (Flyout)GetValue(FlyoutProperty);
        set => SetValue(FlyoutProperty, value);
    }

    protected override void OnClick()
    {
        base.OnClick();
        Flyout?.ShowAt(this);
    }
}
