using System.Windows;
using System.Windows.Controls;
using DeepSoilProject.ViewModels;

namespace RSSeismic.DatabaseDownload;

public partial class DatabaseLoginUC : UserControl
{
    public DatabaseLoginUC()
    {
        InitializeComponent();
        DataContextChanged += Login_DataContextChanged;
    }

    /// <summary>
    /// A template shown again for a new login model keeps this view, so the password box is
    /// refilled from the new model rather than keeping the old text.
    /// </summary>
    private void Login_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (DataContext is DatabaseLoginVM viewModel)
            PasswordInput.Password = viewModel.Password ?? string.Empty;
    }

    /// <summary>
    /// PasswordBox.Password cannot be bound, so each change is copied to the model.
    /// </summary>
    private void PasswordInput_PasswordChanged(object sender, RoutedEventArgs e)
    {
        if (DataContext is DatabaseLoginVM viewModel)
            viewModel.Password = PasswordInput.Password;
    }
}
