/*
 * Keeps undo and redo stacks of actions for one container and keeps the container's modified flag
 * in step with them. An action is performed first and pushed onto the undo stack only on success,
 * which clears the redo stack. Undo and redo move an action between the stacks only when its Undo
 * or Do succeeds. After each move, updateContainerModified compares the stacks with the
 * container's clean-action ID. DoActionAsync runs the same perform-and-push path inside a
 * long-action worker.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace LORRAVIA.CommonCode
{
	public class UndoRedoManager : IUndoRedoManager
	{
		public const string DO_ACTION = "DoAction";
		public const string UNDO_ACTION = "UndoAction";

		IUndoRedoContainer? _container;

		/// <summary>
		/// Raised after each add and after each undo or redo attempt, including failed ones.
		/// </summary>
		public event Action ActionTaken;

		public UndoRedoManager(IUndoRedoContainer? container)
		{
			_container = container;
		}

		public bool DoAction(IUndoableAction? action)
		{
			var success = false;

			if (action != null)
				success = PerformAndAddActionToUndoStack(action);

			return success;
		}

		bool PerformAndAddActionToUndoStack(IUndoableAction action, IBackgroundWorker? bw = null)
		{
			var success = PerformAction(action, bw);
			// Only a successful action reaches the undo stack. A failed one leaves both stacks
			// untouched.
			if (success)
			{
				LORRAVIABackgroundWorker.RunOnGUIIfPossible(() =>
				{
					AddUndoableAction(action);
				}, bw);
			}
			return success;
		}

		public bool DoActionAsync(IUndoableAction action, ILongActionHandler la, EventHandler<RunWorkerCompletedEventArgs>? complete = null, CancelEventHandler? hdl = null, string? title = null, bool is_finite = true, bool can_cancel = true)
		{
			// With no title and a container titled "Plan", the long-action title becomes
			// "Performing Action... - Plan".
			var title_str = title == null || string.IsNullOrEmpty(title) ? "Performing Action..." : title;
			if (!string.IsNullOrEmpty((_container as ITitleProvider)?.Title))
				title_str += " - " + (_container as ITitleProvider)?.Title;
			la.SetupLongAction(title_str, is_finite, can_cancel, hdl);
			DoWorkEventHandler? doWork = new DoWorkEventHandler((object? sender, DoWorkEventArgs e) =>
			{
				// If the sender or argument has another type, the work ends at once and the
				// AsyncActionArg keeps its defaults.
				if (sender is not IBackgroundWorker bw)
					return;

				if (e.Argument is not AsyncActionArg result)
					return;

				bw.Result = result;

				bw.ReportProgress(0, "Begin");
				// Success is false for both failure and cancellation. The exit state set below
				// tells them apart through CancellationPending.
				result.Success = PerformAndAddActionToUndoStack(action, bw);
				// ExitState is only set here if the action left it at NotSet; otherwise the value
				// set by the action stands.
				if (result.ExitState == ExitState.NotSet)
					result.ExitState = result.Success ? ExitState.Completed : bw.CancellationPending ? ExitState.Cancelled : ExitState.Error;

				bw.EventTimer?.Stop();
			});

			// The returned bool comes from the long-action handler, not from the action. The
			// action's outcome travels in the AsyncActionArg, which the worker also stores as its
			// Result.
			return la.DoLongActionModeless(doWork, new AsyncActionArg(_container), complete);
		}

		bool PerformAction(IUndoableAction? action, IBackgroundWorker? bw = null)
		{
			if (action == null)
				return false;

			var success = false;
			Action? performAction = new Action(() =>
			{
				success = action.Do();
			});

			// Actions marked IAsyncAction run directly on the calling thread. All others go
			// through RunOnGUIIfPossible.
			if (action is IAsyncAction)
				performAction.Invoke();
			else
				LORRAVIABackgroundWorker.RunOnGUIIfPossible(performAction, bw);

			return success;
		}

		public void AddUndoableAction(IUndoableAction action)
		{
			// A new action invalidates the redo history, so it is dropped first. If it held the
			// clean action, the clean ID is reset.
			ClearRedo();

			UndoStackWritable.Add(action);
			updateContainerModified();

			ActionTaken?.Invoke();
		}

		public virtual bool CanUndo()
		{
			return 0 < UndoStack.Count;
		}

		/// <summary>
		/// Precondition: the undo stack is not empty (check CanUndo); otherwise indexing at -1
		/// throws.
		/// </summary>
		public virtual bool UndoAction()
		{
			var indexLast = UndoStackWritable.Count;
			var action = UndoStackWritable[indexLast - 1];

			var success = UndoAction(action);
			if (success)
			{
				UndoStackWritable.RemoveAt(indexLast - 1);
				RedoStackWritable.Add(action);

				updateContainerModified();
			}

			ActionTaken?.Invoke();
			return success;
		}

		bool UndoAction(IUndoableAction action, IBackgroundWorker? bw = null)
		{
			if (action == null)
				return false;

			var success = false;
			LORRAVIABackgroundWorker.RunOnGUIIfPossible(() =>
			{
				success = action.Undo();
			}, bw);

			return success;
		}

		public bool UndoActionsUntil(Guid id)
		{
			var success = true;
			var found = false;

			// Inclusive: found is tested before each undo, so the matching action is undone too.
			// For stack A, B, C and B's ID, C and then B are undone. The loop stops early when an
			// undo fails. An absent ID undoes the whole stack.
			for (int c = UndoStack.Count; success && 0 < c && !found; found = UndoStack[c - 1].ID == id, success = UndoAction(), c = UndoStack.Count)
				;

			return success;
		}

		public bool UndoActionsUntilExclusive(Guid id)
		{
			var success = true;
			var found = false;

			// Exclusive: for A, B, C and B's ID, only C is undone, and B stays on top.
			for (int c = UndoStack.Count; success && 0 < c && !found; c = UndoStack.Count)
			{
				found = UndoStack[c - 1].ID == id;
				if (!found)
					success = UndoAction();
			}

			return success;
		}

		protected IList<IUndoableAction> UndoStackWritable { get { return _undoStack; } }
		/// <summary>
		/// The wrapper is created once and views the live list, so it reflects later pushes and
		/// pops.
		/// </summary>
		public ReadOnlyCollection<IUndoableAction> UndoStack
		{
			get
			{
				if (_roUndoStack == null)
					_roUndoStack = new ReadOnlyCollection<IUndoableAction>(_undoStack);

				return _roUndoStack;
			}
		}
		/// <summary>
		/// Discarding the clean action resets the clean ID to Guid.Empty. The modified flag is not
		/// recomputed here.
		/// </summary>
		public void ClearUndo()
		{
			if (_undoStack.Any(a => a.ID == _container?.CleanActionID))
				_container!.CleanActionID = Guid.Empty;

			_undoStack.Clear();
		}
		readonly IList<IUndoableAction> _undoStack = new List<IUndoableAction>();
		ReadOnlyCollection<IUndoableAction>? _roUndoStack;

		public bool CanRedo()
		{
			return 0 < RedoStack.Count;
		}

		/// <summary>
		/// Precondition: the redo stack is not empty. Unlike AddUndoableAction, this keeps the
		/// remaining redo entries.
		/// </summary>
		public bool RedoAction()
		{
			var indexLast = RedoStackWritable.Count;
			var action = RedoStackWritable[indexLast - 1];

			var success = PerformAction(action);
			if (success)
			{
				RedoStackWritable.RemoveAt(indexLast - 1);
				UndoStackWritable.Add(action);

				updateContainerModified();
			}

			ActionTaken?.Invoke();
			return success;
		}

		public bool RedoActionsUntil(Guid id)
		{
			var success = true;
			var found = false;

			// Same inclusive walk as UndoActionsUntil, over the redo stack.
			for (int c = RedoStack.Count; success && 0 < c && !found; found = RedoStack[c - 1].ID == id, success = RedoAction(), c = RedoStack.Count)
				;

			return success;
		}

		protected IList<IUndoableAction> RedoStackWritable { get { return _redoStack; } }
		public ReadOnlyCollection<IUndoableAction> RedoStack
		{
			get
			{
				if (_roRedoStack == null)
					_roRedoStack = new ReadOnlyCollection<IUndoableAction>(_redoStack);

				return _roRedoStack;
			}
		}

		public void ClearRedo()
		{
			if (_redoStack.Any(a => a.ID == _container?.CleanActionID))
				_container!.CleanActionID = Guid.Empty;
			_redoStack.Clear();
		}
		readonly IList<IUndoableAction> _redoStack = new List<IUndoableAction>();
		ReadOnlyCollection<IUndoableAction>? _roRedoStack;

		/// <summary>
		/// Requires a non-null container. For a new container without a location, or when no clean
		/// point is recorded, any container-modifying action on the undo stack marks it modified.
		/// </summary>
		protected void updateContainerModified()
		{
			if (_container!.IsNewNoLocation)
				_container.IsModified = _undoStack.Any(a => a is IModifiesContainer { doesModifyContainer: true });
			else if (_container.CleanActionID == Guid.Empty)
				_container.IsModified = _undoStack.Any(a => a is IModifiesContainer { doesModifyContainer: true });
			else
			{
				// Stays false when the clean ID is on neither stack.
				var isModified = false;
				// If the clean action is still on the undo stack, only actions pushed after it
				// count: for S, X, Y with S clean, the container is modified only if X or Y
				// modifies it.
				var iClean = _undoStack.ToList().FindIndex(a => a.ID == _container.CleanActionID);
				if (iClean >= 0)
				{
					for (int i = iClean + 1; i < _undoStack.Count; i++)
					{
						if (_undoStack[i] is IModifiesContainer { doesModifyContainer: true })
						{
							isModified = true;
							break;
						}
					}
				}
				else
				{
					// Otherwise the clean action was undone. Redo entries from its index on are it
					// and the older actions undone after it. For clean action A and redo stack C,
					// B, A, only A is checked.
					var iCleanRedo = _redoStack.ToList().FindIndex(a => a.ID == _container.CleanActionID);
					if (iCleanRedo >= 0)
					{
						for (int i = iCleanRedo; i < _redoStack.Count; i++)
						{
							if (_redoStack[i] is IModifiesContainer { doesModifyContainer: true })
							{
								isModified = true;
								break;
							}
						}
					}
				}
				_container.IsModified = isModified;
			}
		}
	}
}
