/*
 * Shows the device repository as a filterable tree, with a vendor combo box, three option check
 * boxes and a search box above it. Most setting changes rebuild the tree by assigning a new
 * DeviceRepositoryModel built from the same set of fields: vendor, filter, context, version match,
 * allowed devices, check box states, add-device context and search text. BeginUpdate sets a flag
 * that stops the Filter, Context and VersionMatch setters and the vendor handler from rebuilding,
 * and EndUpdate clears it and calls RefillDevicesView once. Without search text, RefillDevicesView
 * restores expanded categories, the last selection and the top row from a static cache entry
 * looked up by the current filter and context, and the selection and expand/collapse handlers
 * write back into that entry. When EnableDrag is set, a selected device can be dragged out as an
 * XML payload.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.DeviceRepository
{
	#region --- class DeviceRepositoryControl

	/// <summary>
	/// Most public setters rebuild the tree immediately. A caller changing several of Filter,
	/// Context and VersionMatch should wrap them in BeginUpdate and EndUpdate so that only one
	/// rebuild runs. The view-state cache is static, so remembered expansion and selection are
	/// shared by every instance.
	/// </summary>
	[TypeGuid("{4BB6CA9B-E6CF-4e9e-A78F-FABEA0310516}")]
    public class DeviceRepositoryControl : System.Windows.Forms.UserControl, IDeviceCatalogue8
    {
        #region --- public constructor
        /// <summary>
        /// Only builds the child controls. The tree has no model until OnLoad fills it, so
        /// VendorSpecificStructure reports false before then.
        /// </summary>
        public DeviceRepositoryControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
		}

        #endregion

        #region --- properties and methods
        /// <summary>
        /// Get the UI control of this object.
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Returns the selected device for catalog pages
        /// </summary>
        public IDeviceDescription SelectedDevice
        {
            get
            {
                // Only the first selected node is used, even with MultiSelect on. A selected node
                // that is not a DeviceDescriptionNode, such as a group node, yields null.
                if (_devicesView.SelectedNodes.Count == 0)
                    return null;

                DeviceDescriptionNode node = _devicesView.GetModelNode(_devicesView.SelectedNodes[0]) as DeviceDescriptionNode;
                if (node == null)
                    return null;

                return node.DeviceDescription;
            }
        }

        /// <summary>
        /// Creates a filter that allows only subdevices, that are suited for the given one, that 
        /// matches one ot the provided matchingChildConnectors indentifier.
        /// </summary>
        /// <param name="matchingChildConnectors">The aviable interfaces</param>
        /// <returns>The new filter</returns>
        public IDeviceCatalogueFilter CreateChildConnectorFilter(string[] matchingChildConnectors)
        {
            // The filter is built from the connector identifiers alone and changes nothing in the
            // view until it is assigned to Filter.
            return new ChildConnectorFilter(matchingChildConnectors);
        }


        /// <summary>
        /// Create a PLC filter for this catalogue, which is always an PlcFilter.
        /// </summary>
        public IDeviceCatalogueFilter CreatePLCFilter()
        {
            return new PLCFilter();
        }

        /// <summary>
        /// Gets or sets the filter to be applied to the devices list.
        /// </summary>
        public IDeviceCatalogueFilter Filter
        {
            get { return _filter; }
            set
            {
                // Unlike RefillDevicesView, this direct rebuild neither forces the vendor-specific
                // layout when a vendor is chosen nor restores expanded categories, selection or
                // top row from the cache. The all-versions check box is passed inverted, and its
                // Visible state is passed as a separate argument.
                _filter = value;
                if ( !_bDuringUpdate )
                    this._devicesView.Model = new DeviceRepositoryModel(null, true, SelectedVendor, _filter, VendorSpecificStructure, _context, !_displayAllVersionsCheckBox.Checked, _versionMatch, _AllowOnlyDevices, _displayAllVersionsCheckBox.Visible, false, _displayOutdated.Checked, _ckbGroupByCategory.Checked, _addDeviceContext, _stSearchText);
            }
        }

        /// <summary>
        /// Sets the context of this object
        /// </summary>
        public IDeviceIdentification Context
        {
            get { return _context; }
            set
            {
                // Besides feeding the model, the context selects which state-cache entry later
                // reads and writes use, because every cache lookup passes _filter and _context.
                _context = value;
                if ( !_bDuringUpdate )
                    this._devicesView.Model = new DeviceRepositoryModel(null, true, SelectedVendor, _filter, VendorSpecificStructure, _context, !_displayAllVersionsCheckBox.Checked, _versionMatch, _AllowOnlyDevices, _displayAllVersionsCheckBox.Visible, false, _displayOutdated.Checked, _ckbGroupByCategory.Checked, _addDeviceContext, _stSearchText);
            }
        }

        /// <summary>
        /// Stores the identification handed to the model as its version-match argument. As with
        /// Filter, the rebuild is skipped while an update is open.
        /// </summary>
        public IDeviceIdentification VersionMatch
        {
            get { return _versionMatch; }
            set
            {
                _versionMatch = value;
                if ( !_bDuringUpdate )
                    this._devicesView.Model = new DeviceRepositoryModel(null, true, SelectedVendor, _filter, VendorSpecificStructure, _context, !_displayAllVersionsCheckBox.Checked, _versionMatch, _AllowOnlyDevices, _displayAllVersionsCheckBox.Visible, false, _displayOutdated.Checked, _ckbGroupByCategory.Checked, _addDeviceContext, _stSearchText);
            }
        }

        /// <summary>
        /// Indicates whether devices will be displayed vendor specific or if they will be organized by category.
        /// </summary>
        public bool VendorSpecificStructure
        {
            get
            {
                // Read back from the live model, so it reports whatever the last rebuild used,
                // including the true that RefillDevicesView forces when a vendor is selected.
                if (_devicesView.Model == null)
                    return false;

                return ((DeviceRepositoryModel)_devicesView.Model).VendorSpecificStructure;
            }
            set
            {
                // This setter does not check _bDuringUpdate, so it rebuilds at once even between
                // BeginUpdate and EndUpdate.
                this._devicesView.Model = new DeviceRepositoryModel(null, true, SelectedVendor, Filter, value, _context, !_displayAllVersionsCheckBox.Checked, _versionMatch, _AllowOnlyDevices, _displayAllVersionsCheckBox.Visible, false, _displayOutdated.Checked, _ckbGroupByCategory.Checked, _addDeviceContext, _stSearchText);
            }
        }

        /// <summary>
        /// Prepare for changing multiple options.
        /// </summary>
        /// <remarks>Properties like <see cref="Filter"/> and <see cref="Context"/> should be set afterwards with
        /// <see cref="EndUpdate"/> triggering the refresh.</remarks>
        public void BeginUpdate()
        {
            _bDuringUpdate = true;
        }

        /// <summary>
        /// Ends an update, e.g. refreshes the control.
        /// </summary>
        public void EndUpdate()
        {
            // The flag is cleared first so that later setter calls rebuild again. The refill keeps
            // the current model's structure, which RefillDevicesView switches to vendor-specific
            // if a vendor is selected.
            _bDuringUpdate = false;
            RefillDevicesView(VendorSpecificStructure);
        }

        /// <summary>
        /// Fires whenever the selection of the control changes, this includes changing the selected vendor.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Gets fired when the user double clicks on a device in the tree.
        /// </summary>
        public event EventHandler CatalogueTreeDoubleClick;
        #endregion

        #region --- protected OnLoad
        /// <summary>
        /// Performs some initialization steps when the control is loaded.
        /// </summary>
        /// <param name="e">Parameter list</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
			// The flag stops RefillVendors, through the combo box's SelectedIndexChanged, from
			// rebuilding the tree while the vendors reload. A single rebuild follows at the end
			// instead.
			_bDuringUpdate = true;
            // Set before the first rebuild because this Visible state is one of the values passed
            // to every model.
            _displayAllVersionsCheckBox.Visible = !EnableSimplifiedDeviceHandling;
            RefillVendors();
            // Runs before the first tree fill, so the model is built afterwards.
            APEnvironment.DeviceRepository.CheckRepositoryChange();
            _bDuringUpdate = false;
            // No model exists yet, so VendorSpecificStructure is false here. RefillDevicesView
            // still turns it into true if the options restored a specific vendor.
            RefillDevicesView(VendorSpecificStructure);

            // EM_SETCUEBANNER makes the native edit control show placeholder text while it is
            // empty. A wParam of 0 hides the cue once the box has focus.
            SendMessage(_tbSearch.Handle, EM_SETCUEBANNER, 0, Strings.SearchCue);
        }

        public static bool EnableSimplifiedDeviceHandling
        {
            get
            {
                IFeatureSettingsManager manager = APEnvironment.FeatureSettingsMgrOrNull;
                // Yields false when the feature-settings manager is absent. Otherwise the setting
                // is read with false passed as its default.
                return (manager != null && manager.GetFeatureSettingValue("device-management", "enable-simplified-device-handling", false));
            }
        }

        #endregion

        #region --- private constants and helper methods for vendor handling
        /// <summary>
        /// One shared sentinel for the all-vendors entry, which SelectedVendor compares with ==.
        /// Its text is fetched from the engine's resource manager when the type initializes, so the
        /// engine must be available by then.
        /// </summary>
        private static readonly VendorObject ALL_VENDORS = new VendorObject(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "EntryAllVendors"));

        /// <summary>
        /// Snapshot of the vendor taken at each RefillDevicesView. SetSelectedDevice uses it to
        /// choose how to find a cached device node.
        /// </summary>
        private string         _stVendor = String.Empty;
        private string SelectedVendor
        {
            get
            {
                // Both an empty selection and the sentinel map to null, meaning all vendors.
                VendorObject vendorObj = (VendorObject)_vendorComboBox.SelectedItem;
                if (vendorObj == null || vendorObj == ALL_VENDORS)
                    return null;

                return vendorObj.Vendor;
            }
            set
            {
                if (value == null)
                {
                    _vendorComboBox.SelectedItem = ALL_VENDORS;
                }
                else
                {
                    // This selects a fresh VendorObject, so it only takes effect if the combo box
                    // finds an item equal to it. If the selection ends up null, the check below
                    // falls back to all vendors.
                    _vendorComboBox.SelectedItem = new VendorObject(value);
                }

                if (_vendorComboBox.SelectedItem == null)
                    _vendorComboBox.SelectedItem = ALL_VENDORS;
            }
        }

        /// <summary>
        /// Lists each non-null vendor name of the repository's devices once, sorted with the
        /// default string comparison, then puts the all-vendors entry at index 0 and reselects the
        /// vendor stored in the options. Example: devices with vendors B, A, B and null give [all
        /// vendors, A, B].
        /// </summary>
        private void RefillVendors()
        {
            try
            {
                _vendorComboBox.BeginUpdate();

                _vendorComboBox.Items.Clear();

                // Used as a set: only the keys matter, so duplicate vendors collapse into one
                // entry.
                LDictionary<string, Object> hashVendors = new LDictionary<string, object>();

                System.Collections.IEnumerable deviceDescriptions = APEnvironment.DeviceRepository.GetAllDevices();
                Debug.Assert(deviceDescriptions != null);

                foreach (IDeviceDescription description in deviceDescriptions)
                {
                    if (description.DeviceInfo.Vendor != null)
                        hashVendors[description.DeviceInfo.Vendor] = null;
                }

                string[] vendors = new string[hashVendors.Count];
                hashVendors.Keys.CopyTo(vendors, 0);
                Array.Sort(vendors);

                foreach (string vendor in vendors)
                {
                    _vendorComboBox.Items.Add(new VendorObject(vendor));
                }

                _vendorComboBox.Items.Insert(0, ALL_VENDORS);

                // Setting the selection fires SelectedIndexChanged, which writes the vendor back
                // to the options. The update flag held by OnLoad keeps that handler from
                // rebuilding the tree.
                SelectedVendor = OptionsHelper.SelectedVendor;
            }
            finally
            {
                _vendorComboBox.EndUpdate();
            }
        }

        /// <summary>
        /// Choosing a specific vendor requests the vendor-specific structure, and all vendors
        /// requests the category structure. The choice is saved to the options even while an update
        /// is open.
        /// </summary>
        private void OnVendorComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if ( !_bDuringUpdate )
                RefillDevicesView(SelectedVendor != null  );

            OptionsHelper.SelectedVendor = SelectedVendor;
        }
        #endregion

        #region --- private RefillDevicesView
        // all since the plugin is closed removed nodes will be restored at next loading
        private static RepositoryControlStateCache s_stateCache = new RepositoryControlStateCache();

        /// <summary>
        /// Written into the drag payload; empty unless DeviceNameForDrag is set.
        /// </summary>
        private string _stDeviceNameForDrag = String.Empty;

        /// <summary>
        /// Rebuilds the tree model, then either expands the search results or restores the cached
        /// view state. It does not check _bDuringUpdate itself, so callers that must respect an
        /// open update check the flag first.
        /// </summary>
        private void RefillDevicesView(bool bVendorSpecificStructure)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

		        _stVendor = SelectedVendor;

                // A selected vendor always forces the vendor-specific structure. With all vendors,
                // the caller's value stands.
                if (!String.IsNullOrEmpty(_stVendor) && bVendorSpecificStructure == false)
                    bVendorSpecificStructure = true;
                
                _devicesView.Model = new DeviceRepositoryModel(null, true, SelectedVendor, _filter, bVendorSpecificStructure, _context, !_displayAllVersionsCheckBox.Checked, _versionMatch, _AllowOnlyDevices, _displayAllVersionsCheckBox.Visible, false, _displayOutdated.Checked, _ckbGroupByCategory.Checked, _addDeviceContext, _stSearchText);

                // While searching, matches are shown expanded. Fewer than 10 folder nodes are all
                // expanded; with more, ExpandNodesRecursive opens only small branches. For
                // example, 4 folders use ExpandAll, while 12 use the selective walk.
                if (!String.IsNullOrEmpty(_stSearchText))
                {
                    int iNumberOfFolders = 0;
                    CountFolders(_devicesView.Model.Sentinel, ref iNumberOfFolders);

                    try
                    {
                        _devicesView.BeginUpdate();
                        if (iNumberOfFolders < 10)
                            _devicesView.ExpandAll();
                        else
                            ExpandNodesRecursive(_devicesView.Model.Sentinel);
                    }
                    finally
                    {
                        _devicesView.EndUpdate();
                    }
                }
                else
                {
                    // Without a search, the cache entry for the current filter and context
                    // supplies the expanded categories, the last selected device and the top row.
                    RepositoryControlStateCache.CacheEntry entry = s_stateCache.GetCurrentEntry(_filter, _context);
                    // This setter collapses everything, then expands the node of each cached
                    // category that still exists in the new model.
                    ExpandedDeviceCategories = entry.ExpandedCategories;
                    int row = entry.TopRow;

                    try
                    {
                        SetSelectedDevice(entry.LastSelectedNode);
                    }
                    finally
                    {
                        //due to selecting the node, the top node changes and the entry is changed too - restore the top node
                        entry.TopRow = row;
                    }

                    // SetTopNodeRow ignores negative or out-of-range rows. A stored -1, saved when
                    // there was no top node, leaves the scroll position as the selection left it.
                    SetTopNodeRow(entry.TopRow);
                }
            }
            finally
            {
                // The cursor is reset even when the rebuild throws.
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Counts every node with children at any depth below the given node, not counting the node
        /// itself. Example: a root with A, which holds a device, and B, which holds Sub, which
        /// holds a device, gives 3 (A, B and Sub).
        /// </summary>
        internal void CountFolders(ITreeTableNode node, ref int iNumberFolders)
        {
            for (int i = 0; i < node.ChildCount; i++)
            {
                ITreeTableNode childNode = node.GetChild(i);
                if (childNode != null && childNode.ChildCount > 0)
                {
                    iNumberFolders++;
                    CountFolders(childNode, ref iNumberFolders);
                }
            }
        }

        /// <summary>
        /// Expands a node and descends only while it has fewer than 3 children. A node with 3 or
        /// more children is left alone, and its subtree is not visited. A node without a view node
        /// is not expanded, but its children are still walked.
        /// </summary>
        internal void ExpandNodesRecursive(ITreeTableNode node)
        {
            if (node.ChildCount < 3)
            {
                TreeTableViewNode viewNode = _devicesView.GetViewNode(node);
                if (viewNode != null)
                    viewNode.Expand();

                for (int i = 0; i < node.ChildCount; i++)
                {
                    ITreeTableNode childNode = node.GetChild(i);
                    if (childNode != null && childNode.ChildCount > 0)
                    {
                        ExpandNodesRecursive(childNode);
                    }
                }
            }
        }
        #endregion

        #region --- private fields
        /// <summary>
        /// Cache for SelectedDeviceIds. Null means the array is rebuilt on the next read. The
        /// selection-changed handler and the SelectedDeviceIds setter both clear it.
        /// </summary>
        private IDeviceIdentification[]          _selectedDeviceIds;

        private Label            _vendorLabel;
        private ComboBox         _vendorComboBox;
        private TreeTableView    _devicesView;
        private IDeviceCatalogueFilter       _filter;

        private IDeviceIdentification      _context;
        private IDeviceIdentification      _versionMatch;

        /// <summary>
        /// Passed to every model rebuild; setting it through AllowOnly does not rebuild by itself.
        /// </summary>
        private IDeviceIdentification[] _AllowOnlyDevices = null;

   
        private readonly bool           _bDuringStoreRestoreExpandedNodes;

        /// <summary>
        /// Set by BeginUpdate and OnLoad. Only the Filter, Context and VersionMatch setters and the
        /// vendor handler check it.
        /// </summary>
        private bool                    _bDuringUpdate;
        private CheckBox _displayAllVersionsCheckBox;
        private CheckBox _displayOutdated;
        private TextBox _tbSearch;
        private CheckBox _ckbGroupByCategory;
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// Written as an integer into the drag payload and passed to each model.
        /// </summary>
        private AddDeviceContext _addDeviceContext;

        private bool _EnableDrag = false;

        #endregion

        #region --- IDeviceCatalogue Members
        /// <summary>
        /// Gets or sets a multiple device identifications.
        /// </summary>
        public IDeviceIdentification[] SelectedDeviceIds
        {
            // Built lazily from all selected view nodes, skipping nodes that are not devices, and
            // reused until the selection changes. With nothing selected the result is an empty
            // array, not null.
            get
            {
                if (_selectedDeviceIds == null)
                {
                    LList<IDeviceIdentification> list = new LList<IDeviceIdentification>();
                    foreach (TreeTableViewNode viewNode in _devicesView.SelectedNodes)
                    {
                        DeviceDescriptionNode deviceNode = _devicesView.GetModelNode(viewNode) as DeviceDescriptionNode;
                        if (deviceNode != null)
                        {
                            list.Add(deviceNode.DeviceDescription.DeviceIdentification);
                        }
                    }

                    _selectedDeviceIds = new IDeviceIdentification[list.Count];
                    list.CopyTo(_selectedDeviceIds);
                }

                return _selectedDeviceIds;
            }

            // Clears the selection, then selects, focuses and scrolls to every tree node of each
            // given identification. Identifications with no nodes are skipped, and null just
            // deselects all.
            set
            {
                try
                {
                    _devicesView.BeginUpdate();
                    _devicesView.DeselectAll();

                    if (value != null)
                    {
                        foreach (IDeviceIdentification identification in value)
                        {
                            DeviceDescriptionNode[] descriptionNodes = ((DeviceRepositoryModel)_devicesView.Model).GetDeviceNodes(identification);
                            if (descriptionNodes == null)
                                continue;

                            foreach (DeviceDescriptionNode descriptionNode in descriptionNodes)
                            {
                                TreeTableViewNode viewNode = _devicesView.GetViewNode(descriptionNode);
                                if (viewNode != null)
                                {
                                    viewNode.Selected = true;
                                    viewNode.Focus(0);		// focus on first column
                                    viewNode.EnsureVisible(0);
                                }
                            }
                        }
                    }

                    _selectedDeviceIds = null; // reset SelectedDeviceIds cache!
                }
                finally
                {
                    _devicesView.EndUpdate();
                }
            }
        }

        /// <summary>
        /// Builds a device-plus-category path for the first selected node from the type of its
        /// parent node: defined category, miscellaneous category or subcategory. Any other parent,
        /// a non-device node or an empty selection gives null.
        /// </summary>
        protected PathToDeviceDescription GetPathToSelectedDevice()
        {
            if (_devicesView.SelectedNodes.Count == 0)
                return null;

            DeviceDescriptionNode deviceNode = _devicesView.GetModelNode(_devicesView.SelectedNodes[0]) as DeviceDescriptionNode;
            if (deviceNode == null)
                return null;

            
            IDeviceDescription description = deviceNode.DeviceDescription;
            IDeviceCategory category = null;
            AbstractDeviceGroupNode node = deviceNode.ParentNode;

            if (node is DefinedDeviceCategoryNode)
                category = ((DefinedDeviceCategoryNode)node).DeviceCategory;
            else if (node is MiscellaneousDeviceCategoryNode)
                category = ((MiscellaneousDeviceCategoryNode)node).DeviceCategory;
            else if (node is SubCategoryNode)
                category = ((SubCategoryNode)node).DeviceCategory;
            else
                return null;

            return new PathToDeviceDescription(description, category);
        }

        /// <summary>
        /// Reselects a cached device. With all vendors, a device can sit under several categories,
        /// so the node whose parent is the cached category's node is chosen. With a vendor
        /// selected, the first node whose description equals the cached one is used. Only that node
        /// is selected and scrolled into view, and nothing is deselected first.
        /// </summary>
        protected void SetSelectedDevice(PathToDeviceDescription selectedDevice)
        {
            if (selectedDevice == null || selectedDevice.DeviceDescription == null)
                return;

            DeviceDescriptionNode[] deviceNodes = ((DeviceRepositoryModel)_devicesView.Model).GetDeviceNodes(selectedDevice.DeviceDescription.DeviceIdentification);
            if (deviceNodes == null)
                return;

            if (string.IsNullOrEmpty(_stVendor))
            {
                AbstractDeviceGroupNode categoryNode = ((DeviceRepositoryModel)_devicesView.Model).GetDeviceCategoryNode(selectedDevice.Category);
                if (categoryNode == null)
                    return;

                foreach (DeviceDescriptionNode deviceNode in deviceNodes)
                {
                    if (deviceNode.ParentNode.Equals(categoryNode))
                    {
                        TreeTableViewNode viewNode = _devicesView.GetViewNode(deviceNode);
                        if (viewNode != null)
                        {
                            viewNode.EnsureVisible(0);
                            viewNode.Selected = true;
                            return;
                        }
                    }
                }
            }
            else
            {
                foreach (DeviceDescriptionNode deviceNode in deviceNodes)
                {
                    if (deviceNode.DeviceDescription.Equals(selectedDevice.DeviceDescription))
                    {
                        TreeTableViewNode viewNode = _devicesView.GetViewNode(deviceNode);
                        if (viewNode != null)
                        {
                            viewNode.EnsureVisible(0);
                            viewNode.Selected = true;
                            return;
                        }
                    }
                }
            }
        }

        private IDeviceCategory[] ExpandedDeviceCategories
        {
            get
            {
                LList<IDeviceCategory> list = new LList<IDeviceCategory>();
                {
                    // Walks rows 0 to VisibleRowCount-1 and records the category of each expanded
                    // group node. A miscellaneous node is recorded even when its category is null,
                    // so the array may hold a null entry.
                    int     nNumVisible = _devicesView.VisibleRowCount;
                    for ( int nRow = 0; nRow < nNumVisible; ++nRow )
                    {
                        TreeTableViewNode   viewNode = _devicesView.GetNodeAtRow(nRow);
						Debug.Assert(viewNode != null);
                        if (viewNode.Expanded)
                        {
                            AbstractDeviceGroupNode snode = _devicesView.GetModelNode(viewNode) as AbstractDeviceGroupNode;
                            if (snode != null && (snode.DeviceCategory != null || snode is MiscellaneousDeviceCategoryNode))
                                list.Add(snode.DeviceCategory);
                        }
                    }
                }

                IDeviceCategory[] categories = new IDeviceCategory[list.Count];
                list.CopyTo(categories);
                return categories;
            }

            // Categories missing from the new model are skipped. Afterwards, when
            // GetNodeCount(false) reports a single node, that first root node is expanded so a
            // lone top-level group is not left closed.
            set
            {
                try
                {
                    _devicesView.BeginUpdate();

                    _devicesView.CollapseAll();
                    if (value != null)
                    {
                        foreach (IDeviceCategory category in value)
                        {
                            AbstractDeviceGroupNode snode = ((DeviceRepositoryModel)_devicesView.Model).GetDeviceCategoryNode(category);
                            if (snode != null) {
                                TreeTableViewNode viewNode = _devicesView.GetViewNode(snode);
                                if (viewNode != null)
                                {
                                    viewNode.Expand();
                                }
                            }
                        }
                    }
                    if(_devicesView.GetNodeCount(false) == 1)
                    {
                        _devicesView.Nodes[0].Expand();
                    }
                }
                finally
                {
                    _devicesView.EndUpdate();
                }
            }
        }

        #endregion

		#region --- private dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here; child controls are disposed through
			// the base class.
			if( disposing )
			{
                if (components != null) 
                {
                    components.Dispose();
                }
			}
            
			base.Dispose( disposing );
		}
		#endregion

		#region --- OnSelectionChanged

        /// <summary>
        /// Raises the <see cref="SelectionChanged"/> event.
        /// </summary>
        /// <param name="e">Parameter list</param>
		protected virtual void OnSelectionChanged(EventArgs e)
		{
            // The null check skips raising the event when no handler is attached.
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
		}
        #endregion

        #region --- OnCatalogueTreeDoubleClick
        /// <summary>
        /// Raises the <see cref="CatalogueTreeDoubleClick"/> event.
        /// </summary>
        /// <param name="e">Parameter list</param>
        protected virtual void OnCatalogueTreeDoubleClick(EventArgs e)
        {
            if (CatalogueTreeDoubleClick != null)
            {
                CatalogueTreeDoubleClick(this, e);
            }
        }
        #endregion

        #region --- Visual Studio Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceRepositoryControl));
            this._devicesView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._vendorLabel = new System.Windows.Forms.Label();
            this._vendorComboBox = new System.Windows.Forms.ComboBox();
            this._displayAllVersionsCheckBox = new System.Windows.Forms.CheckBox();
            this._displayOutdated = new System.Windows.Forms.CheckBox();
            this._ckbGroupByCategory = new System.Windows.Forms.CheckBox();
            this._tbSearch = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _devicesView
            // 
            resources.ApplyResources(this._devicesView, "_devicesView");
            this._devicesView.AllowColumnReorder = false;
            this._devicesView.AutoRestoreSelection = true;
            this._devicesView.BackColor = System.Drawing.SystemColors.Window;
            this._devicesView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._devicesView.DoNotShrinkColumnsAutomatically = false;
            this._devicesView.ForceFocusOnClick = false;
            this._devicesView.GridLines = false;
            this._devicesView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._devicesView.HideSelection = false;
            this._devicesView.ImmediateEdit = false;
            this._devicesView.Indent = 20;
            this._devicesView.KeepColumnWidthsAdjusted = true;
            this._devicesView.Model = null;
            this._devicesView.MultiSelect = false;
            this._devicesView.Name = "_devicesView";
            this._devicesView.NoSearchStrings = false;
            this._devicesView.OnlyWhenFocused = false;
            this._devicesView.OpenEditOnDblClk = false;
            this._devicesView.ReadOnly = false;
            this._devicesView.Scrollable = true;
            this._devicesView.ShowLines = true;
            this._devicesView.ShowPlusMinus = true;
            this._devicesView.ShowRootLines = true;
            this._devicesView.ToggleOnDblClk = false;
            this._devicesView.SelectionChanged += new System.EventHandler(this.OnDevicesViewSelectionChanged);
            this._devicesView.NodeDrag += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewDragEventHandler(this._devicesView_NodeDrag);
            this._devicesView.AfterCollapse += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler(this._devicesView_AfterCollapse);
            this._devicesView.AfterExpand += new PELTELOR.ElreVia.Controls.Controls.TreeTableViewEventHandler(this._devicesView_AfterExpand);
            this._devicesView.DoubleClick += new System.EventHandler(this._devicesView_DoubleClick);
            // 
            // _vendorLabel
            // 
            resources.ApplyResources(this._vendorLabel, "_vendorLabel");
            this._vendorLabel.Name = "_vendorLabel";
            // 
            // _vendorComboBox
            // 
            resources.ApplyResources(this._vendorComboBox, "_vendorComboBox");
            this._vendorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._vendorComboBox.Name = "_vendorComboBox";
            this._vendorComboBox.SelectedIndexChanged += new System.EventHandler(this.OnVendorComboBoxSelectedIndexChanged);
            // 
            // _displayAllVersionsCheckBox
            // 
            resources.ApplyResources(this._displayAllVersionsCheckBox, "_displayAllVersionsCheckBox");
            this._displayAllVersionsCheckBox.Name = "_displayAllVersionsCheckBox";
            this._displayAllVersionsCheckBox.UseVisualStyleBackColor = true;
            this._displayAllVersionsCheckBox.CheckedChanged += new System.EventHandler(this._displayAllVersionsCheckBox_CheckedChanged);
            // 
            // _displayOutdated
            // 
            resources.ApplyResources(this._displayOutdated, "_displayOutdated");
            this._displayOutdated.Name = "_displayOutdated";
            this._displayOutdated.UseVisualStyleBackColor = true;
            this._displayOutdated.CheckedChanged += new System.EventHandler(this._displayOutdated_CheckedChanged);
            // 
            // _ckbGroupByCategory
            // 
            resources.ApplyResources(this._ckbGroupByCategory, "_ckbGroupByCategory");
            this._ckbGroupByCategory.Checked = true;
            this._ckbGroupByCategory.CheckState = System.Windows.Forms.CheckState.Checked;
            this._ckbGroupByCategory.Name = "_ckbGroupByCategory";
            this._ckbGroupByCategory.UseVisualStyleBackColor = true;
            this._ckbGroupByCategory.CheckedChanged += new System.EventHandler(this._ckbGroupByCategory_CheckedChanged);
            // 
            // _tbSearch
            // 
            resources.ApplyResources(this._tbSearch, "_tbSearch");
            this._tbSearch.Name = "_tbSearch";
            this._tbSearch.TextChanged += new System.EventHandler(this._tbSearch_TextChanged);
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this._ckbGroupByCategory);
            this.flowLayoutPanel1.Controls.Add(this._displayAllVersionsCheckBox);
            this.flowLayoutPanel1.Controls.Add(this._displayOutdated);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // DeviceRepositoryControl
            // 
            this.Controls.Add(this._devicesView);
            this.Controls.Add(this._tbSearch);
            this.Controls.Add(this._vendorComboBox);
            this.Controls.Add(this._vendorLabel);
            this.Controls.Add(this.flowLayoutPanel1);
            resources.ApplyResources(this, "$this");
            this.Name = "DeviceRepositoryControl";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
        #endregion

        #region --- protected get and set the index of the node that is currently shown on the top of the tree view
        /// <summary>
        /// Row index of the first displayed node, or -1 when the view has no top node.
        /// </summary>
        internal int GetTopNodeRow()
        {
            if (_devicesView.TopNode != null)
                return this._devicesView.GetRowOfNode(this._devicesView.TopNode);

            return -1;
        }

        /// <summary>
        /// Scrolls only when the requested row is non-negative, the view has a top node and nodes,
        /// the row is below VisibleRowCount and the row differs from the current top. Example: with
        /// the top at 0 and 20 visible rows, row 5 becomes the top, while row 25 is ignored.
        /// </summary>
        internal void SetTopNodeRow(int nRow)
        {
            int iOldTopRow = GetTopNodeRow();

            if (nRow >= 0 && iOldTopRow >= 0 && _devicesView.GetNodeCount(false) > 0 && this._devicesView.VisibleRowCount > nRow && nRow != iOldTopRow)
            {
                TreeTableViewNode newTopTableNode = _devicesView.GetNodeAtRow(nRow);
                if (newTopTableNode != null)
                    _devicesView.TopNode = newTopTableNode;
            }
        }
        #endregion

        #region --- to note changes in the selection
        /// <summary>
        /// On every selection change, this clears the id cache, saves the selection path and top
        /// row into the cache entry and raises SelectionChanged. If no path can be built, it stores
        /// SelectedDevice, possibly null, with a null category; SetSelectedDevice later ignores a
        /// path whose description is null. Exceptions are reported through the message service and
        /// do not propagate.
        /// </summary>
        private void OnDevicesViewSelectionChanged(object sender, EventArgs e)
        {
            try
            {
                _selectedDeviceIds = null;

                PathToDeviceDescription selectedDevice = GetPathToSelectedDevice();
                if (selectedDevice != null)
                {
                    RepositoryControlStateCache.CacheEntry entry = s_stateCache.GetCurrentEntry(_filter, _context);
                    entry.LastSelectedNode = selectedDevice;
                    entry.TopRow = GetTopNodeRow();
                }
                else
                {
                    selectedDevice = new PathToDeviceDescription(SelectedDevice, null);
                    RepositoryControlStateCache.CacheEntry entry = s_stateCache.GetCurrentEntry(_filter, _context);
                    entry.LastSelectedNode = selectedDevice;
                    entry.TopRow = GetTopNodeRow();
                }
                OnSelectionChanged(EventArgs.Empty);
            }
            catch (Exception exception)
            {
                APEnvironment.MessageService.Error(exception.ToString(), "Exception");
            }
        }

        #endregion

        #region --- expanding and collapsing nodes
        /// <summary>
        /// A node with exactly one child has that child expanded too, so a single-child level opens
        /// together with its parent.
        /// </summary>
        private void _devicesView_AfterExpand(object sender, TreeTableViewEventArgs e)
        {
            if (e.Node.GetNodeCount(false) == 1)
            {
                TreeTableViewNode node = e.Node.Nodes[0];
                node.Expand();
            }

            // After each expand, the cache entry's expanded categories are recomputed from the
            // whole view, not just the changed node.
            if (!_bDuringStoreRestoreExpandedNodes)
            {
                s_stateCache.GetCurrentEntry(_filter, _context).ExpandedCategories = ExpandedDeviceCategories;
            }
        }

        private void _devicesView_AfterCollapse(object sender, TreeTableViewEventArgs e)
        {
            // Collapsing also recomputes the cached categories from the view, so collapsed groups
            // drop out of the entry.
            if (!_bDuringStoreRestoreExpandedNodes)
            {
                s_stateCache.GetCurrentEntry(_filter, _context).ExpandedCategories = ExpandedDeviceCategories;
            }
        }
        
        #endregion

        #region --- other UI notifications
        /// <summary>
        /// Each option check box rebuilds at once, even during an update. A specific vendor
        /// requests the vendor-specific structure.
        /// </summary>
        private void _displayAllVersionsCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            RefillDevicesView(this.SelectedVendor != null);
        }

        private void _ckbGroupByCategory_CheckedChanged(object sender, System.EventArgs e)
        {
            RefillDevicesView(this.SelectedVendor != null);
        }

        /// <summary>
        /// Double-clicks anywhere in the tree are forwarded, including on group nodes.
        /// </summary>
        private void _devicesView_DoubleClick(object sender, System.EventArgs e)
        {
            OnCatalogueTreeDoubleClick(EventArgs.Empty);
        }

    
        #endregion

        #region --- public AllowOnly
        /// <summary>
        /// Excludes all other devices then them specified here.
        /// </summary>
        public IDeviceIdentification[] AllowOnly
        {
            // Setting this does not rebuild the tree; the list takes effect on the next rebuild.
            get { return _AllowOnlyDevices; }
            set { _AllowOnlyDevices = value; }
        }
        #endregion

        #region --- public MultiSelect
        /// <summary>
        /// Gets or sets a value indicating if multiple devices can be selected in the repository dialog.
        /// </summary>
        public bool MultiSelect
        {
            // Passed straight through to the tree view.
            get {return _devicesView.MultiSelect; }
            set { _devicesView.MultiSelect = value; }
        }
        #endregion

        #region --- OutDated

        private void _displayOutdated_CheckedChanged(object sender, System.EventArgs e)
        {
            RefillDevicesView(SelectedVendor != null);
        }

        #endregion

        #region --- AddDeviceContext
        /// <summary>
        /// Gets or sets the add device context which is used for filtering descriptions.
        /// </summary>
        public AddDeviceContext AddDeviceContext
        {
            // Stored only; it takes effect on the next rebuild and in the next drag payload.
            get { return _addDeviceContext; }
            set { _addDeviceContext = value; }
        }

        /// <summary>Saving the data for dragging something from this treeview to another </summary>
        internal byte[] SaveDragData()
        {
            // Serializes the first selected device as one DeviceCatalogue element in UTF-16. Its
            // attributes are Type, Id, Version, ModuleId for module identifications only,
            // DeviceNameForDrag and AddDeviceContext as an integer. A device must be selected,
            // which the drag handler checks before calling.
            using (var stream = new ChunkedMemoryStream())
            {
                XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.Unicode);

                writer.WriteStartElement("DeviceCatalogue");

                IDeviceIdentification ids = SelectedDevice.DeviceIdentification;
                writer.WriteAttributeString("Type", ids.Type.ToString());
                writer.WriteAttributeString("Id", ids.Id);
                writer.WriteAttributeString("Version", ids.Version);

                if (ids is IModuleIdentification)
                     writer.WriteAttributeString("ModuleId", (ids as IModuleIdentification).ModuleId);

                writer.WriteAttributeString("DeviceNameForDrag", this._stDeviceNameForDrag);
                writer.WriteAttributeString("AddDeviceContext", ((int)this.AddDeviceContext).ToString());

                writer.WriteEndElement();
                // Closing flushes the writer so that the complete XML is in the stream before
                // ToArray reads it.
                writer.Close();

                return stream.ToArray();
            }
        }

        #endregion

        #region --- Drag support for plc open dialog

        /// <summary>
        /// A drag starts only when EnableDrag is set and a device is selected. The payload goes
        /// under the format name DeviceCatalogue as a copy operation.
        /// </summary>
        private void _devicesView_NodeDrag(object sender, TreeTableViewDragEventArgs e)
        {
            if (_EnableDrag)
            {
                IDeviceDescription description = this.SelectedDevice;
                if (description != null)
                {
                    byte[] data = SaveDragData();
                    _devicesView.DoDragDrop(new DataObject("DeviceCatalogue", data), DragDropEffects.Copy);
                }
            }
        }

        /// <summary>
        /// Native SendMessage with lParam marshalled as a wide string; here it is used only to set
        /// the search box's cue banner.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint msg, uint wParam,
            [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        /// <summary>
        /// Base of the edit-control message range. EM_SETCUEBANNER is base + 1, 0x1501.
        /// </summary>
        const uint ECM_FIRST = 0x1500;      // Edit control messages
        const uint EM_SETCUEBANNER = ECM_FIRST + 1;  // Set the cue banner with the lParam = LPCWSTR

        /// <summary>
        /// Off by default, so the NodeDrag handler does nothing until a caller enables it.
        /// </summary>
        public bool EnableDrag
        {
            get { return _EnableDrag; }
            set { _EnableDrag = value; }
        }

        public string DeviceNameForDrag
        {
            get { return _stDeviceNameForDrag; }
            set { _stDeviceNameForDrag = value; }
        }
        #endregion

        #region --- SearchText
        private string _stSearchText = String.Empty;

        /// <summary>
        /// The setter only stores the text: it neither rebuilds the tree nor updates the search
        /// box.
        /// </summary>
        public string SearchText
        {
            get { return _stSearchText; }
            set { _stSearchText = value; }
        }

        /// <summary>
        /// The BeginUpdate and EndUpdate pair makes each text change cause exactly one rebuild, run
        /// by EndUpdate with the new search text. EndUpdate also clears the flag of any update a
        /// caller had open.
        /// </summary>
        private void _tbSearch_TextChanged(object sender, EventArgs e)
        {
            try
            {
                BeginUpdate();
                _stSearchText = _tbSearch.Text;
            }
            finally
            {
                EndUpdate();
            }
        }
        #endregion
    }
    #endregion
}
