using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Common.UI.Converters
{
    /// <summary>
    /// Converter to convert members of enums into their string representations based on provided Description attribute attached to 
    /// each enum member
    /// </summary>
    public class EnumMemberToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects a defined enum member: a null value, or one whose ToString is not a field
            // name, ends in an exception.
            var fieldInfo = value.GetType().GetField(value.ToString());
            var attrs = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Members without a Description show their member name.
            return (attrs.Length > 0) ? attrs[0].Description : value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
