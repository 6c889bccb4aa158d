/*
 * Updates each layer's excess pore water pressure ratio during a time-stepped calculation and
 * feeds it back into the layer's modulus and stress degradation factors. CalculatePorePressure
 * picks one of five generation models for each saturated nonlinear layer. Each model reads the
 * temp strain, stress and ratio held by the shared calculation data provider and writes the new
 * ratio and degradation factors into its current data. DissipatePWP then moves pressure between
 * neighbouring layers with an explicit diffusion scheme, splitting the time increment into
 * substeps when one step would be too large. CalculatePEC_GMP has to fill PEC before SandGMP runs,
 * because that model divides by it.
 */
using DeepSoilFile;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;
using System.Linq;
using static DeepSoilProject.Helpers.SoilLayerHelpers;

namespace DeepSoilProject.Calculators
{
    public class PWPCalculator
    {
        private readonly ICalculationDataProvider calculationDataProvider;

        private IProjectSettings projectSettings => calculationDataProvider.projectSettings;
        private IProvideUnits unitProvider => calculationDataProvider.unitProvider;
        private IProfilesProvider profilesProvider => calculationDataProvider.profilesProvider;
        private IMotion inputMotion => calculationDataProvider.inputMotion;



        //temporary variables for computation
        double pwpReversalStrain;
        /// <summary>
        /// Scratch values shared between the model methods and DistributePWP: each model sets them
        /// before calling DistributePWP, which reads them instead of taking them as arguments.
        /// </summary>
        double pwpReversalStress;


        public AnalysisMode AnalysisMode => projectSettings.analysisMode;
        public IList<ISoilLayer> Layers => profilesProvider.activeProfile.soilLayers;
        public IBedrockLayer Bedrock => profilesProvider.activeProfile.bedrockLayer;

        /// <summary>
        /// These properties look up the provider's data on every access, so indexed writes such as
        /// currentModDegradation[i] = ... go into the vectors the provider exposes.
        /// </summary>
        private Vector<double> currentStrain => calculationDataProvider.currentHyperbolicData.strain;
        private Vector<double> tempStrain => calculationDataProvider.tempHyperbolicData.strain;
        private Vector<double> tempStress => calculationDataProvider.tempHyperbolicData.stress;
        private Vector<double> reversalStrain => calculationDataProvider.currentStressStrainData.reversalStrain;
        private Vector<double> reversalStress => calculationDataProvider.currentStressStrainData.reversalStress;
        private Vector<double> currentModDegradation => calculationDataProvider.currentHyperbolicData.modDegradation;
        private Vector<double> tempModDegradation => calculationDataProvider.tempHyperbolicData.modDegradation;
        private Vector<double> currentStressDegradation => calculationDataProvider.currentHyperbolicData.stressDegradation;
        private Vector<double> tempStressDegradation => calculationDataProvider.tempHyperbolicData.stressDegradation;

        public PWPCalculationData currentPWPData => calculationDataProvider.currentPWPData;
        public PWPCalculationData tempPWPData => calculationDataProvider.tempPWPData;

        /// <summary>
        /// One value per layer, filled only for Sand_GMP layers by CalculatePEC_GMP; SandGMP both
        /// multiplies and divides by it.
        /// </summary>
        public Vector<double> PEC;

        public PWPCalculator(ICalculationDataProvider calculationDataProvider)
        {
            this.calculationDataProvider = calculationDataProvider;
            PEC = Vector<double>.Build.Dense(Layers.Count);
        }

