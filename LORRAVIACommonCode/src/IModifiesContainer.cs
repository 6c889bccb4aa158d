namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// An instance that observes a container and implements IUndoableAction, usually for undo/redo.
    /// Such componenents should implement IUndoableAction (but it is not enforced as it would lead to ambiguous base class)
    /// When Do is called, the observing component should observe and add itself to the container.
    /// When Undo is called, the observing component should remove itself from the container.
    /// 
    /// The container may not manage its contents directly (i.e. it may not have an IReadOnlyList<IModifiesContainer>)
    /// So whenever an IModifiesContainer needs to be added to a container
    /// it just calls doesModifyContainer (with a dummy value.)
    /// </summary>
    public interface IModifiesContainer
    {
        /// <summary>
        /// For dependency injection, inform users that implementing classes will be
        /// modifying an unspecified container.
        /// </summary>
        bool doesModifyContainer { get; }
    }
}
