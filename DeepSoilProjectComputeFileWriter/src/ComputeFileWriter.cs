/*
 * Serializes an analysis description into a text compute file made of bracketed key/value pairs,
 * with one section per line. Callers start at one of three writers (frequency, time,
 * strain-controlled), picked directly or through WriteComputeFile; each writer checks the domain,
 * then writes its sections in a fixed order. Each section comes from a private Format* method that
 * returns a string and writes nothing itself, so sections can be nested, joined with spaces or
 * indented with tabs before the writer emits them. Labels that depend on several settings come
 * from the resolver classes. All pairs share the "[key]:[value]" shape produced by FormatKeyValue.
 */
namespace DeepSoilProject.ComputeFileWriter {
	using System;
	using System.IO;
	using System.Text;
	using System.Linq;
	using System.Reflection;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;

	using static DeepSoilProject.ComputeFileWriter.AnalysisDomain;
	using static DeepSoilProject.ComputeFileWriter.AnalysisType;

	using DeepSoilProject.ComputeFileWriter.SoilModels;

	using LinearDiscretePointsModel = DeepSoilProject.ComputeFileWriter.SoilModels.LinearDiscretePointsModel;

	public static class ComputeFileWriter {
		/// <summary>
		/// Written by FormatFileVersionSection as the first line of every file these writers
		/// produce.
		/// </summary>
		private const Int32 fileVersion = 1;

		#region Generic Compute File Writers
		/// <summary>
		/// Opens the target path and routes to the frequency or time writer by domain. Other
		/// domains, StrainControlled included, reach the throw; strain-controlled files need the
		/// separate writer that also takes a strain path. The StreamWriter is built before the
		/// domain test, so a rejected domain still creates or overwrites the file and leaves it
		/// empty when the using block disposes it.
		/// </summary>
		public static void WriteComputeFile(IAnalysisControl analysis, String filePath) {
			using (StreamWriter output = new StreamWriter(filePath)) {
				if (analysis.analysisDomain == AnalysisDomain.Frequency) {
					WriteFrequencyAnalysisComputeFile(analysis, output);
				}
				else if (analysis.analysisDomain == AnalysisDomain.Time) {
					WriteTimeAnalysisComputeFile(analysis, output);
				}
				else {
					throw new InvalidOperationException("Unsupported analysis domain");
				}
			}
		}

		/// <summary>
		/// Frequency-domain layout: after the shared header it writes the complex shear modulus
		/// type, the effective shear strain ratio and the dynamic-curve type, where the time writer
		/// writes step control and damping. Nonlinear is rejected here, so only the other analysis
		/// types get through. The final section uses Write rather than WriteLine, so the file has
		/// no trailing newline.
		/// </summary>
		public static void WriteFrequencyAnalysisComputeFile(IAnalysisControl analysis, TextWriter output) {
			if (analysis.analysisDomain != AnalysisDomain.Frequency) { throw new InvalidOperationException("Frequency domain analysis expected"); }
			if (analysis.analysisType == AnalysisType.Nonlinear) { throw new InvalidOperationException($"Unsupported analysis type '{analysis.analysisType}'."); }
			// Both the empty check and the soilLayers[0] read further down depend on this guard;
			// the soil-layer formatter repeats the check for callers that reach it by another
			// path.
			if (analysis.soilLayers.Count() <= 0) { throw new InvalidOperationException("Invalid empty points list for soil layers"); }

			output.WriteLine(FormatFileVersionSection());
			output.WriteLine(FormatAnalysisDomainSection(analysis));
			output.WriteLine(FormatAnalysisTypeSection(analysis));
			output.WriteLine(FormatShearTypeSection());
			output.WriteLine(FormatMaxIterationsSection(analysis.analysisDomain, analysis.analysisType, analysis.convergenceSettings.maxIterations));
			output.WriteLine(FormatErrorTolSection(analysis.analysisDomain, analysis.convergenceSettings.errorTol));
			output.WriteLine(FormatComplexShearModulusTypeSection(analysis.complexShearModulusType));
			output.WriteLine(FormatEffectiveShearStrainSettingsSection(analysis.effectiveShearStrainSettings));
			// The curve type is decided from the first layer's model alone, so a discrete-points
			// first layer labels the whole file DiscretePoints even when later layers use other
			// models.
			output.WriteLine(FormatSoilDynamicCurvesTypeSection(analysis.analysisDomain, analysis.analysisType, analysis.soilLayers[0].soilModel));
			output.WriteLine(FormatSoilLayersSection(analysis.analysisDomain, analysis.analysisType, analysis.soilLayers, analysis.porePressureSettings.isDissipationEnabled, analysis.isMRDF, analysis.isPWPGenerated, analysis.applyWaterTable));
			output.WriteLine(FormatTopOfRockOutputSection(analysis.outputTopOfRock));
			output.WriteLine(FormatBedrockSection(analysis.bedrock));
			output.WriteLine(FormatResponseSpectrumSection(analysis.responseSpectrum));
			output.Write(FormatAccelerationTimeHistorySection(analysis.timeHistory));
		}

		/// <summary>
		/// Time-domain layout: the shared header, then step control with interpolation type,
		/// viscous damping and the damping-matrix flag, then the same layer, rock, bedrock,
		/// spectrum and motion sections as the frequency writer. Unlike the frequency writer it
		/// accepts every analysis type.
		/// </summary>
		public static void WriteTimeAnalysisComputeFile(IAnalysisControl analysis, TextWriter output) {
			if (analysis.analysisDomain != AnalysisDomain.Time) { throw new InvalidOperationException("Time domain analysis expected"); }
			if (analysis.soilLayers.Count() <= 0) { throw new InvalidOperationException("Invalid empty points list for soil layers"); }

			output.WriteLine(FormatFileVersionSection());
			output.WriteLine(FormatAnalysisDomainSection(analysis));
			output.WriteLine(FormatAnalysisTypeSection(analysis));
			output.WriteLine(FormatShearTypeSection());
			output.WriteLine(FormatMaxIterationsSection(analysis.analysisDomain, analysis.analysisType, analysis.convergenceSettings.maxIterations));
			output.WriteLine(FormatErrorTolSection(analysis.analysisDomain, analysis.convergenceSettings.errorTol));
			output.WriteLine(FormatStepControlAndTimeHistoryInterpolationSection(analysis.stepControl, analysis.timeHistoryInterpolationType));
			output.WriteLine(FormatViscousDampingSection(analysis.viscousDamping));
			output.WriteLine(FormatDampingMatrixUpdateSection(analysis.shouldUpdateDampingMatrix));
			output.WriteLine(FormatSoilLayersSection(analysis.analysisDomain, analysis.analysisType, analysis.soilLayers, analysis.porePressureSettings.isDissipationEnabled, analysis.isMRDF, analysis.isPWPGenerated, analysis.applyWaterTable));
			output.WriteLine(FormatTopOfRockOutputSection(analysis.outputTopOfRock));
			output.WriteLine(FormatBedrockSection(analysis.bedrock));
			output.WriteLine(FormatResponseSpectrumSection(analysis.responseSpectrum));
			output.Write(FormatAccelerationTimeHistorySection(analysis.timeHistory));
		}

		/// <summary>
		/// Stream ownership follows who created it: when outStream is supplied it is written to and
		/// left open, and filePath is ignored; when it is null a writer is opened on filePath and
		/// disposed in the finally block, even if formatting throws.
		/// </summary>
		public static void WriteStrainControlledComputeFile(IAnalysisControl analysis, IInternalDataHistory strainPath, String filePath, StreamWriter outStream = null) {
			StreamWriter output = outStream ?? new StreamWriter(filePath);

			try {
				WriteStrainControlledComputeFile(analysis, strainPath, output);
			}
			finally {
				if (outStream == null) { output.Dispose(); }
			}
		}