        public void DissipatePWP(double timeInc)
        {
            double[] cv = new double[4];
            double[] thickness = new double[3];

            //local time step for this step
            double localTimeInc = timeInc;

            // Cv is computed once per call from the ratio at entry and then reused for every
            // substep below.
            double[] tempCv = new double[Layers.Count];
            //pressure dependent Cv
            //pore water pressure calculations
            for (int i = 0; i < Layers.Count; i++)
            {
                // This must run before the conversion on the next line, because
                // GetPressureDependentCv reads currentPWPData.pwp, which still holds a ratio at
                // this point.
                tempCv[i] = GetPressureDependentCv(Layers[i], i);
                //turn into pore water pressure
                currentPWPData.pwp[i] = currentPWPData.pwp[i] * Layers[i].EffectiveVerticalStress;
            }

            //Try creating a smaller time step for this
            for (int index = 0; index < Layers.Count; index++)
            {
                (cv, thickness) = GetLayerProperties(index, tempCv);
                // top and bottom are centre-to-centre distances to the neighbouring layers; for
                // thicknesses 2, 4 and 6, dz is [1, 2, 3], top = 3 and bottom = 5.
                double top = thickness[0] + thickness[1];
                double bottom = thickness[1] + thickness[2];
                cv[3] = ComputeCompositeCv(cv, thickness, top, bottom);

                // Explicit stability check: when the layer's diffusion number exceeds 0.25,
                // localTimeInc is cut to the value that makes it exactly 0.25; with cv = [1, 1,
                // 1], composite 1, top = bottom = 1 and timeInc 0.5, the number is 0.5, so
                // localTimeInc becomes 0.25.
                if (cv[3] * timeInc / (top + bottom) * ((cv[0] / top) + (cv[1] / bottom)) > 0.25)
                    localTimeInc = Math.Min(localTimeInc, 0.25 / ((cv[0] / top) + (cv[1] / bottom)) * ((top + bottom) / cv[3]));
            }

            // The substep count is rounded up and the step then shrunk so the substeps sum exactly
            // to timeInc; a limit of 0.2 for timeInc 0.5 gives 3 steps of about 0.1667.
            int stepsPerInc = localTimeInc < timeInc ? (int)Math.Ceiling(timeInc / localTimeInc) : 1;
            localTimeInc = localTimeInc < timeInc ? timeInc / stepsPerInc : localTimeInc;

            // Layers are updated in place from top to bottom, so layer index+1 already sees the
            // new pressure of layer index within the same substep.
            for (int x = 0; x < stepsPerInc; x++)
            {
                for (int index = 0; index < Layers.Count; index++)
                {
                    (cv, thickness) = GetLayerProperties(index, tempCv);
                    double top = thickness[0] + thickness[1];
                    double bottom = thickness[1] + thickness[2];
                    cv[3] = ComputeCompositeCv(cv, thickness, top, bottom);

                    double delPWP = ComputePWPChange(index, cv, thickness, top, bottom, localTimeInc);

                    currentPWPData.pwp[index] += delPWP;
                    // The clamp works in pressure units, so the ratio ceiling MaxRu is scaled by
                    // the layer's effective vertical stress.
                    currentPWPData.pwp[index] = SoilLayerHelpers.Clamp(currentPWPData.pwp[index], 0, Layers[index].MaxRu * Layers[index].EffectiveVerticalStress);
                }
            }
            //convert back from pore water pressure to pore water pressure ratio (for computation purposes, not export)
            for (int i = 0; i < Layers.Count; i++)
            {
                // Restores the ratio form that the generation models and GetPressureDependentCv
                // expect on the next call.
                currentPWPData.pwp[i] = currentPWPData.pwp[i] / Layers[i].EffectiveVerticalStress;
            }
        }

        public void CalculatePorePressure()
        {
            // Layers above groundwater or with a linear soil model are skipped and keep whatever
            // ratio they already hold.
            for (int j = 0; j < Layers.Count; j++)
            {
                ISoilLayer Layer = Layers[j];
                bool linear = false;

                if (!Layer.isBelowGroundwater || Layer.soilModel == eSoilModel.Linear || linear)
                    continue;

                // When the strain has not changed there is no new loading, so the temp ratio is
                // copied and the model and stress/strain bookkeeping below are both skipped.
                if (currentStrain[j] == tempStrain[j])
                {
                    currentPWPData.pwp[j] = tempPWPData.pwp[j];
                    continue;
                }

                // Pore pressure models that no case handles leave the ratio untouched but still
                // record the stress and strain below.
                switch (Layer.pwpModel)
                {
                    case ePWPModel.Sand_Vucetic_Dobry:
                        SandVuceticDobry(j);
                        break;
                    case ePWPModel.Clay_Matasovic:
                        ClayVuceticMatasovic(j);
                        break;
                    case ePWPModel.Sand_GMP:
                        SandGMP(j);
                        break;
                    case ePWPModel.Sand_Park_Ahn:
                        SandParkAhn(j);
                        break;
                    case ePWPModel.General_Berrill_Davis:
                        GeneralBerrillDavis(j);
                        break;
                    default:
                        break;
                }
                //GMP constitutive relationship utilizes the previous loop's pore water pressure for the next loop, but the previous loop's reduced modulus is what actually governs this loop... hence using temp for both
                currentPWPData.pwpTempStress[j] = tempStress[j];
                // These must be written after the model call, because every model reads
                // pwpTempStrain/pwpTempStress as the values from the previous loop.
                currentPWPData.pwpTempStrain[j] = tempStrain[j];
            }
        }

