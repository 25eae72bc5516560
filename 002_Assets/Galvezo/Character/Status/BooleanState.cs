/*
 * Counts nested Set and Unset calls and reports through OnChangeState only the changes between
 * zero and nonzero.
 */
namespace Galvezo.Character.Status
{
    using System;

    public struct BooleanState
    {
        private int count;

        /// <summary>
        /// Must be assigned before the first change, because Set, Unset and Clear invoke it without
        /// a null check.
        /// </summary>
        public Action<bool> OnChangeState;

        public void Set()
        {
            count += 1;
            // Only the first Set reports true; calling Set twice and then Unset once leaves count
            // at 1 and raises no callback.
            if (count == 1)
            {
                OnChangeState(true);
            }
        }

        public void Unset()
        {
            // Unset at count 0 gives c = -1, which is stored as 0 and raises no callback.
            int c = count - 1;
            this.count = Math.Max(c, 0);
            if (c == 0)
            {
                this.OnChangeState(false);
            }
        }

        public void Clear()
        {
            if (count != 0)
            {
                count = 0;
                OnChangeState(false);
            }
        }

        public bool State
        {
            get { return count > 0; }
        }
    }
}
