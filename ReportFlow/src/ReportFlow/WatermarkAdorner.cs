/*
 * Draws a half-transparent watermark over a WPF Control as an adorner whose only visual child is a
 * ContentPresenter holding the watermark object. The presenter is measured to the control's
 * rendered size and arranged over the whole adorner. A binding on the control's IsVisible hides
 * the adorner along with the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace ReportFlow
{
    class WatermarkAdorner : Adorner
    {
        private readonly ContentPresenter contentPresenter;

        public WatermarkAdorner(UIElement adornedElement, object watermark)
            : base(adornedElement)
        {
            // Not hit-testable, so mouse input passes through the watermark to the control
            // beneath.
            IsHitTestVisible = false;

            contentPresenter = new ContentPresenter();
            contentPresenter.Content = watermark;
            contentPresenter.Opacity = 0.5;
            // Insets the watermark by the left and top margin plus padding; a left margin of 2 and
            // left padding of 3 give a left inset of 5.
            contentPresenter.Margin = new Thickness(Control.Margin.Left + Control.Padding.Left, Control.Margin.Top + Control.Padding.Top, 0, 0);

            if (Control is ItemsControl && !(Control is ComboBox))
            {
                contentPresenter.VerticalAlignment = VerticalAlignment.Center;
                contentPresenter.HorizontalAlignment = HorizontalAlignment.Center;
            }

            // Hide the control adorner when the adorned element is hidden
            var binding = new Binding("IsVisible");
            binding.Source = adornedElement;
            binding.Converter = new BooleanToVisibilityConverter();
            SetBinding(VisibilityProperty, binding);
        }

        protected override int VisualChildrenCount { get { return 1; } }

        /// <summary>
        /// The adorned element must be a Control, since this cast throws otherwise and the
        /// constructor already relies on it.
        /// </summary>
        private Control Control
        {
            get { return (Control)AdornedElement; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return contentPresenter;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Measures to the control's rendered size and ignores the constraint, so the adorner
            // takes the control's size.
            contentPresenter.Measure(Control.RenderSize);
            return Control.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
