/*
 * A hidden element that relays a value from one binding to another. In is bound from a source, and
 * while Out also has a binding, every change of In is pushed into Out, which by default writes
 * two-way to its own source. If a binding changes Out to something other than In, the proxy queues
 * a reset of Out to In at DataBind priority, so Out keeps mirroring In.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace LORRAVIA.CommonCode_WPF
{
    public class InOutProxy : FrameworkElement
    {
        public static readonly DependencyProperty InProperty;
        public static readonly DependencyProperty OutProperty;

        public InOutProxy()
        {
            // Collapsed so the proxy takes no space when placed in a layout.
            Visibility = Visibility.Collapsed;
        }

        static InOutProxy()
        {
            InProperty = DependencyProperty.Register(nameof(In), typeof(object),
                typeof(InOutProxy), new FrameworkPropertyMetadata(
                    (p, args) =>
                    {
                        if (BindingOperations.GetBinding(p, OutProperty) != null)
                        {
                            if (p is InOutProxy inOutProxy) inOutProxy.Out = args.NewValue;
                        }
                    })
                {
                    BindsTwoWayByDefault = false,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });

            OutProperty = DependencyProperty.Register(nameof(Out), typeof(object),
                typeof(InOutProxy), new FrameworkPropertyMetadata(
                    (p, args) =>
                    {
                        if (DependencyPropertyHelper
                                .GetValueSource(p, args.Property).IsExpression)
                            if (p is InOutProxy proxy)
                            {
                                // Compares references, so two separately boxed but equal values
                                // still count as different and trigger a reset; the reset sets Out
                                // to In itself, so the check then passes and nothing more is
                                // queued.
                                if (args.NewValue != proxy.In)
                                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.DataBind,
                                        new Action(() => { proxy.Out = proxy.In; }));
                            }
                    })
                {
                    BindsTwoWayByDefault = true,
                    DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
        }

        public object In
        {
            get => GetValue(InProperty);
            set => SetValue(InProperty, value);
        }

        public object Out
        {
            get => GetValue(OutProperty);
            set => SetValue(OutProperty, value);
        }
    }
}
