/*
 * Defines an attached boolean property, IsHighContrast, that any WPF element can carry. It
 * defaults to false, and XAML reads and writes it through the static Get and Set pair.
 */
using System.Windows;


namespace DDM2._0_UX.UI
{
    public class HighContrastExtensions : DependencyObject
    {
        public static readonly DependencyProperty IsHighContrastProperty =
            DependencyProperty.RegisterAttached("IsHighContrast", typeof(bool), typeof(HighContrastExtensions), new PropertyMetadata(false));

        public static bool GetIsHighContrast(DependencyObject d)
        {
            return (bool)d.GetValue(IsHighContrastProperty);
        }

        public static void SetIsHighContrast(DependencyObject d, bool value)
        {
            d.SetValue(IsHighContrastProperty, value);
        }
    }
}
