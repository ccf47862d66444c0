/*
 * Builds and maintains a tree of the installed device descriptions for a tree table view, with
 * columns for name, vendor, optional version, description and optional location. The constructor
 * adds the columns and calls Refill. Refill gathers devices from one repository source, from all
 * devices, or from every enabled source. It passes each device through a chain of filters,
 * optionally keeps only the newest version per identity, places the survivors under group nodes
 * through AddDeviceNodes, and sorts. Family, category and subcategory group nodes are created on
 * demand and cached in lookup dictionaries. RemoveDeviceNodes and RemoveGroupNodeIfEmpty remove
 * nodes and prune group nodes that become empty, keeping those dictionaries in step with the tree.
 */
namespace PELTELOR.ElreVia.DeviceRepository;

using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using _3S.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.CommonIcons;
using PELTELOR.ElreVia.Utilities;
/// <summary>
/// Tree table model listing the installed device descriptions.
/// </summary>
internal class DeviceRepositoryModel : AbstractTreeTableModel
{
    #region collection of column names to indexes
    // do not change order of column names since the indexes have to be correct here
    public static readonly int COLIDX_NAME = 0;
    /// <summary>
    /// Indexes follow the order in which the constructor adds the columns.
    /// </summary>
    public static readonly int COLIDX_VENDOR = 1;
    public static readonly int COLIDX_VERSION = 2;
    public static readonly int COLIDX_DESCRIPTION = 3;
    public static readonly int COLIDX_SOURCE = 4;
    #endregion

