// Stands in for DevExpress.Xpf.Editors of the DevExpress WPF controls: the editors the views use, each the
// plain WPF control of the same kind with the value it edits also given as EditValue.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.Editors;

public enum ContentDisplayMode { None, Value, Content }

public enum RelativeContentPosition { Auto, Inside, Outside }

/// <summary>
/// Editor settings of a grid column.
/// </summary>
public class BaseEditSettings
{
}

public class CheckEditSettings : BaseEditSettings
{
}

public class BaseEditStyleSettings
{
}

public class ProgressBarStyleSettings : BaseEditStyleSettings
{
}

/// <summary>
/// A bar that runs without showing an amount.
/// </summary>
public class ProgressBarMarqueeStyleSettings : ProgressBarStyleSettings
{
}

public class ProgressBarEdit : ProgressBar
{
    public static readonly DependencyProperty EditValueProperty = DependencyProperty.Register(nameof(EditValue),
        typeof(object), typeof(ProgressBarEdit),
        new PropertyMetadata((d, e) => ((ProgressBarEdit)d).Value = Convert.ToDouble(e.NewValue ?? 0.0, CultureInfo.InvariantCulture)));

    public static readonly DependencyProperty DisplayFormatStringProperty =
        DependencyProperty.Register(nameof(DisplayFormatString), typeof(string), typeof(ProgressBarEdit));

    private BaseEditStyleSettings styleSettings;

    public object EditValue
    {
        get => GetValue(EditValueProperty);
        set => SetValue(EditValueProperty, value);
    }

    public string DisplayFormatString
    {
        get => (string)GetValue(DisplayFormatStringProperty);
        set => SetValue(DisplayFormatStringProperty, value);
    }

    /// <summary>
    /// Both are only stored in this stub, which shows no value text on the bar, unlike the
    /// DevExpress editor, which displays its content as these ask.
    /// </summary>
    public ContentDisplayMode ContentDisplayMode { get; set; }
    public RelativeContentPosition RelativeContentPosition { get; set; }

    public BaseEditStyleSettings StyleSettings
    {
        get => styleSettings;
        set
        {
            styleSettings = value;
            IsIndeterminate = value is ProgressBarMarqueeStyleSettings;
        }
    }
}

public class TextEdit : TextBox
{
}

public class ComboBoxEdit : ComboBox
{
    public static readonly DependencyProperty EditValueProperty =
        DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(ComboBoxEdit));

    public object EditValue
    {
        get => GetValue(EditValueProperty);
        set => SetValue(EditValueProperty, value);
    }

    public bool AllowNullInput { get; set; }
}

public class FontEdit : ComboBoxEdit
{
}

public class CheckEdit : CheckBox
{
    public static readonly DependencyProperty EditValueProperty =
        DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(CheckEdit));

    public CheckEdit()
    {
        SetBinding(IsCheckedProperty, new Binding(nameof(EditValue)) { Source = this, Mode = BindingMode.TwoWay });
    }

    public object EditValue
    {
        get => GetValue(EditValueProperty);
        set => SetValue(EditValueProperty, value);
    }
}

public class PopupColorEdit : Control
{
    public bool IsPopupOpen { get; set; }

    /// <summary>
    /// Only sets the flag in this stub; no popup opens or is drawn, unlike the DevExpress editor,
    /// which shows its color popup.
    /// </summary>
    public void ShowPopup() => IsPopupOpen = true;
}

public class SearchControl : Control
{
}