		/// <summary>
		/// The strain-controlled layout is the shortest: the header sections, the soil layers, then
		/// the strain history that takes the place of an acceleration record. It writes no
		/// convergence, bedrock, spectrum or top-of-rock sections, and the layer formatter leaves
		/// out the layer count, water table and per-layer output flags in this domain.
		/// </summary>
		public static void WriteStrainControlledComputeFile(IAnalysisControl analysis, IInternalDataHistory strainPath, TextWriter output) {
			if (analysis.analysisDomain != AnalysisDomain.StrainControlled) { throw new InvalidOperationException("Strain controlled analysis expected"); }
			if (analysis.soilLayers.Count() <= 0) { throw new InvalidOperationException("Invalid empty points list for soil layers"); }

			output.WriteLine(FormatFileVersionSection());
			output.WriteLine(FormatAnalysisDomainSection(analysis));
			output.WriteLine(FormatAnalysisTypeSection(analysis));
			output.WriteLine(FormatShearTypeSection());
			output.WriteLine(FormatSoilLayersSection(analysis.analysisDomain, analysis.analysisType, analysis.soilLayers, analysis.porePressureSettings.isDissipationEnabled, analysis.isMRDF, analysis.isPWPGenerated, analysis.applyWaterTable));
			output.Write(FormatInternalStrainHistorySection(strainPath));
		}
		#endregion

		#region FileMetaDataSection
		private static String FormatFileVersionSection() {
			return FormatKeyValue(FileMetaDataPropertyIdentifiers.FileVersion.FileString, fileVersion.ToString());
		}
		#endregion

		#region AnalysisDomainSection
		/// <summary>
		/// The domain line can grow a second, tab-indented line. A Deconvolution label adds the
		/// input and output layer indices and output type; a TimeAndFrequency label adds the
		/// equivalent-linear frequency settings. Any other label yields the single pair.
		/// </summary>
		private static String FormatAnalysisDomainSection(IAnalysisControl analysis) {
			StringBuilder builder = new StringBuilder();
			// The label comes from the resolver, which receives the whole analysis, so it can
			// differ from analysisDomain; the branches below compare against this label, not the
			// enum.
			String domainLabel = LabelResolver.GetAnalysisDomainLabel(analysis);

			builder.Append(FormatKeyValue(AnalysisDomain.SectionFileString, domainLabel));

			if (domainLabel == Deconvolution.FileString) {
				builder.AppendLine();
				builder.Append("\t" + FormatDeconvolutionDomainSettings(analysis.deconvolutionSettings));
			}
			else if (domainLabel == TimeAndFrequency.FileString) {
				builder.AppendLine();
				builder.Append("\t" + FormatComplementaryEquivalentLinearFrequencyAnalysisSection(analysis.convergenceSettings.maxIterations, analysis.complexShearModulusType,
																	analysis.effectiveShearStrainSettings));
			}
			return builder.ToString();
		}

		/// <summary>
		/// Produces three pairs on one line in the order input index, output index, output type.
		/// The indices are written with ToString as they are stored, with no offset applied here.
		/// </summary>
		private static String FormatDeconvolutionDomainSettings(IDeconvolutionSettings deconvolutionSettings) {
			String inputLayerIndex = FormatKeyValue(DeconvolutionSettingIdentifiers.InputLayerIndex.FileString, deconvolutionSettings.inputLayerIndex.ToString());
			String outputLayerIndex = FormatKeyValue(DeconvolutionSettingIdentifiers.OutputLayerIndex.FileString, deconvolutionSettings.outputLayerIndex.ToString());
			String outputType = FormatKeyValue(DeconvolutionSettingIdentifiers.OutputType.FileString, deconvolutionSettings.outputType.FileString);
			return $"{inputLayerIndex} {outputLayerIndex} {outputType}";
		}

		/// <summary>
		/// Joins the three frequency settings on one line with single spaces.
		/// </summary>
		private static String FormatComplementaryEquivalentLinearFrequencyAnalysisSection(Int32 maxIterations, ComplexShearModulusType complexShearModulusType, IEffectiveShearStrainSettings effectiveShearStrainSettings) {
			// Frequency and EquivalentLinear are passed explicitly rather than taken from the
			// analysis, so the iteration label is always resolved as for an equivalent-linear
			// frequency run, even when this sits under a time-and-frequency domain line.
			var formatMaxIterations = FormatMaxIterationsSection(Frequency, EquivalentLinear, maxIterations);
			var formatComplexShearModulusType = FormatComplexShearModulusTypeSection(complexShearModulusType);
			var formatEffectiveShearStrainSettings = FormatEffectiveShearStrainSettingsSection(effectiveShearStrainSettings);

			return $"{formatMaxIterations} {formatComplexShearModulusType} {formatEffectiveShearStrainSettings}";
		}
		#endregion

		#region AnalysisTypeSection
		/// <summary>
		/// A NonlinearPWP label adds a second line with the pore-pressure settings. Unlike the
		/// deconvolution line in the domain section, this line gets no leading tab.
		/// </summary>
		private static String FormatAnalysisTypeSection(IAnalysisControl analysis) {
			StringBuilder builder = new StringBuilder();
			String analysisTypeLabel = LabelResolver.GetAnalysisTypeLabel(analysis);

			builder.Append(FormatKeyValue(AnalysisType.SectionFileString, analysisTypeLabel));

			if (analysisTypeLabel == NonlinearPWP.FileString) {
				builder.AppendLine();
				builder.Append(FormatPorePressureSettings(analysis));
			}
			return builder.ToString();
		}

		/// <summary>
		/// The output grows with the settings. With dissipation off it is the single dissipation
		/// pair. With dissipation on, the top and bottom boundary permeability pairs follow, and in
		/// the strain-controlled domain a fourth pair holds the dissipation time step. For example,
		/// dissipation on in the Time domain yields three pairs on one line.
		/// </summary>
		private static String FormatPorePressureSettings(IAnalysisControl analysis) {
			IPorePressureSettings porePressureSet = analysis.porePressureSettings;

			String formatDissipation = FormatKeyValue(PorePressureSettingIdentifiers.Dissipation.FileString, BoolType.ToFileString(porePressureSet.isDissipationEnabled));
			// The boundary flags and time step are never read when dissipation is off, so their
			// values are irrelevant in that case.
			if (!porePressureSet.isDissipationEnabled) { return formatDissipation; }

			String formatTopBoundary = FormatKeyValue(PorePressureSettingIdentifiers.TopBoundaryPermeable.FileString, BoolType.ToFileString(porePressureSet.isTopBoundaryPermeable));
			String formatBottomBoundary = FormatKeyValue(PorePressureSettingIdentifiers.BottomBoundaryPermeable.FileString, BoolType.ToFileString(porePressureSet.isBottomBoundaryPermeable));
			String formattedSettings = $"{formatDissipation} {formatTopBoundary} {formatBottomBoundary}";

			if (analysis.analysisDomain == StrainControlled) {
				// InvariantCulture keeps a decimal point in the time step whatever the machine
				// locale; other doubles in this class go through FormatHelpers.FormatDouble.
				String formatDissipationTimeStep = FormatKeyValue(PorePressureSettingIdentifiers.DissipationTimeStep.FileString, porePressureSet.dissipationTimeStep.ToString(CultureInfo.InvariantCulture));
				formattedSettings += " " + formatDissipationTimeStep;
			}
			return formattedSettings;
		}
		#endregion

		#region ShearTypeSection
		/// <summary>
		/// Takes no input: every file declares the Velocity shear type, whatever the analysis
		/// holds.
		/// </summary>
		private static String FormatShearTypeSection() {
			String shearTypeLabel = ShearType.Velocity.FileString;
			return FormatKeyValue(ShearType.SectionFileString, shearTypeLabel);
		}
		#endregion

		#region ComplexShearModulusTypeSection
		private static String FormatComplexShearModulusTypeSection(ComplexShearModulusType type) {
			String complexShearModulusTypeLabel = type.FileString;
			return FormatKeyValue(ComplexShearModulusType.SectionFileString, complexShearModulusTypeLabel);
		}
		#endregion

