namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// An undoable action that implements undo logic.
    /// </summary>
    public interface IUndoableAction
    {
        /// <summary>
        /// The name of the action to display to the user.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The ID of the undo/redo action, in case when undo or redo is performed, we know who's responsible.
        /// </summary>
        Guid ID { get; }

        /// <summary>
        /// A readout of what the container became after rolling back or forwarding the changes. If there's an error, it contains a detailed log.
        /// It's a 100%  passthrough for Do().
        /// </summary>
        string Log { get; }

        /// <summary>
        /// Applies the change and returns false on failure. Log holds the details.
        /// </summary>
        bool Do();

        /// <summary>
        /// Reverses Do and returns false on failure.
        /// </summary>
        bool Undo();
    }
}
