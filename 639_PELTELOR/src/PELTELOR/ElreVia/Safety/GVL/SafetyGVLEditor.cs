/*
 * Hosts a variable declaration editor for a safety global variable list (GVL) and forwards
 * commands, selection, find/replace, printing, saving and reloading to it. Initialize must supply
 * that editor before SetObject, Reload, Save or Select, which throw if it is missing.
 * GetObjectToModify subscribes OnInterfaceObjectChanged to the object's IFChanged event, and a
 * committing Save or the destruction of the window handle removes it again. When the interface
 * changes, the handler saves, refreshes the pin label, merges the changed declaration entries into
 * the table model and asks the parent application's project tree to update. The pin label shows a
 * string that the parent safety application builds from the object's name, version and content
 * CRC.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.AutoDeclare;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Safety.Application;
using PELTELOR.ElreVia.Safety.VarDecl;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.Safety.GVL
{
    public partial class SafetyGVLEditor : AbstractSafetyOnlineEditor, ISafetyGVLEditor, ISafetyPOUEditorExtension, IPrintableEx
                                         , IHasCustomizedAutoDeclareService
                                         , IEditorBasedFindReplace
                                         ,  IHasAssociatedOnlineHelpTopic
    {
        /// <summary>
        /// Set only by Initialize. SetObject, Reload, Save and Select throw while it is null, and
        /// the command and replace members quietly do nothing.
        /// </summary>
        private SafetyVarDeclEditor _varDeclEditor;
        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "DelegateName")]
        private EmbeddedObjectChangedEventHandler _ifceh;

        /// <summary>
        /// Wraps the declaration control. Its header is used only online, to show the instance
        /// path.
        /// </summary>
        private readonly InfoBarControl _basePanel = new InfoBarControl();

        private IContainer components = null;
        private Label _labelPinInfo;
        private Panel _panel;

        public SafetyGVLEditor() {
            InitializeComponent();
        }

        /// <summary>
        /// Adds the hosted editor to the panel and then places its control in the info bar control,
        /// with the header hidden until an online state with an instance path arrives.
        /// </summary>
        public void Initialize(SafetyVarDeclEditor varDeclEditor) {
            _varDeclEditor = varDeclEditor;
            _panel.Controls.Add(_varDeclEditor);
            _varDeclEditor.Control.Dock = DockStyle.Fill;
            _basePanel.ContentControl = _varDeclEditor.Control;
            _basePanel.HeaderVisible = false;
            _basePanel.Dock = DockStyle.Fill;
            _panel.Controls.Add(_basePanel);
        }

        /// <summary>
        /// Any exception from the commit is shown as an error message with a note appended, and it
        /// is not rethrown.
        /// </summary>
        public static void DoCommitObjectChange(ISafetyGVLObject gvlObj)
        {
            try
            {
                gvlObj.CommitObjectChange();
            }
            catch (Exception be)
            {
                IMessageService ms = ((IEngine)APEnvironment.Engine).MessageService;
                ms.Error(be.Message + StringsSafety.ObjOtherCheckManually);
            }
        }

        private void OnInterfaceObjectChanged(object sender, EmbeddedObjectChangedEventArgs e)
        {
            // Commits only when the change reported no error. Otherwise the save runs with bCommit
            // false.
            Save(!e.ErrorOccured);
            _metaObjectCache = null;

            // Passes false so that a missing pin string is reported without an exception from this
            // handler.
            UpdatePinInfo(false);

            // The column widths are captured here and restored after Refill and Compare, which can
            // change them.
            VarDeclColumns colWidths = _varDeclEditor.DeclColumnWidth;
            List<ISafetyDeclarationTableEntry> entriesOld = _varDeclEditor.GetVarDeclToRead().TableEntries;
            List<ISafetyDeclarationTableEntry> entriesNew = ((ISafetyVarDeclObject)e.OldEmbeddedObject).TableEntries;
            // Both lists must be non-null. If either is null, no diff is applied and only Compare
            // runs.
            bool eqCountTableEntries = (entriesOld != null) && (entriesNew != null);
            if (eqCountTableEntries)
            {
                IDiffItem[] diff;
                object[] oldEntries = entriesOld.ToArray();
                object[] newEntries = entriesNew.ToArray();
                // The entries read from the hosted editor are diffed against those of the event's
                // OldEmbeddedObject, and the resulting diff items are applied to the table model.
                diff = EditorsCommon.DetermineDiff(oldEntries, newEntries, new SafetyDeclEntryComparer());
                _varDeclEditor.Model.Refill(diff);
            }

            _varDeclEditor.Compare(e.OldEmbeddedObject);

            _varDeclEditor.DeclColumnWidth = colWidths;

            // if InterfaceChanged, inform AP about gvl file change
            EditorsCommon.TriggerParentApplicationProjectTreeUpdate(GetObjectToRead().Object);
        }

        /// <see cref="ISafetyPOUEditorExtension.MarkEverythingAsChanged"/>
        public override void MarkEverythingAsChanged()
        {
            _varDeclEditor.MarkEverythingAsChanged();
        }

        /// <summary>
        /// The base handler runs first, then the handler is detached. InvalidProjectHandleException
        /// is swallowed because the project handle may no longer be valid at this point.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            try
            {
                base.OnHandleDestroyed(e);
                ISafetyGVLObject oGVL = (ISafetyGVLObject)GetObjectToRead().Object;
                oGVL.IFChanged -= _ifceh;
            }
            catch (InvalidProjectHandleException)
            {
                // do nothing; event maybe not attached
            }
        }

        /// <see cref="AbstractSafetyPOUEditor.Panes" />
        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "AvoidPropertiesReturningArrays")]
        public override System.Windows.Forms.Control[] Panes
        {
            // Builds a new array on each call that holds only the hosted declaration control.
            get { return new System.Windows.Forms.Control[] { _varDeclEditor.Control }; }
        }

        /// <see cref="AbstractSafetyPOUEditor.SmallIcon" />
        public override System.Drawing.Icon SmallIcon
        {
            get
            {
                System.Drawing.Icon icon = APEnvironment.SafetyColors.Icons.SafetyIconGvl;
                return icon;
            }
        }

        /// <see cref="AbstractSafetyPOUEditor.LargeIcon" />
        public override System.Drawing.Icon LargeIcon
        {
            get
            {
                System.Drawing.Icon icon = APEnvironment.SafetyColors.Icons.SafetyIconGvl;
                return icon;
            }
        }

        public override bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Commands are offered only while the hosted editor is the focused declaration editor
            // (see InterfaceActive).
            return ((_varDeclEditor != null) && InterfaceActive)
                ? _varDeclEditor.CanExecuteStandardCommand(commandGuid)
                : false;
        }

        public override void ExecuteStandardCommand(Guid commandGuid)
        {
            if ((_varDeclEditor != null) && InterfaceActive)
                _varDeclEditor.ExecuteStandardCommand(commandGuid);
        }

        public override IMetaObject GetObjectToModify()
        {
            // The base call comes first, and the cached meta object is read after it. The result
            // may be null, in which case no handler is attached.
            base.GetObjectToModify();

            if (null != _metaObjectCache)
            {
                // attach again because gvl version can be changed during editing
                IObject o = _metaObjectCache.Object;
                _ifceh = new EmbeddedObjectChangedEventHandler(OnInterfaceObjectChanged);
                // remove first, then no warning if added second time on same handler
                ((ISafetyGVLObject)o).IFChanged -= _ifceh;
                ((ISafetyGVLObject)o).IFChanged += _ifceh;
            }

            return (_metaObjectCache);
        }

        public override void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // The base runs first, and the hosted editor then receives the base class's
            // _objectGuid.
            base.SetObject(nProjectHandle, objectGuid);

            if (_varDeclEditor == null)
                throw new SafetyException(StringsSafety.InternalErrorOccured);

            _varDeclEditor.SetObject(nProjectHandle, _objectGuid);
        }

        public override void Reload()
        {
            if (_varDeclEditor == null)
                throw new SafetyException(StringsSafety.InternalErrorOccured);

            // Clears the cached meta object and reloads the hosted editor. The pin info is then
            // refreshed with bThrowException true, so a missing pin string may raise an error.
            _metaObjectCache = null;
            _varDeclEditor.Reload();
            UpdatePinInfo(true);
        }

        /// <see cref="AbstractSafetyOnlineEditor.UpdatePinInfo" />
        public override void UpdatePinInfo(bool bThrowException)
        {
            // For an object that isn't an AbstractSafetyUserCodeObject, an empty name, an empty
            // version and CRC 0 are passed on. A null pin string triggers the internal error and
            // closes the editor, and a new label text triggers colour adaptation through
            // TextChanged.
            IObject oGvlObj = GetObjectToRead().Object;
            string stName = string.Empty;
            string stVersion = string.Empty;
            uint nCrc = 0;
            if (oGvlObj is AbstractSafetyUserCodeObject)
            {
                stName = ((AbstractSafetyUserCodeObject)oGvlObj).ObjectName;
                stVersion = ((AbstractSafetyUserCodeObject)oGvlObj).ObjectVersion;
                nCrc = ((AbstractSafetyUserCodeObject)oGvlObj).ContentCRC;
            }
            SafetyApplicationObject oAppObj = ObjectsCommon.FindParentSafetyAppObject(oGvlObj);

            string stPinInfo = oAppObj.GetObjectPinString(stName, stVersion, nCrc);
            if (stPinInfo == null)
            {
                EditorsCommon.ShowInternalErrorAndCloseEditor(stName, bThrowException);
            }
            else
            {
                _labelPinInfo.Text = stPinInfo;
            }
        }

        public override void Save(bool bCommit)
        {
            if (_varDeclEditor == null)
                throw new SafetyException(StringsSafety.InternalErrorOccured);

            // The hosted editor saves before the base does.
            _varDeclEditor.Save(bCommit);

            base.Save(bCommit);

            // After a commit the interface handler is detached. The next GetObjectToModify
            // attaches it again.
            if (bCommit && (_metaObjectCache != null))
            {
                ((ISafetyGVLObject)_metaObjectCache.Object).IFChanged -= _ifceh;
            }
        }

        public override OnlineState OnlineState
        {
            get { return _onlineState; }
            set
            {
                // Both the base and the hosted editor receive the state. The header shows the
                // instance path only when it is non-null and ShowOnlineView is set, and it is
                // hidden otherwise.
                base.OnlineState = value;
                _varDeclEditor.OnlineState = value;

                if ((value.InstancePath != null) && ShowOnlineView)
                {
                    _basePanel.HeaderText = value.InstancePath;
                    _basePanel.HeaderVisible = true;
                }
                else
                    _basePanel.HeaderVisible = false;
            }
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "AvoidReservedWords")]
        public override void Select(long nPosition, int nLength)
        {
            // This throws ApplicationException rather than SafetyException, unlike the other null
            // checks.
            if (_varDeclEditor == null)
                throw new ApplicationException(StringsSafety.InternalErrorOccured);

            System.Diagnostics.Debug.Assert(_varDeclEditor != null);
            System.Diagnostics.Debug.Assert(_varDeclEditor.Control != null);
            _varDeclEditor.Select(nPosition, nLength);
        }

        public override void GetSelection(out long nPosition, out int nLength)
        {
            // The defaults are position -1 and length 0. The hosted editor is queried when it is
            // focused, and again whenever the position is still -1. An unfocused editor is
            // therefore still queried: the first call is skipped, the position stays -1, and the
            // second call runs.
            nPosition = -1;
            nLength = 0;

            if (InterfaceActive)
                _varDeclEditor.GetSelection(out nPosition, out nLength);

            if (-1 == nPosition)
                _varDeclEditor.GetSelection(out nPosition, out nLength);
        }

        public bool InterfaceActive
        {
            // True only when the shared focused declaration editor is this instance's hosted
            // editor.
            get { return CommonVarDecl.FocusedVarDeclEditor == _varDeclEditor; }
        }

        public IEditorView InterfaceEditorView
        {
            get { return _varDeclEditor; }
        }

        public IAutoDeclareService GetCustomizedAutoDeclareService()
        {
            // Creates a new service instance on every call.
            IAutoDeclareService customizedAutoDeclareService = new SafetyAutoDeclareService();
            return customizedAutoDeclareService;
        }

        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            // The consistency checks run before anything is printed. The printout then carries the
            // current pin label text and no POU info.
            AbstractSafetyCodeObject.CheckObjectConsistencyForPrinting((ISafetyCodeObject)GetObjectToRead().Object);
            CheckPresentationBaseBeforePrinting();
            _varDeclEditor.PinInfoPrint = _labelPinInfo.Text;
            _varDeclEditor.PouInfoPrint = null;
            var painter = _varDeclEditor.CreatePrintPainter(nPosition, nLength);
            return painter;
        }

        /// <see cref="IEditorBasedFindReplace.UndoableReplace(long, int, string)"/>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            // Returns false when no hosted editor exists. Otherwise the hosted editor's result is
            // returned.
            return ((null != _varDeclEditor) && ((IEditorBasedFindReplace)_varDeclEditor).UndoableReplace(nPosition, nLength, stReplacement));
        }

        /// <see cref="IHasAssociatedOnlineHelpTopic.GetOnlineHelpKeyword"/>
        public string GetOnlineHelpKeyword()
        {
            // No keyword is given, so help relies on the URL below.
            return (null);
        }

        /// <see cref="IHasAssociatedOnlineHelpTopic.GetOnlineHelpUrl"/>
        public string GetOnlineHelpUrl()
        {
            return OnlineHelpTopics.CTRL_GVL_EDITOR;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Naming", "MethodName")]
        private void _labelPinInfo_TextChanged(object sender, EventArgs e)
        {
            // Runs each time UpdatePinInfo sets a new label text.
            EditorsCommon.AdaptPinInfoColor(_labelPinInfo);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only on explicit disposal, then lets the base dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions and sizes come from the resources. The panel is added before the pin label.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyGVLEditor));
            this._labelPinInfo = new System.Windows.Forms.Label();
            this._panel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _labelPinInfo
            // 
            resources.ApplyResources(this._labelPinInfo, "_labelPinInfo");
            this._labelPinInfo.Name = "_labelPinInfo";
            this._labelPinInfo.TextChanged += new System.EventHandler(this._labelPinInfo_TextChanged);
            // 
            // _panel
            // 
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Name = "_panel";
            // 
            // SafetyGVLEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panel);
            this.Controls.Add(this._labelPinInfo);
            this.Name = "SafetyGVLEditor";
            this.ResumeLayout(false);

        }
    }
}
