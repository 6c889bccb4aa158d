/*
 * Wraps get, apply and clone delegates around one piece of state. Reads return clones, and writes
 * go through SetState, which raises ValueChanged. It also builds undoable actions that target this
 * helper, each holding the value it will apply.
 */
using System;
using LORRAVIA.CommonCode;

namespace CommonCode
{
    public class StateTrackedModelHelper<TStateToTrack> : DynamicValue<TStateToTrack>
    {
        string nameOfState;
        Func<TStateToTrack> getState;
        Action<TStateToTrack> applyState;
        Func<TStateToTrack, TStateToTrack> cloneState;

        public StateTrackedModelHelper(string nameOfState, Func<TStateToTrack> getState, Action<TStateToTrack> applyState, Func<TStateToTrack, TStateToTrack> cloneState)
        {
            this.nameOfState = nameOfState;
            this.getState = getState;
            this.applyState = applyState;
            this.cloneState = cloneState;
        }



        public event Action<TStateToTrack> ValueChanged;

        public TStateToTrack Value
        {
            // Every read clones, so callers cannot change the live state through what they
            // receive.
            get => cloneState(getState());
        }

        /// <summary>
        /// changes the state without touching the history track
        /// DOES NOT fetch the old state using Value
        /// </summary>
        /// <param name="newValue"></param>
        public void SetState(TStateToTrack newValue)
        {
            applyState(newValue);
            ValueChanged?.Invoke(Value);    // cloned value
        }

        string BuildActionName() => $"Update {nameOfState}";
        /// <summary>
        /// The action name is built from nameOfState. For example, "Color" gives "Update Color".
        /// </summary>
        public StateTrackedModelUndoableAction<TStateToTrack> BuildUndoableAction(TStateToTrack newValue) =>
            new StateTrackedModelUndoableAction<TStateToTrack>(BuildActionName(), this, newValue);

        public StateTrackedModelUndoableAction<TStateToTrack> BuildUndoableActionWithCustomname(TStateToTrack newValue, string cusomActionName) =>
            new StateTrackedModelUndoableAction<TStateToTrack>(cusomActionName, this, newValue);
    }
}
