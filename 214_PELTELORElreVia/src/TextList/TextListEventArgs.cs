/*
 * Defines the argument types for textlist events. The three types that carry a textlist share an
 * abstract base, which demands a non-null ITextListObject6. Replacement arguments add the old and
 * new text, and used-entries arguments also require the list to be a global textlist. Row-change
 * arguments stand apart: they derive directly from EventArgs and hold a snapshot of one edited
 * cell.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TextList
{
    [ReleasedClass]
    public abstract class TextListBaseEventArgs: EventArgs
    {
        /// <summary>
        /// Rejecting null means every derived argument object exposes a usable TextList, because
        /// derived constructors run this check before their own bodies.
        /// </summary>
        public TextListBaseEventArgs(ITextListObject6 tl)
        {
            if (tl == null)
                throw new ArgumentNullException("tl");
            this.TextList = tl;
        }

        /// <summary>
        /// Get-only, so it can be assigned only in the constructor.
        /// </summary>
        public ITextListObject6 TextList { get; }
    }
    
    [ReleasedClass]
    public class TextListEventArgs : TextListBaseEventArgs
    {
        public TextListEventArgs(ITextListObject6 tl)
            : base(tl)
        {
        }
    }

    [ReleasedClass]
    public class TextListReplacementEventArgs : TextListBaseEventArgs
    {
        public TextListReplacementEventArgs(ITextListObject6 tl, string oldText, string newText)
            : base(tl)
        {
            // Neither text is checked, so either may be null.
            this.OldText = oldText;
            this.NewText = newText;
        }

        public string OldText { get; }

        public string NewText { get; }
    }

    [ReleasedClass]
    public class GlobalTextListCollectingUsedEntriesEventArgs : TextListBaseEventArgs
    {
        public GlobalTextListCollectingUsedEntriesEventArgs(ITextListObject6 tl)
            : base(tl)
        {
            // The as cast gives null for a list that does not implement IGlobalTextListObject2,
            // and the next line turns that into an ArgumentException. A null tl never reaches this
            // point, because the base constructor has already thrown ArgumentNullException.
            this.GlobalTextList = tl as IGlobalTextListObject2;
            if (this.GlobalTextList == null)
                throw new ArgumentException("Must be an implementation of IGlobalTextListObject2", "tl");
        }

        public IGlobalTextListObject2 GlobalTextList { get; }
    }

    [ReleasedClass]
    public class TextListRowChangedEventArgs : EventArgs
    {
        private int _nProjectHandle;
        private Guid _objectGuid;
        private object _editor;
        private int _iColumnIndex;
        private string _stColumnTitle;
        private string _stOldValue;
        private string _stNewValue;

        /// <summary>
        /// All seven values are copied into private fields and exposed only through read-only
        /// properties, so handlers cannot alter the reported change.
        /// </summary>
        public TextListRowChangedEventArgs( int nProjectHandle,
                                            Guid objectGuid,
                                            object editor,
                                            int iColumnIndex,
                                            string stColumnTitle,
                                            string stOldValue,
                                            string stNewValue)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _editor = editor;
            _iColumnIndex = iColumnIndex;
            _stColumnTitle = stColumnTitle;
            _stOldValue = stOldValue;
            _stNewValue = stNewValue;
        }

        public int ProjectHandle { get { return _nProjectHandle; } } //the handle of the Project

        public Guid ObjectGuid { get { return _objectGuid; } }        //the guid of the textlist-object, that is changed by the editor

        public object Editor { get { return _editor; } }              //the editor that changes the row

        public int ColumnIndex { get { return _iColumnIndex; } }      //the changed column of the tablerow

        public string ColumnTitle { get { return _stColumnTitle; } }  //the title of the column, in which the value changed

        public string OldValue { get { return _stOldValue; } }        //the old value of the table-cell

        public string NewValue { get { return _stNewValue; } }        //the new value of the table-cell
    }
}
