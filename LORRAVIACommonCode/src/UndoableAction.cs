using System;

namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Base for undoable actions; equality and hashing rest only on the Guid made in the
    /// constructor, so two actions with the same Name are still different.
    /// </summary>
    public abstract class UndoableAction : IUndoableAction, IEquatable<UndoableAction>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">eg. "Load Data File"</param>
        public UndoableAction(string name)
        {
            Name = name;
            ID = Guid.NewGuid();
            Log = String.Empty;
        }
        /// <summary>
        /// Name of the action. Eg. "Load Data File"
        /// </summary>
        public string Name { get; protected set; }
        /// <summary>
        /// Unique id of this action
        /// </summary>
        /// <remarks>The id is unique in each instantiation of the class in the program</remarks>
        public Guid ID { get; protected set; }
        /// <summary>
        /// Log message of this action
        /// </summary>
        public string Log { get; protected set; }
        /// <summary>
        /// Perform the action, if not already performed.
        /// </summary>
        /// <returns>true if action performed successfully</returns>
        public abstract bool Do();
        /// <summary>
        /// Undo the action, if not already Undone
        /// </summary>
        /// <returns>true if action undone successfully</returns>
        public abstract bool Undo();
        /// <summary>
        /// Determine if two <see cref="UndoableAction"/>s are equal
        /// </summary>
        /// <param name="a"><see cref="UndoableAction"/> object to compare to this object</param>
        /// <returns>true if <see cref="UndoableAction"/>s are equal</returns>
        public bool Equals(UndoableAction a)
        {
            // Guid is a value type, so the ID null check never fails; only a null argument returns
            // false here.
            if (a == null || a.ID == null)
                return false;

            // Same instance always has the same ID, so this is only a shortcut.
            if (ReferenceEquals(this, a))
                return true;

            if (a != null && a.ID != null)
                return ID.Equals(a.ID);
            return false;
        }
        /// <summary>
        /// Return hash code of <see cref="UndoableAction"/> for indexing
        /// </summary>
        /// <returns>Hash value of <see cref="UndoableAction"/> object</returns>
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
