/*
 * Wraps a Motion model as a bindable view model that holds a seismic time series (time,
 * acceleration, velocity, displacement, Arias and Housner intensity) and the spectral result lists
 * built from it. One constructor fills the series with random synthetic data; the other loads it
 * from a file and also listens for spectral-plot option messages. Five spectral-plot flags are
 * flipped from the context menu, and each change broadcasts all five through
 * WeakReferenceMessenger. Incoming messages set the flags with publishing suspended so they are
 * not sent back out. Selecting a motion stamps it with a counter shared by all instances, and
 * clones carry copied data plus a link to a source motion.
 */
using Accord.Math;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DevExpress.Mvvm;
using Microsoft.Win32;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Runtime.InteropServices;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using CsvHelper;


namespace DeepSoilProject.ViewModels
{
    public partial class MotionVM : ObservableObject, IMotion, ICloneable
    {
        /// <summary>
        /// EQUIVALENT_LINEAR_SUFFIX is appended to the source name by
        /// CloneForComplementaryEquivalentLinear; these are mutable static fields, so a change
        /// affects every instance.
        /// </summary>
        public static string EQUIVALENT_LINEAR_SUFFIX = "-EL";
        public static string PWP_SUFFIX = "-PWP";
        public static string LUMPED_MASS_PREFIX = "LMM-";
        public static string FEM_SUFFIX = "-FEM";
        /// <summary>
        /// Backing model for Name, Color, FileName, Folder and isSelected; those setters write
        /// straight through to it.
        /// </summary>
        Motion model;
        /// <summary>
        /// These two get-only lists start as List, which Clone relies on: it casts to List before
        /// AddRange, and a list of another type would make the cast null and skip the copy.
        /// </summary>
        public IList<(double frequency, double amplitude)> fourierAmplitudeFrequencyData { get; } = new List<(double frequency, double amplitude)>();
        public IList<(double period, double phaseAngle)> fourierPhaseAnglePeriodData { get; } = new List<(double period, double phaseAngle)>();
        public IList<(double period, double sa)> spectralAccelerationPeriodData { get; set; } = new List<(double period, double sa)>();
        /// <summary>
        /// The smoothed FAS, Duhamel and Newmark lists are settable and are not copied by Clone.
        /// </summary>
        public IList<(double frequency, double)> smoothedFASData { get; set; } = new List<(double frequency, double)>();
        public IList<(double time, double)> duhamelData { get; set; } = new List<(double time, double)>();
        public IList<(double time, double)> duhamelCorrectedData { get; set; } = new List<(double time, double)>();
        public IList<(double time, double)> newmarkData { get; set; } = new List<(double time, double)>();
        public IList<(double time, double)> newmarkCorrectedData { get; set; } = new List<(double time, double)>();


        /// <summary>
        /// The toolkit turns each flag into a public Is...Enabled property, and a change calls the
        /// matching partial On...Changed hook at the end of the class, which publishes.
        /// </summary>
        [ObservableProperty]
        bool isSmoothedFasEnabled;
        [ObservableProperty]
        bool isDuhamelEnabled;
        [ObservableProperty]
        bool isDuhamelCorrEnabled;
        [ObservableProperty]
        bool isNewmarkEnabled;
        [ObservableProperty]
        bool isNewmarkCorrEnabled;
        /// <summary>
        /// A SelectionIndex of 0 means unselected. The static counter is shared by every MotionVM,
        /// starts at 1 and is never reset here, so indexes record the order of selection across all
        /// motions.
        /// </summary>
        private int _selectionIndex = 0;
        private static int _nextSelectionIndex = 1;
        /// <summary>
        /// Stays null for standard motions, and SourceMotion then returns this.
        /// </summary>
        private MotionVM? _sourceMotion;
        /// <summary>
        /// Set while applying an incoming options message so the flag changes don't publish a new
        /// message.
        /// </summary>
        private bool _suspendPublish;



