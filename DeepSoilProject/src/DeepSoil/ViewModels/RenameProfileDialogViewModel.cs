/*
 * Holds the name edited in the profile rename dialog, starting from the current name and exposed
 * as the generated NewProfileName property.
 */
namespace DeepSoil.ViewModels
{
  public partial class RenameProfileDialogViewModel : LORRAVIA.CommonCode.DialogViewModelBase, LORRAVIA.CommonCode.IOkCancelDialogViewModel
  {
    public override string DefaultTitle => "Edit Profile";

    [CommunityToolkit.Mvvm.ComponentModel.ObservableProperty]
    string newProfileName = string.Empty;

    public RenameProfileDialogViewModel(string currentName)
    {
      NewProfileName = currentName;
    }
  }
}
