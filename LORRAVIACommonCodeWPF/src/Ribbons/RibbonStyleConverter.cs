/*
 * Converts the shared RibbonItemStyle values into DevExpress RibbonItemStyles for one-way WPF
 * bindings. Converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using DevExpress.Xpf.Bars;
using LORRAVIA.CommonCode.Ribbons;

namespace LORRAVIA.CommonCode_WPF.Ribbons {
    public class RibbonStyleConverter : IValueConverter {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture) {
            var val = value as RibbonItemStyle;
            // Null, a value of another type, or a style that matches none of the four cases all
            // fall back to RibbonItemStyles.Default.
            if (val is not null) {
                if(val == RibbonItemStyle.Default) {
                    return RibbonItemStyles.Default;
                } else if (val == RibbonItemStyle.Large) {
                    return RibbonItemStyles.Large;
                } else if (val == RibbonItemStyle.SmallWithText) {
                    return RibbonItemStyles.SmallWithText;
                } else if (val == RibbonItemStyle.SmallWithoutText) {
                    return RibbonItemStyles.SmallWithoutText;
                }
            }
            return RibbonItemStyles.Default;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture) {
            throw new System.NotSupportedException();
        }
    }
}