        /// <summary>
        /// Clone also goes through this constructor, so clones first get random data that SetData
        /// then replaces. This constructor does not register for spectral option messages.
        /// </summary>
        public MotionVM(Motion model, IProvideUnits units, double duration = 30, double timeStep = 0.01)
        {
            this.model = model;
            unitProvider = units;
            ID = Guid.NewGuid();
            // Unseeded, so each instance gets different synthetic data.
            Random rnd = new Random();

            this.timeStep = timeStep;

            seismicData = EarthquakeDataGenerator.GenerateEarthquakeData(rnd, duration,
                timeStep, unitProvider.Gravity);

            AddMenuCommands();
           
            Type = eMotionVMType.Standard;


        }

        public MotionVM(Motion model, IProvideUnits units, string fileName)
        {

            this.model = model;
            unitProvider = units;
            ID = Guid.NewGuid();

            // The time step is not passed in; it comes from the file through the dt out parameter.
            seismicData = EarthquakeDataGenerator.GenerateEarthquakeDataFromFile(model, fileName, model.Color, out double dt, unitProvider.Gravity);
            timeStep = dt;
            AddMenuCommands();

            // msg.Value is the option collection; the local named ID shadows the ID property. The
            // handler acts only when an item belongs to this motion, and it expects all five
            // options to be present, since First throws on a missing one.
            WeakReferenceMessenger.Default.Register<SpectralPlotOptionChangedMessage>(this, (r, msg) =>
            {
                var ID = msg.Value;

                var item = ID.FirstOrDefault(i => i._motion == this);
                if (item == null) return;

                // Without this guard, each flag set here would run PublishSpectralOptions and send
                // a new message back to every recipient, this one included.
                _suspendPublish = true;
                IsSmoothedFasEnabled = ID.First(o => o.Option == SpectralPlotOptions.SmoothedFAS).IsSelected;
                IsDuhamelEnabled = ID.First(o => o.Option == SpectralPlotOptions.Duhamel).IsSelected;
                IsDuhamelCorrEnabled = ID.First(o => o.Option == SpectralPlotOptions.DuhamelCorr).IsSelected;
                IsNewmarkEnabled = ID.First(o => o.Option == SpectralPlotOptions.Newmark).IsSelected;
                IsNewmarkCorrEnabled = ID.First(o => o.Option == SpectralPlotOptions.NewmarkCorr).IsSelected;
                _suspendPublish = false;
            });

            Type = eMotionVMType.Standard;
        }



        /// <summary>
        /// A fresh Guid per instance, so a clone never shares its source's ID.
        /// </summary>
        public Guid ID { get; }

        /// <summary>
        /// Builds the context menu: dialog launchers, a Spectral Plot submenu whose five entries
        /// each flip one flag (which then publishes), and select/deselect broadcasts.
        /// </summary>
        private void AddMenuCommands()
        {
            MenuCommands = new List<ICommandAction>()
            {
                new MenuCommandAction("Baseline correction", OpenBaselineCorrection, "BaselineCorrection"),
                new MenuCommandAction("Timestep reduction", OpenTimestepReduction, "TimestepReduction"),
                new MenuCommandAction("Estimate Kappa", OpenEstimateKappa, "EstimateKappa"),
                new MenuCommandAction("Single motion view", OpenSingleMotionView, "SingleMotionView"),
                new MenuSeparatorAction()
            };

            var spectralPlot = new MenuSubItemAction("Spectral Plot", null, string.Empty);


            spectralPlot.Items.Add(new MenuCommandAction(
             SpectralPlotOptions.SmoothedFAS.GetDescription(),
             () => IsSmoothedFasEnabled = !IsSmoothedFasEnabled, string.Empty));


            spectralPlot.Items.Add(new MenuCommandAction(
              SpectralPlotOptions.Duhamel.GetDescription(),
             () => IsDuhamelEnabled = !IsDuhamelEnabled, string.Empty));

            spectralPlot.Items.Add(new MenuCommandAction(
              SpectralPlotOptions.DuhamelCorr.GetDescription(),
             () => IsDuhamelCorrEnabled = !IsDuhamelCorrEnabled, string.Empty));

            spectralPlot.Items.Add(new MenuCommandAction(
              SpectralPlotOptions.Newmark.GetDescription(),
             () => IsNewmarkEnabled = !IsNewmarkEnabled, string.Empty));

            spectralPlot.Items.Add(new MenuCommandAction(
              SpectralPlotOptions.NewmarkCorr.GetDescription(),
             () => IsNewmarkCorrEnabled = !IsNewmarkCorrEnabled, string.Empty));

            MenuCommands.Add(spectralPlot);


            MenuCommands.Add(new MenuSeparatorAction());
            MenuCommands.Add(new MenuCommandAction("Select all motions", SelectAllMotions, "SelectAll"));
            MenuCommands.Add(new MenuCommandAction("Select all motions in this folder", SelectAllFolderMotions, "SelectAll"));
            MenuCommands.Add(new MenuSeparatorAction());
            MenuCommands.Add(new MenuCommandAction("Deselect all motions", DeselectAllMotions, "SelectNone"));
            MenuCommands.Add(new MenuCommandAction("Deselect all motions in this folder", DeselectAllFolderMotions, "SelectNone"));
        }