		#region EffectiveShearStrainSettingsSection
		private static String FormatEffectiveShearStrainSettingsSection(IEffectiveShearStrainSettings effectiveShearStrainSettings) {
			// Formatted with InvariantCulture so that, for example, a ratio of 0.65 is always
			// written with a point and never with a locale comma.
			String ratioLabel = effectiveShearStrainSettings.effectiveShearStrainRatio.ToString(CultureInfo.InvariantCulture);
			return FormatKeyValue(EffectiveShearStrainSettingIdentifiers.EffectiveShearStrainRatio.FileString, ratioLabel);
		}
		#endregion

		#region MaxIterationsSection
		/// <summary>
		/// The resolver turns the raw count into the written label using the domain and type, so
		/// the file may hold something other than the stored maxIterations for some combinations;
		/// this method only wraps the result.
		/// </summary>
		private static String FormatMaxIterationsSection(AnalysisDomain analysisDomain, AnalysisType analysisType, Int32 maxIterations) {
			String maxIterationsLabel = LabelResolver.GetMaxIterationsLabel(analysisDomain, analysisType, maxIterations);
			return FormatKeyValue(ConvergenceSettingIdentifiers.MaxIterations.FileString, maxIterationsLabel);
		}
		#endregion

		#region ErrorTolSection
		/// <summary>
		/// Like the iteration section, the written tolerance label is decided by the resolver from
		/// the domain, not copied straight from errorTol.
		/// </summary>
		private static String FormatErrorTolSection(AnalysisDomain analysisDomain, Double errorTol) {
			String errorTolLabel = LabelResolver.GetErrorTolLabel(analysisDomain, errorTol);
			return FormatKeyValue(ConvergenceSettingIdentifiers.ErrorTol.FileString, errorTolLabel);
		}
		#endregion

		#region SoilDynamicCurvesTypeSection
		/// <summary>
		/// DiscretePoints is chosen when the run is frequency-domain Linear or when the model
		/// passed in is a discrete-points model; every other case gets NonlinearParameters. The
		/// result must agree with how FormatSoilModelSection writes each layer, which uses the same
		/// IsLinearDiscretePointsModel test.
		/// </summary>
		private static String FormatSoilDynamicCurvesTypeSection(AnalysisDomain analysisDomain, AnalysisType analysisType, ISoilModel soilModel) {
			if (IsLinearDiscretePointsModel(analysisDomain, analysisType) || soilModel is IDiscretePointsModel) {
				return FormatKeyValue(SoilDynamicCurvesType.SectionFileString, SoilDynamicCurvesType.DiscretePoints.FileString);
			}
			else {
				return FormatKeyValue(SoilDynamicCurvesType.SectionFileString, SoilDynamicCurvesType.NonlinearParameters.FileString);
			}
		}
		#endregion

		#region StepControlAndTimeHistoryInterpolationSection
		/// <summary>
		/// Both parts go on one line joined by a single space, step control first.
		/// </summary>
		private static String FormatStepControlAndTimeHistoryInterpolationSection(IStepControl stepControl, TimeHistoryInterpolationType timeHistoryInterpolationType) {
			String stepControlSettings = FormatStepControlSection(stepControl);
			String interpolationTypeSettings = FormatTimeHistoryInterpolationTypeSection(timeHistoryInterpolationType);
			return stepControlSettings + " " + interpolationTypeSettings;
		}

		private static String FormatStepControlSection(IStepControl stepControl) {
			if (stepControl == null) {
				throw new ArgumentNullException(nameof(stepControl));
			}

			// Type patterns are tried in order, so an object that implements both step-control
			// interfaces is written as flexible.
			return stepControl switch {
				IFlexibleStepControl flexibleStepControl => FormatFlexibleStepControl(flexibleStepControl),
				IFixedStepControl fixedStepControl => FormatFixedStepControl(fixedStepControl),
				_ => throw new InvalidOperationException("Unsupported step control type: " + stepControl.GetType().Name),
			};
		}

		private static String FormatFlexibleStepControl(IFlexibleStepControl stepControl) {
			String sectionStr = FormatKeyValue(StepControlType.SectionFileString, StepControlType.Flexible.FileString);
			// The flexible form stores one value, the maximum strain increment; the fixed form
			// below stores an integer increment count instead.
			String control = FormatKeyValue(FlexibleStepControlPropertyIdentifiers.MaxStrainIncrement.FileString, FormatHelpers.FormatDouble(stepControl.maxStrainInc));
			return sectionStr + " " + control;
		}

		private static String FormatFixedStepControl(IFixedStepControl stepControl) {
			String sectionStr = FormatKeyValue(StepControlType.SectionFileString, StepControlType.Fixed.FileString);
			String control = FormatKeyValue(FixedStepControlPropertyIdentifiers.NumIncrements.FileString, stepControl.numIncrements.ToString());
			return sectionStr + " " + control;
		}

		private static String FormatTimeHistoryInterpolationTypeSection(TimeHistoryInterpolationType timeHistoryInterpolationType) {
			string interpolationType = timeHistoryInterpolationType.FileString;
			return FormatKeyValue(TimeHistoryInterpolationType.SectionFileString, interpolationType);
		}
		#endregion

		#region ViscousDampingSection
		/// <summary>
		/// Null is rejected before matching, so the default arm only sees a damping object of an
		/// unlisted type.
		/// </summary>
		private static String FormatViscousDampingSection(IViscousDamping viscousDamping) {
			if (viscousDamping == null) {
				throw new ArgumentNullException(nameof(viscousDamping));
			}
			return viscousDamping switch {
				IFrequencyIndependentDamping frequencyIndependentDamping => FormatFrequencyIndependentDampingProperties(frequencyIndependentDamping),
				IRayleighDamping rayleighDamping => FormatRayleighDampingProperties(rayleighDamping),
				_ => throw new InvalidOperationException("Unsupported viscuous damping type: " + viscousDamping.GetType().Name),
			};
		}

		/// <summary>
		/// Only the type pair is written; no property of the damping object is read.
		/// </summary>
		private static String FormatFrequencyIndependentDampingProperties(IFrequencyIndependentDamping frequencyIndependentDamping) {
			return FormatKeyValue(ViscousDampingType.SectionFileString, ViscousDampingType.FrequencyIndependent.FileString);
		}

		/// <summary>
		/// The damping-type label is chosen by the resolver from how many values the damping holds,
		/// so adding or removing values can change the label as well as the list. Output is the
		/// damping type pair, the Rayleigh type pair, then each value bracketed and
		/// space-separated, for example two values giving "... [v1] [v2]".
		/// </summary>
		private static String FormatRayleighDampingProperties(IRayleighDamping rayleighDamping) {
			StringBuilder builder = new StringBuilder();
			builder.Append(FormatKeyValue(ViscousDampingType.SectionFileString, LabelResolver.GetRayleighDampingTypeLabel(rayleighDamping.values.Count())));
			builder.Append(" " + FormatKeyValue(RayleighDampingType.SectionFileString, rayleighDamping.type.FileString));

			foreach (var value in rayleighDamping.values) {
				builder.Append(" " + FormatValue(FormatHelpers.FormatDouble(value)));
			}

			return builder.ToString();
		}
		#endregion

		#region DampingMatrixUpdateSection
		/// <summary>
		/// A single pair whose value is the flag converted by BoolType.ToFileString.
		/// </summary>
		private static String FormatDampingMatrixUpdateSection(Boolean shouldUpdateDampingMatrix) {
			String shouldUpdateDampingMatrixLabel = BoolType.ToFileString(shouldUpdateDampingMatrix);
			return FormatKeyValue(DampingMatrixUpdatePropertyIdentifiers.dampingUpdate.FileString, shouldUpdateDampingMatrixLabel);
		}
		#endregion

