using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

// How to use
// for any routine, create the benchmark like
//
//          Benchmark tmr = new Benchmark();
//
// Then add the events you are concerned about
//
//          tmr.Start("Some event name");
//
// then at the end call:
//
//          tmr.Report();

namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Stopwatch that sums elapsed times per event name; the times are kept in milliseconds.
    /// </summary>
    public class Benchmark : Stopwatch, IBenchmark
    {
        private string _event_name;
        private Dictionary<string, List<long /* milliseconds */>> _event_time;

        public Benchmark() : base()
        {
            _event_name = "";
            _event_time = new Dictionary<string, List<long>>();
        }

        private void start_event(string event_name = "")
        {
            _event_name = event_name;
            // Reset before each event so every recorded time covers one event only.
            base.Reset();
            base.Start();
        }
        public new void Stop()
        {
            base.Stop();
            // Records even when not running; an unnamed stretch is stored under the empty name,
            // and repeat calls add duplicate entries.
            AddEventTime(_event_name, ElapsedMilliseconds);
            _event_name = "";
        }

        public void Start(string event_name = "")
        {
            //if the stopwatch is already running then stop it first
            if (base.IsRunning)
            {
                // Closes the current event so its time is kept before a new one starts.
                Stop(); 

            }

                start_event(event_name);
            
        }

        public string Report(bool show_window=false, bool total_time_only = false)
        {
            // Report also ends the current event when the watch is still running.
            if (base.IsRunning) Stop();// wrap up last event

            string report = "";
            if (_event_time != null)
            {
                double total_time = 0;
                foreach (var item in _event_time)
                {
                    string key = item.Key;
                    if (key != null)
                    {
                        var time_list = item.Value;
                        if (time_list != null)
                        {
                            // Milliseconds become seconds; example: 1500 and 500 give 2.
                            var event_time = time_list.Sum((tstp) => tstp) / 1000.0;
                            // With total_time_only set, only the total line is produced.
                            report += total_time_only ? "" : $"{key}: " + event_time.ToString() + "\n";
                            total_time += event_time;
                        }
                    }
                }

                report += "Total time " + total_time.ToString() + "\n";
            }
            return report;
        }

        /// <summary>
        /// Clears stopwatch time and the recorded event times.
        /// </summary>
        public new void Reset()
        {
            base.Reset();
            // Clears all recorded events; the current event name is kept.
            _event_time?.Clear();
        }

        public void AddEventTime(string key, long value)
        {
            List<long> events;
            // Each repeat of a name is appended to its own list, so the report sums all of them.
            if (!_event_time.TryGetValue(key, out events))
            {
                events = new List<long>();
                _event_time.Add(key, events);
            }

            events.Add(value);
        }
    }
}
