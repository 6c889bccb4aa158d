/*
 * Adapts the soil layer editor to a mean profile. The constructor swaps in a mean profile table,
 * keeps each layer's vary-with-depth lists pinned to the layer's top and bottom depths whenever a
 * thickness changes, and sets each layer's velocity from its depth table. Property grids come from
 * a generator obtained through the messenger. Their sub-dialog requests open depth table editors.
 * Turning dynamic curve randomization on moves non-Darendeli layers to Darendeli 2001 curves.
 * Bounds always come from internalSoilLayers, so a layer missing from that list is left as it is.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using EngineeringUnits;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using QuasaLia;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DeepSoilProject.ViewModels;

public class MeanProfileSoilLayerUCVM : SoilLayerUCVM
{
	public MeanProfileSoilLayerUCVM(IList<ISoilLayer> soilLayers, IBedrockLayer bedrockLayer, IProvideUnits units, IProjectSettings projectSettings, ISoilLayerCreator soilLayerCreator, DefaultFactory defaultFactory) : base(soilLayers, bedrockLayer, units, projectSettings, soilLayerCreator, defaultFactory)
	{
		// Detaches any table view already set before it is replaced by the mean profile table.
		tableViewUCVM?.Unsubscribe();
		tableViewUCVM = new MeanProfileTableViewUCVM(this, units);
		layerThicknessUpdated += OnLayerThicknessUpdated_UpdateDepthValues;
		// Runs once at once so depth lists loaded with the layers are aligned before any thickness
		// edit.
		OnLayerThicknessUpdated_UpdateDepthValues(this);
		// The static lambda casts the recipient rather than capturing this, so the weak
		// registration does not keep this instance alive.
		WeakReferenceMessenger.Default.Register<DynamicCurveRandomizationChangedMessage>(this, static (r, m) => ((MeanProfileSoilLayerUCVM)r).OnDynamicCurveRandomizationChanged(m.Value));

		foreach (ISoilLayer layer in soilLayers)
		{
			if (layer is MeanProfileSoilLayerVM soilLayerVM)
			{
				// The stored velocity is replaced by the value MeanReferenceCurveProvider derives
				// from the layer with the Middle location option.
				soilLayerVM.ShearWaveVelocity = MeanReferenceCurveProvider.GetMeanVelocity(soilLayerVM, Helpers.eEffectiveStressLocation.Middle);
			}
		}
	}

	private void OnLayerThicknessUpdated_UpdateDepthValues(object? obj)
	{
		foreach (ILayer layer in soilLayers)
		{
			if (layer is MeanProfileSoilLayerVM soilLayerVM)
			{
				EnsureFirstAndLastDepthValuesMatchWithSoilColumn(soilLayerVM.shearWaveValues, internalSoilLayers, soilLayerVM);
				EnsureFirstAndLastDepthValuesMatchWithSoilColumn(soilLayerVM.shearStrengthValues, internalSoilLayers, soilLayerVM);
			}
		}
	}

	// New layers are strata of the mean profile its view answers with.
	protected override IProfile? profile => WeakReferenceMessenger.Default.Send(new MeanProfileRequestMessage()).Response;

	public override bool EnableSingleElementTest => false;
	public override bool EnableCurveFitting => false;

	public override void RebuildDataGrids()
	{
		// Nothing is rebuilt until the basic property view model exists. The old grid's launch
		// event is unhooked first, so a discarded grid can no longer open dialogs through
		// subDialogLaunch.
		if (soilLayerBasicPropVM is not null)
		{
			if (SoilPropsDataGridVM is not null)
			{
				SoilPropsDataGridVM.launchDialogAction -= subDialogLaunch;
			}

			var propGenerator = WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(soilLayerBasicPropVM)).Response;
			SoilPropsDataGridVM = new GeneratingDataGridUCVM(soilLayerBasicPropVM, propGenerator);
			SoilPropsDataGridVM.launchDialogAction += subDialogLaunch;

		}
	}

	public override void GenerateCurveFitting(ISoilLayer soilLayer)
	{

		// The order matters. The fitting calculator needs the reference curve data, and
		// CurveFittingUCVM needs both calculators. Handlers come off the old instances before they
		// are replaced. The index is passed one-based, so the first layer is 1.
		ReferenceCurveCalculatorUCVM = new ReferenceCurveCalculatorUCVM(soilLayer, defaultDataFactory, units);
		if (FittingProcedureCalculatorUCVM != null)
		{
			FittingProcedureCalculatorUCVM.PropertyChanged -= OnFit;
		}
		FittingProcedureCalculatorUCVM = new FittingProcedureCalculatorUCVM(soilLayer, ReferenceCurveCalculatorUCVM.GetCurveData(), units, defaultDataFactory);
		FittingProcedureCalculatorUCVM.PropertyChanged += OnFit;

		if (CurveFittingUCVM != null)
		{
			CurveFittingUCVM.OnSaved -= RebuildGrids_OnPropertyChanged;
		}
		CurveFittingUCVM = new CurveFittingUCVM(defaultDataFactory, soilLayer, internalSoilLayers.IndexOf(soilLayer) + 1, units, ReferenceCurveCalculatorUCVM, FittingProcedureCalculatorUCVM, meanProfile: true);
		// The first call adopts the fitting view's chart and pairs it with chartViewModel. Later
		// calls keep that same chart object, push the new curves into it and hand it back to the
		// new fitting view.
		if (SoilDynamicsChartVM == null)
		{
			SoilDynamicsChartVM = CurveFittingUCVM.SoilDynamicsChart;
			SoilDynamicsChartVM.ChartProperties = new(new List<IChart> { chartViewModel, SoilDynamicsChartVM.chartViewModel });
		}
		else
		{
			SoilDynamicsChartVM.UpdateData(CurveFittingUCVM.SoilDynamicsChart.soilCurves, soilLayer);
			CurveFittingUCVM.SoilDynamicsChart = SoilDynamicsChartVM;
			SoilDynamicsChartVM.BuildAllSeries();
		}

		CurveFittingUCVM.OnSaved += RebuildGrids_OnPropertyChanged;
	}

	private static void EnsureFirstAndLastDepthValuesMatchWithSoilColumn(IList<VaryWithDepthValue>? depthValues, IList<ISoilLayer> soilLayers, ISoilLayer soilLayer)
	{
		if (depthValues is null)
		{
			return;
		}

		var layerIndex = soilLayers.IndexOf(soilLayer);
		if (layerIndex < 0)
		{
			return;
		}

		// The top depth is the sum of the thicknesses above. Example: thicknesses 2, 3, 5 and
		// layer index 2 give top 5 and bottom 10.
		var upperBound = 0.0;
		for (var i = 0; i < layerIndex; i++)
		{
			upperBound += soilLayers[i].Thickness;
		}

		var lowerBound = upperBound + soilLayer.Thickness;

		// An empty list gets two non-editable points at 5 and 10. One point at depth 7 becomes 5,
		// 7, 10. One point already at 5 just gets 10 added.
		if (depthValues.Count == 0)
		{
			depthValues.Add(new VaryWithDepthValue { AllowEditing = false, Depth = upperBound });
			depthValues.Add(new VaryWithDepthValue { AllowEditing = false, Depth = lowerBound });
		}
		else if (depthValues.Count == 1)
		{

			if (depthValues[0].Depth != upperBound)
			{
				depthValues.Insert(0, new VaryWithDepthValue { AllowEditing = false, Depth = upperBound });
				depthValues.Add(new VaryWithDepthValue { AllowEditing = false, Depth = lowerBound });
			}
			else
			{
				depthValues.Add(new VaryWithDepthValue { AllowEditing = false, Depth = lowerBound });
			}
		}
		else
		{
			// With two or more points only the first and last depths are moved, using exact
			// equality. Inner points and the AllowEditing flags stay as they are.
			if (depthValues[0].Depth != upperBound)
			{
				depthValues[0].Depth = upperBound;
			}

			if (depthValues[depthValues.Count - 1].Depth != lowerBound)
			{
				depthValues[depthValues.Count - 1].Depth = lowerBound;
			}
		}
	}

	private void subDialogLaunch(PropertyInfo pi, IQuasaLia lorraviaProp, object obj)
	{
		// Only mean profile layers set to Vary_With_Depth open a dialog. The property is matched
		// by name. The endpoints are aligned first, so the editor opens with the layer's current
		// bounds.
		if (lorraviaProp is MeanProfileSoilLayerVM msl)
		{
			switch (pi.Name)
			{
				case nameof(msl.shearStrengthVariation):
					if (msl.shearStrengthVariation == eVaryWithDepthOption.Vary_With_Depth)
					{
						var requestResponse = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>();
						var dialogLauncher = requestResponse.Response;
						EnsureFirstAndLastDepthValuesMatchWithSoilColumn(msl.shearStrengthValues, internalSoilLayers, msl);
						VaryByDepthUCVM vbd = new VaryByDepthUCVM(msl.shearStrengthValues, units.addUnitString("Depth", units.length), units.addUnitString("Shear strength", units.shear_strength));
						dialogLauncher.ShowDialog(vbd);
						if (vbd.DialogResult)
						{
							// The layer's collection is refilled in place because the property has
							// no setter. A cancelled dialog leaves it untouched apart from the
							// alignment above.
							msl.shearStrengthValues.Clear();
							foreach (VaryWithDepthValue vwdv in vbd.values)
							{

								msl.shearStrengthValues.Add(vwdv);
							}
						}
					}
					break;
				case nameof(msl.shearWaveVelocityVariation):
					if (msl.shearWaveVelocityVariation == eVaryWithDepthOption.Vary_With_Depth)
					{
						var requestResponse = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>();
						var dialogLauncher = requestResponse.Response;
						EnsureFirstAndLastDepthValuesMatchWithSoilColumn(msl.shearWaveValues, internalSoilLayers, msl);
						VaryByDepthUCVM vbd = new VaryByDepthUCVM(msl.shearWaveValues, units.addUnitString("Depth", units.length), units.addUnitString("Shear wave velocity", units.velocity));
						dialogLauncher.ShowDialog(vbd);
						if (vbd.DialogResult)
						{
							msl.shearWaveValues.Clear();
							foreach (VaryWithDepthValue vwdv in vbd.values)
							{

								msl.shearWaveValues.Add(vwdv);
							}
							// Only an accepted velocity table changes the layer velocity and the
							// profile natural period. Strength edits change neither.
							msl.ShearWaveVelocity = MeanReferenceCurveProvider.GetMeanVelocity(msl, Helpers.eEffectiveStressLocation.Middle);
							UpdateProfileNaturalPeriod();
						}
					}
					break;
			}
		}
	}

	private void OnDynamicCurveRandomizationChanged(bool value)
	{
		// Turning randomization off changes no curves. Either way the selected layer's fitting is
		// rebuilt so it shows the current reference curve.
		if (value)
		{
			foreach (ISoilLayer layer in soilLayersNoBedrock)
			{
				if (layer.ReferenceCurve.CurveModel != eCurveModel.Darendeli_2001)
				{
					ReferenceCurveCalculatorUCVM vm = new ReferenceCurveCalculatorUCVM(layer, defaultDataFactory, units);
					vm.SelectedSoilType = eSoilType.Clay;
					vm.SelectedCurveProfile = eCurveModel.Darendeli_2001;
					layer.ReferenceCurve = vm.GetCurveData();
				}
			}
		}
		if (SelectedSoilLayer is ISoilLayer selectedLayer)
		{
			GenerateCurveFitting(selectedLayer);
		}
	}
}
