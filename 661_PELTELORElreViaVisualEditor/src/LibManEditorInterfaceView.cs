/*
 * Shows the declaration part of one project object in a read-only IEC text editor, inside a
 * WinForms user control. The editor is created through APEnvironment, so Initialize must be called
 * after construction to create it, configure it and load the object. The editor gets a
 * DummyOwningEditor as its owner. That owner reports the project handle and object Guid and reads
 * the object through the object manager. It ignores SetObject, Reload and Save, and offers no
 * object to modify.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Interfaceview for the external text editor to display a declaration part
    /// </summary>
    public class LibManEditorInterfaceView : UserControl
    {
        /// <summary>
        /// One provider object is shared by every instance; the two-argument Initialize passes it
        /// when the caller gives no document provider.
        /// </summary>
        private static readonly ITextDocumentProvider TEXT_DOCUMENT_PROVIDER = new VisualTextDocumentProvider();
        private IIECTextEditor2 _iecTextEd;
        private IContainer components;



        /// <summary>
        /// ctor
        /// </summary>
		public LibManEditorInterfaceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialise the control
        /// </summary>
        /// <param name="nProjectHandle">current projecthandle</param>
        /// <param name="objectGuid">curent objectguid</param>
        internal void Initialize(int nProjectHandle, Guid objectGuid)
        {
            Initialize(nProjectHandle, objectGuid, TEXT_DOCUMENT_PROVIDER);
        }

        /// <summary>
        /// Each call creates a new editor and adds another control, so call it once per view. The
        /// order is: create, initialize with the owner, adapt and dock, make read-only, set the
        /// object, reload, add to Controls.
        /// </summary>
        internal void Initialize(int nProjectHandle, Guid objectGuid, ITextDocumentProvider textDocumentProvider)
        {
            _iecTextEd = APEnvironment.CreateIECTextEditor();

            System.Diagnostics.Debug.Assert(_iecTextEd != null, "_iecTextEd != null");
            // The owner gets the same handle and Guid as SetObject below, so reads the editor
            // makes through its owner go to the same object.
            _iecTextEd.Initialize(new DummyOwningEditor(nProjectHandle, objectGuid), Icons.VisuIconSmall, Icons.VisuIconSmall, textDocumentProvider, MonitoringMode.NoLogin, false);

            APEnvironment.DpiAdapter.AdaptControl(_iecTextEd.Control);
            _iecTextEd.Control.Dock = DockStyle.Fill;

            // Set before the object is loaded. The owner's GetObjectToModify returns null in any
            // case.
            _iecTextEd.ReadOnly = true;

            _iecTextEd.SetObject(nProjectHandle, objectGuid);
            _iecTextEd.Reload();
            // Once the editor control is in Controls, the base Control disposal releases it;
            // Dispose here only releases components.
            Controls.Add(_iecTextEd.Control);


        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// IEditor owner for the hosted text editor. It keeps only the handle and Guid, answers
        /// reads through ObjectMgr and has empty bodies for SetObject, Reload and Save.
        /// </summary>
        private class DummyOwningEditor : IEditor
        {
            private int _projectHandle;
            private Guid _objectGuid;

            internal DummyOwningEditor(int projectHandle, Guid objectGuid)
            {
                _projectHandle = projectHandle;
                _objectGuid = objectGuid;
            }

            public int ProjectHandle
            {
                get { return _projectHandle; }
            }

            public Guid ObjectGuid
            {
                get { return _objectGuid; }
            }

            public void SetObject(int nProjectHandle, Guid objectGuid)
            {
                // do not respond to anything
            }

            public void Reload()
            {
            }

            public void Save(bool bCommit)
            {
            }

            public IMetaObject GetObjectToRead()
            {
                return APEnvironment.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid);
            }

            public IMetaObject GetObjectToModify()
            {
                return null; // throws exception if we want to modify from external text editor      
            }
        }

#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LibManEditorInterfaceView));
            SuspendLayout();
            // 
            // LibManEditorInterfaceView
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Name = "LibManEditorInterfaceView";
            ResumeLayout(false);
        }
#endregion
    }
}
