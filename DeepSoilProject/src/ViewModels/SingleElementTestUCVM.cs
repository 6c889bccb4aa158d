/*
 * Drives a single-element test dialog for one soil layer. It copies the layer's model into
 * editable soil and pore-pressure view models and shows each in a generated data grid beside a
 * strain path table. Editing the strain path redraws only the strain curve. The plot command runs
 * a strain-controlled analysis of a one-layer profile, driven by the strain path as a motion. It
 * then writes the layer's output stress and pore-pressure ratios onto the strain records for both
 * charts and the result table.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;
using QuasaLia;

namespace DeepSoilProject.ViewModels
{
    public partial class SingleElementTestUCVM : DialogViewModelBase, IResizableDialogViewModel
    {
        private const string STRAIN_PATH_ERROR = "Please provide data for the strain path table before proceeding";

        /// <summary>
        /// Built from a cloned model, or from a new default SoilLayer, never from the incoming
        /// layer object itself.
        /// </summary>
        private ElementTestSoilLayerVM soilLayer;
        private ElementTestPorePressureVM porePressure;

        private IProvideUnits unitProvider;

        private IBedrockLayer bedrock;
        private int position = 0;
        
        /// <summary>
        /// Hold ReferenceStrain and EffectiveStress across an analysis so they can be restored
        /// afterwards.
        /// </summary>
        private double prevRefStrain;
        private double prevEffectiveStress;

        private IQuasaLia soilLayerBasicPropVM => soilLayer;
        [ObservableProperty] private GeneratingDataGridUCVM soilPropsDataGridVM;

        private IQuasaLia porePressurePropVM => porePressure;
        [ObservableProperty] private GeneratingDataGridUCVM porePressureDataGridVM;
        public StrainPathDataVM StrainPathData { get; set; }

        public PorePressureChartVM PorePressureRatioChart { get; set; }

        public StressStrainChartVM StressStrainChart { get; set; }

        public ElementTestResultDataVM ElementTestResultData { get; set; }

        public bool isResizable => true;

        public double DialogWidth => 1100;

        public double DialogHeight => 1000;

        public override string DefaultTitle => "Single Element Test - ";

        public string LayerNumber => "Layer number: " + this.position.ToString();
        public string LayerName => "Layer name: " + this.soilLayer.Name;

        public SingleElementTestUCVM(ISoilLayer soilLayer, int position, IProvideUnits unitProvider, IBedrockLayer bedrock)
        {
            // Stays a default SoilLayer when the incoming layer is not a SoilLayerVM.
            SoilLayer soilLayerModel = new SoilLayer();

            //Cannot create a clone of layer without recreating the datagrid in the SoilLayerUDM,
            //So clone the model and pass it to the ElementTestSoilLayerVM 
            if (soilLayer is SoilLayerVM soilLayerVM)
            {
                soilLayerModel = soilLayerVM.model.Clone();

                eSoilModel modelType = soilLayerVM.model.soilModel;

                //change user defined and Von Mises to equivalentLinear so we don't save data.
                soilLayerModel.soilModel = modelType == eSoilModel.Points || modelType == eSoilModel.Linear ?
                    eSoilModel.GQ_H : modelType;
            }

            this.unitProvider = unitProvider;
            this.bedrock = bedrock;
            this.soilLayer = new ElementTestSoilLayerVM(soilLayerModel);

            this.porePressure = new ElementTestPorePressureVM(soilLayerModel, unitProvider);

            this.StrainPathData = new StrainPathDataVM();

            // Both charts start from one (0,0) record, which the pore-pressure chart treats as
            // empty.
            var emptyData = new List<ISoilStrain> { new SoilStrainRecord(0, 0) };
            this.PorePressureRatioChart = new PorePressureChartVM(emptyData, unitProvider);

            this.StressStrainChart = new StressStrainChartVM(emptyData, unitProvider);

            this.ElementTestResultData = new ElementTestResultDataVM(new List<ISoilStrain>(), unitProvider);
            this.position = position;

            // The parameter shadows the soilLayer field here, so the title uses the incoming
            // layer's name, while LayerName reads the copy.
            this.Title = this.DefaultTitle + soilLayer.Name;

            RebuildDataGrids();

            // Subscribed last, once the charts exist, because the handler writes to
            // PorePressureRatioChart.
            StrainPathData.PropertyChanged += OnStrainPathDataChanged;
        }

        private void RebuildDataGrids()
        {
            IQuasaLia? targetObject;
            IQuasaLiaGenerator generator;

            targetObject = soilLayerBasicPropVM;
            if (targetObject != null)
            {
                // A messenger recipient must answer this request with a generator for the object,
                // and the grid is built from that generator.
                generator = WeakReferenceMessenger.Default.Send<IQuasaLiaGeneratorRequestMessage>(
                    new IQuasaLiaGeneratorRequestMessage(targetObject)).Response;
                SoilPropsDataGridVM = new GeneratingDataGridUCVM(targetObject, generator);
            }

            targetObject = this.porePressurePropVM;
            if (targetObject != null)
            {
                generator = WeakReferenceMessenger.Default.Send<IQuasaLiaGeneratorRequestMessage>(
                    new IQuasaLiaGeneratorRequestMessage(targetObject)).Response;
                PorePressureDataGridVM = new GeneratingDataGridUCVM(targetObject, generator);
            }
        }

        private void OnStrainPathDataChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change rebuilds the strain records from the whole table and redraws
            // only the strain pane.
            var strainData = SoilLayerHelpers.GetSoilStrains(this.StrainPathData.GetStrainPathData());
            this.PorePressureRatioChart.SetStrainData(strainData);
        }

        [RelayCommand]
        private void ElementTestPlot()
        {
            // An empty strain path shows an error and stops before any analysis runs.
            if (StrainPathData == null || StrainPathData.DataSource.Count == 0)
            {
                WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response.ShowErrorMessageBox(string.Empty, STRAIN_PATH_ERROR);

                return;
            }

            var strainData = SoilLayerHelpers.GetSoilStrains(this.StrainPathData.GetStrainPathData());

            // The calculator receives the strain path as a motion, with Step as time and Strain as
            // acceleration.
            StrainMotion sinewaveMotion = new StrainMotion(strainData, unitProvider);

            PorePressureSettings pwpSettings = porePressure.GetTestSettings();
            // Settings from the pore-pressure inputs are applied to the test layer before the
            // profile provider wraps it.
            pwpSettings.SetData(soilLayer);

            ElementTestDataProvider profileProvider = new ElementTestDataProvider(soilLayer, bedrock);

            // Saved here and restored after the results are read, so values the analysis writes to
            // these two properties do not remain in the dialog's layer.
            prevRefStrain = soilLayer.ReferenceStrain;
            prevEffectiveStress = soilLayer.EffectiveStress;

            DeepSoilProject.Calculators.StrainControlledCalculator strainAnalysis = new Calculators.StrainControlledCalculator(profileProvider, sinewaveMotion, pwpSettings.CreateProjectSettingsVM(), unitProvider);
            strainAnalysis.StrainAnalysis();

            // Reads the ratios the analysis left in soilLayer.output, plus the backbone ratios
            // from the calculator.
            var calculatedStrainData = CalculateStressAndPressure(soilLayer, strainData, strainAnalysis.GetBackboneStressRatio());

            soilLayer.ReferenceStrain = prevRefStrain;
            soilLayer.EffectiveStress = prevEffectiveStress;

            PorePressureRatioChart.PlotFullStrainData(calculatedStrainData);

            StressStrainChart.SetStrainData(calculatedStrainData);

            // A new result object is assigned, so the change is raised by hand for the view to
            // rebind.
            ElementTestResultData = new ElementTestResultDataVM(calculatedStrainData, unitProvider);
            OnPropertyChanged(nameof(ElementTestResultData));
        }

        /// <summary>
        /// Fills Stress, Ratio, BackboneRatio, PWP and PWP_Ratio of each record by position and
        /// returns a new list holding the input's records. Stress and pore pressure are ratios
        /// times EffectiveVerticalStress, so a ratio of 0.2 at 100 gives a stress of 20.
        /// </summary>
        public static IList<ISoilStrain> CalculateStressAndPressure(ISoilLayer layer, IList<ISoilStrain> soilStrainData, IList<double> backboneRatio)
        {
            List<ISoilStrain> data = soilStrainData.ToList();

            int i = 0;
            foreach(ISoilStrain soilStrain in data)
            {
                // stressRatio has no bound check, so it must hold at least as many entries as
                // there are strain records.
                soilStrain.Stress = layer.output.stressRatio[i] * layer.EffectiveVerticalStress;
                soilStrain.Ratio = layer.output.stressRatio[i];

                // Backbone and pore-pressure lists may be shorter than the records, and later
                // records then keep their existing values.
                if (i < backboneRatio.Count)
                {
                    soilStrain.BackboneRatio = backboneRatio[i];
                }

                if (i < layer.output.pwpRatio.Count)
                {
                    soilStrain.PWP = layer.output.pwpRatio[i] * layer.EffectiveVerticalStress;
                    soilStrain.PWP_Ratio = layer.output.pwpRatio[i];
                }

                i++;
            }


            return data;
        }
    }
}
