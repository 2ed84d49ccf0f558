/*
 * Negates a boolean for a WPF binding whose target is boolean. Converting back always throws
 * NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace DDM2._0_UX.DorreTia.Utility
{
    class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-boolean target throws here. A null or non-bool value throws when it is
            // unboxed.
            if (targetType != typeof(bool)) throw new InvalidOperationException("The target must be a boolean");
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
