using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.SafetyEditor;

namespace PELTELOR.ElreVia.Safety
{
	/// <summary>
	/// Abstract base class for all Safety editors - online and editor based
	/// </summary>
	[AssociatedOnlineHelpTopic("ELREVIA_Safety.chm::/d6e50.htm")]
	[SuppressMessage("AP.Naming", "AbstractClassName")]
	public class AbstractSafetyEditor : UserControl, IEditorView, IView, IEditor
	{
		#region protected members
		/// <summary>
		/// The actual project handle.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected int _nProjectHandle;

		/// <summary>
		/// The Guid of the actual object.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected Guid _objectGuid;

		/// <summary>
		/// An actual object to read.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected IMetaObject _metaObjectCache;

		/// <summary>
		/// See Eventhandler ConsistencyCheckOnOpenHappened about the purpose of the flag.
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidNonPrivateInstanceFields")]
		protected bool _bConsistencyCheckHappened = false;

		#endregion

		#region constructors/destructors
		/// <summary>
		/// Constructor.
		/// </summary>
		public AbstractSafetyEditor()
		{
		}
		#endregion

		#region public events

		/// <summary>
		/// Raised immediately before the consistency check on opening the editor.
		/// </summary>
		public event EventHandler ConsistencyCheckOnOpenImminent;

		/// <summary>
		/// Additional event to allow for print preview operations.
		/// When the print preview window is open the App editor loads another object from the list (the metaobject that the print preview window prints).
		/// In this case we shouldn't throw any exception or close the App editor because the consistency check fails - it is very inconvenient 
		/// for the user. Because of this the event was introduced - we remove our editor's event handles while the print window is active. 
		/// </summary>
		public event EventHandler ConsistencyCheckOnOpenHappened;
		#endregion

		#region public methods

		/// <summary>
		/// marks the editor as all changed.
		/// </summary>
		public virtual void MarkEverythingAsChanged()
		{
		}

		/// <summary>
		/// Shows an error and closes the view if the presentation base of the object is not consistent.
		/// </summary>
		protected void CheckPresentationBaseBeforePrinting()
		{
			// Assumes the editor's object is a safety code object; another type makes this cast
			// throw.
			ISafetyCodeObject scodeObj = (ISafetyCodeObject)GetObjectToRead().Object;
			if (false == scodeObj.CheckPresentationBaseConsistency())
			{
				APEnvironment.Engine.MessageService.Error(string.Format(StringsSafety.CorruptObjectCheckPrintout, ((ISafetyCodeObject)GetObjectToRead().Object).ObjectName));
				// The view is closed rather than printing data whose presentation is inconsistent.
				APEnvironment.Engine.Frame.CloseView(this);
			}
		}
		#endregion

		#region UI Element Overrides

		/// <summary>
		/// Called on handle creation
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// The designer has no object manager, so no event is hooked there.
			if (DesignMode)
			{
				return;
			}
			// Subscribed per handle and removed again in OnHandleDestroyed, so a recreated handle
			// does not stack handlers.
			APEnvironment.ObjectMgr.ObjectModified += ObjectMgr_ObjectModified;
		}

