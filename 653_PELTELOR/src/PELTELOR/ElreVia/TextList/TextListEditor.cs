/*
 * Edits a text list object in a grid (a tree table view) that is backed by a TextListModel.
 * SetObject records the project handle and object guid and fetches a readable meta object. OnLoad
 * fills the model from CurrentTextList and attaches it to the view. Grid edits, column sorts,
 * language add, remove and rename, paste, delete, insert and find-replace are each turned into
 * undoable actions and passed to PerformUndoActions, which groups them into one compound undo
 * step. Before any change the code swaps the cached _metaObject for a modifiable one through
 * GetObjectToModify, and Save or ImportFromFile writes it back and clears the cache. Selections
 * travel as long positions that combine a row/column position id with a character offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// Implements the editor for text lists and global text lists. Similar to the
	/// plug-in companion to the object so one could say, this class is the plug-in
	/// companion to the text list object.
	/// </summary>
	[TypeGuid("{EC505011-CE9E-4a92-B3B2-393C6797DBD1}")]
	public class TextListEditor : System.Windows.Forms.UserControl, ITextListEditor2, ITextListEditor, IEditorView, IView, IEditor, IEditorBasedFindReplace, ISupportsMultiSelection, IHasAssociatedOnlineHelpTopic
	{
		#region constructors

		/// <summary>
		/// Initializes a new instance of the TextListEditor class.
		/// </summary>
		public TextListEditor()
		{
            // Every view event is wired here, so both constructors share the handlers. The
            // parameterless constructor keeps the model from the _model field initializer.
            InitializeComponent();
			_treeTableView.ColumnClick +=new ColumnClickEventHandler(OnColumnClicked);
			_treeTableView.MouseDown += new MouseEventHandler(OnTreeTableViewMouseDown);
			_treeTableView.MouseUp += new MouseEventHandler(OnTreeTableViewMouseUp);

			_treeTableView.AfterExpand += new TreeTableViewEventHandler(OnTreeTableViewAfterExpand);
			_treeTableView.AfterCollapse += new TreeTableViewEventHandler(OnTreeTableViewAfterCollapse);
			_treeTableView.SizeChanged += new EventHandler(OnTreeTableViewSizeChanged);
			_treeTableView.Scroll += new EventHandler(OnTreeTableViewScroll);

            // When the window handle goes away, the view is told that the object is closed.
            HandleDestroyed += new EventHandler(OnHandleDestroyed);
			// Each editor has its own undo manager. PerformUndoActions fills it, and the undo and
			// redo standard commands drain it.
			_undoMgr = APEnvironment.CreateUndoMgr();
		}

		/// <summary>
		/// Initializes a new instance of the TextListEditor class.
		/// </summary>
		public TextListEditor(string stIdOverride, string stDefaultOverride,
							  bool bEditable) : this()
		{
			// This replaces the default model before OnLoad attaches any model to the view, so the
			// view only ever sees this one.
			_model = new TextListModel(stIdOverride, stDefaultOverride, bEditable);
		}

		public void SetTextListObjectProvider(ITextListObjectProvider textListObjectProvider)
		{
			// When a provider is set, CurrentTextList asks it to turn the meta object's payload
			// into the text list, instead of casting the payload directly.
			_textListObjectProvider = textListObjectProvider;
		}

		public bool ReadOnly
		{
			get { return _model.ReadOnly; }
			set { _model.ReadOnly = value; }
		}

		#endregion constructors

		#region members

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region IEditor Members

		/// <summary>
		/// Returns this editor.
		/// </summary>
		public IEditor Editor
		{
			get
			{
				return this;
			}
		}

        public void Mark(long nStartPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

		/// <summary>
		/// For internal use - Selects a row in the grid and sets the focus on the cell
		/// specified by nPosition.
		/// </summary>
		public void SelectIntern(long nPosition, int nLength)
		{
            // The packed position splits into a position id, which TextPosition decodes into row
            // and column, and a short character offset named order.
            long nColumn;
            short order;
            PositionHelper.SplitPosition(nPosition, out nColumn, out order);
			TextPosition tp = new TextPosition(nColumn);
			// A row outside the current text list is ignored without any error, so stale positions
			// from find results do nothing.
			if(tp.Row < 0 || tp.Row >= this.CurrentTextList.Count)
				return;

			ITreeTableNode node = this._model.GetNodeFromIndex(tp.Row);
			TreeTableViewNode ttvn = this._treeTableView.GetViewNode(node);
			// The cached selection is cleared first, so GetSelection reads the view's own edit
			// position unless the branch below caches a new one.
			_lastSelectedLength = -1;
			// A positive length places the cell's edit caret and selection. For global text lists
			// in column 1, offset and length are also cached, because GetSelection reports those
			// values instead of the view's.
			if(_treeTableView.Columns.Count > tp.Column && nLength > 0)
			{
				if(_loadedObject != null && _loadedObject is IGlobalTextListObject)
				{
					if(tp.Column == 1)
					{
						_lastSelectedLength = nLength;
						_lastSelectedOffset = (int) order;
					}
				}
			    this._treeTableView.SetEditPositionOffset(ttvn, tp.Column, ControlPositionHelper.CombinePosition(order, nLength), false);
			}
			else if(ttvn != null && _treeTableView.Columns.Count > tp.Column)
			{
				ttvn.Selected = true;
				ttvn.Focus(tp.Column);
				ttvn.EnsureVisible(tp.Column);
			}
		}

		/// <summary>
		/// Selects a row in the grid and sets the focus on the cell
		/// specified by nPosition.
		/// </summary>
		public void Select(long nPosition, int nLength)
		{
			// The selection is copied into an array first, so the loop clears Selected on nodes
			// without walking the collection it is changing.
			TreeTableViewNode[] selectedNodes = new TreeTableViewNode[this._treeTableView.SelectedNodes.Count];
			this._treeTableView.SelectedNodes.CopyTo(selectedNodes, 0);
			foreach(TreeTableViewNode node in selectedNodes)
			{
				node.Selected = false;
			}
			SelectIntern(nPosition, nLength);
		}

		/// <summary>
		/// Gets the indices of all selected nodes of _treeTableView
		/// </summary>
		internal int[] SelectedRowIndices
		{
			get
			{
				List<int> selectedIndices = new List<int>();
				foreach(TreeTableViewNode ttn in _treeTableView.SelectedNodes)
				{
					selectedIndices.Add(ttn.Index);
				}
				return selectedIndices.ToArray();
			}
		}

		/// <summary>
		/// Returns the current position and the lenght of the current selection.
		/// </summary>
		public void GetSelection(out long nPosition, out int nLength)
		{
			// A position is reported only for exactly one selected node. Zero or several selected
			// nodes yield position -1 and length 0.
			if(this._treeTableView.SelectedNodes.Count == 1)
			{
				TreeTableViewNode[] nodes =
					new TreeTableViewNode[this._treeTableView.SelectedNodes.Count];

				int nFocusedColumn = 0;
				// The position comes from the focused node and focused column, not from the
				// selected node.
				TreeTableViewNode focNode = this._treeTableView.GetFocusedNode(out nFocusedColumn);

				TextPosition tp = new TextPosition();
				tp.Row = focNode.Index;
				tp.Column = nFocusedColumn;
				long editPos = this._treeTableView.GetEditPositionOffset(focNode, tp.Column);
                
				int nOffset = 0;

				nLength = 0;
			    // The view's edit position packs offset and length together, and
			    // ControlPositionHelper unpacks them.
			    ControlPositionHelper.SplitPosition(editPos, out nOffset, out nLength);

                // For a global text list in column 1, the values cached by SelectIntern win over
                // what the view reports. A length of -1 means nothing is cached.
                if(_loadedObject != null && _loadedObject is IGlobalTextListObject)
                {
                    if(tp.Column == 1)
                    {
                        if(_lastSelectedLength != -1)
                        {
                            nLength = _lastSelectedLength;
                            nOffset = _lastSelectedOffset;
                        }
                    }
                }

				// The offset is narrowed to short before it is packed, matching the short order
				// that SelectIntern unpacks.
				nPosition = PositionHelper.CombinePosition(tp.PositionId, (short)nOffset);
				return;
			}
			nPosition = -1;
			nLength = 0;
			return;
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			return 0;
		}

		protected override void OnLoad(EventArgs e)
		{
			// Order matters here: the model is loaded and the change handler attached before the
			// model is handed to the view, and column widths are set only afterwards.
			base.OnLoad(e);
			this.LoadTextList(false);
			this._model.TextValueChanged +=new EventHandler(OnTextValueChanged);
			this._treeTableView.Model = _model;

			UpdateColumnWidths(true);
		}

		/// <summary>
		/// When the ID changes, the new ID is adopted if column 0 of the list does not yet hold it.
		/// Otherwise a unique ID is generated and written back to both the row and the grid node.
		/// The method returns true only when the row had an empty ID before.
		/// </summary>
		private bool ChangeIDString(int pos, ITextListRow row, TextListNode node, string id)
		{
			bool isNewText = false;
			ArrayList languageNames = CurrentTextList.Languages;
			if(!row.ID.Equals(id))
			{
				int index = -1;
				bool idExists = CurrentTextList.ContainsText(id, 0, out index);
				if(row.ID.Length == 0)
				{
					// it's a new text
					isNewText = true;
				}
				if (!idExists)
				{
					row.ID = id;
				}
				else
				{
					row.ID = CurrentTextList.GetUniqueIDString();
					node.ID = row.ID;
					node.SetValue(0, row.ID);
				}
			}
			return isNewText;
		}

		/// <summary>
		/// The ID, the default text and each language text are compared, and any mismatch gives
		/// false. The loop is bounded by the node's language count, so the row must have at least
		/// as many texts.
		/// </summary>
		private bool Equals(ITextListRow row, TextListNode node)
		{
			bool bEquals = true;
			if( (!row.ID.Equals(node.ID)) || (!row.Default.Equals(node.Default)))
			{
				bEquals = false;
			}
			ArrayList nodelanguageTexts = node.LanguageTexts;
			ArrayList rowLanguageTexts = row.LanguageTexts;
			for(int i = 0; i < nodelanguageTexts.Count; i++)
			{
				if(!rowLanguageTexts[i].Equals(nodelanguageTexts[i]))
					bEquals = false;
			}
			return bEquals;
		}
		
		/// <summary>
		/// Two editors count as equal when they show the same object in the same project.
		/// GetHashCode XORs the same two fields, which keeps it consistent with Equals.
		/// </summary>
		public override bool Equals(object obj)
		{
			TextListEditor other = obj as TextListEditor;
			return other != null &&
				_nProjectHandle == other._nProjectHandle &&
				_objectGuid == other._objectGuid;
		}

		public override int GetHashCode()
		{
			return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
		}

		#region undo/redo calls
		/// <summary>
		/// bRedo is false because callers have already changed the list. The action is only
		/// recorded for later undo.
		/// </summary>
		private void PerformTextListLanguageAction(bool bAdd, int nColumn, string stLanguageName, ArrayList oldLanguageTexts)
		{
			IUndoableAction action = new AddRemoveLanguageAction(this, bAdd, nColumn, stLanguageName, oldLanguageTexts);
			PerformUndoActions(new IUndoableAction[]{action}, false);
		}

		/// <summary>
		/// The rename is already applied by the caller, so it is only recorded.
		/// </summary>
		private void PerformTextListLanguageRenameAction(string stNewLanguageName,string stOldLanguageName)
		{
			IUndoableAction action = new RenameLanguageAction(this, stNewLanguageName, stOldLanguageName);
			PerformUndoActions(new IUndoableAction[]{action}, false);
		}

		private void ChangeRowContent(int iPos, ITextListRow row, TextListNode node, string ID, string Default, ArrayList languages)
		{
			// The row is cloned before any change so that the undo action can restore this exact
			// state.
			ITextListRow oldRow = (ITextListRow)((ICloneable)row).Clone();
			((ITextListRow2)row).OwningTextList = (ITextListObject2)CurrentTextList;

			// did the user change the ID? then we will first add the new row, 
			//	then change the the old.
			bool isNewRow = false;
			IUndoableAction idChangedAction = null;
			// ChangeIDString runs only when the ID differs. If the row had no ID before, the
			// change also counts as adding a row at the last index.
			if(!row.ID.Equals(ID) && ChangeIDString(iPos, row, node, ID))
			{
				ArrayList languageTexts = new ArrayList();
				for(int i = 0; i < languages.Count; i++)
				{
					languageTexts.Add("");
				}
				idChangedAction = 
					new AddTextListRowAction(this, null, CurrentTextList.Count - 1, CurrentTextList.Count - 1);
				isNewRow = true;
			}

			// A row whose ID is still empty gets a generated unique ID and is likewise recorded as
			// a row addition.
			if (row.ID == null || row.ID.Length == 0)
			{
				row.ID = CurrentTextList.GetUniqueIDString();
				ArrayList languageTexts = new ArrayList();
				for(int i = 0; i < languages.Count; i++)
				{
					languageTexts.Add("");
				}
				idChangedAction = 
					new AddTextListRowAction(this, null, CurrentTextList.Count - 1, CurrentTextList.Count - 1);
				isNewRow = true;
			}
			
			// The row is changed in place. Language texts are copied by index, so the row must
			// already hold at least languages.Count entries.
			row.Default = Default;
            ArrayList rowLanguages = row.LanguageTexts;
            for (int i = 0; i < languages.Count; i++)
				rowLanguages[i] = languages[i];

			// Cloning after the edit freezes the new state. Undo and redo then swap between oldRow
			// and newRow.
			ITextListRow newRow = (ITextListRow)((ICloneable)row).Clone();
			IUndoableAction action = 
				new ChangeTextListRowAction(this, oldRow, newRow, iPos, (int)iPos);

			IUndoableAction[] performActions = null;

			// The change action sits at index 0 and any add action at index 1. With bRedo true,
			// PerformUndoActions runs Redo on them in that order before recording them.
			if(isNewRow)
			{
				performActions = new IUndoableAction[2];
				performActions[1] = idChangedAction;
			}
			else performActions = new IUndoableAction[1];
			performActions[0] = action;
			PerformUndoActions(performActions, true);
		}
		#endregion

		/// <summary>
		/// Changes the rows value of a cell after the value
		/// in the cell has been changed by the user.
		/// </summary>
		private void OnTextValueChanged(Object sender, EventArgs e)
		{
			// The handler reacts only to this editor's own model.
			if(!sender.Equals(this._model))
				return;
			TreeTableModelEventArgs eventArgs = e as TreeTableModelEventArgs;
			TextListNode nodeGeneral = eventArgs.ParentNode as TextListNode;
			TextListNode node = eventArgs.Node as TextListNode;
		    
			int nIndex = 0;
			// The row is found by the parent node's ID in column 0. If that ID is not in the list,
			// the edit is ignored.
			if (nodeGeneral == null || !this.CurrentTextList.ContainsText(nodeGeneral.ID, 0, out nIndex))
				return;

			ITextListRow row = CurrentTextList.GetTextListRowAt(nIndex);
			// Nothing is recorded when the grid node already matches the stored row.
			if(Equals(row, node))
				return;
			// If the object cannot be made modifiable, a forced reload overwrites the grid edit
			// with the stored values.
			if(GetObjectToModify() == null)
			{
				// reset
				LoadTextList(true);
				return;
			}
			// The row is fetched again because GetObjectToModify may have replaced _metaObject, so
			// the row read earlier may belong to the read-only copy.
			row = CurrentTextList.GetTextListRowAt(nIndex);

			// this is only called if something in the gui regarding
			// the ttv has been changed -> setting value in the grid-node
			ChangeRowContent(nIndex, row, node, node.ID, node.Default, node.LanguageTexts);
		}

		/// <summary>
		/// Updates the widths of the columns of the ttv and the preset width
		/// when the editor is first opened.
		/// </summary>
		/// <param name="bInitial">Is only true if the editor is first opened - otherwise false</param>
		private void UpdateColumnWidths(bool bInitial)
		{
            // Without a window handle there is no layout to size, so the method returns.
            if (!this.IsHandleCreated)
                return;

			if (bInitial)
			{
				// Default widths are set only when the view has none stored. For example, three
				// columns give [100, 200, 200].
				if (this._treeTableView.TTVColumnWidths.Length == 0)
				{
					int[] widths = new int[this._treeTableView.Columns.Count];
					widths[0] = COLUMN_WIDTH_INDEX_DEFAULT;
					for (int i = 1; i < widths.Length; ++i)
						widths[i] = COLUMN_WIDTH_LANGUAGE_DEFAULT;
					this._treeTableView.TTVColumnWidths = widths;
				}
			}

			LoadColumnWidths();
		}


		/// <summary>
		/// Updates the column widths fo the ttv regarding to thesaved bahavior of
		/// the ttv.
		/// </summary>
		private void LoadColumnWidths()
		{
			this._treeTableView.UpdateColumnWidths();
		}

		/// <summary>
		/// Loads the values from the text table.
		/// </summary>
		/// <param name="bAllwaysLoad">Reload the content of the TTV.</param>
		private void LoadTextList(bool bAllwaysLoad)
		{
			// A re-entrant call, for example from an event raised during loading, returns at once.
			if (_bInLoadSave)
				return;
			try
			{
				_bInLoadSave = true;
				this._treeTableView.BeginUpdate();
				
				// The focused row is stored before the model reloads, and it is restored in the
				// finally block even if loading throws.
				StoreSelection();
				if (this.CurrentTextList != null)
				{
                    // The model reloads only when forced or when CurrentTextList returns a
                    // different object reference than the one loaded last.
                    if(bAllwaysLoad || _loadedObject == null || _loadedObject != CurrentTextList)
					    this._model.Load(this.CurrentTextList);
				    _loadedObject = CurrentTextList;
				}
			}
			finally
			{
				RestoreSelection();

				this._treeTableView.EndUpdate();
				this._treeTableView.UpdateColumnWidths();
				_bInLoadSave = false;
			}
		}

		public void Reload()
		{
			// Reload requests that arrive while Save is committing are ignored. _bDuringSave is
			// set only inside Save.
			if(_bDuringSave)
				return;

			// Dropping the cached object makes GetObjectToRead fetch a fresh copy. The assert
			// expects that no uncommitted modifiable copy is being thrown away.
			if (_metaObject != null)
			{
				System.Diagnostics.Debug.Assert(!_metaObject.IsToModify);
				_metaObject = null;
			}

			this.GetObjectToRead();
			this.LoadTextList(false);

			this.UpdateColumnWidths(false);
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			// The cached meta object is replaced by a readable copy of the new object.
			this._metaObject = GetObjectToRead();
			if (_metaObject != null)
			{
				Guid plugInGuid = PlugInGuidAttribute.FromAssembly(Assembly.GetExecutingAssembly()).Guid;
				Guid objectGuidVersion5 = _metaObject.ObjectGuid;
				string name = _metaObject.Name;
				// The view's settings key is a SHA-1 name-based GUID built from the plug-in guid,
				// the object guid and the object name, so the same inputs always give the same
				// key. If no object is found, the default key is kept.
				Guid uuidVersion5 = GuidHelper.CreateNameBasedGuid(plugInGuid, objectGuidVersion5, name, GuidHelper.UUIDVersion.SHA1);			
				_SUB_KEY = uuidVersion5.ToString();
			}
			_treeTableView.SetSubKey(_SUB_KEY);
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		/// <summary>
		/// The whole stream is read with entity resolution disabled and whitespace skipped. A
		/// failed read before end of file throws ArgumentException, and no content is kept.
		/// </summary>
		public void ParserXML(Stream stream)
		{
			XmlTextReader reader = new XmlTextReader(stream);
			reader.XmlResolver = null;
			reader.WhitespaceHandling = WhitespaceHandling.None;
			reader.MoveToContent();

			do
			{
				bool bReadResult = reader.Read();
				if (!bReadResult && !reader.EOF)
				{
					throw new ArgumentException("An element was expected but could not be read in");
				}

			} while (!reader.EOF);
			
			reader.Close();
		}

		public void ImportExportFromFile(ImportExportParameters parameters)
		{
			ImportExportDialogHelper.ImportExportFromFile(parameters, _nProjectHandle, _objectGuid);
		}

		/// <summary>
		/// Shows an open file dialog, lets the user choose a filename, parses the content
		/// of the file and synchronizes the text list with the file.
		/// </summary>
		public void ImportFromFile()
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = Strings.TextListFiles_Filter_Txt;
			dlg.Title = Strings.ImportTextListFiles_Name;
			// The dialog's folder and filter state are restored and stored under this fixed guid.
			Guid guid = new Guid("{2EC6021D-EFD4-4d83-9860-C55636D79945}");	
			FileDialogHelper.RestoreState(dlg, guid);
			if (dlg.ShowDialog(this) == DialogResult.OK)
			{
				FileDialogHelper.StoreState(dlg, guid);

				TextListFileType fileType;
				string filename = dlg.FileName;
				// The file type comes from a case-sensitive extension check. Any other extension
				// returns without importing anything.
				if (filename.EndsWith(".xml"))
					fileType = TextListFileType.XML;
				else if (filename.EndsWith(".csv"))
					fileType = TextListFileType.CSV;
				else if (filename.EndsWith(".txt"))
					fileType = TextListFileType.TXT;
				else return;

                if (GetObjectToModify() == null)
                    return;

                if (this.CurrentTextList != null)
				{
					try
					{
                        // Save calls made during the import do nothing, and the finally block
                        // clears the flag again.
                        _bIgnoreSave = true;
                        Stream importStream = new AuthFileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
						StreamReader sr = new StreamReader(importStream, Encoding.Default);
						string content = sr.ReadToEnd();
						// The file is decoded with the system's default ANSI code page, and the
						// list parses the content for the chosen file type.
						this.CurrentTextList.Import(content, fileType);
						sr.Close();
                        importStream.Close();
						// A forced reload shows the imported rows. Global text lists also raise
						// the imported notification.
						LoadTextList(true);
						GlobalTextListObject gtl = this.CurrentTextList as GlobalTextListObject;
						if (gtl != null)
						{
							TextListObjectChangeNotifier.Singleton.RaiseGlobalTextListImported(this, gtl);
						}
						// The import is committed at once and not through the undo manager, so it
						// cannot be undone here.
						if(_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
						{
							APEnvironment.ObjectMgr.SetObject(_metaObject, true, this);
							_metaObject = null;
						}
					}
					catch (Exception ex)
					{
						// Failures are shown as a message and are not rethrown.
						APEnvironment.Engine.MessageService.Error(ex.Message);
					}
                    finally
                    {
                        _bIgnoreSave = false;
                    }
				}
			}
		}
		/// <summary>
		/// Only a modifiable object is written back, and the cache is then cleared so the next
		/// access reads a fresh copy. Calls are ignored while _bIgnoreSave is set.
		/// </summary>
		public void Save(bool bCommit)
		{
            try
            {
                if (_bIgnoreSave)
                    return;
                _bDuringSave = true;
                if(_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
					_metaObject = null;
				}
            } 
            finally
            {
                _bDuringSave = false;
            }
		}

		/// <summary>
		/// Returns the text list object that this TextListEditor displays.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			// The object is fetched lazily. A new fetch also drops the cached selection length,
			// because it may belong to the previous object.
			if (_metaObject == null)
            {
                _lastSelectedLength = -1;
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }
                
			return _metaObject;
		}

        /// <summary>
        /// Every access goes through _metaObject. It reflects whichever copy, readable or
        /// modifiable, is cached at that moment.
        /// </summary>
        public ITextListObject CurrentTextList
        {
            get
            {
                if (_metaObject == null)
                    _metaObject = GetObjectToRead();
                if (_textListObjectProvider != null)
                    return _textListObjectProvider.GetTextListObject(_metaObject.Object);
                return (ITextListObject)_metaObject.Object;
            }
        }

		public IMetaObject GetObjectToModify()
		{
			try
			{
				// An object that is already modifiable is reused. Otherwise a modifiable copy
				// replaces the cache. Any exception gives null, and callers treat null as "cannot
				// edit" and stop.
				if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				{
					return _metaObject;
				}
                _lastSelectedLength = -1;
                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				return _metaObject;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// stores the focused row of the ttv before the ttv is updated. RestoreSelection()
		/// focuses the stored row after the ttv is refreshed.
		/// </summary>
		private void RestoreSelection()
		{
			// The selection is cleared, and the stored row is clamped to the last visible row
			// before it is selected and focused in column 0. For example, a stored row 10 with 7
			// visible rows gives row 6.
			int focusedRow = _nFocusedRow;

			TreeTableViewNode[] nodes = new TreeTableViewNode[this._treeTableView.SelectedNodes.Count];
			this._treeTableView.SelectedNodes.CopyTo(nodes, 0);
			foreach(TreeTableViewNode node in nodes)
			{
				node.Selected = false;
			}
			if(focusedRow >= 0)
			{
				focusedRow = Math.Min(focusedRow, this._treeTableView.VisibleRowCount - 1);
				TreeTableViewNode ttvn = this._treeTableView.GetNodeAtRow(focusedRow);
				ttvn.Selected = true;
				ttvn.Focus(0);
			}
		}

		/// <summary>
		/// stores the focused row before the table view is refreshed so the focused row can be
		/// restored after refreshing.
		/// </summary>
		private void StoreSelection()
		{
			TreeTableViewNode node = this._treeTableView.FocusedNode;
			// -1 records that no node had focus, so RestoreSelection selects nothing.
			_nFocusedRow = (node != null ? this._treeTableView.GetRowOfNode(node) : -1);
		}

		private void EnableTextListNodes()
		{
			// The walk is skipped while one is already running or after the control is disposed.
			if (_bInEnableTextListNodes || this.IsDisposed)
				return;
			try
			{
				_bInEnableTextListNodes = true;
				
				TreeTableViewNode node = this._treeTableView.TopNode;
				ArrayList nodes = new ArrayList();
				// The walk goes from the top node through the next visible nodes and stops at the
				// first node that is not displayed.
				while (node != null && node.Displayed)
				{
					TextListNode textListNode = this._treeTableView.GetModelNode(node) as TextListNode;
					if (textListNode != null)
					{
						nodes.Add(textListNode);
					}
					node = node.NextVisibleNode;
				}
				TextListNode[] textListNodes = new TextListNode[nodes.Count];
				nodes.CopyTo(textListNodes);
			}
			finally
			{
				_bInEnableTextListNodes = false;
			}
		}

		#endregion

		#region components

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELTELOR.ElreVia.TextList.TextListEditor));
            this._treeTableView = new PELTELOR.ElreVia.TextList.ColumnWidthPreservingTreeTableView(_SUB_KEY);
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowDrop = true;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = true;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._treeTableView.HideSelection = true;
            this._treeTableView.ImmediateEdit = true;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = false;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OpenEditOnDblClk = true;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            this._treeTableView.ToggleOnDblClk = false;
            // 
            // TextListEditor
            // 
            this.Controls.Add(this._treeTableView);
            this.Name = "TextListEditor";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

		}
		#endregion

        #region Column Click Handling
        private void OnColumnClicked(object sender, ColumnClickEventArgs e)
		{
			// Each text ID is mapped to its row before the sort. Dictionary.Add throws on a
			// duplicate ID, so child IDs must be unique.
			Dictionary<string, int> dicOldTextRows = new Dictionary<string, int>();
			for (int i = 0; i < _model.Sentinel.ChildCount; i++)
			{
				TextListNode node = (TextListNode)_model.Sentinel.GetChild(i);
				dicOldTextRows.Add(node.ID, i);
			}

			Dictionary<string, int> dicNewTextRows = new Dictionary<string, int>();

			// The model is sorted directly, and the action below records the ID-to-row maps from
			// before and after the sort, without running Redo.
			this._model.SortByColumn(e.Column);

			for (int i = 0; i < _model.Sentinel.ChildCount; i++)
			{
				TextListNode node = (TextListNode)_model.Sentinel.GetChild(i);
				dicNewTextRows.Add(node.ID, i);
			}

			IUndoableAction action = new SortTextListColumnAction(this, dicOldTextRows, dicNewTextRows);

			IUndoableAction[] actions = new IUndoableAction[] { action };
			PerformUndoActions(actions, false);
		}

		#endregion Column Click Handling

		#region Context Menu Handling

		private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
		{
			// This flag is set here and cleared on mouse-up.
			_bRightMouseButtonDown = (e.Button == MouseButtons.Right);
		}
		
		private void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// The context menu opens at the cursor position, converted to this control's
				// client coordinates.
				APEnvironment.Engine.Frame.DisplayContextMenu(GUID_EDITOBJECT, null, null, this, PointToClient(Control.MousePosition));			
			}
			_bRightMouseButtonDown = false;
		}

		public void AddLanguage()
		{
            // Saves are suppressed while the dialog is open. Both exit paths clear the flag again.
            _bIgnoreSave = true;
			if(CurrentTextList != null)
			{
				AddLanguageDialog dlg = new AddLanguageDialog(this.CurrentTextList);
				if(dlg.ShowDialog(this) == DialogResult.OK)
				{
					if (GetObjectToModify() == null)
					{
                        _bIgnoreSave = false;
						return;
					}

					string newLanguageName = dlg.LanguageName;
					// The language is added to the list directly. The recorded column is the
					// language count after the addition, so it points at the new language.
					this.CurrentTextList.AddLanguage(newLanguageName);
					PerformTextListLanguageAction(true, CurrentTextList.Languages.Count, newLanguageName, null);
					this.LoadTextList(true);
				
				}
			}
            _bIgnoreSave = false;
		}

		public void RemoveLanguage()
		{
			if(_treeTableView.SelectedNodes.Count > 0)
			{
				TreeTableViewNode ttvn = _treeTableView.SelectedNodes[0];
				int nCol = 0;
				this._treeTableView.GetFocusedNode(out nCol);
				// Grid column 0 holds the ID, column 1 the default text, and columns from 2 on the
				// languages. So nCol - 2 is the language index, and focused column 4 means
				// language 2.
				if(nCol > 1)
				{
					if (GetObjectToModify() == null)
						return;

					// The removed language's text is saved from every row before removal, so that
					// undo can put the texts back.
					ArrayList oldLanguageTexts = new ArrayList();
					for(int nI = 0; nI < CurrentTextList.Count; nI++)
					{
						ITextListRow row = CurrentTextList.GetTextListRowAt(nI);
						oldLanguageTexts.Add(row.LanguageTexts[nCol - 2]);
					}
					string stLanguageName = (string)CurrentTextList.Languages[nCol - 2];
					CurrentTextList.RemoveLanguage(stLanguageName);
					this.LoadTextList(true);
					PerformTextListLanguageAction(false, nCol - 2, stLanguageName, oldLanguageTexts);
				}

			}
		}

		public void RenameLanguage()
		{
			// Renaming requires exactly one selected row and focus on a language column.
			if(_treeTableView.SelectedNodes.Count == 1)
			{
				TreeTableViewNode ttvn = _treeTableView.SelectedNodes[0];
				int nCol = 0;
				this._treeTableView.GetFocusedNode(out nCol);
				if(nCol > 1)
				{
					if (GetObjectToModify() == null)
						return;

					string oldLanguageName = (string)this.CurrentTextList.Languages[nCol - 2];
					if(this.CurrentTextList != null)
					{
						AddLanguageDialog dlg = new AddLanguageDialog(this.CurrentTextList, true, oldLanguageName);
						if(dlg.ShowDialog(this) == DialogResult.OK)
						{
							// The modifiable object is requested again after the modal dialog, in
							// case it changed while the dialog was open.
							if (GetObjectToModify() == null)
							{
								_bIgnoreSave = false;
								return;
							}

							string newLanguageName = dlg.LanguageName;
							((ITextListObject6)this.CurrentTextList).RenameLanguage(oldLanguageName, newLanguageName);
							this.LoadTextList(true);
							PerformTextListLanguageRenameAction(newLanguageName, oldLanguageName);
						}
					}
				}
			}
		}

		public bool ValidSelectionForRenamingLanguage()
		{
			// These are the same conditions that RenameLanguage checks before it opens its dialog.
			if(_treeTableView.SelectedNodes.Count == 1)
			{
				TreeTableViewNode ttvn = _treeTableView.SelectedNodes[0];
				int nCol = 0;
				this._treeTableView.GetFocusedNode(out nCol);
				if(nCol > 1)
				{
					return true;
				}
			}
			return false;
		}

        #endregion Context Menu Handling
        #region Edit Menu Handling
        private TextListNode[] GetSelectedNodes()
        {
            // Selected view nodes map to model nodes by index. A node that is not a TextListNode
            // leaves null in its slot.
            TextListNode[] nodes = new TextListNode[this._treeTableView.SelectedNodes.Count];

            for(int i = 0; i < this._treeTableView.SelectedNodes.Count; i++)
            {
                TreeTableViewNode ttvn = this._treeTableView.SelectedNodes[i];
                TextListNode node = this._treeTableView.GetModelNode(ttvn) as TextListNode;
                nodes[i] = node;
            }
            return nodes;
        }

		#region Cut
		private bool CanCut
		{
			// Editability of column 1 decides whether rows may be removed or inserted.
			get { return _model.IsColumnEditable(1) && GetSelectedNodes().Length != 0; }
		}

		private void Cut()
		{
			// Delete records its own undo steps, and the copy itself is not undoable.
			Copy();
			Delete();
		}
		#endregion

		#region Copy
		private bool CanCopy
		{
			get { return GetSelectedNodes().Length != 0; }
		}

        private void Copy()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                TextListNode[] nodes = this.GetSelectedNodes();

                // Each selected row becomes three consecutive entries: ID, default text and the
                // language list. For example, two rows give six entries, which Paste reads back in
                // steps of three.
                MemoryStream memoryStream = new MemoryStream();
                if (memoryStream == null)
                    throw new ArgumentNullException("stream");
                IArchiveWriter archiveWriter = APEnvironment.CreateBinaryArchiveWriter();
                Debug.Assert(archiveWriter != null);
                archiveWriter.Initialize(memoryStream, Encoding.Unicode);

                ArchivableArrayList rowArray = new ArchivableArrayList();
                for (int i = 0; i < nodes.Length; i++)
                {
                    TextListNode node = nodes[i];
                    rowArray.Add(node.ID);
                    rowArray.Add(node.Default);
                    rowArray.Add(node.LanguageTexts);
                }

                archiveWriter.Save(rowArray);
                memoryStream.Close();
                // The archive goes to the clipboard as a raw byte array. CanPaste and Paste look
                // for exactly that format.
                Clipboard.SetDataObject(memoryStream.GetBuffer());
            }
            catch (Exception e)
            {
                APEnvironment.Engine.MessageService.Error(e.Message);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
		#endregion

		#region Paste
		private bool CanPaste
		{
			get 
			{ 
				try
				{
					IDataObject obj = Clipboard.GetDataObject();
					// Any clipboard exception makes paste unavailable instead of propagating.
					return _model.IsColumnEditable(1) && obj != null && obj.GetDataPresent(typeof(byte[]));
				}
				catch
				{
					return false;
				}
			}
		}
		private void Paste()
		{
			try
			{
				if (GetObjectToModify() == null)
					return;

				// The early returns below still reach the finally block, so every BeginUpdate is
				// matched by an EndUpdate.
				this._treeTableView.BeginUpdate();
				this._model.BeginUpdate();
				TextListNode[] nodes = GetSelectedNodes();
                TreeTableViewNode focNode = _treeTableView.SelectedNodes.Count > 0 ? _treeTableView.SelectedNodes[0] : null;
                if (focNode != null)
                    while (focNode.Parent != null)
                        focNode = focNode.Parent;
				IDataObject obj = Clipboard.GetDataObject();
				if (obj != null && obj.GetDataPresent(typeof(byte[])))
				{
					MemoryStream memoryStream = new MemoryStream((byte[])obj.GetData(typeof(byte[])));
					if (memoryStream == null)
						throw new ArgumentNullException("stream");
					IArchiveReader archiveReader = APEnvironment.CreateBinaryArchiveReader();
					Debug.Assert(archiveReader != null);
					archiveReader.Initialize(memoryStream);
					ArrayList node = (archiveReader.Load() as ArchivableArrayList).TextList;
					List<IUndoableAction> lstActions = new List<IUndoableAction>();
					if (node != null)
					{
						if (GetObjectToModify() == null)
							return;

						ITextListObject2 textlist = this.CurrentTextList as ITextListObject2;
						int j = 0;
						// Rows go after the last selected non-empty row in selection order, or at
						// index Count - 1 when no such row exists. For example, with row 2
						// selected they start at index 3.
						int insertId = this.CurrentTextList.Count - 1;

						for(int i = 0; i < nodes.Length; i++)
						{
							TextListNode textListNode = nodes[i];
							if(!textListNode.IsEmpty)
							{
								insertId = this._model.Sentinel.GetIndex(textListNode) + 1;
							}
						}
						int nRow = 0;
						while (j < node.Count)
						{
							string id = (string)node[j];
							string stDefaultText = (string)node[j + 1];
							ArrayList languageTexts = (ArrayList)node[j + 2];

							int ret;
							// A pasted ID that already exists gets a generated unique one, so
							// copies never collide with existing texts.
							if (this.CurrentTextList.ContainsText(id, 0, out ret))
                            {
								id = this.CurrentTextList.GetUniqueIDString();
                            }
                            TextListRow row = new TextListRow();
                            row.ID = id;
                            row.Default = stDefaultText;
                            row.LanguageTexts = languageTexts;

                            // The list and the model are updated directly, so the insert actions
                            // are recorded with bRedo false. Each following row goes one index
                            // further.
                            textlist.InsertRow(row, insertId);
                            this._model.Insert(insertId, row.ID, row.Default, row.LanguageTexts);
                            lstActions.Add(new InsertTextListRowAction(this, id, stDefaultText, 
                                                                    languageTexts, insertId, false));
                                insertId++;
                            j = j + 3;
						    nRow++;
						}
					}
					memoryStream.Close();
					// All pasted rows form one compound step, so a single undo removes them all.
					PerformUndoActions(lstActions.ToArray(), false);
				}
			}
			catch
			{
			}
			finally
			{
				this._model.EndUpdate();
				this._treeTableView.EndUpdate();
			}
		}
		#endregion

		#region Delete
		private bool CanDelete
		{
			get { return _model.IsColumnEditable(1) && GetSelectedNodes().Length != 0; }
		}

		private void Delete()
		{
			try
			{
				if (GetObjectToModify() == null)
					return;

				this._treeTableView.BeginUpdate();
				this._model.BeginUpdate();
				TextListNode[] nodes = GetSelectedNodes();
				if (nodes != null)
				{
					foreach(TextListNode node in nodes)
					{
						// Rows with an empty ID are skipped.
						if(!node.ID.Equals(""))
						{
							int nIndex = 0;
							// The row is found by ID in the list and by position in the grid. Both
							// indices go to the remove action, which performs the removal through
							// Redo.
							this.CurrentTextList.ContainsText(node.ID, 0, out nIndex);
							int treeIndex = this._model.Sentinel.GetIndex(node);
							IUndoableAction action = new RemoveTextListRowAction(this, null, nIndex, treeIndex);

							IUndoableAction[] actions = new IUndoableAction[] { action };
							// Each row is its own PerformUndoActions call and therefore its own
							// compound step.
							PerformUndoActions(actions, true);
						}
					}

					// When nothing remains selected, the last grid row is selected and focused so
					// that the keyboard keeps a target.
					if(GetSelectedNodes().Length == 0 && this._treeTableView.Nodes.Count > 0)
					{
						// selects the last text of the grid after the
						// last text was removed
						int lastIndex = _treeTableView.Nodes.Count - 1;
						_treeTableView.Nodes[lastIndex].Selected = true;
						_treeTableView.Nodes[lastIndex].Focus(0);
					}
				}
			}
			finally
			{
				this._model.EndUpdate();
				this._treeTableView.EndUpdate();
			}
		}
		#endregion

		#region SelectAll
		private bool CanSelectAll
		{
			// Select all needs more than one node, since the last node is never selected.
			get { return this._treeTableView.Nodes.Count > 1; }
		}

		private void SelectAll()
		{
			try
			{
				this._treeTableView.BeginUpdate();
				TreeTableViewNode node = this._treeTableView.Nodes.Count > 0 ? 
						this._treeTableView.Nodes[0] : null;
				while (node != null)
				{
                    
					// Every node with a following visible node is selected, which leaves out the
					// last one. For example, four nodes give three selected.
					if(node.NextVisibleNode != null)
					{
						node.Selected = true;
					}
					node = node.NextVisibleNode;
				}
			}
			finally
			{
				this._treeTableView.EndUpdate();
			}
		}
		#endregion

		#region Undo / Redo
		private void PerformUndoActions(IUndoableAction[] actions, bool bRedo)
		{
			Debug.Assert(actions != null);
			try
			{
				// Create a compound action
				_undoMgr.BeginCompoundAction(String.Empty);
			    
				foreach(IUndoableAction action in actions)
				{
					if(action != null)
					{
						// Perform the action
						if(bRedo)
							action.Redo();
						// Add it to the undo action.
						_undoMgr.AddAction(action);
					}
				}
			}
			catch
			{
				// Try to undo all (partially) performed actions.
				try
				{
					// On failure, Undo is called on every non-null action in array order. Errors
					// during that rollback are ignored, and the original exception is rethrown.
					foreach(IUndoableAction action in actions)
					{
						if(action != null)
							action.Undo();
					}
				}
				catch
				{
				}
				throw;
			}
			finally
			{
				_undoMgr.EndCompoundAction();
			}				
		}
		#endregion

		#region IStandardCommandTarget
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// Any command guid that is not listed reports false.
			if (commandGuid == GUID_EDITUNDO)
				return _undoMgr.CanUndo;
			else if (commandGuid == GUID_EDITREDO)
				return _undoMgr.CanRedo;
			else if (commandGuid == GUID_EDITCUT)
				return CanCut;
			else if (commandGuid == GUID_EDITCOPY)
				return CanCopy;
			else if (commandGuid == GUID_EDITPASTE)
				return CanPaste;
			else if (commandGuid == GUID_EDITDELETE)
				return CanDelete;
			else if (commandGuid == GUID_EDITSELECTALL)
				return CanSelectAll;
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (commandGuid == GUID_EDITUNDO)
			{
				// Undo and redo first need a modifiable object. The grid reloads only when the
				// undo manager returns the boolean true.
				if (this.GetObjectToModify() == null)
					return;
				object obj = _undoMgr.Undo();
				if (obj != null && obj is bool && (bool)obj)
				{
					LoadTextList(true);
					Invalidate();
				}
			}
			else if (commandGuid == GUID_EDITREDO)
			{
				if (this.GetObjectToModify() == null)
					return;
				object obj = _undoMgr.Redo();
				if (obj != null && obj is bool && (bool)obj)
				{
					LoadTextList(true);
					Invalidate();
				}
			}
			else if (commandGuid == GUID_EDITCUT)
				Cut();
			else if (commandGuid == GUID_EDITCOPY)
				Copy();
			else if (commandGuid == GUID_EDITPASTE)
				Paste();
			else if (commandGuid == GUID_EDITDELETE)
				Delete();
			else if (commandGuid == GUID_EDITSELECTALL)
				SelectAll();
		}
		#endregion

		/// <summary>
		/// These guids are matched against the command guid passed to the standard command methods.
		/// GUID_EDITOBJECT selects the context menu shown on right click.
		/// </summary>
		private static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		private static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		private static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		private static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		private static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		private static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		private static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
		private static readonly Guid GUID_EDITOBJECT = new Guid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}");
        #endregion Edit Menu Handling
		private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
		{
			// A resize re-applies the column widths and walks the visible nodes again.
			UpdateColumnWidths(false);
			EnableTextListNodes();
		}
		#endregion

		#region IView Members

		/// <summary>
		/// Returns this editor.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return new Control[] { this }; } 
		}

		/// <summary>
		/// Returns the same value that SmallIcon returns.
		/// </summary>
		public Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		/// <summary>
		/// Returns the name of the text list object.
		/// </summary>
		public string Caption
		{
			// The caption comes from the object stub, so it needs no full object load.
			get { return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name; }
		}


		/// <summary>
		/// Returns the full name of the text list object.
		/// </summary>
		public string Description
		{
			get { return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid); }
		}

		/// <summary>
		/// Returns the default docking position for this editor.
		/// </summary>
		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.MDIChild; }
		}

		/// <summary>
		/// Returns the 16x16 icon.
		/// </summary>
		public Icon SmallIcon
		{
			// The same icon also serves as LargeIcon.
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.TextList.Resources.TextListSmall.ico"); }
		}
						
		/// <summary>
		/// Returns the possible docking positions for this editor.
		/// This editor can only be used as a MDI window.
		/// </summary>
		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.MDIChild; }
		}
		#endregion

		#region event handlers

        private void OnHandleDestroyed(object sender, EventArgs e)
        {
            _treeTableView.OnCloseObject();
        }

		/// <summary>
		/// if the table view is scrolled the new visible nodes are 
		/// initialized.
		/// </summary>
		private void OnTreeTableViewScroll(Object sender, EventArgs e)
		{
			EnableTextListNodes();
		}

		/// <summary>
		/// initializes the content of the ttv after a
		/// node in the table view was collapsed by the user.
		/// </summary>
		private void OnTreeTableViewAfterCollapse(Object sender, TreeTableViewEventArgs e)
		{
			EnableTextListNodes();
		}

		/// <summary>
		/// initializes the content of the ttv after a
		/// node in the table view was expanded by the user.
		/// </summary>
		private void OnTreeTableViewAfterExpand(Object sender, TreeTableViewEventArgs e)
		{
			EnableTextListNodes();
		}
		#endregion

		/// <summary>
		/// Inserts a new text with a unique ID and empty language texts at the given index.
		/// </summary>
		internal void InsertNewText(int insertionIndex)
		{
			// Inserting requires a modifiable object, and there is one empty text for each current
			// language.
			if (GetObjectToModify() == null)
				return;

			ArrayList languageTexts = new ArrayList();
			foreach (string languageName in CurrentTextList.Languages)
			{
				languageTexts.Add("");
			}
			// The new row gets a generated unique ID and the default text "NewText". bRedo is
			// true, so the action itself performs the insertion.
			IUndoableAction action = new InsertTextListRowAction(this, CurrentTextList.GetUniqueIDString(), "NewText", languageTexts, insertionIndex, true);
			PerformUndoActions(new IUndoableAction[] { action }, true);
		}

		internal TextListModel Model
		{
			get { return _model; }
		}

		internal TreeTableView TreeTableView
		{
			get { return _treeTableView; }
		}

		public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
		{
			long nCol;
		    short order;
		    // The position splits into a row/column id and a character offset.
		    PositionHelper.SplitPosition(nPosition, out nCol, out order);
			TextPosition tp = new TextPosition(nCol);
			ITextListRow oldRow = this.CurrentTextList.GetTextListRowAt(tp.Row);
			ITextListRow oldRowClone = (ITextListRow)(((ICloneable)oldRow).Clone());
			((ITextListRow2)oldRow).OwningTextList = (ITextListObject2)CurrentTextList;
			string stOldText;
			// Column 0 edits the ID, column 1 the default text, and higher columns the language at
			// column - 2.
			switch (tp.Column)
			{
				case COLUMNINDEX_TEXTLISTNAME:
					stOldText = oldRow.ID;
					break;
				case COLUMNINDEX_ID:
					stOldText = oldRow.Default;
					break;
				default:
					stOldText = (string)oldRow.LanguageTexts[tp.Column - 2];
					break;
			}
			// The range is removed and the replacement is inserted at the same offset. For
			// example, "Hello" with offset 1, length 3 and "ipp" gives "Ho" and then "Hippo".
			// Remove throws if the range runs past the end of the text.
			stOldText = stOldText.Remove(order, nLength);
			stOldText = stOldText.Insert(order, stReplacement);
			switch (tp.Column)
			{
				case COLUMNINDEX_TEXTLISTNAME:
					oldRow.ID = stOldText;
					break;
				case COLUMNINDEX_ID:
					oldRow.Default = stOldText;
					break;
				default:
					oldRow.LanguageTexts[tp.Column - 2] = stOldText;
					break;
			}

			// The row was edited in place, so the clone taken before the edit is the undo state
			// and this clone is the redo state.
			ITextListRow newRow = (ITextListRow)(((ICloneable)oldRow).Clone());
			IUndoableAction action = new ChangeTextListRowAction(this, oldRowClone, newRow, tp.Row, tp.Row);
			IUndoableAction[] actions = new IUndoableAction[] { action };
			PerformUndoActions(actions, true);

			return true;
		}

        /// <summary>
        /// This is an iterator, so selection is read only when enumerated. It yields one range per
        /// selected node, using column 0, and a single (-1, 0) range when nothing is selected.
        /// </summary>
        public IEnumerable<SourceRange> GetSelection()
		{
			if(this._treeTableView.SelectedNodes.Count > 0)
			{
                foreach (TreeTableViewNode sNode in this._treeTableView.SelectedNodes)
                {
                    TextPosition tp = new TextPosition();
                    tp.Row = sNode.Index;
                    tp.Column = COLUMNINDEX_TEXTLISTNAME;
                    long editPos = this._treeTableView.GetEditPositionOffset(sNode, tp.Column);

                    int nOffset = 0;
                    int nLength = 0;

                    ControlPositionHelper.SplitPosition(editPos, out nOffset, out nLength);

                    if (_loadedObject != null && _loadedObject is IGlobalTextListObject)
                    {
                        if (tp.Column == 1)
                        {
                            if (_lastSelectedLength != -1)
                            {
                                nLength = _lastSelectedLength;
                                nOffset = _lastSelectedOffset;
                            }
                        }
                    }
                    yield return new SourceRange(PositionHelper.CombinePosition(tp.PositionId, (short)nOffset), nLength);
				}
			}
			else
			{
                yield return new SourceRange(-1, 0);
			}
		}

        public void Select(IEnumerable<SourceRange> selection)
		{
			// Existing selections are cleared once. The ranges are then applied without clearing
			// in between, so several rows can end up selected.
			TreeTableViewNode[] selectedNodes = new TreeTableViewNode[this._treeTableView.SelectedNodes.Count];
			this._treeTableView.SelectedNodes.CopyTo(selectedNodes, 0);
			foreach(TreeTableViewNode node in selectedNodes)
			{
				node.Selected = false;
			}
            foreach (SourceRange range in selection)
            {
                this.SelectIntern(range.Position, range.Length);
            }
		}

		public const int COLUMNINDEX_TEXTLISTNAME		= 0;
		public const int COLUMNINDEX_ID					= 1;
		public const int COLUMNINDEX_DEFAULT			= 2;
		public const int COLUMNINDEX_LANGUAGES_START	= 3;
		public const int COLUMNINDEX_DEFAULT_OLD = 0;
		public const int COLUMNINDEX_DEFAULT_NEW = 1;
		public const int COLUMNINDEX_REPLACEMENT_COMMAND = 2;
		/// <summary>
		/// These are the default widths UpdateColumnWidths applies when the view has no stored
		/// widths.
		/// </summary>
		private const int COLUMN_WIDTH_INDEX_DEFAULT = 100;
		private const int COLUMN_WIDTH_LANGUAGE_DEFAULT = (int)(200 * 1.0);

		public const string REPLACEMENT_COMMAND_REPLACE = "REPLACE";
		public const string REPLACEMENT_COMMAND_REPLACE_AND_REMOVE = "REPLACE_AND_REMOVE";
		private bool _bRightMouseButtonDown;
		
		private int _nProjectHandle;
		private Guid _objectGuid;
		private TextListModel _model = new TextListModel();
		private ColumnWidthPreservingTreeTableView _treeTableView;
		private IMetaObject _metaObject;
		/// <summary>
		/// -1 means no focused row was stored.
		/// </summary>
		private int _nFocusedRow = -1;
		private bool _bInEnableTextListNodes;
		/// <summary>
		/// This flag is set only while LoadTextList runs and blocks re-entry.
		/// </summary>
		private bool _bInLoadSave;
        /// <summary>
        /// The two save flags are independent. _bIgnoreSave is set during import and during the
        /// add-language dialog, and _bDuringSave only inside Save, where it blocks Reload.
        /// </summary>
        private bool _bIgnoreSave;
        private bool _bDuringSave;
		private IUndoManager _undoMgr;
        /// <summary>
        /// This is the list last loaded into the model. LoadTextList compares it by reference to
        /// decide whether to reload.
        /// </summary>
        private ITextListObject _loadedObject;
        /// <summary>
        /// -1 means no cached selection. SelectIntern sets these values for global text lists in
        /// column 1.
        /// </summary>
        int _lastSelectedLength = -1;
        int _lastSelectedOffset = -1;
        private ITextListObjectProvider _textListObjectProvider;
		/// <summary>
		/// This key is used until SetObject derives an object-specific one.
		/// </summary>
		private string _SUB_KEY = "{EC505011-CE9E-4a92-B3B2-393C6797DBD1}_TTV";
        private System.ComponentModel.IContainer components;

        #region IOnlineHelpTopicProvider Members

        public string GetOnlineHelpKeyword()                        // IHasAssociatedOnlineHelpTopic
        {
            return null;
        }

        public string GetOnlineHelpUrl()
        {
            // The help page depends on whether the loaded object is a global text list.
            return (_loadedObject is IGlobalTextListObject) ? "elrevia.chm::/_fenvavel_obj_global_text_list.htm" : "elrevia.chm::/_fenvavel_obj_text_list.htm";
        }

        #endregion
    }
}