		#region SoilLayerSection
		/// <summary>
		/// Outside the strain-controlled domain the section opens with a layer-count line and a
		/// water-table line. Each layer block is then appended, with a newline between blocks but
		/// none after the last, so the caller's WriteLine ends the section. With two layers the
		/// output is count, water table, block 1, newline, block 2.
		/// </summary>
		private static String FormatSoilLayersSection(AnalysisDomain analysisDomain, AnalysisType analysisType, IList<ISoilLayer> soillayers, Boolean isDissipationEnabled, Boolean isMRDF, Boolean isPWPGenerated, Boolean applyWaterTable) {
			if (soillayers.Count() <= 0) { throw new InvalidOperationException("Invalid empty points list for soil layers"); }

			StringBuilder builder = new StringBuilder();
			if (analysisDomain != StrainControlled) {
				builder.AppendLine(FormatNumberOfSoilLayersSection(soillayers.Count()));
				builder.AppendLine(FormatWaterTableSection(soillayers, applyWaterTable));
			}
			// Layers are written in list order; each layer's own index property is written inside
			// its block, and the list position is never used as the index.
			for (Int32 i = 0; i < soillayers.Count; i++) {
				builder.Append(FormatSoilLayerPropertiesSection(analysisDomain, analysisType, soillayers[i], isDissipationEnabled, isMRDF, isPWPGenerated));
				if (i < soillayers.Count - 1) {
					builder.AppendLine();
				}
			}
			return builder.ToString();
		}

		private static String FormatNumberOfSoilLayersSection(Int32 numLayers) {
			return FormatKeyValue(SoilLayerPropertyIdentifiers.numLayers.FileString, numLayers.ToString());
		}

		/// <summary>
		/// The resolver takes both the layers and the flag, so the value written is derived from
		/// them rather than read from a single layer.
		/// </summary>
		private static String FormatWaterTableSection(IList<ISoilLayer> soillayers, Boolean applyWaterTable) {
			String waterTable = LabelResolver.GetWaterTableLabel(soillayers, applyWaterTable);
			return FormatKeyValue(SoilLayerPropertyIdentifiers.WaterTable.FileString, waterTable);
		}

		/// <summary>
		/// A layer block starts with its index line, then its soil-model lines. Only layers whose
		/// model is none of linear, discrete-points or user-defined, in a run that is not
		/// frequency-domain Linear, get the tab-indented MRDF line and, when pore pressure is
		/// generated, a PWP line. Outside the strain-controlled domain a tab-indented output flag
		/// ends the block.
		/// </summary>
		private static String FormatSoilLayerPropertiesSection(AnalysisDomain analysisDomain, AnalysisType analysisType, ISoilLayer soilLayer, Boolean isDissipationEnabled, Boolean isMRDF, Boolean isPWPGenerated) {
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(FormatKeyValue(SoilLayerPropertyIdentifiers.LayerIndex.FileString, soilLayer.index.ToString()));
			builder.Append(FormatSoilModelSection(analysisDomain, analysisType, soilLayer.thickness, soilLayer.soilModel, isDissipationEnabled));

			// Linear, discrete-points and user-defined models skip MRDF and PWP lines here, so a
			// maintainer adding a model type must decide which side of this test it falls on.
			Boolean isNonLinearModel = (!IsLinearDiscretePointsModel(analysisDomain, analysisType)
										&& soilLayer.soilModel is ILinearModel == false
										&& soilLayer.soilModel is IDiscretePointsModel == false
										&& soilLayer.soilModel is IUserDefinedModel == false);

			if (isNonLinearModel) {
				builder.AppendLine();
				builder.Append(FormatHelpers.IndentLines(FormatMRDFSection(isMRDF, soilLayer.MRDF), "\t"));
				if (isPWPGenerated) {
					builder.AppendLine();
					builder.Append(FormatHelpers.IndentLines(FormatPWPModelSection(soilLayer.PWPModel, isDissipationEnabled), "\t"));
				}
			}
			if (analysisDomain != StrainControlled) {
				builder.AppendLine();
				builder.Append("\t" + FormatKeyValue(SoilLayerPropertyIdentifiers.WantOutput.FileString, BoolType.ToFileString(soilLayer.wantOutput)));
			}
			return builder.ToString();
		}

		#region SoilModelSection
		/// <summary>
		/// Picks a layout by domain. Time always takes the non-discrete path, so a discrete-points
		/// model there goes to the type switch, which throws for types it does not list. Frequency
		/// Linear replaces the model with a LinearDiscretePointsModel built from four base values;
		/// a discrete-points model in any other frequency run is written from its own points;
		/// everything else takes the non-discrete path. StrainControlled has its own base-property
		/// order.
		/// </summary>
		private static String FormatSoilModelSection(AnalysisDomain analysisDomain, AnalysisType analysisType, Double thickness, ISoilModel soilModel, Boolean isDissipationEnabled) {
			//Solve for linear version of a discrete point model if injecting differently than linear discrete points solver
			if (analysisDomain == Time) {
				return FormatNonDiscretePointsSoilModelSection(thickness, soilModel);
			}
			else if (analysisDomain == Frequency) {
				if (IsLinearDiscretePointsModel(analysisDomain, analysisType)) {
					var discreteModelSoil = new LinearDiscretePointsModel(soilModel.unitWeight,
																				 soilModel.shearWaveVelocity,
																				 soilModel.smallStrainDampingRatio,
																				 soilModel.effectiveVerticalStress);
					// The whole discrete-points block, base line and all three curve rows, is
					// tab-indented, while the non-discrete path indents its parts separately.
					return FormatHelpers.IndentLines(FormatDiscretePointsModelSection(thickness, discreteModelSoil), "\t");
				}
				else if (soilModel is IDiscretePointsModel discreteModel) {
					return FormatHelpers.IndentLines(FormatDiscretePointsModelSection(thickness, discreteModel), "\t");
				}
				else {
					return FormatNonDiscretePointsSoilModelSection(thickness, soilModel);
				}
			}
			else if (analysisDomain == StrainControlled) {
				return FormatNonDiscretePointsSoilModelSectionStrainControlled(thickness, soilModel, isDissipationEnabled);
			}
			else {
				throw new InvalidOperationException($"Unsupported analysis domain '{analysisDomain}'.");
			}
		}

		/// <summary>
		/// True only for the Frequency domain with Linear type; this same test drives the
		/// curve-type section, the layer-model layout and the nonlinear check, so the three stay
		/// consistent.
		/// </summary>
		private static Boolean IsLinearDiscretePointsModel(AnalysisDomain domain, AnalysisType type) => domain == Frequency && type == AnalysisType.Linear;

		/// <summary>
		/// An empty point list is rejected before anything is built, which also keeps the point
		/// count in the base line from being zero. The block has two parts: the base line ending
		/// with the point count, then the strain, modulus and damping rows.
		/// </summary>
		private static String FormatDiscretePointsModelSection(Double thickness, IDiscretePointsModel soilModel) {
			if (soilModel.points.Count() <= 0) { throw new InvalidOperationException("Invalid empty points list for discrete soil model"); }
			StringBuilder discreteModelSectionBuilder = new StringBuilder();
			discreteModelSectionBuilder.AppendLine(FormatBaseDiscretePointsModelProperties(thickness, soilModel));
			discreteModelSectionBuilder.Append(FormatDiscretePointsDynamicCurveProperties(soilModel.points));
			return discreteModelSectionBuilder.ToString();
		}

		/// <summary>
		/// Writes thickness, unit weight, shear wave velocity and the number of points. Unlike the
		/// non-discrete base line it carries no small-strain damping ratio; for a discrete model
		/// that value only enters through the linear model built in FormatSoilModelSection.
		/// </summary>
		private static String FormatBaseDiscretePointsModelProperties(Double thickness, IDiscretePointsModel soilModel) {
			if (soilModel == null) {
				throw new ArgumentNullException(nameof(soilModel));
			}

			String thicknessProp = FormatKeyValue(BaseSoilModelPropertyIdentifiers.Thickness.FileString, FormatHelpers.FormatDouble(thickness));
			String unitWeightProp = FormatKeyValue(BaseSoilModelPropertyIdentifiers.UnitWeight.FileString, FormatHelpers.FormatDouble(soilModel.unitWeight));
			String shearWaveVelocityProp = FormatKeyValue(BaseSoilModelPropertyIdentifiers.ShearWaveVelocity.FileString, FormatHelpers.FormatDouble(soilModel.shearWaveVelocity));
			String numPointsProp = FormatKeyValue(DiscretePointsModelPropertyIdentifiers.NumPoints.FileString, soilModel.points.Count().ToString());

			return $"{thicknessProp} {unitWeightProp} {shearWaveVelocityProp} {numPointsProp}";
		}

