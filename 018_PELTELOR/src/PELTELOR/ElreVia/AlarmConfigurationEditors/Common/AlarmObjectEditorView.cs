using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
	///UserControl for alarm configuration editor view.
	///this is a base class for the view of the <see cref="AlarmGroupEditor"/>
	/// (for editing the alarm group itself) and for the view of the presentation
	/// parameters editor (for editing the alarm assignments 
	/// and the presentation parameters, see <see cref="AlarmPresentationParametersEditor"/>).
	/// </summary>
	public class AlarmObjectEditorView : UserControl, IAlarmObjectEditorModelListener
	{
		#region Fields

        /// <summary>
        /// Reference to an instance of a subclass of <see cref="IAlarmObjectEditorViewListener"/>.
        /// </summary>
		IAlarmObjectEditorViewListener _alarmObjectEditorViewListener = null;

        /// <summary>
        /// last selected position
        /// </summary>
		protected long _nPosition = 0;

        /// <summary>
        /// length of the last selection
        /// </summary>
		private int _nLength = 0;

        /// <summary>
        /// the last focussed IECTextEditorControl.
        /// </summary>
		private SingleLineIECTextEditorControl _lastFocussedIECTextEditorControl = null;

        /// <summary>
        /// the last focussed <see cref="TreeTableView"/>.
        /// </summary>
		private TreeTableView _lastFocussedTreeTableView = null;

		/// <summary>
		/// indicates whether the right mouse button is down at the moment.
		/// (used for context menu popup)
		/// </summary>
		private bool _bRightMouseButtonDown = false;
		#endregion

		/// <summary>
		/// The color used for controls that are disabled
		/// </summary>
		internal static readonly Color DISABLED_TABLE_BACKGROUND_COLOR = Color.FromArgb(212, 208, 200);

		/// <summary>
		/// default c'tor.
		/// </summary>
		public AlarmObjectEditorView()
		{
			// The handler unsubscribes itself when it runs, so the listener is notified once.
			Disposed += new EventHandler(AlarmObjectEditorView_Disposed);
		}


		/// <summary>
		/// gets called when AlarmObjectEditorView is disposed.
		/// </summary>
		/// <param name="sender">a <see cref="AlarmObjectEditorView"/>.</param>
		/// <param name="e">empty event args.</param>
		private void AlarmObjectEditorView_Disposed(object sender, EventArgs e)
		{
			Disposed -= new EventHandler(AlarmObjectEditorView_Disposed);
			// The listener must be set by a subclass before the view is disposed, otherwise the
			// next line throws.
			System.Diagnostics.Debug.Assert(_alarmObjectEditorViewListener != null, "Subclasses must set the IAlarmObjectEditorViewListener instance.");
			_alarmObjectEditorViewListener.PresentationLayerDisposed();
		}


		#region Public Methods
		/// <summary>
		/// <see cref="IAlarmObjectEditorViewListener"/> of this view.
		/// </summary>
		internal IAlarmObjectEditorViewListener AlarmObjectEditorViewListener
		{
			set { _alarmObjectEditorViewListener = value; }
		}

		#endregion Public Methods 
		
		#region IEditorView Members

        /// <summary>
        /// Returns the current editor selection.
        /// </summary>
        /// <param name="nPosition">Position of current selection.</param>
        /// <param name="nLength">Length of current selection.</param>
		public void GetSelection(out long nPosition, out int nLength)
		{
			nPosition = _nPosition;
			nLength = _nLength;
		}

        /// <summary>
        /// Sets the current editor selection.
        /// </summary>
        /// <param name="nPosition">Position where the selection will start.</param>
        /// <param name="nLength">Length of selection.</param>
		public void Select(long nPosition, int nLength)
		{
			// The raw position is stored before splitting, so GetSelection returns exactly what
			// was passed in.
			_nPosition = nPosition;
            _nLength = nLength;

			long lPositionId;
			short sOffset;
			// The position packs an ID and an offset; the subclass overload receives both parts.
			PositionHelper.SplitPosition(nPosition, out lPositionId, out sOffset);
			Select(nPosition, nLength, lPositionId, sOffset);
		}

		/// <summary>
		/// default implementation throws, so deriving classes must override this method.
		/// </summary>
		/// <param name="nPosition">Position where the selection will start.</param>
		/// <param name="nLength">Length of selection.</param>
		/// <param name="lPositionId">PositionId</param>
		/// <param name="sPositionOffset">PositionOffset</param>
		protected virtual void Select(long nPosition, int nLength, long lPositionId, short sPositionOffset)
		{
			// Every subclass must override this, because the public Select always calls it.
			throw new NotImplementedException("Subclass does not implement method Select(long, int, long, short)");
		}

        /// <summary>
        /// not supported
        /// </summary>
		public void Mark(long nPosition, int nLength, object tag)
		{
		}

        /// <summary>
        /// not supported
        /// </summary>
		public void UnmarkAll(object tag)
		{
		}

        /// <summary>
        /// not supported
        /// </summary>
		public int ComparePositions(long nPosition1, long nPosition2)
		{
			return 0;
		}

		/// <summary>
		/// <b>not supported</b>
		/// </summary>
		public Control[] Panes
		{
			get
			{
				return null;
			}
		}


		/// <summary>
		/// gets reference to this <see cref="IEditorView"/>.
		/// </summary>
		public Control Control
		{
			get
			{
				return this;
			}
		}
		#endregion

		#region IDockable Members

        /// <summary>
        /// Gets the default docking position of this view.
        /// </summary>
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Document;
			}
		}

        /// <summary>
        /// Gets the possible beginning docking positions of this view.
        /// </summary>
		public DockingPosition PossibleDockingPositions
		{
			get
			{
				return DockingPosition.Document;
			}
		}
		#endregion

		#region Public and protected methods
		/// <summary>
		/// Focuses a cell in the <see cref="TreeTableView"/> parameter.
		/// After focusing it starts editing if the parameter is true.
		/// </summary>
		/// <param name="treeTableView"><see cref="TreeTableView"/> to focus</param>
		/// <param name="iRow">row to focus</param>
		/// <param name="iCol">column to focus</param>
		/// <param name="sPositionOffset">offset within the cell</param>
		/// <param name="iLength">length of the selection in the cell</param>
		/// <param name="bStartEditing">indicates whether an editing should be startet after focussing the cell</param>
		protected void FocusCell(TreeTableView treeTableView, int iRow, int iCol,
			short sPositionOffset, int iLength, bool bStartEditing)
		{
			// Only top-level rows of the sentinel are reachable here; an out of range row or null
			// view is ignored.
			if (treeTableView != null && 0<=iRow && iRow < treeTableView.Model.Sentinel.ChildCount)
			{
				ITreeTableNode ittn = treeTableView.Model.Sentinel.GetChild(iRow);
				if (ittn != null)
				{
					TreeTableViewNode node = treeTableView.GetViewNode(ittn);
					if (node != null)
					{
						if (_lastFocussedTreeTableView != null)
						{
							// Editing in the previously focused table is ended first so two tables
							// never edit at once.
							_lastFocussedTreeTableView.SetEditPositionOffset(null, -1, -1, true);
						}
						// Updates are suspended while selection changes so the table repaints once
						// at EndUpdate.
						treeTableView.BeginUpdate();
						node.Selected = true;
						node.Focus(iCol, true);
						if (bStartEditing)
						{
							long pos = ControlPositionHelper.CombinePosition(sPositionOffset, iLength);
							treeTableView.SetEditPositionOffset(node, iCol, pos, false);
						}
						_lastFocussedTreeTableView = treeTableView;
						// All other top-level rows are deselected so only the focused row stays
						// selected.
						for (int j = 0; j < treeTableView.Model.Sentinel.ChildCount; j++)
						{
							if (j != iRow)
							{
								ittn = treeTableView.Model.Sentinel.GetChild(j);
								if (ittn != null)
								{
									node = treeTableView.GetViewNode(ittn);
									if (node != null)
									{
										node.Selected = false;
									}
								}
							}
						}
						treeTableView.EndUpdate();
					}
				}
			}                   
		}

		/// <summary>
		/// Focuses a cell in the <see cref="SingleLineIECTextEditorControl"/> parameter and also deselects the last focussed
		/// IECTextEditorControl (if != current parameter).
		/// </summary>
		/// <param name="iecTextEditorControl">IECTextEditorControl to focus.</param>
		/// <param name="sPositionOffset">offset within the text of the parameter iecTextEditorControl to set the cursor.</param>
		/// <param name="iLength">length of the selection in the text of the parameter iecTextEditorControl</param>
		protected void SetFocus(SingleLineIECTextEditorControl iecTextEditorControl, 
									  short sPositionOffset, int iLength)
		{
			// The old control's selection is cleared only when focus moves to a different control.
			if (_lastFocussedIECTextEditorControl != null && !_lastFocussedIECTextEditorControl.Equals(iecTextEditorControl))
			{
				_lastFocussedIECTextEditorControl.Select(0,0);
			}

			iecTextEditorControl.Focus(sPositionOffset, iLength);
			_lastFocussedIECTextEditorControl = iecTextEditorControl;
		}

		/// <summary>
		/// deselects the last focussed <see cref="SingleLineIECTextEditorControl"/>.
		/// <seealso cref="SetFocus"/>.
		/// </summary>
		protected void DeselectLastFocussedIECTextEditorControl()
		{
			if (_lastFocussedIECTextEditorControl != null)
			{
				_lastFocussedIECTextEditorControl.Select(0,0);
			}
		}

		/// <summary>
		/// sets the enabled property at the <see cref="AlarmObjectEditorView"/>.
		/// Because some values are constructed from two or more components, subclasses should call this 
		/// method instead of setting the enabled property directly.
		/// </summary>
		/// <param name="bEnabled">indicates whether the editors of this view should be enabled or not.</param>
		public void SetEnabled(bool bEnabled)
		{
			// Enabled affects all child controls at once, which keeps multi-part values
			// consistent.
			Enabled = bEnabled;
		}
		#endregion

		#region IAlarmObjectEditorModelListener Members

        /// <summary>
        /// Saves the additional parameters "Enabled", "Alarm.CountParameters" or "Parameters".
        /// Default implementation does nothing.
        /// </summary>
        /// <param name="control">the <see cref="Control"/> which was focussed before the focus change.</param>
        /// <param name="treeTableModel">the <see cref="AlarmPresentationParametersTableModel"/> to update.</param>
        public virtual void FocusLost(Control control, AbstractTreeTableModel treeTableModel)
		{
		}

        /// <summary>
        /// Called when a control got the focus.
        /// Default implementation does nothing.
        /// </summary>
        /// <param name="control">the control which got the focus.</param>
        /// <param name="treeTableModel">the <see cref="AlarmPresentationParametersTableModel"/> to save.</param>
        /// <param name="iCaretPosition">offset of cursor within the focussed control</param>
		public virtual void FocusGot(Control control, AbstractTreeTableModel treeTableModel, int iCaretPosition)
		{
		}

        /// <summary>
        /// Stores the selection without refocusing a cell, because the selection may be set
        /// before the model treetable has been updated properly.
        /// </summary>
        /// <param name="nPosition">the new selection offset within the source object.</param>
        /// <param name="nLength">length of the offset.</param>
        public void SetSelection(long nPosition, int nLength)
		{
			// Only stored; the next Select or subclass refresh uses these values once the model is
			// ready.
			_nPosition = nPosition;
			_nLength = nLength;
		}

		/// <summary>
		/// Activates the TreeTableView's context menu. 
		/// Note: without this method the VisualElems context menu has been displayed
		/// when the user right clicked the TreeTableView. I.e. 'Find &amp; Replace...' at 'Edit' disappeared.
		/// </summary>
		protected void ActivateTreeTableViewContextMenu(TreeTableView treeTableView)
		{
			// Each call adds handlers again, so call it once per table to avoid showing the menu
			// twice.
			treeTableView.MouseDown += new MouseEventHandler(OnTreeTableViewMouseDown);
			treeTableView.MouseUp += new MouseEventHandler(OnTreeTableViewMouseUp);
		}

		/// <summary>
		/// indicates whether the right mouse button was pressed.
		/// </summary>
		/// <param name="sender">refer to .NET</param>
		/// <param name="e">refer to .NET</param>
		private void OnTreeTableViewMouseDown(object sender, MouseEventArgs e)
		{
			_bRightMouseButtonDown = (MouseButtons.Right == e.Button);
		}

		/// <summary>
		/// displays the context menu of the control <see cref="AlarmPresentationParametersEditor"/> if the right mouse button is down
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">event arguments</param>
		private void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
		{
			if (MouseButtons.Right == e.Button)
			{
				// The menu is shown at the mouse position converted into this view's coordinates.
				APEnvironment.Engine.Frame.DisplayContextMenu(Guids.EDITOBJECT, null, //refer to the constructor of the alarm group editor
					null, this, PointToClient(MousePosition));
			}
			_bRightMouseButtonDown = false;
		}
		#endregion

		/// <summary>
		/// m_AlarmObjectEditorView
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// m_AlarmObjectEditorView
			// 
			this.Name = "AlarmObjectEditorView";
			this.ResumeLayout(false);
		}
	}
}