        public void CalculatePEC_GMP()
        {
            // PEC is passed through ResizeVector with the current layer count before the loop
            // indexes it up to Layers.Count − 1.
            PEC = SoilLayerHelpers.ResizeVector(PEC, Layers.Count);
            for (int i = 0; i < Layers.Count; i++)
            {
                ISoilLayer Layer = Layers[i];
                if (Layer.pwpModel == ePWPModel.Sand_GMP)
                {
                    PEC[i] = Layer.pwp_FC < 35 ?
                        Math.Exp(0.0139 * Layer.pwp_D_r) - 1.021 :
                        -0.597 * (Math.Pow(Layer.pwp_FC, 0.312)) + (Math.Exp(0.0139 * Layer.pwp_D_r))
                        - 1.021; //directly from paper
                    PEC[i] = Math.Exp(PEC[i]);
                }
            }
        }

        /// <summary>
        /// Calculate pore water pressure using Vucetic and Dobry (1991) model
        /// </summary>
        /// <param name="layerIndex"></param>
        private void SandVuceticDobry(int layerIndex)
        {
            double strain = currentStrain[layerIndex];
            double tempStrain = this.tempStrain[layerIndex];

            ISoilLayer Layer = Layers[layerIndex];

            pwpReversalStrain = reversalStrain[layerIndex];

            // True when tempStrain's magnitude exceeds currentStrain's; only then can the ratio
            // grow, and otherwise the else branch near the end keeps the temp values.
            bool increasingStrain = Math.Abs(strain) < Math.Abs(tempStrain);
            bool isReversal = false;

            // A peak is found when a positive tempStrain is at least the stored pwpTempStrain and
            // above currentStrain, or the mirror case for a negative tempStrain; the peak then
            // becomes the reversal strain for this half cycle.
            if ((currentPWPData.pwpTempStrain[layerIndex] <= tempStrain && tempStrain > strain && tempStrain > 0) ||
                (currentPWPData.pwpTempStrain[layerIndex] >= tempStrain && tempStrain < strain && tempStrain < 0))
            {
                pwpReversalStrain = tempStrain;
                isReversal = true;
            }

            //actual calculations
            if (Math.Abs(pwpReversalStrain) * 100 < Layer.pwp_gamma_tvp)
            {
                currentPWPData.pwp[layerIndex] = tempPWPData.pwp[layerIndex];
                currentModDegradation[layerIndex] = tempModDegradation[layerIndex];
                currentStressDegradation[layerIndex] = tempStressDegradation[layerIndex];
            }
            else
            {
                if (increasingStrain)
                {
                    if (isReversal)
                    {
                        // Inverts the model: with K = pwp_f·pwp_F·(γ% − γtvp)^pwp_s, ru/(K(pwp_p −
                        // ru)) is the count that reproduces the stored ratio ru, and 0.5 adds a
                        // half cycle.
                        double f = 0.5 + tempPWPData.pwp[layerIndex] / (Layer.pwp_f * Layer.pwp_F * Math.Pow(Math.Abs(pwpReversalStrain) * 100 - Layer.pwp_gamma_tvp, Layer.pwp_s) * (Layer.pwp_p - tempPWPData.pwp[layerIndex]));
                        // Worked case: K = 1, pwp_p = 1 and ru = 0.5 give f = 1.5, a new ratio of
                        // 1.5/2.5 = 0.6 and an increment of 0.1.
                        currentPWPData.delPWP[layerIndex] = (Layer.pwp_p) * Layer.pwp_f * f * Layer.pwp_F * Math.Pow(Math.Abs(pwpReversalStrain) * 100 - Layer.pwp_gamma_tvp, Layer.pwp_s) / (1 + Layer.pwp_f * f * Layer.pwp_F * Math.Pow(Math.Abs(pwpReversalStrain) * 100 - Layer.pwp_gamma_tvp, Layer.pwp_s)) - tempPWPData.pwp[layerIndex];
                        // pwpBase holds the ratio at the start of the half cycle; DistributePWP
                        // builds on it, and the degradation update below reads it.
                        currentPWPData.pwpBase[layerIndex] = tempPWPData.pwp[layerIndex];

                        // A negative increment is dropped, so the generated ratio never falls
                        // inside a half cycle.
                        if (currentPWPData.delPWP[layerIndex] < 0)
                            currentPWPData.delPWP[layerIndex] = 0;
                    }

                    // Reads pwpReversalStrain, which was set above, and spreads the increment over
                    // the half cycle.
                    DistributePWP(true, layerIndex);

                    currentPWPData.pwp[layerIndex] = SoilLayerHelpers.Clamp(currentPWPData.pwp[layerIndex], 0, Layer.MaxRu);

                    if (isReversal)
                    {
                        //update modulus degradation curve
                        currentModDegradation[layerIndex] = Math.Min(tempModDegradation[layerIndex], Math.Sqrt(1 - currentPWPData.pwpBase[layerIndex]));
                        // This takes the minimum with the previous stress factor
                        // tempStressDegradation, as the sand models below do.
                        currentStressDegradation[layerIndex] = Math.Min(tempStressDegradation[layerIndex], 1 - Math.Pow(currentPWPData.pwpBase[layerIndex], Layer.pwp_v));
                    }
                }
                else
                {
                    currentPWPData.pwp[layerIndex] = tempPWPData.pwp[layerIndex];
                    currentModDegradation[layerIndex] = tempModDegradation[layerIndex];
                    currentStressDegradation[layerIndex] = tempStressDegradation[layerIndex];
                }
            }
        }

