/*
 * Hosts a backup-and-restore view inside a device editor page. The constructor creates the
 * service. When the window handle is created, the page looks up the online device for the edited
 * object and invokes the service with it. It then places the service's control in an inner panel.
 * From then on, resizes of the page are passed on to that control, and the service is shut down
 * when the handle is destroyed.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Document;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.BreakpointsService;
using System.Net.NetworkInformation;
using PELTELOR.ElreVia.DeviceIdentificationTab;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_backup_and_restore.htm")]
    public class BackupAndRestorePage : System.Windows.Forms.UserControl, IEditorPage, IEditorPageAppearance2, IEditorPageAppearance
    {
        private DeviceCommunicationEditor _comEditor;
        /// <summary>
        /// Created in the constructor, so it is non-null for the page's lifetime. Its Control
        /// exists only after Invoke has been called in OnHandleCreated.
        /// </summary>
        private IBackupAndRestoreService _svc;

        public BackupAndRestorePage(DeviceCommunicationEditor comEditor)
        {
            InitializeComponent();

            _comEditor = comEditor;

            _svc = new BackupAndRestoreService();
            this.Resize += new EventHandler(BackupAndRestorePage_Resize);
        }

        /// <summary>
        /// Before OnHandleCreated has invoked the service, Control may still be null, so the resize
        /// is ignored until then. After that, the control is stretched to the page size and
        /// re-adapted for DPI.
        /// </summary>
        void BackupAndRestorePage_Resize(object sender, EventArgs e)
        {
            if (_svc != null && _svc.Control != null)
            {
                _svc.Control.Size = this.Size;
                APEnvironment.DpiAdapter.AdaptControl(_svc.Control);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // The device lookup needs a real object identity, so the service is only invoked when
            // the editor frame, its editor and a non-empty ObjectGuid are all present.
            if (_svc != null && _comEditor.DeviceEditorFrame != null && ((IEditorView)_comEditor.DeviceEditorFrame).Editor != null && ((IEditorView)_comEditor.DeviceEditorFrame).Editor.ObjectGuid != Guid.Empty)
            {
                IOnlineDevice11 onlineDevice = null;
                // A failing lookup is swallowed and leaves onlineDevice null. The "as" cast does
                // the same when the device does not implement IOnlineDevice11. In both cases the
                // page stays empty.
                try
                {
                    onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(((IEditorView)_comEditor.DeviceEditorFrame).Editor.ObjectGuid) as IOnlineDevice11;
                }
                catch { }
                if (onlineDevice != null)
                {
                    _svc.Invoke(onlineDevice, false);
                    if (_svc.Control != null)
                    {
                        _svc.Control.Size = this.Size;
                        APEnvironment.DpiAdapter.AdaptControl(_svc.Control);
                        // The panel is sized after DPI adaptation, so it follows the control's
                        // adapted size rather than the page size.
                        _panel.Size = new System.Drawing.Size(_svc.Control.Size.Width, _svc.Control.Size.Height);
                        _panel.Controls.Add(_svc.Control);
                    }
                }
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The service is shut down before the base handler runs, while the handle still
            // exists.
            if (_svc != null)
            {
                _svc.Shutdown();
            }
            base.OnHandleDestroyed(e);
        }

        #region IEditorPage Members

        public string PageName
        {
            get { return Strings.BackupAndRestore_PageName; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Always reports that this page has an online mode.
        /// </summary>
        public bool HasOnlineMode 
        { 
            get { return true; } 
        }

        /// <summary>
        /// Fixed identifier that does not depend on the localized PageName.
        /// </summary>
        public string PageIdentifier
        {
            get { return "BackupAndRestorePage"; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BackupAndRestorePage));
            this._panel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _panel
            // 
            resources.ApplyResources(this._panel, "_panel");
            this._panel.Name = "_panel";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._panel);
            this.Name = "BackupAndRestorePage";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel _panel;
    }
}
