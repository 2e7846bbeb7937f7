/*
 * Turns a boolean binding value into a WPF visibility for one-way bindings; converting back gives
 * no value.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MimeTec.Applications.CEX.Converters
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(Object Value, Type TargetType, object parameter, System.Globalization.CultureInfo Culture)
        {
            // False maps to Hidden, not Collapsed, so the element keeps its layout space; a null
            // or non-bool value makes the cast throw.
            return (bool)Value ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object Value, Type TargetType, object Parameter, System.Globalization.CultureInfo Culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}
