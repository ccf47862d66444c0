/*
 * Hosts a declaration editor for a task-local global variable list and adds a drop-down above it
 * for choosing which task may write to the list. The inner switchable declaration editor does the
 * actual editing, and most editor, view, print, find-replace, localization and online-preselection
 * calls are forwarded to it. The drop-down is filled from the tasks of the task configurations
 * that sit under the same parent object as the edited object. A committed user choice stores that
 * task's guid in the object and saves it. Added or renamed tasks, and task inserts in the project
 * structure, rebuild the list; those subscriptions live only while the window handle exists. While
 * an online instance is shown, a header with the instance path appears and the drop-down is
 * disabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ProjectLocalization;
using PELTELOR.ElreVia.TabularDeclarationEditor;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.OnlineUI;


namespace PELTELOR.ElreVia.GVLEditor
{
    /// <summary>
    /// The static TypeGuid property reads this attribute back through reflection, so this value is
    /// what that property returns.
    /// </summary>
    [TypeGuid("{92A4FE4D-A699-4E4B-8F37-95CA84257564}")]
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_obj_gvl_tasklocal.htm")]
    public class TasklocalGVLEditor : UserControl, IEditor, IEditorView, IView, IHasOnlineMode, ISupportOnlineInstancePreselection, IPrintable, IGenericInterfaceExtensionProvider, IEditorBasedFindReplace, INotifyOnVisibilityChanged, ILocalizableEditor
    {
        public TasklocalGVLEditor()
        {
            // Must run first, because the steps below add the info bar panel to a split container
            // that the designer code creates.
            InitializeComponent();

            // create and initialize interface editor view
            _interfaceEditorView = APEnvironment.CreateSwitchableDeclarationEditor();
            Debug.Assert(_interfaceEditorView != null);
            // SmallIcon is passed for both icons in effect, because LargeIcon returns SmallIcon.
            _interfaceEditorView.Initialize(this, SmallIcon, LargeIcon, TEXT_DOCUMENT_PROVIDER, UnresolvedDeclarationContext.GlobalVariableTasklocal);

            ((IView)_interfaceEditorView).Control.Dock = DockStyle.Fill;
            _basePanel.ContentControl = ((IView)_interfaceEditorView).Control;

            _basePanel.HeaderVisible = false;
            _basePanel.Dock = DockStyle.Fill;
            _basePanel.HeaderClick += OnBasePanelHeaderClick;
            _splitContainerUpDown.Dock = DockStyle.Fill;
            _splitContainerUpDown.Panel2.Controls.Add(_basePanel);
            // No online state is set yet, so task selection starts enabled; UpdateBasePanel later
            // toggles it with the online state.
            UpdateTaskSelectionUI(true);

            // Themes are switched on only when the hosted control also implements the third
            // switchable editor interface; other implementations are left unchanged.
            if (((IView)_interfaceEditorView).Control as TabularDeclarationEditor.ISwitchableDeclarationEditor3 != null)
            {
                ((TabularDeclarationEditor.ISwitchableDeclarationEditor3)((TabularDeclarationEditor.ISwitchableDeclarationEditor3)((IView)_interfaceEditorView).Control)).EnableThemes = true;
            }

            // Loaded once and reused as the icon of every task entry that ReInitTasklist adds.
            _taskIcon = APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.GVLEditor.Resources.Task.ico");

            // initialize generic interface extension provider
            _baseGenericInterfaceExtensionProvider = APEnvironment.TryCreateGenericInterfaceExtensionProviderImpl();
        }

        /// <seealso cref="UserControl.OnHandleCreated"/>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Every subscription made here is undone in OnHandleDestroyed, so the handlers that
            // rebuild the drop-down only run while the control has a window. ObjectAdded and
            // ObjectRenamed fire for any object, so the handlers filter for task types.
            _comboBoxWriteTask.SelectionChangeCommitted += OnComboboxSelectionChangeCommitted;

            APEnvironment.ObjectMgr.ObjectAdded += OnTasksAdded;
            APEnvironment.ObjectMgr.ObjectRenamed += OnTasksRenamed;
            // The project-structure subscription is made only when a primary project exists at the
            // moment the handle is created.
            if (null != APEnvironment.Engine.Projects.PrimaryProject)
            {
                APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle).Changed += OnProjStructChanged;
            }
        }

        /// <seealso cref="UserControl.OnHandleDestroyed"/>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            base.OnHandleDestroyed(e);
            _comboBoxWriteTask.SelectionChangeCommitted -= OnComboboxSelectionChangeCommitted;
            APEnvironment.ObjectMgr.ObjectAdded -= OnTasksAdded;
            APEnvironment.ObjectMgr.ObjectRenamed -= OnTasksRenamed;
            if (null != APEnvironment.Engine.Projects.PrimaryProject)
            {
                APEnvironment.ObjectMgr.GetProjectStructure(APEnvironment.Engine.Projects.PrimaryProject.Handle).Changed -= OnProjStructChanged;
            }
        }

        /// <seealso cref="UserControl.Equals"/>
        public override bool Equals(object obj)
        {
            // Project handle, object guid and online state all take part, so the same object shown
            // offline and for an online instance counts as two different views.
            TasklocalGVLEditor editorView = obj as TasklocalGVLEditor;
            return null != editorView
                && _nProjectHandle == editorView._nProjectHandle
                && _objectGuid == editorView._objectGuid
                && _onlineState.Equals(editorView._onlineState);
        }

        /// <seealso cref="UserControl.GetHashCode"/>
        public override int GetHashCode()
        {
            // Combines the same three fields that Equals compares, so equal views give equal hash
            // codes.
            return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode() ^ _onlineState.GetHashCode();
        }

        ///////////////////////////////////////////////////////////////////////
        //  Dispose

        /// <summary>
        /// Releases all resources used by this <see cref="TasklocalGVLEditor"/>.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the event subscriptions are removed in
            // OnHandleDestroyed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer layout: the write-task group box sits in the top split panel, which is fixed so
        /// that resizing gives all extra space to the lower panel holding the editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TasklocalGVLEditor));
            this._splitContainerUpDown = new PELTELOR.ElreVia.Controls.Controls.SplitContainerDpiAware();
            this._groupBoxWritetask = new System.Windows.Forms.GroupBox();
            this._comboBoxWriteTask = new PELTELOR.ElreVia.Controls.Controls.IconComboBox();
            this._labelWritetask = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerUpDown)).BeginInit();
            this._splitContainerUpDown.Panel1.SuspendLayout();
            this._splitContainerUpDown.SuspendLayout();
            this._groupBoxWritetask.SuspendLayout();
            this.SuspendLayout();
            // 
            // _splitContainerUpDown
            // 
            this._splitContainerUpDown.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            resources.ApplyResources(this._splitContainerUpDown, "_splitContainerUpDown");
            this._splitContainerUpDown.Name = "_splitContainerUpDown";
            // 
            // _splitContainerUpDown.Panel1
            // 
            resources.ApplyResources(this._splitContainerUpDown.Panel1, "_splitContainerUpDown.Panel1");
            this._splitContainerUpDown.Panel1.Controls.Add(this._groupBoxWritetask);
            // 
            // _splitContainerUpDown.Panel2
            // 
            resources.ApplyResources(this._splitContainerUpDown.Panel2, "_splitContainerUpDown.Panel2");
            // 
            // _groupBoxWritetask
            // 
            resources.ApplyResources(this._groupBoxWritetask, "_groupBoxWritetask");
            this._groupBoxWritetask.Controls.Add(this._comboBoxWriteTask);
            this._groupBoxWritetask.Controls.Add(this._labelWritetask);
            this._groupBoxWritetask.Name = "_groupBoxWritetask";
            this._groupBoxWritetask.TabStop = false;
            // 
            // _comboBoxWriteTask
            // 
            this._comboBoxWriteTask.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._comboBoxWriteTask.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxWriteTask.FormattingEnabled = true;
            resources.ApplyResources(this._comboBoxWriteTask, "_comboBoxWriteTask");
            this._comboBoxWriteTask.Name = "_comboBoxWriteTask";
            // 
            // _labelWritetask
            // 
            this._labelWritetask.AutoEllipsis = true;
            resources.ApplyResources(this._labelWritetask, "_labelWritetask");
            this._labelWritetask.Name = "_labelWritetask";
            // 
            // TasklocalGVLEditor
            // 
            this.Controls.Add(this._splitContainerUpDown);
            this.Name = "TasklocalGVLEditor";
            resources.ApplyResources(this, "$this");
            this._splitContainerUpDown.Panel1.ResumeLayout(false);
            this._splitContainerUpDown.Panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainerUpDown)).EndInit();
            this._splitContainerUpDown.ResumeLayout(false);
            this._groupBoxWritetask.ResumeLayout(false);
            this._groupBoxWritetask.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        //////////////////////////////////////////////////////////////////////
        //  IEditor

        /// <seealso cref="IEditor.GetObjectToRead"/>
        public IMetaObject GetObjectToRead()
        {
            // Reads lazily and caches the result. The cache is cleared by Reload and SetObject,
            // and after Save has written back a modifiable copy.
            if (null == _metaObject)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);
            }
            return _metaObject;
        }

        /// <seealso cref="IEditor.Reload"/>
        public void Reload()
        {
            // The cache is dropped first so that the task list rebuilt below, which reads the
            // object through GetObjectToRead, sees the reloaded state and not a stale copy.
            _metaObject = null;
            Debug.Assert(null != _interfaceEditorView);
            _interfaceEditorView.Reload();

            UpdateBasePanel();
            ReInitTasklist();
        }

        /// <seealso cref="IEditor.ObjectGuid"/>
        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        /// <seealso cref="IEditor.SetObject(Int32, Guid)"/>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Only stores the identity and forwards it; the task list is not rebuilt here, and
            // Reload does that.
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;

            _metaObject = null;
            Debug.Assert(null != _interfaceEditorView);
            _interfaceEditorView.SetObject(nProjectHandle, objectGuid);
        }

        /// <seealso cref="IEditor.ProjectHandle"/>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <seealso cref="IEditor.Save(Boolean)"/>
        public void Save(bool bCommit)
        {
            Debug.Assert(null != _interfaceEditorView);
            // The inner editor saves first. Then, if the cache holds a modifiable copy, for
            // example after SetSelectedTaskByEditor changed the write task, that copy is written
            // back and the cache cleared so that later reads fetch the stored version.
            _interfaceEditorView.Save(bCommit);
            if (null != _metaObject && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
            {
                APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, Editor);
                _metaObject = null;
            }
        }

        /// <seealso cref="IEditor.GetObjectToModify"/>
        public IMetaObject GetObjectToModify()
        {
            try
            {
                // The cached object may be a read or a modify copy; here it only serves the
                // permission and file-link checks.
                IMetaObject metaObject = _metaObject ?? APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

                // check permission to modify
                if (metaObject.Object is IGenerateableObject)
                {
                    // A single args object is shared by every protector. The first one that sets
                    // Exception ends the check with null, and the remaining protectors are not
                    // asked.
                    MetaObjectCancelEventArgs args = new MetaObjectCancelEventArgs(metaObject);

                    foreach (IGeneratedObjectProtector protector in APEnvironment.GeneratedObjectProtectors)
                    {
                        protector.CheckPermissionToModify(Editor, args);
                        if (args.Exception != null)
                        {
                            return null;
                        }
                    }
                }

                // check filelink
                IFileLink fileLink = metaObject.GetProperty(GUID_FILELINK) as IFileLink;
                // A complete file link with a non-empty file name makes the object unmodifiable
                // here, so null is returned.
                if (fileLink != null && !string.IsNullOrEmpty(fileLink.FileName) && LinkType.Complete == fileLink.Linkage)
                {
                    return null;
                }

                // When the cache already holds a modify copy it is returned, so repeated calls do
                // not ask the object manager for a second one.
                if (_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObject))
                {
                    return _metaObject;
                }

                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
                return _metaObject;
            }
            catch
            {
                // Any failure, including a null object from the read above, yields null. Callers
                // such as SetSelectedTaskByEditor treat null as "cannot modify" and write nothing.
                return null;
            }
        }

        /// <seealso cref="IEditor.Select"/>
        public void Select(long nPosition, int nLength)
        {
            Debug.Assert(null != _interfaceEditorView);
            _interfaceEditorView.Select(nPosition, nLength);
        }

        //////////////////////////////////////////////////////////////////////
        //  IEditorView

        /// <seealso cref="IEditorView.UnmarkAll"/>
        public void UnmarkAll(object tag)
        {
            Debug.Assert(null != _interfaceEditorView);
            _interfaceEditorView.UnmarkAll(tag);
        }

        /// <seealso cref="IEditorView.Editor"/>
        public IEditor Editor
        {
            get { return this; }
        }

        /// <seealso cref="IEditorView.Mark"/>
        public void Mark(long nPosition, int nLength, object tag)
        {
            Debug.Assert(null != _interfaceEditorView);
            _interfaceEditorView.Mark(nPosition, nLength, tag);
        }

        /// <seealso cref="IEditorView.GetSelection"/>
        public void GetSelection(out long nPosition, out int nLength)
        {
            Debug.Assert(null != _interfaceEditorView);
            _interfaceEditorView.GetSelection(out nPosition, out nLength);
        }

        /// <seealso cref="IEditorView.CanExecuteStandardCommand"/>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            Debug.Assert(null != _interfaceEditorView);
            return _interfaceEditorView.CanExecuteStandardCommand(commandGuid);
        }

        //////////////////////////////////////////////////////////////////////
        //  IView

        /// <seealso cref="IView.Control"/>
        public Control Control
        {
            get { return this; }
        }

        /// <seealso cref="IView.Panes"/>
        public Control[] Panes
        {
            // The whole control is the only pane.
            get { return new Control[] { this }; }
        }

        /// <see cref="IView.LargeIcon"/>
        public Icon LargeIcon
        {
            // The same icon as SmallIcon.
            get { return SmallIcon; }
        }

        /// <seealso cref="IView.Caption"/>
        public string Caption
        {
            get
            {
                // The stub name is localized only when a localization manager exists and
                // SetLocalizedObject has switched localization on.
                string objectName = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
                if (null != APEnvironment.LocalizationManagerOrNull && _bLocalizationActive)
                {
                    return APEnvironment.LocalizationManagerOrNull.GetLocalization(objectName, LocalizationContent.Names);
                }
                return objectName;
            }
        }

        /// <seealso cref="IView.Description"/>
        public string Description
        {
            get
            {
                // Two lines: the full object name, then the online-state text built from the
                // current application and instance path.
                return string.Format(
                    "{0}\r\n{1}",
                    APEnvironment.ObjectMgr.GetFullName(_nProjectHandle, _objectGuid),
                    StringHelper.GetOnlineStateString(_onlineState.OnlineApplication, _onlineState.InstancePath));
            }
        }

        /// <seealso cref="IView.DefaultDockingPosition"/>
        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        /// <seealso cref="IView.ExecuteStandardCommand"/>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            Debug.Assert(null != _interfaceEditorView);
            _interfaceEditorView.ExecuteStandardCommand(commandGuid);
        }

        /// <seealso cref="IView.SmallIcon"/>
        public Icon SmallIcon
        {
            // Asks the resource manager on each access; nothing is cached here.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), @"PELTELOR.ElreVia.GVLEditor.Resources.TasklocalGVLSmall.ico"); }
        }

        /// <seealso cref="IView.PossibleDockingPositions"/>
        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Document; }
        }

        /// <seealso cref="IView.ComparePositions"/>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            Debug.Assert(null != _interfaceEditorView);
            return _interfaceEditorView.ComparePositions(nPosition1, nPosition2);
        }

        ///////////////////////////////////////////////////////////////////////
        //  TypeGuid

        /// <summary>
        /// Gets the type <see cref="Guid"/> of this <see cref="TasklocalGVLEditor"/>.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                // Index 0 works because the class carries exactly one TypeGuid attribute, the one
                // at the top of the class.
                return (typeof(TasklocalGVLEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0] as TypeGuidAttribute).Guid;
            }
        }

        /// <seealso cref="ISupportOnlineInstancePreselection.SelectOnlineState"/>
        public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
        {
            if (null == uiServices)
            {
                throw new ArgumentNullException(@"uiServices");
            }
            // The choice of online instance is left to the UI services, keyed by this editor's
            // project and object.
            return uiServices.SelectOnlineState(Editor.ProjectHandle, Editor.ObjectGuid, out onlineState);

        }

        /// <summary>
        /// Offline means an empty application guid or a null instance path. Then the header is
        /// hidden and task selection enabled. Otherwise the header shows the instance path
        /// (localized when active) and the drop-down is disabled, so the write task can't be
        /// changed while an instance is shown.
        /// </summary>
        private void UpdateBasePanel()
        {
            // set visibility of panel around whole editor view control
            if (OnlineState.OnlineApplication == Guid.Empty || OnlineState.InstancePath == null)
            {
                _basePanel.HeaderVisible = false;
                UpdateTaskSelectionUI(true);
            }
            else
            {
                _basePanel.HeaderText = APEnvironment.LocalizationManagerOrNull != null && _bLocalizationActive ? APEnvironment.LocalizationManagerOrNull.GetLocalizedExpression(OnlineState.InstancePath) : OnlineState.InstancePath;
                _basePanel.HeaderVisible = true;
                UpdateTaskSelectionUI(false);
            }
        }

        /// <seealso cref="IHasOnlineMode.OnlineState"/>
        public OnlineState OnlineState

        {
            get { return _onlineState; }
            set
            {
                // Normalizes the offline case: a state with an application guid but a null path is
                // stored with an empty guid, so offline is always marked by the empty guid. The
                // path itself is left as given.
                if (value.OnlineApplication == Guid.Empty || value.InstancePath == null)
                {
                    value.OnlineApplication = Guid.Empty;
                }

                Debug.Assert(null != _interfaceEditorView);
                IHasOnlineMode interfaceEditorViewHasOnlineMode = _interfaceEditorView as IHasOnlineMode;
                // Forwarded only when the inner editor supports online mode.
                if (null != interfaceEditorViewHasOnlineMode)
                {
                    interfaceEditorViewHasOnlineMode.OnlineState = value;
                }

                // UpdateBasePanel reads the OnlineState property, so the field has to be assigned
                // before it runs.
                _onlineState = value;
                APEnvironment.Engine.Frame.UpdateCaption(this);
                UpdateBasePanel();
            }
        }

        /// <summary>
        /// Handles click event on panel header.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void OnBasePanelHeaderClick(object sender, EventArgs e)
        {
            // The header is only visible online. Clicking it opens an editor view for the same
            // object, with an empty guid and null as the further arguments.
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid);
            Debug.Assert(null != metaObjectStub);
            APEnvironment.Engine.Frame.OpenEditorView(metaObjectStub, Guid.Empty, null);
        }

        //////////////////////////////////////////////////////////////////////
        //  IPrintable

        /// <seealso cref="IPrintable.CreatePrintPainter"/>
        public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
        {
            // Printing is left to the inner editor; null means nothing to print when it can't
            // print.
            IPrintable printable = _interfaceEditorView as IPrintable;
            if (printable == null)
            {
                return null;
            }
            return printable.CreatePrintPainter(nPosition, nLength);
        }

        //////////////////////////////////////////////////////////////////////
        //  IGenericInterfaceExtensionProvider

        /// <seealso cref="IGenericInterfaceExtensionProvider.RaiseEvent"/>
        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            // Event handling of the generic extension interface exists only through the helper
            // created in the constructor.
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                // invoke implementation of base type
                _baseGenericInterfaceExtensionProvider.RaiseEvent(stEvent, eventData);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <seealso cref="IGenericInterfaceExtensionProvider.AttachToEvent"/>
        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                // invoke implementation of base type
                _baseGenericInterfaceExtensionProvider.AttachToEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <seealso cref="IGenericInterfaceExtensionProvider.DetachFromEvent"/>
        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            if (_baseGenericInterfaceExtensionProvider != null)
            {
                // invoke implementation of base type
                _baseGenericInterfaceExtensionProvider.DetachFromEvent(stEvent, callback);
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <seealso cref="IGenericInterfaceExtensionProvider.IsFunctionAvailable"/>
        public bool IsFunctionAvailable(string stFunction)
        {
            // Only UndoableReplace is advertised, which is also the only name CallFunction acts
            // on.
            if (stFunction == null)
            {
                throw new ArgumentNullException(@"stFunction");
            }

            if (stFunction == @"UndoableReplace")
            {
                return true;
            }

            return false;
        }

        /// <seealso cref="IGenericInterfaceExtensionProvider.CallFunction"/>
        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            if (stFunction == null)
            {
                throw new ArgumentNullException(@"stFunction");
            }

            if (functionData == null)
            {
                throw new ArgumentNullException(@"functionData");
            }

            // Any other function name returns a document holding an empty Output element.
            XmlDocument outputData = new XmlDocument();
            outputData.AppendChild(outputData.CreateElement(@"Output"));

            if (stFunction == @"UndoableReplace")
            {
                // Expects the shape that UndoableReplace builds: a root with nPosition, nLength
                // and stReplacement children. A missing child gives a NullReferenceException, and
                // non-numeric text a FormatException.
                long nPosition = long.Parse(functionData.DocumentElement[@"nPosition"].InnerText);
                int nLength = int.Parse(functionData.DocumentElement[@"nLength"].InnerText);
                string stReplacement = functionData.DocumentElement[@"stReplacement"].InnerText;

                // Written as "true" or "false". For example, nPosition 120, nLength 5 and
                // stReplacement "INT", with a successful inner replace, give an Output text of
                // "true".
                outputData.DocumentElement.InnerText = XmlConvert.ToString(
                    UndoableReplace(nPosition, nLength, stReplacement));
            }

            return outputData;
        }

        /// <seealso cref="IEditorBasedFindReplace.UndoableReplace"/>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            // Two routes are tried in order. First the inner editor's direct find-replace
            // interface. If it lacks that interface or returns false, its generic function call is
            // used, but only when it advertises UndoableReplace. False results when neither route
            // succeeds or there is no inner editor.
            if (null != _interfaceEditorView)
            {
                // invoke suitable method of interface editor
                if (null != _interfaceEditorView as IEditorBasedFindReplace
                    && ((IEditorBasedFindReplace)_interfaceEditorView).UndoableReplace(nPosition, nLength, stReplacement))
                {
                    return true;
                }
                else if (null != _interfaceEditorView as IGenericInterfaceExtensionProvider
                         && ((IGenericInterfaceExtensionProvider)_interfaceEditorView).IsFunctionAvailable(@"UndoableReplace"))
                {
                    // Builds the same Input document shape that CallFunction in this class parses.
                    XmlDocument inputData = new XmlDocument();
                    inputData.AppendChild(inputData.CreateElement(@"Input"));

                    inputData.DocumentElement.AppendChild(inputData.CreateElement(@"nPosition"));
                    inputData.DocumentElement[@"nPosition"].InnerText = nPosition.ToString();

                    inputData.DocumentElement.AppendChild(inputData.CreateElement(@"nLength"));
                    inputData.DocumentElement[@"nLength"].InnerText = nLength.ToString();

                    inputData.DocumentElement.AppendChild(inputData.CreateElement(@"stReplacement"));
                    inputData.DocumentElement[@"stReplacement"].InnerText = stReplacement;

                    XmlDocument outputData = ((IGenericInterfaceExtensionProvider)_interfaceEditorView).CallFunction(@"UndoableReplace", inputData);
                    // Boolean.Parse accepts the "true" and "false" text that XmlConvert writes. A
                    // null result counts as failure.
                    if (null != outputData && Boolean.Parse(outputData.DocumentElement.InnerText))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <seealso cref="INotifyOnVisibilityChanged.OnVisibilityChanged"/>
        public void OnVisibilityChanged(bool bVisible)
        {
            // Visibility notifications go to the inner editor only when it supports them;
            // otherwise they are ignored.
            if (null != _interfaceEditorView as INotifyOnVisibilityChanged)
            {
                ((INotifyOnVisibilityChanged)_interfaceEditorView).OnVisibilityChanged(bVisible);
            }
        }

        /// <seealso cref="INotifyOnVisibilityChanged.EnableVisibilityChangeNotification"/>
        public void EnableVisibilityChangeNotification()
        {
            if (null != _interfaceEditorView as INotifyOnVisibilityChanged)
            {
                ((INotifyOnVisibilityChanged)_interfaceEditorView).EnableVisibilityChangeNotification();
            }
        }

        /// <seealso cref="ILocalizableEditor.SetLocalizedObject"/>
        public void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive)
        {
            // The flag is kept even when the inner editor is not localizable, because Caption and
            // UpdateBasePanel use it to decide whether to localize.
            _bLocalizationActive = bLocalizationActive;
            ILocalizableEditor editorView = _interfaceEditorView as ILocalizableEditor;
            if (null != editorView)
            {
                editorView.SetLocalizedObject(obj, bLocalizationActive);
            }
        }

        /// <seealso cref="ILocalizableEditor.IsComment"/>
        public bool IsComment(long nPositionCombined, string stText)
        {
            ILocalizableEditor localizableEditor = _interfaceEditorView as ILocalizableEditor;
            // Without localization support in the inner editor, no position counts as a comment.
            return null != localizableEditor && localizableEditor.IsComment(nPositionCombined, stText);
        }

        /// <seealso cref="ISupportOnlineInstancePreselection.GetPreselectedType(Int64)"/>
        public string GetPreselectedType(long nPosition)
        {
            ISupportOnlineInstancePreselection supportOnlineInstancePreselection = _interfaceEditorView as ISupportOnlineInstancePreselection;
            if (null != supportOnlineInstancePreselection)
            {
                return supportOnlineInstancePreselection.GetPreselectedType(nPosition);
            }
            // An empty string stands for "no preselection" when the inner editor can't provide
            // one.
            return string.Empty;
        }

        /// <seealso cref="ISupportOnlineInstancePreselection.GetInstancePath(Int64)"/>
        public string GetInstancePath(long nPosition)
        {
            ISupportOnlineInstancePreselection supportOnlineInstancePreselection = _interfaceEditorView as ISupportOnlineInstancePreselection;
            if (null != supportOnlineInstancePreselection)
            {
                return supportOnlineInstancePreselection.GetInstancePath(nPosition);
            }
            // An empty string when the inner editor can't resolve an instance path.
            return string.Empty;
        }

        //////////////////////////////////////////////////////////////////////////
        /// Implementation

        ///////////////////////////////////////////////////////////////////////
        //  Implementation: Tasklist

        /// <summary>
        /// Re-Initialize the task list
        /// </summary>
        private void ReInitTasklist()
        {
            // Rebuilds from scratch. Index 0 is a placeholder with a null icon and an empty guid
            // tag, so committing it stores an empty write-task guid. One entry per task follows,
            // in dictionary order. The stored choice is then restored without saving.
            Dictionary<string, Guid> taskDictionary = GetTaskNamesAndGuids();
            _comboBoxWriteTask.Items.Clear();
            int defaultIndex = _comboBoxWriteTask.Items.Add(new IconComboBoxItem(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), @"TasklocalGVL_ChooseSelection"), null, Guid.Empty));
            foreach (KeyValuePair<string, Guid> entry in taskDictionary)
            {
                _comboBoxWriteTask.Items.Add(new IconComboBoxItem(entry.Key, _taskIcon, entry.Value));
            }
            TryToSetSelectedTask(defaultIndex);
        }

        /// <summary>
        /// Gets the meta object <see cref="Guid"/> and the name of the tasks of the task configurations beside this object.
        /// </summary>
        private Dictionary<string, Guid> GetTaskNamesAndGuids()
        {
            // Tasks are found through the edited object's parent. Each child whose type is a task
            // configuration contributes the name and object guid of each of its tasks. Names are
            // the keys, so two tasks with the same name in different configurations make Add
            // throw. Without a primary project or readable object, the result is empty.
            Dictionary<string, Guid> taskDictionary = new Dictionary<string, Guid>();
            IMetaObject metaObjectTaskGroup = null;
            int nProjectHandle = 0;
            if (null != APEnvironment.Engine.Projects.PrimaryProject)
            {
                nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObject metaObject = GetObjectToRead();
                if (null != metaObject)
                {
                    Guid deviceObjectGuid = metaObject.ParentObjectGuid;
                    metaObjectTaskGroup = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceObjectGuid);
                }
            }

            if (null != metaObjectTaskGroup)
            {
                foreach (Guid sub in metaObjectTaskGroup.SubObjectGuids)
                {
                    // Children are looked up with the parent's own project handle, while the
                    // parent was fetched with the primary project handle.
                    if (typeof(ITaskConfigObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(metaObjectTaskGroup.ProjectHandle, sub).ObjectType))
                    {
                        ITaskConfigObject taskConfig = APEnvironment.ObjectMgr.GetObjectToRead(metaObjectTaskGroup.ProjectHandle, sub).Object as ITaskConfigObject;
                        foreach (ITaskObject task in taskConfig.Tasks)
                        {
                            taskDictionary.Add(task.Name, task.MetaObject.ObjectGuid);
                        }
                    }
                }
            }
            return taskDictionary;
        }


        private void TryToSetSelectedTask(int defaultIndex)
        {
            int indexOfObjectInComboBox = defaultIndex;
            // The default index (the placeholder) is kept unless an entry matches both the current
            // name and the guid of the stored write task. A stored task that no longer exists
            // leaves the name empty, so no task entry matches and the placeholder is selected.
            GVLObject.ITasklocalGVLObject locGVL = GetObjectToRead().Object as GVLObject.ITasklocalGVLObject;
            if (locGVL != null)
            {
                Guid taskGuid = locGVL.GuidTaskForWriteAccess;
                string objectName = string.Empty;
                if (taskGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, taskGuid))
                {
                    objectName = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, taskGuid).Name;
                }

                foreach (Object item in _comboBoxWriteTask.Items)
                {
                    IconComboBoxItem itemCasted = item as IconComboBoxItem;
                    if (itemCasted.Text == objectName && (Guid)(itemCasted.Tag) == taskGuid)
                    {
                        indexOfObjectInComboBox = _comboBoxWriteTask.Items.IndexOf(itemCasted);
                        break;
                    }
                }
            }
            // Passing false restores the display only, so rebuilding the list never writes the
            // object.
            SetSelectedTaskByEditor(indexOfObjectInComboBox, false);
        }

        internal void SetSelectedTaskByEditor(int index, bool saveChange)
        {
            // Setting the index from code does not raise SelectionChangeCommitted, which WinForms
            // raises only for user commits, so this call can't loop back into itself.
            _comboBoxWriteTask.SelectedIndex = index;
            if (saveChange)
            {
                // Nothing is written when the object can't be modified (protected, fully
                // file-linked or failing) or nothing is selected. Otherwise the selected item's
                // guid tag becomes the write task, and Save(true) commits and clears the cached
                // copy.
                IMetaObject metaObjectToModify = GetObjectToModify();
                GVLObject.ITasklocalGVLObject locGVL = null != metaObjectToModify ? metaObjectToModify.Object as GVLObject.ITasklocalGVLObject : null;
                if (locGVL != null && _comboBoxWriteTask.SelectedIndex != -1)
                {
                    Guid taskGuid = (Guid)((IconComboBoxItem)_comboBoxWriteTask.SelectedItem).Tag;
                    locGVL.GuidTaskForWriteAccess = taskGuid;
                    Save(true);
                }
            }
        }

        private void OnComboboxSelectionChangeCommitted(object obj, EventArgs e)
        {
            // Only user commits reach here, so each one is saved at once.
            SetSelectedTaskByEditor(_comboBoxWriteTask.SelectedIndex, true);
        }

        private void OnTasksAdded(object obj, ObjectEventArgs e)
        {
            // Any task added anywhere in the project triggers a full rebuild, not only tasks under
            // this object's parent.
            if (typeof(ITaskObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid).ObjectType))
            {
                ReInitTasklist();
            }
        }

        private void OnTasksRenamed(object obj, ObjectRenamedEventArgs e)
        {
            // Renames change entry texts, and TryToSetSelectedTask matches on names, so the list
            // is rebuilt to keep the selection findable.
            if (typeof(ITaskObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid).ObjectType))
            {
                ReInitTasklist();
            }
        }

        private void OnProjStructChanged(object sender, PSChangedEventArgs e)
        {
            // The undo manager is taken from the first change, so an empty change list has to
            // return before that.
            if (0 == e.Changes.Length)
            {
                return;
            }

            IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(e.Changes[0].AffectedNode.ProjectHandle);
            try
            {
                // The rebuilds run inside a compound undo action, and EndCompoundAction in finally
                // closes it even when a rebuild throws. Errors are reported through the message
                // service instead of propagating.
                undoManager.BeginCompoundAction(string.Empty);

                foreach (IPSChange change in e.Changes)
                {
                    // The rebuild runs once per inserted task node, so a change set inserting two
                    // tasks rebuilds the list twice.
                    if (change.Action == PSChangeAction.Insert && typeof(ITaskObject).IsAssignableFrom(change.AffectedNode.ObjectType))
                    {
                        ReInitTasklist();
                    }
                }
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(ex.Message, @"TasklocalGVL_ProjectstructureChanged_Error");
            }
            finally
            {
                undoManager.EndCompoundAction();
            }
        }

        private void UpdateTaskSelectionUI(bool bControlEnabled)
        {
            // Only the drop-down's enabled state changes; the group box and label stay as they
            // are.
            _comboBoxWriteTask.Enabled = bControlEnabled;
        }

        //////////////////////////////////////////////////////////////////////
        //  Implementation: Data

        /// <summary>
        /// Text document provider.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new GVLTextDocumentProvider();

        /// <summary>
        /// The number of the project this <see cref="IMetaObject"/> belongs to.
        /// </summary>
        private int _nProjectHandle;

        /// <summary>
        /// The unique <see cref="Guid"/> of this editor view's object (GVL).
        /// </summary>
        private Guid _objectGuid;

        /// <summary>
        /// The task local GVL editor view's object.
        /// </summary>
        private IMetaObject _metaObject;

        /// <summary>
        /// The illuminated online UI state.
        /// </summary>
        private OnlineState _onlineState;

        /// <summary>
        /// Generic interface extension provider for types derived from this type.
        /// </summary>
        private IGenericInterfaceExtensionProvider _baseGenericInterfaceExtensionProvider;

        /// <summary>
        /// <c>true</c> if localization is active; otherwise, <c>false</c>.
        /// </summary>
        private bool _bLocalizationActive;

        /// <summary>
        /// The GUID of the FileLink property.
        /// </summary>
        private static readonly Guid GUID_FILELINK = new Guid(@"{0E9188E9-4F07-4676-AFB5-399BCDDBC44B}");

        #region widgets

        /// <summary>
        /// The panel enclosing our edit view
        /// </summary>
        private readonly InfoBarControl _basePanel = new InfoBarControl();

        /// <summary>
        /// Created in the constructor and never replaced; nearly every editor and view call is
        /// forwarded to it.
        /// </summary>
        private TabularDeclarationEditor.ISwitchableDeclarationEditor _interfaceEditorView;
        private System.Windows.Forms.GroupBox _groupBoxWritetask;
        private PELTELOR.ElreVia.Controls.Controls.SplitContainerDpiAware _splitContainerUpDown;
        private System.ComponentModel.Container components;
        private PELTELOR.ElreVia.Controls.Controls.IconComboBox _comboBoxWriteTask;
        private System.Windows.Forms.Label _labelWritetask;
        /// <summary>
        /// Shared by every task entry in the drop-down; the placeholder entry has no icon.
        /// </summary>
        private Icon _taskIcon;
        #endregion

    }
}
