/*
 * Hosts a switchable declaration editor inside an info bar panel as a WinForms editor control for
 * GVL objects, and forwards most editing, selection, printing, localization and online calls to
 * that inner editor after checking which optional interfaces it implements. The meta object is
 * cached: it is read lazily, swapped for a modifiable copy by GetObjectToModify, and written back
 * and dropped by Save. The online state drives the info bar header, which shows the instance path,
 * and clicking the header opens another view of the same object. A selection can be frozen while
 * the inner editor is in GUI mode, and a changed selection made by the user releases it again.
 * GVLTextDocumentProvider gives the inner editor the text document taken from the GVL's interface.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Utilities;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using PELTELOR.ElreVia.Core.OnlineHelp;


namespace PELTELOR.ElreVia.GVLEditor
{
	[TypeGuid("{51D3D309-AFBA-492a-AD6E-3F492E1F2679}")] 
	[SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes", Justification = "Class cannot be divided into subclasses because of released interfaces")]
	public class GVLEditor : UserControl,
		IEditor, IEditorView, IHasOnlineMode, IPrintable, IGenericInterfaceExtensionProvider, IEditorBasedFindReplace, INotifyOnVisibilityChanged,
		ILocalizableEditor, ISupportOnlineInstancePreselection, IFreezableSelection, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Shared by every editor instance and handed to the inner editor in the constructor.
		/// </summary>
		private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new GVLTextDocumentProvider();
		/// <summary>
		/// Wraps the inner editor control; its header is shown only while an online application and
		/// an instance path are set.
		/// </summary>
		private InfoBarControl _basePanel = new InfoBarControl();

		public GVLEditor()
		{
			InitializeComponent();
			// Created after InitializeComponent; Initialize receives SmallIcon twice in effect,
			// because LargeIcon returns SmallIcon.
			_interfaceEditorView = APEnvironment.CreateSwitchableDeclarationEditor();
			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.Initialize(this, SmallIcon, LargeIcon, TEXT_DOCUMENT_PROVIDER, UnresolvedDeclarationContext.None);
			_interfaceEditorView.Control.Dock = DockStyle.Fill;

			_basePanel.ContentControl = _interfaceEditorView.Control;
			_basePanel.HeaderVisible = false;
			_basePanel.Dock = DockStyle.Fill;
			_basePanel.HeaderClick += OnBasePanelHeaderClick;
			Controls.Add(_basePanel);

			if (_interfaceEditorView.Control is ISwitchableDeclarationEditor3)
			{
				((ISwitchableDeclarationEditor3)_interfaceEditorView.Control).EnableThemes = true;
			}

			// we need to check if the editor supports freeze selection
			// the current selection will be saved as long as the freezing is active
			ISwitchableDeclarationEditor5 ed5 = _interfaceEditorView.Control as ISwitchableDeclarationEditor5;
			// Only editors implementing version 5 report caret updates; without them a frozen
			// selection is released only through Reload, UnmarkAll or SetSelectionFreeze.
			if (ed5 != null)
				ed5.CaretUpdated += new CaretUpdateCallback(OnCaretUpdated);

			// May be null, in which case RaiseEvent, AttachToEvent and DetachFromEvent throw
			// NotImplementedException.
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}


		//---------------------------------------------------------------------

		private static readonly Guid GUID_FILELINK = new Guid("{0E9188E9-4F07-4676-AFB5-399BCDDBC44B}");

		private ISwitchableDeclarationEditor _interfaceEditorView;

		/// <summary>
		/// Set by SetObject; together with _objectGuid and _onlineState it defines equality.
		/// </summary>
		private int _nProjectHandle;

		private Guid _objectGuid;

		/// <summary>
		/// Cached object, either a read copy or a modifiable one; null means it is fetched again on
		/// next use.
		/// </summary>
		private IMetaObject _metaObject;

		private OnlineState _onlineState;

		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

		/// <summary>
		/// Set by SetLocalizedObject; decides whether Caption and the header text are localized.
		/// </summary>
		private bool _bLocalizationActive;

		private bool _selectionFreeze;

		private System.ComponentModel.Container components;

		/// <summary>
		/// Frozen selection, which stays at -1 whenever no freeze is active.
		/// </summary>
		private long _freezeSelectionPos = -1;

		private int _freezeSelectionLength = -1;

		/// <summary>
		/// Last non-empty selection made through Select, used to tell user selections from
		/// selections set programmatically.
		/// </summary>
		private long _lastSelectedPos = -1;

		private int _lastSelectedLen = -1;


		//---------------------------------------------------------------------

		public override bool Equals(object obj)
		{
			// Two editors on the same object but with different online states are not equal.
			GVLEditor other = obj as GVLEditor;
			return other != null
				&& _nProjectHandle == other._nProjectHandle
				&& _objectGuid == other._objectGuid
				&& _onlineState.Equals(other._onlineState);
		}

		public override int GetHashCode()
		{
			// Combines the same three fields that Equals compares, so equal editors hash alike.
			return
				_nProjectHandle.GetHashCode()
				^ _objectGuid.GetHashCode()
				^ _onlineState.GetHashCode();
		}


		//---------------------------------------------------------------------

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
		

		//---------------------------------------------------------------------

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GVLEditor));
			this.SuspendLayout();
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "GVLEditor";
			this.ResumeLayout(false);

		}
		#endregion


		//---------------------------------------------------------------------

		public IMetaObject GetObjectToRead()
		{
			// Returns a modifiable copy if GetObjectToModify cached one; otherwise loads a read
			// copy once.
			if (_metaObject == null)
			{
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
			}
			return _metaObject;
		}

		public void Reload()
		{
			// Drops the cache, reloads the inner editor, refreshes the header and releases any
			// selection freeze.
			_metaObject = null;
			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.Reload();
			UpdateBasePanel();
			SetSelectionFreeze(false, SelectionContext.None);
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			// The cached object belonged to the previous object, so it is cleared.
			_metaObject = null;

			// Declaration context for the inner interface editor
			ISwitchableDeclarationEditor4 declEditor = _interfaceEditorView as ISwitchableDeclarationEditor4;
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
			// The stub is dereferenced here, so it must exist; persistent GVLs give the inner
			// editor persistent declaration flags.
			if (declEditor != null && typeof(IPersistentGVLObject).IsAssignableFrom(mos.ObjectType))
			{
				declEditor.UnresolvedDeclarationContextFlags = UnresolvedDeclarationContextFlags.Persistent | UnresolvedDeclarationContextFlags.PersistentIsDB;
			}

			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.SetObject(nProjectHandle, objectGuid);
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public void Save(bool bCommit)
		{
			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			// The inner editor saves first; then a modifiable cached object is written back and
			// cleared, so the next read fetches a fresh copy.
			_interfaceEditorView.Save(bCommit);

			// Always set object if in modify mode for legacy reasons.
			if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
			{
				APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
				_metaObject = null;
			}
		}

		public IMetaObject GetObjectToModify()
		{
			// Each failure path, including any exception thrown inside, returns null instead of
			// propagating.
			try
			{
				// Checks run on the cached object if there is one, otherwise on a read copy.
				IMetaObject metaObject = _metaObject != null ? _metaObject : APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

				// For generated objects, each protector may veto by setting Exception; the first
				// veto returns null and the remaining protectors are not asked.
				if (metaObject.Object is IGenerateableObject)
				{
					MetaObjectCancelEventArgs args = new MetaObjectCancelEventArgs(metaObject);
					foreach (IGeneratedObjectProtector gop in APEnvironment.GeneratedObjectProtectors)
					{
						gop.CheckPermissionToModify(this.Editor, args);
						if (args.Exception != null)
							return null;
					}
				}

				// If FileLink assigned, don't allow modification.
				IFileLink link = metaObject.GetProperty(GUID_FILELINK) as IFileLink;
				// Only an import link with a non-empty file name blocks editing; other linkage
				// types still allow modification.
				if (link != null && !string.IsNullOrEmpty(link.FileName) && link.Linkage == LinkType.Import)
				{
					return null;
				}

				// An already modifiable cached object is returned as is, so a second modify
				// request is not made.
				if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				{
					return _metaObject;
				}

				_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				return _metaObject;
			}
			catch (Exception)
			{
			}
			return null;
		}

		public void UnmarkAll(object tag)
		{
			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.UnmarkAll(tag);
			// Unmarking also releases a frozen selection.
			SetSelectionFreeze(false, SelectionContext.None);
		}

		public IEditor Editor
		{
			get { return this; }
		}

		public void Mark(long nPosition, int nLength, object tag)
		{
			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.Mark(nPosition, nLength, tag);
		}

		// Avoids reimplementation of IFreezableSelection functionality in SetSelectionFreeze, IsSelectionFrozen etc. methods
		private void GetSelectionReal(SelectionContext sc, out long nPosition, out int nLength)
		{
			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			// Bypasses the freeze; the context is used only when the inner editor supports
			// context-based selection and is ignored otherwise.
			IContextBasedSelection ctxSel = _interfaceEditorView as IContextBasedSelection;
			if (ctxSel != null)
			{
				ctxSel.GetSelection(sc, out nPosition, out nLength);
			}
			else
			{
				_interfaceEditorView.GetSelection(out nPosition, out nLength);
			}
		}

		public void Select(long nPosition, int nLength)
		{
			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			// Only non-empty selections are recorded, so a zero-length caret placement does not
			// overwrite the last programmatic selection.
			if (nLength > 0)
			{
				_lastSelectedPos = nPosition;
				_lastSelectedLen = nLength;
			}
			_interfaceEditorView.Select(nPosition, nLength);
		}

		public void Select(SelectionContext sc, long nPosition, int nLength)
		{
			// The context is ignored.
			Select(nPosition, nLength);
		}

		public void GetSelection(SelectionContext sc, out long nPosition, out int nLength)
		{
			// While frozen, returns the captured values whatever the context and whatever the
			// inner editor currently shows.
			if (_selectionFreeze)
			{
				nPosition = _freezeSelectionPos;
				nLength = _freezeSelectionLength;
				return;
			}
			GetSelectionReal(sc, out nPosition, out nLength);
		}

		public void GetSelection(out long nPosition, out int nLength)
		{
			GetSelection(SelectionContext.None, out nPosition, out nLength);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			return _interfaceEditorView.CanExecuteStandardCommand(commandGuid);
		}

		public Control Control
		{
			get { return this; }
		}

		public Control[] Panes
		{
			// A new array is built on each access.
			get { return new Control[] { _interfaceEditorView.Control }; }
		}

		public System.Drawing.Icon LargeIcon
		{
			get { return SmallIcon; }
		}

		public string Caption
		{
			get
			{
				// Localized only when a localization manager exists and localization has been
				// turned on by SetLocalizedObject.
				string stName = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
				if (APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive)
				{
					return APEnvironment.LocalizationManagerOrNull.GetLocalization(
						stName, LocalizationContent.Names);
				}
				return stName;
			}
		}

		public string Description
		{
			get
			{
				// Two lines: the object's full name, then the text for the online application and
				// instance path.
				return string.Format(
					"{0}\r\n{1}",
					APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid),
					StringHelper.GetOnlineStateString(
						_onlineState.OnlineApplication,
						_onlineState.InstancePath));
			}
		}

		public DockingPosition DefaultDockingPosition
		{
			get { return DockingPosition.Float; }
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.ExecuteStandardCommand(commandGuid);
		}

		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.GVLEditor.Resources.GVLSmall.ico"); }
		}

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.Float; }
		}

		public int ComparePositions(long nPosition1, long nPosition2)
		{
			System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
			return _interfaceEditorView.ComparePositions(nPosition1, nPosition2);
		}

		public static Guid TypeGuid
		{
			// Reads the TypeGuid attribute declared on this class; index 0 relies on that
			// attribute being present.
			get { return ((TypeGuidAttribute)typeof(GVLEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}

		public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
		{
			if (uiServices == null)
			{
				throw new ArgumentNullException("uiServices");
			}

			// Editor returns this, so the editor's own project handle and object guid are passed.
			return uiServices.SelectOnlineState(this.Editor.ProjectHandle, this.Editor.ObjectGuid, out onlineState);
		}

		private void UpdateBasePanel()
		{
			// Offline or without an instance path, the header is hidden.
			if (OnlineState.OnlineApplication == Guid.Empty || OnlineState.InstancePath == null)
			{
				_basePanel.HeaderVisible = false;
				return;
			}

			if (APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive)
			{
				_basePanel.HeaderText = APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(OnlineState.InstancePath);
			}
			else
			{
				_basePanel.HeaderText = OnlineState.InstancePath;
			}
			_basePanel.HeaderVisible = true;
		}


		//---------------------------------------------------------------------

		public OnlineState OnlineState
		{
			get
			{
				return _onlineState;
			}
			set
			{
				// If either part is missing, the application is cleared so later checks treat the
				// state as offline; the instance path is left unchanged.
				if (value.OnlineApplication == Guid.Empty || value.InstancePath == null)
				{
					value.OnlineApplication = Guid.Empty;
				}

				System.Diagnostics.Debug.Assert(_interfaceEditorView != null);
				// The inner editor gets the state first; the caption and header are refreshed only
				// after _onlineState is stored, because Description and UpdateBasePanel read it.
				if (_interfaceEditorView is IHasOnlineMode)
				{
					((IHasOnlineMode)_interfaceEditorView).OnlineState = value;
				}
				_onlineState = value;

				// update page title after online state has changed
				APEnvironment.Engine.Frame.UpdateCaption(this);

				// update info bar
				UpdateBasePanel();
			}
		}

		private void OnBasePanelHeaderClick(Object sender, EventArgs e)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
			System.Diagnostics.Debug.Assert(mos != null);

			// Asks the frame to open an editor view for the same object.
			APEnvironment.Engine.Frame.OpenEditorView(mos, Guid.Empty, null);
		}

		public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
		{
			// Returns null when the inner editor cannot print.
			IPrintable basePrintable = _interfaceEditorView as IPrintable;
			if (basePrintable == null)
			{
				return null;
			}
			return basePrintable.CreatePrintPainter(nPosition, nLength);
		}


		//---------------------------------------------------------------------

		#region IGenericExtensionInterfaceProvider Members

		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			// Delegates to the provider created in the constructor, or throws when none could be
			// created.
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
			{
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");

			// Only "UndoableReplace" is advertised, compared case-sensitively.
			if (stFunction == "UndoableReplace")
			{
				return true;
			}
			return false;
		}

		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");
			
			// Unknown function names return an empty Output element; for example nPosition 10,
			// nLength 3 and stReplacement "abc" give an Output text of "true" or "false".
			XmlDocument output = new XmlDocument();
			output.AppendChild(output.CreateElement("Output"));

			if (stFunction == "UndoableReplace")
			{
				// A missing child element makes the indexer return null, and the call then throws.
				long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
				int nLength =  int.Parse(functionData.DocumentElement["nLength"].InnerText);
				string stReplacement =  functionData.DocumentElement["stReplacement"].InnerText;
				output.DocumentElement.InnerText = XmlConvert.ToString(UndoableReplace(nPosition, nLength, stReplacement));
			}
			return output;
		}

		#endregion

		#region IEditorBasedFindReplace Members

		public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
		{
			// The direct interface is tried first; if it is missing or returns false, the generic
			// function call is tried.
			if (_interfaceEditorView is IEditorBasedFindReplace
				&& ((IEditorBasedFindReplace)_interfaceEditorView).UndoableReplace(nPosition, nLength, stReplacement))
			{
				return true;
			}

			//Try via IGenericExtensionInterfaceProvider
			if (_interfaceEditorView != null
				&& _interfaceEditorView is IGenericInterfaceExtensionProvider
				&& ((IGenericInterfaceExtensionProvider)_interfaceEditorView).IsFunctionAvailable("UndoableReplace"))
			{
				// Builds the same Input layout that CallFunction parses.
				XmlDocument input = new XmlDocument();
				input.AppendChild(input.CreateElement("Input"));
				input.DocumentElement.AppendChild(input.CreateElement("nPosition"));
				input.DocumentElement["nPosition"].InnerText = nPosition.ToString();
				input.DocumentElement.AppendChild(input.CreateElement("nLength"));
				input.DocumentElement["nLength"].InnerText = nLength.ToString();
				input.DocumentElement.AppendChild(input.CreateElement("stReplacement"));
				input.DocumentElement["stReplacement"].InnerText = stReplacement;
				XmlDocument output = ((IGenericInterfaceExtensionProvider)_interfaceEditorView).CallFunction("UndoableReplace", input);
				// XmlConvert writes "true" or "false", which Boolean.Parse accepts.
				if (output != null && Boolean.Parse(output.DocumentElement.InnerText))
				{
					return true;
				}
			}
			return false;
		}
        #endregion

        #region IFreezableSelection Members

        public void SetSelectionFreeze(bool freeze, SelectionContext sc)
        {
			// A freeze is only taken in GUI mode. If a freeze is already active, GetSelection
			// returns the old frozen values, so freezing again keeps the first selection. Every
			// other case resets the fields to -1 and forces freeze to false.
			if (freeze && _interfaceEditorView.Mode == SwitchableDeclarationEditorMode.Gui)
			{
				GetSelection(sc, out _freezeSelectionPos, out _freezeSelectionLength);
			}
			else
			{
				_freezeSelectionLength = -1;
				_freezeSelectionPos = -1;
				freeze = false;
			}
			_selectionFreeze = freeze;
        }

        public bool IsSelectionFrozen(SelectionContext sc)
        {
            // The context is ignored; a single freeze flag covers every context.
            return _selectionFreeze;
        }

		private bool SelectionTriggeredByUser()
		{
			long nPosition;
			int nLength;
			// Reads the real selection, bypassing the freeze.
			GetSelectionReal(SelectionContext.Any, out nPosition, out nLength);
			// Example: after Select(100, 5), a user selection at 120 with length 4 gives true,
			// while a bare caret move (length 0) or the unchanged 100/5 selection gives false.
			return (_lastSelectedPos != nPosition || _lastSelectedLen != nLength)
				&& nLength > 0;
		}

		public void OnCaretUpdated(object sender, int iCaretPosition)
		{
			// A freeze survives caret moves and is released only by a changed, non-empty
			// selection.
			if (_selectionFreeze && SelectionTriggeredByUser())
			{
				SetSelectionFreeze(false, SelectionContext.None);
			}
		}

		#endregion

		#region INotifyOnVisibilityChanged Members

		public void OnVisibilityChanged(bool bVisible)
		{
			// Forwarded only when the inner editor supports it.
			if (_interfaceEditorView is INotifyOnVisibilityChanged)
			{
				((INotifyOnVisibilityChanged)_interfaceEditorView).OnVisibilityChanged(bVisible);
			}
		}
        #endregion

        #region ILocalizableEditor Members

		public void EnableVisibilityChangeNotification()
		{
			if (_interfaceEditorView is INotifyOnVisibilityChanged)
			{
				((INotifyOnVisibilityChanged)_interfaceEditorView).EnableVisibilityChangeNotification();
			}
		}

        public void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive)
        {
            // Stored even when the inner editor is not localizable; Caption and the header pick it
            // up the next time they are read or refreshed.
            _bLocalizationActive = bLocalizationActive;
			if (_interfaceEditorView is ILocalizableEditor)
			{
				((ILocalizableEditor)_interfaceEditorView).SetLocalizedObject(obj, bLocalizationActive);
			}
        }

        public bool IsComment(long nPositionCombined, string stText)
        {
			// False when the inner editor is not localizable.
			return _interfaceEditorView is ILocalizableEditor
				&& ((ILocalizableEditor)_interfaceEditorView).IsComment(nPositionCombined, stText);
        }

        #endregion

        #region ISupportOnlineInstancePreselection Members

		public string GetPreselectedType(long nPosition)
		{
			ISupportOnlineInstancePreselection supportsPreselect = _interfaceEditorView as ISupportOnlineInstancePreselection;
			// Empty string when the inner editor does not support preselection.
			if (supportsPreselect != null)
			{
				return supportsPreselect.GetPreselectedType(nPosition);
			}
			return String.Empty;
		}

		public string GetInstancePath(long nPosition)
		{
			ISupportOnlineInstancePreselection supportsPreselect = _interfaceEditorView as ISupportOnlineInstancePreselection;
			if (supportsPreselect != null)
			{
				return supportsPreselect.GetInstancePath(nPosition);
			}
			return String.Empty;
		}

		#endregion


		#region IHasAssociatedOnlineHelpTopic Members

		public string GetOnlineHelpKeyword()
		{
			// No keyword; the topic is chosen by GetOnlineHelpUrl instead.
			return null;
		}

		public string GetOnlineHelpUrl()
		{
			// Depends on the cached object, so while it is not loaded (null) the non-persistent
			// topic is returned.
			if (_metaObject?.Object is IPersistentGVLObject)
			{
				return "elrevia.chm::/_fenvavel_obj_gvl_persistent.htm";
			}
			else
			{
				return "elrevia.chm::/_fenvavel_obj_gvl.htm";
			}
		}

		#endregion


	}

	/// <summary>
	/// Passes on the text document of a GVL whose interface is a text variable declaration object;
	/// any other input, including null, throws ArgumentException.
	/// </summary>
	internal class GVLTextDocumentProvider : ITextDocumentProvider
	{
		public ITextDocument GetTextDocument(IObject obj)
		{
			IGVLObject gvlObj = obj as IGVLObject;
			if (gvlObj != null)
			{
				ITextVarDeclObject textVarDeclObj = gvlObj.Interface as ITextVarDeclObject;
				if (textVarDeclObj != null)
				{
					return textVarDeclObj.TextDocument;
				}
			}
			throw new ArgumentException("Wrong type.");
		}
	}
}
