// Stands in for DevExpress.Xpf.Core of the DevExpress WPF controls: the themed window with its header items,
// the per-element theme name, and the startup splash screen. Plain WPF windows; no themes are drawn.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Core;

public class ThemedWindow : Window
{
    public static readonly DependencyProperty HeaderItemsSourceProperty =
        DependencyProperty.Register(nameof(HeaderItemsSource), typeof(IEnumerable), typeof(ThemedWindow));

    /// <summary>
    /// Items shown in the title bar beside the caption.
    /// </summary>
    public IEnumerable HeaderItemsSource
    {
        get => (IEnumerable)GetValue(HeaderItemsSourceProperty);
        set => SetValue(HeaderItemsSourceProperty, value);
    }
}

/// <summary>
/// Container of one title bar header item.
/// </summary>
public class HeaderItemControl : ContentControl
{
}

public class SplashScreenWindow : Window
{
}

public static class ThemeManager
{
    public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached("ThemeName",
        typeof(string), typeof(ThemeManager), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

    public static string GetThemeName(DependencyObject d) => (string)d.GetValue(ThemeNameProperty);

    public static void SetThemeName(DependencyObject d, string value) => d.SetValue(ThemeNameProperty, value);
}

public static class ApplicationThemeHelper
{
    /// <summary>
    /// Takes the theme name stored for the application; this stand-in stores none, so nothing changes.
    /// </summary>
    public static void UpdateApplicationThemeName()
    {
    }
}

/// <summary>
/// Shows a splash window while the application starts and closes it once the application is idle.
/// </summary>
public class SplashScreenManager
{
    private readonly Func<object> createView;
    private readonly DXSplashScreenViewModel viewModel;

    private SplashScreenManager(Func<object> createView, DXSplashScreenViewModel viewModel)
    {
        this.createView = createView;
        this.viewModel = viewModel;
    }

    public static SplashScreenManager Create(Func<object> createView, DXSplashScreenViewModel viewModel = null) =>
        new(createView, viewModel);

    public void ShowOnStartup()
    {
        if (createView() is Window window)
        {
            window.DataContext = viewModel;
            window.Show();
            window.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(window.Close));
        }
    }
}
