/*
 * Attached IsFocused property that moves keyboard focus to a Control whenever the property becomes
 * true, then resets itself to false so that a binding can ask for focus again by setting true once
 * more.
 */
using System.Windows;
using System.Windows.Controls;

namespace LORRAVIA.CommonCode_WPF
{
    public static class FocusExtension
    {
        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached(
            "IsFocused", typeof(bool?), typeof(FocusExtension),
            new UIPropertyMetadata(
            false, new PropertyChangedCallback(IsFocusedChanged)));

        private static void IsFocusedChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                Control c = d as Control;
                if (c != null && (bool?)e.NewValue == true)
                {
                    // Resetting to false before focusing makes the next set to true a real value
                    // change; without it a second true would raise no callback and focus would not
                    // move.
                    OnLostFocus(c, null);
                    c.Focus();
                }
            }
        }

        private static void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (sender != null)
            {
                Control c = sender as Control;
                if (c != null)
                {
                    c.SetValue(IsFocusedProperty, false);
                }
            }

        }
    }
}
