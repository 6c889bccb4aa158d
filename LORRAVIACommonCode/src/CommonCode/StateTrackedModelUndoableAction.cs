/*
 * Undoable step that applies a fixed new value through a state tracker. Do first saves the
 * tracker's current value so that Undo can restore it.
 */
using LORRAVIA.CommonCode;

namespace CommonCode
{
    public class StateTrackedModelUndoableAction<TStateToTrack> : UndoableAction
    {
        StateTrackedModelHelper<TStateToTrack> stateTracker;
        bool hasRun;
        TStateToTrack newValue;

        /// <summary>
        /// recorded before action setState is run
        /// </summary>
        TStateToTrack oldValue;

        public StateTrackedModelUndoableAction(string name, StateTrackedModelHelper<TStateToTrack> stateTracker, TStateToTrack newValue) : base(name)
        {
            this.stateTracker = stateTracker;
            this.newValue = newValue;
        }

        #region Overrides
        public override bool Do()
        {
            // The current value comes back as a clone from the tracker, so oldValue is a snapshot
            // taken before SetState runs.
            if (!hasRun)
                oldValue = stateTracker.Value;

            stateTracker.SetState(newValue);
            return true;
        }

        public override bool Undo()
        {
            // If Undo runs before Do, oldValue is still the type's default, and that default is
            // what gets applied.
            stateTracker.SetState(oldValue);
            return true;
        }

        #endregion
    }
}
