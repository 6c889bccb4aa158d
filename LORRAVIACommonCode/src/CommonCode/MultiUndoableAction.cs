/*
 * Combines several undoable actions into one named step. Do runs them in order, and Undo runs them
 * in reverse order.
 */
using System;
using System.Linq;
using LORRAVIA.CommonCode;

namespace CommonCode
{
    public class MultiUndoableAction : UndoableAction
    {
        private readonly IUndoableAction[] actions;

        public MultiUndoableAction(string name, params IUndoableAction[] actions) : base(name)
        {
            this.actions = actions;
        }

        public override bool Do()
        {
            bool result = true;
            foreach (IUndoableAction action in actions)
            {
                // `&=` does not short-circuit, so every action runs even after one returns false,
                // and the result is true only if all succeed.
                result &= action.Do();
            }
            return result;
        }

        public override bool Undo()
        {
            bool result = true;
            // Running in reverse means later changes are undone before the earlier ones they may
            // depend on.
            foreach (IUndoableAction action in actions.Reverse())
            {
                result &= action.Undo();
            }
            return result;
        }
    }
}