		/// <summary>
		/// Writes three rows that share the dynamic-curve key and differ in their value key:
		/// strains, moduli, then damping ratios. Each row lists its values in point order as
		/// bracketed entries, so column i of every row belongs to point i. For example, two points
		/// give two bracketed values per row.
		/// </summary>
		private static String FormatDiscretePointsDynamicCurveProperties(IList<IDiscretePointData> points) {
			StringBuilder resultBuilder = new StringBuilder();

			resultBuilder.Append(FormatKeyValue(DiscretePointsModelPropertyIdentifiers.DynamicCurveSectionFileString, DiscretePointsModelPropertyIdentifiers.Strain.FileString) + " ");

			foreach (Double strain in points.Select(x => x.strain)) {
				resultBuilder.Append(" " + FormatValue(FormatHelpers.FormatDouble(strain)));
			}

			resultBuilder.AppendLine();
			resultBuilder.Append(FormatKeyValue(DiscretePointsModelPropertyIdentifiers.DynamicCurveSectionFileString, DiscretePointsModelPropertyIdentifiers.Modulus.FileString));
			foreach (Double modulus in points.Select(x => x.modulus)) {
				resultBuilder.Append(" " + FormatValue(FormatHelpers.FormatDouble(modulus)));
			}

			resultBuilder.AppendLine();
			resultBuilder.Append(FormatKeyValue(DiscretePointsModelPropertyIdentifiers.DynamicCurveSectionFileString, DiscretePointsModelPropertyIdentifiers.Damping.FileString));
			foreach (Double damping in points.Select(x => x.damping)) {
				resultBuilder.Append(" " + FormatValue(FormatHelpers.FormatDouble(damping)));
			}

			return resultBuilder.ToString();
		}

		/// <summary>
		/// The base line is tab-indented here, and the model line is indented, or for user-defined
		/// models left unindented, by FormatNonDiscretePointsSoilModelProperties. A newline
		/// separates the two.
		/// </summary>
		private static String FormatNonDiscretePointsSoilModelSection(Double thickness, ISoilModel soilModel) {
			StringBuilder soilModelBuilder = new StringBuilder();
			soilModelBuilder.AppendLine(FormatHelpers.IndentLines(FormatBaseNonDiscretePointsSoilModelProperties(thickness, soilModel), "\t"));
			soilModelBuilder.Append(FormatNonDiscretePointsSoilModelProperties(soilModel));
			return soilModelBuilder.ToString();
		}

		/// <summary>
		/// Four pairs in the fixed order thickness, unit weight, shear wave velocity, small-strain
		/// damping ratio.
		/// </summary>
		private static String FormatBaseNonDiscretePointsSoilModelProperties(Double thickness, ISoilModel soilModel) {
			String thicknessProp = FormatKeyValue(BaseSoilModelPropertyIdentifiers.Thickness.FileString, FormatHelpers.FormatDouble(thickness));
			String unitWeightProp = FormatKeyValue(BaseSoilModelPropertyIdentifiers.UnitWeight.FileString, FormatHelpers.FormatDouble(soilModel.unitWeight));
			String shearWaveVelocityProp = FormatKeyValue(BaseSoilModelPropertyIdentifiers.ShearWaveVelocity.FileString, FormatHelpers.FormatDouble(soilModel.shearWaveVelocity));
			String smallStrainDampingRatioProp = FormatKeyValue(BaseSoilModelPropertyIdentifiers.SmallStrainDampingRatio.FileString, FormatHelpers.FormatDouble(soilModel.smallStrainDampingRatio));

			return $"{thicknessProp} {unitWeightProp} {shearWaveVelocityProp} {smallStrainDampingRatioProp}";
		}

		/// <summary>
		/// Dispatches on the model's runtime type, trying the arms in order. MKZ, GQH, linear and
		/// Yee lines are tab-indented; the user-defined output, which is two lines, is returned
		/// without indentation. Any other type, discrete-points models included, throws.
		/// </summary>
		private static String FormatNonDiscretePointsSoilModelProperties(ISoilModel soilModel) {
			return soilModel switch {
				IMKZModel mkzModel => FormatHelpers.IndentLines(FormatMKZModelProperties(mkzModel), "\t"),
				IGQHModel gqhModel => FormatHelpers.IndentLines(FormatGQHModelProperties(gqhModel), "\t"),
				ILinearModel linearModel => FormatHelpers.IndentLines(FormatLinearModelProperties(linearModel), "\t"),
				IYeeModel yeeModel => FormatHelpers.IndentLines(FormatYeeModelProperties(yeeModel), "\t"),
				IUserDefinedModel userDefinedModel => FormatUserDefinedModelProperties(userDefinedModel),
				_ => throw new InvalidOperationException("Unsupported soil model type: " + soilModel.GetType().Name),
			};
		}

		/// <summary>
		/// Writes the MKZ type pair then reference strain, reference stress, beta, s, b and d, in
		/// that order, on one line.
		/// </summary>
		private static String FormatMKZModelProperties(IMKZModel soilModel) {
			if (soilModel == null) {
				throw new ArgumentNullException(nameof(soilModel));
			}
			String soilModelLabel = FormatKeyValue(SoilModelType.SectionFileString, SoilModelType.MKZ.FileString);
			String referenceStrain = FormatKeyValue(MKZModelPropertyIdentifiers.ReferenceStrain.FileString, FormatHelpers.FormatDouble(soilModel.referenceStrain));
			String referenceStress = FormatKeyValue(MKZModelPropertyIdentifiers.ReferenceStress.FileString, FormatHelpers.FormatDouble(soilModel.referenceStress));
			String beta = FormatKeyValue(MKZModelPropertyIdentifiers.Beta.FileString, FormatHelpers.FormatDouble(soilModel.beta));
			String s = FormatKeyValue(MKZModelPropertyIdentifiers.S.FileString, FormatHelpers.FormatDouble(soilModel.s));
			String b = FormatKeyValue(MKZModelPropertyIdentifiers.B.FileString, FormatHelpers.FormatDouble(soilModel.b));
			String d = FormatKeyValue(MKZModelPropertyIdentifiers.D.FileString, FormatHelpers.FormatDouble(soilModel.d));
			return $"{soilModelLabel} {referenceStrain} {referenceStress} {beta} {s} {b} {d}";
		}

		/// <summary>
		/// Writes the GQH type pair then shear strength, theta1 through theta5 in order, and A, all
		/// on one line.
		/// </summary>
		private static String FormatGQHModelProperties(IGQHModel soilModel) {
			if (soilModel == null) {
				throw new ArgumentNullException(nameof(soilModel));
			}
			String soilModelLabel = FormatKeyValue(SoilModelType.SectionFileString, SoilModelType.GQH.FileString);
			String shearStrength = FormatKeyValue(GQHModelPropertyIdentifiers.ShearStrength.FileString, FormatHelpers.FormatDouble(soilModel.shearStrength));
			String theta1 = FormatKeyValue(GQHModelPropertyIdentifiers.Theta1.FileString, FormatHelpers.FormatDouble(soilModel.theta1));
			String theta2 = FormatKeyValue(GQHModelPropertyIdentifiers.Theta2.FileString, FormatHelpers.FormatDouble(soilModel.theta2));
			String theta3 = FormatKeyValue(GQHModelPropertyIdentifiers.Theta3.FileString, FormatHelpers.FormatDouble(soilModel.theta3));
			String theta4 = FormatKeyValue(GQHModelPropertyIdentifiers.Theta4.FileString, FormatHelpers.FormatDouble(soilModel.theta4));
			String theta5 = FormatKeyValue(GQHModelPropertyIdentifiers.Theta5.FileString, FormatHelpers.FormatDouble(soilModel.theta5));
			String a = FormatKeyValue(GQHModelPropertyIdentifiers.A.FileString, FormatHelpers.FormatDouble(soilModel.A));
			return $"{soilModelLabel} {shearStrength} {theta1} {theta2} {theta3} {theta4} {theta5} {a}";
		}

