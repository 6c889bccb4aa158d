/*
 * Writes a compute file from an analysis built only from small local records, reads it back and
 * checks the engine's text format line by line. The analysis is a nonlinear time-domain run of two
 * layers over elastic bedrock with a three-point motion. The first three lines must come in a
 * fixed order. Each layer's lines must follow its own header, and the motion must close the file.
 * Other settings only need to appear somewhere.
 */
using DeepSoilProject.ComputeFileWriter;
using CFW = DeepSoilProject.ComputeFileWriter.ComputeFileWriter;

namespace RSSeismic.Tests;

public class PlainPartsComputeFileTests
{
    /// <summary>
    /// Positional records give each writer interface its values directly, so no project or view
    /// model stands behind the analysis.
    /// </summary>
    record Linear(double unitWeight, double shearWaveVelocity, double smallStrainDampingRatio, double effectiveVerticalStress) : ILinearModel;
    /// <summary>
    /// Unit weight, shear wave velocity and damping are expected on the layer's THICKNESS line, and
    /// the reference and curve values on its MODEL line.
    /// </summary>
    record Mkz(double unitWeight, double shearWaveVelocity, double smallStrainDampingRatio, double effectiveVerticalStress,
        double referenceStrain, double referenceStress, double beta, double s, double b, double d) : IMKZModel;
    record Mrdf(MRDFType MRDFType, double P1, double P2, double P3) : IMRDF;
    /// <summary>
    /// Each layer's index is what the asserts search for in its header. Layer 2 is the only layer
    /// with a water table at its top, and the test expects [WATER_TABLE]:[2].
    /// </summary>
    record Layer(int index, double thickness, bool isWaterTableAtTop, bool wantOutput, ISoilModel soilModel, IMRDF MRDF, IPWPModel PWPModel) : ISoilLayer;
    record Rock(double unitWeight, double shearWaveVelocity, double dampingRatio) : IElasticBedrock;
    /// <summary>
    /// Three accelerations at 0.01 s are expected as NUM_POINTS 3, followed by three ACCEL lines.
    /// </summary>
    record Motion(double timeStep, IList<double> values) : IInternalTimeHistory;
    /// <summary>
    /// Four fixed increments are expected as FIXED with NUM_INC 4 on the same line as the LINEAR
    /// interpolation.
    /// </summary>
    record Steps(int numIncrements) : IFixedStepControl;
    /// <summary>
    /// This record has no members; only its type stands behind the expected FREQ_IND line.
    /// </summary>
    record FreqIndDamping : IFrequencyIndependentDamping;
    record Convergence(int maxIterations, double errorTol) : IConvergenceSettings;
    record Pwp(bool isDissipationEnabled, bool isTopBoundaryPermeable, bool isBottomBoundaryPermeable, double dissipationTimeStep) : IPorePressureSettings;
    record Spectrum(ResponseSpectrumType type, double dampingRatio) : IResponseSpectrum;

    /// <summary>
    /// Expression-bodied members build a new record on each read. Only soilLayers is built once.
    /// </summary>
    class Analysis : IAnalysisControl
    {
        public AnalysisDomain analysisDomain => AnalysisDomain.Time;
        public bool isDeconvolution => false;
        public IDeconvolutionSettings? deconvolutionSettings => null;
        public AnalysisType analysisType => AnalysisType.Nonlinear;
        public bool shouldAlsoMakeEQL => false;
        public bool isPWPGenerated => false;
        public IPorePressureSettings? porePressureSettings => new Pwp(false, true, false, 0);
        /// <summary>
        /// Of these two values, only the 0.02 tolerance is asserted.
        /// </summary>
        public IConvergenceSettings convergenceSettings => new Convergence(15, 0.02);
        public ComplexShearModulusType complexShearModulusType => ComplexShearModulusType.FrequencyIndependent;
        public IEffectiveShearStrainSettings? effectiveShearStrainSettings => null;
        public IStepControl stepControl => new Steps(4);
        public TimeHistoryInterpolationType timeHistoryInterpolationType => TimeHistoryInterpolationType.Linear;
        public IViscousDamping viscousDamping => new FreqIndDamping();
        public bool shouldUpdateDampingMatrix => false;
        public bool applyWaterTable => true;
        /// <summary>
        /// Layer 1 is MKZ with MRDF values and output wanted. Layer 2 is linear with neither MRDF
        /// values nor output. Neither layer has a pore pressure model.
        /// </summary>
        public IList<ISoilLayer> soilLayers { get; } = new List<ISoilLayer>
        {
            new Layer(1, 5, false, true, new Mkz(18, 200, 0.02, 45, 0.0005, 80, 1.2, 0.9, 0.1, 0.05), new Mrdf(MRDFType.UIUC, 0.8, 0.3, 10), null),
            new Layer(2, 10, true, false, new Linear(19.5, 350, 0.01, 140), null, null),
        };
        public bool outputTopOfRock => false;
        public IBedrock bedrock => new Rock(22, 760, 0.02);
        public bool isMRDF => true;
        public IResponseSpectrum responseSpectrum => new Spectrum(ResponseSpectrumType.Frequency, 0.05);
        public IDataHistory timeHistory => new Motion(0.01, new List<double> { 0.0, 0.125, -0.05 });
    }

