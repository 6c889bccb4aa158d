namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Describes a class that has a string titling for a user interface element (such as a file, document, or dialog).
    /// </summary>
    public interface ITitleProvider
    {
        /// <summary>
        /// The title of the instance.
        /// </summary>
        string Title { get; }
    }
}
