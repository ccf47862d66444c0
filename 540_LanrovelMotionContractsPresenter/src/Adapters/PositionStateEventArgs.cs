using System;

namespace Lanrovel.Motion.Contracts.Presenter.Adapters
{
    /// <summary>
    /// Event arguments carrying a position index, a count and an enabled state.
    /// </summary>
    public class PositionStateEventArgs : EventArgs
    {
        private int index;
        private int count;
        private bool isEnabled;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
        /// <param name="isEnabled">Whether the state is enabled.</param>
        public PositionStateEventArgs(int index, int count, bool isEnabled)
        {
            // No range checks are made. A negative index or count is passed through to handlers
            // unchanged.
            this.Index = index;
            this.Count = count;
            this.IsEnabled = isEnabled;
        }

        /// <summary>
        /// The index.
        /// </summary>
        public int Index
        {
            get { return this.index; }
            private set { this.index = value; }
        }

        /// <summary>
        /// The count.
        /// </summary>
        public int Count
        {
            get { return this.count; }
            private set { this.count = value; }
        }

        /// <summary>
        /// Whether the state is enabled.
        /// </summary>
        public bool IsEnabled
        {
            // All three values are fixed once the constructor finishes, because the setters are
            // private.
            get { return this.isEnabled; }
            private set { this.isEnabled = value; }
        }
    }
}
