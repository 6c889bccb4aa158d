using System;
using System.Globalization;
using System.Windows.Data;
using DevExpress.Xpf.Docking;
using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF
{
    /// <summary>
    ///     Converter that is used to obtain the active ViewModel of an open document when the
    ///     active document changes. The underlying docking code will pass in a parameter
    ///     of type DocumentPanel which represents the panel that contains the ViewModel
    ///     that is shown in the currently active document panel.
    /// </summary>
    public class ActiveDocumentViewConverter : IValueConverter
    {
        /// <summary>
        /// Only document view models or null reach the target; anything else leaves the binding
        /// unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object targetValue = Binding.DoNothing;

            if (value == null || value is IDocumentViewModel)
            {
                targetValue = value;
            }

            return targetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object targetValue = Binding.DoNothing;

            // The docking control reports the active item as a DocumentPanel, and its content is
            // passed back only when it is a document view model.
            if (value is DocumentPanel documentPanel)
            {
                if (documentPanel.Content is IDocumentViewModel)
                {
                    targetValue = documentPanel.Content;
                }
            }
            else if (value == null)
            {
                // Null clears the source when no document is active.
                targetValue = null;
            }

            return targetValue;
        }
    }
}
