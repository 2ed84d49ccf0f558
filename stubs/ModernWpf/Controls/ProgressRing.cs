// Stand-in for the ModernWpfUI package's ProgressRing (not served here): while IsActive, a spinning
// ring shows that work is in progress; otherwise it is hidden (see Themes/Generic.xaml).
using System.Windows;
using System.Windows.Controls;

namespace ModernWpf.Controls;

public class ProgressRing : Control
{
    public static readonly DependencyProperty IsActiveProperty =
        DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(ProgressRing), new PropertyMetadata(true));

    static ProgressRing()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressRing), new FrameworkPropertyMetadata(typeof(ProgressRing)));
    }

    public ProgressRing()
    {
        ThemeManager.EnsureResources();
    }

    public bool IsActive
    {
        get => (bool)GetValue(IsActiveProperty);
        set => SetValue(IsActiveProperty, value);
    }
}
