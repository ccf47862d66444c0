/*
 * Device editor page that lists the files synchronised with a device. The user can refresh the
 * list, download on-demand files, and open a file or its folder. The owning editor passes itself
 * in through Initialize. When the window handle is created, the page asks the sync file manager
 * for the device object's files and hands them to SyncFileModel.Refill, which also reports whether
 * the download button should be enabled. Both toolbar actions run with the page disabled and a
 * busy flag set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using _initial = PELTELOR.ElreVia.DeviceCommunicationEditor.Strings;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    [AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_edt_device_synchronized_files.htm")]
    public partial class SyncFilesPage
        : UserControl, IEditorPage, IEditorPageAppearance2
    {
        /// <summary>
        /// Set by Initialize. While it is null, Reload passes no files and the tree shows the "no
        /// files found" entry.
        /// </summary>
        DeviceCommunicationEditor _editor = null;
        SyncFileModel _model = null;
        /// <summary>
        /// True while a toolbar action runs; clicks that arrive during that time are ignored.
        /// </summary>
        bool _bBusy = false;

        /// <summary>
        /// Constructor initializes components.
        /// </summary>
        public SyncFilesPage()
        {
            InitializeComponent();
            _toolStrip.Renderer = new ProfessionalToolStripRenderer();
            _model = new SyncFileModel(_tree);
            _tree.Model = _model; // MUST be called first since it resets some properties
            _tree.KeepColumnWidthsAdjusted = true;
        }

        /// <summary>
        /// Saves a reference to the currently active editor.
        /// <param name="deviceCommunicationEditor">The editor.</param>
        /// </summary>
        internal void Initialize(DeviceCommunicationEditor deviceCommunicationEditor)
        {
            _editor = deviceCommunicationEditor;
        }

        /// <summary>
        /// Overridden method, that is called when handle is created.
        /// </summary>
        /// <param name="e">EventArgs.</param>

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // Initialize must have run before the handle is created, or the first load has no
            // editor to query.
            Reload();

            // Subscribed here and removed when the handle is destroyed, so recreating the handle
            // does not add a second handler. Removing it with a new delegate works because
            // delegates compare by target and method.
            _tree.DoubleClick += new EventHandler(_tree_DoubleClick);
        }

        /// <summary>
        /// Overridden method, that is called when handle is destroyed.
        /// </summary>
        /// <param name="e">EventArgs.</param>

        protected override void OnHandleDestroyed(EventArgs e)
        {
            _tree.DoubleClick -= new EventHandler(_tree_DoubleClick);

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Reloads data of this page.
        /// </summary>
        private void Reload()
        {
            IList<ISyncOnlineFile> files = null;
            if (_editor != null)
            {
                // Queries by the device object's guid and passes the ShowAllSyncFiles option
                // through unchanged.
                files = APEnvironment.SyncOnlineFileMgr.GetSyncFileInformation(_editor.DeviceEditorFrame.Editor.ObjectGuid, OptionsHelper.ShowAllSyncFiles);
            }
            bool bFilesOnDemand;
            _model.Refill(files, out bFilesOnDemand);
            // The download button is enabled only when at least one listed file has OnDemand
            // timing.
            _btnDownloadOnDemand.Enabled = bFilesOnDemand;
        }

        private void _tree_DoubleClick(object sender, EventArgs e)
        {
            // Acts only when exactly one row is selected.
            if( _tree.SelectedNodes.Count != 1 )
                return;

            int nColumnIndex = -1;
            // The index of the focused cell's column decides what the double-click does.
            TreeTableViewNode viewNode = _tree.GetFocusedNode(out nColumnIndex);
            if( viewNode != null )
            {
                SyncFileNode node = _tree.GetModelNode(viewNode) as SyncFileNode;
                // Skips directories, message entries and dynamic streams. The short-circuit keeps
                // SyncFile, which is null for directory and message nodes, from being read.
                if( node != null && !node.IsDirectory && !node.SyncFile.IsDynamicStream )
                {
                    string path = node.SyncFile.HostFilePath.Replace("/", "\\");
                    // Nothing happens unless the host folder exists. Column 0 opens the file with
                    // its associated program, column 1 opens the folder, and other columns are
                    // ignored.
                    if( System.IO.Directory.Exists(path) )
                    {
                        if( nColumnIndex == 0 ) // execute
                        {
                            path = path + "\\" + node.SyncFile.Name;
                            if( PELTELOR.ElreVia.Utilities.AuthFile.Exists(path) )
                                System.Diagnostics.Process.Start(path);
                        }
                        else if( nColumnIndex == 1 ) // show folder
                        {
                            System.Diagnostics.Process.Start(path);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Indicates if the external file feature is supported by the currently active device implementation feature list.
        /// If there is no FeatureSettingsManager available then external file feature will be supported.
        /// </summary>
        private bool SupportsExternalFile
        {
            get
            {
                IFeatureSettingsManager featureSettingsMgr = APEnvironment.FeatureSettingsMgrOrNull;
                // True when there is no feature settings manager; otherwise the value of
                // "external-file" in "create-object", which defaults to true.
                return featureSettingsMgr == null || featureSettingsMgr.GetFeatureSettingValue("create-object", "external-file", true);
            }
        }

        #region from PELTELOR.ElreVia.DeviceEditor.IEditorPage

        /// <summary>
        /// Returns the page identifier string.
        /// </summary>
        public string PageIdentifier
        {
            get
            {
                return "SyncFilesPage";
            }
        }

        /// <summary>
        /// Returns usercontrol of this page.
        /// </summary>
        public Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Returns page icon (none).
        /// </summary>
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns page title.
        /// </summary>
        public string PageName
        {
            get
            {
                return _initial.SyncFiles;
            }
        }

        #endregion from PELTELOR.ElreVia.DeviceEditor.IEditorPage

        #region ToolStrip events

        private void _btnRefresh_Click(object sender, EventArgs e)
        {
            if (_bBusy)
                return;
            // Disabling the page and setting the flag keep a second refresh from starting while
            // one is running.
            Enabled = false;
            _bBusy = true;
            Reload();
            _bBusy = false;
            Enabled = true;
        }

        private void _btnDownloadOnDemand_Click(object sender, EventArgs e)
        {
            if (_bBusy)
                return;
            Enabled = false;
            _bBusy = true;
            IOnlineDevice10 online = null;
            object shared = new object();
            try
            {
                // Gets this device object's online device as IOnlineDevice10. A fresh object is
                // the token for SharedConnect and for the matching SharedDisconnect.
                online = (IOnlineDevice10)APEnvironment.OnlineMgr.GetOnlineDevice(_editor.DeviceEditorFrame.Editor.ObjectGuid);
                online.SharedConnect(shared);
                // Downloads only files with OnDemand timing, for the active application of the
                // primary project.
                APEnvironment.SyncOnlineFileMgr.DownloadSyncFiles(online, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication, null, SyncOnlineFileTiming.OnDemand);
            }
            catch( Exception ex )
            {
                // Any failure in the cast, the connect or the download is reported as an error
                // message under the key "ErrorSyncFileDownload".
                APEnvironment.MessageService.Error(ex.Message, "ErrorSyncFileDownload");
            }
            finally
            {									
			    // Disconnects only if a device was obtained and is still connected. The busy flag
			    // and Enabled are restored whatever happened.
			    if( online != null && online.IsConnected )
				    online.SharedDisconnect(shared);
			    _bBusy = false;
                Enabled = true;
            }
        }
        #endregion
    }
}
