/*
 * Backs an update-available dialog. It shows messages built from license data, offers reminder
 * intervals, and records the user's choice in UpdateResult. The two option flags are both views of
 * UpdateResult, and downloading sets it and closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.Input;

namespace LORRAVIA.CommonCode
{
	public partial class UpdateOptionsWindowViewModel : DialogViewModelBase
	{
		const string UPDATE_PREFIX = "An updated version of ";
		const string UPDATE_SUFFIX = " is available for download";
		const string EXPIRY_PREFIX = "Your Maintenance+ EXPIRED on ";
		const string EXPIRY_SUFFIX = ".\nYou may not be eligible to use the latest version.";

		public UpdateOptionsWindowViewModel(ILicenseData licenseData)
		{
			showHelpButton = false;

			this.licenseData = licenseData;
		}

		public override string DefaultTitle { get { return "Update"; } }

		ILicenseData licenseData;
		public string UpdateMessage { get { return $"{UPDATE_PREFIX} {licenseData.programName} {UPDATE_SUFFIX}"; } }
		/// <summary>
		/// The expiry date is shown in yyyy-MM-dd form.
		/// </summary>
		public string MPlusExpiryMessage { get { return $"{EXPIRY_PREFIX} {licenseData.mPlusExpiryDate.ToString("yyyy-MM-dd")} {EXPIRY_SUFFIX}"; } }
		public bool IsMPlusNotExpired { get { return !IsMPlusExpired; } }
		public bool IsMPlusExpired { get { return licenseData.isMplusExpired; } }

		/// <summary>
		/// Each dialog gets its own list of the shared interval objects. The default selection is
		/// one day.
		/// </summary>
		public IList<NotifyTime> NotifyItemsSource { get; set; } = NotifyTime.List().ToList();
		public NotifyTime NotifyFutureDays { get; set; } = NotifyTime.Day1;

		public bool notifyMeAgain
		{
			get
			{
				return UpdateResult == CheckForUpdates.UpdateOptionsResult.NOTIFY_LATER;
			}
			// The setter ignores the value passed: any set selects NOTIFY_LATER and notifies both
			// flags so the paired option refreshes.
			set
			{
				UpdateResult = CheckForUpdates.UpdateOptionsResult.NOTIFY_LATER;
				OnPropertyChanged(nameof(notifyMeAgain));
				OnPropertyChanged(nameof(dontCheckForUpdates));
			}
		}
		public bool dontCheckForUpdates
		{
			get
			{
				return UpdateResult == CheckForUpdates.UpdateOptionsResult.DONT_SHOW_AGAIN;
			}
			// As with notifyMeAgain, any set selects DONT_SHOW_AGAIN regardless of the value.
			set
			{
				UpdateResult = CheckForUpdates.UpdateOptionsResult.DONT_SHOW_AGAIN;
				OnPropertyChanged(nameof(notifyMeAgain));
				OnPropertyChanged(nameof(dontCheckForUpdates));
			}
		}

		public Uri? CheckUpdatesURI { get; set; }
		public Uri? MoreInfoURI { get; set; }
		public CheckForUpdates.UpdateOptionsResult UpdateResult { get; set; }

		/// <summary>
		/// The toolkit generates a bindable command for each [RelayCommand] method. The link
		/// commands do nothing while their URI is null.
		/// </summary>
		[RelayCommand]
		public void hyperlinkRequest()
		{
			if (CheckUpdatesURI != null)
				ProcessHelper.StartProcess(CheckUpdatesURI);
		}
		[RelayCommand]
		public void hyperlinkRequestNavigate()
		{
			if (MoreInfoURI != null)
				ProcessHelper.StartProcess(MoreInfoURI);
		}
		[RelayCommand]
		public void downloadUpdate()
		{
			// The result is set before Close, so it is already in place when the dialog ends.
			UpdateResult = CheckForUpdates.UpdateOptionsResult.DOWNLOAD;
			Close();
		}
	}
}
