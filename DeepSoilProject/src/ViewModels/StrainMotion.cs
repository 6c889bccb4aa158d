/*
 * Adapts a strain path to the motion interface so that the strain-controlled calculator can take
 * it as input. Each strain record becomes one seismic point, with Step as Time and Strain as
 * Acceleration. Only the point list and the values derived from it carry data. The velocity,
 * displacement, intensity, spectral and response lists are created empty and are not filled here.
 */
using System.Drawing;
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.Charting;

namespace DeepSoilProject.ViewModels
{
    public class StrainMotion : ObservableObject, IMotion
    {
        public StrainMotion(IList<ISoilStrain> data, IProvideUnits unitProvider)
        {
            this.unitProvider = unitProvider;

            List<ISeismicData> strainDataList = new List<ISeismicData>();
            // Records map one to one and in order, so numPoints equals the number of strain
            // records.
            strainDataList.AddRange(data.Select(x => new SeismicRecord()
            {
                Time = x.Step,
                Acceleration = x.Strain
            }));

            seismicData = strainDataList;
        }

        public string Name {get; set;} = "Strain Motion";
        public string FileName {get; set;} = string.Empty;
        public bool isSelected {get; set;} = true;
        public string Folder {get; set;} = string.Empty;

        public Color Color {get; set;} = Color.Blue;

        public int numPoints => seismicData.Count;
        public double timeStep {get; set;}
        /// <summary>
        /// Velocity, displacement and the other analysis lists declared below stay empty unless a
        /// caller adds to them.
        /// </summary>
        public IList<double> velocityData {get;} = new List<double>();
        public IList<double> displacementData {get;} = new List<double>();

        public IList<ISeismicData> seismicData { get; private set; }

        /// <summary>
        /// timeList and accelerationData build new lists on every read, so changing a returned list
        /// does not alter seismicData.
        /// </summary>
        public IList<double> timeList => seismicData.Select(x => x.Time).ToList();

        public IList<double> accelerationData => seismicData.Select(x => x.Acceleration).ToList();

        public IList<double> ariasIntensityData {get;} = new List<double>();

        public IList<double> housnerIntensityData {get;} = new List<double>();

        public IList<(double frequency, double amplitude)> fourierAmplitudeFrequencyData {get;} = new List<(double frequency, double amplitude)>();

        public IList<(double period, double sa)> spectralAccelerationPeriodData { get; set; } = new List<(double period, double sa)>();

        public IList<(double frequency, double)> smoothedFASData {get;} = new List<(double frequency, double)>();

        public IList<(double time, double)> duhamelData {get;} = new List<(double time, double)>();

        public IList<(double time, double)> duhamelCorrectedData {get;} = new List<(double time, double)>();

        public IList<(double time, double)> newmarkData {get;} = new List<(double time, double)>();

        public IList<(double time, double)> newmarkCorrectedData {get;} = new List<(double time, double)>();

        public IProvideUnits unitProvider { get; set; }

        public LineStyle LineStyle { get; set; }

        public double NyquistFrequency => throw new NotSupportedException();

        public double PGA => throw new NotSupportedException();

        public double PGV => throw new NotSupportedException();

        public double PGD => throw new NotSupportedException();

        public eMotionVMType Type
        {
            // Reading Type always gives Standard, and assigning it throws.
            get => eMotionVMType.Standard; 
            set => throw new NotSupportedException();
        }

        /// <summary>
        /// The motion reports itself as its own source.
        /// </summary>
        public IMotion SourceMotion => this;
    }
}
