// Stand-in for the ModernWpfUI package's ThemeManager (not served here). It holds the application's
// theme and accent colour. Setting either writes the brushes of that theme into the application's
// resources: those this assembly's control styles use, and the accent brush that the program's own
// XAML names (SystemControlHighlightAccentBrush). Every DynamicResource reference to them follows
// the change. The program's own theme dictionaries are its own to swap.
using System.Windows;
using System.Windows.Media;

namespace ModernWpf;

public enum ApplicationTheme
{
    Light,
    Dark,
}

public sealed class ThemeManager
{
    internal const string BackgroundKey = "ModernWpfBackgroundBrush";
    internal const string ForegroundKey = "ModernWpfForegroundBrush";
    internal const string BorderKey = "ModernWpfBorderBrush";
    internal const string AccentKey = "SystemControlHighlightAccentBrush";

    public static ThemeManager Current { get; } = new ThemeManager();

    private ApplicationTheme _applicationTheme = ApplicationTheme.Light;
    private Color _accentColor = Color.FromRgb(0x00, 0x78, 0xD7);

    private ThemeManager()
    {
    }

    public ApplicationTheme ApplicationTheme
    {
        get => _applicationTheme;
        set
        {
            _applicationTheme = value;
            Apply();
        }
    }

    public Color AccentColor
    {
        get => _accentColor;
        set
        {
            _accentColor = value;
            Apply();
        }
    }

    /// <summary>Called by each control of this assembly, so its brushes exist before a theme is set.</summary>
    internal static void EnsureResources()
    {
        ResourceDictionary resources = Application.Current?.Resources;
        if (resources != null && !resources.Contains(BackgroundKey))
        {
            Current.Apply();
        }
    }

    private void Apply()
    {
        ResourceDictionary resources = Application.Current?.Resources;
        if (resources == null)
        {
            return;
        }

        bool dark = _applicationTheme == ApplicationTheme.Dark;
        resources[BackgroundKey] = Brush(dark ? Color.FromRgb(0x2B, 0x2B, 0x2B) : Colors.White);
        resources[ForegroundKey] = Brush(dark ? Colors.White : Colors.Black);
        resources[BorderKey] = Brush(dark ? Color.FromRgb(0x9A, 0x9A, 0x9A) : Color.FromRgb(0x76, 0x76, 0x76));
        resources[AccentKey] = Brush(_accentColor);
    }

    private static SolidColorBrush Brush(Color color)
    {
        var brush = new SolidColorBrush(color);
        brush.Freeze();
        return brush;
    }
}
