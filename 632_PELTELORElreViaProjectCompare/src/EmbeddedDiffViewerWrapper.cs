using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
	/// <summary>
	/// Wrapper for an embedded diff viewer providing accept/reject all options.
	/// </summary>
	[TypeGuid("{E44F6086-01FF-4C74-977C-7E01F3FA425B}")]
	public partial class EmbeddedDiffViewerWrapper : UserControl, IEmbeddedDiffViewerWrapper
	{
		#region Fields
		private IEmbeddedDiffViewer _embeddedViewer;
		private Control _innerControl;

		private Guid _leftObjectGuid;
		private Guid _rightObjectGuid;

		private TransferEmbeddedObjectCallback _callback;

		private int _nLeftProjectHandle = -1;
		private int _nRightProjectHandle = -1;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of <see cref="EmbeddedDiffViewerWrapper"/>.
		/// </summary>
		public EmbeddedDiffViewerWrapper()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes a new instance of <see cref="EmbeddedDiffViewerWrapper"/>.
		/// </summary>
		internal EmbeddedDiffViewerWrapper(IEmbeddedDiffViewer viewerToWrap, int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid) : this()
		{
			Initialize(viewerToWrap, nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
		}
		#endregion

		#region IEmbeddedDiffViewerFactory Members
		/// <summary>
		/// Initialize the object with following parameters:
		/// </summary>
		/// <param name="viewerToWrap">The viewer want to wrap.</param>
		/// <param name="nLeftProjectHandle">Project handle (if reference project is not involved 
		/// the argument is 0).</param>
		/// <param name="leftObjectGuid">Object Guid from Left Project.</param>
		/// <param name="nRightProjectHandle">Project handle (if reference project is not involved 
		/// the argument is 0).</param>
		/// <param name="rightObjectGuid">Object Guid from Right Project.</param>
		public void InitializeForObject(IEmbeddedDiffViewer viewerToWrap, int nLeftProjectHandle, 
			Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
		{
			Initialize(viewerToWrap, nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);		
		}

		/// <summary>
		/// Initialize the object with following parameters:
		/// </summary>
		/// <param name="viewerToWrap">The viewer want to wrap.</param>
		/// <param name="nLeftProjectHandle">Project handle (if reference project is not involved 
		/// the argument is 0).</param>
		/// <param name="leftObjectGuid">Object Guid from Left Project.</param>
		/// <param name="nRightProjectHandle">Project handle (if reference project is not involved 
		/// the argument is 0).</param>
		/// <param name="rightObjectGuid">Object Guid from Right Project.</param>
		/// <param name="callback">Target function to transfer contents of an embedded object</param>
		public void InitializeForEmbeddedObject(IEmbeddedDiffViewer viewerToWrap, int nLeftProjectHandle, 
			Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
			TransferEmbeddedObjectCallback callback)
		{
			Initialize(viewerToWrap, nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
			_callback = callback;
		}


		/// <summary>
		/// Gets the wrapped viewer.
		/// </summary>
		public IEmbeddedDiffViewer WrappedViewer
		{
			get { return _embeddedViewer; }
		}


		private void Initialize(IEmbeddedDiffViewer viewerToWrap, int nLeftProjectHandle, 
			Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
		{
			try
			{
				SuspendLayout();
				if (viewerToWrap == null)
				{
					throw new ArgumentNullException("viewerToWrap");
				}
				// A viewer that implements IEmbeddedDiffViewer2 can only be wrapped if it also
				// implements IEmbeddedDiffViewer3 and reports ReadOnly; any other viewer is
				// accepted.
				IEmbeddedDiffViewer2 viewer2 = viewerToWrap as IEmbeddedDiffViewer2;
				// can cast it if it is read-only.
				IEmbeddedDiffViewer3 viewer3 = viewerToWrap as IEmbeddedDiffViewer3;
				bool bReadOnly = (viewer3 != null && viewer3.ReadOnly);
				if (viewer2 != null && !bReadOnly)
				{
					throw new ArgumentException(
						"Diff viewer implements IEmbeddedDiffViewer2 and is not read-only!", "viewerToWrap");
				}
				// A wrapper takes exactly one viewer. This check runs before any field is
				// assigned, so a second call leaves the first viewer and its project handles
				// untouched.
				if (_embeddedViewer != null)
				{
					throw new InvalidOperationException("Already initialized!");
				}

				_nLeftProjectHandle = nLeftProjectHandle;
				_leftObjectGuid = leftObjectGuid;
				_nRightProjectHandle = nRightProjectHandle;
				_rightObjectGuid = rightObjectGuid;

				_embeddedViewer = viewerToWrap;
				// A read-only viewer cannot take single edits, so the "as selected" choice is
				// hidden and the label tells the user only the whole object can be accepted.
				if (bReadOnly)
				{
					_compatAsSelectedRadioButton.Visible = false;
					_compatibilityWarningLabel.Text = Properties.Resources.OnlyWholeObjectCanBeAccepted;
				}
				_innerControl = viewerToWrap.EmbeddedControl;
				_innerControl.Dock = DockStyle.Fill;
				Controls.Add(_innerControl);
				// Index 0 puts the viewer at the front of the z-order. WinForms docks the front
				// control last, so the Fill viewer takes only the space the compatibility panel
				// leaves.
				Controls.SetChildIndex(_innerControl, 0);
				// This is a no-op while the handle does not exist yet; OnLoad and OnHandleCreated
				// repeat the call once it does.
				UpdateStatus(false);
			}
			finally
			{
				ResumeLayout();
			}
		}
		#endregion

		#region IEmbeddedDiffViewerWrapper Members
		/// <summary>
		/// Changes the accept state of everything displayed.
		/// </summary>
		/// <param name="acceptState">The state of the accept option.</param>
		public void SetAllAcceptStates(AcceptState acceptState)
		{
			// With no additions, deletions or changes, the radio buttons and panel stay as they
			// are, and an invalid acceptState is not rejected either.
			if (_embeddedViewer.ChangesCount == 0 && _embeddedViewer.DeletionsCount == 0 
				&& _embeddedViewer.AdditionsCount == 0)
			{
				// No dirty States => no change!
				return;
			}
			if (acceptState == AcceptState.Accepted)
			{
				_compatAcceptAllRadioButton.Checked = true;
			}
			else if (acceptState == AcceptState.NotAccepted)
			{
				_compatAcceptNothingRadioButton.Checked = true;
			}
			else
			{
				// Only Accepted and NotAccepted map to a radio button; any other value throws.
				throw new ArgumentException("AcceptState");
			}
			// The choice panel is shown only after a real accept-all or reject-all request.
			_compatibilityModeWrapperPanel.Visible = true;
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UpdateStatus(false);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			UpdateStatus(false);
		}
			
		/// <summary>
		/// Enables / disables controls based on the current state of displayed objects.
		/// </summary>
		/// <param name="bManualChange">true, if the change was intentional from the user input,
		/// to enable the "As selected" option if something is dirty</param>
		private void UpdateStatus(bool bManualChange)
		{
			// we may create the wrapper before the handle of its parent exists.
			// In this case, we must not call UpdateStatus until the handle
			// is created, or the CompatMode is accepted!
			if (!IsHandleCreated || _embeddedViewer == null || DesignMode)
				return;
			
			// With nothing dirty in the viewer, "nothing" is forced, so IsDirty reports false and
			// Finish commits nothing from the wrapper.
			if (!_embeddedViewer.IsDirty())
			{
				_compatAcceptNothingRadioButton.Checked = true;
				return;
			}
			// A user edit inside the viewer, or dirty content while "nothing" is selected,
			// switches to "as selected" so the edits are kept instead of overridden.
			if (bManualChange || _compatAcceptNothingRadioButton.Checked)
			{
				// Undo setting of the "All" button
				_compatAsSelectedRadioButton.Checked = true;
			}
		}

		#region IEmbeddedDiffViewer Members

		/// <summary>
		/// The wrapper reports no single accept or diff state for the current position.
		/// </summary>
		public Nullable<AcceptState> CurrentAcceptState
		{
			get
			{
				return null;
			}
		}

		public Nullable<DiffState> CurrentDiffState
		{
			get { return null; }
		}


		/// <summary>
		/// Returns how many differences with a certain at present accepted state are acceptable
		/// within this dialog at present.
		/// </summary>
		/// <param name="state">state of the differences to be accepted</param>
		/// <returns>The number of states that can be accepted with
		/// <see cref="SetAllAcceptStates"/>, or <code>null</code> if at least one cannot be
		/// accepted that way at present.</returns>
		public Nullable<int> GetAcceptionCount(DiffState state)
		{
			// The count is valid only in "accept all" mode. For example, state Added|Deleted with
			// 2 additions, 1 deletion and 5 changes returns 3.
			if (IsEverythingAccepted())
			{
				// we can accept everything that is dirty at this point
				int nCount = 0;
				if ((state & DiffState.Added) != 0)
				{
					nCount += _embeddedViewer.AdditionsCount;
				}
				if ((state & DiffState.Deleted) != 0)
				{
					nCount += _embeddedViewer.DeletionsCount;
				}
				if ((state & DiffState.AnyChanged) != 0)
				{
					nCount += _embeddedViewer.ChangesCount;
				}
				return nCount;
			}
			else if (IsDirty())
			{
				// Something would be dirty that is not explicitly accepted by these settings.
				// We have no idea about any other state.
				return null;
			}
			else
			{
				// Nothing is dirty, so no way of accepting a thing.
				return 0;
			}
		}


		public bool IsEverythingAccepted()
		{
			return _compatAcceptAllRadioButton.Checked;
		}
		
		public void UpdateContents(bool bOpposeChanges)
		{
			_embeddedViewer.UpdateContents(bOpposeChanges);
		}

		public void Finish(bool bCommit)
		{
			// Committing in "accept all" mode copies the whole right object over the left one
			// instead of letting the viewer commit its own partial accepts.
			if (bCommit && IsEverythingAccepted())
			{
				if (_callback != null)
				{
					// The right object is only read and the left is opened for modification. The
					// callback receives (right content, left target) in that order.
					IMetaObject target = APEnvironment.ObjectMgr.GetObjectToRead(_nRightProjectHandle, _rightObjectGuid);
					IMetaObject source = APEnvironment.ObjectMgr.GetObjectToModify(
						_nLeftProjectHandle, _leftObjectGuid);
					_callback(target.Object, source.Object);
					// The viewer's own edits are discarded before the left object is stored, so
					// they cannot overwrite the transferred content.
					_embeddedViewer.Finish(false);
					APEnvironment.ObjectMgr.SetObject(source, true, this);
				}
				else
				{
					// A clone is made so the left project does not hold the same instance as the
					// right project.
					IObject clonedObject = (IObject) (APEnvironment.ObjectMgr.GetObjectToRead(
						_nRightProjectHandle, _rightObjectGuid).Object).Clone();
					_embeddedViewer.Finish(false);
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(
						_nLeftProjectHandle, _leftObjectGuid);
					((IMetaObject2)mo).ReplaceObject(clonedObject);
					APEnvironment.ObjectMgr.SetObject(mo, true, this);
				}
			}
			else
			{
				// In "as selected" mode the viewer decides what to keep; in "nothing" mode its
				// edits are discarded.
				_embeddedViewer.Finish(bCommit && !_compatAcceptNothingRadioButton.Checked);
			}
		}

		public Control EmbeddedControl
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return _embeddedViewer.Panes; }
		}

		public bool CanNextDiff
		{
			get { return _embeddedViewer.CanNextDiff; }
		}

		public void NextDiff()
		{
			_embeddedViewer.NextDiff();
		}

		public bool CanPreviousDiff
		{
			get { return _embeddedViewer.CanPreviousDiff; }
		}

		public void PreviousDiff()
		{
			_embeddedViewer.PreviousDiff();
		}

		public bool CanAcceptBlock
		{
			get { return _embeddedViewer.CanAcceptBlock; }
		}

		public void AcceptBlock()
		{
			_embeddedViewer.AcceptBlock();
			UpdateStatus(true);
		}

		public bool CanAcceptSingle
		{
			get { return _embeddedViewer.CanAcceptSingle; }
		}

		public void AcceptSingle()
		{
			_embeddedViewer.AcceptSingle();
			UpdateStatus(true);
		}

		public bool CanAcceptProperties
		{
			get { return _embeddedViewer.CanAcceptProperties; }
		}

		public void AcceptProperties()
		{
			_embeddedViewer.AcceptProperties();
			UpdateStatus(true);
		}

		public bool CanOpposeChanges
		{
			get { return _embeddedViewer.CanOpposeChanges; }
		}

		public string LeftLabel
		{
			get { return _embeddedViewer.LeftLabel; }
		}

		public string RightLabel
		{
			get { return _embeddedViewer.RightLabel; }
		}

		public bool CanHandleIgnoreWhitespace
		{
			get { return _embeddedViewer.CanHandleIgnoreWhitespace; }
		}

		public bool CanHandleIgnoreComments
		{
			get { return _embeddedViewer.CanHandleIgnoreComments; }
		}

		public bool CanHandleIgnoreProperties
		{
			get { return _embeddedViewer.CanHandleIgnoreProperties; }
		}

		public int AdditionsCount
		{
			get { return _embeddedViewer.AdditionsCount; }
		}

		public int DeletionsCount
		{
			get { return _embeddedViewer.DeletionsCount; }
		}

		public int ChangesCount
		{
			get { return _embeddedViewer.ChangesCount; }
		}

		public bool IsDirty()
		{
			// "Nothing" overrides the viewer: its edits are reported as not dirty.
			if (_compatAcceptNothingRadioButton.Checked)
			{
				return false; // no accepts available!
			}
			return _compatAcceptAllRadioButton.Checked || _embeddedViewer.IsDirty();
		}

		public void SetBlockAcceptState(AcceptState state)
		{
			// Not implemented
		}

		public void SetSingleAcceptState(AcceptState state)
		{
			// Not implemented
		}

		public DiffDisplayMode CurrentDisplayMode
		{
			get { return DiffDisplayMode.BinaryExact; }
		}

		public DiffDisplayMode SupportedDisplayModes
		{
			get { return DiffDisplayMode.BinaryExact; }
		}

		public void SetDisplayMode(DiffDisplayMode mode)
		{
			// Not implemented.
		}

	

		#endregion

		private void CompatAcceptCheckedChanged(object sender, EventArgs e)
		{
			if (AcceptStateChanged != null)
			{
				AcceptStateChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// This is a plain delegate field, not an event, so any internal code can also invoke or
		/// replace it.
		/// </summary>
		internal EventHandler AcceptStateChanged;
	}
}
