using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Describes an object that handles the undo/redo state machine for an object or container of objects.
    /// The stacks are two way linked so that undoing or redoing can easily delete items and avoid infinite memory utilization.
    /// Organizes undo and redo stacks as well as firing undo actions.
    /// </summary>
    public interface IUndoRedoManager
    {
        /// <summary>
        /// Runs the action and, if it succeeds, pushes it onto the undo stack.
        /// </summary>
        bool DoAction(IUndoableAction action);

        /// <summary>
        /// Records an action that has already been done, without running it.
        /// </summary>
        void AddUndoableAction(IUndoableAction action);

        /// <summary>
        /// Runs the action through the long-action handler. complete is called when it finishes.
        /// </summary>
        bool DoActionAsync(IUndoableAction action, ILongActionHandler la, EventHandler<RunWorkerCompletedEventArgs> complete, CancelEventHandler hdl, string title, bool is_finite, bool can_cancel);

        bool CanUndo();

        bool UndoAction();

        /// <summary>
        /// UndoActionsUntil includes the action with the given id; UndoActionsUntilExclusive stops
        /// before it.
        /// </summary>
        bool UndoActionsUntil(Guid id);

        bool UndoActionsUntilExclusive(Guid id);

        void ClearUndo();

        bool CanRedo();

        bool RedoAction();

        bool RedoActionsUntil(Guid id);

        void ClearRedo();

        ReadOnlyCollection<IUndoableAction> UndoStack { get; }

        ReadOnlyCollection<IUndoableAction> RedoStack { get; }

        /// <summary>
        /// Raised after an action is done, undone or redone.
        /// </summary>
        event Action ActionTaken;
    }
}
