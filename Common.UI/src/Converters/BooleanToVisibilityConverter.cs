using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace Common.UI.Converters
{
    /// <summary>
    /// This converter will convert a Boolean value to a WPF Visibility.
    /// Converter has an 'IsInverted' boolean that will convert a 
    /// Boolean false to Visibility.Visible when IsInverted = true.
    /// Converter also has a FalseValue Visibility Property.  Meaning you can override the default
    /// non-visible value of Visibility.Collapsed;
    /// </summary>
    public sealed class BooleanToVisibilityConverter : IValueConverter
    {
        private bool _isInverted;
        private Visibility _falseValue;
        public bool IsInverted { get => _isInverted; set => _isInverted = value; }
        public Visibility FalseValue { get => _falseValue; set => _falseValue = value; }

        public BooleanToVisibilityConverter()
        {
            FalseValue = Visibility.Collapsed;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo language)
        {
            // A null or non-bool value counts as false, so it shows only when IsInverted is set;
            // otherwise it yields FalseValue, which is Collapsed unless overridden.
            return ((value is bool && (bool)value) ^ IsInverted) ? Visibility.Visible : FalseValue;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo language)
        {
            // Anything that is not a Visibility gives false even when inverted; Hidden and
            // Collapsed both count as not visible, whatever FalseValue is.
            return value is Visibility && (((Visibility)value == Visibility.Visible) ^ IsInverted);
        }
    }
}
