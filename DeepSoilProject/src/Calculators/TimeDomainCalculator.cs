/*
 * Runs a one-dimensional site response analysis in the time domain. The soil column is modelled as
 * lumped nodal masses joined by one shear spring per soil layer, with an optional extra node and
 * dashpot when the bedrock is an elastic half-space. TimeAnalysis steps through the input
 * acceleration record with an incremental Newmark average-acceleration solve, split into
 * sub-increments and iterated until layer strains settle. TimeAnalysisExplicit uses a substepped
 * explicit scheme and falls back to TimeAnalysis when its step would be too small. For nonlinear
 * layers, each iteration turns strain into stress through backbone and hysteresis rules that
 * remember loading and unloading branches, then rebuilds the tangent stiffness and, when asked,
 * the damping. State is kept in current/temp pairs: CopyCurrentData snapshots current into temp
 * before each sub-increment, ResetCurrentData restores the path-dependent part before a retry, and
 * BuildMatricies must run before any stepping.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DeepSoilFile;

using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;

using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Factorization;

using Complex = System.Numerics.Complex;

namespace DeepSoilProject.Calculators
{
    /// <summary>
    /// Acts as the ICalculationDataProvider for the PWPCalculator created in the constructor, which
    /// is handed this instance.
    /// </summary>
    public class TimeDomainCalculator : ICalculationDataProvider
    {
        public IProjectSettings projectSettings { get; }
        public IProvideUnits unitProvider { get; }
        public IProfilesProvider profilesProvider { get; }
        public IMotion inputMotion { get; }
        public AnalysisMode AnalysisMode => projectSettings.analysisMode;
        /// <summary>
        /// Layers and Bedrock are read from the active profile on every access, while every vector
        /// and matrix below is sized from the layer count taken at construction.
        /// </summary>
        public IList<ISoilLayer> Layers => profilesProvider.activeProfile.soilLayers;
        public IBedrockLayer Bedrock => profilesProvider.activeProfile.bedrockLayer;

        /// <summary>
        /// Starting value only; both step-control modes in TimeAnalysis overwrite it before it is
        /// used.
        /// </summary>
        private const int BAE_REDUCTION_FACTOR = 1;
        /// <summary>
        /// Bounds for the sub-increment count chosen under flexible step control, e.g. a computed 1
        /// becomes 2 and a computed 500 becomes 200.
        /// </summary>
        private const int MIN_NUM_INCREMENTS = 2;
        private const int MAX_NUM_INCREMENTS = 200;

        /// <summary>
        /// If the explicit scheme's sub-step falls to this size or below, TimeAnalysisExplicit
        /// switches to the implicit TimeAnalysis.
        /// </summary>
        private const double MIN_TIME_INCREMENT = 1e-10;
        /// <summary>
        /// Ascending strain grid, from 2e-7 up to 0.1, on which CalculateStrainCompatibleDamping
        /// builds a damping curve and then interpolates in log strain.
        /// </summary>
        private static readonly double[] STRAINS = new double[]
        {
            .0000002, .0000004, .0000006, .0000008, .000001, .0000014, .0000018, .0000022, .0000026, .000003, .0000044, .0000058,
            .0000072, .0000086, .00001, .000014, .000018, .000022, .000026, .00003, .000044, .000058, .000072, .000086, .0001, .00014,
            .00018, .00022, .00026, .00030, .00044, .00058, .00072, .00086, .001, .0014, .0018, .0022, .0026, .003, .0038,
            .0046, .0054, .0062, .007, .0076, .0082, .0088, .0094, .010, .014, .018, .022, .026, .03, .038, .046, .054, .062, .07, .076, .082, .088, .094, .10
        };

        /// <summary>
        /// Relative strain-change tolerance for the iteration loops; when the solution type is not
        /// TimeDomain it is 0, so an iteration ends early only if every relative change is exactly
        /// 0.
        /// </summary>
        public double ErrorTolerance
        {
            get
            {
                if (projectSettings.solutionType != SolutionType.TimeDomain) { return 0; }
                return 1e-5;
            }
        }

        /// <summary>
        /// Checked by FinalizeAnalysis once stepping ends.
        /// </summary>
        public bool OutputStrainCompatibleProfile { get; set; }
        /// <summary>
        /// With zero-padded interpolation, asks FinalizeAnalysis to rewrite the input motion at the
        /// densest sub-step that was used.
        /// </summary>
        public bool ZeroPaddedRedo { get; set; }
        /// <summary>
        /// When set, each nonlinear iteration recomputes the damping matrix from the updated
        /// stiffness after UpdateStiffnessMatrix runs.
        /// </summary>
        public bool DampingMatrixUpdate { get; set; }
        /// <summary>
        /// Selects Rayleigh damping in BuildMatricies and UpdateDampingMatrix; otherwise the
        /// frequency-independent modal damping is built.
        /// </summary>
        public bool IsRayLeighDamping { get; set; }
        /// <summary>
        /// When set, the rayleigh entries are read as mode numbers whose frequencies come from the
        /// column's average shear wave velocity; otherwise they are frequencies in Hz.
        /// </summary>
        public bool IsRayleighModes { get; set; }
        /// <summary>
        /// Makes BuildMatricies return right after the Rayleigh damping is built, before the
        /// integration matrices and state vectors are set up.
        /// </summary>
        public bool RayleighOnly { get; set; }

        /// <summary>
        /// Each current/temp pair holds the state being solved for and the snapshot taken at the
        /// start of the sub-increment; the hysteresis rules compare the two to find the loading
        /// direction.
        /// </summary>
        public PWPCalculationData currentPWPData { get; set; }
        public PWPCalculationData tempPWPData { get; set; }
        public HyperbolicCalculationData currentHyperbolicData { get; set; }
        public HyperbolicCalculationData tempHyperbolicData { get; set; }
        public StressStrainCalculationData currentStressStrainData { get; set; }
        public StressStrainCalculationData tempStressStrainData { get; set; }

        /// <summary>
        /// Used for pore pressure generation, dissipation and initial PWP setup when excess pore
        /// pressure is enabled.
        /// </summary>
        protected PWPCalculator pWPCalculator;

        /// <summary>
        /// Kept as a general matrix because the frequency-independent damping fills it densely,
        /// unlike the tridiagonal stiffness.
        /// </summary>
        private Matrix<double> Damping;
        private SparseMatrix mass;
        private SparseMatrix massInverse;
        /// <summary>
        /// The lumped mass matrix is diagonal, so this vector lets mass products be taken
        /// pointwise, as in the Newmark right-hand side and the explicit acceleration update.
        /// </summary>
        private Vector<double> massDiag;
        private SparseMatrix Stiffness;
        /// <summary>
        /// Snapshot of newStiffness from CopyCurrentData; UpdateStiffnessMatrix falls back to it
        /// when a layer's strain barely changes.
        /// </summary>
        private Vector<double> tempStiffness;
        /// <summary>
        /// Per-layer spring stiffness G/h; the assembled Stiffness matrix is rebuilt from it.
        /// </summary>
        private Vector<double> newStiffness;

        //Rayleigh Damping
        private SparseMatrix rayleighA0;
        /// <summary>
        /// Diagonal matrices of per-node Rayleigh coefficients, one per damping term; the length of
        /// the rayleigh vector decides how many terms are used.
        /// </summary>
        private SparseMatrix rayleighA1;
        private SparseMatrix rayleighA2;
        private SparseMatrix rayleighA3;
        private Vector<double> rayleigh;

        //pre-defined matricies
        private Matrix<double> A;
        /// <summary>
        /// A1 = 4M, B = 2·diag(M) and A2 = 2C are set in BuildMatricies; A = A1/dt + A2 and the
        /// effective stiffness K + 2C/dt + 4M/dt² are rebuilt by the Newmark solve.
        /// </summary>
        private Matrix<double> A2;
        private Matrix<double> stiffnessIteration;
        private SparseMatrix A1;
        private Vector<double> B;

        //Explicit
        private Vector<double> delVel;
        private Vector<double> massDiagInverse;

        /// <summary>
        /// Densified motions from zero-padded interpolation, cached by sub-increment count so each
        /// count is interpolated only once per run.
        /// </summary>
        private List<InterpolatedMotion> interpolatedMotions;

        /// <summary>
        /// Computes each non-null layer's shear modulus from velocity and unit weight, then
        /// allocates every state holder at the current layer count before any analysis method is
        /// called.
        /// </summary>
        public TimeDomainCalculator(IProfilesProvider profilesProvider, IMotion motion, IProjectSettings settings, IProvideUnits unitProvider)
        {
            this.profilesProvider = profilesProvider;
            inputMotion = motion;
            projectSettings = settings;
            this.unitProvider = unitProvider;

            foreach (ISoilLayer layer in profilesProvider.activeProfile.soilLayers)
            {
                if (layer is not null)
                    layer.ShearModulus = SoilLayerHelpers.CalculateShearModulus(layer.ShearWaveVelocity, layer.UnitWeight, unitProvider.Gravity);
            }

            int Length = this.Layers.Count;

            currentPWPData = new PWPCalculationData(Length);
            tempPWPData = new PWPCalculationData(Length);

            // The zero dense matrix also serves as the size template for the sparse matrices built
            // from it below.
            Damping = Matrix<double>.Build.Dense(Length, Length);
            mass = SparseMatrix.OfMatrix(Damping);
            massInverse = SparseMatrix.OfMatrix(Damping);
            Stiffness = SparseMatrix.OfMatrix(Damping);
            massDiag = Vector<double>.Build.Dense(Length);
            tempStiffness = Vector<double>.Build.Dense(Length);
            newStiffness = Vector<double>.Build.Dense(Length);

            rayleighA0 = SparseMatrix.OfMatrix(Damping);
            rayleighA1 = SparseMatrix.OfMatrix(Damping);
            rayleighA2 = SparseMatrix.OfMatrix(Damping);
            rayleighA3 = SparseMatrix.OfMatrix(Damping);
            rayleigh = Vector<double>.Build.Dense(Length);

            A = Matrix<double>.Build.Dense(Length, Length);
            A2 = Matrix<double>.Build.Dense(Length, Length);
            stiffnessIteration = Matrix<double>.Build.Dense(Length, Length);
            A1 = SparseMatrix.OfMatrix(A);
            B = Vector<double>.Build.Dense(Length);

            delVel = Vector<double>.Build.Dense(Length);
            massDiagInverse = Vector<double>.Build.Dense(Length);

            currentHyperbolicData = new HyperbolicCalculationData(Length);
            tempHyperbolicData = new HyperbolicCalculationData(Length);
            interpolatedMotions = [];

            currentStressStrainData = new StressStrainCalculationData(Length);
            tempStressStrainData = new StressStrainCalculationData(Length);

            pWPCalculator = new PWPCalculator(this);

            // Sizes the per-layer output holders to the number of motion points so
            // SaveDataToSoilLayer can write by sample index.
            SoilLayerHelpers.ResizeDataHolders(profilesProvider.activeProfile, inputMotion.numPoints, projectSettings);
        }

        /// <summary>
        /// firstRun is false only when TimeAnalysisExplicit falls back here, after it has already
        /// computed reference strains.
        /// </summary>
        public void TimeAnalysis(bool firstRun = true)
        {
            if (firstRun)
                CalculateReferenceStrain(Layers, unitProvider);

            BuildMatricies();

            int BAE = BAE_REDUCTION_FACTOR;
            double TimeIncrement = 0;
            double MaxStrain = 0;
            Vector<double> AccelInc = Vector<double>.Build.Dense(0);
            Vector<double> PreviterationStrain = Vector<double>.Build.Dense(Layers.Count);

            // Chooses how each motion step's acceleration change is divided among sub-increments:
            // spectrum-interpolated differences for zero padding, equal shares otherwise.
            Func<IMotion, int, int, Vector<double>> GetAccelIncrements = projectSettings.timeHistoryInterpolationMethod == eTimeHistoryInterpolationMethod.ZERO_PADDED
                ? GetAccelIncrementsPadded
                : GetAccelIncrementsLinear;

            // Fixed control uses one sub-increment count for the whole record; flexible control
            // picks it per step inside the loop.
            if (projectSettings.stepControl == eStepControl.FIXED)
            {
                BAE = projectSettings.numSubIncrements;
                TimeIncrement = inputMotion.timeStep / BAE;
                AccelInc = SoilLayerHelpers.ResizeVector(AccelInc, BAE);
                if (AnalysisMode != AnalysisMode.Nonlinear)
                {
                    // Stiffness stays constant outside nonlinear mode, so the effective Newmark
                    // stiffness is formed once here; the solve rebuilds it only in nonlinear mode
                    // or under flexible control.
                    stiffnessIteration = Stiffness + (2 / TimeIncrement * Damping) + (4 / Math.Pow(TimeIncrement, 2) * mass);
                }
            }

            // Seeds the temp snapshot so the first trial solve and the first sub-increment start
            // from the initial state.
            CopyCurrentData();

            // Each step uses the difference between samples i and i-1, so sample 0 is not written
            // by this loop.
            for (int i = 1; i < inputMotion.numPoints; i++)
            {
                if (projectSettings.stepControl == eStepControl.FLEXIBLE)
                {
                    // Trial solve over the whole step with saveValues false: nothing is stored,
                    // and only the largest layer strain change is returned to size the
                    // sub-increments.
                    MaxStrain = CalculateNewmarkBetaMethod(false, inputMotion.timeStep,
                        (inputMotion.accelerationData[i] - inputMotion.accelerationData[i - 1]) * unitProvider.Gravity);
                    // Example: a predicted change of 0.00035 with maxStrainIncrement 0.0001 gives
                    // ceil(3.5) = 4 sub-increments; 0 gives the minimum of 2.
                    BAE = Math.Min(Math.Max(MIN_NUM_INCREMENTS, (int)Math.Ceiling(MaxStrain / projectSettings.maxStrainIncrement)), MAX_NUM_INCREMENTS);
                    TimeIncrement = inputMotion.timeStep / BAE;
                    AccelInc = SoilLayerHelpers.ResizeVector(AccelInc, BAE);
                }

                // The vector's length sets the sub-increment count; its values are replaced by the
                // per-sub-increment acceleration changes scaled by gravity.
                AccelInc = GetAccelIncrements(inputMotion, i, AccelInc.Count);

                foreach (double accelInc in AccelInc)
                {
                    // The snapshot taken here is the start state every iteration of this
                    // sub-increment solves from.
                    CopyCurrentData();
                    for (int j = 0; j < projectSettings.numIterations; j++)
                    {
                        // On the first iteration this equals the snapshot strain, so convergence
                        // is measured against the start of the sub-increment.
                        PreviterationStrain = currentHyperbolicData.strain.Clone();

                        // Restores hysteresis memory, pore pressure and reduction factors that the
                        // previous iteration changed; displacements need no reset because the
                        // solve rebuilds them from temp.
                        if (j > 0)
                            ResetCurrentData();

                        CalculateNewmarkBetaMethod(true, TimeIncrement, accelInc);
                        // Stops iterating once the relative strain change is within
                        // ErrorTolerance; otherwise it stops after numIterations with the last
                        // result kept.
                        if (CalculateAnalysisData(PreviterationStrain, true))
                        { break; }
                    }

                    // Dissipation runs once per sub-increment, after the iterations, over the
                    // sub-increment's duration.
                    CalculateDissipation(TimeIncrement);
                }
                // Writes the state reached after all sub-increments of motion step i.
                SaveDataToSoilLayer(i);
            }

            FinalizeAnalysis();
        }

        /// <summary>
        /// Explicit counterpart of TimeAnalysis: it builds the matrices once, then splits every
        /// motion step into the same number of sub-steps sized by the critical time step.
        /// </summary>
        public void TimeAnalysisExplicit()
        {
            CalculateReferenceStrain(Layers, unitProvider);
            BuildMatricies();

            // Pointwise reciprocal of the lumped masses, used by CalculateExplicitIntegration
            // instead of a matrix solve.
            massDiagInverse = 1 / massDiag;

            Vector<double> PreviterationStrain = Vector<double>.Build.Dense(Layers.Count);
            // Example: step 0.01 s and a critical step of 0.001248 s give ceil(8.01) = 9 sub-steps
            // of about 0.00111 s.
            double substep = Math.Ceiling(inputMotion.timeStep / CalculateCriticalTimestep(inputMotion.timeStep, Layers));
            double TimeIncrement = inputMotion.timeStep / substep;

            // The fallback forces linear interpolation and passes false, since reference strains
            // were computed above.
            if (TimeIncrement <= MIN_TIME_INCREMENT)
            {
                projectSettings.timeHistoryInterpolationMethod = eTimeHistoryInterpolationMethod.LINEAR;
                TimeAnalysis(false);
                return;
            }

            // Each sub-step gets an equal share of the sample-to-sample change, converted by
            // gravity.
            double constantAcc = unitProvider.Gravity * (1 / substep);

            for (int i = 1; i < inputMotion.numPoints; i++)
            {
                double accelInc = constantAcc * (inputMotion.accelerationData[i] - inputMotion.accelerationData[i - 1]);
                for (int j = 0; j < (int)substep; j++)
                {
                    CopyCurrentData();
                    // The flag is true for every sub-step of the first motion step, so each of
                    // those seeds the velocity change from the current acceleration alone.
                    CalculateExplicitIntegration(TimeIncrement, accelInc, i == 1);
                    // Without strain checking the result is always true, so it is ignored; this
                    // call only updates stress, stiffness and optional damping.
                    CalculateAnalysisData(PreviterationStrain, false);
                    CalculateDissipation(TimeIncrement);
                }
                // The explicit flag makes the output velocity and displacement relative to the
                // half-space node when one exists.
                SaveDataToSoilLayer(i, true);
            }

            FinalizeAnalysis(true);
        }

        /// <summary>
        /// Turns the solved strains into stresses and, in nonlinear mode, updates stiffness and
        /// optional damping; it returns whether the iteration can stop.
        /// </summary>
        private bool CalculateAnalysisData(Vector<double> previterationStrain, bool checkStrainError = false)
        {
            double tolerance = ErrorTolerance;
            Vector<double> normalized = Vector<double>.Build.Dense(Layers.Count);

            if (AnalysisMode == AnalysisMode.Nonlinear)
            {
                if (projectSettings.generateExcessPWP)
                {
                    // Pore pressure is updated first, so the hysteresis rules and degradation
                    // below see this iteration's value.
                    pWPCalculator.CalculatePorePressure();
                }

                for (int i = 0; i < Layers.Count; i++)
                {
                    ISoilLayer layer = Layers[i];
                    // Linear layers in a nonlinear run keep the elastic relation stress =
                    // G·strain.
                    if (layer.soilModel != eSoilModel.Linear)
                    {
                        CalculateHystereticModel(i);
                    }
                    else
                    {
                        currentHyperbolicData.stress[i] = layer.ShearModulus * currentHyperbolicData.strain[i];
                    }
                }

                // Runs after every stress is known, because each layer's tangent stiffness is
                // taken from its stress and strain change since the snapshot.
                UpdateStiffnessMatrix();
                if (DampingMatrixUpdate) { UpdateDampingMatrix(); }

                if (checkStrainError)
                {
                    // Largest relative change per layer against the previous iteration's strain;
                    // without the check the vector stays zero and the test below passes.
                    normalized = ((currentHyperbolicData.strain - previterationStrain) / previterationStrain).Map<double>(Math.Abs);
                }

                if (normalized.Max() <= tolerance)
                {
                    return true;
                }
            }
            else
            {
                // Linear analysis needs no iteration: stress follows strain elastically and the
                // call reports convergence.
                for (int i = 0; i < Layers.Count; i++)
                {
                    currentHyperbolicData.stress[i] = Layers[i].ShearModulus * currentHyperbolicData.strain[i];
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only acts when pore pressure is both generated and allowed to dissipate.
        /// </summary>
        private void CalculateDissipation(double timeIncrement)
        {
            if (projectSettings.generateExcessPWP && projectSettings.enableDissipation)
            {
                pWPCalculator.DissipatePWP(timeIncrement);
            }
        }

        /// <summary>
        /// Explicit runs skip the zero-padded redo and the cache clear because they never use the
        /// cache.
        /// </summary>
        private void FinalizeAnalysis(bool Explicit = false)
        {
            if (!Explicit)
            {
                // Must run before the cache is cleared below, since it reads the densified motions
                // held there.
                if (projectSettings.timeHistoryInterpolationMethod == eTimeHistoryInterpolationMethod.ZERO_PADDED && ZeroPaddedRedo)
                {
                    PrepareZeroPaddedRedo();
                }

                interpolatedMotions.Clear();
            }

            if (OutputStrainCompatibleProfile)
            {
                OutputStrainCompatiblePropertiesTD();
            }
        }

        /// <summary>
        /// Assembles lumped mass and tridiagonal shear stiffness for one node at the top of each
        /// layer, plus a base node for an elastic half-space, then builds damping and resets state
        /// and outputs.
        /// </summary>
        private void BuildMatricies()
        {
            // With a rigid base the bottom of the last layer is fixed and has no degree of
            // freedom; a half-space adds one.
            int BedrockOffset = Bedrock.ElasticHalfSpace ? 1 : 0;
            int numLayers = Layers.Count;
            mass.Resize(numLayers + BedrockOffset, numLayers + BedrockOffset);
            massDiag = Vector<double>.Build.Dense(mass.RowCount);
            massInverse.Resize(mass.RowCount, mass.ColumnCount);
            Stiffness.Resize(mass.RowCount, mass.ColumnCount);
            newStiffness = Vector<double>.Build.Dense(Layers.Count);

            //Layer 1
            mass[0, 0] = Layers[0].UnitWeight / unitProvider.Gravity * Layers[0].Thickness / 2;
            // The surface node carries half the top layer; e.g. unit weight 18, thickness 2,
            // gravity 9.81 gives 18/9.81·1 ≈ 1.835.
            massDiag[0] = mass[0, 0];
            massInverse[0, 0] = 1 / mass[0, 0];
            Stiffness[0, 0] = Layers[0].ShearModulus / Layers[0].Thickness;
            newStiffness[0] = Stiffness[0, 0];

            //Rest of the layers
            for (int c = 1; c < Layers.Count; c++)
            {
                // Node c sits between layers c-1 and c, so it carries half of each and is joined
                // to node c-1 by spring G/h of layer c-1.
                ISoilLayer currentSoil = Layers[c];
                ISoilLayer previousSoil = Layers[c - 1];

                mass[c, c] = (currentSoil.UnitWeight * currentSoil.Thickness / 2 + previousSoil.UnitWeight * previousSoil.Thickness / 2) / unitProvider.Gravity;
                massDiag[c] = mass[c, c];
                massInverse[c, c] = 1 / mass[c, c];
                Stiffness[c, c] = currentSoil.ShearModulus / currentSoil.Thickness + previousSoil.ShearModulus / previousSoil.Thickness;
                Stiffness[c, c - 1] = -previousSoil.ShearModulus / previousSoil.Thickness;
                Stiffness[c - 1, c] = Stiffness[c, c - 1];
                // newStiffness[c] is layer c's own spring; the diagonal entry above holds that of
                // layer c-1 as well.
                newStiffness[c] = currentSoil.ShearModulus / currentSoil.Thickness;
            }

            //if Half Space
            if (Bedrock.ElasticHalfSpace)
            {
                // The base node carries the lower half of the last layer, and the last layer's
                // spring ties it to node numLayers-1.
                mass[numLayers, numLayers] = Layers.Last().UnitWeight * Layers.Last().Thickness / 2 / unitProvider.Gravity;
                massDiag[numLayers] = mass[numLayers, numLayers];
                massInverse[numLayers, numLayers] = 1 / mass[numLayers, numLayers];
                Stiffness[numLayers, numLayers] = newStiffness[numLayers - 1];
                Stiffness[numLayers, numLayers - 1] = -newStiffness[numLayers - 1];
                Stiffness[numLayers - 1, numLayers] = Stiffness[numLayers, numLayers - 1];
            }

            if (IsRayLeighDamping)
            {
                CalculateRayleighDamping();
                // Returning here leaves A1, B, A2 and the state vectors as they were.
                if (RayleighOnly) { return; }
            }
            else
            {
                CalculateFrequencyIndependentDamping();
            }

            // Fixed parts of the Newmark right-hand side; only A2 is refreshed when damping
            // changes.
            A1 = 4 * mass;
            B = 2 * massDiag;
            A2 = 2 * Damping;

            // Resets motion state to rest, with one entry per node including any half-space node.
            currentHyperbolicData.acc = Vector<double>.Build.Dense(mass.RowCount);
            currentHyperbolicData.vel = Vector<double>.Build.Dense(mass.RowCount);
            currentHyperbolicData.u = Vector<double>.Build.Dense(mass.RowCount);

            // Strain and stress have one entry per layer, not per node.
            currentHyperbolicData.strain = Vector<double>.Build.Dense(numLayers);
            currentHyperbolicData.stress = Vector<double>.Build.Dense(numLayers);
            if (AnalysisMode == AnalysisMode.Nonlinear)
            {
                // Clears the hysteresis memory for a new run.
                currentStressStrainData = new StressStrainCalculationData(numLayers);
                currentHyperbolicData.UpdateNonLinearData(numLayers);

                currentPWPData.pwp = Vector<double>.Build.Dense(numLayers);

                if (projectSettings.generateExcessPWP)
                {
                    currentPWPData = new PWPCalculationData(numLayers);
                    // Sets up pore pressure generation once the fresh PWP data holder is in place.
                    pWPCalculator.CalculatePEC_GMP();
                }
            }

            // Output histories are cleared before stepping so a rerun does not mix with earlier
            // results.
            foreach (ISoilLayer layer in Layers)
            {
                layer.output.Reset(projectSettings.generateExcessPWP);
            }

            if (projectSettings.bedrockOutputDeconvolution)
            {
                Bedrock.output.Reset(projectSettings.generateExcessPWP);
            }
        }

        /// <summary>
        /// One incremental Newmark average-acceleration step: it solves (K + 2C/dt + 4M/dt²)·Δu =
        /// M·Δag + (4M/dt + 2C)·v + 2M·a from the temp state, then either stores the new state or
        /// only returns the largest strain change.
        /// </summary>
        private double CalculateNewmarkBetaMethod(bool saveValues, double timeStep, double accelInc)
        {
            if (AnalysisMode == AnalysisMode.Nonlinear || projectSettings.stepControl == eStepControl.FLEXIBLE)
            {
                // Rebuilt per call when stiffness can change between iterations or when dt varies
                // per step.
                stiffnessIteration = Stiffness + (2 / timeStep * Damping) + (4 / Math.Pow(timeStep, 2) * mass);
            }

            A = A1 / timeStep + A2;
            // Uses the temp state, so repeated iterations of a sub-increment solve from the same
            // starting point.
            Vector<double> C = massDiag * accelInc + (A * tempHyperbolicData.vel) + B.PointwiseMultiply(tempHyperbolicData.acc); ;

            // Each row of the effective stiffness and of the right-hand side is divided by the
            // 2-norm of that row. The scaled system is solved for the displacement increment used
            // below.
            Vector<double> rowScales = stiffnessIteration.RowNorms(2);
            Matrix<double> scaledStiffness = stiffnessIteration.MapIndexed((i, j, value) => value / rowScales[i]);
            // Dividing each row of both sides by the same factor leaves the solution unchanged.
            Vector<double> normalizedC = scaledStiffness.Solve(C.PointwiseDivide(rowScales));

            double maxStrainDifference = 0;

            if (saveValues)
            {
                currentHyperbolicData.u = tempHyperbolicData.u + normalizedC;
                // Average-acceleration updates: v' = 2Δu/dt - v and a' = a + 4Δu/dt² - 4v/dt - 2a.
                currentHyperbolicData.vel = tempHyperbolicData.vel + 2 / timeStep * normalizedC - 2 * tempHyperbolicData.vel;
                currentHyperbolicData.acc = tempHyperbolicData.acc + 4 / Math.Pow(timeStep, 2) * normalizedC - 4 / timeStep * tempHyperbolicData.vel - 2 * tempHyperbolicData.acc;

                // Layer strain is the relative displacement of the nodes above and below over the
                // layer thickness; with a half-space the last layer's lower node exists and is
                // included here.
                for (int layerIndex = 0; layerIndex < Layers.Count - 1 + (Bedrock.ElasticHalfSpace ? 1 : 0); layerIndex++)
                {
                    currentHyperbolicData.strain[layerIndex] = (currentHyperbolicData.u[layerIndex + 1] - currentHyperbolicData.u[layerIndex]) / Layers[layerIndex].Thickness;
                }

                // With a rigid base the last layer's lower node has zero displacement, so only the
                // upper node enters.
                if (!Bedrock.ElasticHalfSpace)
                {
                    int index = Layers.Count;
                    currentHyperbolicData.strain[index - 1] = (-currentHyperbolicData.u[index - 1]) / Layers.Last().Thickness;
                }
            }
            else
            {
                // Same strain formula applied to temp plus the increment, compared with the temp
                // strain, without touching the current state.
                for (int layerIndex = 0; layerIndex < Layers.Count - 1 + (Bedrock.ElasticHalfSpace ? 1 : 0); layerIndex++)
                {
                    double strainDifference = Math.Abs((tempHyperbolicData.u[layerIndex + 1] + normalizedC[layerIndex + 1] - (tempHyperbolicData.u[layerIndex] + normalizedC[layerIndex])) / Layers[layerIndex].Thickness - tempHyperbolicData.strain[layerIndex]);
                    if (strainDifference > maxStrainDifference)
                    {
                        maxStrainDifference = strainDifference;
                    }
                }

                if (!Bedrock.ElasticHalfSpace)
                {
                    int index = Layers.Count;
                    double strainDifference = Math.Abs((tempHyperbolicData.u[index - 1] + normalizedC[index - 1]) / Layers.Last().Thickness - tempHyperbolicData.strain[index - 1]);
                    if (strainDifference > maxStrainDifference)
                    {
                        maxStrainDifference = strainDifference;
                    }
                }
            }
            // Zero when saveValues is true.
            return maxStrainDifference;
        }

        /// <summary>
        /// Builds Rayleigh-type damping where each node's coefficients give its own damping ratio
        /// at every target frequency, with up to four terms in M and K.
        /// </summary>
        private void CalculateRayleighDamping()
        {
            Matrix<double> rayleighCoefficients = Matrix<double>.Build.Dense(rayleigh.Count, rayleigh.Count);

            if (IsRayleighModes)
            {
                double w1 = 0;
                double sumH = 0;
                foreach (ISoilLayer layer in Layers)
                {
                    // Thickness-weighted average shear wave velocity of the column.
                    w1 += layer.ShearWaveVelocity * layer.Thickness;
                    sumH += layer.Thickness;
                }
                w1 /= sumH;

                // A period of four times the column height over the average velocity, from which
                // the mode periods are derived.
                double Th1 = 4 * sumH / w1;

                for (int i = 0; i < rayleigh.Count; i++)
                {
                    // Mode number n maps to period T1/(2n-1), e.g. n = 2 gives T1/3.
                    double ThI = Th1 / (2 * rayleigh[i] - 1);
                    double wI = 2 * Math.PI / ThI;

                    for (int j = 0; j < rayleigh.Count; j++)
                    {
                        // Row i holds ω^(2j-1)/2 for term j: 1/(2ω), ω/2, ω³/2, ω⁵/2, so the
                        // solved coefficients give damping d at each ω.
                        rayleighCoefficients[i, j] = 1 / wI * Math.Pow(wI, 2 * j) / 2;
                    }
                }
            }
            else
            {
                for (int i = 0; i < rayleigh.Count; i++)
                {
                    // Example with frequencies 1 and 5 Hz and d = 0.02: ω = 6.283 and 31.416, and
                    // the solve gives a0 ≈ 0.2094 and a1 ≈ 0.001061.
                    double w1 = 2 * Math.PI * rayleigh[i];

                    for (int j = 0; j < rayleigh.Count; j++)
                    {
                        rayleighCoefficients[i, j] = 1 / w1 * Math.Pow(w1, 2 * j) / 2;
                    }
                }
            }

            // Inverted once, then reused for every node's target ratio below.
            rayleighCoefficients = rayleighCoefficients.Inverse();

            rayleighA0.Resize(mass.RowCount, mass.RowCount);
            if (rayleigh.Count > 1)
            {
                rayleighA1.Resize(mass.RowCount, mass.RowCount);
                if (rayleigh.Count > 2)
                {
                    rayleighA2.Resize(mass.RowCount, mass.RowCount);
                    rayleighA3.Resize(mass.RowCount, mass.RowCount);
                }
            }

            // Each node gets its own coefficients because the target damping ratio differs by
            // layer, and a half-space base node uses the bedrock ratio.
            for (int layerIndex = 0; layerIndex < Layers.Count + (Bedrock.ElasticHalfSpace ? 1 : 0); layerIndex++)
            {
                double dLayer = 0;
                if (layerIndex < Layers.Count)
                {
                    ISoilLayer layer = Layers[layerIndex];
                    if (layer.soilModel == eSoilModel.MKZ)
                    {
                        // MKZ layers scale the minimum damping by effective vertical stress in kPa
                        // raised to the power d.
                        dLayer = layer.DMin / Math.Pow(layer.EffectiveVerticalStress * unitProvider.StressToKpa, layer.d);
                    }
                    else
                    {
                        dLayer = layer.DMin;
                    }
                }
                else
                {
                    dLayer = Bedrock.DampingRatio;
                }

                // All target frequencies share the same ratio, so the right-hand side is constant.
                Vector<double> tempRHS = rayleighCoefficients * Vector<double>.Build.Dense(rayleigh.Count, dLayer);

                rayleighA0[layerIndex, layerIndex] = tempRHS[0];

                if (rayleigh.Count > 1)
                {
                    rayleighA1[layerIndex, layerIndex] = tempRHS[1];

                    if (rayleigh.Count > 2)
                    {
                        rayleighA2[layerIndex, layerIndex] = tempRHS[2];
                        rayleighA3[layerIndex, layerIndex] = tempRHS[3];
                    }

                }
            }

            // The diagonal coefficient matrices multiply on the left, so each row of damping uses
            // its own node's coefficients.
            if (rayleigh.Count == 1)
            {
                Damping = rayleighA0 * mass;
            }
            else if (rayleigh.Count == 2)
            {
                Damping = rayleighA0 * mass + rayleighA1 * Stiffness;
            }
            else
            {
                // Higher terms use K·(M⁻¹K)^k; M⁻¹K is formed once and reused for both.
                SparseMatrix temp = massInverse * Stiffness;
                Damping = rayleighA0 * mass + rayleighA1 * Stiffness + rayleighA2 * Stiffness * temp + rayleighA3 * Stiffness * temp * temp;
            }


            if (Bedrock.ElasticHalfSpace)
            {
                // Adds the dashpot Vs·γ/g of the half-space on the base node.
                Damping[Damping.RowCount - 1, Damping.RowCount - 1] += Bedrock.ShearWaveVelocity * Bedrock.UnitWeight / unitProvider.Gravity;
            }
        }

        /// <summary>
        /// Recomputes Rayleigh coefficients from the degraded stiffness: mode frequencies move with
        /// the softened column, and damping is reassembled with the current Stiffness.
        /// </summary>
        private void UpdateRayleighDamping()
        {
            if (IsRayleighModes)
            {
                // Converts each spring G/h back into a shear wave velocity sqrt(G·g/γ), then takes
                // the thickness-weighted sum.
                double num = Enumerable.Range(0, Layers.Count).Select(i => Math.Sqrt(newStiffness[i] * Layers[i].Thickness * unitProvider.Gravity / Layers[i].UnitWeight) * Layers[i].Thickness).Sum();
                double den = Layers.Sum(x => x.Thickness);

                double w1New = num / den;
                // Same period rule as CalculateRayleighDamping, now using the degraded average
                // velocity.
                double Th1New = 4 * den / w1New;

                Matrix<double> rayleighCoefficients = Matrix<double>.Build.Dense(rayleigh.Count, rayleigh.Count);

                for (int i = 0; i < rayleigh.Count; i++)
                {
                    double ThINew = Th1New / (2 * rayleigh[i] - 1);
                    double wINew = 2 * Math.PI / ThINew;

                    for (int j = 0; j < rayleigh.Count; j++)
                    {
                        rayleighCoefficients[i, j] = 1 / wINew * Math.Pow(wINew, 2 * j) / 2;
                    }
                }

                rayleighCoefficients = rayleighCoefficients.Inverse();


                for (int layerIndex = 0; layerIndex < Layers.Count + (Bedrock.ElasticHalfSpace ? 1 : 0); layerIndex++)
                {
                    double dLayer = 0;
                    if (layerIndex < Layers.Count)
                    {
                        ISoilLayer layer = Layers[layerIndex];

                        if (layer.soilModel == eSoilModel.MKZ)
                        {
                            dLayer = Layers[layerIndex].DMin / Math.Pow(layer.EffectiveVerticalStress * unitProvider.StressToKpa, layer.d);
                        }
                        else
                        {
                            dLayer = Layers[layerIndex].DMin;
                        }
                    }
                    else
                    {
                        dLayer = Bedrock.DampingRatio;
                    }

                    Vector<double> tempRHS = rayleighCoefficients * Vector<double>.Build.Dense(rayleigh.Count, dLayer);

                    rayleighA0[layerIndex, layerIndex] = tempRHS[0];

                    if (rayleigh.Count > 1)
                    {
                        rayleighA1[layerIndex, layerIndex] = tempRHS[1];

                        if (rayleigh.Count > 2)
                        {
                            rayleighA2[layerIndex, layerIndex] = tempRHS[2];
                            rayleighA3[layerIndex, layerIndex] = tempRHS[3];
                        }

                    }
                }
            }

            // A single fixed-frequency term depends only on mass, which does not change, so there
            // is nothing to rebuild.
            if (rayleigh.Count == 1)
            {
                if (IsRayleighModes)
                    Damping = rayleighA0 * mass;
                else
                    return;
            }
            else if (rayleigh.Count == 2)
            {
                Damping = rayleighA0 * mass + rayleighA1 * Stiffness;
            }
            else
            {
                SparseMatrix temp = massInverse * Stiffness;
                Damping = rayleighA0 * mass + rayleighA1 * Stiffness + rayleighA2 * Stiffness * temp + rayleighA3 * Stiffness * temp * temp;
            }


            if (Bedrock.ElasticHalfSpace)
            {
                Damping[Damping.RowCount - 1, Damping.RowCount - 1] += Bedrock.ShearWaveVelocity * Bedrock.UnitWeight / unitProvider.Gravity;
            }
        }

        /// <summary>
        /// Builds damping from the modes of M⁻¹K over the soil nodes, giving each mode a damping
        /// proportional to its frequency times twice a per-layer damping ratio, independent of
        /// excitation frequency.
        /// </summary>
        private void CalculateFrequencyIndependentDamping()
        {
            int numLayers = Layers.Count;

            // Entries flagged by SoilLayerHelpers.InvalidDouble are zeroed before the complex
            // eigen decomposition.
            Matrix<Complex> inverseMassTemp = massInverse.Map(x => new Complex(SoilLayerHelpers.InvalidDouble(x) ? 0 : x, 0));
            Matrix<Complex> stiffnessTemp = Stiffness.Map(x => new Complex(SoilLayerHelpers.InvalidDouble(x) ? 0 : x, 0));
            // The half-space node, if present, is left out of the eigen problem and gets only its
            // dashpot below.
            Evd<Complex> cEVD = (inverseMassTemp.SubMatrix(0, numLayers, 0, numLayers) * stiffnessTemp.SubMatrix(0, numLayers, 0, numLayers)).Evd();
            Vector<Complex> temp_w = cEVD.EigenValues;
            Matrix<Complex> temp_V = cEVD.EigenVectors;
            // Natural circular frequencies as the square roots of the eigenvalue magnitudes.
            Matrix<double> W = Matrix<double>.Build.SparseDiagonal(temp_w.Count, temp_w.Count, i => Math.Sqrt(Math.Abs(temp_w[i].Real)));
            Matrix<double> V = temp_V.Real();
            Matrix<double> massReal = mass.SubMatrix(0, numLayers, 0, numLayers);

            // Modal mass matrix; its diagonal is replaced below by the normalising factor
            // 1/sqrt(modal mass).
            Matrix<double> normPhiMPhi = V.Transpose() * massReal * V;
            Matrix<double> ModeRatio = Matrix<double>.Build.Sparse(massReal.RowCount, massReal.ColumnCount);

            for (int i = 0; i < ModeRatio.RowCount; ++i)
            {
                // Uses the damping ratio of the layer whose index matches the row, with MKZ stress
                // scaling as in the Rayleigh branch.
                ModeRatio[i, i] = 2 * (Layers[i].soilModel == eSoilModel.MKZ ?
                    Layers[i].DMin / Math.Pow(Layers[i].EffectiveVerticalStress * unitProvider.StressToKpa, Layers[i].d) : Layers[i].DMin);
                normPhiMPhi[i, i] = Math.Sqrt(1 / normPhiMPhi[i, i]);
            }
            normPhiMPhi *= V;

            // Gives C = M·(2ξ)·Φ·W·Φᵀ·M with the scaled modes Φ.
            Damping = massReal * ModeRatio * normPhiMPhi * W * normPhiMPhi.Transpose() * massReal;

            if (Bedrock.ElasticHalfSpace)
            {
                // Grows damping by one row and column for the base node, whose only entry is the
                // half-space dashpot.
                Damping.Resize(Damping.RowCount + 1, Damping.ColumnCount + 1);
                Damping[Damping.RowCount - 1, Damping.RowCount - 1] = Bedrock.ShearWaveVelocity * Bedrock.UnitWeight / unitProvider.Gravity;
            }
        }

        /// <summary>
        /// Updates one layer's stress from its strain path: the sign of the change since the
        /// snapshot decides loading or unloading, and the layer either stays on the backbone or
        /// follows a reversal curve that can rejoin older curves or the backbone.
        /// </summary>
        protected void CalculateHystereticModel(int layerIndex)
        {
            // strain is the snapshot value and currentStrain the one just solved; if they are
            // equal nothing here changes the stress.
            double strain = tempHyperbolicData.strain[layerIndex];
            double currentStrain = currentHyperbolicData.strain[layerIndex];
            double modDeg = currentHyperbolicData.modDegradation[layerIndex];
            double stressDeg = currentHyperbolicData.stressDegradation[layerIndex];
            double reductionFactor = currentHyperbolicData.reductionFactor[layerIndex];
            ISoilLayer modelLayer = Layers[layerIndex];

            bool saveReversalData = false;

            if (currentStrain > strain)
            {
                // A new positive peak is stored; layerMaxStrain, which drives the reduction
                // factor, is updated here only without pore pressure generation.
                if (currentStrain > currentStressStrainData.maxStrain[layerIndex])
                {
                    currentStressStrainData.maxStrain[layerIndex] = currentStrain;
                    if (!projectSettings.generateExcessPWP)
                        currentHyperbolicData.layerMaxStrain[layerIndex] = Math.Max(Math.Abs(currentStressStrainData.minStrain[layerIndex]), Math.Abs(currentStressStrainData.maxStrain[layerIndex]));

                    saveReversalData = true;
                }

                // Loading on the backbone in positive strain stays on it, using the current
                // degradation factors.
                if (currentStressStrainData.state[layerIndex] == eStressStrainState.Backbone && currentStrain >= 0)
                {
                    currentHyperbolicData.stress[layerIndex] = CalculateBackboneStress(modelLayer, layerIndex, currentStrain, modDeg, stressDeg, currentStressStrainData.state);
                    currentHyperbolicData.SaveLastBackboneDegradation(layerIndex);
                    //should only perform normal update if not generating excess PWPs
                    if (!projectSettings.generateExcessPWP)
                        UpdateReductionFactor(currentHyperbolicData, layerIndex, modelLayer, currentStressStrainData.state);

                    return;
                }
                else
                {
                    // Otherwise a loading branch is started or continued and older closed curves
                    // are checked.
                    CheckPrevious(true, layerIndex);
                    // The backbone is only checked when a new peak is reached, no loading curve
                    // exists, or pore pressure is generated, and only for non-negative strain.
                    if ((saveReversalData || !currentStressStrainData.loadCurves[layerIndex].Any() || projectSettings.generateExcessPWP)
                        && currentStrain >= 0)
                    {
                        double projectedStress = CalculateStress(layerIndex, currentStrain, modDeg, stressDeg, reductionFactor);
                        CheckBackbone(true, layerIndex, projectedStress);

                        //should only perform normal update if not generating excess PWPs
                        if (!projectSettings.generateExcessPWP)
                            UpdateReductionFactor(currentHyperbolicData, layerIndex, modelLayer, currentStressStrainData.state);

                        return;
                    }
                }

            }
            else if (currentStrain < strain)
            {
                // Mirrors the loading case for a new negative peak.
                if (currentStrain < currentStressStrainData.minStrain[layerIndex])
                {
                    currentStressStrainData.minStrain[layerIndex] = currentStrain;
                    if (!projectSettings.generateExcessPWP)
                        currentHyperbolicData.layerMaxStrain[layerIndex] = Math.Max(Math.Abs(currentStressStrainData.minStrain[layerIndex]), Math.Abs(currentStressStrainData.maxStrain[layerIndex]));

                    saveReversalData = true;
                }

                // Unloading on the backbone in negative strain stays on it.
                if (currentStressStrainData.state[layerIndex] == eStressStrainState.Backbone && currentStrain <= 0)
                {
                    currentHyperbolicData.stress[layerIndex] = CalculateBackboneStress(Layers[layerIndex], layerIndex, currentStrain, modDeg, stressDeg, currentStressStrainData.state);
                    currentHyperbolicData.SaveLastBackboneDegradation(layerIndex);
                    //should only perform normal update if not generating excess PWPs
                    if (!projectSettings.generateExcessPWP)
                        UpdateReductionFactor(currentHyperbolicData, layerIndex, modelLayer, currentStressStrainData.state);

                    return;
                }
                else
                {
                    CheckPrevious(false, layerIndex);
                    //should only perform normal update if not generating excess PWPs
                    if ((saveReversalData || !currentStressStrainData.unloadCurves[layerIndex].Any() || projectSettings.generateExcessPWP) && currentStrain <= 0)
                    {
                        double projectedStress = CalculateStress(layerIndex, currentStrain, modDeg, stressDeg, reductionFactor);
                        CheckBackbone(false, layerIndex, projectedStress);
                        if (!projectSettings.generateExcessPWP)
                            UpdateReductionFactor(currentHyperbolicData, layerIndex, modelLayer, currentStressStrainData.state);
                    }
                }
            }
        }

        /// <summary>
        /// Stress on a reversal curve: reversal stress plus F·2·τb((γ-γr)/2) plus (1-F)·secant
        /// modulus at the peak times (γ-γr); F = 1 gives the pure doubled-backbone branch.
        /// </summary>
        private double CalculateStress(int layer, double strain, double modDeg, double stressDeg, double reductionFactor)
        {
            double reversalStrain = currentStressStrainData.reversalStrain[layer];
            double reversalStress = currentStressStrainData.reversalStress[layer];
            double maxStrain = currentHyperbolicData.layerMaxStrain[layer];

            return reversalStress
                + reductionFactor * 2 * CalculateBackboneStress(Layers[layer], layer, (strain - reversalStrain) / 2, modDeg, stressDeg, currentStressStrainData.state)
                + (1 - reductionFactor) * Math.Abs(CalculateBackboneStress(Layers[layer], layer, maxStrain, modDeg, stressDeg, currentStressStrainData.state) / maxStrain) * (strain - reversalStrain);
        }

        /// <summary>
        /// Enters or continues the branch for a direction, sets stress on that branch using the
        /// reduction factor stored with its latest curve, then lets older curves take over if the
        /// path has closed a loop.
        /// </summary>
        private void CheckPrevious(bool direction, int layerIndex)
        {
            eStressStrainState state = currentStressStrainData.state[layerIndex];
            double strain = currentHyperbolicData.strain[layerIndex];
            double modDeg = currentHyperbolicData.modDegradation[layerIndex];
            double stressDeg = currentHyperbolicData.stressDegradation[layerIndex];

            // Must run first: it may add the curve and set the reversal point that the stress
            // below uses.
            InitStressStrainCurves(direction, layerIndex);
            if (direction)
            {
                currentHyperbolicData.stress[layerIndex] =
                    CalculateStress(layerIndex, strain, modDeg, stressDeg, currentStressStrainData.loadCurves[layerIndex].Last().reductionFactor);
            }
            else
            {
                currentHyperbolicData.stress[layerIndex] =
                    CalculateStress(layerIndex, strain, modDeg, stressDeg, currentStressStrainData.unloadCurves[layerIndex].Last().reductionFactor);
            }

            // The curve list of the current direction is passed.
            UpdateStrainStressCurves(direction, direction ? currentStressStrainData.loadCurves[layerIndex] : currentStressStrainData.unloadCurves[layerIndex], layerIndex);
        }

        /// <summary>
        /// On a change of direction, closes the last curve of the old direction at the snapshot
        /// point and opens a new one there; e.g. strain rising to 0.001 then falling opens an
        /// unloading curve starting at 0.001.
        /// </summary>
        private void InitStressStrainCurves(bool direction, int layerIndex)
        {
            eStressStrainState state = currentStressStrainData.state[layerIndex];
            double tempStrain = tempHyperbolicData.strain[layerIndex];
            double currentStrain = currentHyperbolicData.strain[layerIndex];
            double tempStress = tempHyperbolicData.stress[layerIndex];
            double currentStress = currentHyperbolicData.stress[layerIndex];
            double modDeg = currentHyperbolicData.modDegradation[layerIndex];
            double stressDeg = currentHyperbolicData.stressDegradation[layerIndex];
            double reductionFactor = currentHyperbolicData.reductionFactor[layerIndex];

            List<StrainStressCurve> prevCurve = direction ? currentStressStrainData.unloadCurves[layerIndex] : currentStressStrainData.loadCurves[layerIndex];
            List<StrainStressCurve> nextCurve = direction ? currentStressStrainData.loadCurves[layerIndex] : currentStressStrainData.unloadCurves[layerIndex];
            eStressStrainState nextState = direction ? eStressStrainState.Loading : eStressStrainState.Unloading;

            // Nothing happens while the direction is unchanged.
            if (state != nextState)
            {
                currentStressStrainData.state[layerIndex] = nextState;
                if (prevCurve.Any())
                {
                    prevCurve.Last().endStrain = tempStrain;
                    prevCurve.Last().endStress = tempStress;
                }

                // With pore pressure generation, leaving the backbone is when the peak strain and
                // reduction factor are refreshed.
                if (projectSettings.generateExcessPWP && tempStressStrainData.state[layerIndex] == eStressStrainState.Backbone)
                {
                    currentHyperbolicData.layerMaxStrain[layerIndex] = Math.Max(Math.Abs(currentStressStrainData.minStrain[layerIndex]), Math.Abs(currentStressStrainData.maxStrain[layerIndex]));
                    UpdateReductionFactor(currentHyperbolicData, layerIndex, Layers[layerIndex], currentStressStrainData.state);
                }

                // The new curve stores the degradation and reduction factor in force at the
                // reversal, so later rejoining can restore them.
                nextCurve.Add(new StrainStressCurve(tempStrain, tempStress, modDeg, stressDeg, reductionFactor));

                currentStressStrainData.reversalStrain[layerIndex] = tempStrain;
                currentStressStrainData.reversalStress[layerIndex] = tempStress;
            }
        }

        /// <summary>
        /// Walks the older curves of one direction from newest to oldest, dropping those the path
        /// has left and, if the path crosses the most recent remaining one, snapping onto it and
        /// discarding newer curves.
        /// </summary>
        private void UpdateStrainStressCurves(bool direction, IList<StrainStressCurve> curves, int layerIndex)
        {
            // With at most one curve there is no older curve to rejoin.
            int curveCount = curves.Count;
            //should have already been initialized
            if (curveCount <= 1)
                return;

            double tempStrain = tempHyperbolicData.strain[layerIndex];
            double currentStrain = currentHyperbolicData.strain[layerIndex];
            double tempStress = tempHyperbolicData.stress[layerIndex];
            double currentStress = currentHyperbolicData.stress[layerIndex];

            for (int curveIndex = curveCount - 2; curveIndex >= 0; curveIndex--)
            {
                StrainStressCurve strainStressCurve = curves[curveIndex];
                bool isBeyondStress = direction ? tempStress > strainStressCurve.endStress : tempStress < strainStressCurve.endStress;
                // A curve whose strain range no longer holds the snapshot strain is removed, with
                // one exception kept under pore pressure generation.
                if (tempStrain > strainStressCurve.endStrain || tempStrain < strainStressCurve.startStrain)
                {
                    if (!projectSettings.generateExcessPWP
                        || !(isBeyondStress &&  curveIndex == currentStressStrainData.loadCurves[layerIndex].Count - 2))
                    {
                        curves.RemoveAt(curveIndex);
                        continue;
                    }
                }

                curveCount = curves.Count;
                bool isBetween = direction ? tempStrain >= strainStressCurve.startStrain : tempStrain <= strainStressCurve.endStrain;
                // Only the curve just below the newest is tested for rejoining, and only when the
                // snapshot strain lies on its side of the start.
                if (curveIndex == curveCount - 2 && isBetween)
                {
                    currentStressStrainData.reversalStrain[layerIndex] = strainStressCurve.startStrain;
                    currentStressStrainData.reversalStress[layerIndex] = strainStressCurve.startStress;

                    double projectedTempStress = CalculateStress(layerIndex, tempStrain, strainStressCurve.modDeg, strainStressCurve.stressDeg, strainStressCurve.reductionFactor);
                    double projectedCurrentStress = CalculateStress(layerIndex, currentStrain, strainStressCurve.modDeg, strainStressCurve.stressDeg, strainStressCurve.reductionFactor);

                    // Rejoins when the step from snapshot to current crosses the older curve and
                    // ends on or beyond it in the loading direction.
                    if (SoilLayerHelpers.CheckIntersection(tempStrain, currentStrain, tempStress, currentStress, projectedTempStress, projectedCurrentStress)
                        && (direction ? currentStress >= projectedCurrentStress : currentStress <= projectedCurrentStress))
                    {
                        currentHyperbolicData.stress[layerIndex] = projectedCurrentStress;
                        currentHyperbolicData.modDegradation[layerIndex] = strainStressCurve.modDeg;
                        currentHyperbolicData.stressDegradation[layerIndex] = strainStressCurve.stressDeg;
                        currentHyperbolicData.reductionFactor[layerIndex] = strainStressCurve.reductionFactor;

                        // The closed loop's newer curves are dropped, leaving the rejoined curve
                        // last.
                        while (curves.Count > (curveIndex + 1))
                        {
                            curves.RemoveAt(curves.Count - 1);
                        }

                        continue;
                    }
                    else
                    {
                        // Otherwise the reversal point goes back to the newest curve's start so
                        // later stress uses that curve.
                        currentStressStrainData.reversalStrain[layerIndex] = curves.Last().startStrain;
                        currentStressStrainData.reversalStress[layerIndex] = curves.Last().startStress;
                    }
                }
            }
        }

        /// <summary>
        /// Puts the layer back on the backbone when the direction-specific check finds the path
        /// reaching it, taking the backbone stress at the current strain.
        /// </summary>
        private void CheckBackbone(bool direction, int layerIndex, double projectedStress)
        {
            double tempStrain = tempHyperbolicData.strain[layerIndex];
            double currentStrain = currentHyperbolicData.strain[layerIndex];
            double tempStress = tempHyperbolicData.stress[layerIndex];
            double currentStress = currentHyperbolicData.stress[layerIndex];

            if (direction)
            {
                double backboneStress;
                if (CheckBackboneLoading(layerIndex, tempStrain, currentStrain, tempStress, currentStress, projectedStress, out backboneStress))
                {
                    currentStressStrainData.state[layerIndex] = eStressStrainState.Backbone;
                    currentHyperbolicData.stress[layerIndex] = backboneStress;
                }
            }
            else
            {
                double backboneStress;
                if (CheckBackboneUnloading(layerIndex, tempStrain, currentStrain, tempStress, currentStress, projectedStress, out backboneStress))
                {
                    currentStressStrainData.state[layerIndex] = eStressStrainState.Backbone;
                    currentHyperbolicData.stress[layerIndex] = backboneStress;
                }
            }
        }

        /// <summary>
        /// Decides whether a loading path has reached the backbone; currentBackbone returns the
        /// backbone stress from the last check made.
        /// </summary>
        private bool CheckBackboneLoading(int layerIndex, double tempStrain, double currStrain,
            double tempStress, double currStress, double projectedStress, out double currentBackbone)
        {
            var curState = currentStressStrainData.state;
            var tempBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, tempStrain, currentHyperbolicData.modDegradation[layerIndex], currentHyperbolicData.stressDegradation[layerIndex], curState);
            currentBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, currStrain, currentHyperbolicData.modDegradation[layerIndex], currentHyperbolicData.stressDegradation[layerIndex], curState);
            // The step counts as reaching the backbone if either the solved stress or the
            // projected branch stress crosses it and ends at or above it.
            bool DoesItIntersect = SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, currStress, tempBackbone, currentBackbone) && currStress >= currentBackbone
                || SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, projectedStress, tempBackbone, currentBackbone) && projectedStress >= currentBackbone;
            bool changeState = false;

            if (DoesItIntersect)
            {
                currentHyperbolicData.SaveLastBackboneDegradation(layerIndex);
                changeState = true;
            }
            else if (currentStressStrainData.loadCurves[layerIndex].Count < 2 && Math.Abs(currStrain) >= Math.Abs(currentStressStrainData.reversalStrain[layerIndex]) && !projectSettings.generateExcessPWP)
            {
                // Without pore pressure, a layer with under two loading curves returns to the
                // backbone once its strain magnitude reaches that of the reversal point.
                currentHyperbolicData.SaveLastBackboneDegradation(layerIndex);
                changeState = true;
            }
            else if (projectSettings.generateExcessPWP)
            {
                // With pore pressure the backbone may have degraded since it was left, so the
                // degradation saved at that time is tried, and on a match it is restored.
                tempBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, tempStrain,
                    currentHyperbolicData.lastBackboneDegradation[layerIndex].Mod, currentHyperbolicData.lastBackboneDegradation[layerIndex].Stress, curState);
                currentBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, currStrain,
                    currentHyperbolicData.lastBackboneDegradation[layerIndex].Mod, currentHyperbolicData.lastBackboneDegradation[layerIndex].Stress, curState);
                DoesItIntersect = SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, currStress, tempBackbone, currentBackbone) && currStress >= currentBackbone
                    || SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, projectedStress, tempBackbone, currentBackbone) && projectedStress >= currentBackbone;
                if (DoesItIntersect)
                {
                    currentHyperbolicData.ReadLastBackboneDegradation(layerIndex);
                    changeState = true;
                }
                else
                {
                    //base stiffness values for layers
                    tempBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, tempStrain, 1, 1, curState);
                    // Last try uses the undegraded backbone, and a match resets both degradation
                    // factors to 1.
                    currentBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, currStrain, 1, 1, curState);
                    DoesItIntersect = SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, currStress, tempBackbone, currentBackbone) && currStress >= currentBackbone
                        || SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, projectedStress, tempBackbone, currentBackbone) && projectedStress >= currentBackbone;
                    if (DoesItIntersect)
                    {
                        currentHyperbolicData.modDegradation[layerIndex] = 1;
                        currentHyperbolicData.stressDegradation[layerIndex] = 1;
                        changeState = true;
                    }
                }
            }
            if (changeState)
            {
                // Returning to the backbone discards the loading branch memory.
                currentStressStrainData.ClearLoadCurves(layerIndex);
            }
            return changeState;
        }

        /// <summary>
        /// Mirror of CheckBackboneLoading for unloading, with the comparisons reversed so the path
        /// must end at or below the backbone.
        /// </summary>
        private bool CheckBackboneUnloading(int layerIndex, double tempStrain, double currStrain,
            double tempStress, double currStress, double projectedStress, out double currentBackbone)
        {
            var curState = currentStressStrainData.state;
            var tempBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, tempStrain, currentHyperbolicData.modDegradation[layerIndex], currentHyperbolicData.stressDegradation[layerIndex], curState);
            currentBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, currStrain, currentHyperbolicData.modDegradation[layerIndex], currentHyperbolicData.stressDegradation[layerIndex], curState);
            bool DoesItIntersect = SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, currStress, tempBackbone, currentBackbone) && currStress <= currentBackbone
                || SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, projectedStress, tempBackbone, currentBackbone) && projectedStress <= currentBackbone;
            bool changeState = false;

            if (DoesItIntersect)
            {
                currentHyperbolicData.SaveLastBackboneDegradation(layerIndex);
                changeState = true;
            }
            else if (currentStressStrainData.unloadCurves[layerIndex].Count < 2 && Math.Abs(currStrain) >= Math.Abs(currentStressStrainData.reversalStrain[layerIndex]) && !projectSettings.generateExcessPWP)
            {
                currentHyperbolicData.SaveLastBackboneDegradation(layerIndex);
                changeState = true;
            }
            else if (projectSettings.generateExcessPWP)
            {
                tempBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, tempStrain,
                    currentHyperbolicData.lastBackboneDegradation[layerIndex].Mod, currentHyperbolicData.lastBackboneDegradation[layerIndex].Stress, curState);
                currentBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, currStrain,
                    currentHyperbolicData.lastBackboneDegradation[layerIndex].Mod, currentHyperbolicData.lastBackboneDegradation[layerIndex].Stress, curState);
                DoesItIntersect = SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, currStress, tempBackbone, currentBackbone) && currStress <= currentBackbone
                    || SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, projectedStress, tempBackbone, currentBackbone) && projectedStress <= currentBackbone;

                if (DoesItIntersect)
                {
                    currentHyperbolicData.ReadLastBackboneDegradation(layerIndex);
                    changeState = true;
                }
                else
                {
                    //base stiffness values for layers
                    tempBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, tempStrain, 1, 1, curState);
                    currentBackbone = CalculateBackboneStress(Layers[layerIndex], layerIndex, currStrain, 1, 1, curState);
                    DoesItIntersect = SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, currStress, tempBackbone, currentBackbone) && currStress <= currentBackbone
                        || SoilLayerHelpers.CheckIntersection(tempStrain, currStrain, tempStress, projectedStress, tempBackbone, currentBackbone) && projectedStress <= currentBackbone;
                    if (DoesItIntersect)
                    {
                        currentHyperbolicData.modDegradation[layerIndex] = 1;
                        currentHyperbolicData.stressDegradation[layerIndex] = 1;
                        changeState = true;
                    }
                }
            }
            if (changeState)
            {
                currentStressStrainData.ClearUnloadCurves(layerIndex);
            }

            return changeState;
        }

        /// <summary>
        /// Recomputes each layer's spring from its tangent stiffness since the snapshot, capped at
        /// the initial G/h, and reassembles the tridiagonal matrix in the same pattern as
        /// BuildMatricies.
        /// </summary>
        private void UpdateStiffnessMatrix()
        {
            int numLayers = Layers.Count;

            for (int i = 0; i < numLayers; i++)
            {
                Vector<double> C_temp_strain = currentHyperbolicData.strain;
                Vector<double> C_temp_stress = currentHyperbolicData.stress;
                Vector<double> T_temp_strain = tempHyperbolicData.strain;
                Vector<double> T_temp_stress = tempHyperbolicData.stress;

                // Strain changes under 1e-7 would make the stress-over-strain ratio unreliable, so
                // the snapshot spring is kept.
                if (Math.Abs(C_temp_strain[i] - T_temp_strain[i]) >= 1e-7)
                {
                    // Example: G = 50000 and h = 2 cap the spring at 25000; a stress change of 3
                    // over a strain change of 1e-4 gives 30000/2 = 15000.
                    newStiffness[i] = Math.Min(Layers[i].ShearModulus / Layers[i].Thickness, Math.Abs((C_temp_stress[i] - T_temp_stress[i]) / (C_temp_strain[i] - T_temp_strain[i])) / Layers[i].Thickness);
                }
                else
                {
                    newStiffness[i] = tempStiffness[i];
                }
            }

            // Off-diagonal entries are rewritten along with the diagonal, so the matrix stays
            // symmetric.
            Stiffness[0, 0] = newStiffness[0];

            for (int i = 1; i < numLayers; i++)
            {
                Stiffness[i, i] = newStiffness[i - 1] + newStiffness[i];
                Stiffness[i, i - 1] = -newStiffness[i - 1];
                Stiffness[i - 1, i] = Stiffness[i, i - 1];
            }

            if (Bedrock.ElasticHalfSpace)
            {
                Stiffness[numLayers, numLayers] = newStiffness[numLayers - 1];
                Stiffness[numLayers, numLayers - 1] = -newStiffness[numLayers - 1];
                Stiffness[numLayers - 1, numLayers] = Stiffness[numLayers, numLayers - 1];
            }
        }

        /// <summary>
        /// Refreshes damping after a stiffness change; a single fixed-frequency Rayleigh term
        /// depends only on mass, so it is left as is.
        /// </summary>
        private void UpdateDampingMatrix()
        {
            if (IsRayLeighDamping)
            {
                if (rayleigh.Count > 1 || IsRayleighModes)
                {
                    UpdateRayleighDamping();
                }
                else { return; }
            }
            else
            {
                CalculateFrequencyIndependentDamping();
            }

            // The Newmark right-hand side reads A2, so it must follow the new damping.
            A2 = 2 * Damping;
        }

        /// <summary>
        /// Returns the sub-increment acceleration changes for motion step motionIndex, taken as
        /// differences of a spectrum-interpolated record with size samples per original step; for
        /// size 1 it is the plain sample difference.
        /// </summary>
        private Vector<double> GetAccelIncrementsPadded(IMotion motion, int motionIndex, int size)
        {
            Vector<double> accelInc = Vector<double>.Build.Dense(size);

            if (size > 1)
            {
                for (int i = 0; i < interpolatedMotions.Count; i++)
                {
                    // Reuses the densified record already built for this sub-increment count.
                    if (interpolatedMotions[i].reductionFactor == size)
                    {
                        // Original sample k sits at densified index k·size, so step i spans
                        // indices (i-1)·size to i·size; e.g. size 4 and i = 3 give differences
                        // from index 8 through 12.
                        double[] vs = SoilLayerHelpers.SubtractArrays(size,
                            interpolatedMotions[i].motions.Skip((motionIndex - 1) * size + 1).ToArray(),
                            interpolatedMotions[i].motions.Skip((motionIndex - 1) * size).ToArray());

                        accelInc = Vector<double>.Build.Dense(vs);
                        return accelInc;
                    }
                }

                // The densified motion holds n·f − f + 1 points, interpolated by zero-padding the
                // record's spectrum.
                InterpolatedMotion interpolatedMotion = new()
                {
                    reductionFactor = size,
                    motions = DSHelper.ReduceTimestep(inputMotion.accelerationData.ToArray(), size).ToList()
                };

                interpolatedMotions.Add(interpolatedMotion);

                // The differences are then in the same units as the size 1 case, which multiplies
                // by gravity.
                interpolatedMotion.motions = interpolatedMotion.motions.Select(x => x * unitProvider.Gravity).ToList();

                double[] v = SoilLayerHelpers.SubtractArrays(size,
                interpolatedMotion.motions.Skip((motionIndex - 1) * size + 1).ToArray(),
                interpolatedMotion.motions.Skip((motionIndex - 1) * size).ToArray());

                accelInc = Vector<double>.Build.Dense(v);
            }
            else
            {
                accelInc[0] = (inputMotion.accelerationData[motionIndex] - inputMotion.accelerationData[motionIndex - 1]) * unitProvider.Gravity;
            }

            return accelInc;
        }

        /// <summary>
        /// Splits the step's acceleration change evenly; e.g. 0.02 to 0.05 with 3 parts gives 0.01
        /// each, times gravity.
        /// </summary>
        private Vector<double> GetAccelIncrementsLinear(IMotion motion, int motionIndex, int size)
        {
            if (size == 0)
                return Vector<double>.Build.Dense(size);

            double accelInc = (motion.accelerationData[motionIndex] - motion.accelerationData[motionIndex - 1]) / size * unitProvider.Gravity;
            return Vector<double>.Build.Dense(size, accelInc);
        }

        /// <summary>
        /// When any zero-padded run densified the record, rewrites the input motion at the densest
        /// sub-step and sets fixed, single-increment linear stepping so a rerun follows those
        /// samples one by one.
        /// </summary>
        private void PrepareZeroPaddedRedo()
        {
            //find max
            int maxSize = inputMotion.numPoints;
            int reductionFactor = 1;
            foreach (InterpolatedMotion interpolatedMotion in interpolatedMotions)
            {
                // Densified length is n·f - f + 1; e.g. 1000 points with factor 4 give 3997.
                int size = inputMotion.numPoints * interpolatedMotion.reductionFactor - interpolatedMotion.reductionFactor + 1;
                if (size > maxSize)
                {
                    maxSize = size;
                    reductionFactor = interpolatedMotion.reductionFactor;
                }
            }

            //rebuild data
            if (maxSize != inputMotion.numPoints)
            {
                printInterpolatedMotions();
                // The new step is the old one divided by the chosen factor, matching the densified
                // spacing.
                inputMotion.timeStep /= reductionFactor;

                // Output holders must grow to the new point count before any rerun writes to them.
                SoilLayerHelpers.ResizeDataHolders(profilesProvider.activeProfile, maxSize, projectSettings);
                ISeismicData[] temp = inputMotion.seismicData.ToArray();
                Array.Resize(ref temp, maxSize);
                // This cached record is already scaled by gravity, which the loop below divides
                // back out.
                IList<double> densified = interpolatedMotions.First(x => x.reductionFactor == reductionFactor).motions;

                inputMotion.seismicData.Clear();
                for (int i = 0; i < temp.Length; i++)
                {
                    // Points past the old count are new. Every point takes the densified value,
                    // which is stored times gravity, on the new step.
                    ISeismicData newPoint = temp[i] ?? new SeismicRecord();
                    // Times restart from the first point's time at the new spacing, so existing
                    // points are retimed too.
                    newPoint.Time = temp[0].Time + i * inputMotion.timeStep;
                    newPoint.Acceleration = densified[i] / unitProvider.Gravity;
                    inputMotion.seismicData.Add(newPoint);
                }

                // Fixed stepping with one sub-increment and linear interpolation makes a rerun
                // step through the densified samples directly.
                projectSettings.timeHistoryInterpolationMethod = eTimeHistoryInterpolationMethod.LINEAR;
                projectSettings.stepControl = eStepControl.FIXED;
                projectSettings.numSubIncrements = 1;
            }
        }

        /// <summary>
        /// One explicit sub-step: predicts the velocity change, computes acceleration from the
        /// lumped-mass balance M·a = M·Δag - K·Δu - C·Δv, then refines velocity, displacement and
        /// strain by trapezoidal updates until strains settle or numIterations is reached.
        /// </summary>
        private void CalculateExplicitIntegration(double timeStep, double accelInc, bool first)
        {
            // The first sub-step has no earlier velocity change, so it starts from dt·a; later
            // sub-steps extrapolate as 2·dt·a minus the previous change.
            if (first)
            {
                delVel = timeStep * tempHyperbolicData.acc;
            }
            else
            {
                delVel = (2 * timeStep * tempHyperbolicData.acc) - delVel;
            }

            Vector<double> totalDelU = 0.5 * timeStep * (tempHyperbolicData.vel - (tempHyperbolicData.vel + delVel));

            // Acceleration is found pointwise through the inverse lumped masses, so no linear
            // solve is needed.
            currentHyperbolicData.acc = tempHyperbolicData.acc +
                massDiagInverse.PointwiseMultiply((accelInc * massDiag) - (Stiffness.Multiply(totalDelU)) - (Damping * delVel));

            delVel = 0.5 * timeStep * (tempHyperbolicData.acc + currentHyperbolicData.acc);

            totalDelU = 0.5 * timeStep * (tempHyperbolicData.vel * 2 + delVel);

            Vector<double> temp_strain = currentHyperbolicData.strain.Clone();

            int iterations = projectSettings.numIterations;
            // Each pass recomputes acceleration from the latest displacement and velocity
            // increments and updates the state and strains from them.
            for (int num = 0; num < iterations; num++)
            {
                currentHyperbolicData.acc = tempHyperbolicData.acc +
                    massDiagInverse.PointwiseMultiply((accelInc * massDiag) - (Stiffness * totalDelU) - (Damping * delVel));

                delVel = 0.5 * timeStep * (tempHyperbolicData.acc + currentHyperbolicData.acc);

                currentHyperbolicData.vel = tempHyperbolicData.vel + delVel;

                totalDelU = 0.5 * timeStep * (tempHyperbolicData.vel + currentHyperbolicData.vel);

                currentHyperbolicData.u = tempHyperbolicData.u + totalDelU;

                for (int layerIndex = 0; layerIndex < Layers.Count - 1 + (Bedrock.ElasticHalfSpace ? 1 : 0); layerIndex++)
                {
                    currentHyperbolicData.strain[layerIndex] = (currentHyperbolicData.u[layerIndex + 1] - currentHyperbolicData.u[layerIndex]) / Layers[layerIndex].Thickness;
                }

                if (!Bedrock.ElasticHalfSpace)
                {
                    currentHyperbolicData.strain[Layers.Count - 1] = (-currentHyperbolicData.u[Layers.Count - 1]) / Layers.Last().Thickness;
                }

                // Relative strain change between passes, checked against ErrorTolerance as in the
                // implicit loop.
                Vector<double> normalized = ((currentHyperbolicData.strain - temp_strain) / temp_strain).Map<double>(Math.Abs);
                double tolerance = ErrorTolerance;
                if (normalized.Max() <= tolerance) { break; }

                temp_strain = currentHyperbolicData.strain.Clone();
            }

            // A last acceleration update from the final increments, so the stored acceleration
            // matches the stored displacement and velocity.
            currentHyperbolicData.acc = tempHyperbolicData.acc +
                   massDiagInverse.PointwiseMultiply((accelInc * massDiag) - (Stiffness.Multiply(totalDelU)) - (Damping * delVel));
        }

        /// <summary>
        /// Snapshots the whole current state into temp, including the springs, marking the start of
        /// a sub-increment.
        /// </summary>
        public void CopyCurrentData()
        {
            tempHyperbolicData.CopyProperties(currentHyperbolicData);
            tempStressStrainData.CopyProperties(currentStressStrainData);
            tempPWPData.CopyProperties(currentPWPData);
            newStiffness.CopyTo(tempStiffness);
        }

        /// <summary>
        /// Restores only the path-dependent state from the snapshot; displacement, velocity,
        /// acceleration and strain are recomputed by the solve, so they are not copied.
        /// </summary>
        public void ResetCurrentData()
        {
            tempHyperbolicData.layerMaxStrain.CopyTo(currentHyperbolicData.layerMaxStrain);
            tempHyperbolicData.reductionFactor.CopyTo(currentHyperbolicData.reductionFactor);
            currentHyperbolicData.lastBackboneDegradation = tempHyperbolicData.lastBackboneDegradation.ToList();
            currentPWPData.CopyProperties(tempPWPData);
            currentStressStrainData.CopyProperties(tempStressStrainData);
        }

        /// <summary>
        /// Writes the state after motion step Index into each layer's output, converting solver
        /// quantities into reported ones.
        /// </summary>
        public void SaveDataToSoilLayer(int Index, bool Explicit = false)
        {
            SolutionType solutionType = projectSettings.solutionType;

            for (int i = 0; i < Layers.Count; i++)
            {
                var output = Layers[i].output;
                // Acceleration is reported as input minus the solved acceleration over gravity,
                // strain in percent, stress as a ratio to effective vertical stress, and velocity
                // and displacement with their sign flipped.
                output.Update
                (
                    index: Index,
                    accVal: -(currentHyperbolicData.acc[i] / unitProvider.Gravity) + (inputMotion.accelerationData[Index]),
                    strainVal: (currentHyperbolicData.strain[i]) * 100,
                    stressVal: (currentHyperbolicData.stress[i] / Layers[i].EffectiveVerticalStress),
                    velVal: -(currentHyperbolicData.vel[i]) + (Explicit && Bedrock.ElasticHalfSpace ? currentHyperbolicData.vel.Last() : 0),
                    disVal: -(currentHyperbolicData.u[i]) + (Explicit && Bedrock.ElasticHalfSpace ? currentHyperbolicData.u.Last() : 0),
                    pwpVal: currentPWPData.pwp[i],
                    updatePWP: projectSettings.generateExcessPWP && (solutionType == SolutionType.TimeDomain || solutionType == SolutionType.StrainDomain)
                );
            }

            if (projectSettings.bedrockOutputDeconvolution)
            {
                // With a half-space the base node's response is reported; with a rigid base it is
                // the input motion itself.
                Bedrock.output.acceleration[Index] = Bedrock.ElasticHalfSpace ? -(currentHyperbolicData.acc[Layers.Count] / unitProvider.Gravity) + (inputMotion.accelerationData[Index]) : inputMotion.accelerationData[Index];
            }
        }

        /// <summary>
        /// Sets the reduction factor from the secant modulus ratio G/Gmax at the layer's peak
        /// strain on the undegraded backbone; e.g. Darendeli form with P1 0.6, P2 0.1 and ratio 0.5
        /// gives about 0.56.
        /// </summary>
        public static void UpdateReductionFactor(HyperbolicCalculationData data, int index, ISoilLayer layer, IList<eStressStrainState> stateList)
        {
            if (layer.reductionFactorFormulation == eReductionFactorFormulation.None)
                return;

            double strain = data.layerMaxStrain[index];
            double backboneStress = CalculateBackboneStress(layer, index, strain, 1, 1, stateList);
            // At zero peak strain this is 0/0; invalid values leave the earlier factor untouched.
            double secantStiffness = Math.Abs(backboneStress / strain) / layer.ShearModulus;

            //return if nan to avoid erasing completed prior calculations
            if (SoilLayerHelpers.InvalidDouble(secantStiffness))
            {
                return;
            }

            switch (layer.reductionFactorFormulation)
            {
                case eReductionFactorFormulation.MRDF_UIUC:
                    // UIUC form: P1 - P2·(1 - G/Gmax)^P3.
                    data.reductionFactor[index] = layer.P1 - layer.P2 * Math.Pow(1.0 - secantStiffness, layer.P3);
                    break;
                case eReductionFactorFormulation.MRDF_Darendeli:
                    data.reductionFactor[index] = layer.P1 * Math.Pow(secantStiffness, layer.P2);
                    break;
            }
        }

        public static void CalculateReferenceStrain(IList<ISoilLayer> Layers, IProvideUnits unitProvider)
        {
            foreach (ISoilLayer Layer in Layers)
            {
                SoilLayerHelpers.CalculateReferenceStrain(Layer, unitProvider);
            }
        }

        /// <summary>
        /// Evaluates the backbone stress for the layer's model, with modDeg scaling stiffness and
        /// stressDeg scaling strength; the ratio S3 = modDeg/stressDeg shifts the strain scale.
        /// </summary>
        public static double CalculateBackboneStress(ISoilLayer layer, int layerIndex, double strain, double modDeg, double stressDeg, IList<eStressStrainState> stateList)
        {
            // Invalid ratios, such as a zero degradation factor, become 0 rather than propagating.
            double S3 = modDeg / stressDeg;
            S3 = SoilLayerHelpers.InvalidDouble(S3) ? 0 : S3;

            double S2 = stressDeg / modDeg;
            S2 = SoilLayerHelpers.InvalidDouble(S2) ? 0 : S2;

            double analyticalStress = 0;
            if (layer.soilModel == eSoilModel.MKZ)
            {
                // MKZ: τ = G·δm·γ / (1 + β·S3^s·|γ/γr|^s); e.g. with δm = S3 = β = s = 1 and γ =
                // γr, τ = Gγ/2.
                analyticalStress = (strain * layer.ShearModulus * modDeg) / (1 + layer.Beta * Math.Pow(S3, layer.S) * Math.Pow(Math.Abs(strain / layer.ReferenceStrain), layer.S));
            }
            else if (layer.soilModel == eSoilModel.GQ_H)
            {
                // The GQ/H curvature θ grows from Theta1 toward Theta1 + Theta2 as strain rises,
                // using the unscaled strain ratio.
                double expRefStrain = Math.Pow(Math.Abs(strain) / layer.ReferenceStrain, layer.A);
                double expo = layer.Theta1 + (layer.Theta2 * layer.Theta4 * Math.Pow(expRefStrain, layer.Theta5)) / (Math.Pow(layer.Theta3, layer.Theta5) + layer.Theta4 * Math.Pow(expRefStrain, layer.Theta5));
                expRefStrain = Math.Pow(S3 * Math.Abs(strain) / layer.ReferenceStrain, layer.A);
                // For small strain the bracket tends to 1, so stress tends to G·δm·γ.
                analyticalStress = Math.Pow(2 / (1 + expRefStrain + Math.Sqrt(Math.Pow(1 + expRefStrain, 2) - 4 * stressDeg * expo * expRefStrain)), 1.0 / layer.A) * layer.ShearModulus * modDeg * strain;
            }
            else if (layer.soilModel == eSoilModel.Yee)
            {
                // Yee: below gamma1 the curve is hyperbolic in the alpha exponent and keeps the
                // sign of strain.
                if (Math.Abs(strain) <= layer.gamma1)
                {
                    return layer.ShearModulus * strain * modDeg / (1 + Math.Pow(S3, layer.alpha) * Math.Pow(Math.Abs(strain / layer.ReferenceStrain), layer.alpha));
                }
                // Above gamma1, stress starts at tauC with slope hC and grows hyperbolically
                // toward the scaled shear strength, using the strain magnitude.
                double tauC = layer.ShearModulus * layer.gamma1 * modDeg / (1 + Math.Pow(S3, layer.alpha) * Math.Pow(layer.gamma1 / layer.ReferenceStrain, layer.alpha));
                double hC = layer.ShearModulus * ((1 + (1 - layer.alpha) * Math.Pow(S3, layer.alpha) * Math.Pow(layer.gamma1 / layer.ReferenceStrain, layer.alpha)) / Math.Pow(1 + Math.Pow(modDeg / stressDeg, layer.alpha) * Math.Pow(layer.gamma1 / layer.ReferenceStrain, layer.alpha), 2));
                double gammaReal = Math.Abs(strain) - layer.gamma1;
                double gammaC = Math.Abs((layer.ShearStrength * stressDeg - tauC) / hC / S2);
                double cKNonReal = hC * gammaReal * stressDeg / (1.0 + S3 * (gammaReal / gammaC));
                // The magnitude-based branch needs its sign from CheckStressInversion.
                return (tauC + cKNonReal) * CheckStressInversion(strain, layerIndex, stateList);
            }
            return analyticalStress;
        }

        /// <summary>
        /// Returns -1 when the layer is on the backbone at negative strain or is unloading, else 1;
        /// an empty state list gives 1.
        /// </summary>
        public static double CheckStressInversion(double baseStrain, int stateIndex, IList<eStressStrainState> stateList)
        {
            if (!stateList.Any())
                return 1;

            bool isLoadingA = stateList[stateIndex] == eStressStrainState.Backbone
                && Math.Sign(baseStrain) < 0;
            bool isUnloadingA = stateList[stateIndex] == eStressStrainState.Unloading;

            if (!(isLoadingA || isUnloadingA))
                return 1;

            return  -1;
        }

        /// <summary>
        /// Builds a Masing-type damping curve from the backbone over the strain grid, scaled by the
        /// reduction factor and added to the minimum damping, then interpolates it in log strain at
        /// the effective strain.
        /// </summary>
        public static double CalculateStrainCompatibleDamping(ISoilLayer layer, int layerIndex, double effectiveShearStrain, IList<eStressStrainState> stateList, IProvideUnits unitProvider)
        {
            double E_equal_quarter_K_squared = 0;
            double Last_Stress = 0;
            double Last_Strain = 0;
            double DMIN = layer.DMin;

            // A missing shear modulus is computed and stored on the layer, so the call can change
            // the layer.
            if (layer.ShearModulus == 0)
            {
                layer.ShearModulus = SoilLayerHelpers.CalculateShearModulus(layer.ShearWaveVelocity, layer.UnitWeight, unitProvider.Gravity);
            }

            if (layer.soilModel == eSoilModel.MKZ)
            {
                // MKZ minimum damping uses the same stress scaling as the damping matrices.
                DMIN = DMIN / Math.Pow(layer.EffectiveVerticalStress * unitProvider.StressToKpa, layer.d);
            }

            Vector<double> DampingRatio = Vector<double>.Build.Dense(STRAINS.Length);
            for (int i = 0; i < STRAINS.Length; i++)
            {
                // Uses the undegraded backbone and the given state list, whose sign is removed
                // here.
                Last_Stress = Math.Abs(CalculateBackboneStress(layer, layerIndex, STRAINS[i], 1, 1, stateList));

                if (i == 0)
                {
                    // The first grid point is treated as the start of the area under the curve,
                    // and its hysteretic damping is 0.
                    E_equal_quarter_K_squared = Last_Stress / 2 * STRAINS[0];
                    DampingRatio[0] = 0;
                }
                else
                {
                    E_equal_quarter_K_squared += ((Last_Strain + Last_Stress) / 2) * (STRAINS[i] - STRAINS[i - 1]);
                    // Masing damping from the area E under the backbone: (4/π)·E/(τ·γ) - 2/π.
                    DampingRatio[i] = 4 / Math.PI * E_equal_quarter_K_squared / (Last_Stress * STRAINS[i]) - 2 / Math.PI;
                }

                Last_Strain = Last_Stress;
                double reductionFactor = 1;

                if (layer.reductionFactorFormulation != eReductionFactorFormulation.None)
                {
                    double secantStiffness = Last_Stress / layer.ShearModulus / STRAINS[i];
                    switch (layer.reductionFactorFormulation)
                    {
                        case eReductionFactorFormulation.MRDF_Darendeli:
                            reductionFactor = layer.P1 * Math.Pow(secantStiffness, layer.P2);
                            break;
                        case eReductionFactorFormulation.MRDF_UIUC:
                            reductionFactor = layer.P1 - layer.P2 * Math.Pow(1.0 - secantStiffness, layer.P3);
                            break;
                    }
                }

                // Only the hysteretic part is scaled by the reduction factor; minimum damping is
                // added in full.
                DampingRatio[i] = DMIN + (reductionFactor * DampingRatio[i]);

                // The grid stops just past the effective strain, so entries beyond stay unfilled
                // and are never read below.
                if (STRAINS[i] > effectiveShearStrain)
                    break;
            }

            double StrainCompatibleDamping = 0;

            // At or below the first grid strain the result is just the minimum damping.
            if (effectiveShearStrain <= STRAINS[0])
            {
                StrainCompatibleDamping = DampingRatio[0];
            }
            else if (effectiveShearStrain >= STRAINS.Last())
            {
                StrainCompatibleDamping = DampingRatio.Last();
            }
            else
            {
                for (int i = 1; i < STRAINS.Length; i++)
                {
                    if (effectiveShearStrain <= STRAINS[i])
                    {
                        // Example: effective strain 0.00005 between 0.000044 and 0.000058 gives
                        // ln(1.1364)/ln(1.3182) ≈ 0.463 of the way between the two ratios.
                        double gammaPercent = (Math.Log(effectiveShearStrain) - Math.Log(STRAINS[i - 1])) / (Math.Log(STRAINS[i]) - Math.Log(STRAINS[i - 1]));
                        StrainCompatibleDamping = DampingRatio[i - 1] + gammaPercent * (DampingRatio[i] - DampingRatio[i - 1]);
                        break;
                    }
                }
            }

            return StrainCompatibleDamping;
        }

        /// <summary>
        /// Limits the explicit step by the stiffest layer: 4h/Vs·(sqrt(1 + D²) - D) per layer, then
        /// a tenth of the smallest over π, never above the record step.
        /// </summary>
        public static double CalculateCriticalTimestep(double timestep, IList<ISoilLayer> Layers)
        {
            double CriticalTimestep = 4 * Layers[0].Thickness / Layers[0].ShearWaveVelocity * ((Math.Sqrt(1 + Math.Pow(Layers[0].DMin, 2))) - Layers[0].DMin);

            for (int i = 1; i < Layers.Count; i++)
            {
                double layerCriticalTimestep = 4 * Layers[i].Thickness / Layers[i].ShearWaveVelocity * ((Math.Sqrt(1 + Math.Pow(Layers[i].DMin, 2))) - Layers[i].DMin);

                if (layerCriticalTimestep < CriticalTimestep)
                    CriticalTimestep = layerCriticalTimestep;
            }

            // Example: h = 2, Vs = 200 and D = 0.02 give about 0.0392 s, reduced to about 0.00125
            // s.
            return Math.Min(timestep, CriticalTimestep / Math.PI / 10);
        }

        private void printInterpolatedMotions()
        {
        }

        private void OutputStrainCompatiblePropertiesTD()
        {
        }
    }
}
