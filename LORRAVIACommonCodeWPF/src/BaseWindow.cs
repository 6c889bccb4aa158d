/*
 * Supplies a themed window base that, once its source is initialized, copies header items from a
 * DialogViewModelBase data context, merges the shared controls styling dictionary and applies a
 * style by key. Subclasses can override the parameter check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF
{
    public class BaseWindow : ThemedWindow
    {
        public BaseWindow()
        {
        }

        /// <summary>
        /// The default check passes. The dialog containers call it on an OK result when they are
        /// built with validation on.
        /// </summary>
        public virtual bool ValidateParameters()
        {
            return true;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            if (this.DataContext is DialogViewModelBase basePopupModel)
            {
                this.HeaderItemsSource = basePopupModel.HeaderItems;
            }
            var newResource = new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/CommonCode_WPF;component/ControlsStyling.xaml", UriKind.Absolute)
            };
            this.Resources.MergedDictionaries.Add(newResource);
            
            this.Style = this.Resources["ThemedWindowLORRAVIAStyle"] as Style;
        }

    }

}