        private void ClayVuceticMatasovic(int layerIndex)
        {
            double strain = currentStrain[layerIndex];
            double tempStrain = this.tempStrain[layerIndex];
            ISoilLayer Layer = Layers[layerIndex];

            pwpReversalStrain = reversalStrain[layerIndex];

            bool increasingStrain = Math.Abs(strain) < Math.Abs(tempStrain);
            bool isReversal = false;

            if ((currentPWPData.pwpTempStrain[layerIndex] <= tempStrain && tempStrain > strain && tempStrain > 0) ||
                (currentPWPData.pwpTempStrain[layerIndex] >= tempStrain && tempStrain < strain && tempStrain < 0))
            {
                pwpReversalStrain = tempStrain;
                isReversal = true;
            }

            if (Math.Abs(pwpReversalStrain) * 100 < Layer.pwp_gamma_tvp)
            {
                currentPWPData.pwp[layerIndex] = tempPWPData.pwp[layerIndex];
                currentModDegradation[layerIndex] = tempModDegradation[layerIndex];
                currentStressDegradation[layerIndex] = tempStressDegradation[layerIndex];
            }
            else
            {
                if (increasingStrain)
                {
                    if (isReversal)
                    {
                        // Target ratio is a cubic in the temp modulus degradation factor; the
                        // increment is that target minus the temp ratio, floored at zero as in the
                        // sand model.
                        currentPWPData.delPWP[layerIndex] = Layer.pwp_A * Math.Pow(tempModDegradation[layerIndex], 3) + Layer.pwp_B * Math.Pow(tempModDegradation[layerIndex], 2) + Layer.pwp_C * tempModDegradation[layerIndex] + Layer.pwp_D - tempPWPData.pwp[layerIndex];
                        currentPWPData.pwpBase[layerIndex] = tempPWPData.pwp[layerIndex];
                        if (currentPWPData.delPWP[layerIndex] < 0)
                            currentPWPData.delPWP[layerIndex] = 0;
                    }

                    DistributePWP(true, layerIndex);

                    currentPWPData.pwp[layerIndex] = SoilLayerHelpers.Clamp(currentPWPData.pwp[layerIndex], 0, Layer.MaxRu);

                    if (isReversal)
                    {
                        // Exponent built from the strain above threshold in percent; it drives how
                        // much the modulus factor drops at this reversal.
                        double ga = Layer.pwp_s * Math.Pow(Math.Abs(pwpReversalStrain) * 100 - Layer.pwp_gamma_tvp, Layer.pwp_r);
                        // The Math.Min keeps the modulus factor from rising; each term of the new
                        // value is also at most the temp factor when that factor lies between 0
                        // and 1.
                        currentModDegradation[layerIndex] = Math.Min(tempModDegradation[layerIndex], tempModDegradation[layerIndex] * Math.Pow(1 + 0.5 * Math.Pow(tempModDegradation[layerIndex], 1 / ga), -ga));
                        // This clay model uses the same factor for stress degradation as for
                        // modulus degradation.
                        currentStressDegradation[layerIndex] = currentModDegradation[layerIndex];
                    }
                }
                else
                {
                    currentPWPData.pwp[layerIndex] = tempPWPData.pwp[layerIndex];
                    currentModDegradation[layerIndex] = tempModDegradation[layerIndex];
                    currentStressDegradation[layerIndex] = tempStressDegradation[layerIndex];
                }
            }
        }

