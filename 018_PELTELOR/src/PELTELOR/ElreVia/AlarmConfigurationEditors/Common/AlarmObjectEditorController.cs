using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// Abstract base class for all controllers of object editors that operate on <see cref="IAlarmConfigurationObject"/>s.
    /// </summary>
    internal abstract class AlarmObjectEditorController : IEditor, IAlarmObjectEditorViewListener
    {
        /// <summary>
        /// The object meta object where the object has been loaded from
        /// </summary>
        protected IMetaObject _metaObject;

        /// <summary>
        /// The handle of the containing project
        /// </summary>
        protected Int32 _nProjectHandle;

        /// <summary>
        /// The guid of the edit object
        /// </summary>
        protected Guid _objectGuid;

        /// <summary>
        /// If true, this instance is during <see cref="Save"/>.
        /// <br />
        /// If this is true, the editor won't reload its content when receiving the notification
        /// <see cref="ObjectChanged"/> that the object has been saved.
        /// </summary>
        protected Boolean _bDuringSave;

        /// <summary>
        /// If true, this instance is during <see cref="Reload"/>.
        /// <br />
        /// If this is true, the editor won't translate the updates called by the method <see cref="LoadObjectForEditing"/> into undoable actions.
        /// </summary>
        protected Boolean _bDuringReload;

        /// <summary>
        /// The guid of application that contains the edit object
        /// </summary>
        protected Guid _applObjectGuid;

        /// <summary>
        /// Manager of undo functionality
        /// </summary>
        protected IUndoManager _undoMgr;
        
        /// <summary>
        /// Receives SetEnabled calls when the owning application logs in or out.
        /// </summary>
        private IAlarmObjectEditorModelListener _alarmObjectEditorModelListener;
        /// <summary>
        /// Makes UnregisterEventHandler remove the handlers at most once, whether it is called from
        /// PresentationLayerDisposed or from the finalizer.
        /// </summary>
        private Boolean _bEventHandlerRegistered;

        #region Methods

        /// <summary>
        /// Loads editor specific content out of the given <see cref="IAlarmConfigurationObject"/>.<br />
        /// <c>_bDuringReload</c> is true if this method was called during the execution of the method <see cref="Reload"/>.
        /// </summary>
        protected abstract void LoadObjectForEditing();

        /// <summary>
        /// Constructor
        /// </summary>
        internal AlarmObjectEditorController(IAlarmObjectEditorModelListener alarmObjectEditorModelListener)
        {
            // Each controller keeps its own undo history.
            _undoMgr = APEnvironment.CreateUndoMgr();
            _alarmObjectEditorModelListener = alarmObjectEditorModelListener;

            // Subscribing to the online manager's events lets the manager hold a reference to this
            // instance until UnregisterEventHandler runs.
            APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLogin);
            APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLogout);
            _bEventHandlerRegistered = true;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~AlarmObjectEditorController()
        {
            // Removal is skipped here if PresentationLayerDisposed has already done it.
            UnregisterEventHandler();
        }
        
        /// <summary>
        /// Unregisters online event handler
        /// </summary>
        private void UnregisterEventHandler()
        {
            if (_bEventHandlerRegistered)
            {
                // A new delegate instance removes the earlier one because delegate equality
                // compares target and method.
                APEnvironment.OnlineMgr.AfterApplicationLogin -= new AfterApplicationLoginEventHandler(OnlineMgr_AfterApplicationLogin);
                APEnvironment.OnlineMgr.AfterApplicationLogout -= new AfterApplicationLogoutEventHandler(OnlineMgr_AfterApplicationLogout);
                _bEventHandlerRegistered = false;
            }
        }
        
        /// <summary>
        /// Handles the start of an online session
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">event data</param>
        private void OnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            // Only a login to the application that owns the edited object locks the editor. If
            // SetObject found no owning application, _applObjectGuid is Guid.Empty, and only an
            // event carrying Guid.Empty matches.
            if (_applObjectGuid.Equals(e.GuidObject))
                _alarmObjectEditorModelListener.SetEnabled(false);
        }

        /// <summary>
        /// Handles the end of an online session
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">event data</param>
        private void OnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            // Re-enables the editor under the same match as the login handler.
            if (_applObjectGuid.Equals(e.GuidObject))
                _alarmObjectEditorModelListener.SetEnabled(true);
        }

        /// <summary>
        /// Two controllers are equal if they edit the same object of the same project.
        /// </summary>
        /// <param name="obj">object to compare with</param>
        /// <returns><c>true</c> if both controllers edit the same object, otherwise <c>false</c></returns>
        public override Boolean Equals(Object obj)
        {
            AlarmObjectEditorController other = obj as AlarmObjectEditorController;
            Boolean bEqual = false;

            if (other != null)
            {
                // Only the project handle and object GUID count. The loaded metaobject and the
                // editor state are ignored.
                bEqual = _nProjectHandle == other._nProjectHandle && _objectGuid == other._objectGuid;
            }

            return bEqual;
        }

        /// <summary>
        /// Hash code built from project handle and object guid
        /// </summary>
        /// <returns>hash code</returns>
        public override Int32 GetHashCode()
        {
            // Built from the same two fields that Equals compares, so equal controllers hash
            // alike.
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }

        #endregion

        #region IEditor Members

        /// <summary>
        /// Description to show in the documents window
        /// </summary>
        public String Description
        {
            get
            {
                // Queried from the object manager on each access, so a rename shows up without a
                // reload.
                return APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid);
            }
        }

        /// <summary>
        /// Caption to show in the documents window
        /// </summary>
        public String Caption
        {
            get { return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name; }
        }
        
        /// <summary>
        /// Should return <c>true</c> if the editor is able to perform the given command. 
        /// If <c>true</c> is returned, <see cref="ExecuteStandardCommand"/> must be called to execute the command.
        /// If it is false, the command manager may search for other instances, which are able to handle the command.
        /// </summary>
        /// <param name="commandGuid">Guid of the command for which clients want to know if they can execute it.</param>
        /// <param name="bOnlyUndoRedo">true if this method may only return results about the commands edit.undo and edit.redo</param>
        /// <remarks>The editor may always return <c>true</c>. But in this case an exception may occur in <see cref="ExecuteStandardCommand"/>.</remarks>
        public virtual Boolean CanExecuteStandardCommand(Guid commandGuid, Boolean bOnlyUndoRedo)
        {
            // Only undo and redo are answered here, and bOnlyUndoRedo is not consulted. Derived
            // classes override this to add further commands.
            if (Guids.EDIT_UNDO == commandGuid)
            {
                return _undoMgr.CanUndo;
            }
            if (Guids.EDIT_REDO == commandGuid)
            {
                return _undoMgr.CanRedo;
            }
            
            return false;
        }
        
        /// <summary>
        /// Should perform the given command
        /// </summary>
        /// <param name="commandGuid">Guid of the command to be performed.</param>
        public virtual void ExecuteStandardCommand(Guid commandGuid)
        {
            if (Guids.EDIT_UNDO == commandGuid)
            {
                // Undo and redo need the object opened for modification. If GetObjectToModify
                // returns null, the command does nothing.
                if (GetObjectToModify() != null)
                {
                    _undoMgr.Undo();
                }
            }
            else if (Guids.EDIT_REDO == commandGuid)
            {
                if (GetObjectToModify() != null)
                {
                    _undoMgr.Redo();
                }
            }
        }

        /// <summary>
        /// The presentation layer of the editor has been closed.<br />
        /// <br />
        /// You can be sure, before this method is called, <see cref="Save"/> will<br />
        /// have been called.
        /// </summary>
        public virtual void PresentationLayerDisposed()
        {
            // Stops the online notifications once the view is gone, so SetEnabled is no longer
            // called on it.
            UnregisterEventHandler();
        }

        /// <summary>
        /// The presentation layer of the editor got input focus.
        /// </summary>
        /// <param name="stControl">The name of the selected button or input field.</param>
        /// <param name="iCaretPosition">The position of the caret in the edited text.</param>
        public virtual void FocusGot(String stControl, Int32 iCaretPosition)
        {
            // Empty
        }

        /// <summary>
        /// The presentation layer of the editor got input focus.
        /// </summary>
        /// <param name="eWhichTable">An information element identifying the selected table.</param>
        /// <param name="iRow">Row number of the selected cell in which focus was gotten.</param>
        /// <param name="iColumn">Column number of the selected cell in which focus was gotten.</param>
        /// <param name="iCaretPosition">The position of the caret in the edited text.</param>
        public virtual void FocusGot(EmbeddedSubelement eWhichTable, Int32 iRow, Int32 iColumn, Int32 iCaretPosition)
        {
            // Empty
        }

        #endregion

        #region Properties

        /// <summary>
        /// see interface of <see cref="IAlarmObjectEditorController.ProjectHandle"/>
        /// </summary>
        public Int32 ProjectHandle
        {
            get
            {
                return _nProjectHandle;
            }
        }

        /// <summary>
        /// see interface of <see cref="IAlarmObjectEditorController.ObjectGuid"/>
        /// </summary>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the object to work on to the object having the given project handle and GUID.
        /// </summary>
        /// <param name="nProjectHandle">The handle of the project containing the object.</param>
        /// <param name="objectGuid">The GUID of the object to edit.</param>
        public virtual void SetObject(Int32 nProjectHandle, Guid objectGuid)
        {
            // Drops any loaded metaobject without saving it. The next read or modify fetches the
            // new object.
            _metaObject = null;

            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;

            // If no owning application is found, _applObjectGuid keeps its current value.
            IMetaObjectStub appl = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, objectGuid, typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject));

            if (appl != null)
            {
                _applObjectGuid = appl.ObjectGuid;
            }
        }

        /// <summary>
        /// see interface of <see cref="IEditor.Reload"/>
        /// </summary>
        public void Reload()
        {
            // A reload triggered by this instance's own Save is skipped, so the content just saved
            // is not read back.
            if (_bDuringSave)
            {
                return;
            }

            try
            {
                // Set before loading so LoadObjectForEditing can tell a reload from a first load.
                // The finally clears it even when loading throws.
                _bDuringReload = true;

                // A cached metaobject must not be held for modification at this point. It is
                // discarded so the next GetObjectToRead fetches current data; if none is cached,
                // one is loaded now.
                if (_metaObject != null)
                {
                    Debug.Assert(!_metaObject.IsToModify);
                    _metaObject = null;
                }
                else
                {
                    GetObjectToRead();
                }

                LoadObjectForEditing();
            }
            finally
            {
                _bDuringReload = false;
            }
        }

        /// <summary>
        /// see interface of <see cref="IEditor.Save"/>
        /// </summary>
        public void Save(Boolean bCommit)
        {
            try
            {
                // Checked by Reload, so the change notification caused by SetObject below does not
                // reload the editor.
                _bDuringSave = true;

                // Nothing is written unless the object was opened for modification. bCommit is
                // passed on unchanged, and the cached metaobject is then dropped.
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
                    _metaObject = null;
                }
            }
            finally
            {
                _bDuringSave = false;
            }
        }

        /// <summary>
        /// Returns the loaded object
        /// </summary>
        /// <returns>Alarm object</returns>
        public IMetaObject GetObjectToRead()
        {
            // Returns whatever metaobject is cached, which may be one already opened for
            // modification.
            if (_metaObject == null)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }

            return _metaObject;
        }

        /// <summary>
        /// Determines, whether the edited object is an <see cref="IAlarmGroupTemplateObject"/> or not.
        /// </summary>
        /// <returns><c>true</c>, if the edited object in an <see cref="IAlarmGroupTemplateObject"/>, <c>false</c> otherwise.</returns>
        public Boolean IsAlarmGroupTemplate()
        {
            if (GetObjectToRead().Object is IAlarmGroupTemplateObject)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the loaded object as an modifiable object
        /// </summary>
        /// <returns>Alarm object</returns>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                // A cached read-only metaobject is replaced by a modifiable one. A cached
                // modifiable one is reused.
                if (_metaObject == null || !_metaObject.IsToModify)
                {
                    _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                }

                return _metaObject;
            }
            catch
            {
                // Any failure yields null instead of an exception, so callers must check for null.
                return null;
            }
        }

        /// <summary>
        /// Executes an undoable action so that the operation can be undone
        /// </summary>
        /// <param name="undoableAction">editor action that can be undone</param>
        public void ExecuteUndoableAction(IUndoableAction undoableAction)
        {
            if (undoableAction != null)
            {
                try
                {
                    // Groups everything the action records into one undo step. EndCompoundAction
                    // in the finally keeps begin and end paired if Redo throws.
                    _undoMgr.BeginCompoundAction(string.Empty);
                    // Redo performs the action for the first time. The action is added to the
                    // history only if this succeeds.
                    undoableAction.Redo();
                    _undoMgr.AddAction(undoableAction);
                }
                finally
                {
                    _undoMgr.EndCompoundAction();
                }
            }
        }

        /// <summary>
        /// Adds an error message to the message window
        /// </summary>
        /// <param name="stErrMsg">message text</param>
        /// <param name="position">encoded position of text that causes the error</param>
        protected void AddErrorMessage(String stErrMsg, EditorPosition position)
        {
            
            AlarmConfigurationEditors.Common.Utils.AddMessage(stErrMsg, _nProjectHandle, _objectGuid, position, Severity.Error);
        }

        /// <summary>
        /// Copies an alarm object to the clipboard
        /// </summary>
        /// <param name="clipboardData">clipboard data object for receiving the alarm object</param>
        protected void CopyToClipboard(IClipboardData clipboardData)
        {
            IArchiveWriter archiveWriter = APEnvironment.CreateBinaryArchiveWriter();

            if (archiveWriter != null)
            {
                System.IO.MemoryStream writeStream = new System.IO.MemoryStream();
                // Written with Unicode encoding. GetFromClipboard initializes its reader without
                // an encoding argument.
                archiveWriter.Initialize(writeStream, System.Text.UnicodeEncoding.Unicode);

                archiveWriter.Save(clipboardData);

                writeStream.Close();

                byte[] clipboardContent = writeStream.GetBuffer();

                System.Windows.Forms.DataObject dataObject = new System.Windows.Forms.DataObject(clipboardData.Format, clipboardContent);
                // true keeps the data on the clipboard after the application exits.
                System.Windows.Forms.Clipboard.SetDataObject(dataObject, true);
            }
        }
        
        /// <summary>
        /// Indicates if a data format is present in the global clipboard
        /// </summary>
        /// <param name="stFormat">format string</param>
        /// <returns><c>true</c> if the data format is present in the global clipboard, otherwise <c>false</c></returns>
        protected Boolean IsClipboardDataOfFormat(String stFormat)
        {
            System.Windows.Forms.IDataObject dataObject = System.Windows.Forms.Clipboard.GetDataObject();

            // Only a byte array counts. Data of another type stored under the same format is
            // ignored.
            return (dataObject != null && dataObject.GetData(stFormat) is byte[]);
        }
        
        /// <summary>
        /// Paste an alarm object from clipboard
        /// </summary>
        /// <param name="stFormat">required data format</param>
        /// <returns>pasted alarm object</returns>
        protected IClipboardData GetFromClipboard(String stFormat)
        {
            // Stays null when the clipboard is empty, when it holds nothing in this format or
            // holds it in another type, or when the archive does not load as IClipboardData.
            IClipboardData clipboardData = null;

            System.Windows.Forms.IDataObject dataObject = System.Windows.Forms.Clipboard.GetDataObject();

            byte[] clipboardContent = null;
            if (dataObject != null)
            {
                clipboardContent = dataObject.GetData(stFormat) as byte[];
            }

            if (clipboardContent != null)
            {
                // Create a stream to serialize the object to.
                System.IO.MemoryStream readStream = new System.IO.MemoryStream(clipboardContent);
                IArchiveReader archiveReader = APEnvironment.CreateBinaryArchiveReader();
            
                if (archiveReader != null)
                {
                    // Deserialize the object from the stream
                    // in this case it produces a copied object.
                    archiveReader.Initialize(readStream);

                    clipboardData = archiveReader.Load() as IClipboardData;
                }
            }

            return clipboardData;
        }

        /// <summary>
        /// Filter a list of contained objects and leave only those objects
        /// that are contained in the own application or pool
        /// </summary>
        /// <param name="allObjects">all contained objects</param>
        /// <returns></returns>
        protected List<IObject> FilterMyApplicationOrPoolObjects(List<IObject> allObjects)
        {
            // An object is kept when no application lies on its parent chain (a pool object) or
            // when every application on the chain is the own one. An object below any other
            // application is dropped, even if the own application is also above it.
            List<IObject> myObjects = new List<IObject>();
            
            foreach (IObject objContainered in allObjects)
            {
                bool bContainerdInApplication = false;
                bool bContainerdInOtherApplication = false;
                IMetaObjectStub parent = APEnvironment.ObjectMgr.GetMetaObjectStub(
                        objContainered.MetaObject.ProjectHandle,
                        objContainered.MetaObject.ObjectGuid);
                // Walks up until a stub with an empty parent GUID. That top stub itself is never
                // tested for being an application.
                while (!Guid.Empty.Equals(parent.ParentObjectGuid))
                {
                    if (typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(parent.ObjectType))
                    {
                        if (_applObjectGuid.Equals(parent.ObjectGuid))
                        {
                            bContainerdInApplication = true;
                        }
                        else
                        {
                            bContainerdInOtherApplication = true;
                        }
                    }

                    // Continues with the parent's stub within the same project.
                    parent = APEnvironment.ObjectMgr.GetMetaObjectStub(parent.ProjectHandle, parent.ParentObjectGuid);
                }

                bool bInsertObject = false;
                if (!bContainerdInApplication && !bContainerdInOtherApplication)
                {
                    // Contained in pool object
                    bInsertObject = true;
                }
                else if (bContainerdInApplication && !bContainerdInOtherApplication)
                {
                    // Olny contained in own application
                    bInsertObject = true;
                }

                if (bInsertObject)
                {
                    myObjects.Add(objContainered);
                }
            }

            return myObjects;
        }
        #endregion

        /// <summary>
        /// Asks the user and updates all duplicate internal ids of the edited alarm configuration.
        /// </summary>
        public void UpdateInternalId()
        {
            IAlarmIdGeneratorService idGenerator = APEnvironment.AlarmIdGeneratorService;

            // Offers Yes and No, with Yes as the default.
            const PromptChoice choices = PromptChoice.YesNo;
            PromptResult pr = APEnvironment.MessageService.Prompt(
                Strings.MsgBox_UpdateAllDuplicateInternalIDs, choices, PromptResult.Yes, "doubleIDMessageBox");

            if (pr == PromptResult.Yes)
            {
                // Nothing happens if the alarm configuration cannot be read.
                IAlarmConfigurationObject alarmObject = AlarmConfigurationEditors.Common.Utils.GetAlarmConfigurationToRead(ProjectHandle, ObjectGuid);
                if (alarmObject != null)
                {
                    // Each returned name gets one information message at position 0. An empty list
                    // adds no messages.
                    List<String> updatedAlarms = new List<String>(idGenerator.FindAndUpdateAllDuplicateInternalIDs(alarmObject));

                    foreach (String alarm in updatedAlarms)
                    {
                        AlarmConfigurationEditors.Common.Utils.AddMessage(
                            String.Format(Strings.AlarmUpdateInternalID_Information, alarm),
                            ProjectHandle, ObjectGuid,
                            0,
                            Severity.Information);
                    }
                }
            }
        }
    }
}
