/*
 * A progress-dialog view model for profile creation. The first call to UpdateProfileStatuses fills
 * the list, records the start time, starts a timer through a messenger message and the
 * OnStartTimer callback, and hooks Closing to stop the timer. Later calls update the progress and
 * message of existing rows matched by profile name. Each tick recomputes the elapsed time and an
 * estimate of the time left from ProgressValue.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace DeepSoilProject.ViewModels
{
    public partial class AutoProfileProgressVM : DialogViewModelBase, ITimerControl
    {
        public override string DefaultTitle => "Creating profiles";

        public BatchObservableCollection<AutoProfileStatusVM> ProfileStatuses { get; set; } = new();
        [ObservableProperty]
        public string progressMessage;

        [ObservableProperty]
        private double progressValue;

        #region Timer info
        private const double defaultTimeInterval = 1.0;
        [ObservableProperty]
        private TimeSpan elapsedTime;
        [ObservableProperty]
        private TimeSpan timeLeft;
        private DateTime startTime;
        #endregion

        public AutoProfileProgressVM()
        {
            this.progressMessage = this.DefaultTitle;
        }

        public static string DisplayFormatString => "{0:0}%";

        public void UpdateProfileStatuses(List<AutoProfileStatusVM> statuses)
        {
            if(!ProfileStatuses.Any())
            {
                ProfileStatuses.AddRange(statuses);

                startTime = DateTime.Now;
                WeakReferenceMessenger.Default.Send(new DispatchTimerStartMessage(this, defaultTimeInterval));
                OnStartTimer?.Invoke();
                base.Closing += Closing_StopTimer;
                return;
            }

            // New data. Update what is already there.
            foreach(var status in statuses)
            {
                // Statuses whose name matches no existing row are ignored, so rows are only added
                // by the first non-empty batch.
                var oldStatus = ProfileStatuses.FirstOrDefault(x => status.ProfileName == x.ProfileName);
                if(oldStatus != null)
                {
                    oldStatus.Progress = status.Progress;
                    oldStatus.Message = status.Message;
                }
            }
        }

        #region ITimerControl
        public Action OnStartTimer { get; set; }

        public Action OnStopTimer { get; set; }

        public Action<double> OnTimerSpeedChanged { get; set; }

        public void ExecuteOnTick(object sender, EventArgs e)
        {
            // ProgressValue is a percentage. Clamping it to at least 1 avoids dividing by zero
            // before any progress is reported.
            var percComplete = Math.Max(this.ProgressValue, 1.0) / 100;
            this.ElapsedTime = DateTime.Now - startTime;
            // Assumes a constant rate. For example, at 25% after 30 s the estimate is 30 × 0.75 /
            // 0.25 = 90 s left.
            this.TimeLeft = TimeSpan.FromTicks((long)(this.ElapsedTime.Ticks * (1.0 - percComplete) / percComplete));
        }

        private void Closing_StopTimer(object sender, EventArgs e)
        {
            // Unhooked nowhere, so it fires on every close of this dialog instance.
            OnStopTimer?.Invoke();
        }

        #endregion
    }
}
