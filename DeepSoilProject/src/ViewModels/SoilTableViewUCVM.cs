/*
 * Drives a soil-layer grid. It builds the grid's column definitions once, mirrors the layers held
 * by an ISoilLayersRetriever into SoilLayers, and keeps the selected layer in step in both
 * directions. When a ProjectSettingsChangedMessage arrives, it recomputes each column's
 * visibility, allowed soil models and units, then makes every layer re-raise its properties.
 * Insert, remove and append commands go to the retriever. Copy, paste, select-all and refresh are
 * forwarded to actions that the view assigns. Unsubscribe must be called to detach from the
 * retriever and the messenger.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using LORRAVIA.CommonCode;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DeepSoilProject.ViewModels
{
	public partial class SoilTableViewUCVM : ObservableObject
	{
		/// <summary>
		/// The initializer runs before the constructor body, so InitColumns finds an empty list.
		/// Columns is briefly null during a settings change.
		/// </summary>
		public IList<SoilTableColumnVM> Columns { get; private set; } = new List<SoilTableColumnVM>();
		public ObservableCollection<SoilLayerVM> SoilLayers { get; } = new();
		public SoilTableViewUCVM(ISoilLayersRetriever soilLayersRetriever,
								 IProvideUnits units)
		{
			this.units = units;
			this.soilLayersRetriever = soilLayersRetriever;
			// Assigns the backing field directly, so construction does not raise a change or write
			// the same layer back to the retriever.
			this.selectedSoilLayer = soilLayersRetriever.SelectedSoilLayer;
			// InitColumns is virtual and is called from the constructor, so an override runs
			// before a derived constructor body. It ends by handling a settings change, which
			// needs a ProjectSettingsRequestMessage responder to be registered by then.
			InitColumns();
			// SoilLayers stays empty until the retriever raises layersChanged.
			soilLayersRetriever.layersChanged += RebuildSoilLayers;
			soilLayersRetriever.SelectedSoilLayerChanged += OnSelectedSoilLayerChanged;

			WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (r, m) => OnProjectSettingsChanged(m));
		}
		/// <summary>
		/// Event subscriptions let the retriever hold a reference to this instance, so it stays
		/// alive until these handlers are removed.
		/// </summary>
		public void Unsubscribe()
		{
			soilLayersRetriever.layersChanged -= RebuildSoilLayers;
			soilLayersRetriever.SelectedSoilLayerChanged -= OnSelectedSoilLayerChanged;
			WeakReferenceMessenger.Default.Unregister<ProjectSettingsChangedMessage>(this);
		}
		private void OnProjectSettingsChanged(ProjectSettingsChangedMessage m)
		{
			if (Columns != null)
			{
				foreach (var column in Columns)
				{
					// The predicate receives the column itself and decides whether the column is
					// shown under the current settings.
					if (column.isVisibleFunc != null)
						column.IsVisible = column.isVisibleFunc(column);
					// The soilModel column's choices are narrowed to the analysis mode. For
					// example, Nonlinear leaves MKZ, GQ_H and Yee out of the five listed in
					// InitColumns.
					if (column.FieldName == "soilModel")
					{
						var projectSettings = WeakReferenceMessenger.Default.Send<ProjectSettingsRequestMessage>().Response;
						column.EnumValues = GetSoilModelList(projectSettings.analysisMode);
					}
					column.UpdateUnits(units);
				}
			}
			// Setting the property to null and back raises two distinct changes, so a bound view
			// rebuilds its columns even though the same list instance returns.
			var tmpColumns = Columns;
			Columns = null;
			OnPropertyChanged(nameof(Columns));
			Columns = tmpColumns;
			OnPropertyChanged(nameof(Columns));
			// Each layer re-raises all its properties, so cells re-read values in the new units
			// and re-check enablement.
			RaiseAllLayerChanges();
		}
		private void OnSelectedSoilLayerChanged()
		{
			// Goes through the setter. If the retriever raises this event again after the setter
			// writes back, the value is then equal and the loop stops.
			SelectedSoilLayer = this.soilLayersRetriever.SelectedSoilLayer;
		}

		protected IProvideUnits units { get; }
		ISoilLayersRetriever soilLayersRetriever { get; }
		/// <summary>
		/// A shared sample layer is used only to look up display names for fields. It is static so
		/// that the static AddColumn can reach it.
		/// </summary>
		protected static ISoilLayer s { get; set; } = new SoilLayerVM(new SoilLayer());
		/// <summary>
		/// Overload for unitless columns, where the third argument is the enable predicate. For
		/// example, "Beta" with IsMKZ is enabled only for MKZ layers.
		/// </summary>
		public static void AddColumn(IList<SoilTableColumnVM> Columns, string fieldName, FieldTypes fieldType,
							   Func<object, bool> isEnabledFunc,
							   Func<object, bool> isVisibleFunc = null,
							   bool isPWPColumn = false)
		{
			AddColumn(Columns, fieldName, fieldType, eUnitType.NONE, null, null, isEnabledFunc, isVisibleFunc, isPWPColumn, false);
		}
		public static void AddColumn(IList<SoilTableColumnVM> Columns, string fieldName, FieldTypes fieldType, eUnitType unitType = eUnitType.NONE,
									 IProvideUnits units = null, IList<Enum> enums = null,
									 Func<object, bool> isEnabledFunc = null,
									 Func<object, bool> isVisibleFunc = null,
									 bool isPWPColumn = false, bool isFEMColumn = false)
		{
			// The display name comes from the sample layer and may be null.
			var displayName = PropertyHelper.GetDisplayPropertyString(s, fieldName);
			SoilTableColumnVM col = null;
			// Three cases apply. Unitless columns get no unit conversion. Columns with a unit type
			// get one only when both units and a display name exist. Otherwise a column is created
			// from the name and display name alone, for example a LENGTH column whose units
			// argument is null.
			if (unitType == eUnitType.NONE)
			{
				col = new SoilTableColumnVM(fieldName, displayName!, null, null, isVisible: true, fieldType: fieldType)
				{
					isEnabledFunc = isEnabledFunc,
					isVisibleFunc = isVisibleFunc
				};
			}
			else if (unitType != eUnitType.NONE && units != null && displayName != null)
			{
				col = new SoilTableColumnVM(fieldName, displayName, unitType, units, isVisible: true, fieldType: fieldType)
				{
					isEnabledFunc = isEnabledFunc,
					isVisibleFunc = isVisibleFunc
				};
			}
			else
				col = new SoilTableColumnVM(fieldName, displayName ?? string.Empty);

			col.IsPWPColumn = isPWPColumn;
			col.IsFEMColumn = isFEMColumn;

			if (col != null)
			{
				// Enum choices are attached only to Enum-typed columns; a list given with any
				// other type is ignored.
				if (enums != null && fieldType == FieldTypes.Enum)
				{
					col.EnumValues = enums;
				}
				Columns.Add(col);
			}
		}

		/// <summary>
		/// Maps the analysis mode to the soil models that may be picked. Any other mode yields an
		/// empty list.
		/// </summary>
		public static IList<Enum> GetSoilModelList(AnalysisMode analysisMode)
		{
			if (analysisMode == AnalysisMode.Linear)
				return new List<Enum> { eSoilModel.Linear };
			if (analysisMode == AnalysisMode.EquivalentLinear)
				return new List<Enum> { eSoilModel.MKZ, eSoilModel.GQ_H, eSoilModel.Yee, eSoilModel.Points };
			if (analysisMode == AnalysisMode.Nonlinear)
				return new List<Enum> { eSoilModel.MKZ, eSoilModel.GQ_H, eSoilModel.Yee };
			return new List<Enum>();
		}

		/// <summary>
		/// The order of the AddColumn calls sets the left-to-right order of the grid's columns.
		/// </summary>
		protected virtual void InitColumns()
		{
			if (Columns == null)
				return;

			AddColumn(Columns, "Name", FieldTypes.String);
			AddColumn(Columns, "Thickness", FieldTypes.Double, eUnitType.LENGTH, units);
			AddColumn(Columns, "UnitWeight", FieldTypes.Double, eUnitType.UNIT_WEIGHT, units);
			AddColumn(Columns, "ShearWaveVelocity", FieldTypes.Double, eUnitType.VELOCITY, units);
			AddColumn(Columns, "PWaveVelocity", FieldTypes.Double, eUnitType.VELOCITY, units, isVisibleFunc: SoilLayerVM.IsTriDirectionalFEMActive);
			AddColumn(Columns, "ShearStrength", FieldTypes.Double, eUnitType.SHEAR_STRENGTH, units, isEnabledFunc: SoilLayerVM.IsGQHOrYee);
			AddColumn(Columns, "K0_FEM", FieldTypes.Double, eUnitType.NONE, units, isVisibleFunc: SoilLayerVM.IsFEMActive);
			AddColumn(Columns, "PoissonRatio", FieldTypes.Double, eUnitType.NONE, units, isVisibleFunc: SoilLayerVM.IsFEMActive);
			AddColumn(Columns, "soilModel", FieldTypes.Enum, eUnitType.NONE, null, new List<Enum>
			{
				eSoilModel.GQ_H,
				eSoilModel.MKZ,
				eSoilModel.Linear,
				eSoilModel.Points,
				eSoilModel.Yee,
			});
			// Last() is the column just added, since AddColumn adds one column on every call.
			Columns.Last().MinWidth = 80;

			AddColumn(Columns, "DMin", FieldTypes.Double);
			AddColumn(Columns, "Dmin_volumetric", FieldTypes.Double, eUnitType.NONE, units, isVisibleFunc: SoilLayerVM.IsTriDirectionalFEMActive);
			AddColumn(Columns, "ReferenceStrain", FieldTypes.Double, SoilLayerVM.IsMKZOrYee);
			AddColumn(Columns, "ReferenceStress", FieldTypes.Double, eUnitType.PRESSURE, units, isEnabledFunc: SoilLayerVM.IsMKZ);
			AddColumn(Columns, "Beta", FieldTypes.Double, SoilLayerVM.IsMKZ);
			AddColumn(Columns, "S", FieldTypes.Double, SoilLayerVM.IsMKZOrYee);
			AddColumn(Columns, "b", FieldTypes.Double, SoilLayerVM.IsMKZ);
			AddColumn(Columns, "d", FieldTypes.Double, SoilLayerVM.IsMKZ);
			AddColumn(Columns, "Theta1", FieldTypes.Double, SoilLayerVM.IsGQH);
			AddColumn(Columns, "Theta2", FieldTypes.Double, SoilLayerVM.IsGQH);
			AddColumn(Columns, "Theta3", FieldTypes.Double, SoilLayerVM.IsGQH);
			AddColumn(Columns, "Theta4", FieldTypes.Double, SoilLayerVM.IsGQH);
			AddColumn(Columns, "Theta5", FieldTypes.Double, SoilLayerVM.IsGQH);
			AddColumn(Columns, "A", FieldTypes.Double, SoilLayerVM.IsGQH);
			AddColumn(Columns, "gamma1", FieldTypes.Double, SoilLayerVM.IsYee);
			AddColumn(Columns, "reductionFactorFormulation", FieldTypes.Enum, eUnitType.NONE, null, new List<Enum> {
				eReductionFactorFormulation.MRDF_UIUC,
				eReductionFactorFormulation.MRDF_Darendeli,
				eReductionFactorFormulation.None
			}, isVisibleFunc: SoilLayerVM.IsNotLinear);
			Columns.Last().MinWidth = 110;

			AddColumn(Columns, "P1", FieldTypes.Double, SoilLayerVM.IsP1P2Active);
			AddColumn(Columns, "P2", FieldTypes.Double, SoilLayerVM.IsP1P2Active);
			AddColumn(Columns, "P3", FieldTypes.Double, SoilLayerVM.IsP3Active);
			AddColumn(Columns, "a0_FEM", FieldTypes.Double, eUnitType.NONE, units, isVisibleFunc: SoilLayerVM.IsFEMActive, isFEMColumn: true);
			AddColumn(Columns, "a1_FEM", FieldTypes.Double, eUnitType.NONE, units, isVisibleFunc: SoilLayerVM.IsFEMActive, isFEMColumn: true);
			AddColumn(Columns, "a2_FEM", FieldTypes.Double, eUnitType.NONE, units, isVisibleFunc: SoilLayerVM.IsFEMActive, isFEMColumn: true);
			AddColumn(Columns, "b_exp", FieldTypes.Double, eUnitType.NONE, units, isVisibleFunc: SoilLayerVM.IsFEMActive, isFEMColumn: true);
			AddColumn(Columns, "A0_VolumetricResponse", FieldTypes.Double, eUnitType.NONE, units, isVisibleFunc: SoilLayerVM.IsFEMActive, isFEMColumn: true);
			AddColumn(Columns, "Eta_dsr", FieldTypes.Double, eUnitType.NONE, units, isVisibleFunc: SoilLayerVM.IsFEMActive, isFEMColumn: true);
			AddColumn(Columns, "pwpModel", FieldTypes.Enum, eUnitType.NONE, null, new List<Enum>
			{
				ePWPModel.None,
				ePWPModel.General_Berrill_Davis,
				ePWPModel.Sand_Vucetic_Dobry,
				ePWPModel.Sand_Park_Ahn,
				ePWPModel.Sand_GMP,
				ePWPModel.Clay_Matasovic
			}, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			Columns.Last().MinWidth = 120;

			AddColumn(Columns, "MaxRu", FieldTypes.Double, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "Cv", FieldTypes.Double, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "Cv_Exponent", FieldTypes.Double, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_s", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsClayMatsovicOrSandDobry, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_r", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsClayMatsovic, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_A", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsClayMatsovic, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_B", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsClayMatsovic, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_C", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsClayMatsovic, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_D", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsClayMatsovic, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_gamma_tvp", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsClayMatsovicOrSandDobry, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_alpha", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsPWPAlphaActive, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_beta", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsPWPBetaActive, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_v", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsPWPvActive, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_D_r", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsSandGMP, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_FC", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsSandGMP, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_f", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsSandDobry, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_p", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsSandDobry, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_F", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsSandDobry, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_D_ru", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsSandParkAhn, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "pwp_CSRt", FieldTypes.Double, isEnabledFunc: SoilLayerVM.IsSandParkAhn, isVisibleFunc: SoilLayerVM.IsPWPActive, isPWPColumn: true);
			AddColumn(Columns, "Permeability_FEM", FieldTypes.Double, isVisibleFunc: SoilLayerVM.IsFEMPWPActive, isPWPColumn: true);
			AddColumn(Columns, "Porosity_FEM", FieldTypes.Double, isVisibleFunc: SoilLayerVM.IsFEMPWPActive, isPWPColumn: true);

			// Applies visibility, the analysis-mode model list and units to the freshly built
			// columns.
			OnProjectSettingsChanged(new ProjectSettingsChangedMessage());
		}
		public void RefreshGrid()
		{
			ManualRefresh?.Invoke();
		}
		/// <summary>
		/// Handlers are removed from the old layers before clearing so that no layer is subscribed
		/// twice. Only SoilLayerVM instances are kept, and the argument is not used.
		/// </summary>
		protected void RebuildSoilLayers(object obj)
		{
			foreach (var layer in SoilLayers)
			{
				layer.PropertyChanged -= SoilLayer_PropertyChanged;
			}
			SoilLayers.Clear();
			foreach (var layer in soilLayersRetriever.soilLayers)
			{
				if (layer is SoilLayerVM soil)
				{
					SoilLayers.Add(soil);
					soil.PropertyChanged += SoilLayer_PropertyChanged;
				}
			}
		}
		/// <summary>
		/// Enablement depends on other fields, such as the soil or PWP model, so any other property
		/// change re-raises IsEnabled. Skipping IsEnabled itself keeps this from looping.
		/// </summary>
		private void SoilLayer_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (sender is SoilLayerVM layerVM && e.PropertyName != nameof(SoilLayerVM.IsEnabled))
			{
				layerVM.RaiseIsEnabled();
			}
		}

		public ILayer SelectedSoilLayer
		{
			get => selectedSoilLayer;
			set
			{
				// Null is ignored, so the grid cannot clear the selection. A new value is pushed
				// to the retriever after the change notification.
				if (value != null && value != selectedSoilLayer)
				{
					selectedSoilLayer = value;
					OnPropertyChanged(nameof(SelectedSoilLayer));
					soilLayersRetriever.SelectedSoilLayer = value;
				}
			}
		}
		private ILayer selectedSoilLayer;

		[RelayCommand]
		private void addLayerAfter()
		{
			// A non-ISoilLayer selection is passed as null. The selection moves only when the
			// retriever returns an ISoilLayer.
			if (soilLayersRetriever.InsertLayerAfter(this.selectedSoilLayer as ISoilLayer) is ISoilLayer insertedLayer)
				SelectedSoilLayer = insertedLayer;		 
		}

		[RelayCommand]
		private void addLayerBefore()
		{
			if (soilLayersRetriever.InsertLayerBefore(this.selectedSoilLayer as ISoilLayer) is ISoilLayer insertedLayer)
				SelectedSoilLayer = insertedLayer;
		}

		[RelayCommand]
		private void removeLayer()
		{
			// The layer returned by RemoveLayer becomes the new selection; a non-ISoilLayer result
			// leaves the selection unchanged.
			if (soilLayersRetriever.RemoveLayer(this.selectedSoilLayer as ISoilLayer) is ISoilLayer removedLayer)
				SelectedSoilLayer = removedLayer;
		}

		[RelayCommand]
		private void appendLayers()
		{
			soilLayersRetriever.AppendLayers();
		}
		[RelayCommand]
		private void copyProperties()
		{
			// The dialog gets the selected layer as the source and all grid layers as possible
			// targets.
			if (selectedSoilLayer is not SoilLayerVM soil)
				return;
			var dLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

			var copyDlg = new CopyLayerPropertiesUCVM(soil, this.SoilLayers.Cast<ISoilLayer>().ToList());
			dLauncher.ShowDialog(copyDlg);
			// DialogResult is nullable; only an explicit true refreshes the layers.
			if (copyDlg.DialogResult == true)
			{
				RaiseAllLayerChanges();
			}
		}
		private void RaiseAllLayerChanges()
		{
			foreach (SoilLayerVM layerVM in this.SoilLayers)
			{
				layerVM.RaiseAll();
			}
		}
		/// <summary>
		/// True for any ISoilLayer selection. copyProperties additionally requires a SoilLayerVM.
		/// </summary>
		public virtual bool EnableCopyLayerProperties => selectedSoilLayer is ISoilLayer;

		/// <summary>
		/// The view assigns these actions; each command does nothing while its action is null.
		/// </summary>
		public System.Action? ManualRefresh { get; set; }
		public System.Action? OnCopy { get; set; }
		public System.Action? OnPaste { get; set; }
		public System.Action? OnSelectAll { get; set; }

		[RelayCommand]
		private void Copy()
		{
			OnCopy?.Invoke();
		}

		[RelayCommand]
		private void Paste()
		{
			// The view performs the paste first. Chart series are then refreshed in the
			// background, but only when the retriever is a DeepSoilChartViewModel.
			OnPaste?.Invoke();
			var soils = this.soilLayersRetriever;
			if (soils is DeepSoilChartViewModel chartVM)
			{
				Task.Run(() =>
				{
					// The total is computed once and passed for every layer; for thicknesses 2, 3
					// and 5 each call receives 10.
					double totalThickness = SoilLayers.Sum(layer => layer.Thickness);
					foreach (var layer in SoilLayers)
					{
						SoilLayerUCVM.TryUpdateSoilLayerSeries(chartVM.chartViewModel, layer, totalThickness);
					}
				});
			}
		}

		[RelayCommand]
		private void SelectAll()
		{
			OnSelectAll?.Invoke();
		}
	}
}
