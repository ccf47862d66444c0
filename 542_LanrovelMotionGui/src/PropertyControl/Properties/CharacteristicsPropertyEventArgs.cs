namespace Lanrovel.Motion.Gui.PropertyControl.Properties
{
    using System;

    /// <summary>
    /// This contains the event arguments that are raised to the custom property changed events.
    /// </summary>
    public class CharacteristicsPropertyEventArgs : EventArgs
    {
        /// <summary>
        /// Value of the drawmode.
        /// </summary>
        private int drawMode;

        /// <summary>
        /// The comment this combinatorics has.
        /// </summary>
        private string comment;

        /// <summary>
        /// The comment this combinatorics had before the change.
        /// </summary>
        private string originalComment;

        /// <summary>
        /// Indicates if the comment has been updated.
        /// </summary>
        private bool updated;

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacteristicsPropertyEventArgs"/> class.
        /// </summary>
        public CharacteristicsPropertyEventArgs()
        {
            // -1 marks a comment-only event with no curve type; valid mode IDs are expected to be
            // non-negative.
            this.DrawMode = -1;
        }
        #region Properties

        /// <summary>
        /// Gets or sets the drawmode.
        /// </summary>
        public int DrawMode
        {
            get { return this.drawMode; }
            set { this.drawMode = value; }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        public string Comment
        {
            get { return this.comment; }
            set { this.comment = value; }
        }
        
        /// <summary>
        /// Gets or sets the old comment.
        /// </summary>
        public string OriginalComment
        {
            get { return this.originalComment; }
            set { this.originalComment = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this has been updated.
        /// </summary>
        public bool Updated
        {
            // Set only on focus loss when the comment differs from its value on focus entry;
            // keystroke events always carry false.
            get { return this.updated; }
            set { this.updated = value; }
        }
        #endregion

    }
}