		/// <summary>
		/// A linear model adds only its type pair, since the base line already carries its
		/// stiffness and damping values.
		/// </summary>
		private static String FormatLinearModelProperties(ILinearModel soilModel) {
			if (soilModel == null) {
				throw new ArgumentNullException(nameof(soilModel));
			}
			return FormatKeyValue(SoilModelType.SectionFileString, SoilModelType.Linear.FileString);
		}

		/// <summary>
		/// Writes the Yee type pair then reference strain, alpha, gamma1 and shear strength on one
		/// line.
		/// </summary>
		private static String FormatYeeModelProperties(IYeeModel soilModel) {
			if (soilModel == null) {
				throw new ArgumentNullException(nameof(soilModel));
			}
			String soilModelLabel = FormatKeyValue(SoilModelType.SectionFileString, SoilModelType.Yee.FileString);
			String referenceStrain = FormatKeyValue(YeeModelPropertyIdentifiers.ReferenceStrain.FileString, FormatHelpers.FormatDouble(soilModel.referenceStrain));
			String alpha = FormatKeyValue(YeeModelPropertyIdentifiers.Alpha.FileString, FormatHelpers.FormatDouble(soilModel.alpha));
			String gamma1 = FormatKeyValue(YeeModelPropertyIdentifiers.Gamma1.FileString, FormatHelpers.FormatDouble(soilModel.gamma1));
			String shearStrength = FormatKeyValue(YeeModelPropertyIdentifiers.ShearStrength.FileString, FormatHelpers.FormatDouble(soilModel.shearStrength));
			return $"{soilModelLabel} {referenceStrain} {alpha} {gamma1} {shearStrength}";
		}

		/// <summary>
		/// Produces two lines. The first holds the type label, the DLL path label and, only when
		/// the resolver returns a non-empty module name, a module pair; all three come from the
		/// resolver applied to dllPath. The second holds the parameter count pair followed by each
		/// parameter as a bracketed value, joined with no separator, for example "[key]:[2][a][b]"
		/// for two parameters.
		/// </summary>
		private static String FormatUserDefinedModelProperties(IUserDefinedModel soilModel) {
			if (soilModel == null) {
				throw new ArgumentNullException(nameof(soilModel));
			}
			StringBuilder soilModelBuilder = new StringBuilder();
			String soilModelLabel = FormatKeyValue(SoilModelType.SectionFileString, UserDefinedModelLabelResolver.GetUserDefinedModelTypeLabel(soilModel.dllPath));
			String dllPathLabel = FormatKeyValue(UserDefinedModelPropertyIdentifiers.DllPath.FileString, UserDefinedModelLabelResolver.GetUserDefinedModelDLLPathLabel(soilModel.dllPath));
			String moduleNameLabel = UserDefinedModelLabelResolver.GetUserDefinedModelModuleNameLabel(soilModel.dllPath);

			if (String.IsNullOrEmpty(moduleNameLabel)) {
				soilModelBuilder.AppendLine($"{soilModelLabel} {dllPathLabel}");
			}
			else {
				String moduleNameLabelKeyValue = FormatKeyValue(UserDefinedModelPropertyIdentifiers.Module.FileString, moduleNameLabel);
				soilModelBuilder.AppendLine($"{soilModelLabel} {dllPathLabel} {moduleNameLabelKeyValue}");
			}

			String parametersLabel = FormatKeyValue(UserDefinedModelPropertyIdentifiers.Parameters.FileString, soilModel.parameters.Count().ToString());
			String parameterValueString = String.Concat(soilModel.parameters.Select(v => FormatValue(FormatHelpers.FormatDouble(v))));

			soilModelBuilder.Append($"{parametersLabel}{parameterValueString}");
			return soilModelBuilder.ToString();
		}

		/// <summary>
		/// Same two-line shape as the time and frequency path, but the base line comes from the
		/// strain-controlled variant.
		/// </summary>
		private static String FormatNonDiscretePointsSoilModelSectionStrainControlled(Double thickness, ISoilModel soilModel, Boolean isDissipationEnabled) {
			StringBuilder soilModelBuilder = new StringBuilder();
			soilModelBuilder.AppendLine(FormatHelpers.IndentLines(FormatBaseNonDiscretePointsSoilModePropertiesStrainControlled(thickness, soilModel, isDissipationEnabled), "\t"));
			soilModelBuilder.Append(FormatNonDiscretePointsSoilModelProperties(soilModel));
			return soilModelBuilder.ToString();
		}

		/// <summary>
		/// Order differs from the other base lines: effective vertical stress comes first, and unit
		/// weight uses its own strain-controlled key. Thickness is written, between stress and unit
		/// weight, only when dissipation is enabled; there is no small-strain damping ratio.
		/// </summary>
		private static String FormatBaseNonDiscretePointsSoilModePropertiesStrainControlled(Double thickness, ISoilModel soilModel, Boolean isDissipationEnabled) {
			String effectiveVerticalStress = FormatKeyValue(BaseSoilModelPropertyIdentifiers.EffectiveVerticalStress.FileString, FormatHelpers.FormatDouble(soilModel.effectiveVerticalStress));
			String unitWeight = FormatKeyValue(BaseSoilModelPropertyIdentifiers.UnitWeightStrainControlled.FileString, FormatHelpers.FormatDouble(soilModel.unitWeight));
			String shearWaveVelocity = FormatKeyValue(BaseSoilModelPropertyIdentifiers.ShearWaveVelocity.FileString, FormatHelpers.FormatDouble(soilModel.shearWaveVelocity));
			String layerThickness = FormatKeyValue(BaseSoilModelPropertyIdentifiers.Thickness.FileString, FormatHelpers.FormatDouble(thickness));

			if (isDissipationEnabled) {
				return $"{effectiveVerticalStress} {layerThickness} {unitWeight} {shearWaveVelocity}";
			}
			else {
				return $"{effectiveVerticalStress} {unitWeight} {shearWaveVelocity}";
			}
		}
		#endregion

		#region MRDFSection
		/// <summary>
		/// When isMRDF is false the None pair is returned before MRDF is touched, so a null MRDF is
		/// accepted in that case; otherwise null is rejected. P1 to P3 are all formatted up front,
		/// but only as many as the type needs are used: none for None, two for Darendeli, three for
		/// UIUC.
		/// </summary>
		private static String FormatMRDFSection(Boolean isMRDF, IMRDF MRDF) {
			if (!isMRDF) { return FormatKeyValue(MRDFType.SectionFileString, MRDFType.None.FileString); }
			if (MRDF == null) { throw new ArgumentNullException(nameof(MRDF)); }

			String mrdfType = FormatKeyValue(MRDFType.SectionFileString, MRDF.MRDFType.FileString);
			String p1 = FormatKeyValue(MRDFPropertyIdentifiers.P1.FileString, FormatHelpers.FormatDouble(MRDF.P1));
			String p2 = FormatKeyValue(MRDFPropertyIdentifiers.P2.FileString, FormatHelpers.FormatDouble(MRDF.P2));
			String p3 = FormatKeyValue(MRDFPropertyIdentifiers.P3.FileString, FormatHelpers.FormatDouble(MRDF.P3));

			if (MRDF.MRDFType == MRDFType.None) {
				return mrdfType;
			}
			else if (MRDF.MRDFType == MRDFType.Darendeli) {
				return $"{mrdfType} {p1} {p2}";
			}
			else if (MRDF.MRDFType == MRDFType.UIUC) {
				return $"{mrdfType} {p1} {p2} {p3}";
			}
			else {
				throw new InvalidOperationException("Unsupported MRDF type: " + MRDF.GetType().Name);
			}
		}
		#endregion

