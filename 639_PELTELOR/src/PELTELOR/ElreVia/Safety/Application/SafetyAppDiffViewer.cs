/*
 * A WinForms control that compares two safety application objects, each named by a project handle
 * and an object GUID. It shows their pin data in two panels: name, revision, CRC and last-change
 * value. Below that, a table lists per-object compare entries. Initialize stores the handles and
 * labels, and UpdateContents must run after it. UpdateContents reads both objects and gets the
 * compare entries and the shared _pinCompareEntry from EditorPinUtil. It then fills the pin
 * labels, recounts changes and refills the table model. Paint handlers and printing later read
 * that state. All the diff-navigation and accept commands report false and do nothing.
 */
namespace PELTELOR.ElreVia.Safety.Application
{
	#region Using directives

	using System;
	using System.ComponentModel;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Commands;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.SafetyEditor;
	using PELTELOR.ElreVia.ProjectCompare;
	using PELTELOR.ElreVia.SafetyEditor.PinUtil;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Utilities;

	#endregion

	/// <summary>
	/// Implementation of the embedded diff viewer for safety application objects
	/// </summary>
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/sil3_comparison_editor.htm")]
	public class SafetyAppDiffViewer : UserControl, IEmbeddedDiffViewer, IPrintableObject
	{
		#region Private Members
		/// <summary>
		/// Set only by Initialize and read by UpdateContents and the printing code, so Initialize
		/// has to be called before either is used.
		/// </summary>
		int _nLeftProjectHandle;
		Guid _leftObjectGuid;
		int _nRightProjectHandle;
		Guid _rightObjectGuid;
		string _stLeftLabel;
		string _stRightLabel;

		/// <summary>
		/// Recomputed from scratch by UpdateChangeCounts on every UpdateContents. They stay zero
		/// until the first call.
		/// </summary>
		int _nChangesCount;
		int _nDeletionsCount;
		int _nAdditionsCount;

		/// <summary>
		/// A fresh model is created and assigned to the view on every UpdateContents, so rows from
		/// an earlier comparison are dropped.
		/// </summary>
		private SafetyAppObjectTableModel _objectTableModel;
		/// <summary>
		/// Filled as an out value by EditorPinUtil.GetPinCompareContent, or set to null when that
		/// call throws ArgumentException. Null means no pin comparison: UpdatePinInfo counts it as
		/// one change and the paint handlers draw no frames.
		/// </summary>
		private IPinCompareEntry _pinCompareEntry;
		#endregion // Private Members

		#region constructor
		/// <summary>
		/// constructor
		/// </summary>
		public SafetyAppDiffViewer()
		{
			this.InitializeComponent();
			// Must follow InitializeComponent, which sets the table's BackColor to
			// SystemColors.Window; this overrides it.
			_objectTableView.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorLight;
			return;
		}
		#endregion // constructor

		#region public methods

		/// <summary>
		/// Initialize the newly created diff viewer
		/// </summary>
		internal void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, string stLeftLabel, string stRightLabel)
		{
			_nLeftProjectHandle = nLeftProjectHandle;
			_leftObjectGuid = leftObjectGuid;
			_nRightProjectHandle = nRightProjectHandle;
			_rightObjectGuid = rightObjectGuid;
			_stLeftLabel = stLeftLabel;
			_stRightLabel = stRightLabel;
		}

		/// <summary>
		/// Handle the size changed event
		/// allow shrinking the control's width
		/// </summary>
		private void OnSizeChanged(object sender, EventArgs e)
		{
			// Both panels use the left panel's Left offset as the margin. Example with Width 600
			// and Left 6: each panel is (600 - 18) / 2 = 291 wide, and the right panel starts at
			// 291 + 6 = 297 + 6 = 303. That leaves a 6-pixel gap on the outside edges and between
			// the panels. Integer division drops an odd pixel.
			_panelLeftPin.Width = (this.Width - (3 * _panelLeftPin.Left)) / 2;
			_panelRightPin.Width = (this.Width - (3 * _panelLeftPin.Left)) / 2;
			_panelRightPin.Left = _panelLeftPin.Right + _panelLeftPin.Left;
			AdjustObjectColumns();
		}

		/// <summary>
		/// adjust the object column widths
		/// </summary>
		internal void AdjustObjectColumns()
		{
			// Skips when the view has no columns. Otherwise it expects at least eight, indices 0
			// to 7, and gives column 2 whatever width is left over.
			if (_objectTableView.Columns.Count > 0)
			{
				_objectTableView.Columns[0].Width = CELL_WIDTH_SMALL;
				_objectTableView.Columns[1].Width = CELL_WIDTH_SMALL;
				_objectTableView.Columns[3].Width = CELL_WIDTH_LARGE;
				_objectTableView.Columns[4].Width = CELL_WIDTH_MEDIUM;
				_objectTableView.Columns[5].Width = CELL_WIDTH_MEDIUM;
				_objectTableView.Columns[6].Width = CELL_WIDTH_MEDIUM;
				_objectTableView.Columns[7].Width = CELL_WIDTH_MEDIUM;
				// Example: with a view width of 900, the result is 900 -
				// (40+40+150+150+100+100+100+100) = 120, which is below 150, so column 2 gets 150.
				// With a width of 1200, column 2 gets 420.
				int nColumn2Width = _objectTableView.Width - (CELL_WIDTH_SMALL + CELL_WIDTH_SMALL + CELL_WIDTH_LARGE + CELL_WIDTH_LARGE + CELL_WIDTH_MEDIUM + CELL_WIDTH_MEDIUM + CELL_WIDTH_MEDIUM + CELL_WIDTH_MEDIUM);
				if (CELL_WIDTH_LARGE <= nColumn2Width)
				{
					_objectTableView.Columns[2].Width = nColumn2Width;
				}
				else
				{
					_objectTableView.Columns[2].Width = CELL_WIDTH_LARGE;
				}
			}
			return;
		}

