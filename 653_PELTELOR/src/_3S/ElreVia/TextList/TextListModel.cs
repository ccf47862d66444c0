/*
 * Presents a text list as a flat table: TextListModel.Load reads an ITextListObject, rebuilds the
 * language columns after the fixed ID and Default columns when they differ, and inserts one
 * TextListNode per row as a root node. Each node edits its own cells and reports every edit back
 * through the model, which passes it on as a tree-table change and, while no BeginUpdate is open,
 * as TextValueChanged. Two comparers reorder the root nodes: TextListColumnComparer by a clicked
 * column, with numeric ID ordering and empty rows kept last, and TextListComparerIndexMapping by
 * an ID-to-position dictionary. The model's ReadOnly flag decides whether ID and Default cells
 * accept edits.
 */
namespace _3S.ElreVia.TextList
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Collections;
	using System.Windows.Forms;
    using SC = System.Collections.Generic;
    using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core.Objects;

	/// <summary>
	/// Column 0 is the ID, column 1 the Default text and any column n from 2 upward is language
	/// text n - 2; the node never has children and its parent is the model's sentinel.
	/// </summary>
	internal class TextListNode : ITreeTableNode
	{
        

		private TextListModel _model;


		private string _stID;
		private string _stDefault;

		/// <summary>
		/// The constructor copies the given strings into this list, so later language cell edits
		/// replace entries here and not in the list the caller passed in.
		/// </summary>
		private ArrayList _languageTexts = new ArrayList();

		public const int COLUMNINDEX_ID = 0;
		public const int COLUMNINDEX_DEFAULT = 1;

		/// <summary>
		/// stID may be null, but model, stDefault and languageTexts must not be; every element of
		/// languageTexts must be a string (or null), because the foreach casts each one.
		/// </summary>
		public TextListNode(TextListModel model, string stID, string stDefault, ArrayList languageTexts)
		{
			if (model == null)
			{
				throw new ArgumentNullException("model");
			}
			if (stDefault == null)
			{
				throw new ArgumentNullException("stDefault");
			}

			if (languageTexts == null)
			{
				throw new ArgumentNullException("languageTexts");
			}
			_model = model;
			_stID = stID;
			_stDefault = stDefault;
			foreach (string s in languageTexts)
			{
				_languageTexts.Add(s);
			}
		}

		public string ID
		{
			get { return _stID; }
			set { _stID = value; }
		}
		public string Default
		{
			get { return _stDefault; }
			set { _stDefault = value; }
		}

		public ArrayList LanguageTexts
		{
			get { return _languageTexts; }
			set { _languageTexts = value; }
		}

		private TextListModel Model
		{
			get { return _model; }
		}

		#region ITreeTableNode Members

		public string Line
		{
			get { return _stDefault; }
		}

		/// <summary>
		/// Only ID and Default count here; a row with texts in language columns but no ID and no
		/// Default is still empty, and both comparers sort such rows to the end.
		/// </summary>
		public bool IsEmpty
		{
			get{return (string.IsNullOrEmpty(_stID) && string.IsNullOrEmpty(_stDefault));}
		}

		public bool HasChildren
		{
			get { return false; }
		}

		/// <summary>
		/// Gets the count of children node
		/// </summary>
		public int ChildCount
		{
			get { return 0; }
		}

		/// <summary>
		/// Gets the string value of the targeted column
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMNINDEX_ID:
					return _stID;
				case COLUMNINDEX_DEFAULT:
					return _stDefault;
				default:
					// Example: column 3 returns _languageTexts[1]; with two languages, column 4
					// gives nLangIndex 2 and throws.
					int nLangIndex = nColumnIndex - 2;
					if (nLangIndex >= 0 && nLangIndex < _languageTexts.Count)
					{
						return _languageTexts[nLangIndex];
					}
					else
					{
						throw new ArgumentOutOfRangeException("nColumnIndex");
					}
			}
		}

		/// <summary>
		/// Sets the targeted column string value
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <param name="value"></param>
		public void SetValue(int nColumnIndex, object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			// The snapshot is built before the change, and because the constructor copies the
			// language list it keeps the old language text even after _languageTexts is written
			// below.
			TextListNode oldNode = new TextListNode(_model, _stID, _stDefault, _languageTexts);
			switch (nColumnIndex)
			{
				case COLUMNINDEX_ID:
					// ID and Default are cast to string, so a non-string value throws
					// InvalidCastException here, while language columns store the object as given.
					_stID = (string)value;
					break;
				case COLUMNINDEX_DEFAULT:
					_stDefault = (string)value;
					break;
				default:
					int nLangIndex = nColumnIndex - 2;
					if (nLangIndex >= 0 && nLangIndex < _languageTexts.Count)
					{
						_languageTexts[nLangIndex] = value;
					}
					else
					{
						throw new ArgumentOutOfRangeException("nColumnIndex");
					}
					break;
			}
			// Raised after every successful set, even when the new value equals the old one.
			RaiseValueChanged(oldNode);
		}

		/// <summary>
		/// Gets the index of the specified child node
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}


		/// <summary>
		/// Swaps two child nodes
		/// </summary>
		/// <param name="nIndex1"></param>
		/// <param name="nIndex2"></param>
		public void SwapChildren(int nIndex1, int nIndex2)
		{

		}


		/// <summary>
		/// Gets the specified child node
		/// </summary>
		/// <param name="nIndex"></param>
		/// <returns></returns>
		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		/// <summary>
		/// Returns if the cell is editable 
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public bool IsEditable(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLUMNINDEX_ID:
					// ID and Default follow the model's ReadOnly flag, while language columns
					// within range stay editable even on a read-only model.
					return !_model.ReadOnly;
				case COLUMNINDEX_DEFAULT:
					return !_model.ReadOnly;
				default:
					int nLangIndex = nColumnIndex - 2;
					if (nLangIndex >= 0 && nLangIndex < _languageTexts.Count)
					{
						return true;
					}
					else
					{
						throw new ArgumentOutOfRangeException("nColumnIndex");
					}
			}
		}
		#endregion

		#region IMutableTreeTableNode Members

		public ITreeTableNode Parent
		{
			get { return Model.Sentinel; }
		}

		/// <summary>
		/// Gets the index of the node
		/// </summary>
		private int Index
		{
			// Computed on every call from the sentinel rather than stored, so it follows the
			// node's position after sorting or removal.
			get { return Model.Sentinel.GetIndex(this); }
		}
		#endregion

		/// <summary>
		/// Creates a eventargs
		/// </summary>
		/// <param name="oldNode"></param>
		/// <returns></returns>
		private TreeTableModelEventArgs CreateEventArgs(ITreeTableNode oldNode)
		{
			// The event carries the pre-edit snapshot, the node's current index and the node
			// itself.
			return new TreeTableModelEventArgs(oldNode, Index, this);
		}

		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		/// <param name="oldNode"></param>
		private void RaiseValueChanged(ITreeTableNode oldNode)
		{
			Model.RaiseValueChanged(CreateEventArgs(oldNode));
		}
	}

	/// <summary>
	/// Orders nodes by the position their ID has in the dictionary; an ID not in it, or every ID
	/// when the dictionary is null, gets -1, so such nodes compare equal to each other and come
	/// before mapped ones. Example: with {"a":2, "b":0}, "b" sorts before "a" and an unmapped ID
	/// before both.
	/// </summary>
	class TextListComparerIndexMapping : IComparer
	{
		#region IComparer Members
		Dictionary<string, int> _idToIndexMapping;

		public TextListComparerIndexMapping(Dictionary<string, int> idToIndexMapping)
		{
			_idToIndexMapping = idToIndexMapping;
		}

		private bool IsEmptyNode(TextListNode tln1, TextListNode tln2, out int nResult)
		{
			bool bIsEmpty = false;
			if (tln1.IsEmpty && !tln2.IsEmpty)
			{
				bIsEmpty = true;
				nResult = 1;
			}
			else if (!tln1.IsEmpty && tln2.IsEmpty)
			{
				bIsEmpty = true;
				nResult = -1;
			}
			else
			{
				nResult = 0;
			}
			return bIsEmpty;
		}

		public int Compare(object o1, object o2)
		{
			TextListNode tln1 = (TextListNode)o1;
			TextListNode tln2 = (TextListNode)o2;

			int i1 = -1;
			int i2 = -1;
			if (_idToIndexMapping != null)
			{
				if (_idToIndexMapping.ContainsKey(tln1.ID))
				{
					i1 = _idToIndexMapping[tln1.ID];
				}
				if (_idToIndexMapping.ContainsKey(tln2.ID))
				{
					i2 = _idToIndexMapping[tln2.ID];
				}
			}

			if (i1 == i2)
			{
				return 0;
			}
			else if(i1 > i2)
			{
				return 1;
			}

			return -1;

		}
		#endregion
	}

	/// <summary>
	/// Implementation of the ITreeTableModel for text lists
	/// </summary>
	class TextListModel : AbstractTreeTableModel
	{
		#region Listeners hndling

		/// <summary>
		/// Update lock counter
		/// </summary>
		private int _nUpdateCount = 0;

		/// <summary>
		/// Fired by OnTextValueChanged only when the update counter is zero; EndUpdate does not
		/// raise it for edits made during an update.
		/// </summary>
		public event EventHandler TextValueChanged;

		#endregion

		#region Constructors
		private bool _bReadOnly;

		/// <summary>
		/// Uses the localized ID and Default titles with editable columns; ReadOnly stays false
		/// until Load or the setter changes it.
		/// </summary>
		public TextListModel()
		{
			UnderlyingModel.AddColumn(Strings.ID, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
			UnderlyingModel.AddColumn(Strings.Default, HorizontalAlignment.Left, MultilineTextTreeTableViewRenderer.MultilineString, MultiLineTextBoxTreeTableViewEditor.TextBox, true);
		}

		/// <summary>
		/// The caller supplies both column titles, and bEditable sets their editability and,
		/// inverted, the ReadOnly flag.
		/// </summary>
		public TextListModel(string stIdOverride, string stDefaultOverride, bool bEditable)
		{
			UnderlyingModel.AddColumn(stIdOverride, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, bEditable);
			UnderlyingModel.AddColumn(stDefaultOverride, HorizontalAlignment.Left, MultilineTextTreeTableViewRenderer.MultilineString, MultiLineTextBoxTreeTableViewEditor.TextBox, bEditable);
			ReadOnly = !bEditable;
		}
		#endregion
		#region Sorting

		/// <summary>
		/// Last sorted column
		/// </summary>
		private int _iLastSortedColumn = -1;

		/// <summary>
		/// Together with _iLastSortedColumn this remembers the last column sort so Load can apply
		/// it again after a reload.
		/// </summary>
		private bool _bLastSortedAscending = false;
		/// <summary>
		/// Sorts by specified column
		/// </summary>
		/// <param name="iColumnIndex"></param>
		public void SortByColumn(int iColumnIndex)
		{
			// A negative column index is ignored and leaves the remembered sort unchanged.
			if (iColumnIndex < 0)
			{
				return;
			}

			// Sorting the same column again flips the direction, the very first sort is
			// descending, and switching to another column starts ascending. Example: column 0
			// gives descending, column 0 again ascending, then column 2 ascending.
			if (_iLastSortedColumn == iColumnIndex)
			{
				_bLastSortedAscending = !_bLastSortedAscending;
			}
			else if (_iLastSortedColumn == -1)
			{
				_bLastSortedAscending = false;
			}
			else
			{
				_bLastSortedAscending = true;
			}

			UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new TextListColumnComparer(iColumnIndex, _bLastSortedAscending));
			_iLastSortedColumn = iColumnIndex;
		}

		/// <summary>
		/// Does not touch _iLastSortedColumn, so a later Load reapplies the last column sort and
		/// not this mapping.
		/// </summary>
		public void SortByIndexMapping(Dictionary<string, int> idToIndexMapping)
		{
			
			UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new TextListComparerIndexMapping(idToIndexMapping));
		}

		public bool ReadOnly
		{
			get { return _bReadOnly; }
			set { _bReadOnly = value; }
		}
		#endregion

		public void RaiseValueChanged(TreeTableModelEventArgs e)
		{
			// Every node edit reaches listeners of the underlying tree-table change;
			// TextValueChanged is additionally raised unless an update is open.
			RaiseChanged(e);
			OnTextValueChanged(e);
		}

		public void OnAllValuesChanged(EventArgs e)
		{
		}

		protected void OnTextValueChanged(EventArgs e)
		{
			if (_nUpdateCount == 0)
			{
				if (TextValueChanged != null)
				{
					TextValueChanged(this, e);
				}
			}
		}

		public void BeginUpdate()
		{
			// Calls nest through a counter; each BeginUpdate needs a matching EndUpdate before
			// TextValueChanged fires again.
			_nUpdateCount++;
		}

		public void EndUpdate()
		{
			// Clamped at zero, so an unmatched EndUpdate cannot drive the counter negative.
			_nUpdateCount = Math.Max(0, _nUpdateCount - 1);
			if (_nUpdateCount == 0)
			{
				OnAllValuesChanged(EventArgs.Empty);
			}
		}


		#region TextListModel Members

		public TextListNode Insert(int index, string stID, string stDefault, ArrayList languageTexts)
		{
			// The node copies languageTexts and is inserted as a root node at the given index.
			TextListNode node = new TextListNode(this, stID, stDefault, languageTexts);
			UnderlyingModel.InsertRootNode(index, node);
			return node;
		}

		public void Remove(int nIndex)
		{
			UnderlyingModel.RemoveRootNode(nIndex);
		}

		public void Remove(TextListNode node)
		{
			UnderlyingModel.RemoveRootNode(node);
		}

		public string Save()
		{
			return string.Empty;
		}

		/// <summary>
		/// Maps a row's index in the source text list to the node built for it; Load fills it and
		/// GetNodeFromIndex reads it, so the lookup stays by source order even after sorting
		/// changes the display order.
		/// </summary>
		private Hashtable _rowToModelNode = new Hashtable();

		public void Load(ITextListObject textList)
		{
			try
			{
				// The finally block releases the update counter even if loading throws; a null
				// textList changes nothing.
				BeginUpdate();
				if (textList != null)
				{
					UnderlyingModel.ClearRootNodes();

					// Global text lists always load read-only and other lists editable, overriding
					// whatever the constructor or setter chose.
					if(textList is IGlobalTextListObject)
					{
						_bReadOnly = true;
					}
					else
					{
						_bReadOnly = false;
					}

					bool bGroupNamesEqual = true;
					// Existing language columns are kept only if their count and ordinal titles
					// match. Example: languages de, en against columns ID, Default, de, en keep
					// the columns; en, de rebuilds them.
					if (textList.Languages.Count + 2 == UnderlyingModel.ColumnCount)
					{
						for (int i = 0; i < textList.Languages.Count; i++)
						{
							if (!String.Equals(UnderlyingModel.GetColumnName(i + 2), textList.Languages[i].ToString(), StringComparison.Ordinal))
							{
								bGroupNamesEqual = false;
							}
						}
								
					}

					if (textList.Languages.Count + 2 != UnderlyingModel.ColumnCount || !bGroupNamesEqual)
					{
						// Removing index 2 repeatedly drops every language column and leaves ID
						// and Default.
						while (UnderlyingModel.ColumnCount > 2)
						{
							UnderlyingModel.RemoveColumn(2);
						}

						for (int i = 0; i < textList.Languages.Count; i++)
						{
							UnderlyingModel.AddColumn(textList.Languages[i] as string, HorizontalAlignment.Left, MultilineTextTreeTableViewRenderer.MultilineString, MultiLineTextBoxTreeTableViewEditor.TextBox, true);
						}
					}

					_rowToModelNode.Clear();

					for (int i = 0; i < textList.Count; ++i)
					{
						ITextListRow row = textList.GetTextListRowAt(i);
						// Short rows are padded with empty strings in the source row's own list,
						// not only in the node. Example: with three languages a row holding one
						// text gets two "" appended; rows with extra texts are not trimmed.
						if (row.LanguageTexts.Count < textList.Languages.Count)
						{
							int nMissing = textList.Languages.Count - row.LanguageTexts.Count;
							for (int j = 0; j < nMissing; j++)
							{
								row.LanguageTexts.Add("");
							}
						}
						// Appending at Sentinel.ChildCount keeps the nodes in source order before
						// any sort is reapplied.
						TextListNode node = Insert(Sentinel.ChildCount, row.ID, row.Default, row.LanguageTexts);
						_rowToModelNode[i] = node;
					}

					// Reapplies the last column sort with its direction so a reload keeps the
					// user's ordering; a mapping sort is not reapplied.
					if (_iLastSortedColumn != -1)
					{
						UnderlyingModel.Sort(UnderlyingModel.Sentinel, false, new TextListColumnComparer(_iLastSortedColumn, _bLastSortedAscending));
					}

				}
			}
			finally
			{
				EndUpdate();
			}
		}

		public ITreeTableNode GetNodeFromIndex(int nIndex)
		{
			// A Hashtable lookup with an unknown key yields null, so an index Load did not fill
			// returns null.
			return _rowToModelNode[nIndex] as ITreeTableNode;
		}

		#endregion
	}

	/// <summary>
	/// Compares id`s sorting strings and numbers
	/// </summary>
	class TextListColumnComparer : IComparer
	{
		#region Construction
		private int _iColumn = -1;
		private bool _bAscending = true;
		#endregion

		#region Constructors
		public TextListColumnComparer(int iColumnIndex, bool bAscending)
		{
			_iColumn = iColumnIndex;
			_bAscending = bAscending;
		}
		#endregion
		/// <summary>
		/// Accepts only digits and '-' in any position, so "12" and "-5" pass, "1.5" or " 7" do not
		/// and fall back to text order, and "1-2" passes here but fails Double.Parse below.
		/// </summary>
		private bool IsStringANumber(string st)
		{
			if (string.IsNullOrEmpty(st))
			{
				return false;
			}
			for (int i = 0; i < st.Length; i++)
			{
				if (st[i] < '0' || st[i] > '9')
				{
					if (st[i] != '-')
					{
						return false;
					}
				}
			}
			return true;
		}

		private bool IsNumber(TextListNode tln1, TextListNode tln2, out int nResult)
		{
			bool bIsNumber = false; 
			// Double.MinValue marks an ID that is not numeric; numeric comparison is used only if
			// both IDs parse, otherwise the caller compares the IDs as strings. Example: "10"
			// against "9" gives 1 numerically, while "10" against "abc" is compared as text.
			double n1 = Double.MinValue;
			double n2 = Double.MinValue;
			try
			{
				if(IsStringANumber(tln1.ID))
				{
					n1 = Double.Parse(tln1.ID);
				}
			}	
			catch
			{
				n1 = Double.MinValue;
			}
	
			try
			{
				if(IsStringANumber(tln2.ID))
				{
					n2 = Double.Parse(tln2.ID);
				}
			}	
			catch
			{
				n2 = Double.MinValue;
			}

			if (n1 > Double.MinValue && n2 > Double.MinValue)
			{
				bIsNumber = true;
				if(n1 > n2)
				{
					nResult = 1;
				}
				else if (n2 > n1)
				{
					nResult = -1;
				}
				else
				{
					nResult =  0;
				}
			}
			else
			{
				nResult = 0;
			}
			return bIsNumber;
		}

		private bool IsEmptyNode(TextListNode tln1, TextListNode tln2, out int nResult)
		{
			bool bIsEmpty = false;
			if (tln1.IsEmpty && !tln2.IsEmpty)
			{
				bIsEmpty = true;
				nResult = 1;
			}
			else if (!tln1.IsEmpty && tln2.IsEmpty)
			{
				bIsEmpty = true;
				nResult = -1;
			}
			else
			{
				nResult = 0;
			}
			return bIsEmpty;
		}
		#region IComparer Members
		public int Compare(object o1, object o2)
		{
			TextListNode tln1 = (TextListNode)o1;
			TextListNode tln2 = (TextListNode)o2;

			int nResult = 0;
			// The empty test runs before the direction is applied, so empty rows stay last in both
			// ascending and descending order.
			if (IsEmptyNode(tln1, tln2, out nResult))
			{
				return nResult;
			}

			switch (_iColumn)
			{
				case TextListNode.COLUMNINDEX_ID:
					if(!IsNumber(tln1, tln2, out nResult))
					{
						nResult = tln1.ID.CompareTo(tln2.ID);
					}
					break;
				case TextListNode.COLUMNINDEX_DEFAULT:
					nResult = tln1.Default.CompareTo(tln2.Default);
					break;
				default:
					// Language columns compare the ToString of the text at index column - 2; if
					// the first node has no text there, the result stays 0.
					if (tln1.LanguageTexts.Count > _iColumn - 2)
					{
						nResult = tln1.LanguageTexts[_iColumn - 2].ToString().CompareTo(tln2.LanguageTexts[_iColumn - 2].ToString());
					}
					break;
			}
			
			if (nResult == 0)
			{
				return nResult;
			}
			
			// Descending turns any negative result into 1 and any positive one into -1; ascending
			// returns the CompareTo value unchanged.
			if (!_bAscending && nResult < 0)
			{
				nResult = 1;
			}
			else if (!_bAscending && nResult > 0)
			{
				nResult = -1;
			}

			return nResult;
		}
		#endregion
	}
}
