/*
 * Builds the rows of a two-level package table: one root row per package Id, optionally with one
 * child row per installed or scheduled version. Refill groups the engine's installed packages by
 * Id and counts the groups whose newest version has an update. It then merges scheduled
 * installations, as DelayedPackageInstallationInfo objects read from the pending package file's
 * manifest, marks scheduled removals, and builds a PackageNode per group, which creates its
 * PackageVersionNode children. Each node picks its icon and tooltip through the shared UpdateState
 * helper, and a PackageNode fetches its license state asynchronously and raises a model change
 * when the state arrives. The two renderers draw delayed nodes in italics, and
 * PackageModelComparer orders rows by the chosen column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.PackageManagement;
using PELTELOR.ElreVia.PackageManagementUI.Properties;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.PackageManagementUI
{
    /// <summary>
    /// Table model whose content is rebuilt as a whole by Refill; the column set is fixed in the
    /// constructor, and NumberOfAvailableUpdates and HasChildNodes only hold meaningful values
    /// after a Refill.
    /// </summary>
    internal class PackageModel:AbstractTreeTableModel
    {
        /// <summary>
        /// Set by Refill; it counts Id groups, not individual versions.
        /// </summary>
        int _numberOfAvailableUpdates;

        internal PackageModel()
        {
            // Five columns, in the order the nodes' GetValue switches expect: index 0 name, 1
            // version, 2 installation date, 3 update info, 4 license info. Only the name column
            // uses the icon-and-label renderer; the others share the text renderer.
            UnderlyingModel.AddColumn(Resources.Name, HorizontalAlignment.Left, PackageNameTTVRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Resources.Version, HorizontalAlignment.Left, PackageTTVRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Resources.InstallationDate, HorizontalAlignment.Left, PackageTTVRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Resources.UpdateInfo, HorizontalAlignment.Left, PackageTTVRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Resources.LicenseInfo, HorizontalAlignment.Left, PackageTTVRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
        }

        /// <summary>
        /// Discards all root nodes and rebuilds them from the installed packages and the scheduled
        /// installation contexts, then sorts them by nSortByColumn as interpreted by
        /// PackageNode.Compare and PackageVersionNode.Compare. bDisplayVersions forces version
        /// child rows for every group; without it a group gets children only when it has more than
        /// one entry and at least one of them has a scheduled action.
        /// </summary>
        internal void Refill(int nSortByColumn, bool bDisplayVersions)
        {
            UnderlyingModel.ClearRootNodes();
            // Reset first, since the counter is only ever incremented below; a null package array
            // leaves it at zero.
            _numberOfAvailableUpdates = 0;

            // Groups every visible installed version under its package Id; scheduled installations
            // are appended to the same lists further down.
            IDictionary<Guid, List<IPackageInstallationInfo>> dicPackages = new Dictionary<Guid, List<IPackageInstallationInfo>>();

            IPackageInstallationInfo[] packages = APEnvironment.PackageEngine.GetInstalledPackages();
            if(packages != null)
            {
                foreach(IPackageInstallationInfo package in packages)
                {
                    // Packages that implement IPackageInstallationInfo3 and ask to be hidden are
                    // left out entirely, so they neither form rows nor count as updates; packages
                    // without that interface are always shown.
                    if(!(package is IPackageInstallationInfo3)
                        || !((IPackageInstallationInfo3) package).HideInUI)
                    {
                        Guid id = package.Id;

                        List<IPackageInstallationInfo> lstPackages;
                        // On a miss TryGetValue leaves lstPackages null, which the check below
                        // relies on to start a new group.
                        dicPackages.TryGetValue(id, out lstPackages);
                        if(lstPackages == null)
                        {
                            lstPackages = new List<IPackageInstallationInfo>();
                            dicPackages[id] = lstPackages;
                        }

                        lstPackages.Add(package);
                    }
                }

                // The update count is taken here, before scheduled installations are merged in, so
                // only installed versions decide it.
                foreach(List<IPackageInstallationInfo> lstPackages in dicPackages.Values)
                {
                    IPackageInstallationInfo newestPackage = null;
                    foreach(IPackageInstallationInfo package in lstPackages)
                    {
                        // The strict comparison keeps the first of equal versions: with 1.0, 2.0
                        // and 2.0 in that order, the first 2.0 wins.
                        if(newestPackage == null
                            || package.Version > newestPackage.Version)
                        {
                            newestPackage = package;
                        }
                    }

                    // Only packages exposing IPackageInstallationInfo2 carry update info; a group
                    // whose newest version lacks that interface is not counted.
                    IPackageInstallationInfo2 newestPackage2 = newestPackage as IPackageInstallationInfo2;
                    if(newestPackage2 != null
                        && newestPackage2.UpdateInfo.UpdateType != UpdateType.None)
                    {
                        ++_numberOfAvailableUpdates;
                    }
                }
            }

            // Value true marks a scheduled removal, false a scheduled installation. Keys are the
            // package objects themselves, so a lookup only hits for the same instance that was put
            // into a group.
            Dictionary<IPackageInstallationInfo, bool> dicDelayedPackages =
                new Dictionary<IPackageInstallationInfo, bool>();

            // Scheduled actions come from a separate manager; a null result just means no entry
            // gets a delayed marker.
            IDelayedInstallationContexts delayedInstallationContexts =
                APEnvironment.DelayedPackageInstallationManager.LoadContextsForDelayedInstallation();
            if(delayedInstallationContexts != null)
            {
                foreach(IDelayedInstallationContext context in delayedInstallationContexts.Contexts)
                {
                    // Installation contexts become new entries, either in the existing group of
                    // their Id or in a new group when that Id isn't installed yet, so a pending
                    // version appears next to installed ones.
                    if(context.Installation)
                    {
                        DelayedPackageInstallationInfo packageInfo =
                            DelayedPackageInstallationInfo.CreateFrom(context);
                        System.Diagnostics.Debug.Assert(
                            packageInfo != null,
                            "DelayedPackageInstallationInfo could not be created.");
                        // When no manifest can be read, the Debug assertion fires in debug builds;
                        // in release builds the context is skipped and produces no row.
                        if(packageInfo == null)
                        {
                            continue;
                        }

                        List<IPackageInstallationInfo> lstPackages;
                        if(!dicPackages.TryGetValue(packageInfo.Id, out lstPackages))
                        {
                            lstPackages = new List<IPackageInstallationInfo>();
                            dicPackages.Add(packageInfo.Id, lstPackages);
                        }
                        lstPackages.Add(packageInfo);
                        // Each DelayedPackageInstallationInfo is a newly created object, so this
                        // Add cannot hit a duplicate key.
                        dicDelayedPackages.Add(packageInfo, false);
                    }
                    else
                    {
                        // Removal contexts only mark an existing entry, matched on Id and exact
                        // Version; a removal for an unknown Id or for a version not in the group
                        // is ignored. If several entries match, only the first one is marked.
                        List<IPackageInstallationInfo> lstPackages;
                        if(dicPackages.TryGetValue(context.Id, out lstPackages))
                        {
                            IPackageInstallationInfo package = lstPackages.FirstOrDefault(
                                p => p.Id == context.Id && p.Version == context.Version);
                            if(package != null)
                            {
                                // Add throws if two removal contexts match the same package
                                // object.
                                dicDelayedPackages.Add(package, true);
                            }
                        }
                    }
                }
            }

            // Records whether any root has children; exposed afterwards through HasChildNodes.
            bool bHasChildNodes = false;
            foreach(var kvp in dicPackages)
            {
                PackageNode node = new PackageNode(kvp.Value, bDisplayVersions, this, dicDelayedPackages);
                if(node.HasChildren)
                {
                    bHasChildNodes = true;
                }
                UnderlyingModel.AddRootNode(node);
            }
            HasChildNodes = bHasChildNodes;

            // Sorting runs once, after all roots are added, with the column-aware comparer.
            UnderlyingModel.Sort(null, true, new PackageModelComparer(nSortByColumn));
        }

        /// <summary>
        /// Number of visible package Ids whose newest installed version reports an update type
        /// other than None, as of the last Refill.
        /// </summary>
        internal int NumberOfAvailableUpdates
        {
            get
            {
                return _numberOfAvailableUpdates;
            }
        }

        internal bool HasChildNodes { get; private set; }
    }

    /// <summary>
    /// Dispatches to the node-specific Compare when both nodes are of the same kind; any mixed or
    /// unknown pair compares equal, so a root is never ordered against a version row.
    /// </summary>
    internal sealed class PackageModelComparer:IComparer
    {
        private readonly int _nSortByColumn;

        internal PackageModelComparer(int nSortByColumn)
        {
            _nSortByColumn = nSortByColumn;
        }

        public int Compare(object x, object y)
        {
            if(x is PackageNode && y is PackageNode)
            {
                return ((PackageNode)x).Compare((PackageNode)y, _nSortByColumn);
            }
            if(x is PackageVersionNode && y is PackageVersionNode)
            {
                return ((PackageVersionNode)x).Compare((PackageVersionNode)y, _nSortByColumn);
            }
            return 0;
        }
    }

    /// <summary>
    /// Holds the icon and tooltip shared by both node kinds; UpdateState fills them, GetValue and
    /// GetToolTipText read them.
    /// </summary>
    internal abstract class PackageNodeBase
    {
        protected System.Drawing.Bitmap _bitmap;
        protected string _toolTip;

        /// <summary>
        /// Chooses the bitmap and tooltip for a state. A custom icon is scaled into a 16 by 16
        /// bitmap with bicubic interpolation and replaces the stock icon of whatever state is
        /// passed; without one, the state's stock icon is used. The tooltip always comes from the
        /// state. Callers pass no icon for the two delayed states, so those always show the add or
        /// remove stock icon. A state not listed here leaves both fields unchanged.
        /// </summary>
        protected void UpdateState(PackageState state, System.Drawing.Icon customIcon = null)
        {
            System.Drawing.Bitmap customBitmap = null;
            if(customIcon != null)
            {
                System.Drawing.Bitmap bitmapSource = System.Drawing.Bitmap.FromHicon(customIcon.Handle);

                customBitmap = new System.Drawing.Bitmap(16, 16);
                using(var g = System.Drawing.Graphics.FromImage(customBitmap))
                {
                    g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    g.DrawImage(bitmapSource, 0, 0, 16, 16);
                }
            }

            switch(state)
            {
                case PackageState.Package:
                    _bitmap = customBitmap ??
                        System.Drawing.Bitmap.FromHicon(Properties.Resources.Ico_PackageManager.Handle);
                    _toolTip = Properties.Resources.PackageState_Package;
                    break;

                case PackageState.StorePackage:
                    _bitmap = customBitmap ??
                        System.Drawing.Bitmap.FromHicon(Properties.Resources.Ico_PackageManager_Store.Handle);
                    _toolTip = Properties.Resources.PackageState_StorePackage;
                    break;

                case PackageState.StorePackageUpdate:
                    _bitmap = customBitmap ??
                        System.Drawing.Bitmap.FromHicon(Properties.Resources.Ico_PackageManager_Store_Update.Handle);
                    _toolTip = Properties.Resources.PackageState_StorePackageUpdate;
                    break;

                case PackageState.DelayedInstallation:
                    _bitmap = customBitmap ??
                        System.Drawing.Bitmap.FromHicon(Properties.Resources.AddSmall.Handle);
                    _toolTip = Properties.Resources.PackageState_DelayedInstallation;
                    break;

                case PackageState.DelayedUninstallation:
                    _bitmap = customBitmap ??
                        System.Drawing.Bitmap.FromHicon(Properties.Resources.RemoveSmall.Handle);
                    _toolTip = Properties.Resources.PackageState_DelayedUninstallation;
                    break;
            }
        }
    }

    /// <summary>
    /// Root row for one package Id. Its columns show the newest version of the group, its children
    /// (if any) list every entry of the group, and its license column is filled in asynchronously
    /// after construction.
    /// </summary>
    internal sealed class PackageNode:PackageNodeBase, ITreeTableNode2
    {
        private readonly PackageVersionNode[] _childNodes;
        private readonly Guid _packageId;
        private readonly Version _newestVersion;
        private readonly string _stName;
        private readonly DateTime _dtTimestamp;
        private readonly UpdateType _updateType;
        private readonly bool _isStorePackage;
        /// <summary>
        /// Text for the update column; stays empty unless the newest version is a store package
        /// with a free or commercial update.
        /// </summary>
        private readonly string _infoText = string.Empty;
        private readonly string _updateURL = string.Empty;
        private readonly string _updateInfo = string.Empty;
        private readonly string _updateVersion = string.Empty;
        private readonly string _skuNumber;
        private readonly AbstractTreeTableModel _model;
        /// <summary>
        /// Runs the license query started in the constructor and reports back through
        /// GetLicenseStateCompleted.
        /// </summary>
        private readonly AsyncOperationCallManager _asyncCallManager = new AsyncOperationCallManager();
        /// <summary>
        /// Raw license state as an int, compared against LicenseStates values in GetValue; set to
        /// LicenseSearching when the query starts.
        /// </summary>
        private int _licenseStatus;

        /// <summary>
        /// Builds the node from one group of entries; the newest version supplies Id, name, date,
        /// update data and icon. A null or empty list throws, and delayedPackages must not be null
        /// because it is read for every entry.
        /// </summary>
        internal PackageNode(List<IPackageInstallationInfo> packages, bool bDisplayVersions, AbstractTreeTableModel model, Dictionary<IPackageInstallationInfo, bool> delayedPackages)
        {
            if(packages == null)
            {
                throw new ArgumentNullException("packages");
            }
            if(packages.Count == 0)
            {
                throw new ArgumentException("packages is empty.");
            }

            _model = model;

            // Counts every entry of the group that has any scheduled action, installation or
            // removal alike, since ContainsKey ignores the stored value.
            int countDelayedUninstallation = 0;
            IPackageInstallationInfo newestPackage = null;
            foreach(IPackageInstallationInfo package in packages)
            {
                if(newestPackage == null
                    || package.Version > newestPackage.Version)
                {
                    newestPackage = package;
                }

                if(delayedPackages.ContainsKey(package))
                {
                    ++countDelayedUninstallation;
                }
            }

            System.Diagnostics.Debug.Assert(newestPackage != null);

            _newestVersion = newestPackage.Version;
            _packageId = newestPackage.Id;

            // Store packages get update text and an update-aware icon; other packages with
            // IPackageInstallationInfo2 get the plain icon; packages without the interface skip
            // update data and the license query. In each branch a scheduled action on the newest
            // entry overrides the icon and sets Delayed.
            IPackageInstallationInfo2 newestPackage2 = newestPackage as IPackageInstallationInfo2;
            if(newestPackage2 != null)
            {
                if(newestPackage2.StorePackage)
                {
                    switch(newestPackage2.UpdateInfo.UpdateType)
                    {
                        case UpdateType.Free:
                            _infoText = string.Format(Properties.Resources.FreeUpdateAvailable, newestPackage2.UpdateInfo.Version);
                            break;

                        case UpdateType.Commercial:
                            _infoText = string.Format(Properties.Resources.UpdateAvailable, newestPackage2.UpdateInfo.Version);
                            break;

                        default:
                            _infoText = string.Empty;
                            break;
                    }

                    bool delayedUninstallation;
                    // A hit here can only be a scheduled removal, because pending installations
                    // are DelayedPackageInstallationInfo objects, which do not implement
                    // IPackageInstallationInfo2 and so take the last branch.
                    if(delayedPackages.TryGetValue(newestPackage, out delayedUninstallation))
                    {
                        this.Delayed = true;
                        this.UpdateState(delayedUninstallation
                            ? PackageState.DelayedUninstallation
                            : PackageState.DelayedInstallation);
                    }
                    else if(newestPackage2.UpdateInfo.UpdateType == UpdateType.None)
                    {
                        this.UpdateState(PackageState.StorePackage, newestPackage.Icon);
                    }
                    else
                    {
                        this.UpdateState(PackageState.StorePackageUpdate, newestPackage.Icon);
                    }
                }
                else
                {
                    bool delayedUninstallation;
                    if(delayedPackages.TryGetValue(newestPackage, out delayedUninstallation))
                    {
                        this.Delayed = true;
                        this.UpdateState(delayedUninstallation
                            ? PackageState.DelayedUninstallation
                            : PackageState.DelayedInstallation);
                    }
                    else
                    {
                        this.UpdateState(PackageState.Package, newestPackage.Icon);
                    }
                    _infoText = string.Empty;
                }

                // Copied for store and non-store packages alike; the SKU number stays empty when
                // there is no store info.
                _updateType = newestPackage2.UpdateInfo.UpdateType;
                _updateURL = newestPackage2.UpdateInfo.UpdateURL;
                _updateInfo = newestPackage2.UpdateInfo.Info;
                _updateVersion = newestPackage2.UpdateInfo.Version;
                _isStorePackage = newestPackage2.StorePackage;
                _skuNumber = string.Empty;
                if (newestPackage2.StoreInfo != null)
                    _skuNumber = newestPackage2.StoreInfo.SKUNumber;

                // The query starts only after every other field is set; until
                // GetLicenseStateCompleted stores the result, the license column shows the
                // searching text.
                _licenseStatus = (int)LicenseStates.LicenseSearching;
                _asyncCallManager.GetLicenseStateCompleted += GetLicenseStateCompleted;
                _asyncCallManager.GetLicenseStateAsync(newestPackage2);
            }
            else
            {
                // A pending installation that is the newest entry always lands here, so its node
                // shows the add icon and keeps empty update fields and no license query.
                bool delayedUninstallation;
                if(delayedPackages.TryGetValue(newestPackage, out delayedUninstallation))
                {
                    this.Delayed = true;
                    this.UpdateState(delayedUninstallation
                        ? PackageState.DelayedUninstallation
                        : PackageState.DelayedInstallation);
                }
                else
                {
                    this.UpdateState(PackageState.Package, newestPackage.Icon);
                }
                _infoText = string.Empty;
            }

            // Name and date come from the newest entry, so when that entry is a pending
            // installation the date shown is the moment its info object was created.
            _stName = newestPackage.Name.LocalizedString;
            _dtTimestamp = newestPackage.Timestamp;

            // Example: with bDisplayVersions false, a group of 1.0 and 2.0 where 1.0 is scheduled
            // for removal gets two children; a single entry scheduled for removal gets none,
            // because its root already shows the marker. Children are created in the group's list
            // order.
            if(bDisplayVersions
                || (packages.Count > 1
                && countDelayedUninstallation > 0))
            {
                _childNodes = new PackageVersionNode[packages.Count];
                for(int i = 0; i < packages.Count; ++i)
                {
                    _childNodes[i] = new PackageVersionNode(this, packages[i], delayedPackages);
                }
            }
            else
            {
                // An empty array rather than null keeps ChildCount, HasChildren and GetIndex
                // working without null checks.
                _childNodes = new PackageVersionNode[0]; 
            }
        }

        internal Guid PackageId
        {
            get
            {
                return _packageId;
            }
        }

        internal string Name
        {
            get
            {
                return _stName;
            }
        }

        internal string SKUNumber
        {
            get
            {
                return _skuNumber;
            }
        }

        internal Version NewestVersion
        {
            get
            {
                return _newestVersion;
            }
        }

        internal UpdateType UpdateType
        {
            get
            {
                return _updateType;
            }
        }

        internal bool IsStorePackage
        {
            get
            {
                return _isStorePackage;
            }
        }

        internal string UpdateURL
        {
            get
            {
                return _updateURL;
            }
        }

        internal string UpdateInfo
        {
            get
            {
                return _updateInfo;
            }
        }

        internal string UpdateVersion
        {
            get
            {
                return _updateVersion;
            }
        }

        /// <summary>
        /// Set in the constructor only when the newest entry has a scheduled action; both renderers
        /// use it to draw the row in italics.
        /// </summary>
        internal bool Delayed { get; }

        public int ChildCount
        {
            get
            {
                return _childNodes.Length;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _childNodes[nIndex];
        }

        /// <summary>
        /// Searches the child array with Array.IndexOf; returns -1 for a node that is not one of
        /// this node's children.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            var nodes = _childNodes;
            return Array.IndexOf(nodes, node);
        }

        /// <summary>
        /// Column values by index, matching the model's column order; any index outside 0 to 4
        /// throws.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch(nColumnIndex)
            {
                case 0:
                    return new IconLabelTreeTableViewCellData(_bitmap, _stName);

                case 1:
                    return _newestVersion.ToString();

                case 2:
                    return _dtTimestamp.ToShortDateString();

                case 3:
                    return _infoText;

                // While the asynchronous query runs this returns the searching text; a state not
                // listed here shows nothing.
                case 4:
                    switch (_licenseStatus)
                    {
                        case (int)LicenseStates.LicenseSearching: 
                                return Properties.Resources.LicenseInfoSearching;
                        case (int)LicenseStates.LicenseInformationNotAvailable:
                                return Properties.Resources.LicenseInfoNotAvailable;
                        case (int)LicenseStates.LicenseNotRequired:
                                return Properties.Resources.LicenseNotRequired;
                        case (int)LicenseStates.LicenseViaLicenseProviderAddOn:
                                return Properties.Resources.LicensedViaLicenseProviderAddOn;
                        case (int)LicenseStates.LicenseActive:
                                return Properties.Resources.LicenseActive;
                        case (int)LicenseStates.LicenseInactive:
                                return Properties.Resources.LicenseInactive;
                        case (int)LicenseStates.LicenseMissing:
                                return Properties.Resources.LicenseMissing;
                        case (int)LicenseStates.AlternativeLicenseCheckResult:
                                {
                                   // For an alternative check the text comes from LicenseInfoCache
                                   // by package Id, falling back to the not-required text when the
                                   // cache returns null or empty.
                                   string altLicenseText = LicenseInfoCache.Instance().GetAlternativeLicenseText(_packageId);
                                   if (string.IsNullOrEmpty(altLicenseText))
                                       return Properties.Resources.LicenseNotRequired;
                                   return altLicenseText;
                                }
                        default:
                                return string.Empty;
                    }
                 default:
                     throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                return _childNodes.Length != 0;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Root nodes have no parent, which GetLicenseStateCompleted relies on when it computes the
        /// row.
        /// </summary>
        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        /// <summary>
        /// Swaps in place, so later GetChild and GetIndex calls see the new order.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            PackageVersionNode node = _childNodes[nIndex1];
            _childNodes[nIndex1] = _childNodes[nIndex2];
            _childNodes[nIndex2] = node;
        }

        /// <summary>
        /// Same tooltip for every column: the state text chosen by UpdateState.
        /// </summary>
        public string GetToolTipText(int nColumnIndex)
        {
            return _toolTip;
        }

        /// <summary>
        /// Index 0 compares names ignoring case, index 1 compares installation timestamps, and
        /// every other index falls back to the name.
        /// </summary>
        internal int Compare(PackageNode other, int nSortByColumn)
        {
            switch(nSortByColumn)
            {
                case 0:
                    return string.Compare(_stName, other._stName, true);

                case 1:
                    return _dtTimestamp.CompareTo(other._dtTimestamp);

                default:
                    return string.Compare(_stName, other._stName, true);
            }
        }

        /// <summary>
        /// Completion handler of the license query: stores the state, raises a change on the model
        /// so the license cell is redrawn, and unsubscribes so later completions no longer reach
        /// this node. The event args are expected to be LicenseStateAsyncCompletedEventArgs.
        /// </summary>
        void GetLicenseStateCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            LicenseStateAsyncCompletedEventArgs args = e as LicenseStateAsyncCompletedEventArgs;
            _licenseStatus = args.Result;

            if(_model != null)
            {
                // Parent is always null for a PackageNode, so row is 0 here.
                int row = this.Parent != null
                    ? this.Parent.GetIndex(this)
                    : 0;
                _model.RaiseChanged(new TreeTableModelEventArgs(this, row, this));
            }

            if (_asyncCallManager != null)
                _asyncCallManager.GetLicenseStateCompleted -= GetLicenseStateCompleted;
        }
    }

    /// <summary>
    /// Leaf row for one entry of a group, either an installed version or a pending installation; it
    /// takes its displayed name from the parent node.
    /// </summary>
    internal sealed class PackageVersionNode:PackageNodeBase, ITreeTableNode2
    {
        private readonly PackageNode _parentNode;
        private readonly Version _version;
        private readonly DateTime _dtTimestamp;

        internal PackageVersionNode(PackageNode parentNode, IPackageInstallationInfo package, Dictionary<IPackageInstallationInfo, bool> delayedPackages)
        {
            if(package == null)
            {
                throw new ArgumentNullException("package");
            }

            _parentNode = parentNode;

            bool delayedUninstallation;
            // Unlike the root, a child looks up its own entry, so each version row shows its own
            // scheduled action with the add or remove stock icon.
            if(delayedPackages.TryGetValue(package, out delayedUninstallation))
            {
                this.Delayed = true;
                this.UpdateState(delayedUninstallation
                    ? PackageState.DelayedUninstallation
                    : PackageState.DelayedInstallation);
            }
            else
            {
                // Store entries get the store icon but never the update icon; update state is
                // shown only on the root.
                IPackageInstallationInfo2 package2 = package as IPackageInstallationInfo2;
                if(package2 != null && package2.StorePackage)
                {
                    this.UpdateState(PackageState.StorePackage, package.Icon);
                }
                else
                {
                    this.UpdateState(PackageState.Package, package.Icon);
                }
            }

            _version = package.Version;
            _dtTimestamp = package.Timestamp;
        }

        internal Version Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// Set when this particular entry has a scheduled action.
        /// </summary>
        internal bool Delayed { get; }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Leaf node, so every child index is out of range.
        /// </summary>
        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Shows the parent's name with this entry's own icon, version and date; update and license
        /// columns stay empty.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch(nColumnIndex)
            {
                case 0:
                    return new IconLabelTreeTableViewCellData(_bitmap, _parentNode.Name);

                case 1:
                    return _version.ToString();

                case 2:
                    return _dtTimestamp.ToShortDateString();

                case 3:
                    return string.Empty;

                case 4:
                    return string.Empty;

                default:
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parentNode;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This node is read-only.");
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new ArgumentOutOfRangeException("nIndex1");
        }

        public string GetToolTipText(int nColumnIndex)
        {
            return _toolTip;
        }

        /// <summary>
        /// Within one group all names are equal, so index 0 and every unknown index order by
        /// version, and index 1 orders by timestamp.
        /// </summary>
        internal int Compare(PackageVersionNode other, int nSortByColumn)
        {
            switch(nSortByColumn)
            {
                case 0:
                    return _version.CompareTo(other._version);

                case 1:
                    return _dtTimestamp.CompareTo(other._dtTimestamp);

                default:
                    return _version.CompareTo(other._version);
            }
        }
    }

    /// <summary>
    /// Presents a scheduled installation as an installation entry so it can join a package group:
    /// descriptive fields come from the pending package's manifest, Id and Version from the
    /// scheduling context, and Timestamp is the moment the object is created.
    /// </summary>
    internal sealed class DelayedPackageInstallationInfo : IPackageInstallationInfo
    {
        private DelayedPackageInstallationInfo(IPackageManifest manifest, IDelayedInstallationContext context)
        {
            this.Name = manifest.Name;
            this.Vendor = manifest.Vendor;
            this.Copyright = manifest.Copyright;
            this.Description = manifest.Description;
            this.Icon = manifest.Icon;
            this.RequiredInstallerVersion = manifest.RequiredInstallerVersion;

            this.Id = context.Id;
            this.Version = context.Version;
            this.Timestamp = DateTime.Now;
        }

        /// <summary>
        /// Returns null when no manifest can be obtained, which Refill treats as a context to skip.
        /// </summary>
        internal static DelayedPackageInstallationInfo CreateFrom(IDelayedInstallationContext context)
        {
            IPackageManifest manifest = GetManifest(context);
            if(manifest == null)
            {
                return null;
            }

            return new DelayedPackageInstallationInfo(manifest, context);
        }

        /// <summary>
        /// Reads the manifest of a scheduled package. A path ending in .package, matched
        /// case-sensitively, is opened as a compressed package; any other path is read as an
        /// extracted package, which only IPackageEngine13 supports, so without that interface the
        /// result is null.
        /// </summary>
        private static IPackageManifest GetManifest(IDelayedInstallationContext context)
        {
            IPackageEngine13 engine13 = APEnvironment.PackageEngine as IPackageEngine13;

            IPackageManifest manifest = null;

            if(context.PackagePath.EndsWith(".package"))
            {
                // The stream is disposed when this block ends, so the manifest is fully built
                // inside it.
                using(AuthFileStream stream = AuthFile.OpenRead(context.PackagePath))
                {
                    if(engine13 != null)
                    {
                        manifest = engine13.LoadManifestFromCompressedPackage(stream, false);
                    }
                    else
                    {
#pragma warning disable 612
                        // Without IPackageEngine13 the engine must implement IPackageEngine10,
                        // otherwise this cast throws; the whole package is loaded only to copy the
                        // fields the outer constructor reads.
                        IPackageEngine10 engine = (IPackageEngine10) APEnvironment.PackageEngine;
                        IPackage package = engine.LoadCompressedPackageForInspection(stream);
#pragma warning restore 612

                        manifest = new LocalPackageManifest
                        {
                            Id = context.Id,
                            Version = package.Version,
                            Name = package.Name,
                            Vendor = package.Vendor,
                            Copyright = package.Copyright,
                            Description =  package.Description,
                            Icon = package.Icon,
                            RequiredInstallerVersion = package.RequiredInstallerVersion
                        };
                    }
                }
            }
            else if(engine13 != null)
            {
                manifest = engine13.LoadManifestFromExtractedPackage(context.PackagePath);
            }

            return manifest;
        }

        public Guid Id { get; }

        public Version Version { get; }

        public ILocalizedString Name { get; }

        public ILocalizedString Vendor { get; }

        public ILocalizedString Copyright { get; }

        public ILocalizedString Description { get; }

        public Icon Icon { get; }

        public Version RequiredInstallerVersion { get; }

        public DateTime Timestamp { get; }

        /// <summary>
        /// Minimal manifest for the older engine path; only the members filled in GetManifest carry
        /// data, and the rest keep their default values.
        /// </summary>
        private class LocalPackageManifest : IPackageManifest
        {
            public Guid Id { get; set; }
            public Version Version { get; set; }
            public string Id2 { get; set; }
            public Version RequiredInstallerVersion { get; set; }
            public Icon Icon { get; set; }
            public ILocalizedString Name { get; set; }
            public ILocalizedString Vendor { get; set; }
            public ILocalizedString Copyright { get; set; }
            public ILocalizedString Description { get; set; }
            public ICollection<IReferenceInformation> References { get; set; }
            public bool ProhibitUninstallation { get; set; }
            public bool Is64BitCompatible { get; set; }
        }
    }

    /// <summary>
    /// Renderer for the name column: draws icon and label, always asks for a tooltip, and uses
    /// italics for delayed root and version nodes.
    /// </summary>
    internal sealed class PackageNameTTVRenderer:IconLabelTreeTableViewRenderer, ITreeTableViewRenderer2
    {
        internal static readonly PackageNameTTVRenderer Singleton = new PackageNameTTVRenderer();

        public PackageNameTTVRenderer()
            : base(false)
        {
        }

        public bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }

        /// <summary>
        /// Maps the view node back to its model node; a delayed node of either kind gets italics,
        /// all others keep the base style.
        /// </summary>
        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode modelNode = node.View.GetModelNode(node);

            PackageNode packageNode = modelNode as PackageNode;
            if(packageNode != null
                && packageNode.Delayed)
            {
                return System.Drawing.FontStyle.Italic;
            }

            PackageVersionNode versionNode = modelNode as PackageVersionNode;
            if(versionNode != null
                && versionNode.Delayed)
            {
                return System.Drawing.FontStyle.Italic;
            }

            return base.GetFontStyle(node, nColumnIndex);
        }
    }

    /// <summary>
    /// Text renderer for the other four columns with the same italic rule as the name column, so a
    /// delayed row is italic across its whole width.
    /// </summary>
    internal sealed class PackageTTVRenderer:LabelTreeTableViewRenderer
    {
        internal static readonly PackageTTVRenderer Singleton = new PackageTTVRenderer();

        public PackageTTVRenderer()
            : base(false)
        {
        }

        protected override System.Drawing.FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            ITreeTableNode modelNode = node.View.GetModelNode(node);

            PackageNode packageNode = modelNode as PackageNode;
            if(packageNode != null
                && packageNode.Delayed)
            {
                return System.Drawing.FontStyle.Italic;
            }

            PackageVersionNode versionNode = modelNode as PackageVersionNode;
            if(versionNode != null
                && versionNode.Delayed)
            {
                return System.Drawing.FontStyle.Italic;
            }

            return base.GetFontStyle(node, nColumnIndex);
        }
    }
}