		/// <summary>
		/// merge and sort the pinned entries of the left and the right project
		/// </summary>
		/// <param name="appLeft"></param>
		/// <param name="appRight"></param>
		private SafetyAppObjectTableNode[] MergePinnedEntries(SafetyApplicationObject appLeft, SafetyApplicationObject appRight)
		{
			// The left/right merge itself happens in EditorPinUtil, which compares the two pin
			// codes. This method only wraps each returned entry in a table node and sorts the
			// nodes.
			List<SafetyAppObjectTableNode> _combinedList = new List<SafetyAppObjectTableNode>();
			List<IObjectCompareEntry> _pinCompareContent = new List<IObjectCompareEntry>();

			try
			{
				// Also assigns _pinCompareEntry as a side effect, which UpdatePinInfo and the
				// paint handlers depend on.
				_pinCompareContent = EditorPinUtil.GetPinCompareContent(appLeft.PinCode, appRight.PinCode, out _pinCompareEntry);
			}
			catch (ArgumentException)
			{
				// On ArgumentException, all child controls are removed from this viewer and an
				// error message is shown. The content list stays empty, so an empty array is
				// returned.
				_pinCompareEntry = null;
				this.Controls.Clear();
				IMessageService _messageService = APEnvironment.Engine.MessageService;
				_messageService.Error(StringsSafety.InternalErrorInPinningCode);
			}
			foreach (IObjectCompareEntry _objectEntry in _pinCompareContent)
			{
				SafetyAppObjectTableNode _newNode = new SafetyAppObjectTableNode(_objectEntry);
				_combinedList.Add(_newNode);
			}
			// Rows appear in the view in the order ObjectTableNodeComparer gives.
			_combinedList.Sort(new ObjectTableNodeComparer());
			SafetyAppObjectTableNode[] _sortedList = _combinedList.ToArray();
			return (_sortedList);
		}

		/// <summary>
		///  update the summary counts
		/// </summary>
		/// <param name="combinedList"></param>
		/// <param name="nPinInfoChanges"></param>
		private void UpdateChangeCounts(SafetyAppObjectTableNode[] combinedList, int nPinInfoChanges)
		{
			// The change count starts from the pin-info changes. Each node adds one per changed
			// field among name, type, domain, version and CRC, so up to five per node. Example: 2
			// pin changes, one node with a changed version and CRC, and one added node give
			// changes 4 and additions 1.
			_nChangesCount = nPinInfoChanges;
			_nAdditionsCount = 0;
			_nDeletionsCount = 0;
			
			foreach (SafetyAppObjectTableNode node in combinedList)
			{
				// Additions and deletions are judged only from the Name field's flag.
				if (ChangeFlags.Deleted == node.CompareEntry.Name.Changed)
				{
					_nDeletionsCount++;
				}
				if (ChangeFlags.Added == node.CompareEntry.Name.Changed)
				{
					_nAdditionsCount++;
				}
				if (ChangeFlags.Changed == node.CompareEntry.Name.Changed)
				{
					_nChangesCount++;
				}
				if (ChangeFlags.Changed == node.CompareEntry.Type.Changed)
				{
					_nChangesCount++;
				}
				if (ChangeFlags.Changed == node.CompareEntry.Domain.Changed)
				{
					_nChangesCount++;
				}
				if (ChangeFlags.Changed == node.CompareEntry.Version.Changed)
				{
					_nChangesCount++;
				}
				if (ChangeFlags.Changed == node.CompareEntry.ContentCrc.Changed)
				{
					_nChangesCount++;
				}
			}
			return;
		}

		/// <summary>
		/// update the pin information
		/// </summary>
		/// <param name="appLeft"></param>
		/// <param name="appRight"></param>
		/// <returns>Number of changes in Pin Info</returns>
		private int UpdatePinInfo(SafetyApplicationObject appLeft, SafetyApplicationObject appRight)
		{
			// Starts at 1 when there is no pin compare entry, so a missing pin comparison counts
			// as one change. Otherwise it starts at 0 and adds one per changed field among name,
			// revision, CRC and last-change value, up to 4.
			int _changes = (null != _pinCompareEntry) ? 0 : 1;
			// When the entry is null, the labels keep their previous text: designer defaults or
			// values from an earlier call.
			if (null != _pinCompareEntry)
			{
				// Left values come from each field's Content, cast to string. Right values come
				// from the matching Base strings.
				_labelValuePinNameLeft.Text = (string)_pinCompareEntry.Name.Content;
				_labelValuePinRevLeft.Text = (string)_pinCompareEntry.Revision.Content;
				_labelValuePinCrcLeft.Text = (string)_pinCompareEntry.Crc.Content;
				_labelValueDTLeft.Text = (string)_pinCompareEntry.ValueLastChange.Content;

				_labelValuePinNameRight.Text = _pinCompareEntry.NameBase;
				_labelValuePinRevRight.Text = _pinCompareEntry.RevisionBase;
				_labelValuePinCrcRight.Text = _pinCompareEntry.CrcBase;
				_labelValueDTRight.Text = _pinCompareEntry.ValueLastChangeBase;

				if (ChangeFlags.Changed == _pinCompareEntry.Name.Changed)
				{
					_changes++;
				}
				if (ChangeFlags.Changed == _pinCompareEntry.Revision.Changed)
				{
					_changes++;
				}
				if (ChangeFlags.Changed == _pinCompareEntry.Crc.Changed)
				{
					_changes++;
				}
				if (ChangeFlags.Changed == _pinCompareEntry.ValueLastChange.Changed)
				{
					_changes++;
				}
			}
			return (_changes);
		}
		#endregion // public methods