        private void SandGMP(int layerIndex)
        {
            ISoilLayer Layer = Layers[layerIndex];
            //pwpStress is in pwp at this point
            double pwp2 = Math.Pow(tempPWPData.pwp[layerIndex] / Layer.pwp_alpha, 2) * PEC[layerIndex];
            //add in addPWP
            pwp2 += (tempStrain[layerIndex] - currentPWPData.pwpTempStrain[layerIndex]) * 100 * (tempStress[layerIndex] + currentPWPData.pwpTempStress[layerIndex]) / (2 * Layer.EffectiveVerticalStress);
            // A negative total is raised to zero so the square root below gets a non-negative
            // argument; in that case the ratio drops to zero.
            pwp2 = Math.Max(0, pwp2);
            //convert back
            currentPWPData.pwp[layerIndex] = Layer.pwp_alpha * Math.Sqrt(pwp2 / PEC[layerIndex]);
            currentPWPData.pwp[layerIndex] = Math.Min(currentPWPData.pwp[layerIndex], Layer.MaxRu);

            //reversal,  note:  tempStress[index] could be in place of currentPWPData.pwpTempStress[index], since we want the stress at the reversal strain, and the stress hasn't updated yet
            if ((currentPWPData.pwpTempStrain[layerIndex] < tempStrain[layerIndex] && tempStrain[layerIndex] > currentStrain[layerIndex] && tempStrain[layerIndex] > 0) ||
                (currentPWPData.pwpTempStrain[layerIndex] > tempStrain[layerIndex] && tempStrain[layerIndex] < currentStrain[layerIndex] && tempStrain[layerIndex] < 0))
            {
                //update modulus degradation curve
                currentModDegradation[layerIndex] = Math.Min(tempModDegradation[layerIndex], Math.Sqrt(1 - currentPWPData.pwp[layerIndex]));
                // Degradation here uses the freshly updated ratio, not pwpBase; a ratio of 0.36
                // gives a modulus factor of sqrt(0.64) = 0.8, capped by the temp factor.
                currentStressDegradation[layerIndex] = Math.Min(tempStressDegradation[layerIndex], 1 - Math.Pow(currentPWPData.pwp[layerIndex], Layer.pwp_v));
            }
            //no reversal
            else
            {
                //use previous reduced modulus level and reversal strain
                currentModDegradation[layerIndex] = tempModDegradation[layerIndex];
                currentStressDegradation[layerIndex] = tempStressDegradation[layerIndex];
            }
        }

