using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.InterfaceEditor
{
	/// <summary>
	/// The editor for interface objects.
	/// </summary>
	[TypeGuid("{EA98758F-D858-4a93-ADA9-2BDD63C0A2FD}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_interface.htm")]
	[AssociatedOnlineHelpTopic("core.frame.overview.chm::/object_interface.htm")]
	public class InterfaceEditor
		: UserControl, IEditor, IEditorView, IPrintable, IGenericInterfaceExtensionProvider, IEditorBasedFindReplace
	{
		/// <summary>
		/// One provider is shared by all editors, since it holds no state.
		/// </summary>
		private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new InterfaceTextDocumentProvider();

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public InterfaceEditor()
		{
			InitializeComponent();

			// The switchable declaration editor does the actual text/table editing. This control
			// hosts it and forwards most IEditor, IEditorView and IView calls to it.
			_interfaceEditorView = APEnvironment.CreateSwitchableDeclarationEditor();
			Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.Initialize(this, SmallIcon, LargeIcon, TEXT_DOCUMENT_PROVIDER, UnresolvedDeclarationContext.InGlobalVarListAllowed |
				UnresolvedDeclarationContext.InPOUAllowed);
			_interfaceEditorView.Control.Dock = DockStyle.Fill;
			Controls.Add(_interfaceEditorView.Control);

			// Only the newer interface has theme support. Older implementations are used as they
			// are.
			if (_interfaceEditorView is ISwitchableDeclarationEditor3)
				((ISwitchableDeclarationEditor3)_interfaceEditorView).EnableThemes = true;
			
			// May be null. RaiseEvent, AttachToEvent and DetachFromEvent then throw
			// NotImplementedException.
			_baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
		}
		#endregion

		/// Part of IEditor.
		public override bool Equals(Object obj)
		{
			InterfaceEditor editor = obj as InterfaceEditor;

			// Identity is the pair (project handle, object guid). Two editor instances on the same
			// object compare equal, and GetHashCode combines the same two fields so the two
			// methods stay consistent.
			return editor != null && _nProjectHandle == editor._nProjectHandle && _objectGuid == editor._objectGuid;
		}

		/// Part of IEditor.
		public override int GetHashCode()
		{
			return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
		}

		/// Part of IEditor.
		/// <seealso cref="IEditor"/>
		public IMetaObject GetObjectToRead()
		{
			// Cached copy. Reload, SetObject and a successful write-back in Save clear it, so the
			// next call fetches again.
			if (_metaObject == null)
				_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

			return _metaObject;
		}

		/// Part of IEditor.
		/// <seealso cref="IEditor"/>
		public void Reload()
		{
			_metaObject = null;
			Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.Reload();
		}

		/// Part of IEditor.
		/// <seealso cref="IEditor"/>
		public Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// Part of IEditor.
		/// <seealso cref="IEditor"/>
		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			// The cached object belongs to the previous object, so it is dropped.
			_metaObject = null;
			Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.SetObject(nProjectHandle, objectGuid);
		}

		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// Part of IEditor.
		/// <seealso cref="IEditor"/>
		public void Save(bool bCommit)
		{
			Debug.Assert(_interfaceEditorView != null);
			// The view is saved first. Only after that is the cached object written back.
			_interfaceEditorView.Save(bCommit);
			if (_metaObject != null)
			{
				// Only a cached copy that is open for modification is written back. A read-only
				// cached copy stays cached.
				if (APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
					// Cleared after writing, so the next access fetches a fresh object instead of
					// reusing the one just handed to SetObject.
					_metaObject = null;
				}
			}
		}

		/// Part of IEditor.
		/// <seealso cref="IEditor"/>
		public IMetaObject GetObjectToModify()
		{
			try
			{
				// A cached modify copy is reused as it is. A cached read copy is replaced by a
				// modify copy, which GetObjectToRead then also returns.
				if ((_metaObject != null) && (APEnvironment.ObjectMgr.IsObjectToModify(_metaObject)))
					return _metaObject;
				else
					_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
				return _metaObject;
			}
			catch
			{
				return null;
			}
		}

		/// Part of IEditorView.
		/// <seealso cref="IEditorView"/>
		public void Select(long nPosition, int nLength)
		{
			Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.Select(nPosition, nLength);
		}

		/// Part of IEditorView.
		/// <seealso cref="IEditorView"/>
		public void UnmarkAll(Object tag)
		{
			Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.UnmarkAll(tag);
		}

		/// Part of IEditorView.
		/// <seealso cref="IEditorView"/>
		public IEditor Editor
		{
			get
			{
				return this;
			}
		}

		/// Part of IEditorView.
		/// <seealso cref="IEditorView"/>
		public void Mark(long nPosition, int nLength, Object tag)
		{
			Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.Mark(nPosition, nLength, tag);
		}

		/// Part of IEditorView.
		/// <seealso cref="IEditorView"/>
		public void GetSelection(out long nPosition, out int nLength)
		{
			Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.GetSelection(out nPosition, out nLength);
		}

		/// Part of IEditorView. 
		/// <seealso cref="IEditorView"/>
		public int ComparePositions(long nPosition1, long nPosition2)
		{
			Debug.Assert(_interfaceEditorView != null);
			return _interfaceEditorView.ComparePositions(nPosition1, nPosition2);
		}

		/// Part of IView.
		/// <seealso cref="IView"/>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			Debug.Assert(_interfaceEditorView != null);
			return _interfaceEditorView.CanExecuteStandardCommand(commandGuid);
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InterfaceEditor));
			SuspendLayout();
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			Name = "InterfaceEditor";
			ResumeLayout(false);
		}
		#endregion

		/// Part of IView.
		/// <seealso cref="IView"/>
		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// Part of IView.
		/// <seealso cref="IView"/>
		public Control[] Panes
		{
			get
			{
				// The only pane is the hosted view's control, not this wrapper.
				return new Control[] {_interfaceEditorView.Control};
			}
		}

		/// Part of IView.
		/// <seealso cref="IView"/>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// Part of IView.
		/// <seealso cref="IView"/>
		public string Caption
		{
			get
			{
				// Caption and Description are asked of the object manager on every access. Neither
				// is cached.
				return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
			}
		}

		/// Part of IView.
		/// <seealso cref="IView"/>
		public string Description
		{
			get
			{
				return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
			}
		}

		/// Part of IView.
		/// <seealso cref="IView"/>
		public DockingPosition DefaultDockingPosition
		{
			get
			{
				return DockingPosition.Floating;
			}
		}

		/// Part of IView.
		/// <seealso cref="IView"/>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			Debug.Assert(_interfaceEditorView != null);
			_interfaceEditorView.ExecuteStandardCommand(commandGuid);
		}

		/// Part of IView.
		/// <seealso cref="IView"/>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.InterfaceEditor.Resources.InterfaceSmall.ico");
			}
		}

		/// Part of IView.
		/// <seealso cref="IView"/>
		public DockingPosition PossibleDockingPositions
		{
			get
			{
				return DockingPosition.Floating;
			}
		}

		/// <summary>
		/// Returns the type guid of this interface.
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the class's own TypeGuid attribute. Index 0 throws if the attribute is
				// removed.
				return ((TypeGuidAttribute)(typeof(InterfaceEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])).Guid;
			}
		}

		/// <summary>
		/// Create a print painter for this control.
		/// Part of IPrintable. 
		/// </summary>
		/// <seealso cref="IPrintable"/>
		public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
		{
			// Printing is offered only when the hosted view implements IPrintable. Otherwise null
			// is returned.
			IPrintable printable = _interfaceEditorView as IPrintable;
			if (printable == null)
				return null;

			return printable.CreatePrintPainter(nPosition, nLength);
		}

		/// <summary>
		/// Raise an event to this editor
		/// Part of IGenericPlugin
		/// </summary>
		/// <seealso cref="IGenericPlugin"/>
		public void RaiseEvent(string stEvent, XmlDocument eventData)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Attach a callback
		/// Part of IGenericExtensionProvider 
		/// </summary>
		/// <seealso cref="IGenericExtensionProvider"/>
		public void AttachToEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Detach a callback
		/// Part of IGenericPlugin
		/// </summary>
		/// <seealso cref="IGenericPlugin"/>
		public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
		{
			if (_baseGenericInterfaceExtensionProvider != null)
				_baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
			else
				throw new NotImplementedException();
		}

		/// <summary>
		/// Asking, if non-standard function is available. (no base implementation)
		/// </summary>
		/// <param name="stFunction"> Branch to function </param>
		/// <returns> True if function is available </returns>
		public bool IsFunctionAvailable(string stFunction)
		{
			// Only "UndoableReplace" is advertised. The name comparison is ordinal and
			// case-sensitive.
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");

			if (stFunction == "UndoableReplace")
				return true;

			return false;
		}

		/// <summary>
		/// Call to non-standard function, that is not handled in derived class.
		/// </summary>
		/// <param name="stFunction">Branch to function</param>
		/// <param name="functionData"> Xml sructure owith parameters / return values. </param>
		/// <returns> XmlDocument with called function data. </returns>
		public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
		{
			if (stFunction == null)
				throw new ArgumentNullException("stFunction");
			if (functionData == null)
				throw new ArgumentNullException("functionData");


			// The result always has an "Output" root. For any function other than
			// "UndoableReplace" it is returned empty.
			XmlDocument retDocument = new XmlDocument();
			retDocument.AppendChild(retDocument.CreateElement("Output"));

			if (stFunction == "UndoableReplace")
			{
				// Expects the children nPosition, nLength and stReplacement under the root. A
				// missing child throws NullReferenceException, and non-numeric text throws
				// FormatException. Example: nPosition 120, nLength 5, stReplacement "INT" gives
				// Output text "true" or "false".
				long nPosition = long.Parse(functionData.DocumentElement["nPosition"].InnerText);
				int nLength = int.Parse(functionData.DocumentElement["nLength"].InnerText);
				string stReplacement = functionData.DocumentElement["stReplacement"].InnerText;
				retDocument.DocumentElement.InnerText = XmlConvert.ToString(UndoableReplace(nPosition, nLength, stReplacement));
			}

			return retDocument;
		}

		///////////////////////////////////////////////////
		/// IEditorBasedFindReplace
		///////////////////////////////////////////////////
		/// <summary>
		/// Replace text fragment (using EditorView::ReplaceUndoable)
		/// Part of IEditorBasedFindReplace 
		/// </summary>
		/// <param name="nPosition"> Editor position where the replacement begins </param>
		/// <param name="nLength"> Length of existing fragment (to be replaced) </param>
		/// <param name="stReplacement"> Replacement text </param>
		/// <returns> True if successfull </returns>
		public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
		{
			// Tries the direct IEditorBasedFindReplace route first, then the generic CallFunction
			// route. Returns false if neither reports a replacement.
			if (_interfaceEditorView != null)
			{
				ISwitchableDeclarationEditor switchableEditor = _interfaceEditorView;
				if (switchableEditor is IEditorBasedFindReplace)
				{
					if (((IEditorBasedFindReplace)switchableEditor).UndoableReplace(nPosition, nLength, stReplacement))
						return true;
				}
				// Also reached when the direct route exists but returned false.
				if (switchableEditor is IGenericInterfaceExtensionProvider)
				{
					IGenericInterfaceExtensionProvider extensionProvider = (IGenericInterfaceExtensionProvider)switchableEditor;
					if (extensionProvider.IsFunctionAvailable("UndoableReplace"))
					{
						// build function input structure
						XmlDocument inputData = new XmlDocument();
						inputData.AppendChild(inputData.CreateElement("Input"));
						inputData.DocumentElement.AppendChild(inputData.CreateElement("nPosition"));
						inputData.DocumentElement["nPosition"].InnerText = nPosition.ToString();

						inputData.DocumentElement.AppendChild(inputData.CreateElement("nLength"));
						inputData.DocumentElement["nLength"].InnerText = nLength.ToString();

						inputData.DocumentElement.AppendChild(inputData.CreateElement("stReplacement"));
						inputData.DocumentElement["stReplacement"].InnerText = stReplacement;

						// Builds the same Input layout that CallFunction on this class parses:
						// nPosition, nLength and stReplacement under the root.
						XmlDocument outputData = extensionProvider.CallFunction("UndoableReplace", inputData);

						// successfull replaced
						if (outputData != null && bool.Parse(outputData.DocumentElement.InnerText))
							return true;
					}
				}
			}

			return false;
		}

		private ISwitchableDeclarationEditor _interfaceEditorView;
		private int _nProjectHandle;
		private Guid _objectGuid;
		private IMetaObject _metaObject;
		private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;
	}
}