		#region eventhandling

		/// <summary>
		/// inflate the clipping rectangle by one pixel to ensure drawing of the complete border
		/// </summary>
		/// <param name="clipRect"></param>
		/// <returns>adjusted rectangle</returns>
		private Rectangle AdjustClippingRect(Rectangle clipRect)
		{
			// Despite the summary, this shrinks the rectangle by one pixel in width and height.
			// DrawRectangle covers X through X+Width, so the unshrunk right and bottom edges would
			// fall outside the clip.
			Rectangle _clipRectangle = new Rectangle()
			{
				X = clipRect.X,
				Y = clipRect.Y,
				Width = clipRect.Width - 1,
				Height = clipRect.Height - 1
			};
			return (_clipRectangle);
		}

		/// <summary>
		/// Frames the left pin-name label with a 5-pixel pen when the name differs. The frame
		/// follows e.ClipRectangle, so a partial repaint frames only the invalidated area.
		/// </summary>
		[SuppressMessage("AP.Naming", "MethodName")]
		private void _labelValuePinNameLeft_Paint(object sender, PaintEventArgs e)
		{
			if ((null != _pinCompareEntry) && (ChangeFlags.Changed == _pinCompareEntry.Name.Changed))
			{
				Pen _changedPen = new Pen(APEnvironment.SafetyColors.Colors.SafetyColorEditChanged, 5);
				e.Graphics.DrawRectangle(_changedPen, AdjustClippingRect(e.ClipRectangle));
			}
			return;
		}

		/// <summary>
		/// Same framing as the name label, keyed on the revision flag.
		/// </summary>
		[SuppressMessage("AP.Naming", "MethodName")]
		private void _labelValuePinRevLeft_Paint(object sender, PaintEventArgs e)
		{
			if ((null != _pinCompareEntry) && (ChangeFlags.Changed == _pinCompareEntry.Revision.Changed))
			{
				Pen _changedPen = new Pen(APEnvironment.SafetyColors.Colors.SafetyColorEditChanged, 5);
				e.Graphics.DrawRectangle(_changedPen, AdjustClippingRect(e.ClipRectangle));
			}
			return;
		}

		/// <summary>
		/// Same framing, keyed on the CRC flag.
		/// </summary>
		[SuppressMessage("AP.Naming", "MethodName")]
		private void _labelValuePinCrcLeft_Paint(object sender, PaintEventArgs e)
		{
			if ((null != _pinCompareEntry) && (ChangeFlags.Changed == _pinCompareEntry.Crc.Changed))
			{
				Pen _changedPen = new Pen(APEnvironment.SafetyColors.Colors.SafetyColorEditChanged, 5);
				e.Graphics.DrawRectangle(_changedPen, AdjustClippingRect(e.ClipRectangle));
			}
			return;
		}

		/// <summary>
		/// Same framing, keyed on the last-change flag. InitializeComponent attaches it to
		/// _labelValueDTLeft.
		/// </summary>
		[SuppressMessage("AP.Naming", "MethodName")]
		private void _labelValuePinDateLeft_Paint(object sender, PaintEventArgs e)
		{
			if ((null != _pinCompareEntry) && (ChangeFlags.Changed == _pinCompareEntry.ValueLastChange.Changed))
			{
				Pen _changedPen = new Pen(APEnvironment.SafetyColors.Colors.SafetyColorEditChanged, 5);
				e.Graphics.DrawRectangle(_changedPen, AdjustClippingRect(e.ClipRectangle));
			}
			return;
		}

