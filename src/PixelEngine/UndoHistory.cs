using System;
using System.Collections.Generic;

namespace PixelEngine
{
    /// <summary>
    /// Undo and redo of grouped edits. Each entry added records the state from before one change;
    /// BeginUndo starts a new group, so one Undo or Redo reverts or reapplies a whole group.
    /// </summary>
    public class UndoHistory<T>
    {
        Action<T> undo;
        Action<T> redo;
        Func<T, T> createUndo;

        /// <summary>
        /// Groups before position are applied and can be undone; those from position on were
        /// undone and can be redone.
        /// </summary>
        List<List<T>> groups = new List<List<T>>();
        int position;

        /// <summary>
        /// The group AddUndo appends to; null until the first AddUndo after BeginUndo, so an empty
        /// group is never stored.
        /// </summary>
        List<T> openGroup;

        /// <summary>
        /// Stands for the position with nothing to undo. ClearUndo replaces it, so a position
        /// taken before the clear never matches again.
        /// </summary>
        object start = new object();

        /// <summary>
        /// undo applies an entry on Undo, redo applies one on Redo. createUndo returns the entry
        /// that reverts a given one, by recording the current state at that entry's place; it is
        /// called just before each entry is applied.
        /// </summary>
        public UndoHistory(Action<T> undo, Action<T> redo, Func<T, T> createUndo)
        {
            this.undo = undo;
            this.redo = redo;
            this.createUndo = createUndo;
        }

        /// <summary>
        /// Starts a new group for the entries added next.
        /// </summary>
        public void BeginUndo()
        {
            openGroup = null;
        }

        /// <summary>
        /// Adds an entry holding the state from before a change. The first entry of a group drops
        /// everything that could still be redone.
        /// </summary>
        public void AddUndo(T entry)
        {
            if (openGroup == null)
            {
                groups.RemoveRange(position, groups.Count - position);
                openGroup = new List<T>();
                groups.Add(openGroup);
                position = groups.Count;
            }
            openGroup.Add(entry);
        }

        /// <summary>
        /// Reverts the last applied group, newest entry first.
        /// </summary>
        public void Undo()
        {
            if (position == 0)
            {
                return;
            }
            openGroup = null;
            position--;
            Apply(groups[position], undo);
        }

        /// <summary>
        /// Reapplies the last undone group.
        /// </summary>
        public void Redo()
        {
            if (position == groups.Count)
            {
                return;
            }
            openGroup = null;
            Apply(groups[position], redo);
            position++;
        }

        /// <summary>
        /// Applies the group's entries last to first and leaves the group holding their inverses,
        /// so the next Undo or Redo of it runs them in the original order again.
        /// </summary>
        void Apply(List<T> group, Action<T> apply)
        {
            var inverse = new List<T>(group.Count);
            for (int i = group.Count - 1; i >= 0; i--)
            {
                inverse.Add(createUndo(group[i]));
                apply(group[i]);
            }
            group.Clear();
            group.AddRange(inverse);
        }

        /// <summary>
        /// Forgets every group.
        /// </summary>
        public void ClearUndo()
        {
            groups.Clear();
            position = 0;
            openGroup = null;
            start = new object();
        }

        /// <summary>
        /// Returns an object that marks the current position: the same object as long as the
        /// history is at the same place, so comparing two results tells whether anything changed.
        /// </summary>
        public object GetUndoPtr()
        {
            if (position == 0)
            {
                return start;
            }
            return groups[position - 1];
        }
    }
}
