using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CrossReferenceView
{
	#region Cross reference table view model

	/// <summary>
	/// Model to handle the Cross reference table view
	/// </summary>
	internal class CrossReferenceModel : DefaultTreeTableModel, IPrintableObject
	{
		#region Members

		private TreeTableView _treeTableView;
		private CrossReferenceView _crossRefView;
		private CrossReferenceSearchAgent _agent;
		private CrossRefNode[] _originalNodes;
		private ECrossRefTextualFilter _eFilterToApply = OptionsHelper.GetFilterColumns(ECrossRefTextualFilter.All);
		private string _stFilter;
        private HighlightningTreeTableViewRenderer _renderer;

        #endregion

        #region Construction

        /// <summary>
        /// the standard constructor
        /// </summary>
        /// <param name="treeTableView"></param>
        /// <param name="crossRefView"></param>
        public CrossReferenceModel(TreeTableView treeTableView, CrossReferenceView crossRefView)
		{
			if (treeTableView == null)
			{
				throw new ArgumentNullException("treeTableView");
			}
			if (crossRefView == null)
			{
				throw new ArgumentNullException("crossRefView");
			}

			_treeTableView = treeTableView;
			_crossRefView = crossRefView;
            _renderer = new HighlightningTreeTableViewRenderer();
			_renderer.RelevantColumns = _eFilterToApply;
            // Create the table columns
            for (int i = 0; i < Common.Columns.Length; i++)
			{
				AddColumn(Common.Columns[i], HorizontalAlignment.Left, _renderer, TextBoxTreeTableViewEditor.TextBox, false);
			}

			// Switching the primary project drops the old results, since they refer to the
			// previous project.
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += (IProject p1, IProject p2) => 
			{ 
				Clear();
			};

			_agent = new CrossReferenceSearchAgent();
			
			_agent.Cancelled += OnCancel;
			_agent.Done += OnSearchDone;
        }

        #endregion

        #region Filter handling

        internal ECrossRefTextualFilter FilterColumns
		{
			get { return _eFilterToApply; }
			set 
			{ 
				_eFilterToApply = value;
                _renderer.RelevantColumns = _eFilterToApply;
            }
		}

        internal void ApplyFilter(string stFilter)
        {
			_stFilter = stFilter;
            _renderer.Filter = stFilter;
			ApplyFilter(true);
        }

        internal void ApplyFilter(bool bExpandAllNodes)
		{
			// Rows are always cleared first. With no search result yet the table stays empty.
			ClearRootNodes();

			if (_originalNodes == null)
			{
				return;
			}

			string relevantContextFilter = string.Empty;
			// The context filter text is passed on only when the Context column is part of the
			// active filter. Otherwise an empty string is passed.
			if ((_eFilterToApply & ECrossRefTextualFilter.Context) != 0)
			{
				relevantContextFilter = _stFilter;
			}

			foreach (CrossRefNode rootNode in _originalNodes)
			{
				LList<CrossRefNode> matchingChildren = new LList<CrossRefNode>();

				// check whether all children match in their own right, e.g. are an accurate search result
				if (rootNode.HasChildren)
				{
					int count = rootNode.ChildCount;

					// directly loop for experimental performance increase, improves speed when e.g. exporting too
					for (int child = 0; child < count; child++)
					{
						CrossRefNode childNode = rootNode.GetChild(child) as CrossRefNode;
						if (childNode != null)
						{
							// check node against active filter
							if (childNode.MatchesFilter(_stFilter, _eFilterToApply) || string.IsNullOrEmpty(_stFilter))
							{
								matchingChildren.Add(childNode);
							}
						}
					}
				}

				AddToModel(rootNode, matchingChildren, relevantContextFilter);
			}

			if (bExpandAllNodes)
			{
				_treeTableView.ExpandAll();
			}
		}

		#endregion

		#region Cross reference list updating

		private void AddToModel(CrossRefNode rootNode, IList<CrossRefNode> children, string relevantContextFilter)
		{
            try
			{
                // A root is shown if any child matched or if the root matches by itself. The
                // filtered tree is built from new nodes and _originalNodes is not reassigned, so
                // the next filter run starts again from the full result.
                if (children.Count > 0 || rootNode.MatchesFilter(_stFilter, _eFilterToApply))
				{
                    CrossRefNode node = new CrossRefNode(rootNode, relevantContextFilter);
					foreach (var item in children)
					{
						node.AddChildNode(item);
					}
					AddRootNode(node);
				}
			}
			catch (System.Exception)
			{
			}
		}

		/// <summary>
		/// the symbol to link this searchview to
		/// </summary>
		internal string Symbol { get; private set; }

		internal Progress Progress
		{
			get	{ return _agent.Progress; }
		}

        /// <summary>
        /// returns true, if the Cross Reference update is triggered by a plain text search
        /// returns false, if the Cross Reference update is triggered by direct search of PLC symbols - more exact search
        /// </summary>
        internal bool IsTextSearch { get; private set; }

        private void OnSearchDone(CrossRefNode[] rootNodes)
		{
			UpdateRootNodes(rootNodes);
		}
		internal void Cancel()
		{
			_agent.CancelSearch();
		}

		private void OnCancel()
		{
			Clear();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Whether or not there is any cross referencing node left visible
		/// </summary>
		/// <returns></returns>
		internal bool ItemsFound()
		{
			return _treeTableView.VisibleRowCount > 0;
		}

		private TreeTableViewNode GetSelectedTreeTableViewNode()
		{
			if (_treeTableView.SelectedNodes == null ||
				_treeTableView.VisibleRowCount < 1)
			{
				return null;
			}

			TreeTableViewNode viewNode;
			// With nothing selected, the first row is selected as a side effect, so Next, Show and
			// Filter act on it.
			if (_treeTableView.SelectedNodes.Count == 0)
			{
				viewNode = _treeTableView.GetNodeAtRow(0);
				SelectNode(viewNode);
			}
			else
			{
				viewNode = _treeTableView.SelectedNodes[0];
			}
			return viewNode;
		}

		private CrossRefNode GetSelectedModelNode()
		{
			TreeTableViewNode viewNode = GetSelectedTreeTableViewNode();
			if (viewNode == null)
			{
				return null;
			}

			return _treeTableView.GetModelNode(viewNode) as CrossRefNode;
		}

		private ICrossReferenceNode GetSelectedNode()
		{
			CrossRefNode modelNode = GetSelectedModelNode();
			if (modelNode == null)
			{
				return null;
			}

			return modelNode.Node;
		}

		private void SelectNode(TreeTableViewNode node)
		{
			foreach (TreeTableViewNode selNode in _treeTableView.SelectedNodes)
			{
				selNode.Selected = false;
			}
			node.Selected = true;
		}

		internal void ShowNext(bool reverse)
		{
			if (_treeTableView.VisibleRowCount < 1)
			{
				return;
			}
			// After the VisibleRowCount check, this returns null only when SelectedNodes is null.
			// In that case the walk starts at the opposite end, so the step below wraps to the
			// first row (forward) or the last row (reverse).
			TreeTableViewNode viewNode = GetSelectedTreeTableViewNode();
			if (viewNode == null)
			{
				viewNode = reverse ? _treeTableView.GetNodeAtRow(0) : _treeTableView.GetNodeAtRow(_treeTableView.VisibleRowCount - 1);
			}
			// Expanding first makes a root's children the next visible rows, so stepping goes
			// through every hit.
			viewNode.Expand();
			TreeTableViewNode target = null;
			if (reverse)
			{
				target = viewNode.PrevVisibleNode;
				// Stepping past either end wraps around to the other end.
				if (target == null)
				{
					target = _treeTableView.GetNodeAtRow(_treeTableView.VisibleRowCount - 1);
					System.Diagnostics.Debug.Assert(target != null);
				}
			}
			else
			{
				target = viewNode.NextVisibleNode;
				if (target == null)
				{
					target = _treeTableView.GetNodeAtRow(0);
					System.Diagnostics.Debug.Assert(target != null);
				}
			}
			SelectNode(target);
			target.EnsureVisible(0);

			ShowSourceCodePosition();
		}

		/// <summary>
		/// open the editor and show the source code position of the selected node
		/// </summary>
		internal void ShowSourceCodePosition()
		{
			ICrossReferenceNode node = GetSelectedNode();
			if (node == null)
			{
				return;
			}

			if (node.AccessInfo == null)
			{
				return;
			}

			ISourcePosition sourcePosition = node.AccessInfo.Position;
			if (sourcePosition == null)
			{
				return;
			}

			int ProjectHandle = sourcePosition.ProjectHandle;
			// Precompile nodes carry the target object in MessageGuid. Other nodes are treated as
			// messages and use ObjectGuid.
			Guid objGuid = node is IPrecompileCrossReferenceNode ? (node as IPrecompileCrossReferenceNode).MessageGuid : ((IMessage)node).ObjectGuid;

			if (!APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, objGuid))
			{
				return;
			}

			IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, objGuid);
			if (metaObject == null)
			{
				return;
			}

			var viewGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(metaObject.ObjectType, metaObject.EmbeddedObjectTypes);
			IEditorView editorView = APEnvironment.Engine.Frame.OpenEditorView(metaObject, viewGuid);
			if (editorView == null)
			{
				return;
			}

			// The length is cast to int because Select takes an int.
			editorView.Select(sourcePosition.PositionCombination, (int)sourcePosition.Length);
			Common.RecordCurrentSelectionForAutoUpdate();
		}

		/// <summary>
		/// filter currently selected item
		/// </summary>
		internal void FilterCurrentSelection()
		{
			ICrossReferenceNode node = GetSelectedNode();
			if (node == null)
			{
				return;
			}

			var symbols = new []{ new SearchEntry(node.Signature as ISignature6, node.Variable as IVariable4) };

			UpdateCrossReferencesForSymbols(symbols);
		}

        #endregion
        #region Sorting

		private int LastSortedColumn
		{
			get { return OptionsHelper.LastSortedColumn; }
			set { OptionsHelper.LastSortedColumn = value; }
		}

		private bool LastSortedAscending 
		{
			get { return OptionsHelper.LastSortOrderAscending; }
			set { OptionsHelper.LastSortOrderAscending = value; }
		}

		public void SortByColumn(int iColumnIndex, bool bSortRequestByColumnClick)
		{
			if (iColumnIndex < 0 || _treeTableView.Nodes.Count < 1)
			{
				return;
			}

			// Only a header click on the already sorted column flips the direction. A re-sort
			// after the rows were rebuilt keeps the stored direction.
			if (LastSortedColumn == iColumnIndex)
			{
				// Last time sorted on the same column... :
				// bSortRequestByColumnClick  = user clicked on column header
				// !bSortRequestByColumnClick = root nodes were recreated -> List view update
				if (bSortRequestByColumnClick)
				{
					LastSortedAscending = !LastSortedAscending;
				}
			}
			else
			{
				// A newly chosen column always starts ascending. The old column's arrow is cleared
				// only if a column was sorted before, which is the case when the stored index is 0
				// or more.
				LastSortedAscending = true;

				if (LastSortedColumn >= 0)
				{
					_treeTableView.SetColumnHeaderSortOrderIcon(LastSortedColumn, SortOrder.None);
				}
			}

			if (LastSortedAscending == true)
			{
				_treeTableView.SetColumnHeaderSortOrderIcon(iColumnIndex, SortOrder.Ascending);
			}
			else
			{
				_treeTableView.SetColumnHeaderSortOrderIcon(iColumnIndex, SortOrder.Descending);
			}

			try
			{
				// BeginUpdate/EndUpdate around the sort stops the view from redrawing for every
				// moved row. The finally block keeps the view from being left frozen if the sort
				// throws.
				_treeTableView.BeginUpdate();
				base.Sort(Sentinel, true, new CrossRefColumnComparer(iColumnIndex, LastSortedAscending));
			}
			finally
			{
				_treeTableView.EndUpdate();
			}

			// The column is stored only after sorting, so the next call can tell a repeat click
			// from a column change. OptionsHelper persists it.
			LastSortedColumn = iColumnIndex;
		}

		#endregion

		#region Internal helper functionality

		private void Clear()
		{
            ClearRootNodes();
            this.Progress.Stop();
		}

		private void SetRootNodes(CrossRefNode[] nodes)
		{
			_originalNodes = nodes;
			// A new result is filtered without expanding. UpdateTableView expands and sizes the
			// columns afterwards.
			ApplyFilter(false);
		}

		#endregion

		private void UpdateRootNodes(CrossRefNode[] rootNodes)
		{
			if (!_crossRefView.Control.IsHandleCreated)
			{
				return;
			}
			if (rootNodes == null)
			{
				return;
			}

			// The search agent reports completion through Done, possibly off the UI thread. Invoke
			// moves the tree update onto the control's thread. The IsHandleCreated check above is
			// needed because Invoke needs a window handle.
			_crossRefView.Control.Invoke(new Action(() =>
			{
				SetRootNodes(rootNodes);
				// Lets the view repaint with the new rows before Invoke returns to the agent.
				Application.DoEvents();
			}));
		}

        /// <summary>
        /// event which will be received after the search on the cross references are done
        /// </summary>
        public event SearchDone SearchDone
        {
            add { _agent.Done += value; }
            remove { _agent.Done -= value; }
        }

        /// <summary>
        /// event which will be received after the progress was updated
        /// </summary>
        public event ProgressUpdated ProgressUpdated
        {
            add { _agent.Progress.Updated += value; }
            remove { _agent.Progress.Updated -= value; }
        }

		/// <summary>
		/// registers a particular search string to search for, will update the CrossReferenceControl
		/// </summary>
		/// <param name="searchString">text to search for</param>
		internal void UpdateCrossReferences(string searchString)
		{
			IsTextSearch = true;
			// The text is trimmed, and Symbol is set even when it is null. In that case no search
			// starts.
			searchString = searchString != null ? searchString.Trim() : null;
			Symbol = searchString;

			if (searchString == null)
			{
				return;
			}

			//Searches only for exact(case sensitive) matches of searchString in source code
			_agent.Search(searchString);
		}

		internal void UpdateCrossReferencesForSymbols(IEnumerable<SearchEntry> symbols)
		{
			IsTextSearch = false;
			_agent.SearchCrossReferencesForSymbols(Caption, symbols);
			SetCaption(symbols);
		}

		private static IEnumerable<Tuple<ISignature, String>> GetInstancePath(SearchEntry entry)
		{
			// For each instance path step, the first step also yields the signature name, then
			// each step yields its local instance variable. Example: two steps give sig0, var0,
			// var1, then the entry's own variable if one is set. Joined with "." this gives e.g.
			// PLC_PRG.ttt.fb.y.
			for (int i = 0; i < entry.InstancePath.Length; i++)
			{
				// get instance signature and loacl instance variable
				// e.g.:
				// program out of programs:
				// ---------------------
				// PLC_PRG signature;
				// prg local instance variable
				int sigPcId = entry.InstancePath[i].Item1;
				int instVarPcID = entry.InstancePath[i].Item2;
				ISignature instSign = APEnvironment.LanguageModelMgr.I<ILanguageModelManager22>().GetSignatureForPrecompileID(sigPcId);
				IVariable instVar = instSign[instVarPcID];

				// add instance name
				if (i == 0)
				{
					yield return new Tuple<ISignature, String>(instSign, instSign.OrgName);
				}
				// and next local instance variable name if any
				yield return new Tuple<ISignature, String>(instSign, instVar.OrgName);
			}

			// add also variable itself if instance path just leads to an image
			// e.g.: PLC_PRG.ttt.fb.y
			if (entry.Variable != null)
			{
				yield return new Tuple<ISignature, String>(entry.Signature, entry.Variable.OrgName);
			}
		}

		private string GetPrefixForSignature(ISignature sign)
		{
			// determine the prefix -> es who's context does the current symbol come from
			if (sign == null)
			{
				return String.Empty;
			}
			IPreCompileContext preCompileContext = APEnvironment.LanguageModelMgr.I<ILanguageModelManager21>().GetPrecompileContextOfSignature(sign);
			if (preCompileContext == null)
			{
				return String.Empty;
			}

			string aParentSignatureString = String.Empty;
			ISignature6 signature6 = sign as ISignature6; // get properties getter/setter parent information
			if (signature6 != null)
			{
				LList<String> signatures = new LList<string>();
				// Property accessor signatures are named by their parent property object. That
				// parent is looked up through ParentObjectGuid and its name is used instead.
				if (signature6.Name.StartsWith("__GET") || signature6.Name.StartsWith("__SET"))
				{
					Guid parentObjectGuid = signature6.ParentObjectGuid;
					signature6 = preCompileContext.GetSignature(parentObjectGuid) as ISignature6;
					if (signature6 != null)
					{
						signatures.Add(signature6.OrgName);
					}
				}
				// Walks up the precompile parents until the id is negative, collecting names
				// child-first. Reversing them gives outermost first, e.g. parents P1 then P2
				// produce "P2.P1.".
				while (signature6 != null && signature6.PrecompileParentId >= 0)
				{
					signature6 = (ISignature6)APEnvironment.LanguageModelMgr.I<ILanguageModelManager22>().GetSignatureForPrecompileID(signature6.PrecompileParentId);
					signatures.Add(signature6.OrgName);
				}

				if (signatures.Any())
				{
					signatures.Reverse();
					aParentSignatureString = String.Join(".", signatures) + ".";
				}
			}

			// Symbols from an application get the application path as prefix, but only while a
			// primary project with a valid handle is open.
			if (preCompileContext.ApplicationGuid != Guid.Empty)
			{
				IProject project = APEnvironment.Engine.Projects.PrimaryProject;
				if (project != null && project.Handle >= 0)
				{
					return Common.GetAppPath(project.Handle, preCompileContext.ApplicationGuid) + aParentSignatureString;
				}
			}
			else
			{
				// Signatures outside any application and without a library path get the "__POOL."
				// prefix. Library signatures use their namespace.
				if (String.IsNullOrWhiteSpace(preCompileContext.LibraryPath))
				{
					return "__POOL." + aParentSignatureString;
				}
				if (!String.IsNullOrWhiteSpace(preCompileContext.Namespace))
				{
					return preCompileContext.Namespace + "." + aParentSignatureString;
				}
			}

			return String.Empty;
		}

		private void SetCaption(IEnumerable<SearchEntry> symbols)
		{
			string symbolSignatureName = string.Empty;
			string symbolVariableName = string.Empty;

			if (symbols != null && symbols.First() != null)
			{
				Symbol = string.Empty;
				SearchEntry entry = symbols.First();                            // Search request will only contain one symbol entry anyway

                // search over imges scenario (PLC_PRG.ttt.fb.tmp.__get...)
                ISignature symbolSignature = entry.Signature;
				if (entry.HasInstancePath)
				{
					var tuples = GetInstancePath(entry);
					var symbolVariableString = String.Join(".", tuples.Select(t => t.Item2));
					if (tuples.Any() && tuples.First().Item1 != null)
					{
						symbolSignature = tuples.First().Item1;
					}

					string prefix = GetPrefixForSignature(symbolSignature);
					Symbol = prefix + symbolVariableString;
					return;
				}

				// standard Signature.Variable structure
				string symbolPrefixString = GetPrefixForSignature(entry.Signature);
				symbolSignatureName = entry.Signature != null ? entry.Signature.OrgName : string.Empty;
				symbolVariableName = entry.Variable != null ? entry.Variable.OrgName : string.Empty;
				// do not show internal getter/setter method names e.g.: __get<symbol> or __set<symbol>
				if (symbolSignatureName.Equals("__get" + symbolVariableName, StringComparison.OrdinalIgnoreCase) ||
					symbolSignatureName.Equals("__set" + symbolVariableName, StringComparison.OrdinalIgnoreCase))
				{
					symbolSignatureName = symbolVariableName;
					symbolVariableName = String.Empty;
				}

				// An implicit return variable is shown as the signature name alone.
				if (String.IsNullOrEmpty(symbolVariableName) || Common.IsImplicitReturnVariable(entry.Signature, entry.Variable))
				{
					Symbol = symbolPrefixString + symbolSignatureName;
				}
				else
				{
					Symbol = symbolPrefixString + symbolSignatureName + "." + symbolVariableName;
				}
			}
		}

		internal void ExpandAll()
		{
			_treeTableView.ExpandAll();
		}

		internal void AdjustColumnWidths()
		{
			if (_treeTableView.VisibleRowCount < 1)
			{
				return;
			}

			for (int i = 0; i < Common.Columns.Count(); i++)
			{
				_treeTableView.AdjustColumnWidth(i, true);
			}
		}

		internal void UpdateTableView(bool doSort)
		{
			if (doSort)
			{
				SortByColumn(LastSortedColumn, false);
			}
			_treeTableView.ExpandAll();
			AdjustColumnWidths();
		}

		#region IPrintableObject members

		/// <summary>
		/// create the print painter
		/// </summary>
		/// <param name="bSelectionOnly"></param>
		/// <returns></returns>
		public IPrintPainter CreatePrintPainter(bool bSelectionOnly)
		{
			return new CrossRefPainter(this, bSelectionOnly, _treeTableView.Font, new SolidBrush(Color.Black));
		}

		/// <summary>
		/// the title of this view
		/// </summary>
		public string Caption
		{
			get
			{
				if (IsTextSearch)
				{
					return string.Format(Strings.CrossRefPrintCaptionString, Symbol);
				}
				else
				{
					return string.Format(Strings.CrossRefPrintCaptionVar, Symbol);
				}
			}
		}

		/// <summary>
		/// Printing the selection of tree nodes is allowed
		/// </summary>
		/// <returns></returns>
		public bool AllowSelection() { return true; }

		private IEnumerable<CrossRefNode> GetSelectedSubNodes(CrossRefNode parent)
		{
			for (int i = 0; i < parent.ChildCount; i++)
			{
				CrossRefNode child = parent.GetChild(i) as CrossRefNode;
				if (_treeTableView.GetViewNode(child).Selected)
				{
					yield return child;
				}

				if (child.HasChildren)
				{
					foreach (var subChild in GetSelectedSubNodes(child))
					{
						yield return subChild;
					}
				}
			}
		}

		/// <summary>
		/// Returns root nodes if 'selectedOnly' is false.
		/// If 'selectedOnly' is true, this method returns and expands 
		/// all selected root nodes, their selected children and so on.
		/// </summary>
		public IEnumerable<CrossRefNode> GetNodes(bool selectedOnly)
		{
			if (!selectedOnly)
			{
				ExpandAll();

				// After ExpandAll, GetNodeCount(true) counts all rows, children included, so every
				// row is yielded in display order.
				for (int i = 0; i < _treeTableView.GetNodeCount(true); 	i++)
				{
					TreeTableViewNode treeTableNode = _treeTableView.GetNodeAtRow(i);
					yield return _treeTableView.GetModelNode(treeTableNode) as CrossRefNode;
				}
			}
			else
			{
				// Only root rows are walked here. Each selected root is yielded, followed by its
				// selected descendants, depth-first.
				for (int i = 0; i < _treeTableView.GetNodeCount(false); i++)
				{
					TreeTableViewNode node = _treeTableView.Nodes[i];
					if (node.Selected)
					{
						yield return _treeTableView.GetModelNode(node) as CrossRefNode;
					}
					foreach (var child in GetSelectedSubNodes(_treeTableView.GetModelNode(node) as CrossRefNode))
					{
						yield return child;
					}
				}
			}
		}
		#endregion
	}

	#endregion

	#region Cross reference printer

	internal class CrossRefPainter : IPrintPainter
	{
		private static readonly string SPACING = "X";
		private CrossReferenceModel _model;
		private Font _font;
		private Brush _brush;
		private Pen _pen;
		private int[] _columnWidths;
		private LList<CrossRefNode> _nodes;
		private int _current = 0;
		private const int HEADER_TOP_SPACING = 5;
		private const int HEADER_BOTTOM_SPACING = 15;
		private const int USAGE_COLUMN_INDEX = 9;


		/// <summary>
		/// The standard constructor. Creates print painter for the cross references view model
		/// </summary>
		/// <param name="model">The cross references view model</param>
		/// <param name="selectedOnly">Indicating whether only the selected object tree node my children should be printed</param>
		public CrossRefPainter(CrossReferenceModel model, bool selectedOnly, Font font, Brush brush)
		{
			_font = font;
			_brush = brush;
			_pen = new Pen(_brush);
			_model = model;
			_nodes = _model.GetNodes(selectedOnly).ToLList();
		}


		/// <summary>
		/// Compute the minimal width sizes for all columns 
		/// </summary>
		/// <param name="g"></param>
		/// <param name="pageRect"></param>
		private void ComputeColumnWidths(Graphics g, Rectangle pageRect)
		{
			int cols = Common.Columns.Count();
			_columnWidths = new int[cols];
			CrossRefNode node;


			// get width of table content
			foreach (var item in _nodes)
			{
				node = item;
				for (int i = 0; i < cols; i++)
				{
					if (i == USAGE_COLUMN_INDEX)
					{
						continue;
					}
					// SPACING adds one character's width of padding to each measured cell. The
					// usage column is skipped here, and PrintHeader skips it too.
					string txt = (string)node.GetValue(i) + SPACING; // dont consider indenting?...
					int txtSize = g.MeasureString(txt, _font).ToSize().Width;
					_columnWidths[i] = Math.Max(_columnWidths[i], txtSize);
				}
			}

			int totalSize = 0;

			
			// compare with the table headers contents
			for (int i = 0; i < cols; i++)
			{
				string txt = _model.GetColumnName(i) + SPACING;
				int txtSize = g.MeasureString(txt, _font).ToSize().Width;
				_columnWidths[i] = Math.Max(_columnWidths[i], txtSize);
				totalSize += _columnWidths[i];
			}


			// last -> check if the table width is higher than the page width and reduce all colums
			int diff = totalSize - pageRect.Width;
			while (diff > 0)
			{
				int index = 0;
				int val = 0;
				for (int i = 0; i < cols; i++)
				{
					if (_columnWidths[i] > val)
					{
						val = _columnWidths[i];
						index = i;
					}
				}
				_columnWidths[index]--;
				diff--;
			}
		}

		/// <summary>
		/// Print the nodes which would fit on the page with the bounds (marges) pageRect. Nodes which won't fit on the page 
		/// will be printed on the next (see nConsumedHeight out value and PrintPage return value )
		/// </summary>
		/// <param name="g">The gdi+ Graphics</param>
		/// <param name="pageRect">Page marges</param>
		/// <param name="nConsumedHeight">How much vertical page space in pixel was needed for printing the nodes</param>
		/// <returns>true = when all nodes have been printed; false = the nodes which wouldn't fit should be printed on the next page</returns>
		public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
		{
			bool bNextPage = false;
			int nRowsOnPage = 0;

			// Widths are measured once, over all rows, on the first page. Later pages reuse them,
			// so columns line up across pages.
			if (_columnWidths == null)
			{
				ComputeColumnWidths(g, pageRect); // do only for first page!
			}

			nConsumedHeight = 0;
			int y = pageRect.Top;

			// first print the header definition. later print rows
			nConsumedHeight += PrintHeader(g, pageRect);

			y += nConsumedHeight;
			
			while (_current < _nodes.Count)
			{
				CrossRefNode node = _nodes[_current];

				Rectangle rectRow = new Rectangle(pageRect.X, y, pageRect.Width, pageRect.Height - nConsumedHeight);

				int nSingleConsumedSpace = node.Print(g, rectRow, _font, _brush, _pen, _columnWidths);

				// A negative return from Print means the row did not fit in the remaining height.
				// _current is not advanced, so the same row is tried again on the next page.
				if (nSingleConsumedSpace < 0) // doesn't fit to the rest of the page
				{
					// When no row has been printed on this page yet, false is returned instead
					// of asking for another page. A row too tall for an empty page would otherwise
					// request new pages forever.
					bNextPage  = (nRowsOnPage > 0); // there is at least one row on the page -> next page
					return bNextPage;
				}
				else
				{
					// successfully printed on this page
					_current++;
					nRowsOnPage++;
					nConsumedHeight += nSingleConsumedSpace;

					// go down for next node row
					y += nSingleConsumedSpace;
				}
			}

			return bNextPage; // on the last page, no need to go to the next page 
		}


		private int PrintHeader(Graphics g, Rectangle pageRect)
		{
			Debug.Assert(_columnWidths != null);// first compute horizontal sizes of the table

			int consumedHeaderHeight = 0;

			int x = pageRect.X;

			// accordingly to the output style, just print the visible column contents (names)
			for (int col = 0; col < Common.Columns.Count(); col++)
			{
				if (col == USAGE_COLUMN_INDEX)
				{
					continue;
				}
				
				int width = _columnWidths[col];
				
				string str = Common.Columns[col];
				int strHeight = g.MeasureString(str, _font, width).ToSize().Height;
				
				consumedHeaderHeight = Math.Max(consumedHeaderHeight, strHeight);
				Rectangle rStr = new Rectangle(x, pageRect.Y, width, pageRect.Height);
				g.DrawString(str, _font, _brush, rStr);
				x += width;
			}

			consumedHeaderHeight += HEADER_TOP_SPACING;

			// print the header line
			g.DrawLine(_pen, pageRect.X, pageRect.Y + consumedHeaderHeight, pageRect.X + pageRect.Width, pageRect.Y + consumedHeaderHeight);

			consumedHeaderHeight += HEADER_BOTTOM_SPACING;

			return consumedHeaderHeight;
		}

		/// <summary>
		/// destructor
		/// </summary>
		~CrossRefPainter()
		{
			if (_pen != null)
			{
				_pen.Dispose();
			}
			_font = null;
			_brush = null;
			_pen = null;
		}
	}

	#endregion

	internal class CrossRefColumnComparer : System.Collections.IComparer
	{
		#region Members

		// Zero based index of the column according to which the cross references should be sorted
		private int _iColumn = -1;

		// Flag indicating whether the cross references should be sorted ascending or descending
		private bool _bAscending = true;

		#endregion

		#region Construction

		/// <summary>
		/// The standard constructor
		/// </summary>
		/// <param name="iColumnIndex">Index of the lineality column</param>
		/// <param name="bAscending">Flag indicating whether to sort ascending or descending</param>
		public CrossRefColumnComparer(int iColumnIndex, bool bAscending)
		{
			_iColumn = iColumnIndex;
			_bAscending = bAscending;
		}

		#endregion

		#region IComparer Members

		/// <summary>
		/// Compares the two given objects
		/// </summary>
		/// <param name="x">One object of a cross reference</param>
		/// <param name="y">The other object of a cross reference</param>
		/// <returns>0 if both are equal, -1 if the first one should come after the second one, 1 if the first one should come before the second one</returns>
		public int Compare(object x, object y)
		{
			if (x == y)
			{
				return 0;
			}

			CrossRefNode xNode = x as CrossRefNode;
			CrossRefNode yNode = y as CrossRefNode;
			if (x == null || y == null)
			{
				return -1;
			}

			// Values are compared as strings from GetStringValue. Descending order only negates
			// the result.
			int iResult = xNode.GetStringValue(_iColumn, true).CompareTo(yNode.GetStringValue(_iColumn, true));
			if (!_bAscending)
			{
				iResult *= (-1);
			}

			return iResult;
		}

		#endregion
    }

    /// <summary>
    /// Own Messagage category
    /// </summary>
    [TypeGuid("{DB15110A-84B2-413B-95B1-EC4B2A969539}")]
    public class CrossRefMessageCategory : IMessageCategory
    {
        private static CrossRefMessageCategory _singelton;

        #region IMessageCategory Members

        /// <summary>
        /// The icon displayed as message category icon
        /// </summary>
        public Icon Icon { get { return null; } }

        /// <summary>
        /// The text displayed as message category
        /// </summary>
        public string Text { get { return Strings.CrossReferences; } }

        /// <summary>
        /// Returns singelon instance of the category.
        /// </summary>
        public static CrossRefMessageCategory Instance
        {
            get
            {
                // The instance is created lazily on first access.
                if (_singelton == null)
                {
                    _singelton = new CrossRefMessageCategory();
                }
                return _singelton;
            }
        }

        #endregion
    }

    /// <summary>
    /// Represents a message in the message view
    /// </summary>
    public class CrossRefMessage : IMessage
    {
        //Message text
        private String _text;


        /// <summary>
        /// Create new message with text <paramref name="text"/>
        /// </summary>
        /// <param name="text">The text</param>
        public CrossRefMessage(String text)
        {
            _text = text;
        }

        #region IMessage Members

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Messages.IMessage.ProjectHandle"/>
        /// </summary>
        public int ProjectHandle { get { return -1; } }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Messages.IMessage.ObjectGuid"/>
        /// </summary>
        public System.Guid ObjectGuid { get { return Guid.Empty; } }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Messages.IMessage.Position"/>
        /// </summary>
        public long Position { get { return 0; } }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Messages.IMessage.PositionOffset"/>
        /// </summary>
        public short PositionOffset { get { return 0; } }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Messages.IMessage.Length"/>
        /// </summary>
        public short Length { get { return 0; } }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Messages.IMessage.Text"/>
        /// </summary>
        public string Text { get { return _text; } }

        /// <summary>
        /// See <see cref="PELTELOR.ElreVia.Core.Messages.IMessage.Severity"/>
        /// </summary>
        public PELTELOR.ElreVia.Core.Messages.Severity Severity { get { return Core.Messages.Severity.Informational; } }

        #endregion
    }
}
