/*
 * Shows the differences between two NVL objects by combining two child viewers: an IEC embedded
 * diff viewer for the declaration text and a generic tree diff viewer for NVL metadata, fed by
 * NVLMetaDataProvider. Initialize creates both and must run before any other member, because the
 * delegating members read the child viewer fields. UpdateContents refreshes both and picks the
 * layout: a split container when the metadata differs, otherwise both controls placed directly on
 * this control. Navigation and counts merge both viewers, while display mode and ignore options
 * come from the declaration viewer alone. The control is read-only, and its accept members report
 * false or do nothing.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NVLObject;
using PELTELOR.ElreVia.ProjectCompare;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.NVLEditor
{
	[TypeGuid("{2c8c4ba9-3cba-4f15-8657-3a111b2a0fdd}")]
	public partial class NVLEmbeddedDiffViewer : UserControl, IEmbeddedDiffViewer3
	{
		/// <summary>
		/// One static provider, shared by every instance, is handed to each IEC diff viewer built
		/// in InitializeInterfaceDiffViewer.
		/// </summary>
		private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new NVLTextDocumentProvider(); 

		/// <summary>
		/// Both child viewers stay null until Initialize runs.
		/// </summary>
		private IDiffGenericViewer _metaDataDiffViewer;
		private IEmbeddedDiffViewer2 _interfaceDiffViewer;
		private NVLMetaDataProvider _metaDataModel;
		/// <summary>
		/// The labels are kept only to answer LeftLabel and RightLabel; the child viewers get their
		/// own copies in Initialize.
		/// </summary>
		private string _stLeftLabel;
		private string _stRightLabel;

		public NVLEmbeddedDiffViewer()
		{
			InitializeComponent();
		}

		public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle,
		                       Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties,
		                       string stLeftLabel, string stRightLabel)
		{
			_stLeftLabel = stLeftLabel;
			_stRightLabel = stRightLabel;
			// The declaration viewer is built before the metadata viewer, and both get the same
			// handles, GUIDs, options and labels.
			InitializeInterfaceDiffViewer(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
			                              bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
			InitializeMetaDataDiffViewer(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid,
			                             bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel);
		}

		private void InitializeMetaDataDiffViewer(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle,
		                                          Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments,
		                                          bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			// The provider reads both objects in its constructor, so the metadata shown later
			// reflects their state at this call.
			_metaDataModel = new NVLMetaDataProvider(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle, rightObjectGuid);
			_metaDataDiffViewer = APEnvironment.CreateGenericDiffView();
			_metaDataDiffViewer.Initialize(_metaDataModel, bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel,
			                               stRightLabel);
			// must set the following to be fill, otherwise a wrong size will be used. 
			_metaDataDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
		}

		private void InitializeInterfaceDiffViewer(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, 
			bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel)
		{
			var viewer = APEnvironment.CreateIECEmbeddedDiffViewer();
			viewer.Initialize(nLeftProjectHandle, leftObjectGuid, nRightProjectHandle,	rightObjectGuid,
			                  bIgnoreWhitespace, bIgnoreComments, bIgnoreProperties, stLeftLabel, stRightLabel,
			                  TEXT_DOCUMENT_PROVIDER);
			// The direct cast throws if the created viewer lacks IEmbeddedDiffViewer2, so the
			// assert only catches a null result.
			_interfaceDiffViewer = (IEmbeddedDiffViewer2)viewer;
			Debug.Assert(_interfaceDiffViewer != null);
			// must set the following to be fill, otherwise a wrong size will be used. 
			_interfaceDiffViewer.EmbeddedControl.Dock = DockStyle.Fill;
		}

		/// <summary>
		/// bOpposeChanges is passed unchanged to both child viewers.
		/// </summary>
		public void UpdateContents(bool bOpposeChanges)
		{
			_interfaceDiffViewer.UpdateContents(bOpposeChanges);
			_metaDataDiffViewer.UpdateContents(bOpposeChanges);
			// Visibility is decided after the refresh so the counts are current. For example,
			// counts of 0, 0, 1 show the metadata, and 0, 0, 0 hide it.
			_metaDataDiffViewer.EmbeddedControl.Visible = (_metaDataDiffViewer.AdditionsCount > 0 ||
			                                             _metaDataDiffViewer.DeletionsCount > 0 ||
			                                             _metaDataDiffViewer.ChangesCount > 0);
			if (_metaDataDiffViewer.EmbeddedControl.Visible)
			{
                // Both controls are taken off this control before going into the panels, so a
                // later call can switch the layout back when the metadata stops differing.
                Controls.Remove(_metaDataDiffViewer.EmbeddedControl);
                Controls.Remove(_interfaceDiffViewer.EmbeddedControl);
                _splitContainer.Visible = true;
                _splitContainer.Panel1.Controls.Add(_metaDataDiffViewer.EmbeddedControl);
                _splitContainer.Panel2.Controls.Add(_interfaceDiffViewer.EmbeddedControl);
			}
			else
			{
                _splitContainer.Panel1.Controls.Remove(_metaDataDiffViewer.EmbeddedControl);
                _splitContainer.Panel2.Controls.Remove(_interfaceDiffViewer.EmbeddedControl);
                _splitContainer.Visible = false;
				// Both child controls are docked Fill here; the hidden metadata control takes no
				// layout space, leaving the area to the declaration viewer.
				Controls.Add(_metaDataDiffViewer.EmbeddedControl);
				Controls.Add(_interfaceDiffViewer.EmbeddedControl);
			}
		}

		/// <summary>
		/// Only the declaration viewer is told to finish; the metadata viewer gets no Finish call.
		/// </summary>
		public void Finish(bool bCommit)
		{
			_interfaceDiffViewer.Finish(bCommit);
		}

		public Control EmbeddedControl
		{
			get { return this; }
		}

		/// <summary>
		/// No separate panes are exposed, so callers get null.
		/// </summary>
		public Control[] Panes
		{
			get { return null; }
		}

		/// <summary>
		/// Forward order visits metadata differences first, while the metadata is shown, and then
		/// the declaration.
		/// </summary>
		public bool CanNextDiff
		{
			get
			{
				if (_metaDataDiffViewer.EmbeddedControl.Visible && _metaDataDiffViewer.CanNextDiff)
				{
					return true;
				}
				return _interfaceDiffViewer.CanNextDiff;
			}
		}

		public void NextDiff()
		{
			if (_metaDataDiffViewer.EmbeddedControl.Visible && _metaDataDiffViewer.CanNextDiff)
			{
				_metaDataDiffViewer.NextDiff();
			}
			else
			{
				_interfaceDiffViewer.NextDiff();
			}
		}

		/// <summary>
		/// Backward order mirrors NextDiff: the declaration viewer is asked first and the metadata
		/// viewer only when the declaration has nothing earlier. Stepping back from the end
		/// therefore walks the declaration diffs before the metadata ones.
		/// </summary>
		public bool CanPreviousDiff
		{
			get
			{
				if (_interfaceDiffViewer.CanPreviousDiff)
				{
					return true;
				}
				return _metaDataDiffViewer.EmbeddedControl.Visible && _metaDataDiffViewer.CanPreviousDiff;
			}
		}

		public void PreviousDiff()
		{
			if (_interfaceDiffViewer.CanPreviousDiff)
			{
				_interfaceDiffViewer.PreviousDiff();
			}
			else if (_metaDataDiffViewer.EmbeddedControl.Visible && _metaDataDiffViewer.CanPreviousDiff)
			{
				_metaDataDiffViewer.PreviousDiff();
			}
		}

		/// <summary>
		/// Every accept member reports false or does nothing, matching ReadOnly.
		/// </summary>
		public bool CanAcceptBlock
		{
			get
			{
				return false;
			}
		}

		public void AcceptBlock()
		{
			// no accept in this diff viewer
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
			// no accept in this diff viewer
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
			// no accept in this diff viewer
		}

		/// <summary>
		/// True if the shown metadata viewer or the declaration viewer can oppose changes, with the
		/// metadata checked first.
		/// </summary>
		public bool CanOpposeChanges
		{
			get
			{
				if (_metaDataDiffViewer.EmbeddedControl.Visible && _metaDataDiffViewer.CanOpposeChanges)
				{
					return true;
				}
				return _interfaceDiffViewer.CanOpposeChanges;
			}
		}

		public string LeftLabel
		{
			get { return _stLeftLabel; }
		}

		public string RightLabel
		{
			get { return _stRightLabel; }
		}

		/// <summary>
		/// The ignore options are answered by the declaration viewer alone.
		/// </summary>
		public bool CanHandleIgnoreWhitespace
		{
			get { return _interfaceDiffViewer.CanHandleIgnoreWhitespace; }
		}

		public bool CanHandleIgnoreComments
		{
			get { return _interfaceDiffViewer.CanHandleIgnoreComments; }
		}

		public bool CanHandleIgnoreProperties
		{
			get { return _interfaceDiffViewer.CanHandleIgnoreProperties; }
		}

		/// <summary>
		/// The counts add both viewers. Hidden metadata adds nothing because it is only hidden when
		/// its three counts are zero; for example, 2 declaration additions plus 0 metadata
		/// additions give 2.
		/// </summary>
		public int AdditionsCount
		{
			get { return _interfaceDiffViewer.AdditionsCount + _metaDataDiffViewer.AdditionsCount; }
		}

		public int DeletionsCount
		{
			get { return _interfaceDiffViewer.DeletionsCount + _metaDataDiffViewer.DeletionsCount; }
		}

		public int ChangesCount
		{
			get { return _interfaceDiffViewer.ChangesCount + _metaDataDiffViewer.ChangesCount; }
		}

		public bool IsDirty()
		{
			return false; // we don't have a user model
		}

		public void SetAllAcceptStates(AcceptState acceptState)
		{
			// no accept state in this diff viewer
		}

		/// <summary>
		/// This is always DecisionPending, since nothing is accepted here; IsEverythingAccepted
		/// returns false to match.
		/// </summary>
		public AcceptState? CurrentAcceptState
		{
			get { return AcceptState.DecisionPending; }
		}

		/// <summary>
		/// There is no per-diff state to report, so this is always null.
		/// </summary>
		public DiffState? CurrentDiffState
		{
			get { return null; }
		}

		public bool IsEverythingAccepted()
		{
			return false;
		}

		public void SetBlockAcceptState(AcceptState state)
		{
		}

		public void SetSingleAcceptState(AcceptState state)
		{
		}

		/// <summary>
		/// Display mode is read from and set on the declaration viewer only.
		/// </summary>
		public DiffDisplayMode CurrentDisplayMode
		{
			get
			{
				return _interfaceDiffViewer.CurrentDisplayMode;
			}
		}

		public DiffDisplayMode SupportedDisplayModes
		{
			get { return _interfaceDiffViewer.SupportedDisplayModes; }
		}

		public void SetDisplayMode(DiffDisplayMode mode)
		{
			_interfaceDiffViewer.SetDisplayMode(mode);
		}

		/// <summary>
		/// There are no accept states to count, so every state gives null.
		/// </summary>
		public int? GetAcceptionCount(DiffState state)
		{
			// no accept state in this diff viewer
			return null;
		}

		public bool ReadOnly
		{
			get { return true; }
		}
	}
}
