/*
 * Declares one method that returns a Binding built from parameters that mirror Binding's own
 * settings, such as path, converter, source, mode and update trigger.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace QuasaLia;

internal interface IBindingSettingControl
{
    public Binding CreateBindingForControl(PropertyPath Path, IValueConverter Converter, System.Globalization.CultureInfo ConverterCulture,
      object ConverterParameter, string ELementName, RelativeSource RelativeSource, object Source, bool ValidatesOnDataErrors, bool ValidatesOnExceptions,
      string StringFormat, BindingMode Mode, UpdateSourceTrigger UpdateSourceTrigger, bool IsAsync);
}
