/*
 * Shows an enum value as the text of its Description attribute, read through EnumHelper. Non-enum
 * values, including null, give null, and converting back always gives an empty string.
 */
using DevExpress.Xpf.Reports.UserDesigner.ReportWizard.Native;
using System;
using System.Windows.Data;

namespace RSSeismic
{
    public class EnumDescriptionAtributeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Enum == false)
                return null;
            var desc = EnumHelper.GetAttributeOfType<System.ComponentModel.DescriptionAttribute>((Enum)value).Description;
            return desc;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return string.Empty;
        }

        #endregion IValueConverter Members
    }
}
