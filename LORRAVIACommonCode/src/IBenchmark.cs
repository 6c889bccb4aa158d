namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Times named sections of work. Start stops any running one first, so only one is open at a
    /// time.
    /// </summary>
    public interface IBenchmark
    {
        /// <summary>
        /// Stops the current benchmark and adds a record to the log file.
        /// </summary>
        void Stop();

        /// <summary>
        /// Starts a new benchmark. Will stop the current benchmark first.
        /// </summary>
        /// <param name="name"></param>
        void Start(string name);
    }
}
