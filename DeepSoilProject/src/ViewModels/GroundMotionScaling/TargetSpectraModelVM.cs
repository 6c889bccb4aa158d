/*
 * Pairs each target spectrum source with the asynchronous function that fetches its spectrum and a
 * unit factor; two ready-made instances are exposed as static fields.
 */
using DeepSoilProject.NSHMP;
using DeepSoilProject.REXEL;
using EngineeringUnits;
using CommonCode;
using LORRAVIA.CommonCode;
using System;
using System.Threading.Tasks;

namespace DeepSoilProject.ViewModels.GroundMotionScaling
{
    public class TargetSpectraModelVM : EnumViewModel<eTargetSpectraModel, TargetSpectraModelVM>
    {
        public TargetSpectraModelVM(eTargetSpectraModel enumValue, string displayName, 
            Func<ISpectraParameters, string, Task<string>> func, double unitFactor) :
            base(enumValue, displayName)
        {
            GeneratorFunction = func;
            UnitFactor = unitFactor;
        }

        protected override TargetSpectraModelVM convertToSelf()
        {
            return this;
        }

        public Func<ISpectraParameters, string, Task<string>> GeneratorFunction { get; }
        public double UnitFactor { get; }

        /// <summary>
        /// These clients must be declared above the instances below. Static initializers run in
        /// textual order, and a method group on a still-null client fails when the delegate is
        /// made.
        /// </summary>
        private static REXELClient rexelClient = new REXELClient();
        private static NSHMPClient nshmpClient = new NSHMPClient();

        /// <summary>
        /// The factor is one over standard gravity in cm/s², 1/980.665 ≈ 0.00102, so a cm/s² value
        /// times it is in g; NSHMP uses 1.
        /// </summary>
        public static readonly TargetSpectraModelVM REXELTargetSpectrum = new TargetSpectraModelVM(
            eTargetSpectraModel.REXEL, eTargetSpectraModel.REXEL.GetDescription(),
            rexelClient.GetTargetSpectrumAsync,
            (1 / Acceleration.FromStandardGravity(1).CentimeterPerSecondSquared));

        public static readonly TargetSpectraModelVM NSHMPDynamicHazard = new TargetSpectraModelVM(
            eTargetSpectraModel.NSHMP, eTargetSpectraModel.NSHMP.GetDescription(),
            nshmpClient.GetDynamicHazardCurveAsync, 1);
        
    }
}
