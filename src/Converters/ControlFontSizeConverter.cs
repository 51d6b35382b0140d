/*
 * Converts a double between two size scales for binding. Convert multiplies by 3/4 and ConvertBack
 * parses the value's string form and multiplies by 4/3, so 16 becomes 12 and 12 goes back to 16.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Foundation.Converters {
    public class ControlFontSizeConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            var sizeFromWpfCoordinatesSystem = (double) value;
            return sizeFromWpfCoordinatesSystem*3/4;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            double sizeFromWindowsCoordinatesSystem;
            if (value == null || !double.TryParse(value.ToString(), out sizeFromWindowsCoordinatesSystem))
                return null;
            return sizeFromWindowsCoordinatesSystem*4/3;
        }
    }
}
