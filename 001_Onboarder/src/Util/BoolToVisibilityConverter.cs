/*
 * Converts a bool binding to Visibility. Only a boxed true shows the element; false, null or any
 * other value collapses it. Converting back, only Visible gives true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Onboarder.Util
{
    /// <summary>
    /// Shows an element for true and collapses it for false.
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is bool && (bool)value) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility && (Visibility)value == Visibility.Visible;
        }
    }
}
