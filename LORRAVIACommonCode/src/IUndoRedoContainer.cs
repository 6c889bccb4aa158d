namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// A container that supports undo/redo behaviour.
    /// </summary>
    public interface IUndoRedoContainer
    {
        /// <summary>
        /// Contains the undo/redo stack for the container.
        /// </summary>
        IUndoRedoManager UndoRedoManager { get; }

        /// <summary>
        /// Setting this marks the container modified or clean.
        /// </summary>
        bool IsModified { set; }

        /// <summary>
        /// True for a new container that has not been saved anywhere yet.
        /// </summary>
        bool IsNewNoLocation { get; }

        /// <summary>
        /// The ID of the action at which the container was last clean, to compare against undo/redo
        /// positions.
        /// </summary>
        Guid CleanActionID { get; set; }
    }
}
