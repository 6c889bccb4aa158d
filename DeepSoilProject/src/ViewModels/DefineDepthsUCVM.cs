/*
 * Edits the list of output depths for a soil profile in a dialog. Rows are an editable copy of the
 * selected profile's outputDepths. Changing the selected profile first writes the rows back to the
 * previous profile, then rebuilds the rows from the new one. OK writes them back once more before
 * closing. DepthValue compares by value, so Distinct drops duplicate depths on save.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
using LORRAVIA.CommonCode;
using CommunityToolkit.Mvvm.Input;


namespace DeepSoilProject.ViewModels {

	public class DepthValue {
		public DepthValue(double val) {
			depth = val;
		}

		public double depth { get; set; }

		public override bool Equals(System.Object obj) {
			DepthValue p = obj as DepthValue;

			if (p == null) {
				return false;
			}


			// This is an exact double comparison, so depths such as 1.0 and 1.0000001 both survive
			// Distinct.
			return depth == p.depth;

		}

		public override int GetHashCode() {
			return depth.GetHashCode();
		}
	}

	public partial class DefineDepthsUCVM : DialogViewModelBase, IResizableDialogViewModel, IOkCancelDialogViewModel {

		IProfilesProvider profilesProvider;
		IProvideUnits units;
		IProjectSettings projectSettings;

		public override string DefaultTitle => "Define Depths";
		public bool isResizable => true;
		public double DialogWidth => 350;
		public double DialogHeight => 300;

		public DefineDepthsUCVM(IProfilesProvider profilesProvider, IProvideUnits units, IProjectSettings projectSettings) {
			this.profilesProvider = profilesProvider;
			this.soilProfiles = profilesProvider.profileList;
			this.units = units;
			this.projectSettings = projectSettings;
			// At this point selectedSoilProfile is still null, so the SaveDepths call inside the
			// setter writes nothing.
			SelectedSoilProfile = profilesProvider.activeProfile;
		}

		public bool isMultipleProfiles => projectSettings.multipleProfiles;

		IProfile selectedSoilProfile { get; set; }
		public IProfile SelectedSoilProfile {
			get { return selectedSoilProfile; }

			set {
				// Assigning null is ignored, so the current profile and its rows are kept.
				if (value != null) {
					// Saving must come before clearing the rows and before the field changes.
					// Otherwise the old profile's edits would be lost or written into the new
					// profile.
					SaveDepths();
					depthList.Clear();
					selectedSoilProfile = value;
					OnPropertyChanged("SelectedSoilProfile");
					// A new collection replaces the old one, so the depthList notification below
					// is needed for bindings to see it.
					depthList_ = new ObservableCollection<DepthValue>(value.outputDepths.Select(x => new DepthValue(x)));
					OnPropertyChanged("depthList");

				}
			}
		}

		private void SaveDepths() {
			if (SelectedSoilProfile != null) {
				SelectedSoilProfile.outputDepths.Clear();
				// Rows are saved in their displayed order, unsorted, and only the first occurrence
				// of each duplicate depth is kept.
				foreach (var item in depthList.Distinct().ToList()) {
					SelectedSoilProfile.outputDepths.Add(item.depth);
				}

			}
		}

		public string depthHeader => units.addUnitString("Depth", units.length, false);

		public IList<IProfile> soilProfiles { get; }

		ObservableCollection<DepthValue> depthList_ = new ObservableCollection<DepthValue>();
		public ObservableCollection<DepthValue> depthList => depthList_;

		[RelayCommand]
		void addDepth() {
			// New rows start at 0.0, so several unedited new rows collapse into one depth of 0
			// when saved.
			depthList.Add(new DepthValue(0.0));
		}

		[RelayCommand]
		void deleteDepth() {
			if (depthList.Count > 0) {
				// This always removes the last row, not any selected row.
				depthList.RemoveAt(depthList.Count - 1);
			}
		}


		public override Action OkayAction {
			get {
				// A new delegate is built on each read. Saving before the base action lets the
				// edits reach the profile before the dialog closes.
				return new Action(() => {
					SaveDepths();
					base.OkayAction();
                });
			}
		}

	}
}
