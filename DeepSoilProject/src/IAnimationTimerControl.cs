/*
 * Timer contract: settable callbacks for start, stop and speed change, plus an
 * event-handler-shaped RunAnimation method.
 */
namespace DeepSoilProject
{
    public interface IAnimationTimerControl
    {
        System.Action OnStartTimer { get; set; }
        System.Action OnStopTimer { get; set; }
        System.Action<double> OnTimerSpeedChanged { get; set; }

        void RunAnimation(object sender, System.EventArgs e);
    }
}
