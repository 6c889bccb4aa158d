using System;

namespace DeepSoilProject
{
    /// <summary>
    /// Provides controls for animation loops that hook up UI to real-time updates on tick
    /// </summary>
    public interface ITimerControl
    {
        /// <summary>
        /// Start the time loop
        /// </summary>
        Action OnStartTimer { get; set; }

        /// <summary>
        /// Pause the timeloop
        /// </summary>
        Action OnStopTimer { get; set; }

        /// <summary>
        /// Change of the timer speed multiplier
        /// </summary>
        Action<double> OnTimerSpeedChanged { get; set; }

        /// <summary>
        /// Execute animation loops on each timer tick.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ExecuteOnTick(object sender, EventArgs e);
    }
}
