using System;
using System.Windows.Data;

namespace MimeTec.Applications.CEX.Converters
{
    /// <summary>
    /// Checks a radio button while the bound enum holds the member named by the converter
    /// parameter, and sets that member when the radio is checked
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        public object Convert(object Value, Type TargetType, object Parameter, System.Globalization.CultureInfo Culture)
        {
            return Value != null && Value.ToString().Equals((string)Parameter);
        }

        public object ConvertBack(object Value, Type TargetType, object Parameter, System.Globalization.CultureInfo Culture)
        {
            // an unchecked radio leaves the value to the one that is checked
            return (bool)Value ? Enum.Parse(TargetType, (string)Parameter) : Binding.DoNothing;
        }
    }
}