		[SuppressMessage("AP.Naming", "MethodName")]
		private void _objectTableView_ColumnWidthChanged(object sender, EventArgs e)
		{
			// Keeps the three header labels in _tableLayoutPanel1 aligned over column groups 0–3,
			// 4–5 and 6–7 of the table.
			int nLeft = 0;
			int nMiddle = 0;
			int nRight = 0;

			if (0 < _objectTableView.Nodes.Count)
			{
				// With rows present, the first row's cell positions are used. nLeft is column 4's
				// X, and nMiddle is column 6's X minus that. nRight then works out to the end of
				// column 7 minus column 6's X.
				nLeft = _objectTableView.GetNodeAtRow(0).GetBounds(4, CellBoundsPortion.Value).X;
				nMiddle = _objectTableView.GetNodeAtRow(0).GetBounds(6, CellBoundsPortion.Value).X - nLeft;
				Rectangle _lastColumnBounds = _objectTableView.GetNodeAtRow(0).GetBounds(7, CellBoundsPortion.Value);
				nRight = _lastColumnBounds.X + _lastColumnBounds.Width - nLeft - nMiddle;
			}
			else
			{
				// Without rows, the widths are summed instead. Example with widths 40, 40, 150,
				// 150, 100, 100, 100, 100: left 380, middle 200, right 200.
				for (int nColumn = 0; nColumn < 4; nColumn++)
				{
					nLeft = nLeft + _objectTableView.Columns[nColumn].Width;
				}
				for (int nColumn = 4; nColumn < 6; nColumn++)
				{
					nMiddle = nMiddle + _objectTableView.Columns[nColumn].Width;
				}
				for (int nColumn = 6; nColumn < 8; nColumn++)
				{
					nRight = nRight + _objectTableView.Columns[nColumn].Width;
				}
			}
			// The clamps keep the absolute column widths below from going negative.
			if (0 > nLeft)
			{
				nLeft = 0;
			}
			if (0 > nMiddle)
			{
				nMiddle = 0;
			}
			if (0 > nRight)
			{
				nRight = 0;
			}
			// Absolute sizing makes the layout panel use these pixel widths exactly. Each group
			// gets one extra pixel.
			_tableLayoutPanel1.ColumnStyles[0].SizeType = SizeType.Absolute;
			_tableLayoutPanel1.ColumnStyles[0].Width = nLeft + 1;
			_tableLayoutPanel1.ColumnStyles[1].SizeType = SizeType.Absolute;
			_tableLayoutPanel1.ColumnStyles[1].Width = nMiddle + 1;
			_tableLayoutPanel1.ColumnStyles[2].SizeType = SizeType.Absolute;
			_tableLayoutPanel1.ColumnStyles[2].Width = nRight + 1;

			return;
		}

		#endregion // eventhandling

		#region IEmbeddedDiffViewer Members

		/// <summary>
		/// update the contents of the diff viewer
		/// </summary>
		/// <param name="bOpposeChanges"></param>
		public void UpdateContents(bool bOpposeChanges)
		{
			// read the left object
			SafetyApplicationObject appLeft = APEnvironment.ObjectMgr.GetObjectToRead(_nLeftProjectHandle, _leftObjectGuid).Object as SafetyApplicationObject;
			// read the right object
			SafetyApplicationObject appRight = APEnvironment.ObjectMgr.GetObjectToRead(_nRightProjectHandle, _rightObjectGuid).Object as SafetyApplicationObject;

			// The model is assigned to the view before Refill, so the refill lands in the view
			// that is shown.
			_objectTableModel = new SafetyAppObjectTableModel();
			_objectTableView.Model = _objectTableModel;

			// Must run before UpdatePinInfo, because it sets _pinCompareEntry, which UpdatePinInfo
			// reads.
			SafetyAppObjectTableNode[] _combinedList = MergePinnedEntries(appLeft, appRight);
			int _nPinInfoChanges = UpdatePinInfo(appLeft, appRight);

			// Needs both the nodes and the pin-change total, so it comes after the two calls
			// above.
			UpdateChangeCounts(_combinedList, _nPinInfoChanges);
			_objectTableModel.Refill(_combinedList);
			// Run after the refill so widths are applied once the table has content.
			AdjustObjectColumns();
		}

		/// <summary>
		/// Commit or cancel
		/// </summary>
		/// <param name="bCommit"></param>
		public void Finish(bool bCommit)
		{
			/* The EmbeddedDiffViewer specification requires this method, but your implementation does not need it for anything. */
		}

		/// <summary>
		/// The control to use, typically 'this'
		/// </summary>
		public Control EmbeddedControl
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// The controls to show this viewers tabs for
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public Control[] Panes
		{
			get
			{
				return new Control[] { this };
			}
		}
		#endregion // IEmbeddedDiffViewer Members

		#region IEmbeddedDiffViewer commands

		/// <summary>
		/// support for "Next Change"-command
		/// </summary>
		public bool CanNextDiff
		{
			// Always false, matching the empty NextDiff. The other Can* properties in this region
			// follow the same pattern.
			get
			{
				return false;
			}
		}

		/// <summary>
		/// execute "Next Change"-command
		/// </summary>
		public void NextDiff()
		{
			/* The EmbeddedDiffViewer specification requires this method, but your implementation does not need it for anything. */
		}

		public bool CanPreviousDiff
		{
			get
			{
				return false;
			}
		}

		public void PreviousDiff()
		{
			/* The EmbeddedDiffViewer specification requires this method, but your implementation does not need it for anything. */
		}

		public bool CanAcceptBlock
		{
			get
			{
				return false;
			}
		}

		public void AcceptBlock()
		{
			/* The EmbeddedDiffViewer specification requires this method, but your implementation does not need it for anything. */
		}

		public bool CanAcceptSingle
		{
			get
			{
				return false;
			}
		}

		public void AcceptSingle()
		{
			/* The EmbeddedDiffViewer specification requires this method, but your implementation does not need it for anything. */
		}

		public bool CanAcceptProperties
		{
			get
			{
				return false;
			}
		}

		public void AcceptProperties()
		{
			/* The EmbeddedDiffViewer specification requires this method, but your implementation does not need it for anything. */
		}

		/// <summary>
		/// False, and UpdateContents ignores its bOpposeChanges argument.
		/// </summary>
		public bool CanOpposeChanges
		{
			get
			{
				return false;
			}
		}

