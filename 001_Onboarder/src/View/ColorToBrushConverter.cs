using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Onboarder.View
{
    /// <summary>
    /// Paints with a view-model's colour: a Color becomes a solid brush of it.
    /// </summary>
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Color ? new SolidColorBrush((Color)value) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            SolidColorBrush brush = value as SolidColorBrush;
            return brush == null ? Colors.Transparent : brush.Color;
        }
    }
}