    #region resources
    /// <summary>
    /// Icons are loaded once, when the type is first used, from embedded resources that belong to
    /// the group node assembly.
    /// </summary>
    public static readonly Icon DEFAULT_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), @"PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico");
    public static readonly Icon DEFAULT_SAFETY_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), @"PELTELOR.ElreVia.DeviceRepository.Images.Safety_Small.ico");
    public static readonly Icon DEFAULT_SAFETYIO_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), @"PELTELOR.ElreVia.DeviceRepository.Images.SafetyIos_Small.ico");
    public static readonly Icon WARNING_ICON = APEnvironment.Engine.ResourceManager.GetIcon(typeof(AbstractDeviceGroupNode), @"PELTELOR.ElreVia.DeviceRepository.Images.InfoWarning.ico");
    /// <summary>
    /// Comes from the first registered common icons provider rather than from this assembly's
    /// resources.
    /// </summary>
    public static readonly Icon FOLDER_ICON = APEnvironment.FirstCommonIconsProviderOrNull.GetIcon(CommonIconNames.FOLDER_SMALL);
    #endregion

    #region private constants
    /// <summary>
    /// Default comparer for sorting the tree.
    /// </summary>
    private static readonly DeviceRepositoryNodeComparer COMPARER = new();
    #endregion

    #region private types
    /// <summary>
    /// Pairs a device description with the repository source it was read from. When all devices are
    /// listed without per-source separation, the source is null.
    /// </summary>
    private class DevicePlusSource
    {
        public readonly IDeviceDescription Device;
        public readonly IRepositorySource Source;
        /// <summary>
        /// Parsed once at construction so FilterNewestVersions can compare stored entries without
        /// parsing again. It may be null when the version text does not parse, which is why
        /// FilterNewestVersions checks for null.
        /// </summary>
        public readonly Version Version;
        public DevicePlusSource(IDeviceDescription device, IRepositorySource source)
        {
            Device = device;
            Source = source;
            Version = DeviceIdentification.ParseVersion(device.DeviceIdentification.Version);
        }
    }
    #endregion

    #region private fields
    /// <summary>
    /// Null means the model is not tied to a single source; Refill then reads all devices or every
    /// enabled source, depending on _bExcludeShadowedDevices.
    /// </summary>
    private readonly IRepositorySource _source;
    /// <summary>
    /// When true, devices are read without per-source separation and the Location column is left
    /// out. When false, each enabled source is listed on its own.
    /// </summary>
    private readonly bool _bExcludeShadowedDevices;
    /// <summary>
    /// When not null, only devices whose vendor equals this text exactly (case-sensitive) are kept.
    /// </summary>
    private readonly string _stVendor;
    private readonly IDeviceCatalogueFilter _filter;
    /// <summary>
    /// Optional device passed to the repository queries so that only devices fitting this context
    /// are returned.
    /// </summary>
    private readonly IDeviceIdentification _context;
    /// <summary>
    /// Restricts the list to devices with the same Id and Type, plus the same ModuleId for modules,
    /// whatever their version; an exclusive catalogue factory match bypasses it.
    /// </summary>
    private readonly IDeviceIdentification _versionMatch;
    /// <summary>
    /// Null or empty means no restriction; otherwise a device must match at least one entry.
    /// </summary>
    private readonly IDeviceIdentification[] _alAllowOnlyDevices;

    /// <summary>
    /// Chooses grouping by device family instead of by category, for devices that declare at least
    /// one family.
    /// </summary>
    private readonly bool _bVendorSpecificStructure;
    private readonly AddDeviceContext _addDeviceContext;
    /// <summary>
    /// Created lazily by GetOrCreateMiscellaneousDeviceCategoryNode. Reset to null by Refill and by
    /// RemoveGroupNodeIfEmpty, so it is rebuilt on the next request.
    /// </summary>
    private MiscellaneousDeviceCategoryNode _miscellaneousDeviceCategoryNode;

    private readonly LDictionary<IDeviceCategory, AbstractDeviceGroupNode> _deviceTypeNodes =
        new LDictionary<IDeviceCategory, AbstractDeviceGroupNode>();
    private readonly LDictionary<IDeviceFamily, AbstractDeviceGroupNode> _deviceFamilyNodes =
        new LDictionary<IDeviceFamily, AbstractDeviceGroupNode>();
    private readonly LDictionary<string, AbstractDeviceGroupNode> _deviceSubCategoryNodes =
        new LDictionary<string, AbstractDeviceGroupNode>();
    /// <summary>
    /// Maps each device identification to every node that shows it; a device can appear once under
    /// each of several group nodes. A key that maps to an empty list marks a device already handled
    /// but placed nowhere.
    /// </summary>
    private readonly LDictionary<IDeviceIdentification, LList<DeviceDescriptionNode>> _deviceNodez =
        new LDictionary<IDeviceIdentification, LList<DeviceDescriptionNode>>();
    /// <summary>
    /// Read live by the column renderers through closures. It also drives the search filter, but
    /// only when Refill runs.
    /// </summary>
    private string _stSearchText = string.Empty;
    /// <summary>
    /// Default to empty lists so the factory checks in Refill and GetOrCreateDeviceCategoryNode do
    /// nothing in the repository dialog.
    /// </summary>
    private readonly IEnumerable<IDeviceCatalogueFactory> _factories = new List<IDeviceCatalogueFactory>();
    private readonly IEnumerable<IDeviceCategoryFilterFactory> _categoryfactories = new List<IDeviceCategoryFilterFactory>();
    #endregion

    #region public construction
    /// <summary>
    /// All fields must be assigned before the final Refill call, because Refill and the node
    /// factories read them. The columns are added in display order.
    /// </summary>
    public DeviceRepositoryModel(
        IRepositorySource source,
        bool bExcludeShadowedDevices,
        string stVendor,
        IDeviceCatalogueFilter filter,
        bool bVendorSpecificStructure,
        IDeviceIdentification context,
        bool bFilterNewestVersions,
        IDeviceIdentification versionMatch,
        IDeviceIdentification[] AllowOnlyDevices,
        bool bDisplayVersions,
        bool bRepositoryDialog,
        bool bDisplayOutdated,
        bool bGroupByCategory,
        AddDeviceContext addDeviceContext,
        string stSearchText)
    {
        _source = source;
        _bExcludeShadowedDevices = bExcludeShadowedDevices;
        _stVendor = stVendor;
        _filter = filter;
        _context = context;
        _versionMatch = versionMatch;
        _alAllowOnlyDevices = AllowOnlyDevices;
        _bVendorSpecificStructure = bVendorSpecificStructure;
        _addDeviceContext = addDeviceContext;
        _stSearchText = stSearchText;
        // The renderers receive a closure rather than the current text, so a later change through
        // SearchText reaches them without rebuilding the columns.
        base.UnderlyingModel.AddColumn(
            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameName"),
            HorizontalAlignment.Left,
            new RepositoryIconLabelTreeTableViewRenderer(() => { return _stSearchText; }),
            TextBoxTreeTableViewEditor.TextBox);
        base.UnderlyingModel.AddColumn(
            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameVendor"),
            HorizontalAlignment.Left,
            new MyLabelTreeTableViewRenderer(() => { return _stSearchText; }),
            TextBoxTreeTableViewEditor.TextBox);
        // Without this column, every later column shifts one index to the left.
        if (bDisplayVersions)
        {
            base.UnderlyingModel.AddColumn(
                APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameVersion"),
                HorizontalAlignment.Left,
                new MyLabelTreeTableViewRenderer(() => { return _stSearchText; }),
                TextBoxTreeTableViewEditor.TextBox);
        }
        base.UnderlyingModel.AddColumn(
            APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ColumnNameDescription"),
            HorizontalAlignment.Left,
            new MyLabelTreeTableViewRenderer(() => { return _stSearchText; }),
            TextBoxTreeTableViewEditor.TextBox);
        // The Location column only makes sense when entries are kept per source.
        if (!_bExcludeShadowedDevices)
        {
            base.UnderlyingModel.AddColumn(
                // no resource => LOCATION does not exist as resource in core/projectmanager translation (projectbrowser_resx)
                // this is the same as the "Location" that is used in projectmanager/command.cs
                // use HardCoded as long as this LOCATION is no common resource
                "Location",
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox);
        }

        //skip this in the deviceRepositoryDialog since there are no menu objects (e.g. CreateDefaultNode()....) for it
        if (!bRepositoryDialog)
        {
            // Factories are only consulted for the project context and category decisions in
            // Refill and GetOrCreateDeviceCategoryNode.
            _factories = APEnvironment.CreateDeviceCatalogueFactories();
            _categoryfactories = APEnvironment.CreateDeviceCategoryFactories();
        }

        // Populates the tree immediately, so a new model is never empty before the first display.
        Refill(bFilterNewestVersions, bDisplayOutdated, bGroupByCategory);
    }
    #endregion

    #region private
    /// <summary>
    /// Always inserts at root index 0, so the miscellaneous node is placed first until Sort
    /// reorders the roots.
    /// </summary>
    private MiscellaneousDeviceCategoryNode GetOrCreateMiscellaneousDeviceCategoryNode()
    {
        if (_miscellaneousDeviceCategoryNode == null)
        {
            _miscellaneousDeviceCategoryNode = new MiscellaneousDeviceCategoryNode();
            base.UnderlyingModel.InsertRootNode(0, _miscellaneousDeviceCategoryNode);
        }
        return _miscellaneousDeviceCategoryNode;
    }

    /// <summary>
    ///清空树模型：UnderlyingModel.ClearRootNodes()清空根节点。
    /// </summary>
    public void Refill(bool bFilterNewestVersions, bool bDisplayOutdated, bool bGroupByCategory)
    {
        // The first selected object in the primary project, if any, is the context handed to
        // catalogue and category factories. It stays null when there is no project or nothing is
        // selected.
        IMetaObjectStub mos = null;
        IProject project = APEnvironment.Engine.Projects.PrimaryProject;
        if (project != null)
        {
            var nodes = project.SelectedSVNodes;
            if (nodes?.Length > 0)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nodes[0].ProjectHandle, nodes[0].ObjectGuid);
            }
        }
        // The root nodes and all lookup dictionaries are cleared together. Otherwise the
        // Get-or-create helpers would return group nodes that are no longer in the tree.
        UnderlyingModel.ClearRootNodes();
        _deviceTypeNodes.Clear();
        _deviceNodez.Clear();
        _deviceSubCategoryNodes.Clear();
        _deviceFamilyNodes.Clear();
        // Cleared because the root node it referred to was just removed; the next request creates
        // a fresh one.
        _miscellaneousDeviceCategoryNode = null;
        LList<DevicePlusSource> llDevices = new LList<DevicePlusSource>();
        if (_source != null)
        {
            IDeviceCollection devices;
            if (_context == null)
            {
                devices = APEnvironment.DeviceRepository.GetAllDevices(_source);
            }
            else
            {
                devices = APEnvironment.DeviceRepository.GetAllDevices(_context, _source);
            }
            Debug.Assert(devices != null);
            foreach (IDeviceDescription device in devices)
            {
                llDevices.Add(new DevicePlusSource(device, _source));
            }
        }
        else if (_bExcludeShadowedDevices)
        {
            IDeviceCollection devices;
            if (_context == null)
            {
                devices = APEnvironment.DeviceRepository.GetAllDevices();
            }
            else
            {
                devices = APEnvironment.DeviceRepository.GetAllDevices(_context);
            }
            Debug.Assert(devices != null);
            foreach (IDeviceDescription device in devices)
            {
                llDevices.Add(new DevicePlusSource(device, null));
            }
        }
        else
        {

            IRepositorySourceCollection sources = APEnvironment.DeviceRepository.Sources;
            Debug.Assert(sources != null);
            // Each enabled source contributes its own entries, so a device installed in two
            // sources appears twice, once with each source.
            foreach (IRepositorySource source in sources)
            {
                //Do not include disabled sources (e.g. ElreVia.LogPlc.fenvavel or CANopen_Safety_User_repository.fenvavel) 
                if (!(source is IRepositorySource2 && !(source as IRepositorySource2).Enabled))
                {
                    IDeviceCollection devices;
                    if (_context == null)
                    {
                        devices = APEnvironment.DeviceRepository.GetAllDevices(source);
                    }
                    else
                    {
                        devices = APEnvironment.DeviceRepository.GetAllDevices(_context, source);
                    }
                    Debug.Assert(devices != null);
                    foreach (IDeviceDescription device in devices)
                    {
                        llDevices.Add(new DevicePlusSource(device, source));
                    }
                }
            }
        }

        LList<DevicePlusSource> llInstalledDevices = new LList<DevicePlusSource>();
        foreach (DevicePlusSource devPlusSource in llDevices)
        {
            // device in list of allowed devices (used by device dialog)?
            if (_alAllowOnlyDevices != null && _alAllowOnlyDevices.Length > 0)
            {
                bool bSkip = true;
                foreach (IDeviceIdentification device in _alAllowOnlyDevices)
                {
                    if (device as IModuleIdentification == null || (devPlusSource.Device.DeviceIdentification is IModuleIdentification && (device as IModuleIdentification).ModuleId == (devPlusSource.Device.DeviceIdentification as IModuleIdentification).ModuleId))
                    {
                        if ((string.Compare(device.Id, devPlusSource.Device.DeviceIdentification.Id, StringComparison.InvariantCultureIgnoreCase) == 0) && (device.Type == devPlusSource.Device.DeviceIdentification.Type))
                        {
                            if (device.Version == string.Empty || string.Compare(device.Version, devPlusSource.Device.DeviceIdentification.Version, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                bSkip = false;
                            }
                        }
                    }
                }
                if (bSkip)
                    continue;
            }
            // Any exception thrown by a factory, filter or property access drops just this device
            // and lets the loop continue with the next one.
            try
            {
                bool bExclusiveMatch = false;
                if (_factories.Any())
                {
                    bool bSkip = false;
                    foreach (IDeviceCatalogueFactory factory in _factories)
                    {
                        if (factory is IDeviceCatalogueFactory2)
                        {
                            // Each factory sets bSkip through the out argument. The loop stops at the
                            // first factory reporting an exclusive match.
                            bExclusiveMatch = (factory as IDeviceCatalogueFactory2).Match(mos, devPlusSource.Device, devPlusSource.Source, out bSkip, _addDeviceContext);
                        }
                        else
                        {
                            bExclusiveMatch = factory.Match(mos, devPlusSource.Device, devPlusSource.Source, out bSkip);
                        }

                        if (bExclusiveMatch)
                            break;
                    }
                    // The skip decision comes from the last factory called: either the one
                    // reporting the exclusive match or the final one in the list.
                    if (bSkip)
                    {
                        continue;
                    }
                }
                // An exclusive factory match lets the device through regardless of _versionMatch.
                // Here Id and Type are compared case-sensitively, unlike the allow-list check
                // above.
                if (!bExclusiveMatch && _versionMatch != null)
                {
                    if (_versionMatch is IModuleIdentification)
                    {
                        if (!(devPlusSource.Device.DeviceIdentification is IModuleIdentification))
                        {
                            continue;
                        }
                        var devId = devPlusSource.Device.DeviceIdentification as IModuleIdentification;
                        if (devId == null || devId.Id != _versionMatch.Id || devId.Type != _versionMatch.Type || devId.ModuleId != (_versionMatch as IModuleIdentification).ModuleId)
                            continue;
                    }
                    else
                    {
                        if (!(devPlusSource.Device.DeviceIdentification.Id == _versionMatch.Id && devPlusSource.Device.DeviceIdentification.Type == _versionMatch.Type))
                            continue;
                    }
                }

                //check if device is outdated
                var devPDesc = devPlusSource.Device as DeviceDescriptionBase;
                // Outdated descriptions appear only on request; hidden versions are dropped only
                // while newest-version filtering is on.
                if (devPDesc?.DevDescInvalid == true && !bDisplayOutdated)
                    continue;

                if (devPDesc?.HideVersion == true && bFilterNewestVersions)
                    continue;

                if (devPlusSource.Device.HideInCatalogue)
                    continue;

                // The vendor comparison is exact and case-sensitive.
                if (_stVendor != null && devPlusSource.Device.DeviceInfo.Vendor != _stVendor)
                    continue;

                if (_filter != null)
                {
                    if (!_filter.Match(devPlusSource.Device))
                        continue;
                }
                //använd söktext för att filtrera bort rader som har söktext i Name,Vendor eller Version eller Description 
                if (!string.IsNullOrEmpty(_stSearchText))
                {
                    // The search checks Name, Description, Vendor and Version in that order as
                    // case-insensitive substrings. The first hit ends the check, and the device is
                    // dropped only if none of the four contains the text.
                    int nIndex = -1;
                    if ((devPlusSource != null) && (devPlusSource.Device?.DeviceInfo?.Name != null))
                    {
                        nIndex = devPlusSource.Device.DeviceInfo.Name.IndexOf(_stSearchText, StringComparison.OrdinalIgnoreCase);
                    }
                    if ((nIndex < 0) && (devPlusSource != null) && (devPlusSource.Device?.DeviceInfo?.Description != null))
                    {
                        nIndex = devPlusSource.Device.DeviceInfo.Description.IndexOf(_stSearchText, StringComparison.OrdinalIgnoreCase);
                    }
                    if ((nIndex < 0) && (devPlusSource != null) && (devPlusSource.Device?.DeviceInfo?.Vendor != null))
                    {
                        nIndex = devPlusSource.Device.DeviceInfo.Vendor.IndexOf(_stSearchText, StringComparison.OrdinalIgnoreCase);
                    }
                    if ((nIndex < 0) && (devPlusSource != null) && (devPlusSource.Device?.DeviceIdentification?.Version != null))
                    {
                        nIndex = devPlusSource.Device.DeviceIdentification.Version.IndexOf(_stSearchText, StringComparison.OrdinalIgnoreCase);
                    }

                    if (nIndex < 0)
                        continue;
                }

                //search is Ok - add device to list
                llInstalledDevices.Add(devPlusSource);
            }
            catch
            {
            }
        }
        // Runs after all per-device filters, so the newest version is chosen only from devices
        // that passed them.
        if (bFilterNewestVersions)
        {
            FilterNewestVersions(llInstalledDevices);
        }
        // Nodes are created only after filtering is complete. Sort then orders every level of the
        // finished tree at once.
        foreach (DevicePlusSource devPlusSource in llInstalledDevices)
        {
            AddDeviceNodes(mos, devPlusSource.Device, devPlusSource.Source, bGroupByCategory);
        }
        Sort();
    }

    private static void FilterNewestVersions(LList<DevicePlusSource> list)
    {
        LDictionary<string, DevicePlusSource> dict = new LDictionary<string, DevicePlusSource>();
        foreach (DevicePlusSource devPlusSource in list)
        {
            Version version = DeviceIdentification.ParseVersion(devPlusSource.Device.DeviceIdentification.Version);
            // Unparsable versions are keyed with the version text included, so each such entry is
            // kept and never competes with parsed versions.
            if (version == null)
            {
                dict[GetStringRepresentation(devPlusSource.Device.DeviceIdentification, true)] = devPlusSource;
            }
            else
            {
                string key = GetStringRepresentation(devPlusSource.Device.DeviceIdentification, false);
                DevicePlusSource dps;
                dict.TryGetValue(key, out dps);
                // A later entry with an equal version does not replace the first one kept.
                if (dps == null || version > dps.Version)
                {
                    dict[key] = devPlusSource;
                }
            }
        }
        list.Clear();
        list.AddRange(dict.Values);
    }

    /// <summary>
    /// Builds a dictionary key from Type, Id and, for modules, ModuleId, optionally followed by
    /// Version. Example: Type 5, Id "X1" without version gives "Type=5;DeviceId=X1".
    /// </summary>
    private static string GetStringRepresentation(IDeviceIdentification deviceId, bool bIncludeVersion)
    {
        if (deviceId is IModuleIdentification)
        {
            if (bIncludeVersion)
            {
                return $"Type={deviceId.Type};DeviceId={deviceId.Id};ModuleId={((IModuleIdentification)deviceId).ModuleId};Version={deviceId.Version}";
            }
            else
            {
                return $"Type={deviceId.Type};DeviceId={deviceId.Id};ModuleId={((IModuleIdentification)deviceId).ModuleId}";
            }
        }
        else
        {
            if (bIncludeVersion)
            {
                return $"Type={deviceId.Type};DeviceId={deviceId.Id};Version={deviceId.Version}";
            }
            else
            {
                return $"Type={deviceId.Type};DeviceId={deviceId.Id}";
            }
        }
    }

    
    /// <summary>
    /// 排序根节点：将所有根节点作为父节点，进行排序，参数true表示递归。
    /// </summary>
    public void Sort()
    {
        // Uses the shared comparer for every level of the tree.
        base.Sort(null, true, COMPARER);
    }

    /// <summary>
    /// Creates the nodes for a device only the first time its identification is seen; later calls
    /// return the existing nodes. The result is null only when the identification cannot be found,
    /// and an empty array when every category was skipped.
    /// </summary>
    public DeviceDescriptionNode[] AddDeviceNodes(IMetaObjectStub mos, IDeviceDescription device, IRepositorySource source,
                                                  bool bGroupByCategory)
    {
        if (device == null)
            throw new ArgumentNullException(nameof(device));
        if (!_deviceNodez.ContainsKey(device.DeviceIdentification))
        {
            // The entry is registered before the nodes are built. Even if every placement is
            // skipped, the device counts as handled.
            _deviceNodez[device.DeviceIdentification] = new LList<DeviceDescriptionNode>();

            // Keeps a device from appearing twice under the same group node, for example when two
            // families or categories resolve to the same node.
            LList<AbstractDeviceGroupNode> createdGroupNodes = new LList<AbstractDeviceGroupNode>();
            if (!bGroupByCategory)
            {
                DeviceDescriptionNode node = new DeviceDescriptionNode(null, device, source);
                UnderlyingModel.AddRootNode(node);
                _deviceNodez[device.DeviceIdentification].Add(node);
            }
            else
            {
                // Family grouping applies only with the vendor-specific structure and at least one
                // declared family; otherwise the code falls back to categories.
                bool bValidDeviceFamily = _bVendorSpecificStructure;
                if (bValidDeviceFamily)
                {
                    string[] stringArray = device.DeviceInfo.Families;
                    Debug.Assert(stringArray != null);
                    if (stringArray.Length == 0)
                    {
                        bValidDeviceFamily = false;
                    }
                    else
                    {
                        foreach (string stDeviceFamily in stringArray)
                        {
                            AbstractDeviceGroupNode groupNode = GetOrCreateDeviceFamilyNode(stDeviceFamily);
                            // An unknown family yields a null group node. The subcategory tree is
                            // then built from the root, and without subcategories the device
                            // becomes a root node.
                            if (groupNode == null && device.DeviceInfo as DeviceInfo != null && (device.DeviceInfo as DeviceInfo).SubTypeCagegories.Count > 0)
                            {
                                AbstractDeviceGroupNode subcategoryNode = CreateSubCategoryTree(groupNode, device.DeviceInfo as DeviceInfo, null);
                                if (subcategoryNode != null)
                                {
                                    groupNode = subcategoryNode;
                                }
                            }
                            if ((!createdGroupNodes.Contains(groupNode)))
                            {
                                DeviceDescriptionNode node = new DeviceDescriptionNode(groupNode, device, source);
                                createdGroupNodes.Add(groupNode);
                                _deviceNodez[device.DeviceIdentification].Add(node);
                                if (groupNode != null)
                                {
                                    groupNode.AddChildNode(node);
                                    RaiseInserted(new TreeTableModelEventArgs(groupNode, groupNode.GetIndex(node), node));
                                }
                                else
                                {
                                    UnderlyingModel.AddRootNode(node);
                                }
                            }
                        }
                    }
                }
                if (!bValidDeviceFamily)
                {
                    // A device with no categories is looked up as category -1. If the repository
                    // has no such category, it lands in the miscellaneous node.
                    int[] categories = device.DeviceInfo.Categories;
                    Debug.Assert(categories != null);
                    if (categories.Length == 0)
                    {
                        categories = new int[] { -1 };
                    }
                    foreach (int nDeviceCategory in categories)
                    {
                        bool bSkip = false;
                        AbstractDeviceGroupNode groupNode = GetOrCreateDeviceCategoryNode(mos, nDeviceCategory, out bSkip);
                        // A skipped category means a category filter factory hid it for the
                        // selected object, so no node is created there.
                        if (!bSkip)
                        {
                            Debug.Assert(groupNode != null);
                            if ((!createdGroupNodes.Contains(groupNode)))
                            {
                                // Subcategories nest below the category node, and the device is
                                // attached to the deepest subcategory node that was built.
                                if (device.DeviceInfo as DeviceInfo != null && (device.DeviceInfo as DeviceInfo).SubTypeCagegories.Count > 0)
                                {
                                    AbstractDeviceGroupNode subcategoryNode = CreateSubCategoryTree(groupNode, device.DeviceInfo as DeviceInfo, null);
                                    if (subcategoryNode != null)
                                    {
                                        groupNode = subcategoryNode;
                                    }
                                }
                                DeviceDescriptionNode node = new DeviceDescriptionNode(groupNode, device, source);
                                groupNode.AddChildNode(node);
                                createdGroupNodes.Add(groupNode);
                                _deviceNodez[device.DeviceIdentification].Add(node);
                                // The inserted event carries the parent and the child's index read
                                // after insertion.
                                RaiseInserted(new TreeTableModelEventArgs(groupNode, groupNode.GetIndex(node), node));
                            }
                        }
                    }
                }
            }
        }
        return GetDeviceNodes(device.DeviceIdentification);
    }
    //create parent nodes (if not exist) according to device subtypecategories
    //and create node for device
    //a device can be seen in mutiple places in the tree, depending of sub type categories
    //but gets only created one time under a group node
    //if device is sub categorized under multiple paths it will be added in both paths
    internal AbstractDeviceGroupNode CreateSubCategoryTree(AbstractDeviceGroupNode parentNode, DeviceInfo devInfo, string stSubTypeCategory, string stSubTypePath = "")
    {
        AbstractDeviceGroupNode groupNode = null;
        foreach (ISubTypeCategory subtypecategory in devInfo.SubTypeCagegories)
        {
            if (subtypecategory.ParentSubTypeCategory == stSubTypeCategory && subtypecategory.SubTypeCategory != null)
            {
                string subCatId = subtypecategory.SubTypeCategory;
                string subCatDesc = devInfo.Strings.GetString(subtypecategory.SubCategory as StringRef);

                if (!string.IsNullOrEmpty(stSubTypePath))
                {
                    stSubTypePath += "_";
                }
                stSubTypePath += subCatId;
                groupNode = GetOrCreateSubCategoryNodeNode(parentNode, subCatDesc);
                // search for subsubtypecategorys
                AbstractDeviceGroupNode subsubgroupNode = CreateSubCategoryTree(groupNode, devInfo, subCatId, stSubTypePath);
                if (subsubgroupNode != null)
                    groupNode = subsubgroupNode;
            }
        }
        return groupNode;
    }

    /// <summary>
    /// Tries an exact dictionary lookup first. If that fails, it scans the keys: with Version "*"
    /// it looks for the highest version of the same Type, Id and ModuleId, and otherwise it looks
    /// for a key equal by Equals. Returns a copy of the node list, or null.
    /// </summary>
    public DeviceDescriptionNode[] GetDeviceNodes(IDeviceIdentification device)
    {
        LList<DeviceDescriptionNode> nodes;
        _deviceNodez.TryGetValue(device, out nodes);
        if (nodes == null)
        {
            try
            {
                if (device.Version == "*")
                {
                    IDeviceIdentification matchedDevice = null;
                    Version matchedVersion = null;
                    // Id and ModuleId are compared case-insensitively. A side without a module
                    // identification matches any ModuleId.
                    foreach (var kvp in _deviceNodez)
                    {
                        IDeviceIdentification dev = kvp.Key;
                        if (dev.Type == device.Type && string.Compare(dev.Id, device.Id, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            if ((device as IModuleIdentification) == null
                                || (dev as IModuleIdentification) == null
                                || string.Compare((device as IModuleIdentification).ModuleId, (dev as IModuleIdentification).ModuleId, StringComparison.InvariantCultureIgnoreCase) == 0)
                            {
                                Version curVerVersion;
                                if (Version.TryParse(dev.Version, out curVerVersion))
                                {
                                    if (matchedVersion == null || matchedVersion < curVerVersion)
                                    {
                                        matchedVersion = curVerVersion;
                                        _deviceNodez.TryGetValue(dev, out nodes);
                                    }
                                }
                                else if (matchedDevice == null || matchedDevice.Version.CompareTo(dev.Version) < 0)
                                {
                                    matchedDevice = dev;
                                    _deviceNodez.TryGetValue(dev, out nodes);
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (var kvp in _deviceNodez)
                    {
                        IDeviceIdentification dev = kvp.Key;
                        if (dev.Equals(device))
                        {
                            _deviceNodez.TryGetValue(dev, out nodes);
                        }
                    }
                }
            }
            catch
            {
            }
        }
        if (nodes != null)
        {
            // A copy is returned, so callers can change the tree while iterating, as
            // RemoveDeviceNodes does.
            DeviceDescriptionNode[] result = new DeviceDescriptionNode[nodes.Count];
            nodes.CopyTo(result);
            return result;
        }
        return null;
    }

    /// <summary>
    /// A null category returns the miscellaneous node, which may itself be null. Otherwise the
    /// defined-category nodes are searched first, then subcategory nodes by the category's Key;
    /// family nodes are not searched.
    /// </summary>
    public AbstractDeviceGroupNode GetDeviceCategoryNode(IDeviceCategory deviceCategory)
    {
        if (deviceCategory != null)
        {
            AbstractDeviceGroupNode node;
            if (_deviceTypeNodes.TryGetValue(deviceCategory, out node))
            {
                return node;
            }
            if (deviceCategory is SubCategoryCategory && _deviceSubCategoryNodes.TryGetValue(((deviceCategory as SubCategoryCategory).Key), out node))
            {
                return node;
            }
            return null;
        }
        return _miscellaneousDeviceCategoryNode;
    }

    /// <summary>
    /// Removes every node showing the device and prunes group nodes left empty, then removes the
    /// dictionary entry for the identification passed in.
    /// </summary>
    public void RemoveDeviceNodes(IDeviceIdentification device)
    {
        DeviceDescriptionNode[] nodes = GetDeviceNodes(device);
        if (nodes == null)
        {
            return;
        }
        foreach (DeviceDescriptionNode node in nodes)
        {
            if (node.Parent == null)
            {
                UnderlyingModel.RemoveRootNode(node);
            }
            else
            {
                AbstractDeviceGroupNode groupNode = node.ParentNode;
                // The index is read before removal because the removed event needs the position
                // the node occupied.
                int idx = groupNode.GetIndex(node);
                groupNode.RemoveChildNode(node);
                RaiseRemoved(new TreeTableModelEventArgs(groupNode, idx, node));
                RemoveGroupNodeIfEmpty(groupNode);
            }
        }
        _deviceNodez.Remove(device);
    }

    /// <summary>
    /// Recursively removes an empty group node and then any ancestors it leaves empty. It also
    /// drops the node from its lookup dictionary so that a later Get-or-create builds a new one.
    /// </summary>
    private void RemoveGroupNodeIfEmpty(AbstractDeviceGroupNode node)
    {
        if (node.HasChildren)
        {
            return;
        }
        // The miscellaneous node is always a root node; clearing the field lets
        // GetOrCreateMiscellaneousDeviceCategoryNode recreate it later.
        if (node is MiscellaneousDeviceCategoryNode)
        {
            Debug.Assert(node == _miscellaneousDeviceCategoryNode);
            _miscellaneousDeviceCategoryNode = null;
            UnderlyingModel.RemoveRootNode(node);
            return;
        }
        Debug.Assert((node.Parent == null) || (node.Parent is AbstractDeviceGroupNode));
        AbstractDeviceGroupNode parent = node.Parent as AbstractDeviceGroupNode;
        if (parent == null)
        {
            UnderlyingModel.RemoveRootNode(node);
        }
        else
        {
            int idx = parent.GetIndex(node);
            parent.RemoveChildNode(node);
            RaiseRemoved(new TreeTableModelEventArgs(parent, idx, node));
            // The parent is checked only after this child is gone, so pruning moves upward one
            // level at a time.
            RemoveGroupNodeIfEmpty(parent);
        }
        if (node is DeviceFamilyNode)
        {
            _deviceFamilyNodes.Remove(((DeviceFamilyNode)node).DeviceFamily);
        }
        else if (node is DefinedDeviceCategoryNode)
        {
            _deviceTypeNodes.Remove(((DefinedDeviceCategoryNode)node).DeviceCategory);
        }
        else if (node is SubCategoryNode)
        {
            // A subcategory node is removed from the cache by the key read back from its category.
            string stKey = ((node as SubCategoryNode)?.DeviceCategory as SubCategoryCategory)?.Key;
            if (!string.IsNullOrEmpty(stKey))
            {
                _deviceSubCategoryNodes.Remove(stKey);
            }
        }
        else
        {
            Debug.Fail("Unhandled group node " + node.GetType().FullName);
        }
    }

    /// <summary>
    /// Null when the model covers all sources rather than one.
    /// </summary>
    public IRepositorySource Source
    {
        get
        {
            return _source;
        }
    }

    public bool ExcludeShadowedDevices
    {
        get
        {
            return _bExcludeShadowedDevices;
        }
    }

    public string Vendor
    {
        get
        {
            return _stVendor;
        }
    }

    public IDeviceCatalogueFilter Filter
    {
        get
        {
            return _filter;
        }
    }

    public string SearchText
    {
        get
        {
            return _stSearchText;
        }
        // Only the renderers see the new value at once; rows are filtered by it only on the next
        // Refill.
        set
        {
            _stSearchText = value;
        }
    }

    public bool VendorSpecificStructure
    {
        get
        {
            return _bVendorSpecificStructure;
        }
    }

    /// <summary>
    /// Resolves a numeric category through the repository. Parents are resolved through the Guid
    /// overload, so they are created before the child is attached. A skipped ancestor skips this
    /// category too. An unknown category yields the miscellaneous node.
    /// </summary>
    private AbstractDeviceGroupNode GetOrCreateDeviceCategoryNode(IMetaObjectStub mos, int nDeviceCategory, out bool bSkip)
    {
        IDeviceCategory deviceCategory = APEnvironment.DeviceRepository.GetDeviceCategory(nDeviceCategory);
        bSkip = false;
        if (deviceCategory != null)
        {
            if (!_deviceTypeNodes.ContainsKey(deviceCategory))
            {
                AbstractDeviceGroupNode parent = (deviceCategory.ParentDeviceCategory != Guid.Empty) ? GetOrCreateDeviceCategoryNode(mos, deviceCategory.ParentDeviceCategory, out bSkip) : null;
                if (bSkip)
                {
                    return null;
                }
                AbstractDeviceGroupNode groupNode = new DefinedDeviceCategoryNode(parent, deviceCategory);
                if (parent != null)
                {
                    parent.AddChildNode(groupNode);
                    RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(groupNode), groupNode));
                }
                else
                {
                    UnderlyingModel.AddRootNode(groupNode);
                }
                _deviceTypeNodes[deviceCategory] = groupNode;
            }
            return _deviceTypeNodes[deviceCategory];
        }
        return GetOrCreateMiscellaneousDeviceCategoryNode();
    }

    /// <summary>
    /// With a selected object, category filter factories may hide this category and, through the
    /// recursion, every category below it. Otherwise this works like the numeric overload, keyed by
    /// Guid.
    /// </summary>
    private AbstractDeviceGroupNode GetOrCreateDeviceCategoryNode(IMetaObjectStub mos, Guid typeGuid, out bool bSkip)
    {
        bSkip = false;
        if (_categoryfactories.Any() && mos != null)
        {
            foreach (IDeviceCategoryFilterFactory factory in _categoryfactories)
            {
                // When no factory matches, bSkip keeps the out value of the last factory called.
                // That value reaches the caller unless a parent lookup overwrites it.
                if (factory.Match(mos, typeGuid, out bSkip, _addDeviceContext))
                {
                    bSkip = true;
                    return null;
                }
            }

        }
        IDeviceCategory deviceCategory = APEnvironment.DeviceRepository.GetDeviceCategory(typeGuid);
        if (deviceCategory != null)
        {
            if (!_deviceTypeNodes.ContainsKey(deviceCategory))
            {
                AbstractDeviceGroupNode parent = (deviceCategory.ParentDeviceCategory != Guid.Empty) ? GetOrCreateDeviceCategoryNode(mos, deviceCategory.ParentDeviceCategory, out bSkip) : null;
                if (bSkip)
                {
                    return null;
                }
                AbstractDeviceGroupNode groupNode = new DefinedDeviceCategoryNode(parent, deviceCategory);
                if (parent != null)
                {
                    parent.AddChildNode(groupNode);
                    RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(groupNode), groupNode));
                }
                else
                {
                    UnderlyingModel.AddRootNode(groupNode);
                }
                _deviceTypeNodes[deviceCategory] = groupNode;
            }
            return _deviceTypeNodes[deviceCategory];
        }
        return GetOrCreateMiscellaneousDeviceCategoryNode();
    }

    /// <summary>
    /// Builds the family chain from the topmost parent down and caches each node by family. It
    /// returns null for a family the repository does not know.
    /// </summary>
    private AbstractDeviceGroupNode GetOrCreateDeviceFamilyNode(string stDeviceFamily)
    {
        IDeviceFamily deviceFamily = APEnvironment.DeviceRepository.GetDeviceFamily(stDeviceFamily);
        if (deviceFamily != null)
        {
            if (!_deviceFamilyNodes.ContainsKey(deviceFamily))
            {
                AbstractDeviceGroupNode parent = (deviceFamily.ParentFamily != null) ? GetOrCreateDeviceFamilyNode(deviceFamily.ParentFamily) : null;
                AbstractDeviceGroupNode groupNode = new DeviceFamilyNode(parent, deviceFamily);
                if (parent != null)
                {
                    parent.AddChildNode(groupNode);
                    RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(groupNode), groupNode));
                }
                else
                {
                    UnderlyingModel.AddRootNode(groupNode);
                }
                _deviceFamilyNodes[deviceFamily] = groupNode;
            }
            return _deviceFamilyNodes[deviceFamily];
        }
        return null;
    }

    //only hierarchy not real objects in DeviceRepository has to be made unique here
    private AbstractDeviceGroupNode GetOrCreateSubCategoryNodeNode(AbstractDeviceGroupNode parentNode, string stSubCategory)
    {
        // The lowercased description alone is the key at the root or when the parent has no
        // category.
        string stKey = stSubCategory.ToLowerInvariant();
        if (parentNode != null && parentNode.DeviceCategory != null)
        {
            // devicecategory is somewhere in the middle, not the root node
            if (parentNode is SubCategoryNode)
            {
                stKey = parentNode.DeviceCategory.Name + "_" + stKey;
            }
            else
            {
                stKey = (parentNode.DeviceCategory.Category).ToString() + "_" + stKey;
            }
        }
        if (!_deviceSubCategoryNodes.ContainsKey(stKey))
        {
            AbstractDeviceGroupNode groupNode = new SubCategoryNode(parentNode, stKey, stSubCategory);
            if (parentNode != null)
            {
                parentNode.AddChildNode(groupNode);
                RaiseInserted(new TreeTableModelEventArgs(parentNode, parentNode.GetIndex(groupNode), groupNode));
            }
            else
            {
                UnderlyingModel.AddRootNode(groupNode);
            }
            _deviceSubCategoryNodes[stKey] = groupNode;
        }
        return _deviceSubCategoryNodes[stKey];
    }

    #endregion
}
