using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Direct and embedded view for comparing visual objects
	/// </summary>
	public class VisualDiffViewer : UserControl, IDiffGenericViewer, IEmbeddedDiffViewer3
	{
		#region embedded control
		/// <summary>
		/// Store view settings
		/// </summary>
		internal static readonly Guid GUID_VISUAL_DIFF_VIEWER = new Guid("{0C9E4A11-E1AE-4E36-9C06-7483C72B775F}");

		/// <summary>
		/// The generic top controls for all diff views
		/// </summary>
		private IDiffGenericViewer _genericView;

		/// <summary>
		/// Our container display for the two compound visual editors
		/// </summary>
		private SplitContainerEx _splitContainer;
		/// <summary>
		/// Compound editor on the left side
		/// </summary>
		private CompoundVisualEditor _edLeft;
		/// <summary>
		/// Secondary split container for the two visual editors
		/// </summary>
		private SplitContainerEx splitContainerEx;
		/// <summary>
		/// Compound editor on the right side
		/// </summary>
		private CompoundVisualEditor _edRight;

		/// <summary>
		/// internal constructor (only accessible via the embedded control factory)
		/// </summary>
		/// <param name="edLeft">The left object compound editor</param>
		/// <param name="edRight">The right object compound editor</param>
		internal VisualDiffViewer(CompoundVisualEditor edLeft, CompoundVisualEditor edRight)
		{
			InitializeComponent();

			_edLeft = edLeft;
			_edRight = edRight;

			// this embedded control mainly consists of the generic diff view
			_genericView = APEnvironment.CreateGenericDiffView();
			// The outer split holds the generic diff view in Panel1 and the inner left/right
			// editor split in Panel2.
			_splitContainer.Dock = DockStyle.Fill;
			_genericView.EmbeddedControl.Dock = DockStyle.Fill;
			_splitContainer.Panel1.Controls.Add(_genericView.EmbeddedControl);
			// InitializeComponent already added splitContainerEx to Panel2, so this repeats the
			// add.
			_splitContainer.Panel2.Controls.Add(splitContainerEx);

			// initialize the editor GUI
			splitContainerEx.Panel1.Controls.Add(_edLeft.VisualEditor);
			splitContainerEx.Panel2.Controls.Add(_edRight.VisualEditor);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Sync handlers are attached only while a handle exists and detached in
			// OnHandleDestroyed, so a recreated handle does not attach them twice.
			_edLeft.VisualEditor.ZoomFactorChanged += OnZoomFactorChanged;
			_edLeft.VisualEditor.Scrolled += OnScroll;
			_edRight.VisualEditor.ZoomFactorChanged += OnZoomFactorChanged;
			_edRight.VisualEditor.Scrolled += OnScroll;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			_edLeft.VisualEditor.ZoomFactorChanged -= OnZoomFactorChanged;
			_edLeft.VisualEditor.Scrolled -= OnScroll;
			_edRight.VisualEditor.ZoomFactorChanged -= OnZoomFactorChanged;
			_edRight.VisualEditor.Scrolled -= OnScroll;
			// store view settings
			_splitContainer.SplitterMoved -= OnSplitterMoved;
		}

		/// <summary>
		/// Mirrors a scroll in one editor to the other on the same axis only, keeping the other
		/// axis where it was.
		/// </summary>
		private void OnScroll(object sender, ScrollEventArgs e)
		{
			Point plLeft = this._edLeft.VisualEditor.AutoScrollPosition;
			Point plRight = this._edRight.VisualEditor.AutoScrollPosition;

			if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
			{
				if (sender == this._edLeft.VisualEditor)
				{
					// AutoScrollPosition is read back negative but set with positive values, so
					// e.NewValue can be assigned directly while the kept axis comes from the
					// negated read-back point.
					this._edRight.VisualEditor.AutoScrollPosition = new Point(-plRight.X, e.NewValue);
				}
				else if (sender == this._edRight.VisualEditor)
				{
					this._edLeft.VisualEditor.AutoScrollPosition = new Point(-plLeft.X, e.NewValue);
				}
			}
			else if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				if (sender == this._edLeft.VisualEditor)
				{
					this._edRight.VisualEditor.AutoScrollPosition = new Point(e.NewValue, -plRight.Y);

				}
				else if (sender == this._edRight.VisualEditor)
				{
					this._edLeft.VisualEditor.AutoScrollPosition = new Point(e.NewValue, -plLeft.Y);
				}
			}
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VisualDiffViewer));
			this._splitContainer = new PELTELOR.ElreVia.Controls.Controls.SplitContainerEx();
			this.splitContainerEx = new PELTELOR.ElreVia.Controls.Controls.SplitContainerEx();
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
			this._splitContainer.Panel2.SuspendLayout();
			this._splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerEx)).BeginInit();
			this.splitContainerEx.SuspendLayout();
			this.SuspendLayout();
			// 
			// _splitContainer
			// 
			resources.ApplyResources(this._splitContainer, "_splitContainer");
			this._splitContainer.Name = "_splitContainer";
			// 
			// _splitContainer.Panel2
			// 
			this._splitContainer.Panel2.Controls.Add(this.splitContainerEx);
			// 
			// splitContainerEx
			// 
			resources.ApplyResources(this.splitContainerEx, "splitContainerEx");
			this.splitContainerEx.Name = "splitContainerEx";
			// 
			// VisualDiffViewer
			// 
			this.Controls.Add(this._splitContainer);
			this.Name = "VisualDiffViewer";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.OnLoad);
			this._splitContainer.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
			this._splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerEx)).EndInit();
			this.splitContainerEx.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Any sender other than the left editor is treated as the right one.
		/// </summary>
		private void OnZoomFactorChanged(object sender, EventArgs e)
		{
			if (sender as VisualEditor == _edLeft.VisualEditor)
			{
				// Setting the other editor's zoom may raise ZoomFactorChanged again, but by then
				// both factors already match.
				_edRight.VisualEditor.ZoomFactor = _edLeft.VisualEditor.ZoomFactor;
			}
			else
			{
				_edLeft.VisualEditor.ZoomFactor = _edRight.VisualEditor.ZoomFactor;
			}
		}

		private void OnLoad(object sender, EventArgs e)
		{
			// Restores the saved split position before subscribing, so the restore itself is not
			// written back as a user change.
			OptionHelper.RestoreSplitContainerExState(GUID_VISUAL_DIFF_VIEWER, _splitContainer, null);
			// store view settings
			_splitContainer.SplitterMoved += OnSplitterMoved;
		}

		private void OnSplitterMoved(object sender, SplitterEventArgs e)
		{
			// store view settings
			OptionHelper.StoreSplitContainerExState(GUID_VISUAL_DIFF_VIEWER, _splitContainer, null);
		}
		#endregion embedded control

		#region IDiffGenericViewer Members

		/// <summary>
		/// With this way of content, our MEFed plugin can access the visual editor
		/// </summary>
		/// <param name="contentProvider">the content provider initialized with the generic diff view</param>
		public void Initialize(IDiffGenericContentProvider contentProvider, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			_genericView.Initialize(contentProvider, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
		}

		public bool IgnoreWhitespace
		{
			get { return _genericView.IgnoreWhitespace; }
		}

		public bool IgnoreComments
		{
			get { return _genericView.IgnoreComments; }
		}

		/// <summary>
		/// Tries to find the node pair <paramref name="child"/> is a child of. If no such node pair is found, null is returned.
		/// </summary>
		/// <param name="child">the node whose parent to find</param>
		/// <returns>the parent node pair if such a pair exists, otherwise null</returns>
		public IDiffGenericNodePair GetParentNode(IDiffGenericNode child)
		{
			return _genericView.GetParentNode(child);
		}

		/// <summary>
		/// Tries to find the node pair <paramref name="child"/> is a child of. If no such node pair is found, null is returned.
		/// </summary>
		/// <param name="child">the node whose parent to find</param>
		/// <returns>the parent node pair if such a pair exists, otherwise null</returns>
		public IDiffGenericNodePair GetParentNode(IDiffGenericNodePair child)
		{
			return _genericView.GetParentNode(child);
		}

		/// <summary>
		/// Finds all node pairs where there is at least one node whose diffstate is determined by a given attribute.
		/// </summary>
		/// <param name="stAttribute">Attributes under the "Diff" attribute of the node.</param>
		/// <returns>All node pairs having at least one one node with the requested attribute.</returns>
		public IEnumerable<IDiffGenericNodePair> FindNodes(string stAttribute)
		{
			return _genericView.FindNodes(stAttribute);
		}

		/// <summary>
		/// Retrieves the child nodes of a given node pair
		/// </summary>
		/// <param name="parent">The parent node pair</param>
		/// <returns>The child node pairs of <paramref name="parent"/></returns>
		public IEnumerable<IDiffGenericNodePair> GetChildren(IDiffGenericNodePair parent)
		{
			return _genericView.GetChildren(parent);
		}

		/// <summary>
		/// Retrieves the currently selected nodes of the view
		/// </summary>
		public IEnumerable<IDiffGenericNodePair> SelectedNodes
		{
			get { return _genericView.SelectedNodes; }
		}

		#endregion

		#region IDiffViewer Members

		/// <summary>
		/// Retrieves if this view is read-only
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return _genericView.ReadOnly;
			}
		}

		/// <summary>
		/// Sets the accept state on all items
		/// </summary>
		public void SetAllAcceptStates(AcceptState state)
		{
			_genericView.SetAllAcceptStates(state);
		}

		/// <summary>
		/// Sets the accept state on the current block
		/// </summary>
		public void SetBlockAcceptState(AcceptState state)
		{
			_genericView.SetBlockAcceptState(state);
		}

		/// <summary>
		/// Sets the accept state of the current single
		/// </summary>
		public void SetSingleAcceptState(AcceptState state)
		{
			_genericView.SetSingleAcceptState(state);
		}


		/// <summary>
		/// Gets the current display mode
		/// </summary>
		public DiffDisplayMode CurrentDisplayMode
		{
			get { return _genericView.CurrentDisplayMode; }
		}

		/// <summary>
		/// Gets the set of supported display modes
		/// </summary>
		public DiffDisplayMode SupportedDisplayModes
		{
			get { return _genericView.SupportedDisplayModes; }
		}

		/// <summary>
		/// Sets the display mode
		/// </summary>
		/// <param name="mode">The wanted display mode</param>
		public void SetDisplayMode(DiffDisplayMode mode)
		{
			_genericView.SetDisplayMode(mode);
		}

		public AcceptState? CurrentAcceptState
		{
			get { return _genericView.CurrentAcceptState; }
		}

		public DiffState? CurrentDiffState
		{
			get { return _genericView.CurrentDiffState; }
		}

		public int? GetAcceptionCount(DiffState state)
		{
			return _genericView.GetAcceptionCount(state);
		}

		public bool IsEverythingAccepted()
		{
			return _genericView.IsEverythingAccepted();
		}

		/// <summary>
		/// Called by ObjectsCompareApp to update the contents of the diff display
		/// </summary>
		/// <param name="bOpposeChanges">True if the source objects should be changed, false, if they should be reloaded.</param>
		public void UpdateContents(bool bOpposeChanges)
		{
			_genericView.UpdateContents(bOpposeChanges);
		}

		public void Finish(bool bCommit)
		{
			_genericView.Finish(bCommit);
		}

		/// <summary>
		/// Gets the embedded control for this view
		/// </summary>
		/// <returns>Our embedded control</returns>
		public Control EmbeddedControl
		{
			get { return this; }
		}

		/// <summary>
		/// Gets the list of panes owned by this view usable for docking
		/// </summary>
		public Control[] Panes
		{
			get { return _genericView.Panes; }
		}

		/// <summary>
		/// Gets if you can go to the next diff
		/// <seealso cref="NextDiff"/>
		/// </summary>
		public bool CanNextDiff
		{
			get { return _genericView.CanNextDiff; }
		}

		/// <summary>
		/// Goes to the next diff
		/// </summary>
		/// <remarks>Call <see cref="CanNextDiff"/> first, to see whether the call succeeds.</remarks>
		public void NextDiff()
		{
			_genericView.NextDiff();
		}

		/// <summary>
		/// Gets wether there is a previous diff
		/// </summary>
		public bool CanPreviousDiff
		{
			get
			{
				return _genericView.CanPreviousDiff;
			}
		}

		/// <summary>
		/// Selects the previous diff
		/// </summary>
		public void PreviousDiff()
		{
			_genericView.PreviousDiff();
		}

		/// <summary>
		/// Gets wether accepting a block is possible
		/// </summary>
		public bool CanAcceptBlock
		{
			get
			{
				return _genericView.CanAcceptBlock;
			}
		}

		/// <summary>
		/// Accepts the currently selected block
		/// </summary>
		public void AcceptBlock()
		{
			_genericView.AcceptBlock();
		}

		/// <summary>
		/// Emulates a SelectAll/SelectVisualElem sequence triggering SelectionChanged events as few as neccessary.
		/// </summary>
		/// <remarks>
		/// Call this to avoid selecting VisualElems in edLeft as well as in edRight. This implementation will delay
		/// triggering of SelectionChanged events and deselect in edRight before.
		/// </remarks>
		/// <param name="elemToSelect">the VisualElem to be selected after deselecting all</param>
		private void SelectElementOptimized(VisualEditor ed, IVisualElem elemToSelect, IVisualElem[] currentSelection)
		{
			// Only clears and reselects when the selection really changes, e.g. one selected
			// element equal to elemToSelect leaves the editor untouched and raises no
			// SelectionChanged.
			if (currentSelection.Length > 1 || (currentSelection.Length == 1 && elemToSelect != null && currentSelection[0] != elemToSelect) || (currentSelection.Length == 0 && elemToSelect != null))
			{
				ed.SelectAll(false);
				if (elemToSelect != null)
				{
					ed.SelectVisualElem(elemToSelect);
				}
			}
		}

		/// <summary>
		/// Gets wether accepting a single marker is possible
		/// </summary>
		public bool CanAcceptSingle
		{
			// This getter has a side effect: it syncs both editors' selections to the elements
			// behind the selected diff nodes before answering.
			get
			{
				IVisualElem selectedLeft = null;
				IVisualElem selectedRight = null;
				foreach (IDiffGenericNodePair pair in this.SelectedNodes)
				{
					if (pair.Left != null)
					{
						VisualElemDiffNode leftNode = this.FindVisualElemDiffNode(pair.Left, true);
						if (leftNode != null)
						{
							// With several selected pairs, the last one that resolves to an
							// element wins.
							selectedLeft = leftNode.VisualElem;
						}
					}
					if (pair.Right != null)
					{
						VisualElemDiffNode rightNode = this.FindVisualElemDiffNode(pair.Right, false);
						if (rightNode != null)
						{
							selectedRight = rightNode.VisualElem;
						}
					}
				}
				this.SelectElementOptimized((VisualEditor)this._edLeft.VisualEditor, selectedLeft, ((VisualEditor)this._edLeft.VisualEditor).CurrentVisualElemList.SelectedElements);
				this.SelectElementOptimized((VisualEditor)this._edRight.VisualEditor, selectedRight, ((VisualEditor)this._edRight.VisualEditor).CurrentVisualElemList.SelectedElements);

				return _genericView.CanAcceptSingle;
			}
		}

		protected Dictionary<IDiffGenericNode, bool> _additionalAcceptedNodesRight = new Dictionary<IDiffGenericNode, bool>();

		/// <summary>
		/// Walks up the parent pairs on the given side until a VisualElemDiffNode is found; returns
		/// null when a side is missing or the root is reached.
		/// </summary>
		private VisualElemDiffNode FindVisualElemDiffNode(IDiffGenericNode node, bool bLeft)
		{
			if (node is VisualElemDiffNode)
			{
				return node as VisualElemDiffNode;
			}
			else
			{
				IDiffGenericNodePair parentNode = this.GetParentNode(node);
				if (parentNode != null)
				{
					IDiffGenericNode genericParentNode = null;
					if (bLeft)
					{
						genericParentNode = parentNode.Left;
					}
					else
					{
						genericParentNode = parentNode.Right;
					}
					if (genericParentNode != null)
					{
						return this.FindVisualElemDiffNode(genericParentNode, bLeft);
					}
				}
				return null;
			}
		}


		/// <summary>
		/// Accepts the current single maker
		/// </summary>
		public void AcceptSingle()
		{
			foreach (IDiffGenericNodePair pair in this.SelectedNodes)
			{
				IDiffGenericNode leftVariableOnly = null;
				if (pair.Left != null)
				{
					if (pair.Left is IDiffVisualNodeWithSimpleValue || pair.Left is ValueDiffNode)
					{
						leftVariableOnly = pair.Left;
					}
				}
				if (pair.Right != null)
				{
					if (pair.Right is IDiffVisualNodeWithSimpleValue || pair.Right is ValueDiffNode)
					{
						bool accepted = false;
						// First acceptance stores true; later ones flip the stored value.
						if (_additionalAcceptedNodesRight.TryGetValue(pair.Right, out accepted))
						{
							_additionalAcceptedNodesRight[pair.Right] = !accepted;
						}
						else
						{
 							_additionalAcceptedNodesRight.Add(pair.Right, true);
						}
						accepted = _additionalAcceptedNodesRight[pair.Right];
						if (accepted)
						{
							// When accepted, the right value is written into the left object; when
							// reverted, the left node's own value is written back.
							VisualDiffUtilities.AssignModifications(pair.Right, _edLeft.VisualEditor.CurrentVisualObject, true);
						}
						else if (leftVariableOnly != null)
						{
							VisualDiffUtilities.AssignModifications(leftVariableOnly, _edLeft.VisualEditor.CurrentVisualObject, true);
						}
						IDiffGenericNodePair parentNode = this.GetParentNode(pair);
						// If the selected pair has no left node, the nearest ancestor with a left
						// node is used to decide whether the left editor needs a refresh.
						while (leftVariableOnly == null && parentNode != null)
						{
							leftVariableOnly = parentNode.Left;
							parentNode = this.GetParentNode(parentNode);
						}
						if (leftVariableOnly != null)
						{
							if (this.FindVisualElemDiffNode(leftVariableOnly, false) != null || leftVariableOnly is ValueDiffNode)
							{
								this._edLeft.VisualEditor.OnVisualElementChanged(null, null);
							}
						}
					}
				}

				VisualElemDiffNode nodeToInsert = null;
				bool oneSideIsNull = false;
				// Element present only on the left: accepting the right side means deleting it,
				// hence the inversion of doInsert below.
				if (pair.Left != null && pair.Right == null && pair.Left is VisualElemDiffNode)
				{
					nodeToInsert = pair.Left as VisualElemDiffNode;
					oneSideIsNull = true;
				}
				else if (pair.Right != null && pair.Left == null && pair.Right is VisualElemDiffNode)
				{
					nodeToInsert = pair.Right as VisualElemDiffNode;
				}
				if (nodeToInsert != null)
				{
					bool accepted = false;
					if (_additionalAcceptedNodesRight.TryGetValue(nodeToInsert, out accepted))
					{
						_additionalAcceptedNodesRight[nodeToInsert] = !accepted;
					}
					else
					{
						_additionalAcceptedNodesRight.Add(nodeToInsert, true);
					}

					accepted = _additionalAcceptedNodesRight[nodeToInsert];
					IDiffGenericNodePair parentPair = this.GetParentNode(pair);
					// Assumes the parent pair exists and its left side is a
					// VisualElemListDiffNode; otherwise the calls below throw.
					VisualElemListDiffNode visualListNode = parentPair.Left as VisualElemListDiffNode;

					List<IDiffGenericListMemberNode> listToTransferCurrent = new List<IDiffGenericListMemberNode>();
					bool doInsert = accepted;
					if (oneSideIsNull)
					{
						doInsert = !doInsert;
					}
					if (oneSideIsNull && parentPair.Left is VisualElemListDiffNode)
					{
						listToTransferCurrent.Add((IDiffGenericListMemberNode)pair.Left);
					}
					else if (!oneSideIsNull && parentPair.Right is VisualElemListDiffNode)
					{
						listToTransferCurrent.Add((IDiffGenericListMemberNode)pair.Right);
					}
					if (doInsert)
					{
						visualListNode.InsertAndDeleteFromList(_edLeft.VisualEditor.CurrentVisualObject, listToTransferCurrent, null);
					}
					else
					{
						visualListNode.InsertAndDeleteFromList(_edLeft.VisualEditor.CurrentVisualObject, null, listToTransferCurrent);
					}

					this._edLeft.VisualEditor.OnVisualElementChanged(null, null);
				}
			}
			// The generic view records the accept state after the visual object itself has been
			// updated.
			_genericView.AcceptSingle();
		}

		/// <summary>
		/// Gets wether accepting properties is possible
		/// </summary>
		public bool CanAcceptProperties
		{
			get
			{
				return _genericView.CanAcceptProperties;
			}
		}

		/// <summary>
		/// Accepts the properties of the diff engine
		/// </summary>
		public void AcceptProperties()
		{
			_genericView.AcceptProperties();
		}

		/// <summary>
		/// Gets if changes can be opposed
		/// </summary>
		public bool CanOpposeChanges
		{
			get
			{
				return _genericView.CanOpposeChanges;
			}
		}

		public string LeftLabel
		{
			get { return _genericView.LeftLabel; }
		}

		public string RightLabel
		{
			get { return _genericView.RightLabel; }
		}

		public bool CanHandleIgnoreWhitespace
		{
			get { return _genericView.CanHandleIgnoreWhitespace; }
		}

		public bool CanHandleIgnoreComments
		{
			get { return _genericView.CanHandleIgnoreComments; }
		}

		public bool CanHandleIgnoreProperties
		{
			get { return _genericView.CanHandleIgnoreProperties; }
		}

		public int AdditionsCount
		{
			get { return _genericView.AdditionsCount; }
		}

		public int DeletionsCount
		{
			get { return _genericView.DeletionsCount; }
		}

		public int ChangesCount
		{
			get { return _genericView.ChangesCount; }
		}

		public bool IsDirty()
		{
			return _genericView.IsDirty();
		}
		#endregion IDiffViewer Members
	}
}