		public string LeftLabel
		{
			get
			{
				return (_stLeftLabel);
			}
		}

		public string RightLabel
		{
			get
			{
				return (_stRightLabel);
			}
		}

		public bool CanHandleIgnoreWhitespace
		{
			get
			{
				return (false);
			}
		}

		public bool CanHandleIgnoreComments
		{
			get
			{
				return (false);
			}
		}

		public bool CanHandleIgnoreProperties
		{
			get
			{
				return (false);
			}
		}

		/// <summary>
		/// Number of added lines
		/// </summary>
		public int AdditionsCount
		{
			// Reflects the last UpdateContents, and is zero before the first one.
			get
			{
				return (_nAdditionsCount);
			}
		}

		/// <summary>
		/// Number of deleted lines
		/// </summary>
		public int DeletionsCount
		{
			get
			{
				return (_nDeletionsCount);
			}
		}

		/// <summary>
		/// Number of changed lines
		/// </summary>
		public int ChangesCount
		{
			get
			{
				return (_nChangesCount);
			}
		}

		/// <summary>
		/// Is the viewer dirty?
		/// </summary>
		public bool IsDirty()
		{
			// Always false; nothing in the viewer edits either object.
			return (false);
		}

		#endregion // IEmbeddedDiffViewer commands

		#region IPrintableObject Members