		/// <summary>
		/// Handler that is called whenever an object in the object manager has been modified.
		/// If the modified object is a safety application we have to update
		/// the assigned pin information.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		[SuppressMessage("AP.Naming", "MethodName")]
		private void ObjectMgr_ObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			IMetaObjectStub modifiedObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
			// Only changes to safety applications can change the pins this editor shows.
			if(typeof(SafetyApplicationObject).IsAssignableFrom(modifiedObjectStub.ObjectType))
			{
				// false: this runs inside the object manager event, where an exception would reach
				// the raising code.
				UpdatePinInfo(false);				
			}
		}

		/// <summary>
		/// Always validate on OnHandleDestroyed.
		/// On editors with a long time of editing no object checking was done -> huge
		/// inconsistency.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHandleDestroyed(EventArgs e)
		{
			try
			{
				// The base call runs first, so the checks below still run even if the rest ends
				// early.
				base.OnHandleDestroyed(e);

				if (DesignMode)
					return;

				// A deleted object cannot be checked, so the checks are skipped for it.
				if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
				{
					ISafetyCodeObject safetyObj = (ISafetyCodeObject)GetObjectToRead().Object;

					string stMessage;
					// On close, failures are only reported; the view is closing anyway.
					if (false == AbstractSafetyCodeObject.CheckObjNameOnOpenAndCloseEditor(safetyObj, this, out stMessage))
					{
						APEnvironment.Engine.MessageService.Error(stMessage);
					}

					if (false == safetyObj.CheckPresentationBaseConsistency())
					{
						APEnvironment.Engine.MessageService.Error(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, ((ISafetyCodeObject)GetObjectToRead().Object).ObjectName));
					}
				}

				// Runs only when no exception came before it; on InvalidProjectHandleException the
				// handler stays subscribed.
				APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(ObjectMgr_ObjectModified);
			}
			catch (InvalidProjectHandleException)
			{
				//in case of deleted file, no check is possible
			}
		}

		/// <summary>
		/// Update the pin information if necessary. Note: As this method is called within
		/// the ObjectManager_ObjectModified event, we have to ensure that no exceptions
		/// are thrown since no handlers are implemented for this event...
		/// 
		/// OVERRIDE THIS METHOD! 
		/// </summary>
		public virtual void UpdatePinInfo(bool bThrowException)
		{
		}
		#endregion

		#region IEditor

		/// <summary>
		/// Since this is a view, the return value is this.
		/// </summary>
		public virtual IEditor Editor
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Our editor does not accepts markers.
		/// </summary>
		/// <param name="nPosition"></param>
		/// <param name="nLength"></param>
		/// <param name="tag"></param>
		public virtual void Mark(long nPosition, int nLength, object tag)
		{
		}

		/// <summary>
		/// Our editor does not accepts markers.
		/// </summary>
		/// <param name="tag"></param>
		public virtual void UnmarkAll(object tag)
		{
		}

		/// <summary>
		/// Sets the selection.
		/// </summary>
		/// <param name="nPosition"></param>
		/// <param name="nLength"></param>
		[SuppressMessage("AP.Naming", "AvoidReservedWords")]
		public virtual void Select(long nPosition, int nLength)
		{
		}

		/// <summary>
		/// Returns the position and the length of the current selection.
		/// </summary>
		/// <param name="nPosition"></param>
		/// <param name="nLength"></param>
		public virtual void GetSelection(out long nPosition, out int nLength)
		{
			nPosition = 0;
			nLength = 0;
		}

		/// <summary> 
		/// Always reports the positions as equal.
		/// </summary> 
		/// <param name="nPosition1">First position.</param> 
		/// <param name="nPosition2">Second position.</param> 
		/// <returns>0: the positions are equal;&lt;0: the first position is smaller than the second position;&gt;0: the first position is bigger than the second position.</returns> 
		public virtual int ComparePositions(long nPosition1, long nPosition2)
		{
			int nResult = 0;
			return nResult;
		}

		#endregion

		#region IEditorView Member

		/// <summary>
		/// The editor's viewable window control.
		/// </summary>
		public virtual Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// All children within the editors control
		/// </summary>
		[SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
		public virtual Control[] Panes
		{
			get
			{
				Control[] pane = { this };
				return pane;
			}
		}

		/// <summary>
		/// The caption of the editor.
		/// </summary>
		public virtual string Caption
		{
			get
			{
				//DataManipulation Hook for Test
				if (Test.TestHelper.DataManipulationManager != null)
				{
					object manipulatedObject = (Object)false;
					manipulatedObject = Test.TestHelper.DataManipulationManager.ManipulateIncomingObject(manipulatedObject, "ManipulateEditorCaption");
					bool manipulate = (bool)manipulatedObject;
					if (manipulate)
					{
						IMetaObject mo = GetObjectToRead();
						string name = string.Empty;
						if (mo != null)
						{
							name = mo.Name;
						}
						return name + "_MANIPULATED";
					}
				}

				IMetaObject metaObject = GetObjectToRead();
				return metaObject != null ? metaObject.Name : string.Empty;
			}
		}

		/// <summary>
		/// An description of an object that has to be viewed and edited using this editor.
		/// It is normallly displayed in the history and in QuickView window.
		/// </summary>
		public virtual string Description
		{
			get
			{
				string caption = Caption;
				return caption;
			}
		}

		/// <summary>
		/// Small icon of the editor that is shown on editors window tabs.
		/// </summary>
		public virtual Icon SmallIcon
		{
			get
			{
				Icon icon = null;
				return icon;
			}
		}

		/// <summary>
		/// A big icon of the editor.
		/// </summary>
		public virtual Icon LargeIcon
		{
			get
			{
				Icon icon = null;
				return icon;
			}
		}

		/// <summary>
		/// This method is called by our standard commands, 
		/// such as "Compile", "Rebuild" etc. This is a hook
		/// that allows our editors to support these standard commands
		/// customizing their calls with respect to the editor's respond.
		/// </summary>
		/// <param name="commandGuid">Guid of our standard command which may be executed by this editor's object.</param> 
		/// <returns>true: this command with the commandGuid is supported ; false: not supported.</returns>
		public virtual bool CanExecuteStandardCommand(Guid commandGuid)
		{
			bool result = false;
			return result;
		}

		/// <summary>
		/// This method is called by our standard commands,
		/// such as "Compile", "Rebuild" etc. . This is a hook
		/// that allows our editors to support these standard commands
		/// customizing their calls with respect to the editor's respond.
		/// </summary>
		/// <param name="commandGuid">Guid of our standard command in which should be executed by this editors object.</param>
		public virtual void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		/// <summary>
		/// Each editor defines this view default docking position during
		/// editor view window creation.
		/// </summary>
		public virtual DockingPosition DefaultDockingPosition
		{
			get
			{
				DockingPosition result = DockingPosition.Workspace;
				return result;
			}
		}

		/// <summary>
		/// Each editor defines this view possible docking positions during
		/// editor view window creation.
		/// </summary>
		public virtual DockingPosition PossibleDockingPositions
		{
			get
			{
				DockingPosition result = DockingPosition.Workspace;
				return result;
			}
		}
		#endregion

		#region IOpenDocument Member

		/// <summary>
		/// Returns the project handle for the attached object.
		/// </summary>
		public virtual int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		/// <summary>
		/// Returns the Guid for the atteched object.
		/// </summary>
		public virtual Guid ObjectGuid
		{
			get
			{
				return _objectGuid;
			}
		}

		/// <summary>
		/// Sets the Guid for the attached object.
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="objectGuid"></param>
		public virtual void SetObject(int nProjectHandle, Guid objectGuid)
		{
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_metaObjectCache = null;
		}

		/// <summary>
		/// Reloads the editor presentation.
		/// </summary>
		public virtual void Reload()
		{
		}
		#endregion

		#region protected methods

		/// <summary>
		/// Checks the name, the CRC and the presentation base of the object on load
		/// and closes the view if the object is corrupted.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (DesignMode)
			{
				return;
			}
			// Order: name check, then CRC check, then presentation base check; each one assumes
			// the earlier ones passed.
			ISafetyCodeObject safetyObj = (ISafetyCodeObject)GetObjectToRead().Object;
			string stMessageText;			
			if (false == AbstractSafetyCodeObject.CheckObjNameOnOpenAndCloseEditor(safetyObj, this, out stMessageText))
			{
				// A name mismatch throws out of OnLoad instead of closing the view.
				throw new SafetyException(stMessageText);
			}			
			if (false == AbstractSafetyCodeObject.CheckCodeObjectAgainstIncludedCRC(safetyObj))
			{
				APEnvironment.Engine.MessageService.Error(string.Format(StringsSafety.CorruptObjectNoEditing, safetyObj.ObjectName));
				// A CRC mismatch closes the view without raising either consistency event.
				APEnvironment.Engine.Frame.CloseView(this);
			}
			else
			{
				// Raised first so subscribers can prepare before the check, for example while a
				// print preview loads another object.
				OnConsistencyCheckOnOpenImminent(EventArgs.Empty);
				if (false == safetyObj.CheckPresentationBaseConsistency())
				{
					// The flag is set on both branches; it states that the check ran, not that it
					// passed.
					_bConsistencyCheckHappened = true;
					ShowCorruptedMessageAndCloseView(safetyObj.ObjectName);
				}
				else
				{
					_bConsistencyCheckHappened = true;
				}

				// A subscriber may clear the flag to force the corrupted message and closing
				// below.
				OnConsistencyCheckOnOpenHappened(EventArgs.Empty);
				// A failed check reaches this point with the flag still set, so it never shows the
				// message twice.
				if (!_bConsistencyCheckHappened)
				{
					ShowCorruptedMessageAndCloseView(safetyObj.ObjectName);
				}
            }
		}

		/// <summary>
		/// Event raised to indicte that we are checking for consistency of the objects to open.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnConsistencyCheckOnOpenImminent(EventArgs e)
		{
			if (this.ConsistencyCheckOnOpenImminent != null)
			{
				this.ConsistencyCheckOnOpenImminent(this, e);
			}
		}

		/// <summary>
		/// Additional event to allow for print preview operations.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnConsistencyCheckOnOpenHappened(EventArgs e)
		{
			if (this.ConsistencyCheckOnOpenHappened != null)
			{
				this.ConsistencyCheckOnOpenHappened(this, e);
			}
		}

		/// <summary>
		/// Triggers showing the message and close the view. 
		/// </summary>
		/// <param name="stObjectName"></param>
		protected void ShowCorruptedMessageAndCloseView(string stObjectName)
		{
			APEnvironment.Engine.MessageService.Error(string.Format(StringsSafety.ObjectDataCorruptedNoDisplay, stObjectName));
			APEnvironment.Engine.Frame.CloseView(this);
		}

		#endregion

		#region Database Methods

		/// <summary>
		/// If the cached object is an object to modify, it is used to write the changes back to
		/// the object manager.
		/// </summary>
		/// <param name="bCommit"></param>
		public virtual void Save(bool bCommit)
		{
			// Only a writable copy is written back; a read only cache is kept.
			if (_metaObjectCache != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObjectCache))
			{
				APEnvironment.ObjectMgr.SetObject(_metaObjectCache, bCommit, null);
				// Cleared so the next read fetches the committed state from the object manager.
				_metaObjectCache = null;
			}
		}

		/// <summary>
		/// The editor reads ReadObject in its initialization.
		/// </summary>
		public virtual IMetaObject GetObjectToRead()
		{
			try
			{
				if (_metaObjectCache == null)
				{
					// The cache may already hold the object to modify, and reads then return that
					// writable copy.
					_metaObjectCache = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
				}
				return _metaObjectCache;
			}
			catch
			{
				// Any failure, such as a deleted object or an invalid handle, yields null, so
				// callers must check for it.
				return null;
			}
		}

		/// <summary>
		/// Returns the object to modify, which is later written back by Save().
		/// </summary>
		/// <returns></returns>
		public virtual IMetaObject GetObjectToModify()
		{
			try
			{
				// A read only cached object is replaced by a writable one; a writable one is
				// reused, so edits collect in one copy.
				if (_metaObjectCache != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObjectCache))
				{
					return _metaObjectCache;
				}
				_metaObjectCache = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);

				return _metaObjectCache;
			}
			catch
			{
				return null;
			}
		}

		#endregion

		/// <summary>
		/// Two editors are equal if they show the same object of the same project.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			AbstractSafetyEditor editor = obj as AbstractSafetyEditor;
			// Matches GetHashCode, which uses the same two values.
			return editor != null && editor.ObjectGuid == this.ObjectGuid && editor.ProjectHandle == this.ProjectHandle;
		}

		/// <summary>
		/// Get the has code of all data that might be display togehter with the equals in a dictionary
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Example: handle 3 and object guid G give 3.GetHashCode() ^ G.GetHashCode(), the same
			// for every editor of that object.
			int i = _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
			return i;
		}
	}
}