        public IList<ISeismicData> seismicData { get; private set; }
        public double timeStep { get; set; }

        public int numPoints { get { return seismicData.Count; } }
        /// <summary>
        /// With the default timeStep of 0.01, this is 1 / 0.02 = 50.
        /// </summary>
        public double NyquistFrequency => 1 / (2 * timeStep);
        //Peak data
        public double PGA { get { return accelerationData.Count > 0 ? accelerationData.Max(Math.Abs) : 0; } }
        /// <summary>
        /// Like PGA, these return the largest absolute value, or 0 for an empty series; velocities
        /// {0.2, -0.5, 0.3} give PGV 0.5. Each access rebuilds the projected list from seismicData.
        /// </summary>
        public double PGV { get { return velocityData.Count > 0 ? velocityData.Max(Math.Abs) : 0; } }
        public double PGD { get { return displacementData.Count > 0 ? displacementData.Max(Math.Abs) : 0; } }


        /// <summary>
        /// This SetProperty overload raises PropertyChanged and runs the callback only when the
        /// value differs from the model's.
        /// </summary>
        public string Name { get => model.Name; set => SetProperty(model.Name, value, model, (m, v) => { model.Name = v; }); }
        public Color Color { get => model.Color; set => SetProperty(model.Color, value, model, (m, v) => { model.Color = v; }); }

        public string FileName { get => model.FileName; set => SetProperty(model.FileName, value, model, (m, v) => { model.FileName = v; }); }

        public int SelectionIndex { get => _selectionIndex; set => SetProperty(ref _selectionIndex, value); }
        /// <summary>
        /// Selecting assigns the next counter value, so three motions selected in turn get 1, 2 and
        /// 3. Deselecting sets the index to 0 and clears all five flags, which may publish before
        /// the model itself is updated.
        /// </summary>
        public bool isSelected
        {
            get => model.isSelected;
            set
            {
                if (model.isSelected != value)
                {
                    if (value)
                    {
                        SelectionIndex = _nextSelectionIndex++;
                    }
                    else
                    {
                        SelectionIndex = 0;

                        ResetAllSpectralOption();
                    }

                    // The outer check already guarantees a change, so this always raises
                    // PropertyChanged.
                    SetProperty(model.isSelected, value, model, (m, v) => { m.isSelected = v; });
                }
            }
        }
        public string Folder { get => model.Folder; set => SetProperty(model.Folder, value, model, (m, v) => { model.Folder = v; }); }

        public LineStyle LineStyle { get; set; }

