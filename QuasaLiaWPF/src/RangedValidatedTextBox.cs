/*
 * A TextBox for numbers that rebuilds its Text binding to add a number format and a range
 * validation rule. On the first Loaded event it copies the existing binding into a new one and
 * places a Double or Int range rule first in its rule list. Changing IsFloat, IsLargeNumber or
 * Range clears the old rules and rebuilds the binding through CreateBindingForControl. Changing
 * BackingClass swaps the rule in place on the current binding. _bindingCreated, set by either
 * path, stops Loaded from copying again, and gaining keyboard focus selects all text.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace QuasaLia
{
    public class RangedValidatedTextBox : TextBox, IBindingSettingControl, ITextControl
    {
        /// <summary>
        /// Loaded can fire again, for example after the control is moved in the visual tree; this
        /// flag keeps the copy in TextBox_Loaded to a single run.
        /// </summary>
        protected bool _bindingCreated = false;
        public static readonly DependencyProperty IsFloatProperty = DependencyProperty.Register(
            "IsFloat",
            typeof(bool),
            typeof(RangedValidatedTextBox), new FrameworkPropertyMetadata(true));

        public bool IsFloat
        {
            get { return (bool)GetValue(IsFloatProperty); }
            set { 
                SetValue(IsFloatProperty, value);
                // Changing the number kind makes the current rule stale, so the rules are dropped
                // and the binding is rebuilt with a matching format and rule.
                Binding b = BindingOperations.GetBinding(this, TextProperty);
                if (b != null)
                {
                    // The old binding's rules are cleared; the rebuilt binding below carries only
                    // the new range rule.
                    b.ValidationRules.Clear();
                }
                RebuildBinding();
            }
        }

        /// <summary>
        /// Replaces an existing Text binding with one carrying the current format and range rule.
        /// </summary>
        private void RebuildBinding()
        {
            // Without a Text binding nothing is rebuilt, and the new value is picked up later by
            // TextBox_Loaded.
            Binding b = BindingOperations.GetBinding(this, TextProperty);
            if (b != null)
            {
                SetBinding(TextProperty, CreateBindingForControl(b.Path, b.Converter, b.ConverterCulture, b.ConverterParameter,
                    b.ElementName, b.RelativeSource, b.Source, b.ValidatesOnDataErrors, b.ValidatesOnExceptions,
                    b.StringFormat, b.Mode, b.UpdateSourceTrigger, b.IsAsync));
            }
        }

        public static readonly DependencyProperty IsLargeNumberProperty = DependencyProperty.Register(
            "IsLargeNumber",
            typeof(bool),
            typeof(RangedValidatedTextBox), new FrameworkPropertyMetadata(false));

        public bool IsLargeNumber
        {
            get { return (bool)GetValue(IsLargeNumberProperty); }
            set
            {
                SetValue(IsLargeNumberProperty, value);
                // Same as IsFloat: rules are cleared and the binding is rebuilt.
                Binding b = BindingOperations.GetBinding(this, TextProperty);
                if (b != null)
                {
                    b.ValidationRules.Clear();
                }
                RebuildBinding();
            }
        }

        public static readonly DependencyProperty RangeProperty = DependencyProperty.Register(
            "Range",
            typeof(string),
            typeof(RangedValidatedTextBox), new FrameworkPropertyMetadata("(-inf,inf)"));

        public string Range
        {
            get { return (string)GetValue(RangeProperty); }
            set {
                SetValue(RangeProperty, value);
                // The old rule holds the previous range string, so it is removed; the binding is
                // rebuilt so the new range takes effect.
                Binding b = BindingOperations.GetBinding(this, TextProperty);
                if (b != null)
                {
                    b.ValidationRules.Clear();
                }
                RebuildBinding();
            }
        }


        public static readonly DependencyProperty BackingClassProperty =
           DependencyProperty.Register("BackingClass", typeof(object), typeof(RangedValidatedTextBox), new FrameworkPropertyMetadata(null, BackingClassValueUpdatedCallBack));
        public object BackingClass
        {
            set { SetValue(BackingClassProperty, value); }
            get { return GetValue(BackingClassProperty); }
        }


        private static void BackingClassValueUpdatedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Binding b = BindingOperations.GetBinding(d, TextProperty);
            if (b != null)
            {
                b.ValidationRules.Clear();
                RangedValidatedTextBox box = d as RangedValidatedTextBox;
                if (box != null && e.NewValue != null)
                {
                    if(box.IsFloat)
                    {
                        // The new rule reads box.Range and box.IsFloat at the time of this change,
                        // together with the new backing object.
                        b.ValidationRules.Insert(0, new DoubleRangedValidationRule(box.Range, e.NewValue));
                    }
                    else
                    {
                        b.ValidationRules.Insert(0, new IntRangedValidationRule(box.Range, e.NewValue));
                    }
                }
            }

        }

        public RangedValidatedTextBox()
        {
            Expression = GetBindingExpression(TextProperty);
            Loaded += TextBox_Loaded;
            GotKeyboardFocus += TextBox_Focused;
        }

        private BindingExpression _expression;
        public BindingExpression Expression
        {
            get { return _expression; }
            set { _expression = value; }
        }

        private void TextBox_Loaded(object sender, EventArgs args)
        {
            if (_bindingCreated)
                return;
            _bindingCreated = true;
            Binding existingBinding = BindingOperations.GetBinding(this, TextProperty);
            if (existingBinding == null)
                return;
            // Only the path string is taken over; every other setting is copied one by one below.
            Binding b = new Binding(existingBinding.Path.Path);
            // Example: 3.14159265358979 shows as 3.14159 with g6 and in full with g15; "{0:d}" is
            // the whole-number format used when IsFloat is false.
            b.StringFormat = IsFloat? (IsLargeNumber? "{0:g15}":"{0:g6}"):"{0:d}";
            // Only one source is copied, in the priority RelativeSource, then Source, then
            // ElementName.
            if(existingBinding.RelativeSource!=null)
            {
                b.RelativeSource = existingBinding.RelativeSource;
            }
            else if(existingBinding.Source!=null)
            {
                b.Source = existingBinding.Source;
            }
            else if(existingBinding.ElementName!=null)
            {
                b.ElementName = existingBinding.ElementName;
            }
            b.ConverterCulture = existingBinding.ConverterCulture;
            b.ConverterParameter = existingBinding.ConverterParameter;
            b.Converter = existingBinding.Converter;
            b.Mode = existingBinding.Mode;
            b.IsAsync = existingBinding.IsAsync;
            b.UpdateSourceTrigger = existingBinding.UpdateSourceTrigger;
            b.ValidatesOnDataErrors = existingBinding.ValidatesOnDataErrors;
            b.ValidatesOnExceptions = existingBinding.ValidatesOnExceptions;
            b.NotifyOnValidationError = existingBinding.NotifyOnValidationError;
            // Rules already declared on the binding are kept, and the range rule is inserted ahead
            // of them below.
            foreach (ValidationRule rule in existingBinding.ValidationRules) b.ValidationRules.Add(rule);

            SetBinding(TextProperty, b);

            if (IsFloat)
            {
                b.ValidationRules.Insert(0, new DoubleRangedValidationRule(Range, BackingClass));
            }
            else
            {
                b.ValidationRules.Insert(0, new IntRangedValidationRule(Range, BackingClass));
            }
        }

        /// <summary>
        /// The explicit ITextControl member returns the TextBox's own Text.
        /// </summary>
        string ITextControl.Text => base.Text;


        private void TextBox_Focused(object sender, EventArgs e)
        {
            // Selecting everything on focus lets typing replace the whole number.
            SelectAll();
        }

        /// <summary>
        /// Builds a fresh Binding from the given parts and marks _bindingCreated, so a later Loaded
        /// does not rebuild over it. The format always comes from IsFloat and IsLargeNumber rather
        /// than the StringFormat argument. The range rule uses the current Range and BackingClass.
        /// Validation rules and NotifyOnValidationError from any earlier binding are not carried
        /// over.
        /// </summary>
        public System.Windows.Data.Binding CreateBindingForControl(PropertyPath Path, IValueConverter Converter, CultureInfo ConverterCulture,
            object ConverterParameter, string ELementName, RelativeSource RelativeSource, object Source,
            bool ValidatesOnDataErrors, bool ValidatesOnExceptions, string StringFormat, BindingMode Mode, UpdateSourceTrigger UpdateSourceTrigger,
            bool IsAsync)
        {
            _bindingCreated = true;
            Binding b = new Binding(Path.Path);
            b.StringFormat = IsFloat ? (IsLargeNumber ? "{0:g15}" : "{0:g6}") : "{0:d}";
            
            if (RelativeSource != null)
            {
                b.RelativeSource = RelativeSource;
            }
            else if(Source!= null)
            {
                b.Source = Source;
            }
            else if(ELementName!=null)
            {
                b.ElementName = ELementName;
            }
            b.ConverterCulture = ConverterCulture;
            b.ConverterParameter = ConverterParameter;
            b.Converter = Converter;
            b.Mode = Mode;
            b.UpdateSourceTrigger = UpdateSourceTrigger;
            b.IsAsync = IsAsync;
            b.ValidatesOnDataErrors = ValidatesOnDataErrors;
            b.ValidatesOnExceptions = ValidatesOnExceptions;
            if (IsFloat)
            {
                b.ValidationRules.Insert(0, new DoubleRangedValidationRule(Range, BackingClass));
            }
            else
            {
                b.ValidationRules.Insert(0, new IntRangedValidationRule(Range, BackingClass));
            }

            return b;
        }


    }
}
