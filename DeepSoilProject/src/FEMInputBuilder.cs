/*
 * Turns a layered soil profile, its per-layer finite element inputs and the bedrock description
 * into a nested dictionary with mesh, material, layer, fluid, solver, motion and output sections,
 * then serializes it to JSON. The soil layer list and the input list are indexed in parallel, so
 * entry i of one describes the same layer as entry i of the other. Validate checks moduli, ratios
 * and backbone shape before a build. BuildModel derives each section from the layers and the
 * options, reading the motion files for their time span and step. WriteJson builds and writes the
 * model, then copies the motion files beside the JSON so their bare file names resolve.
 */
using DeepSoilFile;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace DeepSoilProject
{
    /// <summary>
    /// Builds the input dictionary for the finite element model (FEM).
    /// </summary>
    public class FEMInputBuilder
    {
        /// <summary>
        /// Every argument is required. The two lists must have equal counts because every per-layer
        /// method reads soilLayers[i] and layerInputs[i] together.
        /// </summary>
        public FEMInputBuilder(
            IList<ISoilLayer> soilLayers,
            IProvideUnits unitProvider,
            IBedrockLayer bedrockLayer,
            IList<FEMInputLayer> layerInputs)
        {
            this.soilLayers = soilLayers ?? throw new ArgumentNullException(nameof(soilLayers));
            this.unitProvider = unitProvider ?? throw new ArgumentNullException(nameof(unitProvider));
            this.bedrockLayer = bedrockLayer ?? throw new ArgumentNullException(nameof(bedrockLayer));
            this.layerInputs = layerInputs ?? throw new ArgumentNullException(nameof(layerInputs));

            if (soilLayers.Count != layerInputs.Count)
                throw new ArgumentException("soilLayers and layerInputs must have the same length.");
        }

        /// <summary>
        /// Validates the built inputs.
        /// </summary>
        public bool Validate(out string error, bool isLinear = false, bool isTriDirectional = false)
        {
            // Checks run layer by layer in a fixed order and stop at the first failure, so error
            // names only that first problem. On success, error stays empty.
            error = string.Empty;

            for (int i = 0; i < layerInputs.Count; i++)
            {
                var layer = layerInputs[i];
                var soilLayer = soilLayers[i];

                // A directly entered bulk modulus is turned into the Poisson's ratio it implies,
                // so both input forms are held to the same 0 to 0.5 range.
                if (layer.BulkModulusDefinition == eBulkModulusDefinition.BulkModulus)
                {
                    double bulkModulus = layer.DefinitionRatio;

                    if (bulkModulus < 0)
                    {
                        error = $"Layer {i + 1}: Bulk modulus is negative.";
                        return false;
                    }

                    double shearModulus = SoilLayerHelpers.CalculateShearModulus(soilLayer.ShearWaveVelocity, soilLayer.UnitWeight, unitProvider.Gravity);

                    // ν = (3K − 2G) / (2(3K + G)). For example, K = 3 and G = 1 give (9 − 2) / 20
                    // = 0.35, which passes.
                    double implied = (3 * bulkModulus - 2 * shearModulus) / (2 * (3 * bulkModulus + shearModulus));
                    if (implied > 0.5)
                    {
                        error = $"Layer {i + 1}: Bulk modulus results in Poisson's ratio > 0.5.";
                        return false;
                    }
                    if (implied < 0)
                    {
                        error = $"Layer {i + 1}: Bulk modulus results in Poisson's ratio < 0.";
                        return false;
                    }
                }
                else
                {
                    // Here DefinitionRatio is Poisson's ratio itself, and both bounds are
                    // inclusive, so exactly 0 and 0.5 pass.
                    if (layer.DefinitionRatio > 0.5)
                    {
                        error = $"Layer {i + 1}: Poisson's ratio > 0.5.";
                        return false;
                    }
                    if (layer.DefinitionRatio < 0)
                    {
                        error = $"Layer {i + 1}: Poisson's ratio < 0.";
                        return false;
                    }
                }

                // K0 must lie in [0, 1]. It scales vertical stress into horizontal stress for the
                // initial stresses and the reference pressure.
                if (layer.K0 > 1.0)
                {
                    error = $"Layer {i + 1}: K0 > 1.";
                    return false;
                }
                if (layer.K0 < 0)
                {
                    error = $"Layer {i + 1}: K0 < 0.";
                    return false;
                }

                // Three-directional runs also use P-wave velocity and volumetric damping, so only
                // they get these extra checks.
                if (isTriDirectional)
                {
                    double shearModulus = soilLayer.ShearWaveVelocity;
                    double compModulus = soilLayer.PWaveVelocity;

                    // Both locals hold wave velocities read from the layer, and Vp must strictly
                    // exceed Vs.
                    if (compModulus <= shearModulus)
                    {
                        error = $"Layer {i + 1}: P-wave velocity must be greater than shear-wave velocity.";
                        return false;
                    }

                    if (soilLayer.Dmin_volumetric < 0)
                    {
                        error = $"Layer {i + 1}: Dmin volumetric must be non-negative.";
                        return false;
                    }

                    // Above the water table, the bulk modulus comes from ρ(Vp² − 4/3·Vs²), the
                    // same expression the builders use, and Vp > Vs alone does not make it
                    // positive. Vs = 200 and Vp = 220 give 48,400 − 53,333 < 0, so that layer is
                    // rejected.
                    if (UseVpForBulkModulus(soilLayer))
                    {
                        double bulkFromVp = soilLayer.UnitWeight / unitProvider.Gravity
                            * (compModulus * compModulus - 4.0 / 3.0 * shearModulus * shearModulus);
                        if (bulkFromVp <= 0)
                        {
                            error = $"Layer {i + 1}: Bulk modulus from P-wave velocity must be positive above the water table.";
                            return false;
                        }
                    }
                }
            }

            // The bedrock Vp reaches the model, as base_Vp, only for an elastic base in
            // three-directional runs, so it is checked only then.
            if (isTriDirectional && bedrockLayer.ElasticHalfSpace)
            {
                if (bedrockLayer.PWaveVelocity <= bedrockLayer.ShearWaveVelocity)
                {
                    error = "Bedrock: P-wave velocity must be greater than shear-wave velocity for an elastic half-space.";
                    return false;
                }
            }

            // The tangent-modulus check runs only for nonlinear analyses, because linear runs
            // build Elastic materials that do not use the backbone curve.
            if (!isLinear)
            {
                for (int k = 0; k < soilLayers.Count; k++)
                {
                    var (isValid, index) = CheckGtan(k);
                    if (!isValid)
                    {
                        // The curve is recomputed here only to quote the two offending values in
                        // the message.
                        double[] gtan = ComputeGtan(k);
                        error = $"Layer {k + 1}: tangent modulus not monotonically decreasing at strain index {index}. " +
                                $"G[{index}]={gtan[index]:G6}, G[{index + 1}]={gtan[index + 1]:G6}.";
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Builds the FEM dictionary for given analysis settings.
        /// </summary>
        public Dictionary<string, object> BuildModel(FEMBuildOptions options)
        {
            int numLayers = soilLayers.Count;

            var mesh = new Dictionary<string, object>
            {
                ["column_width_x"] = options.ColumnWidthX,
                ["column_width_y"] = options.ColumnWidthY
            };

            var materials = new Dictionary<string, object>();
            int isoilWaterFlag = options.ISoilWaterFlag;
            for (int i = 0; i < numLayers; i++)
            {
                // Materials are keyed by layer name and referenced by that name from the layers
                // list. A later layer with the same name replaces the earlier entry.
                materials[soilLayers[i].Name] = options.IsLinear
                    ? BuildElasticMaterialEntry(i, options)
                    : BuildMaterialEntry(i, options.IsMasing, isoilWaterFlag, options);
            }

            // Layers are listed in profile order, top first, unlike the bottom-first index order
            // used for initial stresses and pore fluid elements.
            var layers = new List<Dictionary<string, object>>();
            for (int i = 0; i < numLayers; i++)
            {
                layers.Add(new Dictionary<string, object>
                {
                    ["thickness"] = soilLayers[i].Thickness,
                    ["material"] = soilLayers[i].Name,
                    ["permeability"] = layerInputs[i].Permeability,
                    ["porosity"] = layerInputs[i].Porosity
                });
            }

            var fluid = new Dictionary<string, object>
            {
                ["Kf"] = options.Kf,
                ["porosity"] = options.Porosity,
                ["water_table_depth"] = ComputeWaterTableDepth(),
                ["pore_fluid_elements"] = ComputePoreFluidElements()
            };
            // A zero global permeability leaves the key out entirely rather than writing 0.
            if (options.GlobalPermeability != 0) fluid["permeability"] = options.GlobalPermeability;

            // The option values are only starting points. Each present motion file can raise
            // totalTime to its last time and lower motionDt to its step, so with several files the
            // longest span and the finest step win.
            double totalTime = options.TotalTime;
            double motionDt = options.OutputDt;
            if (options.XMotionFile != null)
                ReadMotionMetadata(options.XMotionFile, options.MotionSkipLines, ref totalTime, ref motionDt);
            if (options.YMotionFile != null)
                ReadMotionMetadata(options.YMotionFile, options.MotionSkipLines, ref totalTime, ref motionDt);
            if (options.ZMotionFile != null)
                ReadMotionMetadata(options.ZMotionFile, options.MotionSkipLines, ref totalTime, ref motionDt);

            var (sigmaV, sigmaH) = ComputeInitialStresses();

            // An elastic half-space bedrock forces the elastic base whatever BaseType says. That
            // also switches the motion to velocity and adds the base properties below.
            string baseType = options.BaseType;
            if (bedrockLayer.ElasticHalfSpace) baseType = "elastic";

            var solver = new Dictionary<string, object>
            {
                ["dt"] = options.Dt,
                ["total_time"] = totalTime,
                ["cfl_factor"] = options.CflFactor,
                ["gravity"] = options.Gravity,
                ["gravity_sustain"] = options.GravitySustain,
                ["base_type"] = baseType,
                ["pp_mode"] = options.PpMode,
                ["drainage_surface"] = options.DrainageSurface,
                ["initial_sigma_v"] = sigmaV,
                ["initial_sigma_h"] = sigmaH,
                ["num_threads"] = options.NumThreads,
                ["hg_enabled"] = true,
                ["hg_coeff"] = 0.1
            };
            // The elastic base needs the bedrock density and Vs. y is held only for
            // one-directional runs and z for anything but three-directional ones, and only
            // three-directional runs get base_Vp.
            if (baseType == "elastic")
            {
                solver["base_density"] = bedrockLayer.UnitWeight / unitProvider.Gravity;
                solver["base_Vs"] = bedrockLayer.ShearWaveVelocity;
                solver["elastic_base_fix_y"] = options.IsUniDirectional;
                solver["elastic_base_fix_z"] = !options.IsTriDirectional;
                if (options.IsTriDirectional)
                {
                    solver["base_Vp"] = bedrockLayer.PWaveVelocity;
                }
            }

            // Elastic bases take velocity records and others take acceleration. The default scale
            // of 1.0 versus gravity matches FEMMotionWriter, which multiplies by gravity when
            // integrating to velocity but writes accelerations unscaled.
            string motionType = baseType == "elastic"
                ? "velocity"
                : "acceleration";
            double inputMotionScaleFactor = options.MotionScaleFactor
                ?? (baseType == "elastic" ? 1.0 : unitProvider.Gravity);
            // An absent direction maps to a null value rather than being left out of the
            // dictionary.
            var inputMotion = new Dictionary<string, object>
            {
                ["type"] = motionType,
                ["x"] = options.XMotionFile != null
                    ? BuildMotionComponent(options.XMotionFile, options.MotionSkipLines, inputMotionScaleFactor)
                    : null,
                ["y"] = options.YMotionFile != null
                    ? BuildMotionComponent(options.YMotionFile, options.MotionSkipLines, inputMotionScaleFactor)
                    : null,
                ["z"] = options.ZMotionFile != null
                    ? BuildMotionComponent(options.ZMotionFile, options.MotionSkipLines, inputMotionScaleFactor)
                    : null
            };

            // A positive OutputDt is used as given. Otherwise this takes the finest step found in
            // the motion files, or the non-positive OutputDt itself when no file yielded a step.
            double outputDt = options.OutputDt > 0 ? options.OutputDt : motionDt;
            double[] monitorDepths = ComputeAllInterfaceDepths();
            int[] monitorElements = ComputeAllMonitorElements();
            var output = new Dictionary<string, object>
            {
                ["monitor_depths"] = monitorDepths,
                ["output_dt"] = outputDt,
                ["output_dir"] = options.OutputDir,
                ["one_per_level"] = false,
                ["write_element_history"] = options.WriteElementHistory,
                ["write_vel_disp"] = options.WriteVelDisp
            };
            // Element histories are listed only when requested and the profile has at least one
            // layer.
            if (options.WriteElementHistory && monitorElements.Length > 0)
            {
                output["monitor_elements"] = monitorElements;
            }

            return new Dictionary<string, object>
            {
                ["unit_system"] = unitProvider.isMetric ? METRIC_UNIT : IMPERIAL_UNIT,
                ["mesh"] = mesh,
                ["materials"] = materials,
                ["layers"] = layers,
                ["fluid"] = fluid,
                ["solver"] = solver,
                ["input_motion"] = inputMotion,
                ["output"] = output
            };
        }

        /// <summary>
        /// Writes the FEM model to JSON, optionally copying motion files.
        /// </summary>
        public void WriteJson(string filePath, FEMBuildOptions options, bool copyMotionFiles = true)
        {
            // The model is rebuilt on every call, so the motion files are read again for their
            // metadata each time.
            var model = BuildModel(options);

            var jsonOptions = new JsonSerializerOptions
            {
                WriteIndented = true,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
            };

            // Indented output keeps the file readable, and File.WriteAllText replaces any existing
            // file at filePath.
            string json = JsonSerializer.Serialize(model, jsonOptions);
            File.WriteAllText(filePath, json);

            // Copying lets the bare file names written by BuildMotionComponent resolve relative to
            // the JSON.
            if (copyMotionFiles)
                CopyMotionFiles(filePath, options);
        }

        #region Private - Builders

        /// <summary>
        /// Builds a single material entry for the ISoil model.
        /// </summary>
        private Dictionary<string, object> BuildMaterialEntry(int layerIndex, bool isMasing, int waterFlag, FEMBuildOptions options)
        {
            var soilLayer = soilLayers[layerIndex];
            var feLayer = layerInputs[layerIndex];

            double[] backboneStress = ComputeBackboneStress(layerIndex);
            // backboneG is the secant modulus at the smallest strain, 1e-6. It is the same G0 that
            // ComputeBulkModulus uses on the Poisson's ratio path.
            double backboneG = backboneStress[0] / STRAINS[0];
            double bulkModulus = ComputeBulkModulus(layerIndex, backboneStress, options);
            // Masing runs write zero for p1 to p3, leaving the layer's own values unused.
            double p1 = isMasing ? 0.0 : soilLayer.P1;
            double p2 = isMasing ? 0.0 : soilLayer.P2;
            double p3 = isMasing ? 0.0 : soilLayer.P3;

            // DMin is scaled by 0.01, so 2 becomes a damping ratio of 0.02. backbone_strain is a
            // copy, so the shared static STRAINS array cannot be altered through the returned
            // dictionary.
            var entry = new Dictionary<string, object>
            {
                ["type"] = "ISoil",
                ["density"] = soilLayer.UnitWeight / unitProvider.Gravity,
                ["p_ref"] = ComputeConfiningStress(layerIndex),
                ["p0"] = feLayer.P0,
                ["num_yield_surfaces"] = NUM_YIELD_SURFACES,
                ["K0_global"] = bulkModulus,
                ["G0_global"] = backboneG,
                ["a0"] = feLayer.a0,
                ["a1"] = feLayer.a1,
                ["a2"] = feLayer.a2,
                ["b_exp"] = feLayer.b,
                ["p1"] = p1,
                ["p2"] = p2,
                ["p3"] = p3,
                ["backbone_stress"] = backboneStress,
                ["backbone_strain"] = (double[])STRAINS.Clone(),
                ["pt_ratio"] = feLayer.Ndsr,
                ["water_flag"] = waterFlag,
                ["a0_volume"] = feLayer.A0,
                ["time_switch"] = 0,
                ["K0"] = feLayer.K0,
                ["damping_ratio"] = soilLayer.DMin * 0.01,
                ["damping_freq_1"] = 0.1,
                ["damping_freq_2"] = 30.0
            };

            // Volumetric damping is written only for three-directional runs, with the same 0.01
            // scaling.
            if (options.IsTriDirectional)
            {
                entry["damping_ratio_volume"] = soilLayer.Dmin_volumetric * 0.01;
            }

            return entry;
        }

        /// <summary>
        /// Builds a single material entry for the ElasticMaterial (linear) model.
        /// </summary>
        private Dictionary<string, object> BuildElasticMaterialEntry(int layerIndex, FEMBuildOptions options)
        {
            var soilLayer = soilLayers[layerIndex];
            var feLayer = layerInputs[layerIndex];

            double density = soilLayer.UnitWeight / unitProvider.Gravity;
            double G = density * Math.Pow(soilLayer.ShearWaveVelocity, 2.0);

            // K follows the same precedence as ComputeBulkModulus. Vp is used above the water
            // table in three-directional runs; otherwise the entered bulk modulus; otherwise
            // Poisson's ratio applied to G = ρVs².
            double K;
            if (options.IsTriDirectional && UseVpForBulkModulus(soilLayer))
                K = ComputeBulkModulusFromVp(density, soilLayer.ShearWaveVelocity, soilLayer.PWaveVelocity);
            else if (feLayer.BulkModulusDefinition == eBulkModulusDefinition.BulkModulus)
                K = feLayer.DefinitionRatio;
            else
                K = ComputeBulkModulusFromPoisson(G, feLayer.DefinitionRatio);

            var entry = new Dictionary<string, object>
            {
                ["type"] = "Elastic",
                ["density"] = density,
                ["G"] = G,
                ["K"] = K,
                ["K0"] = feLayer.K0,
                ["damping_ratio"] = soilLayer.DMin * 0.01,
                ["damping_freq_1"] = 0.1,
                ["damping_freq_2"] = 30.0
            };

            if (options.IsTriDirectional)
                entry["damping_ratio_volume"] = soilLayer.Dmin_volumetric * 0.01;

            return entry;
        }

        /// <summary>
        /// K = 2G(1 + ν) / (3(1 − 2ν)). For G = 100 and ν = 0.25, this is 250 / 1.5 ≈ 166.7.
        /// </summary>
        private static double ComputeBulkModulusFromPoisson(double G, double nu)
        {
            return 2.0 * G * (1.0 + nu) / (3.0 * (1.0 - 2.0 * nu));
        }


        /// <summary>
        /// Computes backbone shear stress at each strain point.
        /// </summary>
        private double[] ComputeBackboneStress(int layerIndex)
        {
            var layer = soilLayers[layerIndex];
            // The value is ρVs², and gammaRef is shear strength divided by it: the strain at which
            // a line of that slope would reach the strength.
            double shearWaveSpeed = layer.UnitWeight / unitProvider.Gravity * Math.Pow(layer.ShearWaveVelocity, 2.0);
            double gammaRef = layer.ShearStrength / shearWaveSpeed;

            // The array is sized by NUM_YIELD_SURFACES while the loop runs over STRAINS, and both
            // have 30 entries.
            double[] backbone = new double[NUM_YIELD_SURFACES];
            for (int j = 0; j < STRAINS.Length; j++)
            {
                double xi = STRAINS[j] / gammaRef;

                double numerator = layer.Theta2 * layer.Theta4 * Math.Pow(xi, layer.Theta5);
                double denominator = Math.Pow(layer.Theta3, layer.Theta5) + Math.Pow(xi, layer.Theta5);

                // a combines the five Theta values at this normalized strain and is capped at 1.
                double a = layer.Theta1 + numerator / denominator;
                if (a > 1.0) a = 1.0;

                double sqrtTerm = Math.Sqrt(
                    Math.Pow(1.0 + STRAINS[j] / gammaRef, 2.0) - 4 * a * (STRAINS[j] / gammaRef));

                // With a = 1 and strain below gammaRef, the square root equals 1 − x, so stress is
                // ShearStrength · x. That is ρVs² times strain, the small-strain line.
                backbone[j] =
                    layer.ShearStrength *
                    (1.0 / (2.0 * a)) *
                    (1.0 + STRAINS[j] / gammaRef - sqrtTerm);
            }

            return backbone;
        }

        /// <summary>
        /// Computes tangent modulus (Gtan) for a layer.
        /// </summary>
        private double[] ComputeGtan(int layerIndex)
        {
            double[] backbone = ComputeBackboneStress(layerIndex);
            double[] gtan = new double[NUM_YIELD_SURFACES];

            // The first point is the secant from zero strain, and each later point is the slope
            // between neighbouring backbone points. Strains 1e-6 and 2e-6 with stresses 0.05 and
            // 0.099 give 50,000, then 49,000.
            gtan[0] = backbone[0] / STRAINS[0];
            for (int i = 1; i < NUM_YIELD_SURFACES; i++)
            {
                gtan[i] = (backbone[i] - backbone[i - 1]) / (STRAINS[i] - STRAINS[i - 1]);
            }
            return gtan;
        }


        /// <summary>
        /// Checks whether Gtan is monotonically decreasing for a layer.
        /// </summary>
        private (bool IsMonotonic, int Index) CheckGtan(int layerIndex)
        {
            double[] gtan = ComputeGtan(layerIndex);
            // Fails on the first pair that does not strictly decrease, or whose later slope is not
            // positive. The returned index is the earlier point, so index + 1 stays in range for
            // the error message.
            for (int i = 0; i <= NUM_YIELD_SURFACES - 2; i++)
            {
                if (gtan[i] <= gtan[i + 1] || gtan[i + 1] <= 0)
                {
                    return (false, i);
                }
            }
            return (true, 0);
        }

        /// <summary>
        /// Above the water table uses Vp for bulk modulus; below the table Poisson's ratio remains authoritative.
        /// </summary>
        private static bool UseVpForBulkModulus(ISoilLayer layer)
            => !layer.isBelowGroundwater && !layer.waterTableAtTop;

        /// <summary>
        /// K = ρ(Vp² − 4/3·Vs²). For ρ = 2, Vs = 200 and Vp = 400, this is 2 × (160,000 − 53,333) ≈
        /// 213,333.
        /// </summary>
        private static double ComputeBulkModulusFromVp(double density, double vs, double vp)
            => density * (vp * vp - 4.0 / 3.0 * vs * vs);

        /// <summary>
        /// Computes the nonlinear bulk modulus selection K0_global.
        /// </summary>
        private double ComputeBulkModulus(int layerIndex, double[] backboneStress, FEMBuildOptions options)
        {
            var layer = soilLayers[layerIndex];

            if (options.IsTriDirectional && UseVpForBulkModulus(layer))
            {
                double density = layer.UnitWeight / unitProvider.Gravity;
                return ComputeBulkModulusFromVp(density, layer.ShearWaveVelocity, layer.PWaveVelocity);
            }

            if (layerInputs[layerIndex].BulkModulusDefinition == eBulkModulusDefinition.BulkModulus)
            {
                return layerInputs[layerIndex].DefinitionRatio;
            }

            double G0 = backboneStress[0] / STRAINS[0];
            double nu = layerInputs[layerIndex].DefinitionRatio;
            return (2 * G0 * (1 + nu)) / (3 * (1 - 2 * nu));
        }

        /// <summary>
        /// Computes confining stress (Pref) for a layer.
        /// </summary>
        private double ComputeConfiningStress(int layerIndex)
        {
            double sigmaV = SoilLayerHelpers.CalculateEffectiveStress(soilLayers, layerIndex, eEffectiveStressLocation.Middle, unitProvider);
            double K0 = layerInputs[layerIndex].K0;
            // The reference pressure is the mean of one vertical and two horizontal stresses. σv =
            // 90 and K0 = 0.5 give (90 + 90) / 3 = 60.
            double sigmaH = sigmaV * K0;
            return (sigmaV + 2 * sigmaH) / 3;
        }

        /// <summary>
        /// Computes initial vertical and horizontal stresses (top-to-bottom).
        /// </summary>
        private (double[] sigmaV, double[] sigmaH) ComputeInitialStresses()
        {
            int numLayers = soilLayers.Count;
            double[] sigmaV = new double[numLayers];
            double[] sigmaH = new double[numLayers];

            for (int i = 0; i < numLayers; i++)
            {
                // Output arrays run bottom-up, so entry 0 holds the deepest layer. Values are
                // written negated, with horizontal equal to K0 times vertical.
                int layerIndex = numLayers - 1 - i;
                double effectiveStress = SoilLayerHelpers.CalculateEffectiveStress(soilLayers, layerIndex, eEffectiveStressLocation.Middle, unitProvider);
                sigmaV[i] = -effectiveStress;
                sigmaH[i] = -(effectiveStress * layerInputs[layerIndex].K0);
            }

            return (sigmaV, sigmaH);
        }

        /// <summary>
        /// Computes water table depth.
        /// </summary>
        private double ComputeWaterTableDepth()
        {
            // Thickness is summed until the first layer flagged below groundwater. Thicknesses 2,
            // 3 and 5 with the second flagged give 2; with none flagged, they give the full depth
            // of 10.
            double depth = 0;
            for (int i = 0; i < soilLayers.Count; i++)
            {
                if (soilLayers[i].isBelowGroundwater) return depth;
                depth += soilLayers[i].Thickness;
            }
            return depth;
        }

        /// <summary>
        /// Computes pore fluid element indices.
        /// </summary>
        private int[] ComputePoreFluidElements()
        {
            int n = soilLayers.Count;
            var indices = new List<int>();
            for (int i = 0; i < n; i++)
            {
                if (soilLayers[i].isBelowGroundwater)
                {
                    // Layers map to bottom-up element indices. With four layers and the top two
                    // flagged, they map to 3 and 2 and are sorted to [2, 3].
                    int femIndex = n - 1 - i;
                    indices.Add(femIndex);
                }
            }
            indices.Sort();
            return indices.ToArray();
        }

        /// <summary>
        /// Computes interface depths from ground surface to bedrock.
        /// Returns n_layers + 1 values: surface (0) through each layer bottom.
        /// </summary>
        private double[] ComputeAllInterfaceDepths()
        {
            // Thicknesses 2 and 3 give [0, 2, 5]. The surface is included, so there is one more
            // entry than there are layers.
            var depths = new List<double> { 0.0 };
            double cumulative = 0.0;
            for (int i = 0; i < soilLayers.Count; i++)
            {
                cumulative += soilLayers[i].Thickness;
                depths.Add(cumulative);
            }
            return depths.ToArray();
        }

        /// <summary>
        /// Computes monitor element indices: surface (highest index) through bedrock (0).
        /// </summary>
        private int[] ComputeAllMonitorElements()
        {
            int n = soilLayers.Count;
            if (n == 0) return Array.Empty<int>();
            // Three layers give [2, 1, 0], surface element first, since element 0 is the bottom
            // layer.
            return Enumerable.Range(0, n).Reverse().ToArray();
        }

        /// <summary>
        /// Reads a motion file to extract total time and dt from the time column.
        /// Updates totalTime when the last time is larger and motionDt when the detected step is smaller.
        /// </summary>
        private static void ReadMotionMetadata(string filePath, int skipLines, ref double totalTime, ref double motionDt)
        {
            // A missing file leaves both values unchanged.
            if (!File.Exists(filePath)) return;

            double firstTime = -1, lastTime = -1, detectedDt = 0;
            int lineNum = 0;

            foreach (var line in File.ReadLines(filePath))
            {
                lineNum++;
                // Header lines are skipped by count. After that, any line without at least two
                // columns, or whose first column does not parse, is ignored.
                if (lineNum <= skipLines) continue;
                if (string.IsNullOrWhiteSpace(line)) continue;

                var parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double time))
                {
                    // The step is taken once, from the first later time that exceeds the first
                    // time. A record of 0, 0.01, 0.02 … 40 gives dt 0.01 and a last time of 40.
                    if (firstTime < 0) firstTime = time;
                    else if (detectedDt == 0 && time > firstTime) detectedDt = time - firstTime;
                    lastTime = time;
                }
            }

            // Non-positive starting values are replaced. Otherwise only a longer span or a finer
            // step is taken.
            if (lastTime > 0 && (totalTime <= 0 || lastTime > totalTime)) totalTime = lastTime;
            if (detectedDt > 0 && (motionDt <= 0 || detectedDt < motionDt)) motionDt = detectedDt;
        }

        /// <summary>
        /// Builds a motion component dictionary for the input_motion section.
        /// </summary>
        private static Dictionary<string, object> BuildMotionComponent(string fullPath, int skipLines, double scaleFactor)
        {
            // Only the file name is stored, which relies on CopyMotionFiles placing the file next
            // to the JSON.
            return new Dictionary<string, object?>
            {
                ["file"] = Path.GetFileName(fullPath),
                ["scale_factor"] = scaleFactor,
                ["skip_lines"] = skipLines
            }!;
        }

        /// <summary>
        /// Copies motion files next to the JSON.
        /// </summary>
        private static void CopyMotionFiles(string jsonFilePath, FEMBuildOptions options)
        {
            // Each present motion file lands in the JSON's folder under its own name, so two
            // inputs with the same name overwrite each other.
            string destDir = Path.GetDirectoryName(jsonFilePath)!;
            CopyIfNeeded(options.XMotionFile, destDir);
            CopyIfNeeded(options.YMotionFile, destDir);
            CopyIfNeeded(options.ZMotionFile, destDir);
        }

        private static void CopyIfNeeded(string? srcPath, string destDir)
        {
            if (srcPath == null || !File.Exists(srcPath)) return;
            string dest = Path.Combine(destDir, Path.GetFileName(srcPath));
            // When source and destination already resolve to the same path, ignoring case, no copy
            // is made. Otherwise an existing file of that name is overwritten.
            if (!string.Equals(Path.GetFullPath(srcPath), Path.GetFullPath(dest), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(srcPath, dest, overwrite: true);
            }
        }



        #endregion

        #region Private - Constants

        private const int NUM_YIELD_SURFACES = 30;
        private static string METRIC_UNIT = "metric";
        private static string IMPERIAL_UNIT = "imperial";
        /// <summary>
        /// The 30 strain points rise from 1e-6 to 0.1 and set where the backbone is sampled. Their
        /// count must equal NUM_YIELD_SURFACES, because arrays are sized by one and filled by the
        /// other.
        /// </summary>
        private static readonly double[] STRAINS = new double[]
        {
            0.000001, 0.000002, 0.000004, 0.000007, 0.000014, 0.000027, 0.00005, 0.0001,
            0.0002, 0.0004, 0.0007, 0.0014, 0.0027, 0.0052, 0.01, 0.016, 0.022, 0.028,
            0.034, 0.04, 0.046, 0.052, 0.058, 0.064, 0.07, 0.076, 0.082, 0.088, 0.094, 0.1
        };

        #endregion

        /// <summary>
        /// Soil profile used to build the model.
        /// </summary>
        private IList<ISoilLayer> soilLayers { get; set; }

        /// <summary>
        /// Bedrock layer used to build the model.
        /// </summary>
        private IBedrockLayer bedrockLayer;

        /// <summary>
        /// Provides unit conversion helpers.
        /// </summary>
        private IProvideUnits unitProvider { get; }

        /// <summary>
        /// FEM-specific inputs per layer.
        /// </summary>
        private IList<FEMInputLayer> layerInputs { get; set; }
    }
}