        /// <summary>
        /// Each projection is a new list on every access; editing it does not change seismicData.
        /// </summary>
        public IList<double> timeList => seismicData.Select(x => x.Time).ToList();
        public IList<double> accelerationData => seismicData.Select(x => x.Acceleration).ToList();
        public IList<double> velocityData => seismicData.Select(x => x.Velocity).ToList();
        public IList<double> displacementData => seismicData.Select(x => x.Displacement).ToList();
        public IList<double> ariasIntensityData => seismicData.Select(x => x.AriasIntensity).ToList();
        public IList<double> housnerIntensityData => seismicData.Select(x => x.HousnerIntensity).ToList();

        public IProvideUnits unitProvider { get; set; }

        public IList<ICommandAction> MenuCommands { get; private set; }

        public eMotionVMType Type { get; set; }

        public IMotion SourceMotion => _sourceMotion ?? this;

        private void ResetAllSpectralOption()
        {
            IsSmoothedFasEnabled = false;
            IsDuhamelEnabled = false;
            IsDuhamelCorrEnabled = false;
            IsNewmarkEnabled = false;
            IsNewmarkCorrEnabled = false;
        }

        /// <summary>
        /// Sends the current state of all five flags, tagged with this motion, to every registered
        /// recipient.
        /// </summary>
        private void PublishSpectralOptions()
        {

            if (_suspendPublish) return;

            var options = new ObservableCollection<SpectralPlotOptionItem>
            {
                new(SpectralPlotOptions.SmoothedFAS, this, IsSmoothedFasEnabled, false),
                new(SpectralPlotOptions.Duhamel, this, IsDuhamelEnabled, false),
                new(SpectralPlotOptions.DuhamelCorr, this, IsDuhamelCorrEnabled, false),
                new(SpectralPlotOptions.Newmark, this, IsNewmarkEnabled, false),
                new(SpectralPlotOptions.NewmarkCorr, this, IsNewmarkCorrEnabled, false)
            };

            WeakReferenceMessenger.Default.Send(
            new SpectralPlotOptionChangedMessage(options));
        }
        private void SelectAllMotions()
        {
            WeakReferenceMessenger.Default.Send(new ToggleSelectAllMotions(true));
        }
        private void DeselectAllMotions()
        {
            WeakReferenceMessenger.Default.Send(new ToggleSelectAllMotions(false));
        }

        /// <summary>
        /// Sends this motion's FileName with the request; recipients decide which motions it
        /// matches.
        /// </summary>
        private void SelectAllFolderMotions()
        {
            WeakReferenceMessenger.Default.Send(new ToggleSelectAllFolderMotions(true, this.FileName));
        }

        private void DeselectAllFolderMotions()
        {

            WeakReferenceMessenger.Default.Send(new ToggleSelectAllFolderMotions(false, this.FileName));
        }

        /// <summary>
        /// The launcher is whatever a recipient supplies as the response to the request. The dialog
        /// view model receives this instance, so any change the dialog makes acts on this motion.
        /// </summary>
        private void OpenSingleMotionView()
        {
            var d = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

            var vm = new SingleMotionViewUCVM(this, unitProvider);
            d.ShowDialog(vm, true);
        }

        private void OpenEstimateKappa()
        {
            var d = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

            var vm = new EstimateKappaUCVM(this, unitProvider);
            d.ShowDialog(vm, true);
        }

        private void OpenBaselineCorrection()
        {
            var d = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

            var vm = new BaselineCorrectionUCVM(this, unitProvider);
            d.ShowDialog(vm, true);
        }

        private void OpenTimestepReduction()
        {
            var d = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

            var vm = new TimestepReductionUCVM(this, unitProvider);
            d.ShowDialog(vm, true);
        }

        /// <summary>
        /// Stores the caller's list itself, without copying it. It raises no PropertyChanged and
        /// does not touch the spectral lists.
        /// </summary>
        public void SetData(IList<ISeismicData> data, double dt)
        {
            seismicData = data;
            timeStep = dt;
        }

