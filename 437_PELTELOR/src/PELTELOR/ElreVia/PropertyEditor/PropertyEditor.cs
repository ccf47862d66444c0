/*
 * Wraps a nested IEC text editor as the editor view for property objects. The constructor creates
 * that editor, gives it the shared property text document provider, and hosts its control in an
 * info bar panel whose header shows the online instance path. Most editing, printing,
 * find-replace, localization and online members forward to the nested editor, casting to optional
 * interfaces and returning a default when it lacks them. The editor caches a meta object that
 * Save, Reload and SetObject drop, and keeps a selection freeze that returns a stored selection
 * until Reload, UnmarkAll or a user-made selection ends it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ProjectLocalization;


namespace PELTELOR.ElreVia.PropertyEditor
{
	[TypeGuid("{e38ba2bd-f6b5-45ac-9ef4-416d61536d7f}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_property.htm")]
	[AssociatedOnlineHelpTopic("core.frame.overview.chm::/properties.htm")]
	public class PropertyEditor :	UserControl,
									IEditor,
									IEditorView,
									IHasOnlineMode,
									IGenericInterfaceExtensionProvider,
									IEditorBasedFindReplace,
									INotifyOnVisibilityChanged,
									IPrintable,
									ISupportsMultiSelection,
									IRefactoringCommandContext,
									ILocalizableEditor,
                                    ISupportOnlineInstancePreselection,
                                    IFreezableSelection,
                                    IContextBasedSelection
	{
		/// <summary>
		/// Hosts the nested editor's control; its header shows the instance path only while online.
		/// </summary>
		private InfoBarControl _basePanel = new InfoBarControl();

		/// <summary>
		/// One provider shared by every editor instance; the provider class has no fields, so
		/// instances share no state through it.
		/// </summary>
		private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER=new PropertyTextDocumentProvider();

		/// <summary>
		/// The nested editor that does the actual text work; almost every member forwards to it.
		/// </summary>
		private IIECTextEditor _interfaceEditorView = null;

		/// <summary>
		/// Project handle and object GUID come from SetObject and drive Equals, GetHashCode,
		/// Caption, Description and the object getters.
		/// </summary>
		private int _nProjectHandle;
		private Guid _objectGuid;
		/// <summary>
		/// Cached read or writable copy of the edited object; null means the next getter asks the
		/// object manager again.
		/// </summary>
		private IMetaObject _metaObject;
		private OnlineState _onlineState;
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
		private bool _bLocalizationActive;
		/// <summary>
		/// Freeze state: -1 values and an empty range list mean nothing is frozen.
		/// </summary>
		private bool _selectionFreeze;
		private long _freezeSelectionPos = -1;
		private int _freezeSelectionLength = -1;
		private IEnumerable<SourceRange> _freezeSelectionRange = new SourceRange[0];
		/// <summary>
		/// Last selection set through Select with positive length, used to tell a user's selection
		/// from a programmatic one.
		/// </summary>
		private long _lastSelectedPos = -1;
		private int _lastSelectedLen = -1;

		public PropertyEditor()
		{
			InitializeComponent();

			_interfaceEditorView = APEnvironment.CreateIECTextEditor();

			Debug.Assert(_interfaceEditorView!=null);
			// The nested editor gets this view as owner, the icons, the shared document provider
			// and monitoring mode.
			_interfaceEditorView.Initialize(this,this.SmallIcon,this.LargeIcon,TEXT_DOCUMENT_PROVIDER,MonitoringMode.Monitoring,false);

            ((IView)_interfaceEditorView).Control.Dock = DockStyle.Fill;
            // Newer control interfaces are optional: themes and caret tracking are only switched
            // on when the control supports them.
            IIECTextEditor8 editor = ((IView)_interfaceEditorView).Control as IIECTextEditor8;
            if (editor != null)
            {
                editor.EnableThemes = true;
            }

            IIECTextEditor9 textEditor9 = ((IView)_interfaceEditorView).Control as IIECTextEditor9;
            if (textEditor9 != null)
            {
                // Caret updates let a user-made selection end a selection freeze; without
                // IIECTextEditor9 a freeze only ends through Reload, UnmarkAll or
                // SetSelectionFreeze.
                textEditor9.CaretUpdated += OnCaretUpdated;
            }

            _basePanel.HeaderVisible = false;
            _basePanel.ContentControl = ((IView)_interfaceEditorView).Control;
            _basePanel.Dock=DockStyle.Fill;

            // The info bar panel becomes the only child control.
            Controls.Clear();
			Controls.Add(_basePanel);

			// When this is null, RaiseEvent, AttachToEvent and DetachFromEvent throw
			// NotImplementedException.
			_baseGenericInterfaceExtensionProvider=APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}

		#region Overrides

		/// <summary>
		/// Two editors are equal when they edit the same object in the same project, whatever their
		/// other state; GetHashCode XORs the same two fields to stay consistent with this.
		/// </summary>
		public override bool Equals(object obj)
		{
			PropertyEditor itf = obj as PropertyEditor;
			return (itf!=null && _nProjectHandle==itf._nProjectHandle && _objectGuid==itf._objectGuid);
		}

		public override int GetHashCode()
		{
			return _nProjectHandle.GetHashCode()^_objectGuid.GetHashCode();
		}

		#endregion

		#region IEditor Members

		/// <summary>
		/// Loads a read copy on first use and keeps it until Reload, SetObject or Save drops it, or
		/// GetObjectToModify replaces it.
		/// </summary>
		public IMetaObject GetObjectToRead()
		{
			if (_metaObject==null)
				_metaObject=APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle,_objectGuid);
			return _metaObject;
		}

		/// <summary>
		/// Drops the cache so the next read refetches, refreshes the nested editor and panel
		/// header, and ends any freeze so stale stored positions are not returned.
		/// </summary>
		public void Reload()
		{
			_metaObject=null;

			Debug.Assert(_interfaceEditorView!=null);
			_interfaceEditorView.Reload();
			UpdateBasePanel();
			SetSelectionFreeze(false, SelectionContext.Editor);
        }

		public Guid ObjectGuid
		{
			get {return _objectGuid;}
		}

		/// <summary>
		/// Clearing the cache stops a getter from returning the previously edited object.
		/// </summary>
		public void SetObject(int nProjectHandle,Guid objectGuid)
		{
			_nProjectHandle=nProjectHandle;
			_objectGuid=objectGuid;
			_metaObject=null;

			Debug.Assert(_interfaceEditorView!=null);
			_interfaceEditorView.SetObject(nProjectHandle,objectGuid);

		}

		public int ProjectHandle
		{
			get {return _nProjectHandle;}
		}

		/// <summary>
		/// The nested editor saves first; if the cached copy is still writable it goes back to the
		/// object manager with the commit flag and the cache is dropped.
		/// </summary>
		public void Save(bool bCommit)
		{
			Debug.Assert(_interfaceEditorView!=null);
			_interfaceEditorView.Save(bCommit);

			if (_metaObject!=null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
			{
				APEnvironment.ObjectMgr.SetObject(_metaObject,bCommit,Editor);
				_metaObject=null;
			}
		}

		/// <summary>
		/// Reuses a cached writable copy, otherwise replaces the cache with a fresh one; any
		/// exception returns null and leaves the cache as it was.
		/// </summary>
		public IMetaObject GetObjectToModify()
		{
			try
			{
				// Hat der Interface Editor das Objekt noch im Writemodus?
				if (_metaObject!=null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
					return _metaObject;
				else
				{
					// Interface Editor war nicht Eigentümer des Objekts, also hol's vom Objektmanager
					_metaObject=APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle,_objectGuid);
					return _metaObject;
				}
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Only positive lengths are recorded: Select(10, 5) records 10 and 5, while Select(10, 0)
		/// moves the caret and keeps the earlier record.
		/// </summary>
		public void Select(long nPosition,int nLength)
		{
			Debug.Assert(_interfaceEditorView!=null);
			if(nLength > 0)
			{
				_lastSelectedPos = nPosition;
				_lastSelectedLen = nLength;
			}
			_interfaceEditorView.Select(nPosition,nLength);
		}

		public void Select(IEnumerable<SourceRange> selection)
		{
			MultiSelectionHelper.Select(_interfaceEditorView, selection);
		}

		public void UnmarkAll(object tag)
		{
			Debug.Assert(_interfaceEditorView!=null);
			_interfaceEditorView.UnmarkAll(tag);
			SetSelectionFreeze(false, SelectionContext.Editor);
		}
		public IEditor Editor
		{
			get {return this;}
		}

		public void Mark(long nPosition,int nLength,object tag)
		{
			Debug.Assert(_interfaceEditorView!=null);
			_interfaceEditorView.Mark(nPosition,nLength,tag);
		}

		/// <summary>
		/// Reads the live selection, bypassing any freeze, through the context-aware call when the
		/// nested editor offers it.
		/// </summary>
		private void GetSelectionReal(SelectionContext sc, out long nPosition, out int nLength)
		{
			Debug.Assert(_interfaceEditorView!=null);
			IContextBasedSelection contextBasedView=_interfaceEditorView as IContextBasedSelection;
			if(contextBasedView!=null)
			{
				contextBasedView.GetSelection(sc, out nPosition, out nLength);
			}
			else
			{
				_interfaceEditorView.GetSelection(out nPosition,out nLength);
			}
		}
		
		/// <summary>
		/// The context is ignored; going through the plain overload keeps the last-selected record
		/// up to date.
		/// </summary>
		public void Select(SelectionContext sc, long nPosition, int nLength)
		{
			Select(nPosition, nLength);
		}
		public void GetSelection(SelectionContext sc, out long nPosition, out int nLength)
		{
			// While frozen, the stored values come back without asking the nested editor.
			if(_selectionFreeze)
			{
				nPosition = _freezeSelectionPos;
				nLength = _freezeSelectionLength;
				return;
			}
			GetSelectionReal(sc, out nPosition, out nLength);
		}
		public void GetSelection(out long nPosition,out int nLength)
		{
			GetSelection(SelectionContext.Editor, out nPosition, out nLength);
		}

		public IEnumerable<SourceRange> GetSelection()
		{
			// The multi-range form follows the same freeze rule.
			if(_selectionFreeze)
				return _freezeSelectionRange;
			return MultiSelectionHelper.GetSelection(_interfaceEditorView);
		}

		public int ComparePositions(long nPosition1,long nPosition2)
		{
			Debug.Assert(_interfaceEditorView!=null);
			return _interfaceEditorView.ComparePositions(nPosition1,nPosition2);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			Debug.Assert(_interfaceEditorView!=null);
			return _interfaceEditorView.CanExecuteStandardCommand(commandGuid);
		}

		/// <summary>
		/// On a first freeze the flag is still false, so both GetSelection calls read the live
		/// selection; freezing again while frozen just re-stores the stored values. Unfreezing
		/// resets the -1 markers and the empty range list.
		/// </summary>
		public void SetSelectionFreeze(bool freeze, SelectionContext sc)
		{
			if(freeze)
			{
				GetSelection(sc, out _freezeSelectionPos, out _freezeSelectionLength);
				_freezeSelectionRange = GetSelection();
			}
			else
			{
				_freezeSelectionLength = -1;
				_freezeSelectionPos =-1;
				_freezeSelectionRange = new SourceRange[0];
				freeze = false;
			}
			_selectionFreeze = freeze;
		}

		/// <summary>
		/// The context is ignored: one flag covers every selection context.
		/// </summary>
		public bool IsSelectionFrozen(SelectionContext sc)
		{
			return _selectionFreeze;
		}

		/// <summary>
		/// A selection counts as user-made when it is non-empty and differs from the last Select.
		/// Example: after Select(10, 5), a live 10/5 is not user-made, 12/3 is, and 12/0 is not.
		/// </summary>
		private bool SelectionTriggeredByUser()
		{
			long pos;
			int len;
			GetSelectionReal(SelectionContext.FromUser, out pos, out len);
			return (_lastSelectedPos != pos || _lastSelectedLen != len) && len > 0;
		}

		/// <summary>
		/// Called on every caret move; caret moves caused by this editor's own Select leave the
		/// freeze in place.
		/// </summary>
		public void OnCaretUpdated(object sender, int iCaretPosition)
		{
			if (_selectionFreeze && SelectionTriggeredByUser())
			{
				SetSelectionFreeze(false, SelectionContext.Editor);
			}
		}
        #endregion

        #region InitializeComponent

		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyEditor));
			this.SuspendLayout();
			// 
			// PropertyEditor
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "PropertyEditor";
			this.ResumeLayout(false);

		}

		#endregion

		#region IEditorView Members

		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// The nested editor's control is the only pane.
		/// </summary>
		public Control[] Panes
		{
			get {return new Control[] {((IView)_interfaceEditorView).Control};}
		}

		public Icon LargeIcon
		{
			get {return this.SmallIcon;}
		}

		public string Caption
		{
			get
			{
				// Objects with a parent are shown as Parent.Child, for example FB_Motor.Speed,
				// localized as a name when localization is active and a manager exists; other
				// objects show their own name.
				IMetaObjectStub st=APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle,_objectGuid);
				Debug.Assert(st!=null);
				if (st.ParentObjectGuid!=Guid.Empty)
				{
					IMetaObjectStub par=APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle,st.ParentObjectGuid);
					Debug.Assert(par!=null);
					// $LOC: $LOC[ $LOC_COMMENT: This string is also used to refer in source code to a method of a function block
					// or a method of an interface, e.g. MyFB.MethodOfMyFB or MyInterface.MethodOfMyInterface. Do not localize.]
					string name = string.Format("{0}.{1}",par.Name,st.Name); 
					if(APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive)
						return APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(name, LocalizationContent.Names);
					else
						return name;
				}
				else
					return st.Name;
			}
		}

		public string Description
		{
			get
			{
				return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle,_objectGuid);
			}
		}

		public DockingPosition DefaultDockingPosition
		{
			get {return DockingPosition.MDIChild;}
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			Debug.Assert(_interfaceEditorView!=null);
			_interfaceEditorView.ExecuteStandardCommand(commandGuid);
		}

		#endregion

		#region IView Members

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.PropertyEditor.Resources.PropertySmall.ico");}
		}

		#endregion

		#region IModelessEditorView Members

		public DockingPosition PossibleDockingPositions
		{
			get { return DockingPosition.MDIChild; }
		}

		#endregion

		#region IComponent Members

		public static Guid TypeGuid
		{
			get {return ((TypeGuidAttribute)typeof(PropertyEditor).GetCustomAttributes(typeof(TypeGuidAttribute),false)[0]).Guid;}
		}

		#endregion

		#region IGenericInterfaceExtensionProvider members

		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			// Event members pass straight through to the provider created in the constructor.
			if (_baseGenericInterfaceExtensionProvider!=null)
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			else
				throw new NotImplementedException();
		}

		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider!=null)
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider!=null)
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Only UndoableReplace is offered; any other name reports false.
		/// </summary>
		public bool IsFunctionAvailable(string stFunction)
		{
			if (stFunction==null)
				throw new ArgumentNullException("stFunction");

			switch (stFunction)
			{
				case "UndoableReplace":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Expects a document element with nPosition, nLength and stReplacement children; the
		/// Output element's text becomes "true" or "false". Unknown function names return an empty
		/// Output element, and a missing child or unparsable number throws.
		/// </summary>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction==null)
				throw new ArgumentNullException("stFunction");
			if (functionData==null)
				throw new ArgumentNullException("functionData");

			XmlDocument result=new XmlDocument();
			result.AppendChild(result.CreateElement("Output"));

			switch (stFunction)
			{
				case "UndoableReplace":
					Int64 nPosition=Int64.Parse(functionData.DocumentElement["nPosition"].InnerText);
					int nLength=Int32.Parse(functionData.DocumentElement["nLength"].InnerText);
					string stReplacement=functionData.DocumentElement["stReplacement"].InnerText;
					result.DocumentElement.InnerText=XmlConvert.ToString(UndoableReplace(nPosition, nLength, stReplacement));
					break;
			}

			return result;
		}

		#endregion

		#region IEditorBasedFindReplace Members

		/// <summary>
		/// Tries the nested editor's direct replace first; if that is missing or returns false, it
		/// retries through the nested editor's CallFunction with the same XML shape accepted above.
		/// Returns false when neither path succeeds.
		/// </summary>
		public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
		{
			if (_interfaceEditorView!=null)
			{
				if (_interfaceEditorView is IEditorBasedFindReplace && ((IEditorBasedFindReplace)_interfaceEditorView).UndoableReplace(nPosition, nLength, stReplacement))
					return true;
				if (_interfaceEditorView is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)_interfaceEditorView).IsFunctionAvailable("UndoableReplace"))
				{
					XmlDocument input=new XmlDocument();
					input.AppendChild(input.CreateElement("Input"));
					input.DocumentElement.AppendChild(input.CreateElement("nPosition"));
					input.DocumentElement["nPosition"].InnerText=nPosition.ToString();
					input.DocumentElement.AppendChild(input.CreateElement("nLength"));
					input.DocumentElement["nLength"].InnerText=nLength.ToString();
					input.DocumentElement.AppendChild(input.CreateElement("stReplacement"));
					input.DocumentElement["stReplacement"].InnerText=stReplacement;

					XmlDocument result=((IGenericInterfaceExtensionProvider)_interfaceEditorView).CallFunction("UndoableReplace", input);
					// A null result or "False" text falls through to false; text that is not a
					// boolean makes Boolean.Parse throw.
					if (result!=null && Boolean.Parse(result.DocumentElement.InnerText))
						return true;
				}
			}

			return false;
		}

		#endregion

		#region INotifyOnVisibilityChanged Members

		public void OnVisibilityChanged(bool bVisible)
		{
			// Visibility notices reach the nested editor only when it implements the interface;
			// otherwise they are dropped.
			if (_interfaceEditorView is INotifyOnVisibilityChanged)
				((INotifyOnVisibilityChanged)_interfaceEditorView).OnVisibilityChanged(bVisible);
		}

		public void EnableVisibilityChangeNotification()
		{
			if (_interfaceEditorView is INotifyOnVisibilityChanged)
				((INotifyOnVisibilityChanged)_interfaceEditorView).EnableVisibilityChangeNotification();
		}

		#endregion

		#region IPrintable Members

		public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
		{
			// Null when the nested editor cannot print.
			if (_interfaceEditorView is IPrintable)
				return ((IPrintable)_interfaceEditorView).CreatePrintPainter(nPosition, nLength);
			else
				return null;
		}

		#endregion

		#region IRefactoringCommandContext Members

		public RefactoringContextType GetRefactoringContext(out Guid signatureGuid,out string stDescription)
		{
			try
			{
				// An object without a parent, or any exception while reading, gives the Empty
				// context with an empty GUID and description.
				IMetaObject obj=this.GetObjectToRead();

				// Parent of IMetaObject is RefactoringSignature
				signatureGuid=obj.ParentObjectGuid;
				if (signatureGuid!=Guid.Empty)
				{
					stDescription=obj.Name;
					return RefactoringContextType.Signature;
				}
			}
			catch{}

			signatureGuid=Guid.Empty;
			stDescription=String.Empty;
			return RefactoringContextType.Empty;
		}



		#endregion

		#region ILocalizableObject Members

		/// <summary>
		/// Stores the flag that Caption and the panel header read, then passes object and flag on
		/// when the nested editor supports localization.
		/// </summary>
		public void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive)
		{
			_bLocalizationActive = bLocalizationActive;
			ILocalizableEditor nestedLocalizableEditor = _interfaceEditorView as ILocalizableEditor;
			if (nestedLocalizableEditor!=null)
				nestedLocalizableEditor.SetLocalizedObject(obj, bLocalizationActive);
		}

		public bool IsComment(long nPositionCombined, string stText)
		{
            ILocalizableEditor nestedLocalizableEditor = _interfaceEditorView as ILocalizableEditor;
            // False when the nested editor has no localization support.
            return nestedLocalizableEditor != null && nestedLocalizableEditor.IsComment(nPositionCombined, stText);
		}

		#endregion

		#region ISupportOnlineInstancePreselection Members

		/// <summary>
		/// Both preselection members return an empty string when the nested editor lacks the
		/// interface.
		/// </summary>
		public string GetPreselectedType(long nPosition)
		{
			ISupportOnlineInstancePreselection nestedEditor=_interfaceEditorView as ISupportOnlineInstancePreselection;
			string stType=string.Empty;
			if (nestedEditor!=null)
				stType=nestedEditor.GetPreselectedType(nPosition);
			return stType;
		}

		public string GetInstancePath(long nPosition)
		{
			ISupportOnlineInstancePreselection nestedEditor=_interfaceEditorView as ISupportOnlineInstancePreselection;
			string stInstancePath=string.Empty;
			if (nestedEditor!=null)
				stInstancePath=nestedEditor.GetInstancePath(nPosition);
			return stInstancePath;
		}
		#endregion

		#region IHasOnlineMode members

		private void UpdateBasePanel()
		{
			// An empty online application GUID means offline, so the header is hidden.
			if (this.OnlineState.OnlineApplication==Guid.Empty)
			{
				_basePanel.HeaderVisible=false;
				return;
			}
			// The header text is the instance path, localized only when a manager exists and
			// localization is active.
			_basePanel.HeaderText=APEnvironment.LocalizationManagerOrNull!=null && this._bLocalizationActive?
				APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(this.OnlineState.InstancePath)
				:this.OnlineState.InstancePath;
			_basePanel.HeaderVisible=true;
		}

		public bool SelectOnlineState(OnlineUI.IOnlineUIServices uiServices, out OnlineState onlineState)
		{
			if (uiServices==null)
				throw new ArgumentNullException("uiServices");

			IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
			Debug.Assert(stub!=null);

			// The online state is chosen for the parent object, then this object's name is
			// appended: a parent path App.Main.fb becomes App.Main.fb.Speed for an object named
			// Speed. Offline states and null paths are left as they are.
			bool result=uiServices.SelectOnlineState(_nProjectHandle, stub.ParentObjectGuid, out onlineState);
			// complete instancepath with own item name
			if (onlineState.OnlineApplication!=Guid.Empty && onlineState.InstancePath!=null)
				onlineState.InstancePath+="."+stub.Name;
			return result;
		}

		public OnlineState OnlineState
		{
			get
			{
				return _onlineState;
			}
			set
			{
				// The nested editor gets the new state first; the field must be set before
				// UpdateBasePanel, which reads it, and the frame caption is refreshed as well.
				Debug.Assert(_interfaceEditorView!=null);
				if (_interfaceEditorView!=null && _interfaceEditorView is IHasOnlineMode)
					((IHasOnlineMode)_interfaceEditorView).OnlineState=value;
				_onlineState=value;
				APEnvironment.Engine.Frame.UpdateCaption(this);
				UpdateBasePanel();
			}
		}
		#endregion

	}
}
