/*
 * Resizable dialog view model that shows one property group at a time: the selected
 * PropertyListItemGroup exposes its view model as Content. SetItems fills the list and chooses the
 * selection. The defaults command gets a launcher over the messenger, and after confirmation it
 * restores defaults on each group whose view model implements IHaveDefaults.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;


namespace LORRAVIA.CommonCode
{
    public partial class GroupedPropertyWindowVM : DialogViewModelBase, IResizableDialogViewModel
    {
        private PropertyListItemGroup selectedProp;

        #region Properties
        public PropertyListItemGroup SelectedProp
        {
            get => selectedProp;
            set
            {
                selectedProp = value;
                // Content is derived from the selection, so both notifications are raised; without
                // the second, a bound view would keep showing the previous group.
                OnPropertyChanged(nameof(SelectedProp));
                OnPropertyChanged(nameof(Content));
            }
        }

        public object Content
        {
            get
            {
                if (selectedProp == null) return null;

                return selectedProp.viewModel;
            }
        }

        [ObservableProperty]
        private bool defaultsButtonVisible = false;

        [ObservableProperty]
        private string title;

        public List<PropertyListItemGroup> items { get; set; } = new List<PropertyListItemGroup>();
        #endregion

        #region Constructors

        public GroupedPropertyWindowVM(string title)
        {
            // Writing the field directly raises no Title change, so DefaultTitle, which reads
            // Title, is notified instead.
            this.title = title;
            OnPropertyChanged(nameof(DefaultTitle));

            // items is still empty at this point, so SelectedProp becomes null until SetItems
            // runs.
            SelectedProp = items.FirstOrDefault();
        }

        public void SetItems(IList<PropertyListItemGroup> newItems, PropertyListItemGroup toSelect = null)
        {
            // Appends rather than replaces, so a second SetItems call keeps the earlier groups; a
            // null newItems makes AddRange throw.
            items.AddRange(newItems);
            SelectedProp = toSelect == null ? items.FirstOrDefault() : toSelect;
        }

        #endregion



        #region IResizableDialogViewModel

        public override string DefaultTitle => Title;
        public bool isResizable => true;

        public double DialogWidth { get; set; } = 600;
        public double DialogHeight { get; set; } = 400;

        #endregion


        /// <summary>
        /// Displays DefaultsDlg and restores the defaults of the items when requested.
        /// </summary>
        [RelayCommand]
        private void DefaultButton()
        {
            var retriever = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>();
            var launcher = retriever.Response;

            var vm = new DefaultsDlgVM(null);

            launcher?.ShowDialog(vm, true, false);

            if (vm.DialogResult && vm.RestoreOriginal)
            {
                //Go through children
                foreach (var c in items)
                {
                    //Restore defaults
                    if (c.viewModel is IHaveDefaults)
                    {
                        ((IHaveDefaults)c.viewModel).restore_defaults();
                    }
                }
            }
        }

    }
}
