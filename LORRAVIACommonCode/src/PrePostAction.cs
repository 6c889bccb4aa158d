using System;
using System.Collections.Generic;

namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// An undoable action that has an ActionList of actions that are to be kept
    /// preceding it and following it. The main action is performed after the
    /// preceding actions and before the following ones.
    /// If you are not keeping precedings or followings use a normal undoableaction
    /// Note: This is similar to an undoablegroup, but an undoablegroup does not
    /// do any sort of performing itself.
    /// </summary>
    public class PrePostAction : IUndoableAction
    {
        /// <summary>
        /// unique id of this action/group
        /// </summary>
        public Guid ID { get; } = Guid.NewGuid();
        /// <summary>
        /// Log message for this action/group
        /// </summary>
        public string Log { get; protected set; } = String.Empty;
        /// <summary>
        /// PrePostAction Constructor
        /// </summary>
        /// <param name="name">Name of the action/group for user display</param>
        /// <param name="action">Action (anything that implements IUndoableAction) performed when action/group is performed</param>
        /// <param name="preActions">Preceding actions to keep/sync with the base action</param>
        /// <param name="postActions">Following actions to keep/sync with the base action</param>
        public PrePostAction(string name, IUndoableAction action, IList<IUndoableAction> preActions, IList<IUndoableAction> postActions)
        {
            Name = name;
            BaseAction = action;
            // The lists are copied, so later changes to the caller's lists do not affect this
            // action.
            PreActions = new List<IUndoableAction>(preActions);
            PostActions = new List<IUndoableAction>(postActions);
        }
        /// <summary>
        /// Do the action, if not already done
        /// </summary>
        /// <returns>True if all actions succeeded</returns>
        public bool Do()
        {
            bool success = true;
            foreach (IUndoableAction action in PreActions)
            {
                success &= action.Do();
            }
            success &= BaseAction.Do();
            foreach (IUndoableAction action in PostActions)
            {
                success &= action.Do();
            }

            return success;
        }
        /// <summary>
        /// Undo the action/group, if not already done.
        /// </summary>
        /// <returns>True if all actions succeeded</returns>
        public bool Undo()
        {
            bool success = true;
            for (int i = PostActions.Count - 1; i >= 0; i--)
            {
                success &= PostActions[i].Undo();
            }
            success &= BaseAction.Undo();
            for (int i = PreActions.Count - 1; i >= 0; i--)
            {
                success &= PreActions[i].Undo();
            }
            return success;
        }
        /// <summary>
        /// user display name of this action/group
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// list of actions to keep/sync preceding the performing of the base action
        /// </summary>
        IList<IUndoableAction> PreActions
        {
            get;
        }
        /// <summary>
        /// list of actions to keep/sync following the performing of thr base action
        /// </summary>
        IList<IUndoableAction> PostActions
        {
            get;
        }
        /// <summary>
        /// Actions that is to be performed after preceding actions and before the following ones.
        /// </summary>
        IUndoableAction BaseAction
        {
            get;
        }
    }
}
