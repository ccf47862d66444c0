/*
 * Combines two sub-editors into one editor view for a POU: a switchable declaration editor for the
 * interface in the top pane of a horizontal split container, and an implementation editor view
 * supplied later through Initialize in the bottom pane, with an info bar wrapped around both. Most
 * IEditor and IEditorView calls are either sent to both panes (mark, select, save, reload, set
 * object, online state) or routed to the pane that has focus, which InterfaceActive tracks and the
 * panes' Enter handlers update. Initialize must run after construction and before most members,
 * which throw ApplicationException until the implementation view exists. The meta object is cached
 * lazily and dropped on SetObject, Reload and a committed Save. A frozen selection keeps a
 * per-pane snapshot that GetSelection returns until the caret callbacks detect that the user has
 * changed the selection.
 */
namespace PELTELOR.ElreVia.POUEditor
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.OnlineHelp;
	using PELTELOR.ElreVia.Core.Printing;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Breakpoints;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.IECTextEditor;
	using PELTELOR.ElreVia.NavigatorControl;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.ProjectLocalization;
	using PELTELOR.ElreVia.TabularDeclarationEditor;
	using PELTELOR.ElreVia.Utilities;

	/// <summary>
	/// Editor control for a POU containing interface and implementation.
	/// </summary>
	/// <remarks>
	/// Customized version for the POU editor.
	/// </remarks>
	/// <exclude/>
	[TypeGuid("{2901B2C5-E7FE-4c1d-942A-14B41ED5B3F3}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_f_obj_pou.htm")]
	[AssociatedOnlineHelpTopic("core.frame.overview.chm::/object_pou.htm")]
	public class POUEditor : UserControl, IPOUEditor3, IPOUEditor2, IPOUEditor, IEditorView, IView, IEditor, IHasOnlineMode3, IHasOnlineMode2, IHasOnlineMode, IPrintableEx, IGenericInterfaceExtensionProvider, IEditorBasedFindReplace, INotifyOnVisibilityChanged, IHasModifiableBreakpoints, ISupportsMultiSelection, IViewHasMovableSplitter2, IViewHasMovableSplitter, ILocalizableEditor, ISupportOnlineInstancePreselection2, ISupportOnlineInstancePreselection, IView3, IView2, IFreezableSelection, IContextBasedSelection
	{
		/// <summary>
		/// Static, so every instance shares this provider; the constructor passes it to each
		/// interface editor it creates.
		/// </summary>
		private static ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new POUTextDocumentProvider();

		/// <summary>
		/// Hosts the split container as its content; its header shows the instance path while
		/// online and is hidden offline.
		/// </summary>
		private InfoBarControl _infoBarControl;
		private SplitContainerEx _splitContainer;

		/// <summary>
		/// Top pane, created in the constructor, so it is set for the whole lifetime of the
		/// control.
		/// </summary>
		ISwitchableDeclarationEditor _interfaceEditorView;
		/// <summary>
		/// Bottom pane; null until Initialize runs, and most members throw ApplicationException
		/// while it is null.
		/// </summary>
		IEditorView _implementationEditorView;

		/// <summary>
		/// Handle and guid identify the edited object; SetObject sets them and they drive Caption,
		/// Equals and the object manager calls.
		/// </summary>
		private int _nProjectHandle;
		private Guid _objectGuid;
		/// <summary>
		/// Cache filled by GetObjectToRead or GetObjectToModify; it may hold either a read copy or
		/// a modifiable copy, and Save only writes back the latter.
		/// </summary>
		private IMetaObject _metaObject;
		private OnlineState _onlineState;
		/// <summary>
		/// May be null, in which case RaiseEvent, AttachToEvent and DetachFromEvent throw
		/// NotImplementedException.
		/// </summary>
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		/// <summary>
		/// Set by SetLocalizedObject; when true and a localization manager exists, Caption and the
		/// info bar header go through localization.
		/// </summary>
		private bool _bLocalizationActive;

		/// <summary>
		/// While true, GetSelection returns the snapshots below instead of the live selection of
		/// the panes.
		/// </summary>
		private bool _selectionFreeze = false;
		/// <summary>
		/// Snapshot of the selection taken for the interface pane by SetSelectionFreeze; (-1, -1)
		/// means no snapshot.
		/// </summary>
		private Tuple<long, int> _freezeSelectionItf = new Tuple<long, int>(-1, -1);
		private Tuple<long, int> _freezeSelectionImpl = new Tuple<long, int>(-1, -1);

		/// <summary>
		/// Last non-empty selection set through Select for each pane; SelectionTriggeredByUser
		/// compares against these to tell a programmatic selection from a user change.
		/// </summary>
		private Tuple<long, int> _lastSelectionItf = new Tuple<long, int>(-1, -1);
		private Tuple<long, int> _lastSelectionImpl = new Tuple<long, int>(-1, -1);

		/// <summary>
		/// Multi-selection snapshot returned by GetSelection() while frozen; reset to an empty
		/// array whenever the freeze is released.
		/// </summary>
		private IEnumerable<SourceRange> _freezeSelectionRange = new SourceRange[0];

		/// <summary>
		/// Builds the control tree this &gt; info bar &gt; split container &gt; Panel1 with the
		/// interface editor; Panel2 stays empty until Initialize adds the implementation control.
		/// </summary>
		public POUEditor()
		{
			InitializeComponent();

			_infoBarControl = new InfoBarControl();
			_infoBarControl.Dock = DockStyle.Fill;
			_infoBarControl.HeaderClick += OnInfoBarHeaderClick;
			_infoBarControl.HeaderVisible = false;
			Controls.Add(_infoBarControl);

			_splitContainer = new SplitContainerEx();
			_splitContainer.Orientation = Orientation.Horizontal;
			_splitContainer.SplitterWidth = 6;
			_splitContainer.Dock = DockStyle.Fill;
			_infoBarControl.ContentControl = _splitContainer;

			// SmallIcon and LargeIcon still return null here, because both read from the
			// implementation view, which has not been set yet.
			_interfaceEditorView = APEnvironment.CreateSwitchableDeclarationEditor();
			Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.Initialize(this, SmallIcon, LargeIcon, TEXT_DOCUMENT_PROVIDER, UnresolvedDeclarationContext.Pou2);
			// Entering the interface control marks it as the active pane and clears any frozen
			// selection.
			_interfaceEditorView.Control.Enter += OnInterfaceControlEnter;
			_interfaceEditorView.Control.Dock = DockStyle.Fill;

			_splitContainer.Panel1.Controls.Add(_interfaceEditorView.Control);

			// Can return null, which makes the generic event forwarding methods throw.
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}

		/// <summary>
		/// Release all resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Only the sub-editors are disposed here, and only those that implement IDisposable;
			// the base class then releases the control itself.
			if (disposing)
			{
				// dispose all members
				if (_interfaceEditorView is IDisposable)
				{
					((IDisposable)_interfaceEditorView).Dispose();
				}

				if (_implementationEditorView is IDisposable)
				{
					((IDisposable)_implementationEditorView).Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Attaches the implementation view as the bottom pane; the view, its control and its
		/// editor must all be non-null, otherwise an exception is thrown before anything changes.
		/// </summary>
		public void Initialize(IEditorView implementationEditorView)
		{
			if (null == implementationEditorView)
			{
				throw new ArgumentNullException("implementationEditorView");
			}

			if (implementationEditorView.Control == null)
			{
				throw new ArgumentException("The control of the sub-editor view is null.");
			}

			if (implementationEditorView.Editor == null)
			{
				throw new ArgumentException("The editor of the sub-editor view is null.");
			}

			Debug.Assert(_interfaceEditorView != null);
			Debug.Assert(_interfaceEditorView.Control != null);

            // Themes are enabled on both panes only when the interface control is an
            // ISwitchableDeclarationEditor3 and the implementation control is an IIECTextEditor8
            // or ISupportThemes; if only the interface control qualifies, its themes are switched
            // off, and if it does not qualify nothing changes.
            if ((implementationEditorView.Control as IIECTextEditor8 != null) && (_interfaceEditorView.Control as ISwitchableDeclarationEditor3 != null))
            {
                (implementationEditorView.Control as IIECTextEditor8).EnableThemes = true;
                (_interfaceEditorView.Control as ISwitchableDeclarationEditor3).EnableThemes = true;
            }
            else if ((implementationEditorView.Control as ISupportThemes != null) && (_interfaceEditorView.Control as ISwitchableDeclarationEditor3 != null))
            {
                (implementationEditorView.Control as ISupportThemes).EnableThemes = true;
                (_interfaceEditorView.Control as ISwitchableDeclarationEditor3).EnableThemes = true;
            }
            else if (_interfaceEditorView.Control as ISwitchableDeclarationEditor3 != null)
            {
                (_interfaceEditorView.Control as ISwitchableDeclarationEditor3).EnableThemes = false;
            }

            // Panes that report caret moves call OnCaretUpdated, which can release a frozen
            // selection; a pane without these interfaces never releases the freeze this way.
            var interfaceEditorView = InterfaceEditorView.Control as ISwitchableDeclarationEditor5;
            if (interfaceEditorView != null)
            {
                interfaceEditorView.CaretUpdated += new CaretUpdateCallback(OnCaretUpdated);
            }
            var implEditorView = implementationEditorView.Control as IIECTextEditor9;
            if (implEditorView != null)
            {
                implEditorView.CaretUpdated += new CaretUpdateCallback(OnCaretUpdated);
            }

			// The field is only assigned after all argument checks have passed; from here on the
			// members that check it stop throwing.
			_implementationEditorView = implementationEditorView;
			_implementationEditorView.Control.Enter += OnImplementationControlEnter;
			_implementationEditorView.Control.Dock = DockStyle.Fill;
			_splitContainer.Panel2.Controls.Add(_implementationEditorView.Control);
		}

		#region Overrides

		/// <summary>
		/// Two editors are equal when the project handle, object guid and online state match;
		/// sub-editors, selection and pane layout are not compared.
		/// </summary>
		public override bool Equals(Object obj)
		{
			POUEditor other = obj as POUEditor;
			return other != null
				&& _nProjectHandle == other._nProjectHandle
				&& _objectGuid == other._objectGuid
				&& _onlineState.Equals(other._onlineState);
		}

		/// <summary>
		/// XOR of the same three values that Equals compares, so equal editors get equal hash
		/// codes.
		/// </summary>
		public override int GetHashCode()
		{
			return _nProjectHandle.GetHashCode()
				^ _objectGuid.GetHashCode()
				^ _onlineState.GetHashCode();
		}

		/// <summary>
		/// Restores the stored splitter layout for this object guid; the SplitterMoved handler is
		/// attached afterwards, so moves raised by the restore itself are not stored again.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			LocalOptionsHelper.RestoreSplitContainerExState(_objectGuid, this, _splitContainer);
			_splitContainer.SplitterMoved += OnSplitterMoved;
		}

		/// <summary>
		/// Every splitter move stores the layout under the object guid, and OnLoad restores it for
		/// the next editor opened on that object.
		/// </summary>
		private void OnSplitterMoved(object sender, SplitterEventArgs e)
		{
			LocalOptionsHelper.StoreSplitContainerExState(_objectGuid, this, _splitContainer);
		}
		#endregion

		#region IEditorView overrides
		/// <summary>
		/// Passes the same position and length to both panes and leaves it to each pane to show
		/// what belongs to it; afterwards a minimized pane is restored when it now reports a
		/// selection starting at nPosition.
		/// </summary>
		public void Select(long nPosition, int nLength)
		{
			if (null == _implementationEditorView)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance has not been set yet.");
			}

			Debug.Assert(_interfaceEditorView != null);
			Debug.Assert(_interfaceEditorView.Control != null);

			// Only non-empty selections are remembered, so a bare caret placement (length 0) keeps
			// the previous value, and the value goes to whichever pane is active.
			if (nLength > 0)
			{
				if (InterfaceActive)
				{
					_lastSelectionItf = new Tuple<long, int>(nPosition, nLength);
				}
				else
				{
					_lastSelectionImpl = new Tuple<long, int>(nPosition, nLength);
				}
			}
			((IEditorView)_interfaceEditorView).Select(nPosition, nLength);
			_implementationEditorView.Select(nPosition, nLength);

			// Example: with Panel1 minimized, Select(500, 3) restores both panels only if the
			// interface editor then reports its selection starting at 500.
			if (_splitContainer.Panel1Minimized)
			{
				long pos;
				int len;
				((IEditorView)_interfaceEditorView).GetSelection(out pos, out len);
				if (nPosition == pos)
				{
					_splitContainer.RestorePanels();
				}
			}

			if (_splitContainer.Panel2Minimized)
			{
				long pos;
				int len;
				_implementationEditorView.GetSelection(out pos, out len);
				if (nPosition == pos)
				{
					_splitContainer.RestorePanels();
				}
			}
		}

		/// <summary>
		///
		/// </summary>
		/// <param name="selection"></param>
		public void Select(IEnumerable<SourceRange> selection)
		{
			// Each pane receives the full list of ranges; MultiSelectionHelper handles how each
			// pane applies them.
			MultiSelectionHelper.Select(_interfaceEditorView, selection);
			MultiSelectionHelper.Select(_implementationEditorView, selection);
		}

		/// <summary>
		/// Removes marks with this tag from both panes.
		/// </summary>
		public void UnmarkAll(object tag)
		{
			if (null == _implementationEditorView)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance has not been set yet.");
			}

			Debug.Assert(_interfaceEditorView != null);
			Debug.Assert(_interfaceEditorView.Control != null);

			((IEditorView)_interfaceEditorView).UnmarkAll(tag);
			_implementationEditorView.UnmarkAll(tag);
		}

		/// <summary>
		/// The composite itself acts as the editor, so callers save, reload and query the object
		/// through this instance.
		/// </summary>
		public IEditor Editor
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Marks are applied in both panes with the same position, length and tag.
		/// </summary>
		public void Mark(long nPosition, int nLength, Object tag)
		{
			if (null == _implementationEditorView)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance has not been set yet.");
			}

			Debug.Assert(_interfaceEditorView != null);
			Debug.Assert(_interfaceEditorView.Control != null);

			((IEditorView)_interfaceEditorView).Mark(nPosition, nLength, tag);
			_implementationEditorView.Mark(nPosition, nLength, tag);
		}

		/// <summary>
		/// Uses the context-aware selection when the interface editor implements
		/// IContextBasedSelection; otherwise the plain selection is read and sc is ignored.
		/// </summary>
		private void GetSelectionInterface(SelectionContext sc, out long nPosition, out int nLength)
		{
			var ctxBasedSel = _interfaceEditorView as IContextBasedSelection;
			if (ctxBasedSel != null)
			{
				ctxBasedSel.GetSelection(sc, out nPosition, out nLength);
			}
			else
			{
				((IEditorView)_interfaceEditorView).GetSelection(out nPosition, out nLength);
			}
		}

		/// <summary>
		/// Same fallback as for the interface pane, applied to the implementation view.
		/// </summary>
		private void GetSelectionImplementation(SelectionContext sc, out long nPosition, out int nLength)
		{
			var ctxBasedSel = _implementationEditorView as IContextBasedSelection;
			if (ctxBasedSel != null)
			{
				ctxBasedSel.GetSelection(sc, out nPosition, out nLength);
			}
			else
			{
				_implementationEditorView.GetSelection(out nPosition, out nLength);
			}
		}

		/// <summary>
		/// Reads the live selection regardless of any freeze; this is what SelectionTriggeredByUser
		/// compares against the snapshots.
		/// </summary>
		private void GetSelectionReal(SelectionContext sc, out long nPosition, out int nLength)
		{
			if (null == _implementationEditorView)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance has not been set yet.");
			}

			Debug.Assert(_interfaceEditorView != null);
			Debug.Assert(_interfaceEditorView.Control != null);

			if (InterfaceActive)
			{
				GetSelectionInterface(sc, out nPosition, out nLength);
			}
			else
			{
				GetSelectionImplementation(sc, out nPosition, out nLength);
				// A position of -1 from the implementation pane counts as no selection, so the
				// interface selection is reported instead.
				if (nPosition == -1)
				{
					GetSelectionInterface(sc, out nPosition, out nLength);
				}
			}
		}

		/// <summary>
		/// sc is ignored; this behaves exactly like Select(long, int).
		/// </summary>
		public void Select(SelectionContext sc, long nPosition, int nLength)
		{
			this.Select(nPosition, nLength);
		}

		/// <summary>
		/// While frozen the snapshot of the active pane is returned, which can be (-1, -1) if the
		/// freeze was taken while the other pane was active.
		/// </summary>
		public void GetSelection(SelectionContext sc, out long nPosition, out int nLength)
		{
			if (_selectionFreeze)
			{
				if (InterfaceActive)
				{
					nPosition = _freezeSelectionItf.Item1;
					nLength = _freezeSelectionItf.Item2;
				}
				else
				{
					nPosition = _freezeSelectionImpl.Item1;
					nLength = _freezeSelectionImpl.Item2;
				}
			}
			else
			{
				this.GetSelectionReal(sc, out nPosition, out nLength);
			}
		}

		/// <summary>
		/// <see cref="IEditorView.GetSelection(out long, out int)"/>
		/// </summary>
		/// <param name="nPosition"></param>
		/// <param name="nLength"></param>
		public void GetSelection(out long nPosition, out int nLength)
		{
			// Uses SelectionContext.Default, so the freeze applies here too.
			this.GetSelection(SelectionContext.Default, out nPosition, out nLength);
		}

		/// <summary>
		/// Frozen: the snapshot. Interface active: the interface selection. Otherwise the
		/// implementation selection, unless it is empty, in which case the interface selection is
		/// returned.
		/// </summary>
		public IEnumerable<SourceRange> GetSelection()
		{
			if (_selectionFreeze)
			{
				return _freezeSelectionRange;
			}

			if (InterfaceActive)
			{
				return MultiSelectionHelper.GetSelection(_interfaceEditorView);
			}

			var selInImp = MultiSelectionHelper.GetSelection(_implementationEditorView);
			if (MultiSelectionHelper.IsSelectionEmpty(selInImp))
			{
				return MultiSelectionHelper.GetSelection(_interfaceEditorView);
			}

			return selInImp;
		}

		/// <summary>
		/// Orders two positions of the combined POU text; every implementation position sorts after
		/// every interface position, and two positions in the same pane are compared by that pane.
		/// </summary>
		public int ComparePositions(long nPosition1, long nPosition2)
		{
			if (null == _implementationEditorView)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance has not been set yet.");
			}

			Debug.Assert(_interfaceEditorView != null);

			// Goes through the cache, so the object is loaded on the first call only.
			IMetaObject metaObject = GetObjectToRead();
			Debug.Assert(metaObject != null);
			PELTELOR.ElreVia.POUObject.IPOUObject po_pou = metaObject.Object as PELTELOR.ElreVia.POUObject.IPOUObject;
			Debug.Assert(po_pou != null);

			// A position counts as in the implementation when the implementation object returns
			// non-null text for it. Example: nPosition1 in the implementation and nPosition2 in
			// the interface gives 1.
			bool bPos1InImpl = ((IEmbeddedObject)po_pou.Implementation).GetPositionText(nPosition1) != null;
			bool bPos2InImpl = ((IEmbeddedObject)po_pou.Implementation).GetPositionText(nPosition2) != null;

			int nResult;
			if (bPos1InImpl)
			{
				if (bPos2InImpl)
				{
					// both are in the implementation
					nResult = _implementationEditorView.ComparePositions(nPosition1, nPosition2);
				}
				else
				{
					// the first one is in the implementation, the second one is
					// not.
					nResult = 1;
				}
			}
			else
			{
				if (bPos2InImpl)
				{
					// the second one is in the implementation, the first one is
					// not.
					nResult = -1;
				}
				else
				{
					// both are not in the implementation
					nResult = ((IEditorView)_interfaceEditorView).ComparePositions(nPosition1, nPosition2);
				}
			}

			return nResult;
		}

		/// <summary>
		/// Asks only the active pane, so the answer can change when focus moves between panes.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			if (null == _implementationEditorView)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance has not been set yet.");
			}

			Debug.Assert(_interfaceEditorView != null);
			Debug.Assert(_interfaceEditorView.Control != null);

			if (InterfaceActive)
			{
				return ((IEditorView)_interfaceEditorView).CanExecuteStandardCommand(commandGuid);
			}

			return ((IEditorView)_implementationEditorView).CanExecuteStandardCommand(commandGuid);
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Order is interface then implementation, matching ActivePaneIndex 0 and 1.
		/// </summary>
		public Control[] Panes
		{
			get
			{
				if (null == _implementationEditorView)
				{
					throw new ApplicationException("The sub-editor of this POU editor instance has not been set yet.");
				}

				return new Control[] { _interfaceEditorView.Control, _implementationEditorView.Control };
			}
		}

		/// <summary>
		/// Taken from the implementation view; null before Initialize.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				if (null == _implementationEditorView)
				{
					return null;
				}

				return _implementationEditorView.LargeIcon;
			}
		}

		/// <summary>
		/// The object name from its stub, translated as a name when a localization manager exists
		/// and localization is active for this editor.
		/// </summary>
		public string Caption
		{
			get
			{
				string stCaption = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
				if (APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive)
				{
					stCaption = APEnvironment.LocalizationManagerOrNull.GetLocalization(stCaption, LocalizationContent.Names);
				}
				return stCaption;
			}
		}

		/// <summary>
		/// Two lines separated by CRLF: the full object name, then the text for the current online
		/// application and instance path.
		/// </summary>
		public string Description
		{
			get
			{
				return string.Format("{0}\r\n{1}",
					APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid),
					StringHelper.GetOnlineStateString(_onlineState.OnlineApplication, _onlineState.InstancePath));
			}
		}

		/// <summary>
		/// Floating is the only docking position offered, both as default and as possible position.
		/// </summary>
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Floating;
			}
		}

		/// <summary>
		/// Executes the command in the active pane only.
		/// </summary>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			if (null == _implementationEditorView)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance have not been set yet.");
			}

			Debug.Assert(_interfaceEditorView != null);
			Debug.Assert(_interfaceEditorView.Control != null);

			if (InterfaceActive)
			{
				((IEditorView)_interfaceEditorView).ExecuteStandardCommand(commandGuid);
			}
			else
			{
				((IEditorView)_implementationEditorView).ExecuteStandardCommand(commandGuid);
			}
		}

		public Icon SmallIcon
		{
			get
			{
				if (null == _implementationEditorView)
				{
					return null;
				}

				return _implementationEditorView.SmallIcon;
			}
		}

		/// <summary>
		/// <see cref="IEditorView.PossibleDockingPositions"/>
		/// </summary>
		public DockingPosition PossibleDockingPositions
		{
			get
			{
				return DockingPosition.Floating;
			}
		}
	#endregion

		#region IPOUEditor overrides
		/// <summary>
		/// <see cref="IPOUEditor.GetObjectToRead"/>
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			if (_metaObject == null)
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			return _metaObject;
		}
		/// <summary>
		/// <see cref="IPOUEditor.Reload"/>
		/// </summary>
		public void Reload()
		{
			if (null == _implementationEditorView || null == _implementationEditorView.Editor)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance have not been set yet.");
			}

			// Reads only OnlineState, so it does not depend on the cache dropped next.
			UpdateInfoBarControl();
			_metaObject = null;
			Debug.Assert(_interfaceEditorView != null);
			((IEditor)_interfaceEditorView).Reload();
			if (_implementationEditorView.Editor != this)
			{
				_implementationEditorView.Editor.Reload();
			}
			SetSelectionFreeze(false, SelectionContext.Default);
		}

		/// <summary>
		/// <see cref="IPOUEditor.ObjectGuid"/>
		/// </summary>
		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// <see cref="IPOUEditor.SetObject"/>
		/// </summary>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_metaObject = null;
			if (null == _implementationEditorView || null == _implementationEditorView.Editor)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance have not been set yet.");
			}

			Debug.Assert(_interfaceEditorView != null);
			((IEditor)_interfaceEditorView).SetObject(nProjectHandle, _objectGuid);
			// Skipped when the implementation editor is this composite, which would otherwise
			// re-enter this method.
			if (_implementationEditorView.Editor != this)
			{
				_implementationEditorView.Editor.SetObject(nProjectHandle, _objectGuid);
			}
		}

		/// <summary>
		/// <see cref="IPOUEditor.ProjectHandle"/>
		/// </summary>
		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// <see cref="IPOUEditor.Save"/>
		/// </summary>
		public void Save(bool bCommit)
		{
			if (null == _implementationEditorView || null == _implementationEditorView.Editor)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance have not been set yet.");
			}

			Debug.Assert(_interfaceEditorView != null);
			((IEditor)_interfaceEditorView).Save(bCommit);
			if (_implementationEditorView.Editor != this)
			{
				_implementationEditorView.Editor.Save(bCommit);
			}

			if ((_metaObject != null) && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
			{
				APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
				_metaObject = null;
			}
		}

		/// <summary>
		/// For generateable objects every protector is asked in turn, and the first one that sets
		/// Exception makes the method return null without acquiring a modifiable copy. An already
		/// modifiable cache is returned as is; otherwise a modifiable copy is fetched and replaces
		/// the cache. Any exception also gives null, so callers must handle null.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			try
			{
				// The protectors see the cached object or a fresh read copy; that read copy is not
				// stored in the cache.
				IMetaObject metaObject = _metaObject ?? APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
				if (metaObject.Object is IGenerateableObject)
				{
					var e = new MetaObjectCancelEventArgs(metaObject);
					foreach (var protector in APEnvironment.GeneratedObjectProtectors)
					{
						protector.CheckPermissionToModify(Editor, e);
						if (e.Exception != null)
						{
							return null;
						}
					}
				}

				if ((_metaObject != null) && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				{
					return _metaObject;
				}

				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

				return _metaObject;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Exposes the switchable declaration editor through its IEditorView side; Initialize reads
		/// its control from here.
		/// </summary>
		public IEditorView InterfaceEditorView
		{
			get
			{
				return _interfaceEditorView;
			}
		}

		public IEditorView ImplementationEditorView
		{
			get
			{
				return _implementationEditorView;
			}
		}

		/// <summary>
		/// <see cref="IPrintable.CreatePrintPainter"/>
		/// </summary>
		public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
		{
			return new POUPrintPainter(_interfaceEditorView, _implementationEditorView, nPosition, nLength);
		}
		#endregion

		/// <summary>
		/// Applies this control's resources; layout is suspended around it and not re-run on
		/// resume.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(POUEditor));
			this.SuspendLayout();
			//
			// POUEditor
			//
			resources.ApplyResources(this, "$this");
			this.Name = "POUEditor";
			this.ResumeLayout(false);

		}


		/// <summary>
		/// Clicking the info bar header opens an editor view for this object through the frame.
		/// </summary>
		private void OnInfoBarHeaderClick(object sender, EventArgs e)
		{
			IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
			Debug.Assert(objectStub != null);
			APEnvironment.Engine.Frame.OpenEditorView(objectStub, Guid.Empty, null);
		}

		private void OnInterfaceControlEnter(object sender, EventArgs e)
		{
			InterfaceActive = true;
			SetSelectionFreeze(false, SelectionContext.Default);
		}

		/// <summary>
		/// When focus moves from the interface to the implementation, this editor is saved through
		/// the editor manager before the switch; moving within the implementation does not save.
		/// </summary>
		private void OnImplementationControlEnter(object sender, EventArgs e)
		{
			if (InterfaceActive)
			{
				try
				{
					APEnvironment.Engine.EditorManager.SaveEditor(Editor, true);
				}
				catch
				{
				    // Exception gets ignored here, if Editor can not be saved. This is fine, because this method is called, when
				    // ImplementationEditorView can receive focus, which doesn't require saving of any editor present.
				}
			}

			// The pane switch and the release of the freeze happen whether or not the save
			// succeeded.
			InterfaceActive = false;
			SetSelectionFreeze(false, SelectionContext.Default);
		}

		#region IHasOnlineMode overrides

		/// <summary>
		/// Lets the UI services choose an online state for this editor's project handle and object
		/// guid; their result and out value are passed straight through.
		/// </summary>
		public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
		{
			if (null == uiServices)
			{
				throw new ArgumentNullException("uiServices");
			}

			return uiServices.SelectOnlineState(Editor.ProjectHandle, Editor.ObjectGuid, out onlineState);
		}
		/// <summary>
		/// An empty online application guid means offline, so the header is hidden; otherwise it
		/// shows the instance path, localized as an expression when localization is active.
		/// </summary>
		private void UpdateInfoBarControl()
		{
			if (OnlineState.OnlineApplication == Guid.Empty)
			{
				_infoBarControl.HeaderVisible = false;
			}
			else
			{
				_infoBarControl.HeaderText = (APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive) ? APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(OnlineState.InstancePath) : OnlineState.InstancePath;
				_infoBarControl.HeaderVisible = true;
			}
		}

		/// <summary>
		/// The setter runs in order: the value may be forced offline, it is passed to each pane
		/// that supports online mode, implementation themes follow the state, the value is stored,
		/// then caption and info bar are refreshed.
		/// </summary>
		public OnlineState OnlineState
		{
			get
			{
				return _onlineState;
			}

			set
			{
				if (null == _implementationEditorView || null == _implementationEditorView.Editor)
				{
					throw new ApplicationException("The sub-editor of this POU editor instance has not been set yet.");
				}

				// if codeIndicatorService is running in intended mode, set online state to null, in order to prevent code, which is supposed to be removed
				ICodeIndicatorService codeIndicatorService = APEnvironment.CodeIndicatorServiceOrNull;
				// Runs only when a meta object is cached; if the code indicator reports the object
				// as Unused, the value's instance path and application are cleared, so every pane
				// and the info bar see an offline state.
				if ((codeIndicatorService != null) && (_metaObject != null))
				{
					IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
					if (codeIndicatorService.GetState(stub) == CodeIndicatorState.Unused)
					{
						value.InstancePath = null;
						value.OnlineApplication = Guid.Empty;
					}
				}

				if (_interfaceEditorView as IHasOnlineMode != null)
				{
					(_interfaceEditorView as IHasOnlineMode).OnlineState = value;
				}
				if (_implementationEditorView as IHasOnlineMode != null)
				{
					(_implementationEditorView as IHasOnlineMode).OnlineState = value;
				}
				// Themes stay on only while offline (empty application guid), and go off once an
				// application is set.
				if (_implementationEditorView.Control as IIECTextEditor8 != null)
				{
					(_implementationEditorView.Control as IIECTextEditor8).EnableThemes = value.OnlineApplication == Guid.Empty;
				}
				_onlineState = value;

				// Caption and Description include online information, so the frame is told to
				// refresh them after the state is stored.
				APEnvironment.Engine.Frame.UpdateCaption(this);

				UpdateInfoBarControl();
			}
		}
		#endregion

		#region IGenericInterfaceExtentionProvider extensions
		/// <summary>
		/// <see cref="IGenericInterfaceExtensionProvider.RaiseEvent"/>
		/// </summary>
		/// <param name="stEvent"></param>
		/// <param name="eventData"></param>
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			// Forwarded to the base provider created in the constructor; without one the call
			// throws.
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			else
				throw new NotImplementedException();
		}
		/// <summary>
		/// <see cref="IGenericInterfaceExtensionProvider.AttachToEvent"/>
		/// </summary>
		/// <param name="stEvent"></param>
		/// <param name="callback"></param>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}
		/// <summary>
		/// <see cref="IGenericInterfaceExtensionProvider.DetachFromEvent"/>
		/// </summary>
		/// <param name="stEvent"></param>
		/// <param name="callback"></param>
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// <see cref="IGenericInterfaceExtensionProvider.IsFunctionAvailable"/>
		/// </summary>
		/// <param name="stFunction"></param>
		/// <returns></returns>
		public bool IsFunctionAvailable(string stFunction)
		{
			// Exactly one function name is supported, matched case-sensitively; null is rejected
			// with ArgumentNullException.
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");

			if (stFunction == "UndoableReplace")
				return true;

			return false;
		}

		/// <summary>
		/// <see cref="IGenericInterfaceExtensionProvider.CallFunction"/>
		/// </summary>
		/// <param name="stFunction"></param>
		/// <param name="functionData"></param>
		/// <returns></returns>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			// Both arguments must be non-null. The result always has an Output root element, which
			// stays empty for unknown function names.
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");
			XmlDocument FunctionResult = new XmlDocument();
			FunctionResult.AppendChild(FunctionResult.CreateElement("Output"));
			if (stFunction == "UndoableReplace")
			{
				// Reads the nPosition, nLength and stReplacement child elements of the input root.
				// Example: 120, 4 and "x" call UndoableReplace(120, 4, "x"), and Output holds
				// "true" or "false" as written by XmlConvert.
				long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
				int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
				string stReplacement = functionData.DocumentElement["stReplacement"].InnerText;
				FunctionResult.DocumentElement.InnerText = XmlConvert.ToString(UndoableReplace(nPosition, nLength, stReplacement));
			}
			return FunctionResult;
		}

		#endregion

		#region IPOUEditor2 members
		/// <summary>
		/// Implementation of <see cref="IPOUEditor2.UndoableReplace"/>
		/// </summary>
		/// <param name="nPosition"></param>
		/// <param name="nLength"></param>
		/// <param name="stReplacement"></param>
		/// <returns></returns>
		public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
		{
			// Tries the interface pane first, directly through IEditorBasedFindReplace and then
			// through its generic UndoableReplace function; the first success returns true and no
			// other path is tried.
			if (_interfaceEditorView != null)
			{
				if (_interfaceEditorView is IEditorBasedFindReplace && (_interfaceEditorView as IEditorBasedFindReplace).UndoableReplace(nPosition, nLength, stReplacement))
				{
					return true;
				}
				if (_interfaceEditorView is IGenericInterfaceExtensionProvider && (_interfaceEditorView as IGenericInterfaceExtensionProvider).IsFunctionAvailable("UndoableReplace"))
				{
					// Builds the same Input layout that CallFunction reads: an Input root with
					// nPosition, nLength and stReplacement children.
					XmlDocument Input = new XmlDocument();
					Input.AppendChild(Input.CreateElement("Input"));
					Input.DocumentElement.AppendChild(Input.CreateElement("nPosition"));
					Input.DocumentElement["nPosition"].InnerText = nPosition.ToString();
					Input.DocumentElement.AppendChild(Input.CreateElement("nLength"));
					Input.DocumentElement["nLength"].InnerText = nLength.ToString();
					Input.DocumentElement.AppendChild(Input.CreateElement("stReplacement"));
					Input.DocumentElement["stReplacement"].InnerText = stReplacement;
					XmlDocument Output = (_interfaceEditorView as IGenericInterfaceExtensionProvider).CallFunction("UndoableReplace", Input);
					// Counts as success only when the Output root text parses to true.
					if (Output != null && bool.Parse(Output.DocumentElement.InnerText))
						return true;
				}
			}
			// The implementation is tried only if the interface did not replace; its generic path
			// queries the view's Editor, not the view itself.
			if (_implementationEditorView != null)
			{
				if (_implementationEditorView is IEditorBasedFindReplace && (_implementationEditorView as IEditorBasedFindReplace).UndoableReplace(nPosition, nLength, stReplacement))
				{
					return true;
				}
				if (_implementationEditorView.Editor is IGenericInterfaceExtensionProvider && (_implementationEditorView.Editor as IGenericInterfaceExtensionProvider).IsFunctionAvailable("UndoableReplace"))
				{
					XmlDocument Input = new XmlDocument();
					Input.AppendChild(Input.CreateElement("Input"));
					Input.DocumentElement.AppendChild(Input.CreateElement("nPosition"));
					Input.DocumentElement["nPosition"].InnerText = nPosition.ToString();
					Input.DocumentElement.AppendChild(Input.CreateElement("nLength"));
					Input.DocumentElement["nLength"].InnerText = nLength.ToString();
					Input.DocumentElement.AppendChild(Input.CreateElement("stReplacement"));
					Input.DocumentElement["stReplacement"].InnerText = stReplacement;
					XmlDocument Output = (_implementationEditorView.Editor as IGenericInterfaceExtensionProvider).CallFunction("UndoableReplace", Input);
					if (Output != null && bool.Parse(Output.DocumentElement.InnerText))
						return true;
				}
			}
			// False when no pane accepted the replacement.
			return false;
		}
		#endregion

		#region INotifyOnVisibilityChanged members
		/// <summary>
		/// Implementation of <see cref="INotifyOnVisibilityChanged.OnVisibilityChanged"/>
		/// </summary>
		/// <param name="bVisible"></param>
		public void OnVisibilityChanged(bool bVisible)
		{
			// Forwarded to each pane that supports visibility notifications; panes without it are
			// skipped.
			if (_interfaceEditorView is INotifyOnVisibilityChanged)
			{
				(_interfaceEditorView as INotifyOnVisibilityChanged).OnVisibilityChanged(bVisible);
			}
			if (_implementationEditorView is INotifyOnVisibilityChanged)
			{
				(_implementationEditorView as INotifyOnVisibilityChanged).OnVisibilityChanged(bVisible);
			}
		}
		/// <summary>
		/// Implementation of <see cref="INotifyOnVisibilityChanged.EnableVisibilityChangeNotification"/>
		/// </summary>
		public void EnableVisibilityChangeNotification()
		{
			if (_interfaceEditorView is INotifyOnVisibilityChanged)
			{
				(_interfaceEditorView as INotifyOnVisibilityChanged).EnableVisibilityChangeNotification();
			}
			if (_implementationEditorView is INotifyOnVisibilityChanged)
			{
				(_implementationEditorView as INotifyOnVisibilityChanged).EnableVisibilityChangeNotification();
			}
		}
		#endregion

		#region IHasModifiableBreakpoints Members

		/// <summary>
		/// Implements <see cref="IHasModifiableBreakpoints.ModifyPositionForBreakpoint"/>.
		/// </summary>
		public long ModifyPositionForBreakpoint(long nPosition)
		{
			// Starts unchanged and is adjusted by the implementation only when it supports
			// modifiable breakpoints and the implementation pane is active; in every other case
			// nPosition comes back as is.
			long nModifiedPosition = nPosition;

			// Check if the modifiable breakpoints must be considered.
			if (_implementationEditorView is IHasModifiableBreakpoints && !InterfaceActive)
			{
				nModifiedPosition = (_implementationEditorView as IHasModifiableBreakpoints).ModifyPositionForBreakpoint(nPosition);
			}

			return nModifiedPosition;
		}

		/// <summary>
		/// Implements <see cref="IHasModifiableBreakpoints.SelectPositionForBreakpoint"/>.
		/// </summary>
		/// <param name="nLength"></param>
		/// <param name="nPosition"></param>
		public void SelectPositionForBreakpoint(long nPosition, int nLength)
		{
			// Without implementation support this falls back to the normal Select, which reaches
			// both panes regardless of which one is active.
			if (_implementationEditorView is IHasModifiableBreakpoints)
			{
				(_implementationEditorView as IHasModifiableBreakpoints).SelectPositionForBreakpoint(nPosition, nLength);
			}
			else
			{
				Select(nPosition, nLength);
			}
		}
		#endregion

		#region ISupportsMultiSelection Members

		/// <summary>
		/// Implements <see cref="ISupportsMultiSelection.SetSelectionFreeze"/>.
		/// </summary>
		/// <param name="freeze"></param>
		/// <param name="sc"></param>
		public void SetSelectionFreeze(bool freeze, SelectionContext sc)
		{
			// -1 only matters when freeze is false; when freezing, it is overwritten by the length
			// of the current selection.
			int nLength = -1;
			if (freeze)
			{
				long nPosition;
				// If a freeze is already active, GetSelection returns the existing snapshot, so
				// freezing again keeps the earlier values.
				this.GetSelection(sc, out nPosition, out nLength);
				if (InterfaceActive)
				{
					_freezeSelectionItf = new Tuple<long, int>(nPosition, nLength);
				}
				else
				{
					_freezeSelectionImpl = new Tuple<long, int>(nPosition, nLength);
				}
				// The multi-selection snapshot is taken after the tuple; InterfaceActive picks
				// which pane's tuple is written.
				_freezeSelectionRange = GetSelection();
			}
			// A zero length (a caret without selection) cancels the freeze. Example: interface
			// active with selection (40, 5) leaves _freezeSelectionItf at (40, 5) and frozen; (40,
			// 0) resets both tuples to (-1, -1) and unfreezes.
			if (!freeze || nLength == 0)
			{
				_freezeSelectionImpl = new Tuple<long, int>(-1, -1);
				_freezeSelectionItf = new Tuple<long, int>(-1, -1);
				_freezeSelectionRange = new SourceRange[0];
				freeze = false;
			}
			_selectionFreeze = freeze;
		}

		/// <summary>
		/// Implements <see cref="ISupportsMultiSelection.IsSelectionFrozen"/>.
		/// </summary>
		/// <param name="sc"></param>
		public bool IsSelectionFrozen(SelectionContext sc)
		{
			// sc is ignored; there is a single freeze flag for the whole editor.
			return _selectionFreeze;
		}

		/// <summary>
		/// Compares the live selection of the active pane, read in the UserAction context, with the
		/// last programmatic selection and with the frozen snapshot.
		/// </summary>
		bool SelectionTriggeredByUser()
		{
			long lastPosition = InterfaceActive ? _lastSelectionItf.Item1 : _lastSelectionImpl.Item1;
			int lastLength = InterfaceActive ? _lastSelectionItf.Item2 : _lastSelectionImpl.Item2;
			long freezePosition = InterfaceActive ? _freezeSelectionItf.Item1 : _freezeSelectionImpl.Item1;
			int freezeLength = InterfaceActive ? _freezeSelectionItf.Item2 : _freezeSelectionImpl.Item2;

			long newPosition;
			int newLength;
			GetSelectionReal(SelectionContext.UserAction, out newPosition, out newLength);

			// True only when the live selection differs from the last Select, its position and its
			// length both differ from the snapshot, and it is non-empty. Example: frozen (40, 5),
			// user selects (60, 3) gives true; (60, 0) or (60, 5) gives false.
			return ((lastPosition != newPosition || lastLength != newLength) &&
				newPosition != freezePosition && newLength != freezeLength && newLength > 0);
		}

		/// <summary>
		/// Releases a frozen selection when the user has changed the selection.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="iCaretPosition"></param>
		public void OnCaretUpdated(object sender, int iCaretPosition)
		{
			// The caret position itself is not used; nothing happens unless a freeze is active.
			if (_selectionFreeze)
			{
				if (SelectionTriggeredByUser())
				{
					SetSelectionFreeze(false, SelectionContext.Default);
				}
			}
		}
		#endregion

		#region IHasOnlineMode3 Members

		/// <summary>
		/// Implements <see cref="IHasOnlineMode3.FlowControlEnabled"/>.
		/// </summary>
		public bool FlowControlEnabled
		{
			get
			{
				// Forwarded to the implementation when it supports IHasOnlineMode3; otherwise
				// reads false and the setter does nothing.
				return (_implementationEditorView as IHasOnlineMode3) != null ? (_implementationEditorView as IHasOnlineMode3).FlowControlEnabled : false;
			}
			set
			{
				if ((_implementationEditorView as IHasOnlineMode3) != null)
					(_implementationEditorView as IHasOnlineMode3).FlowControlEnabled = value;
			}
		}

		/// <summary>
		/// Implements <see cref="IHasOnlineMode3.NotifyOnly"/>.
		/// </summary>
		public bool NotifyOnly()
		{
			// Always false for this editor.
			return false;
		}
		#endregion

		#region ILocalizableEditor Members

		/// <summary>
		/// Implementation of SetLocalizedObject
		/// </summary>
		/// <param name="obj"></param>
		/// <param name="bLocalizationActive"></param>
		public void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive)
		{
			if (null == _implementationEditorView || null == _implementationEditorView.Editor)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance have not been set yet.");
			}
			// The flag is stored before forwarding, so later Caption and info bar updates use it;
			// neither is refreshed here.
			_bLocalizationActive = bLocalizationActive;
			Debug.Assert(_interfaceEditorView != null);
			if (_interfaceEditorView is ILocalizableEditor)
			{
				(_interfaceEditorView as ILocalizableEditor).SetLocalizedObject(obj, bLocalizationActive);
			}
			// The implementation is skipped when it is this composite, which would otherwise
			// re-enter this method.
			if (_implementationEditorView != this && _implementationEditorView is ILocalizableEditor)
			{
				(_implementationEditorView as ILocalizableEditor).SetLocalizedObject(obj, bLocalizationActive);
			}
		}

		/// <summary>
		/// True when either pane reports the text at that combined position as a comment; the
		/// implementation is skipped when it is this composite.
		/// </summary>
		public bool IsComment(long nPositionCombined, string stText)
		{
			if (null == _implementationEditorView || null == _implementationEditorView.Editor)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance have not been set yet.");
			}

			bool bIsComment = false;
			Debug.Assert(_interfaceEditorView != null);
			if (_interfaceEditorView is ILocalizableEditor)
			{
				bIsComment |= (_interfaceEditorView as ILocalizableEditor).IsComment(nPositionCombined, stText);
			}
			if (_implementationEditorView != this && _implementationEditorView is ILocalizableEditor)
			{
				bIsComment |= (_implementationEditorView as ILocalizableEditor).IsComment(nPositionCombined, stText);
			}
			return bIsComment;
		}
		#endregion

		#region ISupportOnlineInstancePreselection Members

		/// <summary>
		/// <see cref="ISupportOnlineInstancePreselection.GetInstancePath"/>
		/// </summary>
		/// <param name="nPosition"></param>
		/// <returns></returns>
		public string GetInstancePath(long nPosition)
		{
			if (null == _implementationEditorView || null == _implementationEditorView.Editor)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance has not been set yet.");
			}

			// The interface is asked first, and the implementation is consulted only if the result
			// is null or empty; the result is an empty string when neither pane supports
			// preselection.
			string stInstancePath = string.Empty;

			if (_interfaceEditorView as ISupportOnlineInstancePreselection != null)
			{
				stInstancePath = (_interfaceEditorView as ISupportOnlineInstancePreselection).GetInstancePath(nPosition);
			}

			if (_implementationEditorView as ISupportOnlineInstancePreselection != null
				&& string.IsNullOrEmpty(stInstancePath))
			{
				stInstancePath = (_implementationEditorView as ISupportOnlineInstancePreselection).GetInstancePath(nPosition);
			}

			return stInstancePath;
		}

		#endregion

		#region IViewHasMovableSplitter2 Members

		/// <summary>
		/// Implements <see cref="IViewHasMovableSplitter2.MovableSplitterPosition"/>.
		/// </summary>
		public MovableSplitterPosition MovableSplitterPosition
		{
			get
			{
				// Panel1 is the interface and Panel2 the implementation; Panel1 is checked first.
				if (_splitContainer.Panel1Minimized)
				{
					return MovableSplitterPosition.Pane1Minimized;
				}
				else if (_splitContainer.Panel2Minimized)
				{
					return MovableSplitterPosition.Pane2Minimized;
				}
				else
				{
					return MovableSplitterPosition.Restored;
				}
			}

			set
			{
				// Values other than the three handled cases leave the splitter unchanged.
				switch (value)
				{
					case MovableSplitterPosition.Pane1Minimized:
						_splitContainer.MinimizePanel1();
						break;
					case MovableSplitterPosition.Pane2Minimized:
						_splitContainer.MinimizePanel2();
						break;
					case MovableSplitterPosition.Restored:
						_splitContainer.RestorePanels();
						break;
				}
			}
		}

		/// <summary>
		/// Implements <see cref="IViewHasMovableSplitter2.RestoredSplitterRatio"/>.
		/// </summary>
		public double RestoredSplitterRatio
		{
			get
			{
				// Forwarded to the split container, which stores the ratio used when the panels
				// are restored.
				return _splitContainer.RestoredSplitterRatio;
			}

			set
			{
				_splitContainer.RestoredSplitterRatio = value;
			}
		}

		/// <summary>
		/// Implements <see cref="ISupportOnlineInstancePreselection2.GetPreselectedType"/>.
		/// </summary>
		/// <param name="nPosition"></param>
		/// <returns></returns>
		public string GetPreselectedType(long nPosition)
		{
			if (null == _implementationEditorView || null == _implementationEditorView.Editor)
			{
				throw new ApplicationException("The sub-editor of this POU editor instance has not been set yet.");
			}

			// Same order as GetInstancePath: interface first, the implementation only if the
			// result is still null or empty.
			string stType = string.Empty;

			if (_interfaceEditorView as ISupportOnlineInstancePreselection != null)
			{
				stType = (_interfaceEditorView as ISupportOnlineInstancePreselection).GetPreselectedType(nPosition);
			}

			if (_implementationEditorView as ISupportOnlineInstancePreselection != null
				&& string.IsNullOrEmpty(stType))
			{
				stType = (_implementationEditorView as ISupportOnlineInstancePreselection).GetPreselectedType(nPosition);
			}

			return stType;
		}
		#endregion

		#region IPOUEditor3 Members

		/// <summary>
		/// Implements <see cref="IPOUEditor3.InterfaceActive"/>.
		/// </summary>
		public bool InterfaceActive { get; private set; }

		/// <summary>
		/// Implements <see cref="IPOUEditor3.SetInstancePath"/>.
		/// </summary>
		/// <param name="stInstancePath"></param>
		/// <param name="bClickable"></param>
		public void SetInstancePath(string stInstancePath, bool bClickable)
		{
			// Sets the header text and whether it can be clicked, without changing its visibility;
			// UpdateInfoBarControl rewrites the text on the next online state change or Reload.
			if (_infoBarControl != null)
			{
				_infoBarControl.HeaderText = stInstancePath;
				_infoBarControl.HeaderClickable = bClickable;
			}
		}

		/// <summary>
		/// Implements <see cref="IPOUEditor3.ActivePaneIndex"/>.
		/// </summary>
		public int ActivePaneIndex
		{
			get
			{
				// InterfaceActive starts out false, so until a pane gets focus the implementation
				// counts as active and index 1 is returned.
				return InterfaceActive ? 0 : 1;
			}

			set
			{
				// Only 0 (interface) and 1 (implementation) are valid, matching the order in
				// Panes.
				if (value < 0 || value > 1)
				{
					throw new ArgumentOutOfRangeException("The value has to within a range between 0 and 1");
				}

				// The flag is set before Focus; Focus can raise the pane's Enter handler, which
				// releases the freeze, and because the flag is already false for index 1, that
				// handler does not save the editor.
				if (value == 0)
				{
					InterfaceActive = true;
					_interfaceEditorView.Control.Focus();
				}
				else
				{
					InterfaceActive = false;
					_implementationEditorView.Control.Focus();
				}
			}
		}

		/// <summary>
		/// Implements <see cref="IPOUEditor3.CollapseByDefault"/>.
		/// </summary>
		public bool CollapseByDefault
		{
			// Always false for this editor.
			get { return false; }
		}

		#endregion
	}
}
