using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Shows a motion resampled at its time step divided by the reduce factor, next to the
    /// original, and saves the resampled motion.
    /// </summary>
    public partial class TimestepReductionUCVM : BaselineCorrectionUCVM
    {
        public const int DefaultReduceFactor = 2;

        public override string DefaultTitle => "Timestep Reduction - ";

        public TimestepReductionUCVM(MotionVM motion, IProvideUnits unitProvider, int reduceFactor = DefaultReduceFactor)
            : base(motion, unitProvider, reduceFactor, true)
        {
        }
    }
}