        private void SandParkAhn(int layerIndex)
        {
            double strain = currentStrain[layerIndex];
            double tempStrain = this.tempStrain[layerIndex];

            ISoilLayer Layer = Layers[layerIndex];

            pwpReversalStrain = reversalStrain[layerIndex];
            // Park-Ahn drives generation by stress, so the stress at the reversal is tracked
            // alongside the strain.
            pwpReversalStress = reversalStress[layerIndex];

            bool increasingStrain = Math.Abs(strain) < Math.Abs(tempStrain);
            bool isReversal = false;

            if ((currentPWPData.pwpTempStrain[layerIndex] <= tempStrain && tempStrain > strain && tempStrain > 0) ||
                (currentPWPData.pwpTempStrain[layerIndex] >= tempStrain && tempStrain < strain && tempStrain < 0))
            {
                pwpReversalStrain = tempStrain;
                // On a new peak, the reversal stress is the temp stress at that peak strain.
                pwpReversalStress = this.tempStress[layerIndex];
                isReversal = true;
            }

            //normalize by vertical effective stress
            double csr = Math.Abs(pwpReversalStress) / Layer.EffectiveVerticalStress;

            // Below the threshold stress ratio nothing is generated and the temp ratio and factors
            // are carried over.
            if (csr < Layer.pwp_CSRt)
            {
                currentPWPData.pwp[layerIndex] = tempPWPData.pwp[layerIndex];
                currentModDegradation[layerIndex] = tempModDegradation[layerIndex];
                currentStressDegradation[layerIndex] = tempStressDegradation[layerIndex];
            }
            else
            {
                if (increasingStrain)
                {
                    if (isReversal)
                    {
                        // The ratio is mapped to a damage-like measure sin(ru·π/2)^(2β)·D_ru so
                        // that the new loading can simply be added to it.
                        double A = Math.Pow(Math.Sin(tempPWPData.pwp[layerIndex] * Math.PI / 2), 2 * Layer.pwp_beta) * Layer.pwp_D_ru;
                        // The added term 2(csr − CSRt)^α is added to the measure and the sum
                        // divided by D_ru; capping at 1 keeps the Asin argument on the next line
                        // within range.
                        double ru = Math.Min(1, (A + 2 * Math.Pow(csr - Layer.pwp_CSRt, Layer.pwp_alpha)) / Layer.pwp_D_ru);

                        // Inverts the mapping back to a ratio; with β = 0.5, D_ru = 1, a ratio of
                        // 0.5 and an added 0.1, the measure is about 0.807 and the new ratio is
                        // about 0.598, an increment of about 0.098.
                        currentPWPData.delPWP[layerIndex] = 2 / Math.PI * Math.Asin(Math.Pow(ru, 1 / (2 * Layer.pwp_beta))) - tempPWPData.pwp[layerIndex];
                        currentPWPData.pwpBase[layerIndex] = tempPWPData.pwp[layerIndex];

                        currentPWPData.delPWP[layerIndex] = Math.Max(0, currentPWPData.delPWP[layerIndex]);
                    }

                    DistributePWP(true, layerIndex);

                    currentPWPData.pwp[layerIndex] = SoilLayerHelpers.Clamp(currentPWPData.pwp[layerIndex], 0, Layer.MaxRu);

                    //reversal
                    if (isReversal)
                    {
                        //update modulus degradation curve
                        currentModDegradation[layerIndex] = Math.Min(tempModDegradation[layerIndex], Math.Sqrt(1 - currentPWPData.pwpBase[layerIndex]));
                        // Degradation uses pwpBase, the ratio at the start of the half cycle, and
                        // Math.Min keeps both factors from rising.
                        currentStressDegradation[layerIndex] = Math.Min(tempStressDegradation[layerIndex], 1 - Math.Pow(currentPWPData.pwpBase[layerIndex], Layer.pwp_v));
                    }
                }
                else
                {
                    currentPWPData.pwp[layerIndex] = tempPWPData.pwp[layerIndex];
                    currentModDegradation[layerIndex] = tempModDegradation[layerIndex];
                    currentStressDegradation[layerIndex] = tempStressDegradation[layerIndex];
                }
            }
        }