		#region PWPModelSection
		/// <summary>
		/// Each arm writes the shared base pairs with the matching type label, one space, then the
		/// model's own pairs. Cases are tried top to bottom, so a model that implements more than
		/// one listed interface is written as the first one matched.
		/// </summary>
		private static String FormatPWPModelSection(IPWPModel model, Boolean isDissipationEnabled) {
			if (model == null) {
				throw new ArgumentNullException(nameof(model));
			}

			StringBuilder builder = new StringBuilder();
			switch (model) {
				case ISandVuceticDobryPWPModel sandVuceticDobryModel:
					builder.Append(FormatBasePWPModel(model, PWPModelType.SandVuceticDobry, isDissipationEnabled));
					builder.Append(" ").Append(FormatSandVuceticDobryPWPModel(sandVuceticDobryModel));
					break;
				case IClayMatasovicPWPModel clayMatasovicModel:
					builder.Append(FormatBasePWPModel(model, PWPModelType.ClayMatasovic, isDissipationEnabled));
					builder.Append(" ").Append(FormatClayMatasovicPWPModel(clayMatasovicModel));
					break;
				case ISandGMPPWPModel sandGMPModel:
					builder.Append(FormatBasePWPModel(model, PWPModelType.SandGMP, isDissipationEnabled));
					builder.Append(" ").Append(FormatSandGMPPWPModel(sandGMPModel));
					break;
				case ISandParkAhnPWPModel sandParkAhnModel:
					builder.Append(FormatBasePWPModel(model, PWPModelType.SandParkAhn, isDissipationEnabled));
					builder.Append(" ").Append(FormatSandParkAhnPWPModel(sandParkAhnModel));
					break;
				case IGeneralBerrillDavisPWPModel generalBerrillDavisModel:
					builder.Append(FormatBasePWPModel(model, PWPModelType.GeneralBerrillDavis, isDissipationEnabled));
					builder.Append(" ").Append(FormatGeneralBerrillDavisPWPModel(generalBerrillDavisModel));
					break;
				default:
					throw new InvalidOperationException("Unsupported PWP Model type: " + model.GetType().Name);
			}
			return builder.ToString();
		}

		/// <summary>
		/// The base always holds the type and MaxRu; Cv and CvExponent follow only when dissipation
		/// is enabled, so the pair count depends on that flag as well as the model.
		/// </summary>
		private static String FormatBasePWPModel(IPWPModel model, PWPModelType modelType, Boolean isDissipationEnabled) {
			List<String> properties = new List<String> {
				FormatKeyValue(PWPModelType.SectionFileString, modelType.FileString),
				FormatKeyValue(BasePWPModelPropertyIdentifiers.MaxRu.FileString, FormatHelpers.FormatDouble(model.MaxRu))
			};

			if (isDissipationEnabled) {
				properties.Add(FormatKeyValue(BasePWPModelPropertyIdentifiers.Cv.FileString, FormatHelpers.FormatDouble(model.Cv)));
				properties.Add(FormatKeyValue(BasePWPModelPropertyIdentifiers.CvExponent.FileString, FormatHelpers.FormatDouble(model.CvExponent)));
			}

			return String.Join(" ", properties);
		}

		/// <summary>
		/// Six pairs in the order F1, P, F2, S, threshold strain, degradation parameter, joined by
		/// single spaces.
		/// </summary>
		private static string FormatSandVuceticDobryPWPModel(ISandVuceticDobryPWPModel model) {
			return String.Join(" ", [
				FormatKeyValue(SandVuceticDobryPWPModelPropertyIdentifiers.F1.FileString, FormatHelpers.FormatDouble(model.F1)),
				FormatKeyValue(SandVuceticDobryPWPModelPropertyIdentifiers.P.FileString, FormatHelpers.FormatDouble(model.P)),
				FormatKeyValue(SandVuceticDobryPWPModelPropertyIdentifiers.F2.FileString, FormatHelpers.FormatDouble(model.F2)),
				FormatKeyValue(SandVuceticDobryPWPModelPropertyIdentifiers.S.FileString, FormatHelpers.FormatDouble(model.S)),
				FormatKeyValue(SandVuceticDobryPWPModelPropertyIdentifiers.ThresholdStrain.FileString, FormatHelpers.FormatDouble(model.ThresholdStrain)),
				FormatKeyValue(SandVuceticDobryPWPModelPropertyIdentifiers.DegradationParameter.FileString, FormatHelpers.FormatDouble(model.DegradationParameter))
			]);
		}

		/// <summary>
		/// Seven pairs in the order S, R, A, B, C, D, threshold strain.
		/// </summary>
		private static string FormatClayMatasovicPWPModel(IClayMatasovicPWPModel model) {
			return String.Join(" ", [
				FormatKeyValue(ClayMatasovicPWPModelPropertyIdentifiers.S.FileString, FormatHelpers.FormatDouble(model.S)),
				FormatKeyValue(ClayMatasovicPWPModelPropertyIdentifiers.R.FileString, FormatHelpers.FormatDouble(model.R)),
				FormatKeyValue(ClayMatasovicPWPModelPropertyIdentifiers.A.FileString, FormatHelpers.FormatDouble(model.A)),
				FormatKeyValue(ClayMatasovicPWPModelPropertyIdentifiers.B.FileString, FormatHelpers.FormatDouble(model.B)),
				FormatKeyValue(ClayMatasovicPWPModelPropertyIdentifiers.C.FileString, FormatHelpers.FormatDouble(model.C)),
				FormatKeyValue(ClayMatasovicPWPModelPropertyIdentifiers.D.FileString, FormatHelpers.FormatDouble(model.D)),
				FormatKeyValue(ClayMatasovicPWPModelPropertyIdentifiers.ThresholdStrain.FileString, FormatHelpers.FormatDouble(model.ThresholdStrain))
			]);
		}

		/// <summary>
		/// Four pairs in the order alpha, relative density, fines content, degradation parameter.
		/// </summary>
		private static string FormatSandGMPPWPModel(ISandGMPPWPModel model) {
			return String.Join(" ", [
				FormatKeyValue(SandGMPPWPModelPropertyIdentifiers.Alpha.FileString, FormatHelpers.FormatDouble(model.Alpha)),
				FormatKeyValue(SandGMPPWPModelPropertyIdentifiers.RelativeDensity.FileString, FormatHelpers.FormatDouble(model.RelativeDensity)),
				FormatKeyValue(SandGMPPWPModelPropertyIdentifiers.FinesContent.FileString, FormatHelpers.FormatDouble(model.FinesContent)),
				FormatKeyValue(SandGMPPWPModelPropertyIdentifiers.DegradationParameter.FileString, FormatHelpers.FormatDouble(model.DegradationParameter))
			]);
		}

		/// <summary>
		/// Five pairs in the order alpha, beta, maximum damage, CSR threshold, degradation
		/// parameter.
		/// </summary>
		private static string FormatSandParkAhnPWPModel(ISandParkAhnPWPModel model) {
			return String.Join(" ", [
				FormatKeyValue(SandParkAhnPWPModelPropertyIdentifiers.Alpha.FileString, FormatHelpers.FormatDouble(model.Alpha)),
				FormatKeyValue(SandParkAhnPWPModelPropertyIdentifiers.Beta.FileString, FormatHelpers.FormatDouble(model.Beta)),
				FormatKeyValue(SandParkAhnPWPModelPropertyIdentifiers.DamageMax.FileString, FormatHelpers.FormatDouble(model.DamageMax)),
				FormatKeyValue(SandParkAhnPWPModelPropertyIdentifiers.CSRThreshold.FileString, FormatHelpers.FormatDouble(model.CSRThreshold)),
				FormatKeyValue(SandParkAhnPWPModelPropertyIdentifiers.DegradationParameter.FileString, FormatHelpers.FormatDouble(model.DegradationParameter))
			]);
		}

		/// <summary>
		/// Three pairs in the order alpha, beta, degradation parameter.
		/// </summary>
		private static string FormatGeneralBerrillDavisPWPModel(IGeneralBerrillDavisPWPModel model) {
			return String.Join(" ", [
				FormatKeyValue(GeneralBerrillDavisPWPModelPropertyIdentifiers.Alpha.FileString, FormatHelpers.FormatDouble(model.Alpha)),
				FormatKeyValue(GeneralBerrillDavisPWPModelPropertyIdentifiers.Beta.FileString, FormatHelpers.FormatDouble(model.Beta)),
				FormatKeyValue(GeneralBerrillDavisPWPModelPropertyIdentifiers.DegradationParameter.FileString, FormatHelpers.FormatDouble(model.DegradationParameter))
			]);
		}
		#endregion

