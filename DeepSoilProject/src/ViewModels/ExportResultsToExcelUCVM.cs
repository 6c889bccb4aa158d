/*
 * Backs a dialog where the user picks an export folder, a format, and which profiles and motions
 * to export to Excel. Motions are deduplicated by name and folder when the dialog is built. Save
 * checks the input, then sends an ExportResultsToExcelMessage carrying this view model and closes
 * the dialog. The select-all toggles copy their value onto each item and refresh their button
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels
{
	public partial class ExportResultsToExcelUCVM : DialogViewModelBase, IResizableDialogViewModel, IResultsExport
	{
		private const string EMPTY_DIRECTORY_ERROR = "Please select a folder to export the results.";
		private const string NO_PROFILE_ERROR = "Please select at least one profile to export the results.";
		private const string NO_MOTION_ERROR = "Please select at least one motion to export the results.";

		[ObservableProperty] private bool _allProfilesSelected;
		[ObservableProperty] private bool _allMotionsSelected;

		#region Constructor

		public ExportResultsToExcelUCVM(IList<IProfile> profileList, IList<IMotion> motionList)
		{
			// Lists each eResultsExportFormat value in declaration order. ExportFormat is not set
			// here, so it starts at the enum's default value.
			ExportFormats = Enum.GetValues(typeof(eResultsExportFormat)).Cast<eResultsExportFormat>().ToList();

			Profiles = profileList
				.Select(x => new SelectableProfileVM(x))
				.ToList();

			// Motions with the same Name and Folder become one entry that keeps the first of them.
			// For example, three motions where two share ("A", "F1") produce two rows.
			Motions = motionList
                .GroupBy(m => (m.Name, m.Folder))
                .Select(g => new SelectableMotionVM(g.First()))
                .ToList();
        }

		#endregion

		#region Properties


		public override string DefaultTitle => "Export to excel";
		public bool isResizable => false;
		public double DialogWidth => 630;
		public double DialogHeight => 550;

		public string SelectAllProfilesText
		{
			get
			{
				if (!AllProfilesSelected)
				{
					return "Select all profiles";
				}
				return "Unselect all profiles";
			}
		}

		public string SelectAllMotionsText
		{
			get
			{
				if (!AllMotionsSelected)
				{
					return "Select all motions";
				}
				return "Unselect all motions";
			}
		}

		#endregion

		#region Commands


		[RelayCommand]
		private void OnBrowse()
		{
			// Directory changes only when the folder dialog returns true, so cancelling keeps the
			// previous path. Directory is a plain auto-property, so the explicit OnPropertyChanged
			// is what refreshes the view.
			if (WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowPickFolderDialog(out string directory, ""))
			{
				Directory = directory;
				OnPropertyChanged(nameof(Directory));
			}
		}

		[RelayCommand]
		private void OnSave()
		{
			// The checks run in order (folder, then profiles, then motions), and only the first
			// failure is shown. The dialog stays open after a failure.
			IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;
			if (string.IsNullOrEmpty(Directory))
			{
				dialogLauncher.ShowErrorMessageBox(string.Empty, EMPTY_DIRECTORY_ERROR);
				return;
			}
			if (SelectedProfiles.Any() == false)
			{
				dialogLauncher.ShowErrorMessageBox(string.Empty, NO_PROFILE_ERROR);
				return;
			}
			if (SelectedMotions.Any() == false)
			{
				dialogLauncher.ShowErrorMessageBox(string.Empty, NO_MOTION_ERROR);
				return;
			}

			// The message carries this instance, so the handler reads the current selections and
			// ExportFormat before Close runs.
			WeakReferenceMessenger.Default.Send(new ExportResultsToExcelMessage(this));
			Close();
		}

		[RelayCommand]
		private void OnCancel()
		{
			Close();
		}

		#endregion

		/// <summary>
		/// This is rebuilt from the IsSelected flags on each read, so it follows the checkboxes at
		/// the moment it is read.
		/// </summary>
		public IList<IProfile> SelectedProfiles => Profiles.Where(x => x.IsSelected).Select(x => x.Profile).ToList();

		public IList<IMotion> SelectedMotions => Motions.Where(x => x.IsSelected).Select(x => x.Motion).ToList();

		public IList<eResultsExportFormat> ExportFormats { get; }

		public eResultsExportFormat ExportFormat { get; set; }

		public IList<SelectableProfileVM> Profiles { get; }

		public IList<SelectableMotionVM> Motions { get; }

		public string Directory { get; set; } = string.Empty;

		public bool success { get; set; }

		#region Selection sync methods

		/// <summary>
		/// Runs only when AllProfilesSelected actually changes value. Ticking single items does not
		/// call it.
		/// </summary>
		partial void OnAllProfilesSelectedChanged(bool value)
		{
			foreach (var profile in Profiles)
			{
				profile.IsSelected = value;
			}
			OnPropertyChanged(nameof(SelectAllProfilesText));
		}

		partial void OnAllMotionsSelectedChanged(bool value)
		{
			foreach (var motion in Motions)
			{
				motion.IsSelected = value;
			}
			OnPropertyChanged(nameof(SelectAllMotionsText));
		}

		#endregion
	}
}
