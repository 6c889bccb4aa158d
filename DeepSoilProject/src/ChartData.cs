namespace DeepSoilProject
{
    /// <summary>
    /// Argument is a string here, for category charts. ChartDoubleData below is the numeric
    /// counterpart.
    /// </summary>
    public class ChartData : IHaveArgumentValue
    {
        public ChartData(string a, double v) { Argument = a; Value = v; }

        // cannot rename because it is used by a lot of code
        public string Argument { get; set; }
        public double Value { get; set; }

        /// <summary>
        /// Both getters box the value, so callers can read either class through the same interface.
        /// </summary>
        public object GetArgument() => Argument;
        public object GetValue() => Value;
    }

    public class ChartDoubleData : IHaveArgumentValue
    {
        public ChartDoubleData(double a, double v) { Argument = a; Value = v; }

        // cannot rename because it is used by a lot of code
        public double Argument { get; set; }
        public double Value { get; set; }

        public object GetArgument() => Argument;
        public object GetValue() => Value;
    }
}
