// Stand-in for the ModernWpfUI package's ModernWpf.Media.Animation namespace (not served here), which
// the program imports: the transition that this assembly's ContentDialog plays when it opens.
using System.Windows;
using System.Windows.Media.Animation;

namespace ModernWpf.Media.Animation;

internal static class Transitions
{
    private static readonly Duration FadeDuration = new Duration(TimeSpan.FromMilliseconds(150));

    /// <summary>Fades the element in from transparent.</summary>
    public static void FadeIn(UIElement element)
    {
        element.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(0, 1, FadeDuration));
    }
}
