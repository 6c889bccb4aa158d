/*
 * Gathers, as read-only properties, the settings an analysis runs with: domain and type,
 * deconvolution, pore pressure, convergence, damping, step control, soil layers, bedrock, spectrum
 * and time history.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface IAnalysisControl {
		AnalysisDomain analysisDomain { get; }
		bool isDeconvolution { get; }
		/// <summary>
		/// Declared nullable, as are the pore pressure and effective shear strain settings; the
		/// other object-valued properties are not.
		/// </summary>
		IDeconvolutionSettings? deconvolutionSettings { get; }
		AnalysisType analysisType { get; }
		bool shouldAlsoMakeEQL { get; }
		bool isPWPGenerated { get; }
		IPorePressureSettings? porePressureSettings { get; }
		IConvergenceSettings convergenceSettings { get; }
		ComplexShearModulusType complexShearModulusType { get; }
		IEffectiveShearStrainSettings? effectiveShearStrainSettings { get; }
		IStepControl stepControl { get; }
		TimeHistoryInterpolationType timeHistoryInterpolationType { get; }
		IViscousDamping viscousDamping { get; }
		bool shouldUpdateDampingMatrix { get; }
		bool applyWaterTable { get; }
		IList<ISoilLayer> soilLayers { get; }
		bool outputTopOfRock { get; }
		IBedrock bedrock { get; }
		public bool isMRDF { get; }
		IResponseSpectrum responseSpectrum { get; }
		IDataHistory timeHistory { get; }
	}
}
