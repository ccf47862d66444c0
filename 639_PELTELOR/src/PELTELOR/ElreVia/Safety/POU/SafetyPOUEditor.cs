using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;

using System.Windows.Forms;

using System.Xml;

using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.EngineWin;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.OptionStorageWin;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.FBNetwork.DropObject;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.POU;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.SafetyChecker;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.SafetyChecker;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.SafetyEditor.CodeFormat;
using PELTELOR.ElreVia.UndoManager;

namespace PELTELOR.ElreVia.Safety.POU
{
	/// <summary>
	/// Editor window for a safetyPOU object.
	/// </summary>
	public partial class SafetyPOUEditor : AbstractSafetyOnlineEditor, ISafetyPOUEditor, ISafetyPOUEditorExtension,
		IGenericInterfaceExtensionProvider, IEditorBasedFindReplace, IPrintableEx, IHasCustomizedAutoDeclareService,
		IHasAssociatedOnlineHelpTopic, INotifyOnVisibilityChanged
	{
		#region fields

		private InfoBarControl		_basePanel = new InfoBarControl();
		private SafetyVarDeclEditor _varDeclEditor;
		private ISafetyNWLEditor2	_implementationEditor;
		
		/// <summary>
		/// If true, implementionactions of the language element will be executed in OnEditorChanged
		/// </summary>
		private bool				_changeByAutoDeclare = false;
		[ SuppressMessage ( "AP.Naming", "DelegateName" ) ]
		private EmbeddedObjectChangedEventHandler	_ifceh;
		[ SuppressMessage ( "AP.Naming", "DelegateName" ) ]
		private EmbeddedObjectChangedEventHandler	_imceh;
		private IGenericInterfaceExtensionProvider	_baseGenericInterfaceExtensionProvider;
		private bool _isInterfaceActive = false;

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		public SafetyPOUEditor()
		{
			InitializeComponent();
			try
			{
				// If creation fails the provider stays null. RaiseEvent, AttachToEvent and
				// DetachFromEvent then throw NotImplementedException.
				_baseGenericInterfaceExtensionProvider = APEnvironment.CreateGenericInterfaceExtensionProviderObject();
			}
			catch
			{
				// Prevent crashes
			}
		}

		#region Initialize

		/// <summary>
		/// Initializes this editor with the two language editor windows.
		/// </summary>
		/// <param name="implementationEditor">NWL editor.</param>
		/// <param name="varDeclEditor">VarDecl editor.</param>
		public void Initialize ( ISafetyNWLEditor2 implementationEditor, SafetyVarDeclEditor varDeclEditor )
		{
			// Only the implementation editor is checked here; varDeclEditor is used without a null
			// check in the lines below.
			if ( implementationEditor == null )
				throw new ArgumentNullException ( "implementationEditor" );
			if ( implementationEditor.Control == null )
				throw new ArgumentException ( "implementationEditor" );
			if ( implementationEditor.Editor == null )
				throw new ArgumentException ( "implementationEditor" );
			
			_implementationEditor = implementationEditor;
			_varDeclEditor = varDeclEditor;

			_splitter.Panel1.Controls.Add ( _varDeclEditor.Control );
			_splitter.Panel2.Controls.Add ( _implementationEditor.Control );

			_varDeclEditor.Control.Dock = DockStyle.Fill;
			_implementationEditor.Control.Dock = DockStyle.Fill;

			// The declaration control was first added to Panel1 directly and is then handed to
			// _basePanel as its content, so the info bar header can sit above it in online mode.
			_basePanel.ContentControl = _varDeclEditor.Control;
			_basePanel.HeaderVisible	= false;
			_basePanel.Dock = DockStyle.Fill;
			_splitter.Panel1.Controls.Add(_basePanel);

			// These Enter handlers are the only writers of _isInterfaceActive. Command routing,
			// selection and the active-part properties all follow the part that last received
			// focus.
			_varDeclEditor.Control.Enter += OnInterfaceControlEnter;
			_implementationEditor.Control.Enter += OnImplementationControlEnter;
		}

		#endregion

		#region ReadjustSplitter

		/// <summary>
		/// Readjust splitter-control between implementation and interface window.
		/// </summary>
		public void ReadjustSplitter()
		{
			//this is necessary to adjust the interface editor size within the online given view size, otherwise the scroll bars are not always correctly set by the interface editor
			int vMargin = 40; 
			if (ShowOnlineView)
			{
				vMargin = 60; 
			}
			// The declaration pane gets between a fifth and a half of the editor height, plus a
			// margin that is larger when the online view is shown. Example offline with Height
			// 500: min = 100 + 40 = 140 and max = 250 + 40 = 290. A preferred height of 0 or 120
			// gives 140, 400 gives 290, and 200 is kept.
			int minHeight = this.Height/5 + vMargin;
			int maxHeight = this.Height/2 + vMargin;
			int desiredHeight = _varDeclEditor.GetPreferredHeight();
			if ( desiredHeight == 0 || desiredHeight < minHeight )
				_splitter.SplitterDistance = minHeight;
			else if ( desiredHeight > maxHeight )
				_splitter.SplitterDistance = maxHeight;
			else
				_splitter.SplitterDistance = desiredHeight;
			// With Panel1 fixed, later resizes of the editor change only the implementation pane
			// and keep the declaration height chosen here.
			_splitter.FixedPanel = FixedPanel.Panel1;
		}

		#endregion

		#region Flow Control
		/// <summary>
		/// Gets or sets whether the connectors should be drawn with flow control or not.
		/// Is false in online and offline mode, but can be switched to true within a 
		/// specific NWL editor.
		/// </summary>
		public bool FlowControlEnabled
		{
			get
			{
				if ( _implementationEditor != null )
					return _implementationEditor.FlowControlEnabled;
				return false;
			}
			set
			{
				// Without an implementation editor the value is dropped and the getter keeps
				// returning false.
				if ( _implementationEditor != null )
					_implementationEditor.FlowControlEnabled = value;
			}
		}
		#endregion

		#region POU object changes
		/// <summary>
		/// Calls the CommitObjectChange method on the POU object.
		/// An already existing error message caused by another object is appended.
		/// </summary>
		/// <param name="pouObj"></param>
		/// <param name="callerType"></param>
		public static void DoCommitObjectChange(ISafetyPOUObject pouObj, Type callerType)
		{
			// Any failure of the commit is turned into an error message and not rethrown, so
			// callers continue as if the commit had run.
			try 
			{
				pouObj.CommitObjectChange(callerType);
			}
			catch (Exception e)
			{
				IMessageService msgService = APEnvironment.Engine.MessageService;

				msgService.Error(e.Message + StringsSafety.ObjOtherCheckManually);
			}
		}

		/// <summary>
		/// Called when an object is changed via its interface editor - content of the object
		/// is extracted and written to the doc-object.
		/// Also the gui is updated correspondently and the implementation editor is informed.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">EventArgs.</param>
		/// <exception cref="System.ApplicationException" />
		private void OnInterfaceObjectChanged(object sender, EmbeddedObjectChangedEventArgs e)
		{
			//Set Dirty Flag in UndoManager
			this.Save(!e.ErrorOccured);
			// The cache is dropped after Save, so the following GetObjectToRead calls see the
			// committed state.
			_metaObjectCache = null;
			UpdatePinInfo(false);
			//remember column width, because after refill column widths should be the same as before
			VarDeclColumns declColumnWidth = _varDeclEditor.DeclColumnWidth;
			//Update language element SAT view
			List<ISafetyDeclarationTableEntry> oldENtries = _varDeclEditor.GetVarDeclToRead().TableEntries;
			List<ISafetyDeclarationTableEntry> newEntries = ((ISafetyVarDeclObject)e.OldEmbeddedObject).TableEntries;
			// The diff runs from the entries the declaration editor reads now to those of
			// e.OldEmbeddedObject. If either list is null, Refill is skipped and the change
			// markings stay as they were.
			if ( oldENtries != null && newEntries != null )
			{
				IDiffItem[] arDiffItems = EditorsCommon.DetermineDiff((oldENtries.ToArray()), (newEntries.ToArray()),
					new SafetyDeclEntryComparer() );

				_varDeclEditor.Model.Refill(arDiffItems);
			}
			//Update highlighting of modified variables
			_varDeclEditor.Compare(e.OldEmbeddedObject);
			//restore column width to keep same values as before change of varDecl
			_varDeclEditor.DeclColumnWidth = declColumnWidth;
			//update implement l.e. if signatur or type has been changed
			UpdateImplementationEditor(null);
			// Runs only when this POU is a function block. Every other open SafetyPOUEditor then
			// reloads its implementation view, while this editor is skipped.
			ReloadAllImplementationEditors();

			EditorsCommon.TriggerParentApplicationProjectTreeUpdate(GetObjectToRead().Object);
			
		}

		/// <summary> Reloads all implementation editors </summary>
		private void ReloadAllImplementationEditors()
		{
			AbstractSafetyPOUObject pou = GetObjectToRead().Object as AbstractSafetyPOUObject;
			if (pou.ObjectMetaInfo.Type == CodeFormatObjectType.FunctionBlock)
			{
				foreach (IEditor anOpenEditor in APEnvironment.Engine.EditorManager.GetEditors())
				{
					if (anOpenEditor is SafetyPOUEditor && this != anOpenEditor)
					{
						IEditorView childEditorView = ((SafetyPOUEditor)anOpenEditor).ImplementationEditorView;
						if (childEditorView != null)
						{
							childEditorView.Editor.Reload();
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Clears interface editor change marckings and their symbols within the chnage history sidebars.
		/// </summary>
		public void ClearDeclarationEditorChangeMarkings()
		{ 
			// Refill with null clears the markings without computing a diff.
			_varDeclEditor.Model.Refill(null);
		}

		/// <summary>
		/// Called when an object is changed via its implementation editor - language element is
		/// extracted and written to the doc-object.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">EventArgs.</param>
		/// <exception cref="System.ApplicationException" />
		private void OnImplementationObjectChanged(object sender, EmbeddedObjectChangedEventArgs e)
		{
			//Set Dirty flag in UndoManger
			this.Save(!e.ErrorOccured);
			_metaObjectCache = null;
			UpdatePinInfo (false);
			//remember column width, because after refill column widths should be the same as before
			VarDeclColumns declColumnWidth = _varDeclEditor.DeclColumnWidth;
			//restore column width to keep same values as before change of varDecl
			_varDeclEditor.DeclColumnWidth = declColumnWidth;
			//update language element
			UpdateImplementationEditor(e);
			// if this change was generated by auto declare (not by manual change) we must not clear the change marks.
			if ( ChangeByAutoDeclare )
				ChangeByAutoDeclare = false;
			else
				ClearDeclarationEditorChangeMarkings();
			EditorsCommon.TriggerParentApplicationProjectTreeUpdate(GetObjectToRead().Object);
		}
		#endregion

		#region Syncron Modifications (language element and interface)

		/// <summary>
		/// Updates the content of the embedded implementation editor.
		/// </summary>
		/// <param name="e">The Changed Object. If e.Before is null, it means AutoDeclare.</param>
		public void UpdateImplementationEditor(EmbeddedObjectChangedEventArgs e)
		{
			// General actions must run before the content update, which receives e unchanged,
			// including null from OnInterfaceObjectChanged.
			_implementationEditor.GeneralActionsBeforeCommand();
			_implementationEditor.UpdateEditorContent(e);
		}
		#endregion
			
		#region Initiate Editor

		/// <summary>
		/// Fills the Labels on the editor window and calls the OnShown method in the base class.
		/// </summary>
		/// <param name="e">EventArgs.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			IObject obj = GetObjectToRead().Object;
			if (obj is SafetyExternalPOUObject)
			{
				this.Controls.Clear();
				// Controls.Clear detaches the splitter and the pin label, so an external POU shows
				// only the declaration panel and the POU info label. The panel must be taken out
				// of the splitter first, because a control has only one parent.
				this._splitter.Panel1.Controls.Remove(this._basePanel);
				this.Controls.Add(this._basePanel);
				// Added after _basePanel, the label gets its Top dock laid out first, because
				// Windows Forms docks in reverse z-order. The Fill panel then takes the remaining
				// space below it.
				this.Controls.Add(this._labelPOUInfo);
				this._labelPOUInfo.Dock = DockStyle.Top;
			}
			UpdatePinInfo (true);

			// read line numbers
			((SafetyVarDeclObject)((AbstractSafetyPOUObject)obj).Interface).ReadLineNumberDictFromPOUObject();
		}

		/// <summary>
		/// Flags all childs as changed, so that they are redrawn in the next update.
		/// </summary>
		public override void MarkEverythingAsChanged()
		{
			_varDeclEditor.MarkEverythingAsChanged();
			_implementationEditor.MarkEverythingAsChanged();
		}

		#endregion

		#region Destroy

		/// <summary>
		/// Clears the editor if it is closed and not referencable anymore.
		/// </summary>
		/// <param name="e">EventArgs.</param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			try 
			{
				base.OnHandleDestroyed(e);
				// Handlers are removed only while the object still exists. When the project is
				// already gone, the handle exception is swallowed so closing the editor does not
				// fail.
				if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
				{
					if (_implementationEditor != null)
						_implementationEditor.ClearChangeMarkings();
					ISafetyPOUObject obj = (ISafetyPOUObject)GetObjectToRead().Object;
					obj.IFChanged -= _ifceh;
					obj.IMChanged -= _imceh;
				}
			}
			catch (InvalidProjectHandleException)
			{}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Used for auto-declare mechanism to prevent that local change markings (sidebar symbols, bold font) 
		/// of the interface (declaration) editor are cleared
		/// This also impacts the marking of the implementation editor
		/// </summary>
		public bool ChangeByAutoDeclare
		{
			get { return _changeByAutoDeclare; }
			set { _changeByAutoDeclare = value; }
		}

		/// <summary>
		/// Set's the editor views.
		/// </summary>
		/// <param name="implementationEditorView">Editor view.</param>
		public void Initialize(IEditorView implementationEditorView)
		{}

		/// <summary>
		/// Returns the varDeclEditor view.
		/// </summary>
		public IEditorView InterfaceEditorView
		{
			get { return _varDeclEditor as IEditorView; }
		}

		/// <summary>
		/// Returns the emebdded language element editor.
		/// </summary>
		public IEditorView ImplementationEditorView
		{
			get { return _implementationEditor as IEditorView; }
		}

		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public override Control[] Panes
		{
			get
			{
				if (_implementationEditor == null)
				{
					throw new SafetyException(StringsSafety.InternalErrorOccured);
				}
				// The order is fixed: the declaration control first, then the implementation
				// control.
				return new Control[]{_varDeclEditor.Control, _implementationEditor.Control};
			}
		}

		/// <summary>
		/// Gets the small icon. Task: 24106
		/// </summary>
		public override Icon SmallIcon
		{
			get 
			{ 
				return _implementationEditor != null 
					? APEnvironment.SafetyColors.Icons.SafetyIconNWL
					: APEnvironment.SafetyColors.Icons.SafetyIconPou;
			}
		}

		/// <summary>
		/// Gets the large icon. Task: 24106
		/// </summary>
		public override Icon LargeIcon
		{
			get 
			{ 
				return (_implementationEditor != null 
					? _implementationEditor.LargeIcon
					: null);
			}
		}

		/// <summary>
		/// Is the code editor part of this editor active?
		/// </summary>
		public bool ImplementationActive
		{
			get
			{
				// Until the declaration part is entered, the implementation part counts as active.
				return _implementationEditor != null && !_isInterfaceActive;
			}
		}

		/// <summary>
		/// Is the interface editor part of this editor active?
		/// </summary>
		public bool InterfaceActive
		{
			get
			{
				return _varDeclEditor != null && _isInterfaceActive;
			}
		}

		#endregion

		#region ICommandQuery implementation

		/// <summary>
		/// Determines whether the specified command can be executed.
		/// </summary>
		/// <param name="commandGuid">Command's GUID.</param>
		/// <returns>Whether can be executed or not.</returns>
		public override bool CanExecuteStandardCommand(Guid commandGuid)
		{
			// With no implementation editor and no focused declaration part, every command is
			// reported as not executable.
			if ((_implementationEditor != null) && ImplementationActive)
			{
				return _implementationEditor.CanExecuteStandardCommand(commandGuid);
			}
			else if ((_varDeclEditor != null) && InterfaceActive)
			{
				return _varDeclEditor.CanExecuteStandardCommand(commandGuid);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Executes the specified command.
		/// </summary>
		/// <param name="commandGuid">Command's GUID.</param>
		public override void ExecuteStandardCommand(Guid commandGuid)
		{
			if ((_implementationEditor != null) && ImplementationActive)
			{
				_implementationEditor.ExecuteStandardCommand(commandGuid);
			}
			else if ((_varDeclEditor != null) && InterfaceActive)
			{
				_varDeclEditor.ExecuteStandardCommand(commandGuid);
			}
		}

		#endregion

		#region Lengthy methods

		/// <summary>
		/// Jumps to a range of character, which is located in this editor (could be
		/// the interface editor, the implementation editor depending on the argument).
		/// </summary>
		/// <param name="nPosition">The character position to start jumping at.</param>
		/// <param name="nLength">The length of the selected range.</param>
		/// <exception cref="System.ApplicationException" />
		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public override void Select(long nPosition, int nLength)
		{
			if (_implementationEditor == null)
			{
				throw new ApplicationException(StringsSafety.InternalErrorOccured);
			}
			Debug.Assert(_varDeclEditor != null);
			Debug.Assert(_varDeclEditor.Control != null);
			// Both sub-editors receive the same position and length.
			_implementationEditor.Select(nPosition, nLength);
			_varDeclEditor.Select(nPosition, nLength);
		}

		/// <summary>
		/// Asks this editor for the current selection (relative to all characters in this
		/// editor). The current selection is returned via its arguments; length is set to
		/// zero and position is set to <paramref name="nCursorPosition"/> if no selection
		/// exists in this editor.
		/// </summary>
		/// <param name="nPosition">Output parameter; gets the character position of the
		///		current selection (or the cursor position if no selection exists in this editor).</param>
		/// <param name="nLength">Output parameter; gets the length of the current selection
		///		(or zero if no selection exists in this editor).</param>
		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public override void GetSelection(out long nPosition, out int nLength)
		{
			nPosition = -1;
			nLength = 0;
			if (InterfaceActive)
			{
				_varDeclEditor.GetSelection(out nPosition, out nLength);
			}
			else if (ImplementationActive)
			{
				_implementationEditor.GetSelection(out nPosition, out nLength);
			}
			// -1 means the active sub-editor reported no position, or neither part is active. In
			// both cases position and length both come from the declaration editor.
			if (-1 == nPosition) //if the proactiv debugger for force and write is active, do not get the cursor position from the sfc editor, but from the vardecl editor 
			{
				SafetyVarDeclEditor varDeclEditor = _varDeclEditor as SafetyVarDeclEditor;
				varDeclEditor.GetSelection(out nPosition, out nLength);
			}
		}

		#endregion

		#region interface members

		public override IMetaObject GetObjectToModify()
		{
			base.GetObjectToModify();
			if (_metaObjectCache != null)
			{
				ISafetyPOUObject obj = (ISafetyPOUObject)_metaObjectCache.Object;
				_ifceh = new EmbeddedObjectChangedEventHandler(OnInterfaceObjectChanged);
				_imceh = new EmbeddedObjectChangedEventHandler(OnImplementationObjectChanged);
				// Removing before adding keeps at most one subscription per handler even though
				// GetObjectToModify runs repeatedly. Delegates compare equal by target and method,
				// so the freshly created _ifceh and _imceh still remove the ones attached on the
				// previous call.
				obj.IFChanged -= _ifceh;
				obj.IMChanged -= _imceh;
				obj.IFChanged += _ifceh;
				obj.IMChanged += _imceh;
			}
			return _metaObjectCache;
		}

		public override void SetObject(int nProjectHandle, Guid objectGuid)
		{
			base.SetObject(nProjectHandle, objectGuid);
			if (_implementationEditor == null || _varDeclEditor == null)
			{
				throw new SafetyException(StringsSafety.InternalErrorOccured);
			}
			_varDeclEditor.SetObject(nProjectHandle, _objectGuid);
			_implementationEditor.SetObject(nProjectHandle, _objectGuid);
		}

		public override void Reload()
		{
			if (_implementationEditor == null || _varDeclEditor == null)
			{
				throw new SafetyException(StringsSafety.InternalErrorOccured);
			}
			_metaObjectCache = null;
			_varDeclEditor.Reload();
			_implementationEditor.Reload();
			UpdatePinInfo (true);
			ISafetyPOUObject pou = (ISafetyPOUObject)GetObjectToRead().Object;
			// The usage suffix is omitted for "Unlimited" usage and for programs. Any usage other
			// than "CallOnce" or "IOAPI" gets an empty suffix. Example: FUNCTION_BLOCK FB1 at
			// level X with "CallOnce" gives "FUNCTION_BLOCK FB1 (* X Level, " + SingleCall + "
			// *)".
			if(pou.Useage == "Unlimited" || pou.POUType == "PROGRAM")
				_labelPOUInfo.Text = string.Format("{0} {1} (* {2} Level *)", pou.POUType, pou.ObjectName, pou.POULevel);
			else
			{
				string sUsage = string.Empty;
				if("CallOnce" == pou.Useage)
					sUsage = ", " + StringsSafety.SingleCall;
				else if("IOAPI" == pou.Useage)
					sUsage = ", " + StringsSafety.SysInterface;
				_labelPOUInfo.Text = string.Format("{0} {1} (* {2} Level{3} *)", pou.POUType, pou.ObjectName, pou.POULevel, sUsage);
			}
			if(pou is SafetyExternalPOUObject)
			{
				_labelPinInfo.Visible = false;
			}
		}

		/// <summary>
		/// Updates the displayed pin information (not the safety pin).
		/// </summary>
		/// <param name="bThrowException">If true an exception is thrown if the PIN can not be calculated.</param>
		public override void UpdatePinInfo(bool bThrowException)
		{
			IObject pouObj = GetObjectToRead().Object;
			string pouObjName = String.Empty;
			string strVersion = String.Empty;
			uint nCRC = 0;

			// For an external POU the pin label is left untouched; Reload hides it.
			if(pouObj is SafetyExternalPOUObject)
			{
			}
			else
			{
				// Objects that are not user code are looked up with an empty name, an empty
				// version and CRC 0.
				if (pouObj is AbstractSafetyUserCodeObject)
				{
					pouObjName = ((AbstractSafetyUserCodeObject)pouObj).ObjectName;
					strVersion = ((AbstractSafetyUserCodeObject)pouObj).ObjectVersion;
					nCRC = ((AbstractSafetyUserCodeObject)pouObj).ContentCRC;
				}

				SafetyApplicationObject appObj = ObjectsCommon.FindParentSafetyAppObject(pouObj);
				string pinString = appObj.GetObjectPinString(pouObjName, strVersion, nCRC);
				// A missing pin string closes the editor. With bThrowException set it also throws,
				// which is the case when called from OnLoad and Reload.
				if (pinString == null)
					EditorsCommon.ShowInternalErrorAndCloseEditor(pouObjName, bThrowException);
				else
					_labelPinInfo.Text = pinString;
			}
		}

		public override void Save(bool bCommit)
		{
			if (_implementationEditor == null || _varDeclEditor == null)
			{
				throw new SafetyException(StringsSafety.InternalErrorOccured);
			}
			// On commit the change handlers are detached from the cached object before the
			// sub-editors save. They are attached again only by the next GetObjectToModify call.
			if (bCommit && _metaObjectCache != null)
			{
				((ISafetyPOUObject)(_metaObjectCache.Object)).IFChanged -= _ifceh;
				((ISafetyPOUObject)(_metaObjectCache.Object)).IMChanged -= _imceh;
			}
			_varDeclEditor.Save(bCommit);
			_implementationEditor.Save(bCommit);
			base.Save(bCommit);
		}

		#endregion

		#region IHasOnlineMode interface

		/// <summary>
		/// Gets or sets the editor's online state.
		/// </summary>
		public override OnlineState OnlineState
		{
			get { return _onlineState; }
			set 
			{
				// The state is passed to both sub-editors before the header is updated. The
				// instance path header is shown only while the online view is visible.
				base.OnlineState = value;
				_varDeclEditor.OnlineState = value;
				_implementationEditor.OnlineState = value;
				if(value.InstancePath != null && ShowOnlineView)
				{
					_basePanel.HeaderText = value.InstancePath;
					_basePanel.HeaderVisible = true;
				}
				else
				{
					_basePanel.HeaderVisible = false;
				}
			}
		}

		#endregion

		#region IGenericInterfaceExtensionProvider Members

		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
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
			{
				throw new ArgumentNullException("stFunction");
			}
			switch (stFunction)
			{
				case "UndoableReplace":
					return true;
					
				default:
					return false;
			}
		}

		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null)
			{
				throw new ArgumentNullException("stFunction");
			}
			if (functionData == null)
			{
				throw new ArgumentNullException("functionData");
			}
			// An unknown function name returns an empty <Output/> element rather than failing.
			XmlDocument functionReturn = new XmlDocument();
			functionReturn.AppendChild(functionReturn.CreateElement("Output"));

			switch (stFunction)
			{
				case "UndoableReplace":
					// The input must hold nPosition, nLength and stReplacement child elements. A
					// missing child throws NullReferenceException, and non-numeric text throws
					// FormatException.
					long nPosition = Int64.Parse(functionData.DocumentElement["nPosition"].InnerText);
					int nLength = Int32.Parse(functionData.DocumentElement["nLength"].InnerText);
					string stReplacement = functionData.DocumentElement["stReplacement"].InnerText;
					// XmlConvert writes "true" or "false", which Boolean.Parse reads back in
					// UndoableReplace.
					functionReturn.DocumentElement.InnerText = XmlConvert.ToString(UndoableReplace(nPosition, nLength, stReplacement));
					break;
			}
			return functionReturn; 
		}

		#endregion

		#region IEditorBasedFindReplace Members

		/// <summary>
		/// Replace on reuqest of the find/replace service at the specified position.
		/// a) Search for sub editor that allows to replace at the specified position:
		/// aa) The interface editor view (sat editor in IEC61131 languages).
		/// ab) The program logic editor view (e.g. ST, LD, NWL, ...).
		/// </summary>
		/// <remarks>For IEC61131 languages, all replacement is performed in the program logic editor</remarks>
		/// <param name="nPosition">The position.</param>
		/// <param name="nLength">The length.</param>
		/// <param name="stReplacement">The replacement</param>
		/// <returns>True when the replacement was successful, otherwise False</returns>
		public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
		{
			// The declaration editor is tried before the implementation editor, and the first one
			// that reports a replacement wins. Each is asked through its direct interface first,
			// then through the generic "UndoableReplace" function.
			if (_varDeclEditor != null)
			{
				if (_varDeclEditor != null 
					&& ((IEditorBasedFindReplace)_varDeclEditor).UndoableReplace(nPosition, nLength, stReplacement))
				{
					return true;
				}
				if (_varDeclEditor is IGenericInterfaceExtensionProvider
					&& ((IGenericInterfaceExtensionProvider)_varDeclEditor).IsFunctionAvailable("UndoableReplace"))
				{
					XmlDocument inputReplace = new XmlDocument();
					inputReplace.AppendChild(inputReplace.CreateElement("Input"));
					inputReplace.DocumentElement.AppendChild(inputReplace.CreateElement("nPosition"));
					// InnerText escapes the replacement text, so any characters survive the round
					// trip through XML.
					inputReplace.DocumentElement["nPosition"].InnerText = nPosition.ToString();
					inputReplace.DocumentElement.AppendChild(inputReplace.CreateElement("nLength"));
					inputReplace.DocumentElement["nLength"].InnerText = nLength.ToString();
					inputReplace.DocumentElement.AppendChild(inputReplace.CreateElement("stReplacement"));
					inputReplace.DocumentElement["stReplacement"].InnerText = stReplacement;
					XmlDocument functionReturnReplace = ((IGenericInterfaceExtensionProvider)_varDeclEditor)
						.CallFunction("UndoableReplace", inputReplace);
					// A null reply counts as no replacement. A reply whose text is not "true" or
					// "false" (any case) makes Boolean.Parse throw.
					bool replacementOccured = functionReturnReplace != null
						&& Boolean.Parse(functionReturnReplace.DocumentElement.InnerText);
					if (replacementOccured)
					{
						return true;
					}
				}
			}
			if (_implementationEditor != null)
			{
				if (_implementationEditor is IEditorBasedFindReplace
					&& ((IEditorBasedFindReplace)_implementationEditor).UndoableReplace(nPosition, nLength, stReplacement))
				{
					return true;
				}
				if (_implementationEditor.Editor is IGenericInterfaceExtensionProvider
					&& ((IGenericInterfaceExtensionProvider)_implementationEditor.Editor).IsFunctionAvailable("UndoableReplace"))
				{
					XmlDocument inputReplace = new XmlDocument();
					inputReplace.AppendChild(inputReplace.CreateElement("Input"));
					inputReplace.DocumentElement.AppendChild(inputReplace.CreateElement("nPosition"));
					inputReplace.DocumentElement["nPosition"].InnerText = nPosition.ToString();
					inputReplace.DocumentElement.AppendChild(inputReplace.CreateElement("nLength"));
					inputReplace.DocumentElement["nLength"].InnerText = nLength.ToString();
					inputReplace.DocumentElement.AppendChild(inputReplace.CreateElement("stReplacement"));
					inputReplace.DocumentElement["stReplacement"].InnerText = stReplacement;
					XmlDocument functionReturnReplace = ((IGenericInterfaceExtensionProvider)_implementationEditor.Editor)
						.CallFunction("UndoableReplace", inputReplace);
					bool replacementOccured = functionReturnReplace != null
						&& Boolean.Parse(functionReturnReplace.DocumentElement.InnerText);
					if (replacementOccured)
					{
						return true;
					}
				}
			}
			return false;
		}

		#endregion

		#region IPrintable members

		public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
		{
			AbstractSafetyCodeObject.CheckObjectConsistencyForPrinting((ISafetyCodeObject)GetObjectToRead().Object);
			CheckPresentationBaseBeforePrinting();
			// The label texts are copied into the declaration editor before the painter is built,
			// so the printout carries the current pin and POU info.
			_varDeclEditor.PinInfoPrint = _labelPinInfo.Text;
			_varDeclEditor.PouInfoPrint = _labelPOUInfo.Text;
			IPrintPainterEx printer = new SafetyPOUPrintPainter(_varDeclEditor, _implementationEditor, nPosition, nLength);
			return printer;
		}
		#endregion
				#region IHasCustomizedAutoDeclareService

		/// <summary>
		/// Use this service for the customized AutoDeclare service(might be for IL or others).
		/// </summary>
		public IAutoDeclareService GetCustomizedAutoDeclareService()
		{
			IAutoDeclareService declareService = new SafetyAutoDeclareService();
			return declareService;
		}
		#endregion		
		
		#region IHasAssociatedOnlineHelpTopic

		public string GetOnlineHelpKeyword()
		{
			// No keyword is supplied; help is found through GetOnlineHelpUrl instead.
			string keyword = null;
			return keyword;
		}

		public string GetOnlineHelpUrl()
		{
			// External POUs get their own help topic; every other object uses the general POU
			// editor topic.
			return GetObjectToRead().Object is SafetyExternalPOUObject
				? OnlineHelpTopics.CTRL_EXTERN_POU_EDITOR : OnlineHelpTopics.CTRL_POU_EDITOR;
		}
		#endregion

		#region TextChanged events
		[SuppressMessage("AP.Naming", "MethodName")]
		void _labelPinInfo_TextChanged(object sender, EventArgs e)
		{
			// Runs on every text change of the pin label, so its color always matches the current
			// pin text.
			EditorsCommon.AdaptPinInfoColor(_labelPinInfo);
		}
		#endregion

		#region INotifyOnShowInView

		public void OnVisibilityChanged(bool bVisible)
		{
			if (_varDeclEditor is INotifyOnVisibilityChanged)
			{
				((INotifyOnVisibilityChanged)_varDeclEditor).OnVisibilityChanged(bVisible);
			}
			if (_implementationEditor is INotifyOnVisibilityChanged)
			{
				((INotifyOnVisibilityChanged)_implementationEditor).OnVisibilityChanged(bVisible);
			}
		}

		public void EnableVisibilityChangeNotification()
		{
			if (_varDeclEditor is INotifyOnVisibilityChanged)
			{
				((INotifyOnVisibilityChanged)_varDeclEditor).EnableVisibilityChangeNotification();
			}
			if (_implementationEditor is INotifyOnVisibilityChanged)
			{
				((INotifyOnVisibilityChanged)_implementationEditor).EnableVisibilityChangeNotification();
			}
		}

		#endregion
		private void OnInterfaceControlEnter(object sender, EventArgs e)
		{
			_isInterfaceActive = true;
		}

		private void OnImplementationControlEnter(object sender, EventArgs e)
		{
			_isInterfaceActive = false;
		}
	}
}