    [Fact]
    public void WritesTwoLayerProfileOverElasticBedrockWithMotion()
    {
        // GetTempFileName creates an empty file, and the writer then writes to that path.
        var path = Path.GetTempFileName();
        CFW.WriteComputeFile(new Analysis(), path);
        // Each line is trimmed, so any indentation the writer adds does not affect the string
        // comparisons.
        var lines = File.ReadAllLines(path).Select(l => l.Trim()).ToArray();
        // The file is deleted before any assert, so a failing check leaves no temporary file
        // behind.
        File.Delete(path);

        Assert.Equal("[FILE_VERSION]:[1]", lines[0]);
        Assert.Equal("[ANALYSIS_DOMAIN]:[TIME]", lines[1]);
        Assert.Equal("[ANALYSIS_TYPE]:[NONLINEAR]", lines[2]);
        Assert.Contains("[ERROR_TOL]:[0.02]", lines);
        Assert.Contains("[STEP_CONTROL]:[FIXED] [NUM_INC]:[4] [INTERPOLATION]:[LINEAR]", lines);
        Assert.Contains("[VISCOUS_DAMPING]:[FREQ_IND]", lines);
        Assert.Contains("[NUM_LAYERS]:[2]", lines);
        Assert.Contains("[WATER_TABLE]:[2]", lines);
        // If the header is missing, IndexOf gives -1. The next assert then reads lines[0], the
        // FILE_VERSION line, and fails on that mismatch instead of throwing.
        var layer1 = Array.IndexOf(lines, "[LAYER]:[1]");
        // The expected text shows the number format: 5.0 is written as 5, and 0.0005 in the next
        // line stays in decimal form.
        Assert.Equal("[THICKNESS]:[5] [WEIGHT]:[18] [SHEAR]:[200] [SS_DAMP]:[0.02]", lines[layer1 + 1]);
        Assert.Equal("[MODEL]:[MKZ] [REFERENCE_STRAIN]:[0.0005] [REFERENCE_STRESS]:[80] [BETA]:[1.2] [S]:[0.9] [B]:[0.1] [D]:[0.05]", lines[layer1 + 2]);
        Assert.Equal("[MRDF]:[UIUC] [P1]:[0.8] [P2]:[0.3] [P3]:[10]", lines[layer1 + 3]);
        Assert.Equal("[OUTPUT]:[TRUE]", lines[layer1 + 4]);
        var layer2 = Array.IndexOf(lines, "[LAYER]:[2]");
        Assert.Equal("[THICKNESS]:[10] [WEIGHT]:[19.5] [SHEAR]:[350] [SS_DAMP]:[0.01]", lines[layer2 + 1]);
        // The linear layer has no MRDF values, so no MRDF line is expected for it, and its OUTPUT
        // line comes right after MODEL.
        Assert.Equal("[MODEL]:[LINEAR]", lines[layer2 + 2]);
        Assert.Equal("[OUTPUT]:[FALSE]", lines[layer2 + 3]);
        Assert.Contains("[HALFSPACE]:[ELASTIC] [UNIT_WEIGHT]:[22] [SHEAR]:[760] [DAMPING]:[0.02]", lines);
        Assert.Contains("[RS_TYPE]:[FREQUENCY] [RS_DAMPING]:[0.05]", lines);
        // The last five lines are the motion block. Its 0.0 sample is expected as 0.
        Assert.Equal(new[] { "[ACCELERATION_HISTORY]:[INTERNAL]", "[TIME_STEP]:[0.01] [NUM_POINTS]:[3]", "[ACCEL]:[0]", "[ACCEL]:[0.125]", "[ACCEL]:[-0.05]" }, lines[^5..]);
    }
}
