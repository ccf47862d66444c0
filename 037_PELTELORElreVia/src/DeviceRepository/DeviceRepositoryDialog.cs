/*
 * Shows the device descriptions held in the repository, filtered by the chosen source location,
 * vendor and search text, and lets the user install, uninstall, export, inspect, reimport and
 * download them. OnLoad restores the window geometry and looks for project devices whose
 * descriptions are missing. It then fills the source and vendor combo boxes while _bOnload mutes
 * their change handlers, and builds the tree once. RefillTreeTableView replaces the tree model
 * from SelectedSource, SelectedVendor and _stSearchText, carrying over expanded categories and the
 * selection. UpdateControlStates derives button states from that selection, which
 * SelectedDeviceIds caches until the tree reports a selection change. Installing writes a log of
 * files and messages into the shared DeviceInstallModel shown in the lower split panel, then saves
 * the device cache and refills navigator views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using _3S.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
	/// <summary>
	/// A dialog for managing the device repository.
	/// </summary>
	[
		AssociatedOnlineHelpTopic("elrevia.chm::/_fenvavel_cmd_device_repository.htm"),
		AssociatedOnlineHelpTopic("elrevia.chm::/Device_Repository.htm"),
		AssociatedOnlineHelpTopic("core.DeviceRepository.Devices.chm::/Device_Repository....htm")
	]
	public class DeviceRepositoryDialog : Form
	{
        /// <summary>
        /// Cached result of the SelectedDeviceIds getter. Null means it must be rebuilt from the
        /// tree; OnTreeTableViewSelectionChanged resets it, and the setter stores the array it was
        /// given.
        /// </summary>
        private IDeviceIdentification[] _selectedDeviceIds = null;
        /// <summary>
        /// While true, UpdateControlStates returns at once, so selecting many new nodes in a row
        /// does not recompute the button states for each selection change.
        /// </summary>
        private bool _bDontUpdateControlStates = false;
        /// <summary>
        /// Sentinel entry that RefillSources always appends last to the location combo box. It is
        /// compared by reference, and when it is selected, install, uninstall, export and download
        /// are disabled and the tree spans all sources.
        /// </summary>
        private static readonly AllRepositorySource ALL_REPOSITORY_SOURCE = new AllRepositorySource();

        /// <summary>
        /// Sentinel vendor entry inserted at index 0 of the vendor combo box; SelectedVendor maps
        /// it to null, meaning no vendor filter. Its text is read from the engine's resource
        /// manager when the class is first used.
        /// </summary>
        private static readonly VendorObject ALL_VENDORS =
                    new VendorObject(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "EntryAllVendors"));

        /// <summary>
        /// Used only to send EM_SETCUEBANNER to the search box; lParam is marshalled as a wide
        /// string so the cue text reaches the edit control intact.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam,
                            [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        /// <summary>
        /// Current search filter, passed into every DeviceRepositoryModel that RefillTreeTableView
        /// creates; an empty string means no filtering.
        /// </summary>
        private string _stSearchText = string.Empty;

        private const uint ECM_FIRST = 0x1500;
        /// <summary>
        /// 0x1500 + 1 = 0x1501, the edit-control message that shows grey placeholder text while the
        /// box is empty.
        /// </summary>
        private const uint EM_SETCUEBANNER = ECM_FIRST + 1;

        private ComboBox _locationComboBox;
        private Button _editLocationsButton;
        private Button _installButton;
        private Button _uninstallButton;
        private Label _locationLabel;
        private Button _detailsButton;
        private Button _closeButton;
        private Label _locationPathLabel;
        private Label _divider2;
        private Label _divider;
        private Label _installedDeviceDescriptionsLabel;
        /// <summary>
        /// Main tree of device descriptions; RefillTreeTableView replaces its Model wholesale,
        /// while install, DTM install and uninstall add or remove nodes in the existing model.
        /// </summary>
        private TreeTableView _treeTableView;
        /// <summary>
        /// Counts files during install and selected ids during uninstall, while _progressBar2
        /// counts the descriptions inside the current file.
        /// </summary>
        private ProgressBar _progressBar;
        private ProgressBar _progressBar2;
        private Button _installDTMButton;
        private SplitContainer splitContainer1;
        /// <summary>
        /// Lower-panel tree bound to the shared DeviceInstallModel singleton; it lists one root
        /// node per processed file with converter and result messages beneath.
        /// </summary>
        private TreeTableView _treetableFiles;
        private IContainer components;
        private Button _btDownload;
        private Button _btReimport;
        private Button _btExport;
        private TextBox _tbSearch;
        /// <summary>
        /// Project devices whose descriptions are not in the repository, rebuilt by each
        /// CheckMissingDescriptions run. It stays null when downloading is not supported or no
        /// project is open, which UpdateControlStates checks for.
        /// </summary>
        private LList<DeviceDownloadItem> _liMissingDevices;
        private ComboBox _vendorComboBox;
        private Label _vendorLabel;

        /// <summary>
        /// Initializes a new instance of the DeviceRepositoryDialog class.
        /// </summary>
		public DeviceRepositoryDialog()
		{
			// InitializeComponent has to run first because the next line reads _installDTMButton.
			InitializeComponent();
            // The DTM install button is shown only when CheckDtmSupport returns an integration
            // object.
            _installDTMButton.Visible = (CheckDtmSupport() != null);
		}

        /// <summary>
        /// Disposes the resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

        /// <summary>
        /// Processes the OnLoad event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The saved geometry is applied before the on-screen check so that check works on the
			// restored values.
			Location = OptionsHelper.DeviceRepositoryDialogWindowLocation;
			Size = OptionsHelper.DeviceRepositoryDialogWindowSize;
			UIHelper.AssureFormIsVisibleOnScreen(this);

            try
            {
                // Setting SelectedItem inside RefillSources and RefillVendors raises
                // SelectedIndexChanged; with this flag set those handlers return early, and the
                // tree is built once at the end instead.
                _bOnload = true;
                this.CheckMissingDescriptions();
                RefillSources();
                RefillVendors();

                APEnvironment.DeviceRepository.CheckRepositoryChange();

                UpdateControlStates();

                // The lower message panel stays hidden until an install or reimport opens it.
                splitContainer1.Panel2Collapsed = true;
            }
            finally
            {
                // Cleared in finally so that a throwing step does not leave the combo box handlers
                // muted for the rest of the dialog's life.
                _bOnload = false;  
            }

            // Single tree build, now that both source and vendor are selected.
            RefillTreeTableView();
            UpdateControlStates();

            // Install, reimport and AddMessage all write into this same singleton, so it is bound
            // once here.
            _treetableFiles.Model = DeviceInstallModel.Instance;
            // Runs in OnLoad because sending the message needs the search box's window handle.
            SendMessage(_tbSearch.Handle, EM_SETCUEBANNER, 0, Strings.SearchCue);
        }

        /// <summary>
        /// Checks whether the given MetaObjectStub references a device.
        /// </summary>
        /// <param name="mos">The MetaObjectStub to be checked.</param>
        /// <param name="devId">An IDeviceIdentification object to which the device identified by the MetaObjectStub is assigned to; null if there is no device associated to the given MetaObjectStub.</param>
        /// <returns>true if the given MetaObjectStub references a device, otherwise false.</returns>
        public static bool CheckDeviceProperties(IMetaObjectStub mos, out IDeviceIdentification devId)
        {
            // Assigned first so the out parameter is null whenever the method returns false.
            devId = null;

            // The first property that is an IDeviceProperty with a non-null identification wins;
            // any later ones are ignored. For example, if the properties are [plain, device(A),
            // device(B)], the result is A.
            foreach (IObjectProperty oProperty in mos.Properties)
            {
                if ((oProperty as IDeviceProperty)?.DeviceIdentification != null)
                {
                    devId = (oProperty as IDeviceProperty).DeviceIdentification;
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Walks every object of the primary project and takes an identification from each device
        /// or slot-device object: from the stub's properties when one is found there, otherwise by
        /// reading the object. Each identification is passed to CheckMissingDescriptionInner. The
        /// list is rebuilt on every call, so reruns after install, uninstall or download reflect
        /// the current repository. Both early returns leave the list and the download button as
        /// they were.
        /// </summary>
        internal void CheckMissingDescriptions()
        {
            if (OptionsHelper.DeviceDownloadNotSupported)
            {
                return;
            }

            IProject project = APEnvironment.Engine.Projects.PrimaryProject;

            if (project == null)
            {
                return;
            }

            // A fresh list on each call drops entries that have been installed since the last
            // scan.
            _liMissingDevices = new LList<DeviceDownloadItem>();

            int nProject = project.Handle;
            foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProject))
            {
                IDeviceIdentification id = null;

                var mosStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProject, guid);

                // Only when the stub's properties carry no identification is the object read, and
                // then DeviceIdentificationNoSimulation is used; id stays null if the object is
                // not an IDeviceObject5.
                if (typeof(IDeviceObject).IsAssignableFrom(mosStub.ObjectType) && !CheckDeviceProperties(mosStub, out id))
                {
                    id = ((APEnvironment.ObjectMgr.GetObjectToRead(nProject, guid).Object as IDeviceObject5)?.DeviceIdentificationNoSimulation);
                }

                // For a slot object, the identification comes from the device object held in the
                // slot. CheckDeviceProperties resets id first, so for a type matching both checks
                // this result replaces the earlier one.
                if (typeof(ISlotDeviceObject).IsAssignableFrom(mosStub.ObjectType) && !CheckDeviceProperties(mosStub, out id))
                {
                    id = ((APEnvironment.ObjectMgr.GetObjectToRead(nProject, guid).Object as ISlotDeviceObject)?.GetDeviceObject() as IDeviceObject5)?.DeviceIdentificationNoSimulation;
                }

                // Objects that match neither type keep id null and are skipped.
                if (id != null)
                {
                    CheckMissingDescriptionInner(nProject, guid, id);
                }
            }

            // The download button is visible only when at least one description is missing.
            _btDownload.Visible = (_liMissingDevices.Count > 0);
        }


        /// <summary>
        /// Adds a download entry for devId when its type is positive, its version parses, the
        /// repository lacks it, the object provides DeviceInfo and no entry with an equal
        /// identification is listed yet.
        /// </summary>
        private void CheckMissingDescriptionInner (int nProjectHandle, Guid objectGuid, IDeviceIdentification devId)
        {
            // A missing identification or a type of zero or less is never treated as a candidate
            // for download.
            if (devId == null || devId.Type <= 0)
            {
                return;
            }

            // if device is already in device repository, ignore it
            if (APEnvironment.DeviceRepository.GetDevice(devId) != null
                || DeviceIdentification.ParseVersion(devId.Version) == null)
            {
                return;
            }

            // The object is read again to get the DeviceInfo that the download item needs; without
            // DeviceInfo no entry is added.
            IDeviceObject devObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid)?.Object as IDeviceObject;

            if (devObj?.DeviceInfo != null)
            {
                DeviceDownloadItem item = new DeviceDownloadItem(devId, devObj.DeviceInfo);

                // ignore devices already listed to prevent double entries
                bool bAlreadyExists = false;
                // The query yields one element per earlier entry whose identification Equals
                // devId, and the loop only sets the flag. So two objects using the same device and
                // version produce one entry.
                foreach (var _ in from oldItem in _liMissingDevices.Cast<DeviceDownloadItem>() where oldItem.DeviceIdentification.Equals(devId) select new { })
                {
                    bAlreadyExists = true;
                }

                if (!bAlreadyExists)
                {
                    _liMissingDevices.Add(item);
                }
            }
        }


        /// <summary>
        /// Processes the FormClosed event.
        /// </summary>
        /// <param name="e">A FormClosedEventArgs that contains the event data.</param>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);

			// Location is saved in every case, but the size is taken from RestoreBounds unless the
			// window is in Normal state, so a minimized close stores the size of the normal window
			// rather than of the minimized one.
			OptionsHelper.DeviceRepositoryDialogWindowLocation = Location;
			if (WindowState == FormWindowState.Normal)
			{
				OptionsHelper.DeviceRepositoryDialogWindowSize = Size;
			}
			else
			{
				OptionsHelper.DeviceRepositoryDialogWindowSize = RestoreBounds.Size;
			}
		}

        /// <summary>
        /// Repopulates the location combo box with enabled sources plus the all-sources sentinel.
        /// It keeps the previous selection when a source with the same URL and name is still
        /// present, or when the sentinel was selected; otherwise it falls back to the first item.
        /// </summary>
        private void RefillSources()
        {
            // Read before Items.Clear, which would lose the selection.
            IRepositorySource oldSource = this.SelectedSource;
            try
            {
                _locationComboBox.BeginUpdate();
                _locationComboBox.Items.Clear();

                bool bContains = false;
                foreach (IRepositorySource source in APEnvironment.DeviceRepository.Sources)
                {
                    // Sources that do not implement IRepositorySource2 have no Enabled flag and
                    // are always listed.
                    if (!(source is IRepositorySource2) || (source as IRepositorySource2).Enabled)
                    {
                        // Matching is by LocationUrl and RepositoryName, not by reference, since
                        // the list is rebuilt from the repository's current Sources.
                        if (oldSource != null && oldSource.LocationUrl == source.LocationUrl && oldSource.RepositoryName == source.RepositoryName)
                        {
                            bContains = true;
                        }
                        _locationComboBox.Items.Add(source);
                    }
                }

                if (!bContains && oldSource != null)
                {
                    // The sentinel survives because it is re-added below; any other vanished
                    // source is dropped so the fallback picks item 0.
                    if (oldSource.RepositoryName != DeviceRepositoryDialog.ALL_REPOSITORY_SOURCE.RepositoryName)
                        oldSource = null;
                }

                // The sentinel always comes last, after the real sources.
                _locationComboBox.Items.Add(DeviceRepositoryDialog.ALL_REPOSITORY_SOURCE);
            }
            finally
            {
                _locationComboBox.EndUpdate();

                // In finally, so a selection is restored even if filling stopped early; after a
                // normal run Items holds at least the sentinel.
                if (oldSource == null && _locationComboBox.Items.Count > 0)
                {
                    oldSource = (IRepositorySource)_locationComboBox.Items[0];
                }

                if (oldSource != null)
                {
                    // This raises SelectedIndexChanged, which rebuilds the tree unless _bOnload is
                    // set.
                    _locationComboBox.SelectedItem = oldSource;
                }
            }
        }

		/// <summary>
		/// Enable rules: install needs a concrete source; uninstall needs a concrete source and at
		/// least one selected device; export needs a concrete source and exactly one; details need
		/// exactly one with any source; download needs a concrete source and a non-empty missing
		/// list.
		/// </summary>
		private void UpdateControlStates()
		{
            if (_bDontUpdateControlStates) return;
			IRepositorySource source = this.SelectedSource;
			_installButton.Enabled = (source != null && (source != DeviceRepositoryDialog.ALL_REPOSITORY_SOURCE));
			_uninstallButton.Enabled = (source != null && (source != DeviceRepositoryDialog.ALL_REPOSITORY_SOURCE)
				&& (this.SelectedDeviceIds.Length > 0));
			_btExport.Enabled = (source != null && (source != DeviceRepositoryDialog.ALL_REPOSITORY_SOURCE)
				&& (this.SelectedDeviceIds.Length == 1));
			_detailsButton.Enabled = (this.SelectedDeviceIds.Length == 1);

            _btDownload.Enabled = (source != null && _liMissingDevices != null && source != DeviceRepositoryDialog.ALL_REPOSITORY_SOURCE && _liMissingDevices.Count > 0);
			if (source != null && (source != DeviceRepositoryDialog.ALL_REPOSITORY_SOURCE))
			{
				Uri uri = new Uri(source.LocationUrl);
				if (uri.IsFile)
					_locationPathLabel.Text = "(" + uri.LocalPath + ")";
				else
					_locationPathLabel.Text = "(" + source.LocationUrl + ")";
			}
			else
			{
				_locationPathLabel.Text = String.Empty;
			}
		}

		/// <summary>
		/// Null when the combo box has no selection.
		/// </summary>
		private IRepositorySource SelectedSource
		{
			get
			{
				return (IRepositorySource)_locationComboBox.SelectedItem;
			}
		}

		/// <summary>
		/// The getter maps the selected view nodes to DeviceDescriptionNodes, skipping group nodes,
		/// and caches the identifications. The setter deselects everything, then selects, focuses
		/// and scrolls to every node of each given id, because one device can appear under several
		/// nodes.
		/// </summary>
		private IDeviceIdentification[] SelectedDeviceIds
		{
			get
			{
				if (_selectedDeviceIds == null)
				{
					LList<IDeviceIdentification> list = new LList<IDeviceIdentification>();
					foreach (TreeTableViewNode viewNode in _treeTableView.SelectedNodes)
					{
						DeviceDescriptionNode node = _treeTableView.GetModelNode(viewNode) as DeviceDescriptionNode;
						// For example, with two device rows and one category row selected, the
						// result holds two identifications.
						if (node != null)	// could be null if node is currently being removed
						{
							list.Add(node.DeviceDescription.DeviceIdentification);
						}
					}
					_selectedDeviceIds = new IDeviceIdentification[list.Count];
					list.CopyTo(_selectedDeviceIds);
				}
				return _selectedDeviceIds;
			}
			set
			{
				try
				{
					_treeTableView.BeginUpdate();
					_treeTableView.DeselectAll();
					if (value != null)
					{
						foreach (IDeviceIdentification id in value)
						{
						    // Null when the current model does not contain the device, for
						    // instance when the vendor or search filter hides it.
						    DeviceDescriptionNode[] nodes = ((DeviceRepositoryModel)_treeTableView.Model).GetDeviceNodes(id);
                            if (nodes != null)
                            {
                                foreach (DeviceDescriptionNode node in nodes)
                                {
                                    TreeTableViewNode viewNodes = _treeTableView.GetViewNode(node);
                                    if (viewNodes != null)
                                    {
                                        viewNodes.Selected = true;
                                        viewNodes.Focus(0);

                                        viewNodes.EnsureVisible(0);
                                    }
                                }
                            }
						}
						// The requested array is cached as is, even if some ids had no node in the
						// tree; a null value leaves the cache untouched.
						_selectedDeviceIds = value;
					}
				}
				finally
				{
					_treeTableView.EndUpdate();
				}
			}
		}
		/// <summary>
		/// The getter collects the categories of expanded group nodes among the visible rows only,
		/// so an expanded group under a collapsed parent is not recorded. The setter collapses
		/// everything, then expands the group node of each category that has a view node in the
		/// current model.
		/// </summary>
		private IDeviceCategory[] ExpandedDeviceCategories
		{
			get
			{
				LList<IDeviceCategory> categoryList = new LList<IDeviceCategory>();
				int rowCount = _treeTableView.VisibleRowCount;
				for (int row = 0; row < rowCount; ++row)
				{
					TreeTableViewNode viewNode = _treeTableView.GetNodeAtRow(row);
					// Every row index below VisibleRowCount is expected to yield a view node.
					Debug.Assert(viewNode != null);
					if (viewNode.Expanded)
					{
						AbstractDeviceGroupNode groupNode = _treeTableView.GetModelNode(viewNode) as AbstractDeviceGroupNode;
						if (groupNode != null && groupNode.DeviceCategory != null)
						{
							categoryList.Add(groupNode.DeviceCategory);
						}
					}
				}
				IDeviceCategory[] ret = new IDeviceCategory[categoryList.Count];
				categoryList.CopyTo(ret);
				return ret;
			}
			set
			{
				try
				{
					_treeTableView.BeginUpdate();
					_treeTableView.CollapseAll();
					if (value != null)
					{
						foreach (IDeviceCategory category in value)
						{
							AbstractDeviceGroupNode groupNode = ((DeviceRepositoryModel)_treeTableView.Model).GetDeviceCategoryNode(category);
							TreeTableViewNode viewNode = _treeTableView.GetViewNode(groupNode);
							if (viewNode != null)
							{
								viewNode.Expand();
							}
						}
					}
				}
				finally
				{
					_treeTableView.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Selection and expansion are captured before the model is replaced, because the getters
		/// read the old model's view nodes.
		/// </summary>
		private void RefillTreeTableView()
		{
			IRepositorySource source = this.SelectedSource;
			IDeviceIdentification[] selIdentifications = this.SelectedDeviceIds;
			IDeviceCategory[] expandedCategories = this.ExpandedDeviceCategories;

			// No source means no model, so the tree shows nothing.
			if (source == null)
			{
				_treeTableView.Model = null;
			}
            else if (source == DeviceRepositoryDialog.ALL_REPOSITORY_SOURCE)
            {
                // For the all-sources sentinel the model gets a null source; the vendor filter is
                // active whenever SelectedVendor is non-null.
                _treeTableView.Model = new DeviceRepositoryModel(null, false, this.SelectedVendor, null, this.SelectedVendor != null, null, false, null, null, true, true, true, true, default(AddDeviceContext), _stSearchText);
            }
            else
			{
				// A concrete source builds the model for that source, with the same vendor and
				// search filters.
				_treeTableView.Model = new DeviceRepositoryModel(source, true, this.SelectedVendor, null, this.SelectedVendor != null, null, false, null, null, true, true, true, true, default(AddDeviceContext), _stSearchText);
			}

            // When a search leaves fewer than two top-level children, the whole tree is expanded
            // so the matches are visible. For example, one matching category is expanded fully,
            // while three matching categories restore the previous expansion and selection
            // instead.
            if (!string.IsNullOrEmpty(_stSearchText) && (_treeTableView.Model.Sentinel.ChildCount < 2))
            {
                try
                {
                    _treeTableView.BeginUpdate();
                    _treeTableView.ExpandAll();
                }
                finally
                {
                    _treeTableView.EndUpdate();
                }
            }
            else
            {
                this.ExpandedDeviceCategories = expandedCategories;
                this.SelectedDeviceIds = selIdentifications;

                // Focus moves to the tree only when not searching, so typing in the search box
                // keeps its focus.
                if (string.IsNullOrEmpty(_stSearchText))
                {
                    _treeTableView.Focus();
                }
            }

            // Re-evaluated on every refill, so the reimport button follows the repository's
            // current flag.
            _btReimport.Visible = APEnvironment.DeviceRepository.ReimportDevicesAdvised;
        }

		/// <summary>
		/// Adds nodes for one installed device to the current model under the selected source. Only
		/// the first created node is reported back, and nothing happens when there is no model or
		/// the repository does not know the id.
		/// </summary>
		private void AddDeviceViewNodes(IDeviceIdentification deviceId, LList<DeviceDescriptionNode> createdNodeListToFill)
		{
			DeviceRepositoryModel model = _treeTableView.Model as DeviceRepositoryModel;
			IDeviceDescription devDesc = APEnvironment.DeviceRepository.GetDevice(deviceId);
			if (model == null || devDesc == null)
			{
				return;
			}
			DeviceDescriptionNode[] nodes = model.AddDeviceNodes(null, devDesc, SelectedSource, true);
			if (nodes == null || nodes.Length == 0)
			{
				return;
			}
			if (createdNodeListToFill != null)
			{
				createdNodeListToFill.Add(nodes[0]);
			}
		}

		/// <summary>
		/// Opens the modal details dialog, owned by this form, only when exactly one device is
		/// selected.
		/// </summary>
		private void DisplayDetails()
		{
			IDeviceIdentification[] selectedIds = this.SelectedDeviceIds;
			Debug.Assert(selectedIds != null);
			if (selectedIds.Length != 1)
			{
				return;
			}

			IDeviceDescription device = APEnvironment.DeviceRepository.GetDevice(selectedIds[0]);

			DeviceRepositoryDetailsDialog dlg = new DeviceRepositoryDetailsDialog();
			dlg.Initialize(device, false);
			
			dlg.ShowDialog(this);
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Wires the handlers used below: combo box index changes, button clicks, tree selection
		/// and double click, search text changes and the files tree's resize. _closeButton is both
		/// the Accept and Cancel button and returns OK.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceRepositoryDialog));
            this._editLocationsButton = new System.Windows.Forms.Button();
            this._locationComboBox = new System.Windows.Forms.ComboBox();
            this._installButton = new System.Windows.Forms.Button();
            this._uninstallButton = new System.Windows.Forms.Button();
            this._locationLabel = new System.Windows.Forms.Label();
            this._installedDeviceDescriptionsLabel = new System.Windows.Forms.Label();
            this._detailsButton = new System.Windows.Forms.Button();
            this._divider2 = new System.Windows.Forms.Label();
            this._closeButton = new System.Windows.Forms.Button();
            this._divider = new System.Windows.Forms.Label();
            this._locationPathLabel = new System.Windows.Forms.Label();
            this._treeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._progressBar = new System.Windows.Forms.ProgressBar();
            this._progressBar2 = new System.Windows.Forms.ProgressBar();
            this._installDTMButton = new System.Windows.Forms.Button();
            this._btReimport = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._tbSearch = new System.Windows.Forms.TextBox();
            this._treetableFiles = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btDownload = new System.Windows.Forms.Button();
            this._btExport = new System.Windows.Forms.Button();
            this._vendorComboBox = new System.Windows.Forms.ComboBox();
            this._vendorLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _editLocationsButton
            // 
            resources.ApplyResources(this._editLocationsButton, "_editLocationsButton");
            this._editLocationsButton.Name = "_editLocationsButton";
            this._editLocationsButton.Click += new System.EventHandler(this._editLocationsButton_Click);
            // 
            // _locationComboBox
            // 
            resources.ApplyResources(this._locationComboBox, "_locationComboBox");
            this._locationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._locationComboBox.Name = "_locationComboBox";
            this._locationComboBox.SelectedIndexChanged += new System.EventHandler(this.OnLocationComboBoxSelectedIndexChanged);
            // 
            // _installButton
            // 
            resources.ApplyResources(this._installButton, "_installButton");
            this._installButton.Name = "_installButton";
            this._installButton.Click += new System.EventHandler(this.OnInstallButtonClick);
            // 
            // _uninstallButton
            // 
            resources.ApplyResources(this._uninstallButton, "_uninstallButton");
            this._uninstallButton.Name = "_uninstallButton";
            this._uninstallButton.Click += new System.EventHandler(this.OnUninstallButtonClick);
            // 
            // _locationLabel
            // 
            resources.ApplyResources(this._locationLabel, "_locationLabel");
            this._locationLabel.Name = "_locationLabel";
            // 
            // _installedDeviceDescriptionsLabel
            // 
            resources.ApplyResources(this._installedDeviceDescriptionsLabel, "_installedDeviceDescriptionsLabel");
            this._installedDeviceDescriptionsLabel.Name = "_installedDeviceDescriptionsLabel";
            // 
            // _detailsButton
            // 
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.Click += new System.EventHandler(this.OnDetailsButtonClick);
            // 
            // _divider2
            // 
            resources.ApplyResources(this._divider2, "_divider2");
            this._divider2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider2.Name = "_divider2";
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Name = "_closeButton";
            // 
            // _divider
            // 
            resources.ApplyResources(this._divider, "_divider");
            this._divider.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._divider.Name = "_divider";
            // 
            // _locationPathLabel
            // 
            resources.ApplyResources(this._locationPathLabel, "_locationPathLabel");
            this._locationPathLabel.Name = "_locationPathLabel";
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SelectionChanged += new System.EventHandler(this.OnTreeTableViewSelectionChanged);
            this._treeTableView.DoubleClick += new System.EventHandler(this.OnTreeTableViewDoubleClick);
            // 
            // _progressBar
            // 
            resources.ApplyResources(this._progressBar, "_progressBar");
            this._progressBar.Name = "_progressBar";
            // 
            // _progressBar2
            // 
            resources.ApplyResources(this._progressBar2, "_progressBar2");
            this._progressBar2.Name = "_progressBar2";
            // 
            // _installDTMButton
            // 
            resources.ApplyResources(this._installDTMButton, "_installDTMButton");
            this._installDTMButton.Name = "_installDTMButton";
            this._installDTMButton.UseVisualStyleBackColor = true;
            this._installDTMButton.Click += new System.EventHandler(this.OnInstallDTMButtonClick);
            // 
            // _btReimport
            // 
            resources.ApplyResources(this._btReimport, "_btReimport");
            this._btReimport.Name = "_btReimport";
            this._btReimport.UseVisualStyleBackColor = true;
            this._btReimport.Click += new System.EventHandler(this._btReimport_Click);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._vendorComboBox);
            this.splitContainer1.Panel1.Controls.Add(this._tbSearch);
            this.splitContainer1.Panel1.Controls.Add(this._vendorLabel);
            this.splitContainer1.Panel1.Controls.Add(this._treeTableView);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._treetableFiles);
            // 
            // _tbSearch
            // 
            resources.ApplyResources(this._tbSearch, "_tbSearch");
            this._tbSearch.Name = "_tbSearch";
            this._tbSearch.TextChanged += new System.EventHandler(this._tbSearch_TextChanged);
            // 
            // _treetableFiles
            // 
            this._treetableFiles.AllowColumnReorder = false;
            resources.ApplyResources(this._treetableFiles, "_treetableFiles");
            this._treetableFiles.AutoRestoreSelection = false;
            this._treetableFiles.BackColor = System.Drawing.SystemColors.Window;
            this._treetableFiles.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treetableFiles.DoNotShrinkColumnsAutomatically = false;
            this._treetableFiles.ForceFocusOnClick = false;
            this._treetableFiles.GridLines = false;
            this._treetableFiles.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._treetableFiles.HideSelection = false;
            this._treetableFiles.ImmediateEdit = false;
            this._treetableFiles.Indent = 20;
            this._treetableFiles.KeepColumnWidthsAdjusted = false;
            this._treetableFiles.Model = null;
            this._treetableFiles.MultiSelect = true;
            this._treetableFiles.Name = "_treetableFiles";
            this._treetableFiles.NoSearchStrings = false;
            this._treetableFiles.OnlyWhenFocused = false;
            this._treetableFiles.OpenEditOnDblClk = false;
            this._treetableFiles.ReadOnly = false;
            this._treetableFiles.Scrollable = true;
            this._treetableFiles.ShowLines = true;
            this._treetableFiles.ShowPlusMinus = true;
            this._treetableFiles.ShowRootLines = true;
            this._treetableFiles.ToggleOnDblClk = false;
            this._treetableFiles.SizeChanged += new System.EventHandler(this._treetableFiles_SizeChanged);
            // 
            // _btDownload
            // 
            resources.ApplyResources(this._btDownload, "_btDownload");
            this._btDownload.Name = "_btDownload";
            this._btDownload.UseVisualStyleBackColor = true;
            this._btDownload.Click += new System.EventHandler(this._btDownload_Click);
            // 
            // _btExport
            // 
            resources.ApplyResources(this._btExport, "_btExport");
            this._btExport.Name = "_btExport";
            this._btExport.Click += new System.EventHandler(this._btExport_Click);
            // 
            // _vendorComboBox
            // 
            resources.ApplyResources(this._vendorComboBox, "_vendorComboBox");
            this._vendorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._vendorComboBox.Name = "_vendorComboBox";
            this._vendorComboBox.SelectedIndexChanged += new System.EventHandler(this._vendorComboBox_SelectedIndexChanged);
            // 
            // _vendorLabel
            // 
            resources.ApplyResources(this._vendorLabel, "_vendorLabel");
            this._vendorLabel.Name = "_vendorLabel";
            // 
            // DeviceRepositoryDialog
            // 
            this.AcceptButton = this._closeButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._btExport);
            this.Controls.Add(this._btDownload);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this._btReimport);
            this.Controls.Add(this._installDTMButton);
            this.Controls.Add(this._progressBar2);
            this.Controls.Add(this._progressBar);
            this.Controls.Add(this._locationPathLabel);
            this.Controls.Add(this._divider);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._divider2);
            this.Controls.Add(this._detailsButton);
            this.Controls.Add(this._locationLabel);
            this.Controls.Add(this._installButton);
            this.Controls.Add(this._uninstallButton);
            this.Controls.Add(this._locationComboBox);
            this.Controls.Add(this._editLocationsButton);
            this.Controls.Add(this._installedDeviceDescriptionsLabel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeviceRepositoryDialog";
            this.ShowInTaskbar = false;
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Ignored during OnLoad, which rebuilds the tree itself once after filling the combo
		/// boxes.
		/// </summary>
		private void OnLocationComboBoxSelectedIndexChanged(object sender, EventArgs e)
		{
            if (_bOnload)
            {
                return;
            }

			RefillTreeTableView();
			UpdateControlStates();
		}

        /// <summary>
        /// Dropping the cache makes the next SelectedDeviceIds read rebuild it from the tree.
        /// </summary>
        private void OnTreeTableViewSelectionChanged(object sender, EventArgs e)
        {
            _selectedDeviceIds = null;
            UpdateControlStates();
        }

        /// <summary>
        /// Lets the user pick files, then processes them through a queue. Each file is opened and
        /// given to a converter: the native one for devdesc.xml files, otherwise the factory chosen
        /// by the filter. Every description the converter yields is imported into the selected
        /// source, and each description can queue additional files. Results and converter messages
        /// are logged into DeviceInstallModel. Afterwards the created ids are added to the tree and
        /// selected, the cache is saved, and the missing list and navigator are refreshed.
        /// </summary>
        private void OnInstallButtonClick(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.DefaultExt = "devdesc.xml";

            // Keys are "description|pattern" pairs sorted by text, and the selected FilterIndex is
            // later mapped back to a factory by position in this order. For example, "B
            // files|*.b|A files|*.a" yields the keys "A files|*.a" and "B files|*.b". A trailing
            // unpaired part is ignored, and a key already present makes Add throw, which skips the
            // rest of that factory's pairs.
            SortedList<string, IDeviceDescriptionConverterFactory> filterList = new SortedList<string, IDeviceDescriptionConverterFactory>();

            foreach (IDeviceDescriptionConverterFactory factory in APEnvironment.CreateDeviceDescriptionConverterFactories())
            {
                // An OEM handler, when configured, can hide a factory by returning true; an
                // exception from it is swallowed and the factory stays listed.
                if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceRepository", "HideConverterFactory"))
                {
                    HideConverterFactoryHandler hcf = APEnvironment.Engine.OEMCustomization.GetValue("DeviceRepository", "HideConverterFactory") as HideConverterFactoryHandler;

                    if (hcf != null)
                    {
                        try
                        {
                            if (hcf(factory))
                            {
                                continue;
                            }
                        }
                        catch
                        {
                            // nothing
                        }
                    }

                }

                try
                {
                    var split = factory.FileFilter.Split('|');

                    for (int i = 0; i < split.Length / 2; i++)
                    {
                        filterList.Add(split[i * 2] + "|" + split[i * 2 + 1], factory);
                    }
                }
                catch
                {
                    // nothing
                }
            }

            LStringBuilder sb = new LStringBuilder();

            // Fill dlg.Filter
            foreach (var pair in filterList)
            {
                sb.Append(pair.Key);
                sb.Append("|");
            }

            // Joins the keys into one filter string, e.g. "A files|*.a|B files|*.b"; the trailing
            // separator is trimmed.
            dlg.Filter = sb.ToString().Trim('|');

            dlg.Title = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "InstallDeviceDescriptionTitle");
            dlg.Multiselect = true;
            // Fixed key under which FileDialogHelper restores and stores this dialog's folder and
            // filter state.
            Guid stateGuid = new Guid("{E841843B-387A-4658-9C67-D72235315AF8}");
            FileDialogHelper.RestoreState(dlg, stateGuid);
            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                Uri uri = new Uri(this.SelectedSource.LocationUrl);

                foreach (string str in dlg.FileNames)
                {
                    Uri uriStr = new Uri(str);

                    if (uriStr.AbsolutePath.StartsWith(uri.AbsolutePath))
                    {
                        APEnvironment.MessageService.Error(Strings.ErrorInstallFromDeviceRepository, "WrongDirectory");
                        return;
                    }
                }

                // The dialog state is saved only after the path check has passed.
                FileDialogHelper.StoreState(dlg, stateGuid);
                // FilterIndex is 1-based, so index 1 maps to Values[0], the first pair in the same
                // sorted order as the filter string.
                var dlgFilter = filterList.Values[dlg.FilterIndex - 1];

                Debug.Assert(dlgFilter != null);

                IDeviceDescriptionConverter converter = dlgFilter.Create();
                IDeviceDescriptionConverter2 converter2 = converter as IDeviceDescriptionConverter2;

                // Opens the message panel and clears the log of any earlier run.
                splitContainer1.Panel2Collapsed = false;
                DeviceInstallModel.Instance.Clear();

                // Collected over all files, including queued additional files, to decide
                // afterwards whether anything was installed.
                var createdIds = new LList<IDeviceIdentification>();
                if (converter != null)
                {
                    DeviceInstallNode modelNode = null;

                    try
                    {
                        this.Cursor = Cursors.WaitCursor;
                        _progressBar.Visible = true;
                        _progressBar.Value = 0;
                        _progressBar.Minimum = 0;
                        // Two steps per file: one after Import and one after its descriptions are
                        // processed.
                        _progressBar.Maximum = 2 * dlg.FileNames.Length;
                        _progressBar2.Visible = true;
                        this.Refresh();           // necessary for correct display of progress bar

                        // have to use while loop in case of offline compiled devdesc.xml with additional files
                        LList<string> filenameList = new LList<string>();
                        filenameList.AddRange(dlg.FileNames);

                        bool bConvertorUsed = false;

                        // Files are taken from the front, and additional files found during import
                        // are appended at the back, so they are processed after the files chosen
                        // in the dialog.
                        while (filenameList.Count > 0)
                        {
                            string path = filenameList[0];
                            filenameList.RemoveAt(0);

                            FileStream inFileStream = null;
                            // One root node per file; converter and result messages go under
                            // LastRootNode, which is this node.
                            DeviceInstallNode newModelNode = DeviceInstallModel.Instance.AddNode(null, path, String.Empty, DeviceDescriptionMessageSeverity.Information);
                            modelNode = newModelNode;
                            _treetableFiles.Update();
                            AdjustColumnsForMessages();

                            try
                            {
                                bool bResult = false;

                                inFileStream = FileSystemRepository.OpenRead(path);

                                // special handling of devdesc.xml - always use intern converter
                                if (path.ToLowerInvariant().EndsWith("devdesc.xml"))
                                {
                                    if (!(converter is NativeDeviceDescriptionConverter))
                                    {
                                        if (bConvertorUsed && converter2 != null)
                                        {
                                            converter2.CleanUp();
                                            bConvertorUsed = false;
                                        }

                                        converter = new NativeDeviceDescriptionConverter();
                                        converter2 = converter as IDeviceDescriptionConverter2;
                                    }
                                }
                                else
                                {
                                    // take back intern converter
                                    if (converter is NativeDeviceDescriptionConverter)
                                    {
                                        if (bConvertorUsed && converter2 != null)
                                        {
                                            converter2.CleanUp();
                                            bConvertorUsed = false;
                                        }
                                        converter = dlgFilter.Create();
                                        converter2 = converter as IDeviceDescriptionConverter2;
                                    }
                                }
                                if (converter2 != null)
                                {
                                    // Converters that support it report warnings through
                                    // NotificationHandler while importing.
                                    bResult = converter2.Import(inFileStream, path, NotificationHandler);
                                }
                                else
                                {
                                    bResult = converter.Import(inFileStream, path);
                                }
                                // A failed Import marks the file's root node as an error, but its
                                // descriptions are still read below.
                                if (!bResult)
                                {
                                    newModelNode.Severity = DeviceDescriptionMessageSeverity.Error;
                                    DeviceInstallModel.Instance.RaiseChanged(new TreeTableModelEventArgs(null, -1, newModelNode));
                                    _treeTableView.Update();
                                }

                                // Keeps Value below Maximum when queued files outnumber the
                                // initial count. For example, one chosen file gives Maximum 2;
                                // when an additional file reaches its first step with Value
                                // already 2, Maximum grows to 4 before the increment.
                                if (_progressBar.Maximum <= _progressBar.Value)
                                {
                                    _progressBar.Maximum += 2;
                                }
                                _progressBar.Value++;

                                _progressBar2.Value = 0;
                                _progressBar2.Minimum = 0;
                                // The second bar counts the descriptions the converter produced
                                // from the current file.
                                _progressBar2.Maximum = converter.DeviceDescriptionCount;

                                // Cleared once per file, before that file's descriptions are
                                // imported.
                                FileSystemRepository.ClearHardlinkDictionary();

                                for (int i = 0; i < converter.DeviceDescriptionCount; i++)
                                {
                                    System.Windows.Forms.Application.DoEvents(); // otherwise the message is displayed too late
                                    ChunkedMemoryStream stream = new ChunkedMemoryStream();
                                    converter.GetDeviceDescription(i, stream);
                                    // An empty stream means no description at this index; only the
                                    // converter's messages are logged, and they are cleared so
                                    // they are not logged again.
                                    if (stream.Length == 0)
                                    {
                                        if (converter is IDeviceDescriptionConverterMessages)
                                        {
                                            foreach (var message in (converter as IDeviceDescriptionConverterMessages).Messages)
                                            {
                                                modelNode = DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, message.Message, message.Tooltip, message.Severity);
                                            }

                                            (converter as IDeviceDescriptionConverterMessages).Messages.Clear();
                                        }
                                        continue;
                                    }
                                    // Copied into a fresh stream positioned at 0, which is what
                                    // ImportDevice reads from.
                                    ChunkedMemoryStream actStream = new ChunkedMemoryStream();
                                    stream.WriteTo(actStream);
                                    actStream.Position = 0;

                                    if (actStream.Length == 0)
                                    {
                                        continue;
                                    }
                                    // The current factory's TypeGuidAttribute is recorded on the
                                    // repository before each import. A factory type without that
                                    // attribute makes the [0] index throw, which the catch below
                                    // reports as a failed file.
                                    APEnvironment.DeviceRepository.ConverterFactoryGuid = ((TypeGuidAttribute)dlgFilter.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
                                    // Imported into the selected source; a null id means nothing
                                    // was added to createdIds.
                                    IDeviceIdentification id = APEnvironment.DeviceRepository.ImportDevice(actStream, this.SelectedSource, path, false);

                                    // If device description refers to additional files,
                                    // these files must be found and imported as well
                                    foreach (KeyValuePair<string,Guid> addFile in DeviceDescriptionFile.AdditionalFiles)
                                    {
                                        // Additional file names are resolved against the folder of
                                        // the file that referenced them.
                                        filenameList.Add(LongPath.Combine(LongPath.GetDirectoryName(path), addFile.Key));

                                        Guid filterGuid = addFile.Value;

                                        // Guid.Empty means: use devdesc.converter to import file
                                        if (filterGuid == Guid.Empty)
                                        {
                                            filterGuid = ((TypeGuidAttribute)typeof(NativeDeviceDescriptionConverterFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
                                        }

                                        // A factory whose GUID matches the requested one, and
                                        // differs from the factory just recorded, becomes
                                        // dlgFilter and supplies a new converter for the following
                                        // work.
                                        foreach (IDeviceDescriptionConverterFactory f in filterList.Values)
                                        {
                                            Guid fGuid = ((TypeGuidAttribute)f.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;

                                            // override current factory (inner converter for device descriptions) by filter in additional file
                                            if (fGuid != APEnvironment.DeviceRepository.ConverterFactoryGuid && filterGuid == fGuid)
                                            {
                                                dlgFilter = f;
                                                converter = dlgFilter.Create();
                                                converter2 = converter as IDeviceDescriptionConverter2;
                                            }
                                        }     
                                    }

                                    actStream.Close();
                                    stream.Close();

                                    if (id != null)
                                    {
                                        createdIds.Add(id);
                                    }

                                    // When the second bar is full, its Maximum is reset to the
                                    // current converter's count; it is incremented only while
                                    // below Maximum.
                                    if (_progressBar2.Value == _progressBar2.Maximum)
                                    {
                                        _progressBar2.Maximum = converter.DeviceDescriptionCount;
                                    }
                                    if (_progressBar2.Value < _progressBar2.Maximum)
                                    {
                                        _progressBar2.Value++;
                                    }

                                    if (converter is IDeviceDescriptionConverterMessages)
                                    {
                                        foreach (var message in (converter as IDeviceDescriptionConverterMessages).Messages)
                                        {
                                            modelNode = DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, message.Message, message.Tooltip, message.Severity);
                                        }

                                        (converter as IDeviceDescriptionConverterMessages).Messages.Clear();
                                    }

                                    IDeviceDescription description = APEnvironment.DeviceRepository.GetDevice(id);
                                    if (description != null)
                                    {
                                        // Installed devices flagged HideInCatalogue get no
                                        // "installed" message.
                                        if (!description.HideInCatalogue)
                                        {
                                            string messageText = string.Format(Strings.DeviceInstalledMessage, description.DeviceInfo.Name);
                                            string tooltip = PrepareTooltip(description);
                                            modelNode = DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, messageText, tooltip, DeviceDescriptionMessageSeverity.Information);
                                        }
                                    }

                                }
                                // A file that yields no descriptions still has its converter
                                // messages logged.
                                if (converter.DeviceDescriptionCount == 0)
                                {
                                    if (converter is IDeviceDescriptionConverterMessages)
                                    {
                                        foreach (var message in (converter as IDeviceDescriptionConverterMessages).Messages)
                                        {
                                            modelNode = DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, message.Message, message.Tooltip, message.Severity);
                                        }

                                        (converter as IDeviceDescriptionConverterMessages).Messages.Clear();
                                    }
                                }


                                // Marks the converter as used, so a later switch calls CleanUp on
                                // it.
                                bConvertorUsed = true;
                                _progressBar.Value++;
                            }
                            catch (Exception ex)
                            {
                                // Any exception while handling a file marks its root node as an
                                // error and adds a child with the path and the exception message
                                // (plus the inner exception's message); processing continues with
                                // the next queued file.
                                string messageText = ((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "CannotImportDeviceDescription");

                                newModelNode.Severity = DeviceDescriptionMessageSeverity.Error;
                                DeviceInstallModel.Instance.RaiseChanged(new TreeTableModelEventArgs(null, -1, newModelNode));

                                string message = ex.Message;
                                if (ex.InnerException != null)
                                {
                                    message = message + ". Innerexception: " + ex.InnerException.Message;
                                }
                                modelNode = DeviceInstallModel.Instance.AddNode(newModelNode, String.Format(messageText, path, message), String.Empty, DeviceDescriptionMessageSeverity.Error);

                                _treetableFiles.Update();
                            }
                            finally
                            {
                                if (inFileStream != null)
                                {
                                    inFileStream.Close();
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when the loop throws, so the bars are hidden and the cursor is
                        // reset.
                        _progressBar.Visible = false;
                        _progressBar2.Visible = false;
                        this.Cursor = Cursors.Default;
                    }

                    // The log is expanded and scrolled to the last message node added.
                    _treetableFiles.ExpandAll();
                    AdjustColumnsForMessages();
                    _treetableFiles.Update();

                    if (modelNode != null)
                    {
                        TreeTableViewNode viewNode = _treetableFiles.GetViewNode(modelNode);

                        if (viewNode != null)
                        {
                            viewNode.EnsureVisible(0);
                        }
                    }

                    // The identifications gathered over all files decide whether anything was
                    // installed; when none is, the cache is not saved and the tree is not updated.
                    if (createdIds.Count > 0)
                    {
                        // The cache is saved first; then nodes are added to the existing model
                        // rather than rebuilding it, which keeps the current expansion.
                        APEnvironment.DeviceRepository.SaveDeviceCache();

                        try
                        {
                            this.Cursor = Cursors.WaitCursor;
                            // Left set to true after this block.
                            _treeTableView.AutoRestoreSelection = true;
                            _treeTableView.BeginUpdate();
                            _treeTableView.DeselectAll();
                            // Mutes UpdateControlStates while many nodes get selected; it is
                            // cleared in finally, and the call at the method's end then computes
                            // the states once.
                            _bDontUpdateControlStates = true;
                            var createdNodeList = new LList<DeviceDescriptionNode>();

                            foreach (IDeviceIdentification id in createdIds)
                            {
                                AddDeviceViewNodes(id, createdNodeList);
                            }

                            ((DeviceRepositoryModel)_treeTableView.Model).Sort();

                            // The loop stops after the 21st view node found: ++i first exceeds 20
                            // at i = 21, so at most 21 new nodes are selected and scrolled to.
                            int i = 0;
                            foreach (DeviceDescriptionNode node in createdNodeList)
                            {
                                TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
                                if (viewNode != null)
                                {
                                    viewNode.Selected = true;
                                    viewNode.Focus(0);

                                    viewNode.EnsureVisible(0);
                                    if (++i > 20)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            _bDontUpdateControlStates = false;
                            _treeTableView.EndUpdate();
                            _treeTableView.Focus();
                            this.Cursor = Cursors.Default;
                        }
                    }
                }
                // Cleans up whichever converter is current at the end of the loop, even when
                // nothing was imported.
                if (converter2 != null)
                {
                    converter2.CleanUp();
                }

                // The missing-description list and navigator views are refreshed only when at
                // least one device was installed.
                if (createdIds.Count > 0)
                {
                    CheckMissingDescriptions();
                    RefillNavigator();
                }
            }
            // Also runs when the file dialog was cancelled or a file was rejected.
            UpdateControlStates();
            return;
        }

        /// <summary>
        /// Builds the install tooltip: type, id and version from the format string, then one line
        /// per additional file reference that is a RepositoryFileReference, showing its Default
        /// value. A null DeviceInfo, AdditionalFiles or key array leaves only the first part.
        /// </summary>
        private string PrepareTooltip(IDeviceDescription devdesc)
        {
            LStringBuilder sbTooltip = new LStringBuilder();
            sbTooltip.AppendFormat(Strings.DeviceInstalledToolTip,
                        devdesc.DeviceIdentification.Type.ToString(),
                        devdesc.DeviceIdentification.Id,
                        devdesc.DeviceIdentification.Version);
            if (devdesc.DeviceInfo?.AdditionalFiles?.FileRefKeys?.Length > 0)
            {
                sbTooltip.AppendLine();
                foreach (var fileRef in devdesc.DeviceInfo.AdditionalFiles.FileRefKeys)
                {
                    var file = devdesc.DeviceInfo.AdditionalFiles[fileRef] as RepositoryFileReference;

                    if (file != null)
                    {
                        sbTooltip.AppendLine(Strings.TooltipAdditionalFile + " " + file.Default);
                    }
                }
            }

            return sbTooltip.ToString();
        }


        private void AdjustColumnsForMessages()
        {
            // Avoid for-loop because sometimes loop is
            // expected, but upper bound is an invalid value
            if (_treetableFiles.Columns.Count > 0)
            {
                _treetableFiles.AdjustColumnWidth(0, true);
            }
        }

        /// <summary>
        /// Passes converter notifications on as warnings, formatting the file name and message into
        /// a localized template.
        /// </summary>
        private void NotificationHandler(object sender, DeviceConverterNotificationEventArgs e)
        {
            string messageText = String.Format(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "ImportDeviceDescriptionNotification"),
                            e.FileName, e.Message);
            APEnvironment.MessageService.Warning(messageText, "NotifcationMessage");
        }

		/// <summary>
		/// Asks once for all selected devices, then removes them one by one. A failure shows the
		/// exception message and the loop continues with the next id; the bar advances once per id.
		/// Answering No returns through finally, so the cache is not saved and nothing is
		/// refreshed.
		/// </summary>
		private void OnUninstallButtonClick(object sender, EventArgs e)
		{
			try
			{
				_treeTableView.BeginUpdate();
				this.Cursor = Cursors.WaitCursor;
				IDeviceIdentification[] selectedIds = this.SelectedDeviceIds;
				Debug.Assert(selectedIds != null);
				if (APEnvironment.MessageService.Prompt(
					selectedIds.Length == 1 ? Strings.PromptDeleteDevice : Strings.PromptDeleteDevices,
					PromptChoice.YesNo, PromptResult.Yes, "PromptDeleteDevice") != PromptResult.Yes)
				{
					return;
				}

				_progressBar.Visible = true;
				// Value is reset first because setting Maximum below the current Value would
				// throw.
				_progressBar.Value = 0;		// the value must be between the Minimum and Maximum
				_progressBar.Minimum = 0;
				_progressBar.Maximum = selectedIds.Length;
				foreach (IDeviceIdentification id in selectedIds)
				{
					try
					{
						LList<IDeviceIdentification> removedIds = new LList<IDeviceIdentification>();
						// One call can report more ids in removedIds than the one requested; a
						// model node is removed for every id reported.
						APEnvironment.DeviceRepository.RemoveDevices(id, this.SelectedSource, removedIds, false);
						foreach (IDeviceIdentification removedId in removedIds)
						{
							((DeviceRepositoryModel)_treeTableView.Model).RemoveDeviceNodes(removedId);
						}
					}
					catch (Exception exception)
					{
						APEnvironment.MessageService.Error(exception.Message, "Exception");
					}
					_progressBar.Value++;
				}
			}
			finally
			{
				this.Cursor = Cursors.Default;
				_treeTableView.EndUpdate();
				_progressBar.Visible = false;
			}

			APEnvironment.DeviceRepository.SaveDeviceCache();
			CheckMissingDescriptions();
			RefillNavigator();
		}

		/// <summary>
		/// Refills every open view that implements the navigator interface; does nothing when there
		/// is no frame or GetViews returns null.
		/// </summary>
		internal static void RefillNavigator()
		{			
			if (APEnvironment.Engine.Frame != null)
			{				
				IView[] views = APEnvironment.Engine.Frame.GetViews();
				if (views != null)
				{
					foreach (IView v in views)
					{
                        if (v is _3S.ElreVia.NavigatorControl.INavigatorControl)
                        {
                            (v as _3S.ElreVia.NavigatorControl.INavigatorControl).Refill();
                        }
					}
				}
			}
		}
		private void OnDetailsButtonClick(object sender, EventArgs e)
		{
			DisplayDetails();
		}

		private void OnTreeTableViewDoubleClick(object sender, EventArgs e)
		{
			DisplayDetails();
		}

		/// <summary>
		/// Returns the integration unless the OEM customization holds the bool value false for DTM
		/// installation; a missing entry, a true value or a non-bool value keeps it.
		/// </summary>
		private static IFdtIntegration CheckDtmSupport()
		{
			IFdtIntegration fdtIntegration = APEnvironment.FdtIntegrationOrNull;
			if ((fdtIntegration != null) && APEnvironment.Engine.OEMCustomization.HasValue("FDT", "AllowDtmInstallation"))
			{
				object value = APEnvironment.Engine.OEMCustomization.GetValue("FDT", "AllowDtmInstallation");
				if ((value is bool) && (((bool)value) == false))
				{
					fdtIntegration = null;
				}
			}
			return fdtIntegration;
		}

		/// <summary>
		/// After the user installs DTMs, their nodes are added and selected. All nodes are expanded
		/// temporarily so view nodes exist for the new entries, then the earlier expansion is
		/// restored and the model sorted. In finally the cache is saved and navigators refilled,
		/// even if adding nodes failed.
		/// </summary>
		private void OnInstallDTMButtonClick(object sender, EventArgs e)
		{
			IFdtIntegration fdtIntegration = CheckDtmSupport();
			Debug.Assert(fdtIntegration != null);

			// Null when nothing was installed, in which case the tree, the cache and the navigator
			// are left untouched.
			IDeviceIdentification[] installedIds = fdtIntegration.SelectAndInstallDtms(this);
			if (installedIds != null)
			{
				try
				{
					this.Cursor = Cursors.WaitCursor;
					_treeTableView.BeginUpdate();
					_treeTableView.DeselectAll();
					_bDontUpdateControlStates = true;
					LList<DeviceDescriptionNode> createdNodeList = new LList<DeviceDescriptionNode>();
					foreach (IDeviceIdentification id in installedIds)
					{
						AddDeviceViewNodes(id, createdNodeList);
					}

                    // Expand all nodes to make the new nodes visible
                    _treeTableView.StoreExpandedNodes();
                    _treeTableView.ExpandAll();

                    foreach (DeviceDescriptionNode node in createdNodeList)
                    {
                        TreeTableViewNode viewNode = _treeTableView.GetViewNode(node);
                        if (viewNode != null)
                        {
                            viewNode.Selected = true;
                            viewNode.Focus(0);
                        }
                    }
                    // Restore all node expansion
                    _treeTableView.RestoreExpandedNodes();
                    ((DeviceRepositoryModel)_treeTableView.Model).Sort();
				}
				finally
				{
					APEnvironment.DeviceRepository.SaveDeviceCache();
					RefillNavigator();
					_bDontUpdateControlStates = false;
					_treeTableView.EndUpdate();
					_treeTableView.Focus();
					this.Cursor = Cursors.Default;
				}
			}
		}

        /// <summary>
        /// Disables the button while the repository reimports, with progress written into
        /// _progressBar and the files tree. The tree is then rebuilt and the button's visibility
        /// re-evaluated, since the repository may no longer advise a reimport; finally re-enables
        /// it.
        /// </summary>
        private void _btReimport_Click(object sender, EventArgs e)
        {
            try
            {
                _btReimport.Enabled = false;
                this.Cursor = Cursors.WaitCursor;

                splitContainer1.Panel2Collapsed = false;
                DeviceInstallModel.Instance.Clear();

                APEnvironment.DeviceRepository.ReImportDeviceRepository(_treetableFiles, _progressBar);

                this.Cursor = Cursors.Default;

                _btReimport.Visible = APEnvironment.DeviceRepository.ReimportDevicesAdvised;

                RefillTreeTableView();

                _treetableFiles.ExpandAll();
                AdjustColumnsForMessages();
                _treetableFiles.Update();

                RefillNavigator();

            }
            finally
            {
                _btReimport.Enabled = true;
            }
        }

        /// <summary>
        /// The source list is saved only when the locations dialog changed something, but the
        /// device cache is reinitialized and the combo box refilled in every case.
        /// </summary>
        private void _editLocationsButton_Click(object sender, EventArgs e)
        {
            EditRepositoryLocationsDialog dlg = new EditRepositoryLocationsDialog();
            dlg.ShowDialog();
            if (dlg.Model.WasChanged)
            {
                APEnvironment.DeviceRepository.SourceList.SaveOptions();
            }
            APEnvironment.DeviceRepository.InitializeDeviceCache();
            RefillSources();
        }

        /// <summary>
        /// Appends a message under the last file node of the shared install log.
        /// </summary>
        public void AddMessage(DeviceDescriptionMessageSeverity severity, string stMessage, string stTooltip)
        {
            DeviceInstallModel.Instance.AddNode(DeviceInstallModel.Instance.LastRootNode, stMessage, stTooltip, severity);            
        }

        /// <summary>
        /// Column 0 is re-fitted whenever the files tree is resized.
        /// </summary>
        private void _treetableFiles_SizeChanged(object sender, EventArgs e)
        {
            AdjustColumnsForMessages();
        }

        /// <summary>
        /// Device counts before and after the download dialog decide whether to refresh. For
        /// example, 120 before and 123 after saves the cache, rescans for missing descriptions and
        /// rebuilds the tree; an unchanged count refreshes nothing.
        /// </summary>
        private void _btDownload_Click(object sender, EventArgs e)
        {
            int nNum = APEnvironment.DeviceRepository.GetAllDevices().Count;

            DeviceDownloadDialog dlg = new DeviceDownloadDialog(_liMissingDevices.ToArray(), this.SelectedSource);
            dlg.ShowDialog(this);

            if (nNum != APEnvironment.DeviceRepository.GetAllDevices().Count)
            {
                APEnvironment.DeviceRepository.SaveDeviceCache();
                CheckMissingDescriptions();
                RefillTreeTableView();
            }
        }

        /// <summary>
        /// Exports the first selected id; the button is enabled only when exactly one device is
        /// selected and the source is concrete.
        /// </summary>
        private void _btExport_Click(object sender, EventArgs e)
        {
            IDeviceIdentification[] selectedIds = this.SelectedDeviceIds;
            Debug.Assert(selectedIds != null);

            CommandHelper.ExportDevDesc(selectedIds[0]);
        }

        /// <summary>
        /// Every keystroke rebuilds the tree model with the new text; the outer
        /// BeginUpdate/EndUpdate pair keeps drawing suspended across the rebuild.
        /// </summary>
        private void _tbSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                _treeTableView.BeginUpdate();
                _stSearchText = _tbSearch.Text;
                RefillTreeTableView();
                
            }
            finally
            {
                _treeTableView.EndUpdate();
            }        
        }

        /// <summary>
        /// Ignored during OnLoad. Afterwards it rebuilds the tree for the new vendor and moves
        /// focus to the search box.
        /// </summary>
        private void _vendorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_bOnload)
            {
                return;
            }

            try
            {
                _treeTableView.BeginUpdate();
                RefillTreeTableView();
                _tbSearch.Focus();
            }
            finally
            {
                _treeTableView.EndUpdate();
            }       
        }

        /// <summary>
        /// Collects the distinct non-null vendor names as dictionary keys, sorts them, adds one
        /// VendorObject per name and inserts the all-vendors sentinel at index 0. The vendor saved
        /// in the options is then reselected.
        /// </summary>
        private void RefillVendors()
        {
            try
            {
                _vendorComboBox.BeginUpdate();
                _vendorComboBox.Items.Clear();

                LDictionary<string, object> dict = new LDictionary<string, object>();

                IEnumerable devs = APEnvironment.DeviceRepository.GetAllDevices();

                Debug.Assert(devs != null);

                foreach (IDeviceDescription desc in devs)
                {
                    if (desc.DeviceInfo.Vendor != null)
                        dict[desc.DeviceInfo.Vendor] = null;
                }

                string[] vendors = new string[dict.Count];
                dict.Keys.CopyTo(vendors, 0);
                Array.Sort(vendors);

                foreach (string vendor in vendors)
                {
                    _vendorComboBox.Items.Add(new VendorObject(vendor));
                }

                _vendorComboBox.Items.Insert(0, DeviceRepositoryDialog.ALL_VENDORS);

                this.SelectedVendor = OptionsHelper.SelectedVendor;
            }
            finally
            {
                _vendorComboBox.EndUpdate();
            }        
        }

        /// <summary>
        /// Null means no vendor filter, either because the sentinel is selected or because nothing
        /// is. The setter falls back to the sentinel when the combo box finds no item equal to the
        /// new VendorObject and SelectedItem stays null.
        /// </summary>
        private string SelectedVendor
        {
            get
            {
                VendorObject vendor = (VendorObject)_vendorComboBox.SelectedItem;
                if (vendor != null && (vendor != DeviceRepositoryDialog.ALL_VENDORS))
                    return vendor.Vendor;
                return null;
            }
            set
            {
                if (value == null)
                {
                    _vendorComboBox.SelectedItem = DeviceRepositoryDialog.ALL_VENDORS;
                }
                else
                {
                    _vendorComboBox.SelectedItem = new VendorObject(value);
                }

                if (_vendorComboBox.SelectedItem == null)
                {
                    _vendorComboBox.SelectedItem = DeviceRepositoryDialog.ALL_VENDORS;
                }
            }
        }

        #region Konstanten
        /// <summary>
        /// True only while OnLoad fills the combo boxes; both SelectedIndexChanged handlers return
        /// early while it is set.
        /// </summary>
        private bool _bOnload = false;

        #endregion

    }

}
