namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// The outcome of an operation. Callers can compare against NotSet to tell whether it was ever
    /// assigned.
    /// </summary>
    public enum ExitState
    {
        NotSet,//The exit state has not been set.
        NotRun,//The operation was not run because it was not valid
        Cancelled, //The operation was cancelled by the user.
        Error,//An error occurred (these should be reported via the ILongActionHandler so the user knows when errors occurred.)
        Completed,//The operation ran to completion.
        InvalidInput,//The operation was invalid (i.e. a published feasibility version did not have all the analysis results)
    }
}