		/// <summary>
		/// Uses the same two-line shape as the end of a layer block, with the layer-index key
		/// holding the TopOfRock marker instead of a number, followed by a tab-indented output
		/// flag.
		/// </summary>
		private static String FormatTopOfRockOutputSection(Boolean outputTopOfRock) {
			StringBuilder builder = new StringBuilder();
			builder.AppendLine(FormatKeyValue(SoilLayerPropertyIdentifiers.LayerIndex.FileString, SoilLayerPropertyIdentifiers.TopOfRock.FileString));
			builder.Append("\t" + FormatKeyValue(SoilLayerPropertyIdentifiers.WantOutput.FileString, BoolType.ToFileString(outputTopOfRock)));
			return builder.ToString();
		}
		#endregion

		#region BedrockSection
		/// <summary>
		/// Rigid is tried before elastic; a bedrock of any other type throws.
		/// </summary>
		private static String FormatBedrockSection(IBedrock bedrock) {
			if (bedrock == null) {
				throw new ArgumentNullException(nameof(bedrock));
			}
			return bedrock switch {
				IRigidBedrock rigidBedrock => FormatRigidBedrockProperties(rigidBedrock),
				IElasticBedrock elasticBedrock => FormatElasticBedrockPropeties(elasticBedrock),
				_ => throw new InvalidOperationException("Unsupported bedrock type: " + bedrock.GetType().Name),
			};
		}

		/// <summary>
		/// Only the rigid halfspace type pair is written; nothing is read from the argument.
		/// </summary>
		private static String FormatRigidBedrockProperties(IRigidBedrock rigid) {
			return FormatKeyValue(HalfspaceType.SectionFileString, HalfspaceType.Rigid.FileString);
		}

		/// <summary>
		/// Four pairs on one line: halfspace type, unit weight, shear wave velocity, damping ratio.
		/// </summary>
		private static String FormatElasticBedrockPropeties(IElasticBedrock elastic) {
			String separator = " ";

			String settingType = FormatKeyValue(HalfspaceType.SectionFileString, HalfspaceType.Elastic.FileString);
			String unitWeight = FormatKeyValue(ElasticHalfSpacePropertyIdentifiers.UnitWeight.FileString, FormatHelpers.FormatDouble(elastic.unitWeight));
			String shearWave = FormatKeyValue(ElasticHalfSpacePropertyIdentifiers.ShearWaveVelocity.FileString, FormatHelpers.FormatDouble(elastic.shearWaveVelocity));
			String dampingRatio = FormatKeyValue(ElasticHalfSpacePropertyIdentifiers.DampingRatio.FileString, FormatHelpers.FormatDouble(elastic.dampingRatio));

			return String.Join(separator, [settingType, unitWeight, shearWave, dampingRatio]);
		}
		#endregion

		#region ResponseSpectrumSection
		/// <summary>
		/// Two pairs on one line: the spectrum type from the object's FileString, then its damping
		/// ratio.
		/// </summary>
		private static String FormatResponseSpectrumSection(IResponseSpectrum responseSpectrum) {
			if (responseSpectrum == null) {
				throw new ArgumentNullException(nameof(responseSpectrum));
			}

			String separator = " ";

			String settingsType = FormatKeyValue(ResponseSpectrumType.SectionFileString, responseSpectrum.type.FileString);
			String dampingRatio = FormatKeyValue(ResponseSpectrumPropertyIdentifiers.DampingRatio.FileString, FormatHelpers.FormatDouble(responseSpectrum.dampingRatio));

			return String.Join(separator, [settingsType, dampingRatio]);
		}
		#endregion

		#region AccelerationTimeHistorySection
		/// <summary>
		/// Null is rejected first; external is tried before internal. The section is written with
		/// Write, so its last line is the file's last line.
		/// </summary>
		private static String FormatAccelerationTimeHistorySection(IDataHistory timeHistory) {
			if (timeHistory == null) {
				throw new ArgumentNullException(nameof(timeHistory));
			}
			return timeHistory switch {
				IExternalTimeHistory externalData => FormatExternalAccelerationTimeHistorySection(externalData),
				IInternalTimeHistory internalData => FormatInternalAccelerationTimeHistorySection(internalData),
				_ => throw new InvalidOperationException("Unsupported time history type: " + timeHistory.GetType().Name)
			};
		}

		/// <summary>
		/// The file name comes from the resolver, which takes no argument, so the external object
		/// itself is not read and every external record gets the same name.
		/// </summary>
		private static String FormatExternalAccelerationTimeHistorySection(IExternalTimeHistory externalData) {
			String typeFormatted = FormatKeyValue(DataHistoryType.AccelerationHistory.FileString, DataSourceType.External.FileString);
			String nameFormatted = FormatValue(ExternalTimeHistoryLabelResolver.GetExternalDataFileName());
			return typeFormatted + " " + nameFormatted;
		}

		/// <summary>
		/// An empty record is rejected. The output is a header line, then a tab-indented line with
		/// the time step and point count, then one tab-indented acceleration pair per value in
		/// stored order. Three samples give five lines, with no newline after the last.
		/// </summary>
		private static String FormatInternalAccelerationTimeHistorySection(IInternalTimeHistory internalData) {
			if (internalData.values.Count() <= 0) {
				throw new InvalidOperationException("Invalid empty points list for time history");
			}
			StringBuilder timeHistoryBuilder = new StringBuilder();
			timeHistoryBuilder.AppendLine(FormatKeyValue(DataHistoryType.AccelerationHistory.FileString, DataSourceType.Internal.FileString));

			String timeStepSetting = FormatKeyValue(InternalTimeHistoryPropertyIdentifiers.TimeStep.FileString, FormatHelpers.FormatDouble(internalData.timeStep));
			String numPointsSetting = FormatKeyValue(InternalDataHistoryPropertyIdentifiers.NumPoints.FileString, internalData.values.Count().ToString());

			timeHistoryBuilder.Append($"\t{timeStepSetting} {numPointsSetting}");

			foreach (Double accel in internalData.values) {
				timeHistoryBuilder.AppendLine();
				timeHistoryBuilder.Append("\t" + FormatKeyValue(InternalDataHistoryPropertyIdentifiers.Acceleration.FileString, FormatHelpers.FormatDouble(accel)));
			}

			return timeHistoryBuilder.ToString();
		}

		/// <summary>
		/// Same layout as the internal acceleration record but with the strain-history header, no
		/// time step, and one strain pair per value; for two values that is four lines.
		/// </summary>
		private static String FormatInternalStrainHistorySection(IInternalDataHistory internalData) {
			if (internalData == null) {
				throw new ArgumentNullException(nameof(internalData));
			}
			if (internalData.values.Count() <= 0) {
				throw new InvalidOperationException("Invalid empty points list for data history");
			}
			StringBuilder timeHistoryBuilder = new StringBuilder();
			timeHistoryBuilder.AppendLine(FormatKeyValue(DataHistoryType.StrainHistory.FileString, DataSourceType.Internal.FileString));

			String numPointsSetting = FormatKeyValue(InternalDataHistoryPropertyIdentifiers.NumPoints.FileString, internalData.values.Count().ToString());

			timeHistoryBuilder.Append($"\t{numPointsSetting}");

			foreach (Double strain in internalData.values) {
				timeHistoryBuilder.AppendLine();
				timeHistoryBuilder.Append("\t" + FormatKeyValue(InternalDataHistoryPropertyIdentifiers.Strain.FileString, FormatHelpers.FormatDouble(strain)));
			}

			return timeHistoryBuilder.ToString();
		}
		#endregion

		/// <summary>
		/// Wraps a bare value in brackets, for example "0.5" becomes "[0.5]"; used for list entries
		/// that have no key.
		/// </summary>
		private static String FormatValue(String value) {
			return "[" + value + "]";
		}

		/// <summary>
		/// Builds the single pair form, for example key "A" with value "1" gives "[A]:[1]". Neither
		/// part is escaped, so brackets inside a key or value end up in the file unchanged.
		/// </summary>
		private static String FormatKeyValue(String key, String value) {
			return $"[{key}]:[{value}]";
		}
	}
}
