/*
 * Reads a whitespace-tokenized DeepSoil text input file into a DeepSoilFile.Model, and also reads
 * a zip archive that holds several such profiles plus XML randomization data. PreprocessInput
 * turns the text into a flat token array, and a chain of Process* methods then walks it with one
 * shared ref cursor, currIndex, in a fixed order: version, domain, analysis type, shear parameter,
 * domain-specific inputs, layers, bedrock, response spectrum, units, layer names, and optionally
 * the mean profile. Each step leaves the cursor on the last token it consumed, so the next step
 * starts by incrementing it. Any parse or indexing exception ends the load as a false return.
 * LoadSavedRandomization calls LoadSavedProfile once for each zip entry and merges the extra
 * profiles into the caller's model.
 */
using DeepSoilFile;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace DeepSoilLegacyFileReader
{
    /// <summary>
    /// Holds no per-call state: every parser takes the token array and the cursor as arguments. The
    /// public extension and filter strings are plain mutable static fields that the reading code
    /// here never reads.
    /// </summary>
    public static class FileIO
    {
        /// <summary>
        /// File extention for the deep soil file
        /// </summary>
        public static string DEEPSOIL_FILE_EXT = "dp";
        /// <summary>
        /// File extention for the zipped deep soil file
        /// </summary>
        public static string DEEPSOIL_ZIP_FILE_EXT = "dpz";
        /// <summary>
        /// File extention for the rsseismicfile
        /// </summary>
        public static string RSSESIMIC_FILE_EXT = "rsseismicfile";
        /// <summary>
        /// File filter to restrict the OPEN dialog to only RSSeismic files.
        /// </summary>
        public static string RSSEISMIC_FILE_FILTER = "RSSeismic files|*.rsseismicfile";

        //Returns acceleration of gravity constant
        public static double GetGravity(bool isMetric)
        {
            // The two constants are gravitational acceleration in m/s² and in ft/s².
            // UpdateShearWaveVelocities uses the result, so the choice must match the unit system
            // read from the file.
            return isMetric ? 9.81 : 32.18;
        }


        /// <summary>
        /// Loads a DeepSoil input file
        /// </summary>
        /// <param name="filePath">Full path to the file</param>
        /// <returns></returns>
        public static bool LoadSavedProfile(DeepSoilFile.Model model, string filePath, StreamReader inStream = null, bool readMeanProfile = false)
        {
            // Returns false both on a format mismatch reported by a step and on any exception,
            // such as int.Parse failing or the cursor running past the array. The model can be
            // left partly filled in either case, so callers should not reuse it after a false
            // return.
            try
            {
                // With neither a path nor a stream, the array is empty, and the first indexing in
                // ProcessFileVersion throws, which the catch turns into false.
                var input = PreprocessInput(filePath, inStream);

                // Token 0 is the version keyword and is never checked. Each Process* call
                // increments first, so the version value is read from token 1.
                int currIndex = 0;

                //Read File_Version
                //--------------------------------------------------------------
                if (!ProcessFileVersion(input, ref currIndex)) return false;

                //Read Domain
                //--------------------------------------------------------------
                if (!ProcessAnalysisDomain(input, ref currIndex, model)) return false;

                //Read Type of Analysis
                //--------------------------------------------------------------
                if (!ProcessAnalysisType(input, ref currIndex, model)) return false;

                //Process shear modulus type
                //--------------------------------------------------------------
                var isVelocityUsed = ProcessShearModulusType(input, ref currIndex);

                //skip the WATER_UNIT_WEIGHT and damping water options
                currIndex++; //skip WATER_UNIT_WEIGHT
                currIndex++; //skip its value
                currIndex++; //skip DAMPING_WATER
                currIndex++; //skip its value

                // The domain step has already set solutionType, and it picks which block of tokens
                // follows. Frequency-domain files carry complex-modulus and soil-type fields,
                // while time-domain files carry step control and damping-matrix fields.
                if (model.projectSettings.solutionType == eSolutionType.FrequencyDomain)
                {
                    if (!ProcessFrequencyDomainInputs(input, ref currIndex, model)) return false;
                }
                else
                {
                    if (!ProcessTimeDomainInputs(input, ref currIndex, model)) return false;
                }

                // Layers must come after the domain inputs. ProcessFrequencyDomainInputs may set
                // defaultSoilModel to Points, and ProcessLayers reads that value to choose between
                // discrete-point and nonlinear-model parsing for each layer.
                if (!ProcessLayers(input, ref currIndex, model)) return false;

                // Reads the optional LAYER output flag and the bedrock block. The
                // layerOutputSetting it may assign is replaced by the next call, which derives the
                // setting from the per-layer wantResultOutput flags.
                if (!ProcessBedrock(input, ref currIndex, model)) return false;

                // Must run after ProcessLayers, because it reads the wantResultOutput flag that
                // each layer block sets.
                SetLayerOutputSettingFromLayerFlags(model);


                // Units sit later in the file than the layers, so the modulus-to-velocity
                // conversion cannot happen while layers are read. It waits until ProcessUnits has
                // set isMetric and GetGravity can return the matching constant.
                if (!ProcessResponseSpectrum(input, ref currIndex, model)) return false;

                ProcessUnits(input, ref currIndex, model);

                //update the shear wave velociies if shear modulus was used
                if (!isVelocityUsed)
                    UpdateShearWaveVelocities(model, GetGravity(model.projectSettings.units.isMetric));

                //Layer Names
                ProcessLayerNames(input, ref currIndex, model);

                //Does the file have a mean profile in it?
                if (readMeanProfile)
                {
                    // Reads into model.meanProfile.soilLayers, which ProcessMeanProfile clears
                    // first. The mean profile's layers are copies of profileList[0]'s layers,
                    // overlaid with the velocity and strength values found here.
                    if (!ProcessMeanProfile(input, ref currIndex, model, model.meanProfile.soilLayers)) return false;
                }

                return true;
            }
            catch (Exception)
            {
                // Also catches ArgumentExceptions from GetComplexShearModulusType,
                // GetDeconOutputType and ProcessShearModulusType, so an unknown keyword becomes a
                // plain false.
                return false;
            }
        }

        /// <summary>
        /// Pre-process the tokenized inputs from the file
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="inStream"></param>
        /// <returns></returns>
        private static string[] PreprocessInput(string filePath, StreamReader inStream)
        {
            // A supplied stream takes priority over filePath. The stream is read to the end but
            // not disposed here, so the caller keeps ownership of it.
            if (inStream == null && filePath == null) return new string[0];

            string data = null;
            if (inStream != null)
                data = inStream.ReadToEnd();
            else if (filePath != null)
                data = File.ReadAllText(filePath);

            if (data == null) return new string[0];

            // Brackets and colons count as separators, just like whitespace, so text such as
            // "[THICKNESS]:[5]" yields the two tokens THICKNESS and 5. Empty entries are dropped,
            // so repeated separators never create blank tokens.
            var input = data.Split(new char[] { ' ',  '\t', '\n', '\r', ']', '[', ':' }, StringSplitOptions.RemoveEmptyEntries);

            // After splitting, '?' becomes a space and '>' becomes a colon inside each token. A
            // name such as "Soft?Clay" therefore survives tokenization and comes out as "Soft
            // Clay".
            for (int i = 0; i < input.Length; i++)
            {
                input[i] = input[i].Replace("?", " ").Replace(">", ":");
            }

            return input;
        }

        /// <summary>
        /// Processes the file version
        /// </summary>
        /// <param name="input"></param>
        /// <param name="currIndex"></param>
        /// <returns></returns>
        private static bool ProcessFileVersion(string[] input, ref int currIndex)
        {
            // Moves from the keyword at index 0 to its value at index 1.
            currIndex++; //move to value
            // Only version 1 is accepted. An unparsable value becomes 0 through ParseAsDouble, so
            // it also fails.
            return ParseAsDouble(input[currIndex]) == 1.0;
        }


        /// <summary>
        /// Parses the input to an int. Returns 0 on TryParse failure.
        /// </summary>
        /// <param name="input">Input to parse.</param>
        /// <returns>Parsed integer value.</returns>
        private static int ParseAsInt(string input)
        {
            // Uses the current culture and default integer style. The layer and point counts
            // elsewhere use int.Parse, which throws instead of returning 0.
            if(int.TryParse(input, out var intVal))
            {
                return intVal;
            }
            return 0;
        }

        /// <summary>
        /// Parses the input to a double. Returns 0 on TryParse failure.
        /// </summary>
        /// <param name="input">Input to parse.</param>
        /// <returns>Parsed double value.</returns>
        private static double ParseAsDouble(string input)
        {
            // Invariant culture keeps '.' as the decimal point whatever the machine locale.
            // AllowThousands also accepts commas, so "1,000.5" parses as 1000.5. A null input
            // fails TryParse and returns 0, which LoadRandomizationSettings relies on for missing
            // XML elements.
            if (double.TryParse(input, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var dblVal))
            {
                return dblVal;
            }
            return 0;
        }

        /// <summary>
        /// Returns defaultVal for null or for any text other than a case-insensitive "true" or
        /// "false".
        /// </summary>
        private static bool ParseAsBool(string input, bool defaultVal)
        {
            if (bool.TryParse(input, out var boolVal))
                return boolVal;

            return defaultVal;
        }


        /// <summary>
        /// Processes the analysis domain
        /// </summary>
        /// <param name="input"></param>
        /// <param name="currIndex"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private static bool ProcessAnalysisDomain(string[] input, ref int currIndex, DeepSoilFile.Model model)
        {
            // On success the cursor ends on the last value of the domain block. That block has a
            // different number of tokens for each domain, so the cursor position is the only thing
            // that tells the next step where it begins.
            var settings = model.projectSettings;

            currIndex++; //move past 'DOMAIN'
            currIndex++; //move to value
            // Matching is case-insensitive through ToUpper. Any domain other than the four listed
            // makes the load fail.
            switch (input[currIndex].ToUpper())
            {
                case "FREQUENCY":
                    settings.solutionType = eSolutionType.FrequencyDomain;

                    // Plain FREQUENCY is a frequency-domain run without deconvolution.
                    // DECONVOLUTION uses the same solution type with this flag set to true.
                    settings.bedrockOutputDeconvolution = false;
                    break;
                case "TIME+FREQUENCY":
                case "TIME":
                    settings.solutionType = eSolutionType.TimeDomain;

                    // TIME and TIME+FREQUENCY share a case, and the suffix tells them apart. Only
                    // the combined form is followed by three keyword/value pairs for iterations,
                    // complex modulus formulation and the effective strain ratio.
                    if (input[currIndex].EndsWith("+FREQUENCY", StringComparison.OrdinalIgnoreCase))
                    {
                        settings.equivalentLinear = true;
                        settings.bedrockOutputDeconvolution = false;

                        currIndex++; //NUMBER_OF_ITERATIONS
                        currIndex++;

                        settings.numIterations = ParseAsInt(input[currIndex]);

                        currIndex++; //COMPLEX_SHEAR_MODULUS
                        currIndex++;

                        settings.complexShearModulusFormulation = GetComplexShearModulusType(input[currIndex]);

                        //RATIO_EFFECTIVE_TO_MAXIUMUM_STRAIN
                        currIndex++;
                        currIndex++;

                        settings.effShearStrainRatio = ParseAsDouble(input[currIndex]);
                    }
                    else
                    {
                        // Plain TIME sets no iteration or modulus fields and consumes no further
                        // tokens.
                        settings.equivalentLinear = true; //Just defaulting to this. 
                    }
                    break;
                case "DECONVOLUTION":
                    // Reads two 1-based layer indices, each as a keyword/value pair. Unparsable
                    // values become 0 through ParseAsInt.
                    settings.solutionType = eSolutionType.FrequencyDomain;

                    settings.bedrockOutputDeconvolution = true;

                    currIndex++; //INPUT_LAYER
                    currIndex++;
                    settings.DeconInputLayerIndex = ParseAsInt(input[currIndex]);

                    currIndex++; //OUTPUT_LAYER
                    currIndex++;
                    // After the output layer, the next token is only peeked. If it is
                    // DECON_OUT_TYPE, its value is read. Otherwise nothing more is consumed and
                    // the output type defaults to Outcrop.
                    settings.DeconOutputLayerIndex = ParseAsInt(input[currIndex]);

                    //Make sure this line is the right line
                    if (String.Equals(input[currIndex + 1], "DECON_OUT_TYPE", StringComparison.OrdinalIgnoreCase))
                    {
                        currIndex++; //DECON_OUT_TYPE
                        currIndex++;
                        settings.deconvolutionOutputType = GetDeconOutputType(input[currIndex]);
                    }
                    else
                        settings.deconvolutionOutputType = eDeconvolutionOutputType.Outcrop;
                    break;
                default:
                    // Returning false here makes LoadSavedProfile stop and return false, without
                    // throwing.
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the three legacy names case-insensitively. Any other name throws an
        /// ArgumentException, so callers outside LoadSavedProfile's catch must handle that
        /// themselves.
        /// </summary>
        public static eComplexShearModulusFormulation GetComplexShearModulusType(string type)
        {
            switch (type.ToUpper())
            {
                case "SHAKE_FI":
                    return eComplexShearModulusFormulation.FREQUENCY_INDEPENDENT;
                case "SHAKE_FD":
                    return eComplexShearModulusFormulation.FREQUENCY_DEPENDENT;
                case "KRAMER":
                    return eComplexShearModulusFormulation.SIMPLIFIED;
                default:
                    throw new ArgumentException("Complex modulus type not supported.");
            }
        }

        /// <summary>
        /// Case-insensitive, and throws on anything other than WITHIN or OUTCROP. It is only called
        /// when the DECON_OUT_TYPE keyword was found.
        /// </summary>
        public static eDeconvolutionOutputType GetDeconOutputType(string type)
        {
            switch (type.ToUpper())
            {
                case "WITHIN":
                    return eDeconvolutionOutputType.Within;
                case "OUTCROP":
                    return eDeconvolutionOutputType.Outcrop;
                default:
                    throw new ArgumentException("Deconvolution output type not supported.");
            }
        }


        /// <summary>
        /// Sets analysisMode, generateExcessPWP and, for the pore-pressure variant, the dissipation
        /// and boundary drainage flags. ProcessLayerNonlinearProperties later uses
        /// generateExcessPWP to decide whether each layer has a pore-pressure block.
        /// </summary>
        private static bool ProcessAnalysisType(string[] input, ref int currIndex, DeepSoilFile.Model model)
        {
            var settings = model.projectSettings;

            currIndex++; //move past 'TYPE'
            currIndex++; //move to value
            switch (input[currIndex].ToUpper())
            {
                case "LINEAR":
                case "EQUIVALENT_LINEAR":
                    settings.generateExcessPWP = false;
                    // The case label was matched in upper case, so the original token is compared
                    // again, ignoring case, to tell the two linear modes apart. Only the
                    // equivalent-linear mode forces the Masing formulation.
                    settings.analysisMode = input[currIndex].Equals("EQUIVALENT_LINEAR", StringComparison.OrdinalIgnoreCase) ? eAnalysisMode.EquivalentLinear : eAnalysisMode.Linear;
                    if (settings.analysisMode == eAnalysisMode.EquivalentLinear)
                        settings.hystereticFormulation = eHystereticFormulation.Masing;
                    break;
                case "NONLINEAR":
                    //This option doesn't have the boundary conditions, use the defaults
                    settings.hystereticFormulation = eHystereticFormulation.Masing;
                    // Plain NONLINEAR consumes no extra tokens, so the boundary fields keep
                    // whatever values the model already holds.
                    settings.generateExcessPWP = false;
                    settings.analysisMode = eAnalysisMode.Nonlinear;
                    break;
                case "NONLINEAR+PWP":
                    settings.hystereticFormulation = eHystereticFormulation.Masing;
                    settings.generateExcessPWP = true;
                    settings.analysisMode = eAnalysisMode.Nonlinear;

                    currIndex++; //DISSIPATION
                    currIndex++; //this will be true or false.
                    // Only a case-insensitive "TRUE" enables dissipation. When it is off, no
                    // boundary tokens follow and the permeability flags are left untouched.
                    settings.enableDissipation = input[currIndex].Equals("TRUE", StringComparison.OrdinalIgnoreCase);
                    if (settings.enableDissipation)
                    {
                        currIndex++; //BOUNDARY
                        // Two boundary layouts are accepted. BOUNDARY is followed by one word that
                        // sets only the bottom condition, with the top forced open.
                        // TOP_BOUNDARY_PERMEABLE is followed by true/false values for the top and
                        // then the bottom. Any other token fails the load.
                        if (input[currIndex].Equals("BOUNDARY", StringComparison.OrdinalIgnoreCase))
                        {
                            currIndex++; //this will be either Permeable or not.

                            // Any word other than PERMEABLE, in any case, marks the bottom as
                            // impermeable.
                            settings.bottomProfilePermeable = input[currIndex].Equals("PERMEABLE", StringComparison.OrdinalIgnoreCase);
                            //Top is always Open
                            settings.topProfilePermeable = true;
                        }
                        else if (input[currIndex].Equals("TOP_BOUNDARY_PERMEABLE", StringComparison.OrdinalIgnoreCase))
                        {
                            currIndex++; //top boundary value
                            settings.topProfilePermeable = input[currIndex].Equals("TRUE", StringComparison.OrdinalIgnoreCase);

                            currIndex++; //BOTTOM_BOUNDARY_PERMEABLE
                            currIndex++; //bottom boundary value
                            settings.bottomProfilePermeable = input[currIndex].Equals("TRUE", StringComparison.OrdinalIgnoreCase);
                        }
                        else
                            return false;
                    }
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The value is returned rather than stored, because it only matters after units are known.
        /// LoadSavedProfile keeps it and converts moduli to velocities once ProcessUnits has run.
        /// </summary>
        private static bool ProcessShearModulusType(string[] input, ref int currIndex)
        {
            currIndex++; //SHEAR_PARAMETER
            currIndex++; //move to value
            switch (input[currIndex].ToUpper())
            {
                case "MODULUS":
                    // MODULUS means the layer "velocity" fields actually hold shear moduli, until
                    // UpdateShearWaveVelocities rewrites them.
                    return false;
                case "VELOCITY":
                    return true;
                default:
                    // An unknown shear parameter throws instead of returning false. Inside
                    // LoadSavedProfile the catch turns that into false.
                    throw new ArgumentException("Shear parameter type not supported.");
            }
        }

        /// <summary>
        /// Consumes three keyword/value pairs. Only a DISCRETE_POINTS soil type changes
        /// defaultSoilModel. NL_PARAMETERS leaves it at its existing value, which then decides
        /// whether layers are read as nonlinear models.
        /// </summary>
        private static bool ProcessFrequencyDomainInputs(string[] input, ref int currIndex, DeepSoilFile.Model model)
        {
            var settings = model.projectSettings;

            currIndex++; //COMPLEX_SHEAR_MODULUS
            currIndex++; //move to value
            settings.complexShearModulusFormulation = GetComplexShearModulusType(input[currIndex]);

            currIndex++; //RATIO_EFFECTIVE_TO_MAXIMUM_STRAIN
            currIndex++; //move to value

            settings.effShearStrainRatio = ParseAsDouble(input[currIndex]);

            currIndex++; //SOIL_TYPE
            currIndex++; //move to value
            // Any soil type other than the two listed fails the load. The complex modulus and
            // strain ratio have already been written to settings by then.
            switch (input[currIndex].ToUpper())
            {
                case "NL_PARAMETERS":
                    break;
                case "DISCRETE_POINTS":
                    settings.defaultSoilModel = eSoilModel.Points;
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads step control, time-history interpolation, the damping matrix type with its
        /// Rayleigh mode or frequency values, and the matrix update flag, in that order. Each item
        /// is a keyword/value pair except the Rayleigh values, which follow one token each with no
        /// keywords.
        /// </summary>
        private static bool ProcessTimeDomainInputs(string[] input, ref int currIndex, DeepSoilFile.Model model)
        {
            var settings = model.projectSettings;
            var dampingSettings = model.dampingSettings;

            currIndex++; //STEP_CONTROL
            currIndex++; //move to value
            // The two step-control modes are followed by different fields, so the branch decides
            // which single keyword/value pair comes next.
            switch (input[currIndex].ToUpper())
            {
                case "FLEXIBLE":
                    settings.stepControl = eStepControl.FLEXIBLE;
                    currIndex++; //MAX_NUMBER_OF_STRAIN_INCREMENT
                    currIndex++;
                    // Stored as a percent, so a file value of 0.01 becomes 1.
                    settings.maxStrainIncrement = ParseAsDouble(input[currIndex]) * 100; //to make it as percent
                    break;
                case "FIXED":
                    settings.stepControl = eStepControl.FIXED;
                    currIndex++; //NUMBER_OF_SUBINCREMENTS
                    currIndex++;
                    // Unlike ParseAsDouble, int.Parse throws on bad text. A parsed value of zero
                    // or less is clamped to 1 sub-increment.
                    settings.numSubIncrements = int.Parse(input[currIndex]);
                    if (settings.numSubIncrements <= 0)
                        settings.numSubIncrements = 1;
                    break;
                default:
                    return false;
            }

            // Only a case-insensitive LINEAR selects linear interpolation. Every other word,
            // including a misspelling, falls through to zero-padded.
            currIndex++; //TIME_HISTORY_INTERPOLATION_METHOD
            currIndex++;
            // Any value other than LINEAR is read as zero-padded.
            settings.timeHistoryInterpolationMethod = input[currIndex].Equals("LINEAR", StringComparison.OrdinalIgnoreCase) ? eTimeHistoryInterpolationMethod.LINEAR : eTimeHistoryInterpolationMethod.ZERO_PADDED;

            // The matrix type is recognized by prefix: FREQ_IND... or RAYLEIGH.... For Rayleigh,
            // int.Parse reads the text after the first nine characters, so a token such as
            // RAYLEIGH_2 gives 2, and a non-numeric remainder throws.
            currIndex++; //GLOBAL_DAMPING_MATRIX_TYPE should be here
            currIndex++;
            //Check to see if it is one of three, since RAYLEIGH1, RAYLEIGH2, or RAYLEIGH4 are the options
            if (input[currIndex].StartsWith("FREQ_IND", StringComparison.OrdinalIgnoreCase))
            {
                dampingSettings.dampingMatrixType = Damping.eDampingMatrixType.FrequencyIndependent;
            }
            else if (input[currIndex].StartsWith("RAYLEIGH", StringComparison.OrdinalIgnoreCase))
            {
                // Option 1 maps to One, 2 to Two, and any other number to Four. The loop below
                // still consumes exactly optionNumber value tokens, but stores only the first four
                // into modeFreq1..modeFreq4.
                dampingSettings.dampingMatrixType = Damping.eDampingMatrixType.RayleighDamping;

                //The 1, 2, or 4 after the enum name is the option number
                var optionNumber = int.Parse(input[currIndex].Substring(9));

                // This pair holds the word that chooses modes or frequencies. Only a
                // case-insensitive MODES selects Modes, and any other word selects Frequencies.
                currIndex++; //MODES_OR_FREQUENCY
                currIndex++;
                //Get the values
                if (optionNumber == 1)
                    dampingSettings.modeFrequencyOption = Damping.eModeFrequencyOption.One;
                else if (optionNumber == 2)
                    dampingSettings.modeFrequencyOption = Damping.eModeFrequencyOption.Two;
                else
                    dampingSettings.modeFrequencyOption = Damping.eModeFrequencyOption.Four;

                dampingSettings.rayleighDampingType = input[currIndex].Equals("MODES", StringComparison.OrdinalIgnoreCase) ? Damping.eRayleighDampingType.Modes : Damping.eRayleighDampingType.Frequencies;

                //Go through the options and add the values to the correct property
                for (int i = 1; i <= optionNumber; i++)
                {
                    // Each Rayleigh value is a bare token with no keyword, so the cursor moves
                    // once per value rather than twice.
                    currIndex++; //MODE/FREQ 1
                    if (i == 1)
                        dampingSettings.modeFreq1 = ParseAsDouble(input[currIndex]);
                    else if (i == 2)
                        dampingSettings.modeFreq2 = ParseAsDouble(input[currIndex]);
                    else if (i == 3)
                        dampingSettings.modeFreq3 = ParseAsDouble(input[currIndex]);
                    else if (i == 4)
                        dampingSettings.modeFreq4 = ParseAsDouble(input[currIndex]);
                }
            }
            else
                return false;

            // Only a case-insensitive TRUE selects Update. Any other value leaves the damping
            // matrix fixed.
            currIndex++; //UPDATE_DAMPING_MATRIX
            currIndex++;
            dampingSettings.matrixUpdateOption = input[currIndex].Equals("TRUE", StringComparison.OrdinalIgnoreCase) ? Damping.eMatrixUpdateOption.Update : Damping.eMatrixUpdateOption.DoNotUpdate;

            return true;
        }

        /// <summary>
        /// First appends numLayers fresh layers to profileList[0], then reads the water-table layer
        /// number, then reads one block per layer. Blocks are placed by the 1-based LAYER_NUMBER
        /// inside them, not by their order in the file.
        /// </summary>
        private static bool ProcessLayers(string[] input, ref int currIndex, DeepSoilFile.Model model)
        {
            currIndex++; //NUMBER_OF_LAYERS
            currIndex++;
            // int.Parse throws on a non-integer count. A count of zero adds no layers and reads no
            // blocks, but the water table pair is still consumed.
            var numLayers = int.Parse(input[currIndex]);

            var settings = model.projectSettings;
            // Always fills the first profile in profileList. The list must already contain one, or
            // indexing throws and the load returns false.
            var profile = model.profileList[0];

            var soilLayers = profile.soilLayers;
            for (int i = 1; i <= numLayers; i++)
            {
                // The starting soilModel is Points only for an equivalent-linear run with
                // discrete-point data. Otherwise it starts as Linear, and the MKZ, GQ, Yee and
                // user parsers below replace it with the model named in the file.
                var layer = new DeepSoilFile.SoilLayer()
                {
                    soilModel = settings.analysisMode == eAnalysisMode.EquivalentLinear && settings.defaultSoilModel == eSoilModel.Points ? eSoilModel.Points : eSoilModel.Linear,
                    reductionFactorFormulation = eReductionFactorFormulation.None,
                    ReferenceCurve = new ReferenceCurve() { N = 10, OCR = 1, Frequency = 1, PI = 0, curveDynamics = new List<SoilLayerDynamics>() },
                    soilLayerDynamics = new List<SoilLayerDynamics>(),
                    DiscretePointsData = new List<DiscretePoint>(),
                    output = new LayerOutput()
                };

                soilLayers.Add(layer);
            }

            // Zero means no water table. Otherwise the value is the 1-based number of the layer
            // whose top carries the water table.
            int waterLayer = 0;

            currIndex++; //WATER_TABLE
            currIndex++;
            waterLayer = int.Parse(input[currIndex]);

            //LAYER_NUMBER
            for (int i = 0; i < soilLayers.Count; i++)
            {
                currIndex++; //LAYER_NUMBER
                currIndex++;
                // Converts the file's 1-based number to a list index. A number of 0, or one above
                // the layer count, throws, which makes the load return false.
                var layerNumber = int.Parse(input[currIndex]) - 1;

                var layer = soilLayers[layerNumber];

                layer.Index1Based = layerNumber + 1;
                // With waterLayer 3, only the layer whose file number is 3 (list index 2) gets
                // waterTableAtTop set to true.
                layer.waterTableAtTop = (waterLayer != 0) && (layerNumber == waterLayer - 1);

                currIndex++; //THICKNESS
                currIndex++;
                layer.Thickness = ParseAsDouble(input[currIndex]);

                currIndex++; //UNIT_DENSITY
                currIndex++;
                layer.UnitWeight = ParseAsDouble(input[currIndex]);

                currIndex++; //SHEAR_WAVE_VELOCITY
                currIndex++;
                layer.ShearWaveVelocity = ParseAsDouble(input[currIndex]);

                // defaultSoilModel was set before this loop by the domain inputs. MKZ and GQ
                // layers also overwrite it as they are read, which moves later layers off the
                // Points path.
                if (settings.defaultSoilModel == eSoilModel.Points)
                {
                    if (!ProcessLayerDynamicPoints(input, ref currIndex, layer)) return false;
                }
                else
                {
                    if (!ProcessLayerNonlinearProperties(input, ref currIndex, layer, model)) return false;
                }

                // One layer with a modulus reduction formulation is enough to switch the whole
                // project to non-Masing. Later layers with None never switch it back.
                if (layer.reductionFactorFormulation != eReductionFactorFormulation.None)
                    settings.hystereticFormulation = eHystereticFormulation.NonMasing;

                currIndex++; //WANT_SPECTRA
                currIndex++;
                // Each layer's TRUE or false output flag is what
                // SetLayerOutputSettingFromLayerFlags later counts.
                layer.wantResultOutput = input[currIndex].Equals("TRUE", StringComparison.OrdinalIgnoreCase);
            }

            //Process the water table options
            if (waterLayer != 0)
            {
                // Only runs when a water layer was given. It stays false when the number matched
                // no layer, for example 7 in a 5-layer profile.
                settings.applyWaterTable = soilLayers.Any(layer => layer.waterTableAtTop);
            }

            return true;
        }

        /// <summary>
        /// Reads a point count and then three blocks headed STRAIN, MODULUS or DAMPING, which can
        /// come in any order. Each block holds count bare values. The three arrays are then zipped
        /// into DiscretePoint rows.
        /// </summary>
        private static bool ProcessLayerDynamicPoints(string[] input, ref int currIndex, DeepSoilFile.SoilLayer layer)
        {
            currIndex++; //NUMBER_OF_DR_POINTS
            currIndex++;
            var numDRPoints = int.Parse(input[currIndex]);

            // All three arrays share the single count. A type that appears twice overwrites its
            // earlier values and leaves the missing type's array at zeros.
            var strainData = new double[numDRPoints];
            var gGmaxData = new double[numDRPoints];
            var dampingData = new double[numDRPoints];

            //3 times, because there are values for strain, modulus, and damping
            for (int i = 1; i <= 3; i++)
            {
                currIndex++; //TYPE (should be the next value
                currIndex++;
                // Any header other than the three names fails the load partway. The points for
                // this layer are not stored in that case.
                switch (input[currIndex].ToUpper())
                {
                    case "STRAIN":
                        {
                            //DR_POINT
                            for (int j = 0; j < strainData.Length; j++)
                            {
                                currIndex++;
                                // Strain becomes a percent: 0.0001 in the file becomes 0.01.
                                strainData[j] = ParseAsDouble(input[currIndex]) * 100; //This makes it percent
                            }
                        }
                        break;
                    case "MODULUS":
                        {
                            for (int j = 0; j < gGmaxData.Length; j++)
                            {
                                currIndex++;
                                gGmaxData[j] = ParseAsDouble(input[currIndex]);
                            }
                        }
                        break;
                    case "DAMPING":
                        {
                            for (int j = 0; j < dampingData.Length; j++)
                            {
                                currIndex++;
                                // Damping becomes a percent, and the first damping value also
                                // becomes DMin. With a count of zero, dampingData[0] throws and
                                // the load returns false.
                                dampingData[j] = ParseAsDouble(input[currIndex]) * 100; //This makes it percent
                            }

                            //Set the Dmin to the first one
                            layer.DMin = dampingData[0];
                        }
                        break;
                    default:
                        return false;
                }
            }

            //Create the data table and add it to the discrete data
            layer.DiscretePointsData = new List<DiscretePoint>();
            // Replaces any list the layer already had, so the points read here are the layer's
            // only discrete data.
            for (int i = 0; i < strainData.Length; i++)
            {
                layer.DiscretePointsData.Add(new DiscretePoint() { Strain = strainData[i], Ggmax = gGmaxData[i], Damping = dampingData[i] });
            }

            return true;
        }

        /// <summary>
        /// Reads DMin, then a model-name token that picks which parameter block follows. A
        /// pore-pressure block comes after it only when the analysis type enabled excess pore
        /// pressure.
        /// </summary>
        private static bool ProcessLayerNonlinearProperties(string[] input, ref int currIndex, DeepSoilFile.SoilLayer layer, DeepSoilFile.Model model)
        {
            var settings = model.projectSettings;

            currIndex++; //DMIN
            currIndex++;
            // Stored as a percent: 0.005 becomes 0.5.
            layer.DMin = ParseAsDouble(input[currIndex]) * 100;

            currIndex++; //model type
            currIndex++;
            // LINEAR consumes no further tokens. An unrecognized model name fails the load.
            switch (input[currIndex].ToUpper())
            {
                case "MKZ":
                    if (!ProcessMKZModel(input, ref currIndex, layer, model)) return false;
                    break;
                case "GQ":
                    if (!ProcessGQModel(input, ref currIndex, layer, model)) return false;
                    break;
                case "YEE":
                    if (!ProcessYeeModel(input, ref currIndex, layer, model)) return false;
                    break;
                case "LINEAR":
                    layer.soilModel = eSoilModel.Linear;
                    break;
                case "USER":
                case "USER_PYTHON":
                    // USER and USER_PYTHON share one parser. The flag tells it whether an extra
                    // file-path keyword/value pair is present.
                    if (!ProcessUserModel(input, ref currIndex, layer, input[currIndex].Equals("USER_PYTHON", StringComparison.OrdinalIgnoreCase))) return false;
                    break;
                default:
                    return false;
            }

            // Must come after the model block, because the pore-pressure fields follow the model's
            // parameters and correction method directly in the token stream.
            if (settings.generateExcessPWP)
            {
                if (!ProcessPorewaterPressureModel(input, ref currIndex, layer, model)) return false;
            }

            return true;
        }

        /// <summary>
        /// Reads six keyword/value pairs for reference strain, reference stress, beta, S, b and d.
        /// A correction-method pair follows, with two or three extra P values depending on the
        /// method.
        /// </summary>
        private static bool ProcessMKZModel(string[] input, ref int currIndex, DeepSoilFile.SoilLayer layer, DeepSoilFile.Model model)
        {
            var settings = model.projectSettings;

            layer.soilModel = eSoilModel.MKZ;
            // Also overwrites the project default, so later layers in ProcessLayers no longer
            // qualify for the Points path.
            settings.defaultSoilModel = eSoilModel.MKZ;

            currIndex++; //REFERENCE_STRAIN
            currIndex++;
            // Reference strain is converted to a percent. The other five parameters are stored as
            // read.
            layer.ReferenceStrain = ParseAsDouble(input[currIndex]) * 100; //Make it percent

            currIndex++; //REFERENCE_STRESS
            currIndex++;
            layer.ReferenceStress = ParseAsDouble(input[currIndex]);

            currIndex++; //BETA
            currIndex++;
            layer.Beta = ParseAsDouble(input[currIndex]);

            currIndex++; //S
            currIndex++;
            layer.S = ParseAsDouble(input[currIndex]);

            currIndex++; //B
            currIndex++;
            layer.b = ParseAsDouble(input[currIndex]);

            currIndex++; //D
            currIndex++;
            layer.d = ParseAsDouble(input[currIndex]);

            //These next lines are the correction methods
            currIndex++;
            currIndex++;
            // The same NONE/UIUC/DARENDELI tail appears in the GQ and Yee parsers. UIUC reads P1
            // to P3, DARENDELI reads P1 and P2, and any other word fails the load.
            switch (input[currIndex].ToUpper())
            {
                case "NONE":
                    layer.reductionFactorFormulation = eReductionFactorFormulation.None;
                    break;
                case "UIUC":
                    layer.reductionFactorFormulation = eReductionFactorFormulation.MRDF_UIUC;
                    currIndex++; //P1
                    currIndex++;
                    layer.P1 = ParseAsDouble(input[currIndex]);
                    currIndex++; //P2
                    currIndex++;
                    layer.P2 = ParseAsDouble(input[currIndex]);
                    currIndex++; //P3
                    currIndex++;
                    layer.P3 = ParseAsDouble(input[currIndex]);
                    break;
                case "DARENDELI":
                    layer.reductionFactorFormulation = eReductionFactorFormulation.MRDF_Darendeli;
                    currIndex++; //P1
                    currIndex++;
                    layer.P1 = ParseAsDouble(input[currIndex]);
                    currIndex++; //P2
                    currIndex++;
                    layer.P2 = ParseAsDouble(input[currIndex]);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Values are read by position, and the keyword tokens are skipped without being checked.
        /// Only the THETA4 keyword is inspected, to detect the optional pair of extra parameters.
        /// </summary>
        private static bool ProcessGQModel(string[] input, ref int currIndex, DeepSoilFile.SoilLayer layer, DeepSoilFile.Model model)
        {
            var settings = model.projectSettings;

            layer.soilModel = eSoilModel.GQ_H;
            settings.defaultSoilModel = eSoilModel.GQ_H;

            currIndex++; //SHEAR_STRENGTH
            currIndex++;
            // Shear strength is stored as read, with no percent conversion, unlike the strain-type
            // values.
            layer.ShearStrength = ParseAsDouble(input[currIndex]);

            currIndex++; //A
            currIndex++;
            // The next three pairs fill Theta1, Theta2 and Theta3 in file order.
            layer.Theta1 = ParseAsDouble(input[currIndex]);

            currIndex++; //XO
            currIndex++;
            layer.Theta2 = ParseAsDouble(input[currIndex]);

            currIndex++; //B
            currIndex++;
            layer.Theta3 = ParseAsDouble(input[currIndex]);

            //Have to check for values 4 and 5 
            if (input[currIndex + 1].Equals("THETA4", StringComparison.OrdinalIgnoreCase))
            {
                // When THETA4 is present, the code assumes a fifth pair follows at once and stores
                // it as Theta5 without checking its keyword.
                currIndex++;
                currIndex++;
                layer.Theta4 = ParseAsDouble(input[currIndex]);

                currIndex++;
                currIndex++;
                layer.Theta5 = ParseAsDouble(input[currIndex]);
            }

            currIndex++; //ALPHA
            currIndex++;
            // The last parameter pair goes to layer.A, and the correction-method pair comes right
            // after it.
            layer.A = ParseAsDouble(input[currIndex]);

            //These next lines are the correction methods
            currIndex++;
            currIndex++;
            // Same correction-method handling as the MKZ parser: UIUC takes three P values,
            // DARENDELI two, NONE none.
            switch (input[currIndex].ToUpper())
            {
                case "NONE":
                    layer.reductionFactorFormulation = eReductionFactorFormulation.None;
                    break;
                case "UIUC":
                    layer.reductionFactorFormulation = eReductionFactorFormulation.MRDF_UIUC;
                    currIndex++; //P1
                    currIndex++;
                    layer.P1 = ParseAsDouble(input[currIndex]);
                    currIndex++; //P2
                    currIndex++;
                    layer.P2 = ParseAsDouble(input[currIndex]);
                    currIndex++; //P3
                    currIndex++;
                    layer.P3 = ParseAsDouble(input[currIndex]);
                    break;
                case "DARENDELI":
                    layer.reductionFactorFormulation = eReductionFactorFormulation.MRDF_Darendeli;
                    currIndex++; //P1
                    currIndex++;
                    layer.P1 = ParseAsDouble(input[currIndex]);
                    currIndex++; //P2
                    currIndex++;
                    layer.P2 = ParseAsDouble(input[currIndex]);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads four keyword/value pairs and the shared correction-method tail. Unlike MKZ and GQ,
        /// it leaves defaultSoilModel unchanged.
        /// </summary>
        private static bool ProcessYeeModel(string[] input, ref int currIndex, DeepSoilFile.SoilLayer layer, DeepSoilFile.Model model)
        {
            // Only this layer's model is set. The project default stays whatever earlier steps
            // assigned.
            layer.soilModel = eSoilModel.Yee;

            currIndex++; //REFERENCE_STRAIN
            currIndex++;
            layer.ReferenceStrain = ParseAsDouble(input[currIndex]) * 100; //This makes it percent

            currIndex++; //S
            currIndex++;
            layer.S = ParseAsDouble(input[currIndex]);

            currIndex++; //GAMA1
            currIndex++;
            // gamma1 is converted to a percent, like the reference strain above.
            layer.gamma1 = ParseAsDouble(input[currIndex]) * 100; //make it percent

            currIndex++; //SHEAR_STRENGTH
            currIndex++;
            layer.ShearStrength = ParseAsDouble(input[currIndex]);


            //These next lines are the correction methods
            currIndex++;
            currIndex++;
            // Same three correction methods as the other nonlinear models, and the same number of
            // P values each.
            switch (input[currIndex].ToUpper())
            {
                case "NONE":
                    layer.reductionFactorFormulation = eReductionFactorFormulation.None;
                    break;
                case "UIUC":
                    layer.reductionFactorFormulation = eReductionFactorFormulation.MRDF_UIUC;
                    currIndex++; //P1
                    currIndex++;
                    layer.P1 = ParseAsDouble(input[currIndex]);
                    currIndex++; //P2
                    currIndex++;
                    layer.P2 = ParseAsDouble(input[currIndex]);
                    currIndex++; //P3
                    currIndex++;
                    layer.P3 = ParseAsDouble(input[currIndex]);
                    break;
                case "DARENDELI":
                    layer.reductionFactorFormulation = eReductionFactorFormulation.MRDF_Darendeli;
                    currIndex++; //P1
                    currIndex++;
                    layer.P1 = ParseAsDouble(input[currIndex]);
                    currIndex++; //P2
                    currIndex++;
                    layer.P2 = ParseAsDouble(input[currIndex]);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The layer is given the GQ_H model. The file name, the optional path and the listed
        /// parameters are stepped over without being stored, so the cursor ends on the last
        /// parameter token.
        /// </summary>
        private static bool ProcessUserModel(string[] input, ref int currIndex, DeepSoilFile.SoilLayer layer, bool isPython)
        {
            // Note that this parser never reads a reduction formulation.
            // reductionFactorFormulation keeps the None set when the layer was created.
            layer.soilModel = eSoilModel.GQ_H;

            //DR_FILE
            currIndex++;
            currIndex++;

            // The Python variant has one more keyword/value pair before the input count.
            if (isPython)
            {
                //PATH_FILE
                currIndex++;
                currIndex++;
            }

            currIndex++; //NUMBER_INPUTS
            currIndex++;

            // Each parameter is a single bare token, so the loop moves the cursor once per input.
            // A count of zero or less consumes nothing more.
            var numInputs = int.Parse(input[currIndex]);
            for (int i = 1; i <= numInputs; i++)
            {
                //PARAMETER
                currIndex++;
            }

            return true;
        }


        /// <summary>
        /// Reads a model code, then the maximum ru, then, when dissipation is on, Cv and an
        /// optional Cv exponent. After that come the parameters for the chosen model: 6 for S_VD, 7
        /// for C_M, 4 for S_GMP, 3 for S_BD and 5 for G_PA.
        /// </summary>
        private static bool ProcessPorewaterPressureModel(string[] input, ref int currIndex, DeepSoilFile.SoilLayer layer, DeepSoilFile.Model model)
        {
            var settings = model.projectSettings;

            currIndex++; //PWP_MODEL
            currIndex++;
            // Case-insensitive code lookup. An unknown code fails the load before any later field
            // is read.
            switch (input[currIndex].ToUpper())
            {
                //TVP/VD
                case "S_VD":
                    layer.pwpModel = ePWPModel.Sand_Vucetic_Dobry;
                    break;
                //Carstensen/MKZ_M
                case "C_M":
                    layer.pwpModel = ePWPModel.Clay_Matasovic;
                    break;
                //GMP/MKZ_M
                case "S_GMP":
                    layer.pwpModel = ePWPModel.Sand_GMP;
                    break;
                //DISP/VD
                case "S_BD":
                    layer.pwpModel = ePWPModel.General_Berrill_Davis;
                    break;
                //PA/MKZ_M
                case "G_PA":
                    layer.pwpModel = ePWPModel.Sand_Park_Ahn;
                    break;
                default:
                    return false;
            }

            currIndex++; //MAXIMUM_RU
            currIndex++;
            // Stored as read, with no percent conversion.
            layer.MaxRu = ParseAsDouble(input[currIndex]);

            // Cv fields exist in the file only when the analysis type turned dissipation on.
            // Otherwise both are set to 0 and no tokens are consumed.
            if (settings.enableDissipation)
            {
                currIndex++; //CV
                currIndex++;
                layer.Cv = ParseAsDouble(input[currIndex]);

                // The length check stops the peek at currIndex + 1 from throwing at the end of the
                // array. A missing exponent is set to 0.
                if ((currIndex + 1 < input.Length) && input[currIndex + 1].Equals("CV_EXPONENT", StringComparison.OrdinalIgnoreCase))
                {
                    currIndex++; //CV_EXPONENT
                    currIndex++;
                    layer.Cv_Exponent = ParseAsDouble(input[currIndex]);
                }
                else
                    layer.Cv_Exponent = 0; //Off by default
            }
            else
            {
                layer.Cv = 0;
                layer.Cv_Exponent = 0;
            }

            // The ePWPModel value just assigned decides which fixed list of keyword/value pairs
            // follows. Every parameter is stored unscaled.
            if (layer.pwpModel == ePWPModel.Sand_Vucetic_Dobry)
            {
                currIndex++; //PARAMETER_f
                currIndex++;
                layer.pwp_f = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_p
                currIndex++;
                layer.pwp_p = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_F
                currIndex++;
                layer.pwp_F = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_s
                currIndex++;
                layer.pwp_s = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_GAMA_TVP
                currIndex++;
                layer.pwp_gamma_tvp = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_v
                currIndex++;
                layer.pwp_v = ParseAsDouble(input[currIndex]);
            }
            else if (layer.pwpModel == ePWPModel.Clay_Matasovic)
            {
                currIndex++; //PARAMETER_s
                currIndex++;
                layer.pwp_s = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_r
                currIndex++;
                layer.pwp_r = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_A
                currIndex++;
                layer.pwp_A = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_B
                currIndex++;
                layer.pwp_B = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_C
                currIndex++;
                layer.pwp_C = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_D
                currIndex++;
                layer.pwp_D = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_GAMA_TVP
                currIndex++;
                layer.pwp_gamma_tvp = ParseAsDouble(input[currIndex]);
            }
            else if (layer.pwpModel == ePWPModel.Sand_GMP)
            {
                // S_GMP's four pairs are alpha, relative density, fines content and v.
                currIndex++; //PARAMETER_a
                currIndex++;
                layer.pwp_alpha = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_Dr
                currIndex++;
                layer.pwp_D_r = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_Fc
                currIndex++;
                layer.pwp_FC = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_v
                currIndex++;
                layer.pwp_v = ParseAsDouble(input[currIndex]);
            }
            else if (layer.pwpModel == ePWPModel.General_Berrill_Davis)
            {
                // S_BD's three pairs are alpha, beta and v.
                currIndex++; //PARAMETER_a
                currIndex++;
                layer.pwp_alpha = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_b
                currIndex++;
                layer.pwp_beta = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_v
                currIndex++;
                layer.pwp_v = ParseAsDouble(input[currIndex]);
            }
            else if (layer.pwpModel == ePWPModel.Sand_Park_Ahn)
            {
                // G_PA's five pairs are alpha, beta, D_ru, CSRt and v.
                currIndex++; //PARAMETER_a
                currIndex++;
                layer.pwp_alpha = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_b
                currIndex++;
                layer.pwp_beta = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_Dru
                currIndex++;
                layer.pwp_D_ru = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_CSRt
                currIndex++;
                layer.pwp_CSRt = ParseAsDouble(input[currIndex]);

                currIndex++; //PARAMETER_v
                currIndex++;
                layer.pwp_v = ParseAsDouble(input[currIndex]);
            }

            return true;
        }

        /// <summary>
        /// Reads an optional LAYER output block and the bedrock boundary type. For an elastic
        /// half-space it then reads unit weight, velocity and damping, and finally an optional CV
        /// pair.
        /// </summary>
        private static bool ProcessBedrock(string[] input, ref int currIndex, DeepSoilFile.Model model)
        {
            var settings = model.projectSettings;
            var bedrock = model.profileList[0].bedrockLayer;

            currIndex++; //next line should be OUTWORD_WAVES_AT_BEDROCK
            // The cursor is moved onto the next token before this test. If that token is LAYER,
            // the value sits three tokens further on. If it is not, the token is treated as the
            // bedrock boundary keyword, and the value is read from the following token.
            if (input[currIndex].Equals("LAYER", StringComparison.OrdinalIgnoreCase)) //it doesn't have to be here
            {
                currIndex++;
                currIndex++;
                currIndex++;

                //if it wasn't all, then only the bedrock is output
                settings.layerOutputSetting = input[currIndex].Equals("TRUE", StringComparison.OrdinalIgnoreCase) ? eLayerOutputSetting.ALL_LAYERS : eLayerOutputSetting.SPECIFIC_LAYERS;

                // After the optional block, the cursor rests on the bedrock boundary keyword,
                // matching the no-LAYER case.
                currIndex++; //BEDROCK_BOUNDARY
            }

            //Process the bedrock layer
            currIndex++; //move to value
            // RIGID reads no properties, so the bedrock's unit weight, velocity and damping keep
            // their existing values.
            switch (input[currIndex].ToUpper())
            {
                case "ELASTIC":
                    bedrock.ElasticHalfSpace = true;

                    currIndex++; //BEDROCK_UNIT_WEIGHT
                    currIndex++;
                    bedrock.UnitWeight = ParseAsDouble(input[currIndex]);

                    currIndex++; //BEDROCK_SHEAR_WAVE_VELOCITY
                    currIndex++;
                    bedrock.ShearWaveVelocity = ParseAsDouble(input[currIndex]);

                    currIndex++; //BEDROCK_DAMPING
                    currIndex++;
                    // Damping is stored as a percent: 0.02 becomes 2.
                    bedrock.DampingRatio = ParseAsDouble(input[currIndex]) * 100;
                    break;
                case "RIGID":
                    bedrock.ElasticHalfSpace = false;
                    break;
                default:
                    return false;
            }

            // Peeks ahead with a bounds check. Only a CV token switches UseLastLayerCV on and
            // reads HalfspaceCV. Otherwise nothing is consumed.
            if ((currIndex + 1 < input.Length) && input[currIndex + 1].Equals("CV", StringComparison.OrdinalIgnoreCase))
            {
                bedrock.UseLastLayerCV = true;

                currIndex++; //CV
                currIndex++;
                bedrock.HalfspaceCV = ParseAsDouble(input[currIndex]);
            }
            else
                bedrock.UseLastLayerCV = false; //We're defaulting to false

            return true;
        }

        /// <summary>
        /// Checks the method name and moves past the spectrum fields without storing any of them.
        /// The cursor ends on the value of the last pair.
        /// </summary>
        private static bool ProcessResponseSpectrum(string[] input, ref int currIndex, DeepSoilFile.Model model)
        {
            var settings = model.projectSettings;

            currIndex++; //RESPONSE_SPECTRUM_METHOD
            currIndex++;
            // Four method names need no extra tokens, FREQUENCY_GENERIC carries a list, and any
            // other name fails the load.
            switch(input[currIndex].ToUpper())
            {
                case "DUHAMEL":
                case "NEWMARK":
                case "FREQUENCY":
                case "FREQUENCY_NGA":
                    break;
                case "FREQUENCY_GENERIC":
                    {
                        //Skip the frequency values in the response spectrum

                        currIndex++;
                        currIndex++;
                        // A count pair followed by that many bare frequency tokens, each consumed
                        // without being kept.
                        var numFrequencies = int.Parse(input[currIndex]);

                        for(int n = 1; n <= numFrequencies; n++)
                        {
                            currIndex++; //FREQUENCY
                        }
                    }
                    break;
                default:
                    return false;
            }

            // Steps over one more keyword/value pair so that the cursor ends on its value.
            currIndex++; //IS_RESPONSE_SPECTRA_COMPUTED_BELOW
            currIndex++;

            return true;
        }

        /// <summary>
        /// Skips forward over any tokens until it finds UNITS, ignoring case. With no UNITS token,
        /// indexing runs past the array and throws, so the load returns false.
        /// </summary>
        private static void ProcessUnits(string[] input, ref int currIndex, DeepSoilFile.Model model)
        {
            //These are out of order in the file, so using a while loop to find them
            while (!input[currIndex].Equals("UNITS", StringComparison.OrdinalIgnoreCase))
                currIndex++;

            // Only METRIC, ignoring case, sets isMetric. Any other word is read as English units.
            currIndex++; //METRIC or ENGLISH
            // isMetric must be set before LoadSavedProfile calls GetGravity for the velocity
            // conversion.
            model.projectSettings.units.isMetric = input[currIndex].Equals("METRIC", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Updates the shear wave velocities. Only called when a file uses shear modulus and needs to be converted to shear wave velocities 
        /// </summary>
        /// <param name="model"></param>
        /// <param name="gravity"></param>
        private static void UpdateShearWaveVelocities(DeepSoilFile.Model model, double gravity)
        {
            // Treats each stored velocity field as a shear modulus G and computes sqrt(G /
            // unitWeight * g). For example, G = 100000 and unit weight 20 with g = 9.81 gives
            // sqrt(49050), about 221.5. A zero unit weight yields infinity or NaN instead of
            // throwing.
            foreach (var layer in model.profileList[0].soilLayers)
            {
                layer.ShearWaveVelocity = Math.Sqrt(layer.ShearWaveVelocity / layer.UnitWeight * gravity);
            }

            // A rigid bedrock's velocity is left as it is. Only an elastic half-space has a
            // modulus that needs converting.
            if (model.profileList[0].bedrockLayer.ElasticHalfSpace)
            {
                var layer = model.profileList[0].bedrockLayer;
                layer.ShearWaveVelocity = Math.Sqrt(layer.ShearWaveVelocity / layer.UnitWeight * gravity);
            }
        }

        /// <summary>
        /// Processes the layer names.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="currIndex"></param>
        /// <param name="model"></param>
        private static void ProcessLayerNames(string[] input, ref int currIndex, DeepSoilFile.Model model)
        {
            // Reads a count and then one entry per name, each made of a LAYER_NUMBER keyword, a
            // number and a name token. A count of zero or less reads nothing more.
            currIndex++; //NUMBER_OF_LAYER_NAMES
            currIndex++;
            var numLayerNames = int.Parse(input[currIndex]);

            if(numLayerNames > 0)
            {
                for (int i = 1; i <= numLayerNames; i++)
                {
                    currIndex++; //LAYER_NUMBER
                    currIndex++;

                    // The cursor is a ref parameter, which a lambda cannot capture, so the index
                    // of the number token is copied into a local first.
                    var layerNumberIndex = currIndex;

                    try
                    {
                        // The name is the token after the layer number, and '?' placeholders have
                        // already become spaces in PreprocessInput. A number matching no
                        // Index1Based makes First throw, and that entry is simply left unnamed.
                        model.profileList[0].soilLayers.First(x => x.Index1Based == int.Parse(input[layerNumberIndex])).Name = input[currIndex + 1];
                    }
                    catch (Exception)
                    {
                        //We shouldn't get these, but just in case (some form of corruption?), just continue and don't set a name
                    }

                    // Consumes the name token just read, so the next entry starts on its own
                    // keyword.
                    currIndex++; //SUBSTRATA_LOCATION
                }
            }
        }

        /// <summary>
        /// Read the RSMeanProfile layer values.
        /// Returns true if it was successful and false if an error occurred.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="currIndex"></param>
        /// <param name="model"></param>
        /// <param name="Layers"></param>
        /// <returns></returns>
        private static bool ProcessMeanProfile(string[] input, ref int currIndex, DeepSoilFile.Model model, IList<DeepSoilFile.SoilLayer> Layers)
        {
            // Rebuilds Layers from profileList[0] and then overlays the mean values: first a
            // section of shear-velocity entries, then a section of shear-strength entries. The
            // only return is true, so every failure reaches the caller as an exception.
            var settings = model.projectSettings;

            // The target list is cleared first, so any earlier mean-profile layers are dropped
            // before the copies are added.
            Layers.Clear();

            currIndex++; //SHEAR_WAVE_VELOCITY
            currIndex++;
            var avgVelocityLayers = int.Parse(input[currIndex]);

            // Builds one fresh layer per primary layer, giving each new empty lists and then
            // copying properties from the matching primary layer.
            for (int i = 0; i < model.profileList[0].soilLayers.Count; i++)
            {
                var layer = new DeepSoilFile.SoilLayer()
                {
                    ReferenceCurve = new ReferenceCurve() { N = 10, OCR = 1, Frequency = 1, PI = 0, curveDynamics = new List<SoilLayerDynamics>() },
                    soilLayerDynamics = new List<SoilLayerDynamics>(),
                    DiscretePointsData = new List<DiscretePoint>(),
                    output = new LayerOutput()
                };

                layer.CopyProperties(model.profileList[0].soilLayers[i]);
                Layers.Add(layer);
            }

            //For this just read the shear wave velocity value
            for (int i = 1; i <= avgVelocityLayers; i++)
            {
                currIndex++; //LAYER_NUMBER
                currIndex++;

                var layerNumber = int.Parse(input[currIndex]);


                // Entries are matched by Index1Based, not by position. First throws if no copied
                // layer carries the number, which makes the load return false.
                var layer = Layers.First(x => x.Index1Based == layerNumber);


                currIndex++; //VARY_WITH_DEPTH
                currIndex++;
                // TRUE means a count followed by depth/value pairs. Any other value means a
                // constant, whose value sits two keyword/value pairs further on.
                if (input[currIndex].Equals("TRUE", StringComparison.OrdinalIgnoreCase))
                {
                    layer.shearWaveVelocityVariation = eVaryWithDepthOption.Vary_With_Depth;

                    currIndex++; //NUMBER_OF_PROPERTIES
                    currIndex++;
                    var numberProp = int.Parse(input[currIndex]);

                    // A List constructor throws on a negative capacity, so a negative count gets a
                    // default list. The loop below then runs zero times.
                    if (numberProp < 0) //we can't have negative properties, so make an empty one
                        layer.shearWaveValues = new List<VaryWithDepthValue>();
                    else
                        layer.shearWaveValues = new List<VaryWithDepthValue>(numberProp);

                    for (int dep = 0; dep < numberProp; dep++)
                    {
                        currIndex++; //DEPTH_AVG_MAX
                        currIndex++;
                        var depth = ParseAsDouble(input[currIndex]);

                        currIndex++; //VELOCITY_GM
                        currIndex++;
                        layer.shearWaveValues.Add(new VaryWithDepthValue() { Depth = depth, Value = ParseAsDouble(input[currIndex]) });
                    }
                }
                else
                {
                    // The constant branch skips one keyword/value pair, then reads the value of
                    // the next pair as the layer's velocity.
                    layer.shearWaveVelocityVariation = DeepSoilFile.eVaryWithDepthOption.Constant_Value;
                    currIndex++; //CV_STRENGTH
                    currIndex++;
                    currIndex++; //VALUE
                    currIndex++;
                    layer.ShearWaveVelocity = ParseAsDouble(input[currIndex]);
                }
            }

            // The strength section has its own count pair, and zero or fewer entries means no
            // strength values are read.
            currIndex++; //CV_STRENGTH
            currIndex++;
            var shearStrengthLayers = int.Parse(input[currIndex]);

            //For this one we need to set the shear strength value
            if (shearStrengthLayers >= 1)
            {
                for (int i = 1; i <= shearStrengthLayers; i++)
                {
                    currIndex++; //LAYER_NUMBER
                    currIndex++;

                    var layerNumberIndex = currIndex;
                    // Uses the same local-copy approach as ProcessLayerNames, because the ref
                    // cursor cannot be captured by the lambda.
                    var layer = Layers.First(x => x.Index1Based == int.Parse(input[layerNumberIndex]));

                    currIndex++; //VARY_WITH_DEPTH
                    currIndex++;
                    if (input[currIndex].Equals("TRUE", StringComparison.OrdinalIgnoreCase))
                    {
                        layer.shearStrengthVariation = DeepSoilFile.eVaryWithDepthOption.Vary_With_Depth;

                        currIndex++; //NUMBER_OF_PROPERTIES
                        currIndex++;
                        var numberProp = int.Parse(input[currIndex]);

                        if (numberProp < 0) //we can't have negative properties, so make an empty one
                            layer.shearStrengthValues = new List<VaryWithDepthValue>();
                        else
                            layer.shearStrengthValues = new List<VaryWithDepthValue>(numberProp);

                        for (int dep = 0; dep < numberProp; dep++)
                        {
                            currIndex++; //DEPTH_AVG_MAX
                            currIndex++;
                            var depth = ParseAsDouble(input[currIndex]);

                            currIndex++; //VELOCITY_GM
                            currIndex++;
                            layer.shearStrengthValues.Add(new VaryWithDepthValue() { Depth = depth, Value = ParseAsDouble(input[currIndex]) });
                        }
                    }
                    else
                    {
                        layer.shearStrengthVariation = DeepSoilFile.eVaryWithDepthOption.Constant_Value;
                        // Like the velocity branch, it skips one pair and reads the following
                        // pair's value, here as the layer's shear strength.
                        currIndex++; //CV_STRENGTH
                        currIndex++;

                        currIndex++; //CV_STRENGTH (the second time it has been labeled).
                        currIndex++; //VALUE
                        layer.ShearStrength = ParseAsDouble(input[currIndex]);
                    }
                }
            }

            // Reaching this point means every entry was consumed. Any parse or lookup failure has
            // already thrown.
            return true;
        }

        /// <summary>
        /// Returns true is successful, false otherwise
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool LoadSavedRandomization(DeepSoilFile.Model model, AutoProfileGenerationSettings randomizationInputs, string filePath, out string errorMsg)
        {
            // On success the passed model holds Profile1, with its mean profile, and every other
            // profile has been appended to its profileList. errorMsg is empty on success, and on
            // failure it holds one fixed message.
            try
            {
                var allProfileModels = new List<DeepSoilFile.Model>();
                errorMsg = string.Empty;

                // The file and archive are opened for reading only, and both are disposed on every
                // exit path, including the early return.
                using (FileStream zipFileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    using (ZipArchive zipFile = new ZipArchive(zipFileStream, ZipArchiveMode.Read))
                    {
                        //Turn on the automatic profile generation
                        model.projectSettings.automaticProfileGeneration = true;

                        //Get the number of profile entries in the zip file
                        var numProfiles = zipFile.Entries.Count(x => x.Name.StartsWith("Profile", StringComparison.OrdinalIgnoreCase));

                        // The count includes only entry names beginning with "Profile".
                        // meta_Profile and DynamicCurve_Profile entries do not start with that
                        // text, so they are not counted. For example, Profile1 to Profile3 give a
                        // loop of i = 1 to 3.
                        for (int i = 1; i <= numProfiles; i++)
                        {
                            // Entries are looked up by exact name, so a counted entry with another
                            // name, such as "profile_x", is not found and its index is skipped.
                            var profileEntry = zipFile.GetEntry($@"Profile{i}");
                            if (profileEntry != null)
                            {
                                using (StreamReader profileStream = new StreamReader(profileEntry.Open()))
                                {
                                    // The first loaded entry fills the caller's model, and each
                                    // later one gets a new Model. Only i == 1 asks
                                    // LoadSavedProfile to read the mean profile.
                                    if (allProfileModels.Count == 0)
                                        allProfileModels.Add(model); //The first profile was to the model that was passed in. Just add it directly
                                    else
                                        allProfileModels.Add(new DeepSoilFile.Model()); //Create a new model for all other profiles

                                    //We want to read the average profile too, should be the one when i = 1
                                    if (!LoadSavedProfile(allProfileModels.Last(), filePath: null, profileStream, i == 1))
                                    {
                                        errorMsg = @"The selected profile could not be loaded.";
                                        return false;
                                    }
                                }
                            }

                            // The null-conditional Open gives a null stream when the meta entry is
                            // missing, and using accepts null.
                            using (var profileMetaStream = zipFile.GetEntry($@"meta_Profile{i}")?.Open())
                            {
                                LoadMetaData(allProfileModels.Last(), profileMetaStream);
                            }
                        }

                        // Must come before the dynamic-curve step. DynamicCurveRandomization is
                        // read from this XML, and the next condition depends on it.
                        using (var randomizationSettingsStream = zipFile.GetEntry($@"RandomizationSettings")?.Open())
                        {
                            LoadRandomizationSettings(model.projectSettings, randomizationInputs, randomizationSettingsStream);
                        }

                        // Curve files are numbered from Profile2, so i runs from 2 to the file
                        // count plus one. The data for entry i goes to allProfileModels[i - 1].
                        // For example, 3 files map entries 2, 3 and 4 to models 1, 2 and 3.
                        if (numProfiles != 1 && randomizationInputs.DynamicCurveRandomization)
                        {
                            var numDynamicCurveFiles = zipFile.Entries.Count(x => x.Name.StartsWith("DynamicCurve_Profile", StringComparison.OrdinalIgnoreCase));

                            //Start at 2, because the dynamic curves line up with the profiles. Profile1 is actually the mean profile, so start with Profile2 and allProfileModels[1]
                            for (int i = 2; i <= numDynamicCurveFiles + 1; i++)
                            {
                                // A missing curve entry gives a null stream, and
                                // LoadDynamicCurveData returns without change.
                                using (var curveDataStream = zipFile.GetEntry($@"DynamicCurve_Profile{i}")?.Open())
                                {
                                    LoadDynamicCurveData(allProfileModels[i - 1], curveDataStream);
                                }
                            }
                        }

                        //First profile is the original model, skip that one.
                        //Convert the other profile models to be the same model being used
                        foreach (var profile in allProfileModels)
                        {
                            // Compares by reference. Each model other than the caller's adds its
                            // first profile to the caller's profileList, keeping the order of the
                            // entries.
                            if (profile != model)
                            {
                                model.profileList.Add(profile.profileList.First());
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception, including a profile or XML failure, is reported with the same
                // message as a failed profile load.
                errorMsg = @"The selected profile could not be loaded.";
                return false;
            }

            return true;
        }

        private static void LoadMetaData(DeepSoilFile.Model model, Stream stream)
        {
        }

        /// <summary>
        /// Converts the Legacy enums to the RSSeimic enums
        /// </summary>
        /// <param name="method"></param>
        /// <returns></returns>
        public static eVelocityRandInputMethod ConvertToRSSeismicRandomMethod(eRandomMethod method)
        {
            // Maps each legacy method to its counterpart. NONE and any value outside the listed
            // names fall back to UserDefined.
            switch (method)
            {
                case eRandomMethod.Geomatrix_AB:
                    return eVelocityRandInputMethod.GeomatrixAB;
                case eRandomMethod.Geomatrix_CD:
                    return eVelocityRandInputMethod.GeomatrixCD;
                case eRandomMethod.USGS_AB:
                    return eVelocityRandInputMethod.USGSAB;
                case eRandomMethod.USGS_CD:
                    return eVelocityRandInputMethod.USGSCD;
                case eRandomMethod.USGS_A:
                    return eVelocityRandInputMethod.USGSA;
                case eRandomMethod.USGS_B:
                    return eVelocityRandInputMethod.USGSB;
                case eRandomMethod.USGS_C:
                    return eVelocityRandInputMethod.USGSC;
                case eRandomMethod.USGS_D:
                    return eVelocityRandInputMethod.USGSD;
                case eRandomMethod.User:
                    return eVelocityRandInputMethod.UserDefined;
                default:
                    return eVelocityRandInputMethod.UserDefined;
            }
        }

        /// <summary>
        /// LoadRandomizationSettings matches these names, ignoring case, against the VRandomMethod
        /// text, so renaming a member changes which files load.
        /// </summary>
        public enum eRandomMethod : int
        {
            NONE = -1,
            Geomatrix_AB = 0,
            Geomatrix_CD = 1,
            USGS_AB = 2,
            USGS_CD = 3,
            USGS_A = 4,
            USGS_B = 5,
            USGS_C = 6,
            USGS_D = 7,
            User = 8,
        }

        /// <summary>
        /// A null stream, meaning the entry is absent, leaves every setting unchanged. Otherwise
        /// the fields are read from the root's "values" element, and a missing "values" element
        /// also leaves them unchanged.
        /// </summary>
        private static void LoadRandomizationSettings(DeepSoilFile.ProjectSettings ps, AutoProfileGenerationSettings settings, Stream stream)
        {
            if (stream == null) return;

            // Malformed XML throws here and reaches LoadSavedRandomization's catch.
            var document = XDocument.Load(stream);

            var values = document?.Root?.Element("values");
            if (values != null)
            {
                // A flag is true only when the element text equals "true", ignoring case. A
                // missing element gives false.
                settings.ThicknessRandomization = string.Equals(values.Element("isThicknessRandomized")?.Value, "true", StringComparison.OrdinalIgnoreCase);
                settings.VelocityRandomization = string.Equals(values.Element("isVelocityRandomized")?.Value, "true", StringComparison.OrdinalIgnoreCase);
                settings.DynamicCurveRandomization = string.Equals(values.Element("isDynamicCurveRandomized")?.Value, "true", StringComparison.OrdinalIgnoreCase);

                // First throws when VRandomMethod is missing or matches no enum name, which fails
                // the whole randomization load. After that, Enum.Parse cannot fail, because the
                // name came from the enum itself.
                var randomMethod = (eRandomMethod)Enum.Parse(typeof(eRandomMethod), Enum.GetNames(typeof(eRandomMethod)).First(x => string.Equals(x, values.Element("VRandomMethod")?.Value, StringComparison.OrdinalIgnoreCase)));
                settings.VelocityRand_InputMethod = ConvertToRSSeismicRandomMethod(randomMethod);

                // A missing element passes null to ParseAsDouble, which returns 0, so absent
                // numbers read as zero instead of failing.
                settings.VelocityRand_b = ParseAsDouble(values.Element("b")?.Value);
                settings.ThicknessRand_C1 = ParseAsDouble(values.Element("C1")?.Value);
                settings.ThicknessRand_C2 = ParseAsDouble(values.Element("C2")?.Value);
                settings.ThicknessRand_C3 = ParseAsDouble(values.Element("C3")?.Value);
                settings.VelocityRand_Delta = ParseAsDouble(values.Element("Delta")?.Value);
                settings.VelocityRand_h0 = ParseAsDouble(values.Element("h0")?.Value);
                settings.MaximumFrequency = ParseAsDouble(values.Element("max_frequency")?.Value);
                settings.ThicknessRand_MaxThickness = ParseAsDouble(values.Element("max_thickness")?.Value);
                settings.ThicknessRand_MinThickness = ParseAsDouble(values.Element("min_thickness")?.Value);

                // The realization count uses ParseAsInt, so a missing or non-integer value gives
                // 0.
                settings.numProfiles = ParseAsInt(values.Element("NumberOfRealizations")?.Value);

                settings.VelocityRand_Rho0 = ParseAsDouble(values.Element("Rho0")?.Value);
                settings.VelocityRand_Rho200 = ParseAsDouble(values.Element("Rho200")?.Value);
                settings.VelocityRand_Sigma = ParseAsDouble(values.Element("sigma")?.Value);
                settings.DynamicCurveRand_p1 = ParseAsDouble(values.Element("rho1")?.Value);
                settings.DynamicCurveRand_p2 = ParseAsDouble(values.Element("rho2")?.Value);
                settings.DynamicCurveRand_SigmaBound = ParseAsDouble(values.Element("STDEVbound")?.Value);

                // Overwrites the applyWaterTable value that ProcessLayers derived for the caller's
                // model. A missing element sets it to false.
                ps.applyWaterTable = ParseAsBool(values.Element("IsWaterTableChecked")?.Value, false);
            }
        }

        /// <summary>
        /// For each layer of the first profile, reads that layer's element under
        /// Randomized_Dynamic_Curves. Each child element holds four space-separated numbers, which
        /// become one SoilLayerDynamics, and together they replace the layer's reference-curve
        /// dynamics.
        /// </summary>
        private static void LoadDynamicCurveData(DeepSoilFile.Model model, Stream stream)
        {
            if (stream == null) return;

            // A null stream returned early above, so the document here always comes from an
            // existing curve entry.
            var document = XDocument.Load(stream);

            // Layer elements are named from 1, so list index 0 maps to "Layer1". First throws when
            // that element is absent, which reaches the caller's catch.
            for (int i = 0; i < model.profileList[0].soilLayers.Count; i++)
            {
                var dynamicCurveData = new List<DeepSoilFile.SoilLayerDynamics>();

                //Get the Randomized_Dynamic_Curves node, then the node for the layer. Then get the descendents (the values are space-delimited), and split on the ' '
                var values = document?.Root?.Element("Randomized_Dynamic_Curves")?.Descendants($@"Layer{i + 1}").First()?.Elements();

                // values can be null only if the root or the Randomized_Dynamic_Curves element is
                // missing, and then this layer's curve is left unchanged.
                if (values != null)
                {
                    foreach (var val in values)
                    {
                        // Splits on single spaces only, so double spaces produce empty items that
                        // double.Parse rejects. Fewer than four items makes indexing throw.
                        var valArray = val.Value.Split(' ');

                        dynamicCurveData.Add(new SoilLayerDynamics(double.Parse(valArray[0], CultureInfo.InvariantCulture), double.Parse(valArray[1], CultureInfo.InvariantCulture), double.Parse(valArray[2], CultureInfo.InvariantCulture), double.Parse(valArray[3], CultureInfo.InvariantCulture)));
                    }

                    // The whole list is replaced, not merged, so earlier curve points for this
                    // layer are discarded.
                    model.profileList[0].soilLayers[i].ReferenceCurve.curveDynamics = dynamicCurveData;
                }
            }
        }

        /// <summary>
        /// Derives layerOutputSetting by counting the first profile's wantResultOutput flags. Only
        /// "every layer flagged" gives ALL_LAYERS, and every other case gives SPECIFIC_LAYERS,
        /// including when none are flagged. With 5 layers all flagged the result is ALL_LAYERS, and
        /// with only layer 5 flagged it is SPECIFIC_LAYERS.
        /// </summary>
        public static void SetLayerOutputSettingFromLayerFlags(Model model)
        {
            var layers = model.profileList[0].soilLayers;
            var numLayers = layers.Count;
            // Branch order matters: a single-layer profile with its one layer flagged meets the
            // first test and gets SPECIFIC_LAYERS. An empty layer list skips the first test,
            // because the count is not 1, and then gets ALL_LAYERS, because 0 equals 0.
            var numSelectedAsResult = layers.Count(l => l.wantResultOutput);

            //Bedrock might not get read in. 
            //if we just have the bedrock selected, then we will just show the bedrock
            if (numSelectedAsResult == 1 && layers[numLayers - 1].wantResultOutput)
                model.projectSettings.layerOutputSetting = eLayerOutputSetting.SPECIFIC_LAYERS;
            else if (numSelectedAsResult == numLayers)
                //all selected, since it has the bedrock selected
                model.projectSettings.layerOutputSetting = eLayerOutputSetting.ALL_LAYERS;
            else if (numSelectedAsResult > 0)
                //custom
                model.projectSettings.layerOutputSetting = eLayerOutputSetting.SPECIFIC_LAYERS;
            else //something is wrong
                model.projectSettings.layerOutputSetting = eLayerOutputSetting.SPECIFIC_LAYERS;
        }
    }
}