        /// <summary>
        /// Rebuilds the whole series from acceleration and time with the current gravity, so the
        /// derived columns follow the unit setting. The time step is kept, and a null or empty
        /// series is left alone.
        /// </summary>
        public void RecalculateSeismicDataForUnits()
        {
            if (seismicData == null || seismicData.Count == 0)
                return;

            var accel = seismicData.Select(x => x.Acceleration).ToArray();
            var time = seismicData.Select(x => x.Time).ToArray();
            var numpts = accel.Length;



            var new_seismicData = EarthquakeDataGenerator.GenerateSeismicTimeSeries(accel, time, numpts, timeStep, unitProvider.Gravity);
            seismicData = new_seismicData;
        }

        /// <summary>
        /// The clone gets a new ID, Type Standard, and isSelected at the model's default. Its
        /// flags, LineStyle and the smoothed, Duhamel and Newmark lists are not copied.
        /// </summary>
        public object Clone()
        {


            var clone = new MotionVM(new Motion
            {
                Name = this.Name,
                Folder = this.Folder,
                FileName = this.FileName,
                Color = this.Color
            }, this.unitProvider);

            // Copies each sample into a new SeismicRecord, so edits to the clone's records don't
            // reach this motion's.
            var seismic = this.seismicData.Select(x => new SeismicRecord
            {

                Time = x.Time,
                Acceleration = x.Acceleration,
                Velocity = x.Velocity,
                Displacement = x.Displacement,
                AriasIntensity = x.AriasIntensity,
                HousnerIntensity = x.HousnerIntensity
            }).ToList();

            clone.SetData(seismic.ToList<ISeismicData>(), this.timeStep);

            (clone.fourierAmplitudeFrequencyData as List<(double, double)>)?.AddRange(this.fourierAmplitudeFrequencyData);
            (clone.fourierPhaseAnglePeriodData as List<(double, double)>)?.AddRange(this.fourierPhaseAnglePeriodData);
            (clone.spectralAccelerationPeriodData as List<(double, double)>)?.AddRange(this.spectralAccelerationPeriodData);
            return clone;
        }

        /// <summary>
        /// The name comes from sourceMotion rather than this, so a source named "Kobe" gives
        /// "Kobe-EL".
        /// </summary>
        public MotionVM CloneForComplementaryEquivalentLinear(MotionVM sourceMotion)
        {
            var clone = (MotionVM)this.Clone();
            clone._sourceMotion = sourceMotion;
            clone.Type = eMotionVMType.Complementary_Equivalent_Linear;
            clone.Name = sourceMotion.Name + MotionVM.EQUIVALENT_LINEAR_SUFFIX;
            return clone;
        }
        /// <summary>
        /// With the default suffix, "Kobe" becomes "Kobe-NL".
        /// </summary>
        public MotionVM CloneForNonlinearTotalStress(MotionVM sourceMotion, string suffix = "NL")
        {
            var clone = (MotionVM)this.Clone();
            clone._sourceMotion = sourceMotion;
            clone.Type = eMotionVMType.Complementary_Nonlinear_Total_stress;
            clone.Name = sourceMotion.Name + "-" + suffix;
            return clone;
        }

        /// <summary>
        /// Passing null makes SourceMotion return this again.
        /// </summary>
        public void UpdateSourceMotion(MotionVM newSource)
        {
            this._sourceMotion = newSource;
        }

        /// <summary>
        /// Each of these hooks runs only when the generated setter saw a real change;
        /// PublishSpectralOptions itself returns early while publishing is suspended.
        /// </summary>
        partial void OnIsSmoothedFasEnabledChanged(bool value) => PublishSpectralOptions();
        partial void OnIsDuhamelEnabledChanged(bool value) => PublishSpectralOptions();
        partial void OnIsDuhamelCorrEnabledChanged(bool value) => PublishSpectralOptions();
        partial void OnIsNewmarkEnabledChanged(bool value) => PublishSpectralOptions();
        partial void OnIsNewmarkCorrEnabledChanged(bool value) => PublishSpectralOptions();
    }


}
