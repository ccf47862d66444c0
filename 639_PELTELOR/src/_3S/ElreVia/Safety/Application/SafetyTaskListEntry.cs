using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

using _3S.ElreVia.Safety;

namespace  _3S.ElreVia.Safety.Application
{
    /// <summary>
    /// Entry for the SafetyTaskList
    /// </summary>
    [TypeGuidAttribute("{FCA71D49-9853-4b60-962E-B35AFFC2363A}")]
    [StorageVersion("3.4.4.70")]
    public class SafetyTaskListEntry : ISafetyTaskListEntry
    {
        /// <summary>
        /// The serialization keys are the stored names of these fields; renaming them would stop
        /// existing stored entries from loading.
        /// </summary>
        [DefaultSerialization("TaskListEntryProgram")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("3.4.4.70")]
        private string _stProgram;

        /// <summary>
        /// Not serialized, so every loaded or newly built entry starts at -1 until an id is
        /// assigned for undo and redo.
        /// </summary>
        private long _lId = -1;

        [DefaultSerialization("TaskListEntryChecked")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("3.4.4.70")]
        private bool _bChecked = false;

        [DefaultSerialization("TaskListEntryComment")]
        [DefaultDuplication(DuplicationMethod.Reference)]
        [StorageVersion("3.4.4.70")]
        private string _stComment = String.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="SafetyTaskListEntry"/> class.
        /// </summary>
        /// <param name="bChecked">if set to <c>true</c> [b checked].</param>
        /// <param name="stProgram">The program.</param>
        /// <param name="stComment">The comment.</param>
        public SafetyTaskListEntry( bool bChecked, string stProgram, string stComment )
        {
            _bChecked = bChecked;
            _stProgram = stProgram;
            _stComment = stComment;
        }

        #region ISafetyTaskListEntry Members
        
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SafetyTaskListEntry"/> is checked.
        /// </summary>
        /// <value><c>true</c> if checked; otherwise, <c>false</c>.</value>
        public bool Checked
        {
            get
            {
                return _bChecked;
            }

            set
            {
                _bChecked = value;
            }
        }

        /// <summary>
        /// Gets or sets the program.
        /// </summary>
        /// <value>The program.</value>
        public string Program
        {
            get
            {
                return _stProgram;
            }

            set
            {
                _stProgram = value;
            }
        }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public string Comment
        {
            get
            {
                return _stComment;
            }

            set
            {
                _stComment = value;
            }
        }

        /// <summary>
        /// Id for Undo/Redo
        /// </summary>
        /// <value>The id.</value>
        public long Id
        {
            get
            {
                return _lId;
            }

            set
            {
                _lId = value;
            }
        }
        #endregion

        #region ISafetyTableEntry Members

        /// <summary>
        /// Gets or sets a value indicating whether the code line is out-commented.
        /// </summary>
        /// <value><c>true</c> if out commented; otherwise, <c>false</c>.</value>
        public bool OutCommented
        {
            get
            {
                // OutCommented and Checked share this one field, so setting either changes the
                // other.
                return _bChecked;
            }

            set
            {
                _bChecked = value;
            }
        }

        /// <summary>
        /// Generates an array of strings which are containing the text for all columns of a task list entry.
        /// </summary>
        /// <returns>a string array, which is filled with the column values of the entry.</returns>
        public string[] GetColumnContents()
        {
            // Column order is checked state, program, comment; a checked entry shows "True".
            string[] stsText = new string[]{ _bChecked.ToString(), _stProgram, _stComment };
            return stsText;
        }

        #endregion
    }
}
