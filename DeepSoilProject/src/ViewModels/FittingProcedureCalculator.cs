/*
 * Produces a fitted copy of a soil layer from a reference curve. The input layer's properties are
 * copied onto a new default layer, and the generator function of the fit model that matches the
 * layer's soil model is run with progress and cancellation callbacks. Its tuples become the new
 * layer's dynamics records. For MKZ layers the reference stress is converted from megapascals into
 * the caller's pressure unit.
 */
using DeepSoilFile;
using EngineeringUnits.Units;
using LORRAVIA.CommonCode;
using QuasaLia;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    internal class FittingProcedureCalculator
    {
        /// <summary>
        /// Runs on a background worker or on the calling thread. The reportProgress and isCancelled
        /// callbacks are passed through unchanged to the generator.
        /// </summary>
        public static ISoilLayer Fit(
            ISoilLayer layer,
            IReferenceCurve referenceCurve,
            eFittingProcedureModel procedure,
            DefaultFactory defaultFactory,
            IProvideUnits unitProvider,
            Action<int> reportProgress,
            Func<bool> isCancelled
            )
        {
            // For None the input layer itself is returned, not a copy, so callers then hold the
            // original instance.
            if (procedure == eFittingProcedureModel.None)
            {
                // If procedure selected is none, nothing to fit
                return layer;
            }

            // The new layer starts from factory defaults so that properties CopyProperties does
            // not cover still have values.
            var fittedSoilLayer = new SoilLayerVM(defaultFactory.GetDefault<SoilLayer>());
            fittedSoilLayer.CopyProperties(layer);

            // Add references to nonderivable data
            fittedSoilLayer.soilModel = layer.soilModel;


            // The fit model is chosen from the soil model that was just copied, so an MKZ layer
            // gets FitModelVM.MKZ.
            FitModelVM fitModel = FitModelVM.FromEnumValue(fittedSoilLayer.soilModel);
            // The generator is handed the new layer. Its result is a sequence of tuples ordered as
            // strain, G/Gmax, damping and strength.
            var fittedReferenceCurveData = fitModel.GeneratorFunction(
                    procedure,
                    referenceCurve,
                    fittedSoilLayer,
                    reportProgress,
                    isCancelled
                    );

            // For example, a ReferenceStress of 0.1 read as MPa becomes 100 when the unit
            // provider's pressure unit is kilopascals.
            if (fitModel == FitModelVM.MKZ)
            {
                // Reference stress is in MPa. We want it in the current pressure unit
                var stressReference = EngineeringUnits.Pressure.From(fittedSoilLayer.ReferenceStress, PressureUnit.Megapascal);
                fittedSoilLayer.ReferenceStress = stressReference.As(unitProvider.pressure);
            }

            var soilDynamics = new List<ISoilDynamics>();
            soilDynamics.AddRange(fittedReferenceCurveData.Select(x => new SoilDynamicsRecord() { Strain = x.Item1, Ggmax = x.Item2, Damping = x.Item3, Strength = x.Item4 }));
            // Replaces whatever dynamics CopyProperties brought over from the input layer.
            fittedSoilLayer.soilLayerDynamics = soilDynamics;

            return fittedSoilLayer;
        }
    }
}
