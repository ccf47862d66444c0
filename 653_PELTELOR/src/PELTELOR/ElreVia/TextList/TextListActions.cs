using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Base class for all concrete TextListActions
	/// </summary>
	internal abstract class AbstractTextListAction : IUndoableAction
	{
		#region Constructors

		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="editor">editor the undoFramework is to act upon </param>
		public AbstractTextListAction(TextListEditor editor)
		{
			// Every derived action relies on Editor being non-null.
			if (editor == null)
				throw new ArgumentNullException("editor");

			_editor = editor;
		}

		#endregion Constructors

		#region Properties
		/// <summary>
		/// Gets a TextListEditor instance that the action can do its stuff 
		/// </summary>
		public TextListEditor Editor
		{
			get { return _editor; }
		}

		/// <summary>
		/// Gets the text list object to modify.
		/// </summary>
		public ITextListObject GetModifiableTextList()
		{
			// This call has to come before reading CurrentTextList, because that property is only
			// checked for null afterwards.
			Editor.GetObjectToModify();
			ITextListObject textList = Editor.CurrentTextList;
			if (textList == null)
				throw new InvalidOperationException("Cannot modify this object.");
			return textList;
		}

		/// <summary>
		/// Description of the action
		/// </summary>
		public abstract string Description { get; }
		#endregion Properties

		#region abstract methods
		/// <summary>
		/// Undoes the action
		/// </summary>
		/// <returns></returns>
		public abstract object Undo();

		/// <summary>
		/// Redoes the action
		/// </summary>
		/// <returns></returns>
		public abstract object Redo();
		#endregion abstract methods

		#region private membres
		private TextListEditor   _editor;
		#endregion private membres

		#region IUndoableAction Members
		/// <summary>
		/// No merging for this action
		/// </summary>
		public bool Merge(IUndoableAction action)
		{
			// Each action stays a separate undo step and is never combined with its neighbour.
			return false;
		}
		#endregion
	}

	/// <summary>
	/// Action to add an empty row to the text list
	/// </summary>
    internal class AddTextListRowAction : AbstractTextListAction
	{
		private ITextListRow _row;
		private int _iPos;
		private int _iIndex;

		#region Constructors

		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="editor">editor the undoFramework is to act upon </param>
		/// <param name="row">added row </param>
		/// <param name="iPos">Index in the TextList</param>
		/// <param name="iIndex">Index in the TreeTableModel</param>
		public AddTextListRowAction(TextListEditor editor, ITextListRow row, int iPos, int iIndex):
			base(editor)
		{
            // This branch only matters if row is null. The assignment below overwrites _row with
            // row in every case, so with a null row _row ends up null.
            if (row == null)
            {
                ITextListObject2 textList = (ITextListObject2)GetModifiableTextList();
                _row = textList.GetTextListRowAt(iPos);
            }
            else
            {
                _row = row;
            }
            _row = row;
			_iPos = iPos;
			_iIndex = iIndex;
		}
		#endregion Constructors

		#region CommandAction Members


		/// <summary>
		/// Command for Deleting one line
		/// </summary>
		/// <returns></returns>
		public override object Undo()
		{
			ITextListObject tl =GetModifiableTextList();
            // The row is saved before it is removed.
            _row = tl.GetTextListRowAt(_iPos);
            tl.RemoveRow(_iPos);
			Editor.Model.Remove(_iIndex);
			return null;
		}

		/// <summary>
		/// Command for adding one line
		/// </summary>
		/// <returns></returns>
        public override object Redo()
        {
            ITextListObject tl = GetModifiableTextList();
            // A redo always appends at the end of the text list and the model, regardless of
            // _iPos.
            tl.AddEmptyRow();
            ITextListRow tlrow = tl.GetTextListRowAt(tl.Count - 1);
            // The model row is added at the same end index as the new text list row.
            Editor.Model.Insert(tl.Count-1, tlrow.ID, tlrow.Default, tlrow.LanguageTexts);
            return null;
        }
		#endregion CommandAction Members

		#region Description
		public override string Description
		{
			get { return ""; }
		}

		#endregion Description
	}


    /// <summary>
    /// Action to insert an text row into the text list.
    /// </summary>
    internal class InsertTextListRowAction : AbstractTextListAction
    {
        private int _insertionIndex = 0;
        private string _id;
        private string _defaultText;
        private ArrayList _languages;
        private bool _firstRedo = true;

        private bool _openEdit = true;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="id">Id for the new row</param>
        /// <param name="defaultText">Default text of the text row</param>
        /// <param name="languages">Texts for other languages for the new text row</param>
        /// <param name="index">insertion index for the new text row</param>
        /// <param name="openEdit">true, to edit the new text row immediately</param>
        internal InsertTextListRowAction(TextListEditor editor, string id, string defaultText, ArrayList languages, int index, bool openEdit)
            : base(editor)
        {
            // The assert stops debug builds early, and the exception covers release builds.
            Debug.Assert(id != null, "id != null");
            if (id == null)
                throw new ArgumentNullException("id");
            Debug.Assert(defaultText != null, "defaultText != null");
            if (defaultText == null)
                throw new ArgumentNullException("defaultText");

            _id = id;
            _defaultText = defaultText;
            // Languages may be null and are handed to the row unchanged.
            _languages = languages;

            _insertionIndex = index;
            _openEdit = openEdit;
        }

        /// <summary>
        /// Description
        /// </summary>
        public override string Description
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Undo
        /// </summary>
        /// <returns>null</returns>
        public override object Undo()
        {
            ITextListObject textList = GetModifiableTextList();
            Debug.Assert(textList != null, "textListObject != null");

            // The row is removed at the index where it was inserted, which relies on the list
            // having the same order as when Redo ran.
            textList.RemoveRow(_insertionIndex);
            Editor.Model.Remove(_insertionIndex);
            return null;
        }

        /// <summary>
        /// Redo
        /// </summary>
        /// <returns>null</returns>
        public override object Redo()
        {
            ITextListObject2 tl = GetModifiableTextList() as ITextListObject2;
            Debug.Assert(tl != null, "tl != null");
            TextListRow row = new TextListRow();
            row.ID = _id;
            row.Default = _defaultText;
            row.LanguageTexts = _languages;
            tl.InsertRow(row, _insertionIndex);
            // The model insert has to come after the text list insert so that both keep the same
            // row order.
            Editor.Model.Insert(_insertionIndex, row.ID, row.Default, row.LanguageTexts);
            Editor.TreeTableView.DeselectAll();
            Editor.TreeTableView.Nodes[_insertionIndex].Selected = true;
            Editor.TreeTableView.Nodes[_insertionIndex].Focus(1);
            // Editing opens only on the first redo, so later redos select the row without starting
            // an editor.
            if (_firstRedo && _openEdit)
            {
                Editor.TreeTableView.Nodes[_insertionIndex].BeginEdit(1);
                _firstRedo = false;
            }
            return null;
        }
    }

	/// <summary>
	/// Action for sorting the Textlist by pressing some column buttons.
	/// </summary>
    internal class SortTextListColumnAction : AbstractTextListAction
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="idToIndexMappingBefore"></param>
        /// <param name="idToIndexMappingAfter"></param>
        public SortTextListColumnAction(TextListEditor editor, Dictionary<string, int> idToIndexMappingBefore,
            Dictionary<string, int> idToIndexMappingAfter)
            : base(editor)
        {
            _idToIndexMappingBefore = idToIndexMappingBefore;
            _idToIndexMappingAfter = idToIndexMappingAfter;
        }
        #endregion

        #region overrides from AbstractTextListAction
        /// <summary>
        /// Undo
        /// </summary>
        /// <returns>null</returns>
        public override object Undo()
        {			
            // Sorting only reorders the model by row ID; the text list object is not touched.
            Editor.Model.SortByIndexMapping(_idToIndexMappingBefore);            
            return null;
        }

        /// <summary>
        /// Redo
        /// </summary>
        /// <returns>null</returns>
        public override object Redo()
        {
            Editor.Model.SortByIndexMapping(_idToIndexMappingAfter);
            return null;
        }

        /// <summary>
        /// Description
        /// </summary>
        public override string Description
        {
            get { return ""; }
        }
        #endregion

        #region private
        private Dictionary<string, int> _idToIndexMappingBefore;
        private Dictionary<string, int> _idToIndexMappingAfter;
        #endregion
    }


	/// <summary>
	/// Action to remove a row from the text list
	/// </summary>
    internal class RemoveTextListRowAction : AbstractTextListAction
	{
		private ITextListRow _row;
		private int _iPos;
		private int _iIndex;

		#region Constructors

		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="editor">editor the undoFramework is to act upon </param>
		/// <param name="row">removed row </param>
		/// <param name="iPos">Index in the TextList</param>
		/// <param name="iIndex">Index in the TreeTableModel</param>
        public RemoveTextListRowAction(TextListEditor editor, ITextListRow row, int iPos, int iIndex)
			: base(editor)
		{
            // With a null row, the row is read from the list before removal so that Undo can put
            // it back.
            if (row == null)
            {
                ITextListObject2 textList = (ITextListObject2)GetModifiableTextList();
                _row = textList.GetTextListRowAt(iPos);
            }
            else
            {
                _row = row;
            }
			_iPos = iPos;
			_iIndex = iIndex;
		}
		#endregion Constructors

		#region CommandAction Members

		/// <summary>
		/// Undo for delting one line
		/// </summary>
		/// <returns></returns>
		public override object Undo()
		{
            ITextListObject2 textList = (ITextListObject2)GetModifiableTextList();
            // The text list uses _iPos and the model uses _iIndex; the two can differ.
            textList.InsertRow(_row, _iPos);
            Editor.Model.Insert(_iIndex, _row.ID, _row.Default, _row.LanguageTexts);
            return _row;
        }

		/// <summary>
		/// Command for deleting one Line
		/// </summary>
		/// <returns></returns>
		public override object Redo()
		{
			ITextListObject tl = GetModifiableTextList();
            tl.RemoveRow(_iPos);
			Editor.Model.Remove(_iIndex);
            return _row;
		}
		#endregion CommandAction Members

		#region Description
		public override string Description
		{
			get { return ""; }
		}
		#endregion Description
	}


	/// <summary>
	/// Change one Row to another Row. Use the constructor.
	/// </summary>
    internal class ChangeTextListRowAction : AbstractTextListAction
    {
		private ITextListRow _oldRow;
		private ITextListRow _newRow;
		private int _iPos;
		private int _iIndex;
		private bool _bFirstRedo;

		#region Constructors

		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="editor">editor the undoFramework is to act upon </param>
		/// <param name="oldRow">old row which should be replaced </param>
		/// <param name="newRow">new row, which replaces old one </param>
		/// <param name="iPos">Index in the TextList</param>
		/// <param name="iIndex">Index in the TreeTableModel</param>
        public ChangeTextListRowAction(TextListEditor editor, ITextListRow oldRow, ITextListRow newRow, int iPos, int iIndex):
			base(editor)
		{
			if (oldRow == null)
				throw new ArgumentNullException("oldRow");
			if (newRow == null)
				throw new ArgumentNullException("newRow");
			
            _oldRow = oldRow;
            _newRow = newRow;
			_iPos = iPos;
			_iIndex = iIndex;
            _bFirstRedo = true;
		}
		#endregion Constructors

		#region UndoableAction Members

		/// <summary>
		/// Undo for changing one line 
		/// </summary>
		/// <returns></returns>
		public override object Undo()
		{
            // The model index is looked up by ID before the list changes, falling back to _iPos if
            // no node has that ID.
            int index = FindModelIndex(_newRow.ID, _iPos);

            ITextListObject2 textList = (ITextListObject2)GetModifiableTextList();
            // The row is replaced by removing it and inserting again at the same position.
            textList.RemoveRow(_iPos);

            textList.InsertRow(_oldRow, _iPos);

            // The existing model node is updated in place rather than removed and reinserted, and
            // the change is then raised to the view.
            TextListNode node = (TextListNode)Editor.Model.Sentinel.GetChild(index);
            node.ID = _oldRow.ID;
            node.Default = _oldRow.Default;
            node.LanguageTexts = _oldRow.LanguageTexts;

            Editor.Model.RaiseValueChanged(new TreeTableModelEventArgs(Editor.Model.Sentinel, index, node));
            return _oldRow;
		}

		/// <summary>
		/// Command for changing one line 
		/// </summary>
		/// <returns></returns>
		public override object Redo()
		{
            int index;
            // On the first redo the model already shows the new ID, since the edit was made there.
            // After an undo it shows the old ID.
            if (_bFirstRedo)
            {
                index = FindModelIndex(_newRow.ID, _iPos);
                _bFirstRedo = false;
            }
            else
                index = FindModelIndex(_oldRow.ID, _iPos);

            ITextListObject2 textList = (ITextListObject2)GetModifiableTextList();
            textList.RemoveRow(_iPos);

            textList.InsertRow(_newRow, _iPos);

			// The edit position offset is reset before the model node changes, so the edit control
			// does not jump back to an old position.
			Editor.TreeTableView.SetEditPositionOffset(null, 0, 0, true);
				// Avoid jumping of the edit control to the last edit position after row restore

            TextListNode node = (TextListNode)Editor.Model.Sentinel.GetChild(index);
            node.ID = _newRow.ID;
            node.Default = _newRow.Default;
            node.LanguageTexts = _newRow.LanguageTexts;

            Editor.Model.RaiseValueChanged(new TreeTableModelEventArgs(Editor.Model.Sentinel, index, node));
            return _newRow;
		}


        /// <summary>
        /// The first node with a matching ID wins; if nothing matches, the given position is
        /// returned.
        /// </summary>
        private int FindModelIndex(string stID, int iPosIn)
        {
            int index = iPosIn;
            for (int i = 0; i < Editor.Model.Sentinel.ChildCount; i++)
            {
                if (((TextListNode)Editor.Model.Sentinel.GetChild(i)).ID == stID)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

		#endregion UndoableAction Members

		#region Description
		public override string Description
		{
			get { return ""; }
		}
		#endregion Description

    }
	
	/// <summary>
	/// Action for adding or removing a language.
	/// Language texts may be undone.
	/// </summary>
    internal class AddRemoveLanguageAction : AbstractTextListAction
	{
		private System.Collections.ArrayList _oldLanguageTexts;
		private int _nColumn;
		private bool _bAdd;
		private string _stLanguageName = string.Empty;

		/// <summary>
		/// Constructor 
		/// </summary>
		/// <param name="editor"></param>
		/// <param name="bAdd"></param>
		/// <param name="nColumn"></param>
		/// <param name="stLanguageName"></param>
		/// <param name="oldLanguageTexts">language texts to restore when language has been deleted</param>
        public AddRemoveLanguageAction(TextListEditor editor, bool bAdd, int nColumn, string stLanguageName, ArrayList oldLanguageTexts) :
			base(editor)
		{
			if (stLanguageName == null)
				throw new ArgumentNullException("stLanguageName");

			_oldLanguageTexts = oldLanguageTexts;
			_stLanguageName = stLanguageName;
			_nColumn = nColumn;
			_bAdd = bAdd;
		}

		/// <summary>
		/// Undo for add/delte language
		/// </summary>
		/// <returns></returns>
        public override object Undo()
        {
            ITextListObject2 tl = (ITextListObject2)GetModifiableTextList();
            if (_bAdd)
            {
                tl.RemoveLanguage(_stLanguageName);
                
            }
            else
            {
                tl.InsertLanguage(_stLanguageName, _nColumn);
                // Old texts are restored by row index, so _oldLanguageTexts needs one entry per
                // row in the current row order.
                if (_oldLanguageTexts != null)
                {
                    for (int i = 0; i < tl.Count; i++)
                    {
                        tl.GetTextListRowAt(i).LanguageTexts[_nColumn] = _oldLanguageTexts[i];
                    }
                }
            }
            return true;
        }

		/// <summary>
		/// Command for add/delete language
		/// </summary>
		/// <returns></returns>
        public override object Redo()
		{
            ITextListObject2 tl = (ITextListObject2)GetModifiableTextList();
            if (_bAdd)
			{
                // The language is inserted at the column if it is within the language count, and
                // appended otherwise.
                if (tl.Languages.Count >= _nColumn)
                    tl.InsertLanguage(_stLanguageName, _nColumn);
                else
				    tl.AddLanguage(_stLanguageName);
			}
			else
			{
                // The language is removed by name, so the texts to restore have to be captured by
                // the caller beforehand.
                tl.RemoveLanguage(_stLanguageName);
			}
            return true;
		}

		#region Description
		public override string Description
		{
			get { return ""; }
		}
		#endregion Description
	}

    /// <summary>
    /// Action for renaming a language.
    /// </summary>
    internal class RenameLanguageAction : AbstractTextListAction
    {
        private string _stNewLanguageName = string.Empty;
        private string _stOldLanguageName = string.Empty;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="stNewLanguageName">new name of the language</param>
        /// <param name="stOldLanguageName">old name of the language</param>
        public RenameLanguageAction(TextListEditor editor, string stNewLanguageName, string stOldLanguageName):
            base(editor)
        {
            if (stNewLanguageName == null)
                throw new ArgumentNullException("stNewLanguageName");
            _stNewLanguageName = stNewLanguageName;
            _stOldLanguageName = stOldLanguageName;
        }

        /// <summary>
        /// Undo
        /// </summary>
        /// <returns></returns>
        public override object Undo()
        {
            ITextListObject6 tl = (ITextListObject6)GetModifiableTextList();
            // The rename is reversed by renaming from the new name back to the old one.
            tl.RenameLanguage(_stNewLanguageName, _stOldLanguageName);
            return true;
        }

        /// <summary>
        /// Redo
        /// </summary>
        /// <returns></returns>
        public override object Redo()
        {
            ITextListObject6 tl = (ITextListObject6)GetModifiableTextList();
            tl.RenameLanguage(_stOldLanguageName, _stNewLanguageName);
            return true;

        }

        #region Description
        public override string Description
        {
            get { return ""; }
        }
        #endregion Description
    }
}