		/// <summary>
		/// Extract the filename from the path
		/// </summary>
		private string GetProjectFileName(int nProjectHandle)
		{
			IProject _project = APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle);
			// Returns an empty string when the handle resolves to no project or when
			// AuthFile.Exists reports no file at the project's path. Otherwise it returns what
			// LongPath.GetFileName gives for that path.
			string _path = (null != _project) ? ((AuthFile.Exists(_project.Path)) ? LongPath.GetFileName(_project.Path) : String.Empty) : String.Empty;
			return (_path);
		}

		/// <summary>
		/// Fetch the content of the object list for the print painter
		/// </summary>
		private List<List<string>> GetObjectListForPrinting()
		{
			List<List<string>> _tabularObjects = new List<List<string>>();

			// first append the table header
			List<string> _tableHeader = new List<string>();
			// Header texts are read from this control's resource file by key, not from the live
			// label controls. They sit at cells 1, 5 and 7 of a nine-cell row that matches the
			// nine cells of each entry row.
			System.ComponentModel.ComponentResourceManager _resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyAppDiffViewer));
			_tableHeader.Add(String.Empty);
			_tableHeader.Add(_resources.GetString("_labelTabObject.Text"));
			_tableHeader.Add(String.Empty);
			_tableHeader.Add(String.Empty);
			_tableHeader.Add(String.Empty);
			_tableHeader.Add(_resources.GetString("_labelTabLeftProject.Text"));
			_tableHeader.Add(String.Empty);
			_tableHeader.Add(_resources.GetString("_labelTabRightProject.Text"));
			_tableHeader.Add(String.Empty);
			_tabularObjects.Add(_tableHeader);

			// object columns captions
			List<string> _objectCaptions = new List<string>();
			_objectCaptions.Add(String.Empty);
			// Cells follow the entry-row order: marker, line, type, name, domain, version and CRC,
			// then the base version and base CRC.
			_objectCaptions.Add(StringsSafety.AppTableColumnLine);
			_objectCaptions.Add(StringsSafety.AppTableColumnType);
			_objectCaptions.Add(StringsSafety.AppTableColumnName);
			_objectCaptions.Add(StringsSafety.AppTableColumnDomain);
			_objectCaptions.Add(StringsSafety.AppTableColumnVersion);
			_objectCaptions.Add(StringsSafety.AppTableColumnContentCRC);
			_objectCaptions.Add(StringsSafety.AppTableColumnVersion);
			_objectCaptions.Add(StringsSafety.AppTableColumnContentCRC);
			_tabularObjects.Add(_objectCaptions);

			// now append all the table entries
			foreach (TreeTableViewNode node in _objectTableView.Nodes)
			{
				// Only top-level view nodes are visited, and nodes whose model is not a
				// SafetyAppObjectTableNode are skipped.
				ITreeTableNode modelNode = _objectTableView.GetModelNode(node);
				if (modelNode is SafetyAppObjectTableNode)
				{
					SafetyAppObjectTableNode modelNodeSC = (SafetyAppObjectTableNode)modelNode;
					string changeMarker = String.Empty;
					// Only a version or CRC difference sets the marker. Name, type and domain
					// changes leave it empty.
					if (modelNodeSC.Version != modelNodeSC.VersionBase || modelNodeSC.ContentCRC != modelNodeSC.ContentCRCBase)
					{
						changeMarker = "*"; // mark modified entries
					}
					List<string> _nextLine = new List<string>();
					_nextLine.Add(changeMarker);
					_nextLine.Add(modelNodeSC.Line.ToString());
					_nextLine.Add(modelNodeSC.Type);
					_nextLine.Add(modelNodeSC.ObjectName);
					_nextLine.Add(modelNodeSC.Domain);
					_nextLine.Add(modelNodeSC.Version);
					_nextLine.Add(modelNodeSC.ContentCRC);
					_nextLine.Add(modelNodeSC.VersionBase);
					_nextLine.Add(modelNodeSC.ContentCRCBase);
					// Appends every row that MultiLineTableEntry.ConvertTo produces for these nine
					// cells, given CELL_WIDTH_SMALL.
					_tabularObjects.AddRange(MultiLineTableEntry.ConvertTo(_nextLine, CELL_WIDTH_SMALL));
				}
			}
			return _tabularObjects;
		}

		/// <summary>
		/// Create a print painter
		/// </summary>
		public IPrintPainter CreatePrintPainter(bool bSelectionOnly)
		{
			// Builds seven four-cell rows: titles, project file names, a blank spacer row, then
			// caption/value pairs for pin name, revision, CRC and last change. The values come
			// from the label texts set by the last UpdateContents.
			List<List<string>> _pinCodeContent = new List<List<string>>();
			_pinCodeContent.Add(new List<string>(new string[] { StringsSafety.DiffCurrentProject, string.Empty, StringsSafety.DiffCompareToProject, string.Empty }));
			_pinCodeContent.Add(new List<string>(new string[] { GetProjectFileName(_nLeftProjectHandle), string.Empty, GetProjectFileName(_nRightProjectHandle), string.Empty }));
			_pinCodeContent.Add(new List<string>(new string[] { string.Empty, string.Empty, string.Empty, string.Empty }));
			_pinCodeContent.Add(new List<string>(new string[] { _labelPinNameLeft.Text, _labelValuePinNameLeft.Text, _labelPinNameRight.Text, _labelValuePinNameRight.Text }));
			_pinCodeContent.Add(new List<string>(new string[] { _labelPinRevLeft.Text, _labelValuePinRevLeft.Text, _labelPinRevRight.Text, _labelValuePinRevRight.Text }));
			_pinCodeContent.Add(new List<string>(new string[] { _labelPinCrcLeft.Text, _labelValuePinCrcLeft.Text, _labelPinCrcRight.Text, _labelValuePinCrcRight.Text }));
			_pinCodeContent.Add(new List<string>(new string[] { _labelLeftDT.Text, _labelValueDTLeft.Text, _labelRightDT.Text, _labelValueDTRight.Text }));

			// The painter receives both tables together with the control's font.
			IPrintPainter _printPainter = new AppDiffPrintPainter(_pinCodeContent, GetObjectListForPrinting(), this.Font);
			return (_printPainter);
		}

		/// <summary>
		/// Allow selection of objects for pinning
		/// </summary>
		public bool AllowSelection()
		{
			return (false);
		}

		/// <summary>
		/// Returns the title of the UserControl since the diff viewer has no caption
		/// adding scrap tabs to the dif view is not supported as well
		/// </summary>
		public string Caption
		{
			// Always empty.
			get { return (string.Empty); }
		}

		#endregion /* IPrintableObject Members */

		#region Implementation

		[SuppressMessage("AP.Naming", "MethodName")]
		private void _printViewButton_Click(object sender, EventArgs e)
		{
			// Runs the print-preview command by casting the engine's command manager to
			// ICommandManager2. Any exception, including a failed cast, is caught, and the click
			// then has no effect.
			try
			{
				((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(GUID_PRINTVIEW, new string[0]);
				return;
			}
			catch (Exception)
			{
				return;
			}
		}

		/// <summary>
		/// Release allocated resources
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; base.Dispose handles the child
			// controls.
			if (disposing && (null != components))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyAppDiffViewer));
			_panelLeftPin = new System.Windows.Forms.Panel();
			_labelValueDTLeft = new System.Windows.Forms.Label();
			_labelLeftDT = new System.Windows.Forms.Label();
			_labelValuePinCrcLeft = new System.Windows.Forms.Label();
			_labelValuePinRevLeft = new System.Windows.Forms.Label();
			_labelValuePinNameLeft = new System.Windows.Forms.Label();
			_labelPinCrcLeft = new System.Windows.Forms.Label();
			_labelPinRevLeft = new System.Windows.Forms.Label();
			_labelPinNameLeft = new System.Windows.Forms.Label();
			_panelRightPin = new System.Windows.Forms.Panel();
			_labelValueDTRight = new System.Windows.Forms.Label();
			_labelRightDT = new System.Windows.Forms.Label();
			_labelValuePinCrcRight = new System.Windows.Forms.Label();
			_labelValuePinRevRight = new System.Windows.Forms.Label();
			_labelValuePinNameRight = new System.Windows.Forms.Label();
			_labelPinCrcRight = new System.Windows.Forms.Label();
			_labelPinRevRight = new System.Windows.Forms.Label();
			_labelPinNameRight = new System.Windows.Forms.Label();
			_tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			_labelTabObject = new System.Windows.Forms.Label();
			_labelTabLeftProject = new System.Windows.Forms.Label();
			_labelTabRightProject = new System.Windows.Forms.Label();
			_objectTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			_printViewButton = new System.Windows.Forms.Button();
			_panelLeftPin.SuspendLayout();
			_panelRightPin.SuspendLayout();
			_tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _panelLeftPin
			// 
			_panelLeftPin.Controls.Add(_labelValueDTLeft);
			_panelLeftPin.Controls.Add(_labelLeftDT);
			_panelLeftPin.Controls.Add(_labelValuePinCrcLeft);
			_panelLeftPin.Controls.Add(_labelValuePinRevLeft);
			_panelLeftPin.Controls.Add(_labelValuePinNameLeft);
			_panelLeftPin.Controls.Add(_labelPinCrcLeft);
			_panelLeftPin.Controls.Add(_labelPinRevLeft);
			_panelLeftPin.Controls.Add(_labelPinNameLeft);
			resources.ApplyResources(_panelLeftPin, "_panelLeftPin");
			_panelLeftPin.Name = "_panelLeftPin";
			// 
			// _labelValueDTLeft
			// 
			resources.ApplyResources(_labelValueDTLeft, "_labelValueDTLeft");
			_labelValueDTLeft.Name = "_labelValueDTLeft";
			_labelValueDTLeft.Paint += new System.Windows.Forms.PaintEventHandler(_labelValuePinDateLeft_Paint);
			// 
			// _labelLeftDT
			// 
			resources.ApplyResources(_labelLeftDT, "_labelLeftDT");
			_labelLeftDT.Name = "_labelLeftDT";
			// 
			// _labelValuePinCrcLeft
			// 
			resources.ApplyResources(_labelValuePinCrcLeft, "_labelValuePinCrcLeft");
			_labelValuePinCrcLeft.Name = "_labelValuePinCrcLeft";
			_labelValuePinCrcLeft.Paint += new System.Windows.Forms.PaintEventHandler(_labelValuePinCrcLeft_Paint);
			// 
			// _labelValuePinRevLeft
			// 
			resources.ApplyResources(_labelValuePinRevLeft, "_labelValuePinRevLeft");
			_labelValuePinRevLeft.Name = "_labelValuePinRevLeft";
			_labelValuePinRevLeft.Paint += new System.Windows.Forms.PaintEventHandler(_labelValuePinRevLeft_Paint);
			// 
			// _labelValuePinNameLeft
			// 
			resources.ApplyResources(_labelValuePinNameLeft, "_labelValuePinNameLeft");
			_labelValuePinNameLeft.Name = "_labelValuePinNameLeft";
			_labelValuePinNameLeft.Paint += new System.Windows.Forms.PaintEventHandler(_labelValuePinNameLeft_Paint);
			// 
			// _labelPinCrcLeft
			// 
			resources.ApplyResources(_labelPinCrcLeft, "_labelPinCrcLeft");
			_labelPinCrcLeft.Name = "_labelPinCrcLeft";
			// 
			// _labelPinRevLeft
			// 
			resources.ApplyResources(_labelPinRevLeft, "_labelPinRevLeft");
			_labelPinRevLeft.Name = "_labelPinRevLeft";
			// 
			// _labelPinNameLeft
			// 
			resources.ApplyResources(_labelPinNameLeft, "_labelPinNameLeft");
			_labelPinNameLeft.Name = "_labelPinNameLeft";
			// 
			// _panelRightPin
			// 
			_panelRightPin.Controls.Add(_labelValueDTRight);
			_panelRightPin.Controls.Add(_labelRightDT);
			_panelRightPin.Controls.Add(_labelValuePinCrcRight);
			_panelRightPin.Controls.Add(_labelValuePinRevRight);
			_panelRightPin.Controls.Add(_labelValuePinNameRight);
			_panelRightPin.Controls.Add(_labelPinCrcRight);
			_panelRightPin.Controls.Add(_labelPinRevRight);
			_panelRightPin.Controls.Add(_labelPinNameRight);
			resources.ApplyResources(_panelRightPin, "_panelRightPin");
			_panelRightPin.Name = "_panelRightPin";
			// 
			// _labelValueDTRight
			// 
			resources.ApplyResources(_labelValueDTRight, "_labelValueDTRight");
			_labelValueDTRight.Name = "_labelValueDTRight";
			// 
			// _labelRightDT
			// 
			resources.ApplyResources(_labelRightDT, "_labelRightDT");
			_labelRightDT.Name = "_labelRightDT";
			// 
			// _labelValuePinCrcRight
			// 
			resources.ApplyResources(_labelValuePinCrcRight, "_labelValuePinCrcRight");
			_labelValuePinCrcRight.Name = "_labelValuePinCrcRight";
			// 
			// _labelValuePinRevRight
			// 
			resources.ApplyResources(_labelValuePinRevRight, "_labelValuePinRevRight");
			_labelValuePinRevRight.Name = "_labelValuePinRevRight";
			// 
			// _labelValuePinNameRight
			// 
			resources.ApplyResources(_labelValuePinNameRight, "_labelValuePinNameRight");
			_labelValuePinNameRight.Name = "_labelValuePinNameRight";
			// 
			// _labelPinCrcRight
			// 
			resources.ApplyResources(_labelPinCrcRight, "_labelPinCrcRight");
			_labelPinCrcRight.Name = "_labelPinCrcRight";
			// 
			// _labelPinRevRight
			// 
			resources.ApplyResources(_labelPinRevRight, "_labelPinRevRight");
			_labelPinRevRight.Name = "_labelPinRevRight";
			// 
			// _labelPinNameRight
			// 
			resources.ApplyResources(_labelPinNameRight, "_labelPinNameRight");
			_labelPinNameRight.Name = "_labelPinNameRight";
			// 
			// _tableLayoutPanel1
			// 
			resources.ApplyResources(_tableLayoutPanel1, "_tableLayoutPanel1");
			_tableLayoutPanel1.Controls.Add(_labelTabObject, 0, 0);
			_tableLayoutPanel1.Controls.Add(_labelTabLeftProject, 1, 0);
			_tableLayoutPanel1.Controls.Add(_labelTabRightProject, 2, 0);
			_tableLayoutPanel1.Name = "_tableLayoutPanel1";
			// 
			// _labelTabObject
			// 
			_labelTabObject.BackColor = System.Drawing.SystemColors.WindowFrame;
			_labelTabObject.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(_labelTabObject, "_labelTabObject");
			_labelTabObject.ForeColor = System.Drawing.SystemColors.HighlightText;
			_labelTabObject.Name = "_labelTabObject";
			// 
			// _labelTabLeftProject
			// 
			_labelTabLeftProject.BackColor = System.Drawing.SystemColors.WindowFrame;
			_labelTabLeftProject.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(_labelTabLeftProject, "_labelTabLeftProject");
			_labelTabLeftProject.ForeColor = System.Drawing.SystemColors.HighlightText;
			_labelTabLeftProject.Name = "_labelTabLeftProject";
			// 
			// _labelTabRightProject
			// 
			_labelTabRightProject.BackColor = System.Drawing.SystemColors.WindowFrame;
			_labelTabRightProject.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			resources.ApplyResources(_labelTabRightProject, "_labelTabRightProject");
			_labelTabRightProject.ForeColor = System.Drawing.SystemColors.HighlightText;
			_labelTabRightProject.Name = "_labelTabRightProject";
			// 
			// _objectTableView
			// 
			resources.ApplyResources(_objectTableView, "_objectTableView");
			_objectTableView.BackColor = System.Drawing.SystemColors.Window;
			_objectTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			_objectTableView.DoNotShrinkColumnsAutomatically = false;
			_objectTableView.GridLines = true;
			_objectTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			_objectTableView.HideSelection = true;
			_objectTableView.ImmediateEdit = false;
			_objectTableView.Indent = 20;
			_objectTableView.KeepColumnWidthsAdjusted = false;
			_objectTableView.Model = null;
			_objectTableView.MultiSelect = false;
			_objectTableView.Name = "_objectTableView";
			_objectTableView.OpenEditOnDblClk = false;
			_objectTableView.ReadOnly = false;
			_objectTableView.Scrollable = true;
			_objectTableView.ShowLines = false;
			_objectTableView.ShowPlusMinus = false;
			_objectTableView.ShowRootLines = false;
			_objectTableView.SmallImageList = null;
			_objectTableView.ColumnWidthChanged += new System.EventHandler(_objectTableView_ColumnWidthChanged);
			// 
			// _printViewButton
			// 
			resources.ApplyResources(_printViewButton, "_printViewButton");
			_printViewButton.Name = "_printViewButton";
			_printViewButton.UseVisualStyleBackColor = true;
			_printViewButton.Click += new System.EventHandler(_printViewButton_Click);
			// 
			// SafetyAppDiffViewer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(_printViewButton);
			this.Controls.Add(_objectTableView);
			this.Controls.Add(_tableLayoutPanel1);
			this.Controls.Add(_panelRightPin);
			this.Controls.Add(_panelLeftPin);
			this.Name = "SafetyAppDiffViewer";
			this.SizeChanged += new System.EventHandler(OnSizeChanged);
			_panelLeftPin.ResumeLayout(false);
			_panelLeftPin.PerformLayout();
			_panelRightPin.ResumeLayout(false);
			_panelRightPin.PerformLayout();
			_tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// the print-preview command 
		/// </summary>
		private static readonly Guid GUID_PRINTVIEW = new Guid("{C4687D73-CFD2-4E38-BD5F-33130E8C0AED}");
		/// <summary>
		/// width of the object table columns
		/// </summary>
		private const int CELL_WIDTH_SMALL = 40;
		/// <summary>
		/// width of the object table columns
		/// </summary>
		private const int CELL_WIDTH_MEDIUM = 100;
		/// <summary>
		/// width of the object table columns
		/// </summary>
		private const int CELL_WIDTH_LARGE = 150;
		private const int MARGIN = 4;

		/// <summary>
		/// Designer-created controls, set up in InitializeComponent.
		/// </summary>
		private Panel _panelLeftPin;
		private Panel _panelRightPin;
		private TableLayoutPanel _tableLayoutPanel1;
		private Label _labelTabObject;
		private Label _labelTabLeftProject;
		private Label _labelTabRightProject;
		private TreeTableView _objectTableView;
		private Label _labelPinNameLeft;
		private Label _labelPinNameRight;
		private Label _labelPinRevLeft;
		private Label _labelPinRevRight;
		private Label _labelPinCrcLeft;
		private Label _labelPinCrcRight;
		/// <summary>
		/// Of these value labels, only the four left ones get Paint handlers in
		/// InitializeComponent, so only the left side shows change frames.
		/// </summary>
		private Label _labelValuePinNameLeft;
		private Label _labelValuePinNameRight;
		private Label _labelValuePinCrcLeft;
		private Label _labelValuePinRevLeft;
		private Label _labelValuePinCrcRight;
		private Label _labelValuePinRevRight;
		private Label _labelLeftDT;
		private Label _labelRightDT;
		private Label _labelValueDTLeft;
		private Label _labelValueDTRight;
		private System.Windows.Forms.Button _printViewButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion // Implementation
	}
}
