/*
 * Drives a single soil layer with a prescribed strain history instead of a propagated wave,
 * reading each sample of the motion's acceleration series as a strain in percent. StrainAnalysis
 * sets up one-element state holders, converts the reference strain and computes the shear modulus,
 * then steps through every sample: it saves the previous state, applies the new strain, runs the
 * hysteretic model for the layer, and records the stress ratio and, if enabled, pore pressure
 * ratio. GetBackboneStressRatio evaluates the same strains on the backbone curve alone, for
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeepSoilProject.Helpers;
using MathNet.Numerics.LinearAlgebra;

namespace DeepSoilProject.Calculators {
    public class StrainControlledCalculator : TimeDomainCalculator {
        /// <summary>
        /// Data holders are resized to the motion's sample count so each per-sample output array
        /// has one slot per strain value.
        /// </summary>
        public StrainControlledCalculator(IProfilesProvider profilesProvider, IMotion motion, IProjectSettings settings, ViewModels.IProvideUnits unitProvider) : base(profilesProvider, motion, settings, unitProvider) {
            SoilLayerHelpers.ResizeDataHolders(profilesProvider.activeProfile, inputMotion.numPoints, projectSettings);
        }

        /// <summary>
        /// Works only on the first layer; PrepareDataHolders must run before the reference strain
        /// and modulus are set, since it resets the single-element state.
        /// </summary>
        public void StrainAnalysis() {
            PrepareDataHolders();
            //assuming the soil is linear initially. Calculate G based on linear soil and use this G in the first pass for stress. This G might be different from reference G used at strain 1e-6.
            ISoilLayer activeLayer = Layers.First();
            // Converts from percent to a decimal fraction, matching the strains fed in below.
            activeLayer.ReferenceStrain /= 100.0;
            CalculateReferenceStrain(Layers, unitProvider);
            activeLayer.ShearModulus = SoilLayerHelpers.CalculateShearModulus(activeLayer.ShearWaveVelocity, activeLayer.UnitWeight, unitProvider.Gravity);
            if (projectSettings.enableDissipation) {
                // With a single layer, thickness is taken as the effective vertical stress, so it
                // stays constant for the whole run.
                activeLayer.EffectiveVerticalStress = activeLayer.Thickness; //initially set the effective stress to the total stress for single layer (constant)
            }
            for (int i = 0; i < inputMotion.numPoints; i++) {
                // Snapshots the previous step's state before the strain value is overwritten.
                CopyData();
                // A sample of 0.1 is treated as 0.1 % strain, i.e. 0.001.
                currentHyperbolicData.strain[0] = inputMotion.accelerationData[i] / 100.0;
                if (projectSettings.generateExcessPWP)
                    pWPCalculator.CalculatePorePressure();
                CalculateHystereticModel(0); //there is only the bedrock layer, using the linear soil Vs
                //calculate the desired results
                activeLayer.output.stressRatio[i] = currentHyperbolicData.stress[0] / activeLayer.EffectiveVerticalStress;
                if (projectSettings.generateExcessPWP) {
                    activeLayer.output.pwpRatio[i] = currentPWPData.pwp[0];
                    if (projectSettings.enableDissipation) {
                        pWPCalculator.DissipatePWP(inputMotion.timeStep);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the state array that PrepareDataHolders sets to Backbone, so StrainAnalysis should
        /// run first; the result has one stress ratio per strain sample.
        /// </summary>
        public IList<double> GetBackboneStressRatio() {
            IList<double> result = new List<double>(inputMotion.numPoints);
            var activeLayer = Layers[0];
            for (int i = 0; i < inputMotion.numPoints; i++) {
                double strain = inputMotion.accelerationData[i] / 100.0;
                double stress = CopySign(Math.Abs(CalculateBackboneStress(activeLayer, 0, strain, 1.0, 1.0, this.currentStressStrainData.state)), strain);
                double stressRatio = stress / Layers[0].EffectiveVerticalStress;
                result.Add(stressRatio);
            }
            return result;
        }
        /// <summary>
        /// Returns the magnitude of x with the sign of y, treating a zero y as positive:
        /// CopySign(-3, 0) = 3, CopySign(2, -0.5) = -2.
        /// </summary>
        public static double CopySign(double x, double y) {
            return Math.Abs(x) * (Math.Sign(y) == 0 ? 1 : Math.Sign(y));
        }

        /// <summary>
        /// Sizes every holder for one element, since only one layer is analysed.
        /// </summary>
        private void PrepareDataHolders() {
            currentHyperbolicData.strain = Vector<double>.Build.Dense(1);
            currentHyperbolicData.stress = Vector<double>.Build.Dense(1);
            currentHyperbolicData.layerMaxStrain = Vector<double>.Build.Dense(1);
            currentHyperbolicData.UpdateNonLinearData(1);
            currentStressStrainData = new StressStrainCalculationData(1);
            currentStressStrainData.state = [eStressStrainState.Backbone];
            currentPWPData = new PWPCalculationData(1);
            pWPCalculator.CalculatePEC_GMP();
        }

        /// <summary>
        /// Copies element values into the existing temp vectors, so both sets must already have
        /// matching sizes; the degradation list is copied into a new list so the two copies stay
        /// independent.
        /// </summary>
        private void CopyData() {
            currentHyperbolicData.strain.CopyTo(tempHyperbolicData.strain);
            currentHyperbolicData.stress.CopyTo(tempHyperbolicData.stress);
            currentHyperbolicData.layerMaxStrain.CopyTo(tempHyperbolicData.layerMaxStrain);
            currentHyperbolicData.reductionFactor.CopyTo(tempHyperbolicData.reductionFactor);
            currentHyperbolicData.stressDegradation.CopyTo(tempHyperbolicData.stressDegradation);
            currentHyperbolicData.modDegradation.CopyTo(tempHyperbolicData.modDegradation);
            tempHyperbolicData.lastBackboneDegradation = currentHyperbolicData.lastBackboneDegradation.ToList();

            tempStressStrainData.CopyProperties(currentStressStrainData);
            //copy rpp
            currentPWPData.pwp.CopyTo(tempPWPData.pwp);
        }
    }
}