        private void GeneralBerrillDavis(int layerIndex)
        {
            ISoilLayer Layer = Layers[layerIndex];
            //tempPWPData.pwpStress is in pwp at this point
            double pwp1 = Math.Pow(tempPWPData.pwp[layerIndex] / Layer.pwp_alpha, 1.0 / Layer.pwp_beta);
            //add in addPWP
            pwp1 += (tempStrain[layerIndex] - currentPWPData.pwpTempStrain[layerIndex]) * 100 * (tempStress[layerIndex] + currentPWPData.pwpTempStress[layerIndex]) / (2 * Layer.EffectiveVerticalStress);
            // Raised to zero so the fractional power below gets a non-negative base.
            pwp1 = Math.Max(0, pwp1);
            //convert back
            currentPWPData.pwp[layerIndex] = Layer.pwp_alpha * Math.Pow(pwp1, Layer.pwp_beta);
            currentPWPData.pwp[layerIndex] = Math.Min(currentPWPData.pwp[layerIndex], Layer.MaxRu);

            //reversal,  note:  tempStress[index] could be in place of currentPWPData.pwpTempStress[index], since we want the stress at the reversal strain, and the stress hasn't updated yet
            if ((currentPWPData.pwpTempStrain[layerIndex] < tempStrain[layerIndex] && tempStrain[layerIndex] > currentStrain[layerIndex] && tempStrain[layerIndex] > 0) ||
                (currentPWPData.pwpTempStrain[layerIndex] > tempStrain[layerIndex] && tempStrain[layerIndex] < currentStrain[layerIndex] && tempStrain[layerIndex] < 0))
            {
                //update modulus degradation curve
                currentModDegradation[layerIndex] = Math.Min(tempModDegradation[layerIndex], Math.Sqrt(1 - currentPWPData.pwp[layerIndex]));
                currentStressDegradation[layerIndex] = Math.Min(tempStressDegradation[layerIndex], 1 - Math.Pow(currentPWPData.pwp[layerIndex], Layer.pwp_v));
            }
            //no reversal
            else
            {
                //use previous reduced modulus level and reversal strain
                currentModDegradation[layerIndex] = tempModDegradation[layerIndex];
                currentStressDegradation[layerIndex] = tempStressDegradation[layerIndex];
            }
        }
        /// <summary>
        /// Distributes the pore pressure increment over the current half cycle
        /// </summary>
        /// <param name="strainBased">strain based if true, otherwise stress based</param>
        /// <param name="layer"></param>
        private void DistributePWP(bool strainBased, int layer)
        {
            double strain = currentStrain[layer];
            double tempStrain = this.tempStrain[layer];

            // Returns before the division below when there is no reversal strain, which leaves the
            // ratio as the caller set it.
            if (pwpReversalStrain == 0)
                return;

            //strain reversal
            if (Math.Sign(strain) != Math.Sign(tempStrain))
            {
                currentPWPData.pwp[layer] = currentPWPData.delPWP[layer] + currentPWPData.pwpBase[layer];
                currentPWPData.delPWP[layer] = 0;
                currentPWPData.pwpBase[layer] = currentPWPData.pwp[layer];
            }
            else
            {
                // The ratio is the fraction of the way from the reversal strain back toward zero;
                // γr = 0.01 and strain 0.004 give 0.6, so with delPWP 0.1 and base 0.5 the ratio
                // becomes 0.56.
                double strainRatio = strainBased ?
                    Math.Abs((pwpReversalStrain - strain) / pwpReversalStrain) :
                    Math.Min(1.0, Math.Abs((pwpReversalStress - tempStress[layer]) / pwpReversalStress));
                //strain based:  use strain to determine pore pressure ratio
                //stress based:  use stress to determine pore pressure ratio
                currentPWPData.pwp[layer] = currentPWPData.delPWP[layer] * strainRatio + currentPWPData.pwpBase[layer];
            }
        }

        private double GetPressureDependentCv(ISoilLayer layer, int layerIndex)
        {
            // Cv shrinks as the ratio rises; Cv 10, ratio 0.5 and exponent 2 give 2.5.
            return layer.Cv * Math.Pow(1 - currentPWPData.pwp[layerIndex], layer.Cv_Exponent);
        }

        /// <summary>
        /// Returns the Cv above, at and below layer k plus a slot for the composite value, and the
        /// half thicknesses for the same three positions.
        /// </summary>
        private (double[] crV, double[] dz) GetLayerProperties(int k, double[] tempCv)
        {
            double[] cv = new double[4];
            double[] dz = new double[3];

            // A single-layer profile also takes this branch, since k = 0 is then the last index.
            if (k == Layers.Count - 1)
            {
                // The top interface gets zero Cv when the top is impermeable, which blocks flow
                // through it; otherwise it uses the layer's own Cv.
                cv[0] = Layers.Count == 1 ? projectSettings.topProfilePermeable ? tempCv[0] : 0 : tempCv[k - 1];
                dz[0] = Layers.Count == 1 ? 0 : Layers[k - 1].Thickness / 2;
                cv[1] = tempCv[k];
                // Below the last layer the bedrock's halfspace Cv is used, and dz[2] = 0 makes the
                // bottom distance just the layer's own half thickness.
                cv[2] = Bedrock.HalfspaceCV;
                dz[1] = Layers[k].Thickness / 2;
                dz[2] = 0;
            }
            else if (k == 0)
            {
                cv[0] = projectSettings.topProfilePermeable ? tempCv[0] : 0;
                cv[1] = tempCv[0];
                cv[2] = tempCv[1];
                dz[0] = 0;
                dz[1] = Layers[0].Thickness / 2;
                dz[2] = Layers[1].Thickness / 2;
            }
            else
            {
                cv[0] = tempCv[k - 1];
                cv[1] = tempCv[k];
                cv[2] = tempCv[k + 1];
                dz[0] = Layers[k - 1].Thickness / 2;
                dz[1] = Layers[k].Thickness / 2;
                dz[2] = Layers[k + 1].Thickness / 2;
            }
            return (cv, dz);
        }

