using System;
using System.Windows;
using System.Windows.Data;

namespace GalveVel
{
    /// <summary>
    /// Converts between on the one hand a set of configurable <see cref="bool"/> values
    /// and on the other hand configurable <see cref="Visibility"/> values.
    /// It is meant to work for one-way bindings to the Visibility property of a control.
    /// </summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {

            // Only Visibility targets are supported; any other target type throws.
            if (targetType == typeof(Visibility))
            {
                // Null converts to false; a string must parse as a boolean or Convert throws
                // FormatException.
                var flag = System.Convert.ToBoolean(value, culture);

                if (this.InvertVisibility)
                {
                    flag = !flag;
                }
                // False maps to Collapsed, never Hidden, so the element frees its layout space.
                return flag ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                throw new InvalidOperationException("Converter can only convert to value of type Visibility.");
            }
        }
        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only; a TwoWay binding reaching here throws.
            throw new InvalidOperationException("Converter cannot convert back.");
        }

        public Boolean InvertVisibility { get; set; }
    }
}