        private double ComputeCompositeCv(double[] Cv, double[] dz, double A, double B)
        {
            // Ratio of the thickness-weighted Cv to the mean Cv; with equal Cv and half
            // thicknesses of 0.5, and A = B = 1, it is 2/2 = 1.
            return ((Cv[0] * dz[0] + 2 * (Cv[1] * dz[1]) + (Cv[2] * dz[2])) / ((Cv[0] + Cv[1] + Cv[2]) / 3 * (A + B)));
        }

        /// <summary>
        /// Explicit finite-difference change over one substep: the upper interface uses Cv[0] over
        /// distance A, the lower uses Cv[1] over B, and a drained boundary is treated as zero
        /// pressure.
        /// </summary>
        private double ComputePWPChange(int k, double[] Cv, double[] dz, double A, double B, double timeInc)
        {
            double pwpK = currentPWPData.pwp[k];

            if (k == Layers.Count - 1)
            {
                if (Layers.Count == 1)
                {
                    // With one layer there are four boundary cases: both closed gives no change,
                    // both open drains up and down, and one open side drains through that side
                    // alone, scaled by 1/A² or 1/B².
                    if (!projectSettings.topProfilePermeable && !projectSettings.bottomProfilePermeable)//neither top nor bottom is permeable
                        return 0;
                    else if (projectSettings.topProfilePermeable && projectSettings.bottomProfilePermeable)//both top and bottom are permeable
                        return timeInc * Cv[3] * 2 / (A + B) * (Cv[0] * (-pwpK) / A - Cv[1] * pwpK / B);
                    else if (projectSettings.topProfilePermeable && !projectSettings.bottomProfilePermeable)//top is permeable
                        return timeInc * Cv[3] * (1 / (A * A)) * (Cv[0] * (-pwpK));
                    else//bottom is permeable
                        return timeInc * Cv[3] * (1 / (B * B)) * (Cv[2] * (-pwpK));
                }
                else
                {
                    double pwpKm1 = currentPWPData.pwp[k - 1];
                    // A permeable base drains the bottom layer toward zero pressure through Cv[1];
                    // otherwise only exchange with the layer above remains.
                    if (projectSettings.bottomProfilePermeable)
                        return timeInc * Cv[3] * 2 / (A + B) * (Cv[0] * (pwpKm1 - pwpK) / A - Cv[1] * (pwpK) / B);
                    return timeInc * Cv[3] * (1 / (A * A)) * (Cv[0] * (pwpKm1 - pwpK));
                }
            }
            else if (k == 0)
            {
                double pwpKp1 = currentPWPData.pwp[1];
                // The top layer drains to zero above only through Cv[0], which GetLayerProperties
                // set to zero for an impermeable top.
                return timeInc * Cv[3] * 2 / (A + B) * (Cv[0] * (-currentPWPData.pwp[0]) / A - Cv[1] * (currentPWPData.pwp[0] - pwpKp1) / B);
            }
            else
            {
                double pwpKm1 = currentPWPData.pwp[k - 1];
                double pwpKp1 = currentPWPData.pwp[k + 1];
                // Worked case: A = B = 1, Cv = [1, 1, 1], composite 1, dt 0.1 and pressures [30,
                // 20, 20] give 0.1·(10 − 0) = 1.
                return timeInc * Cv[3] * 2 / (A + B) * (Cv[0] * (pwpKm1 - pwpK) / A - Cv[1] * (pwpK - pwpKp1) / B);
            }
        }
    }
}
