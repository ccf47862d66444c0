/*
 * Builds the rows of a tree table in which each row is an installed package that owns missing
 * types, with a check box to add it to the profile, its name and a choice of its installed
 * versions. Refill takes the missing-type records, collects the distinct installed versions for
 * each owning package id, and adds one leaf AddOnNode per package as a root node. Each node reads
 * and writes its cells through the column index constants. After an edit to the check box or the
 * version cell, the node calls back into its owning model, which raises a change event for that
 * row.
 */
using PELTELOR.ElreVia.Controls.Controls;
using _3S.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
    internal class AddOnModel : AbstractTreeTableModel
    {
        /// <summary>
        /// The column indices must match the order of the AddColumn calls in the constructor,
        /// because GetValue, SetValue and IsEditable on AddOnNode switch on these constants.
        /// </summary>
        internal const int COLIDX_AddToProfile = 0;
        internal const int COLIDX_AddOnName = 1;
        internal const int COLIDX_VERSION = 2;           

        /// <summary>
        /// The columns are added in index order: check box (0), package name (1), version choice
        /// (2).
        /// </summary>
        internal AddOnModel()
        {
            base.UnderlyingModel.AddColumn("Add To Profile", HorizontalAlignment.Left, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, true);
            base.UnderlyingModel.AddColumn("AddOn", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            base.UnderlyingModel.AddColumn("Version", HorizontalAlignment.Left, GenericCellTreeTableViewRenderer.Generic, GenericCellTreeTableViewEditor.Silent, true);
        }

        /// <summary>
        /// First pass: map each distinct non-empty owning package id to the distinct versions of
        /// the installed packages with that id. Second pass: replace the root nodes with one node
        /// per map entry.
        /// </summary>
        internal void Refill(IEnumerable<MissingTypeInformation2> missingTypes)
        {
            var dict = new Dictionary<Guid, List<Version>>();
            foreach (MissingTypeInformation2 mti in missingTypes)
            {
                // Records with an empty package id are skipped, because they have no owning
                // package. A repeated id is looked up only once, the first time it is seen.
                if (mti.OwningPackageId != Guid.Empty && !dict.ContainsKey(mti.OwningPackageId))
                    dict[mti.OwningPackageId] = 
                        (from p in Common.InstalledPackages.Value
                        where p.Id == mti.OwningPackageId
                        select p.Version).Distinct().ToList();
            }

            // The old rows are cleared first, so each call replaces the table rather than adding
            // to it.
            base.UnderlyingModel.ClearRootNodes();
            foreach (KeyValuePair<Guid, List<Version>> kvp in dict)
            {
                // Takes the last installed entry with this id for the name and the preselected
                // version. For example, if the installed entries are 1.0, 2.0, 1.0, the version
                // list is [1.0, 2.0], the last entry is 1.0, and Selection becomes 0.
                var package = Common.InstalledPackages.Value.Last(p => p.Id == kvp.Key);
                var node = new AddOnNode(package.Name.LocalizedString, package.Id, kvp.Value, this);
                int ixVer = kvp.Value.IndexOf(package.Version);
                // Selection falls back to the first version if the chosen package's version is not
                // found in the list.
                node.Selection = ixVer < 0 ? 0 : ixVer;
                base.UnderlyingModel.AddRootNode(node);
            }
        }

        /// <summary>
        /// Yields one PlugInName for each cached version of every cached plug-in that the current
        /// profile marks as an extension. Plug-ins that are not extensions add nothing.
        /// </summary>
        private IEnumerable<PlugInName> GetExtensionPlugIns()
        {
            LList<PlugInName> plugInNames = new LList<PlugInName>();
            foreach (Guid guid in ComponentManager.Singleton.PlugInCache.GetPlugInsFast())
            {
                IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(guid);
                if (APEnvironment.Profile.IsExtension(guid))
                {
                    foreach (Version version in versions)
                    {
                        PlugInName name = new PlugInName(guid, version);
                        plugInNames.Add(name);
                    }
                }
            }
            return plugInNames;
        }

        /// <summary>
        /// The event names the sentinel as parent and gives the node's index among the root nodes,
        /// so the view can find the row that changed.
        /// </summary>
        internal void RaiseChanged(ITreeTableNode node)
        {
            this.RaiseChanged(new TreeTableModelEventArgs(
                base.Sentinel,
                base.Sentinel.GetIndex(node),
                node));
        }
    }

    /// <summary>
    /// A leaf row of AddOnModel. It has no children or parent, and it keeps the add flag, the
    /// display name, the package id, the version list and the selected index into that list.
    /// </summary>
    internal class AddOnNode : ITreeTableNode
    {      
        private AddOnModel _model;

        internal bool AddToProfile { get; private set; }

        internal string AddOnName { get; private set; }

        internal Guid PackageId { get; private set; }

        internal IList<Version> Versions { get; private set; }

        internal int Selection { get; set; }

        /// <summary>
        /// AddToProfile starts as true, so each package is checked by default. A null model throws,
        /// because SetValue must call back into the model.
        /// </summary>
        internal AddOnNode(string stAddOnName, Guid packageId, IList<Version> versions, AddOnModel model)
        {
            this.AddOnName = stAddOnName;
            this.Versions = versions;
            if (model == null)
                throw new ArgumentNullException("model");
            _model = model;
            this.PackageId = packageId;
            this.AddToProfile = true;
        }
        #region ITreeTableNode Members

        public int ChildCount
        {
            get { return 0; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// The version cell gets cell data holding the selected index and a new list of the
        /// versions. Unknown column indices yield null.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case AddOnModel.COLIDX_AddToProfile:
                    return this.AddToProfile;
                case AddOnModel.COLIDX_AddOnName:
                    return this.AddOnName;
                case AddOnModel.COLIDX_VERSION:
                    return new FixedChoiceCellTreeTableViewCellData(this.Selection, this.Versions.ToList());
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only the check box and the version columns can be edited. The name column is read-only
        /// in the view.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex == AddOnModel.COLIDX_AddToProfile || nColumnIndex == AddOnModel.COLIDX_VERSION)
                return true;
            return false;
        }

        /// <summary>
        /// Changes to the check box and the version cell raise a model change event so the row is
        /// redrawn. A name change raises none.
        /// </summary>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case AddOnModel.COLIDX_AddToProfile:
                    this.AddToProfile = (bool)value;
                    _model.RaiseChanged(this);
                    break;
                case AddOnModel.COLIDX_AddOnName:
                    this.AddOnName = value.ToString();
                    break;
                case AddOnModel.COLIDX_VERSION:                    
                    // The edited cell data supplies both the new index and the item list. The
                    // items are cast back to Version and copied into a new list.
                    var data = value as FixedChoiceCellTreeTableViewCellData;
                    this.Selection = data.Selection;
                    this.Versions = data.Items.Cast<Version>().ToList();
                    _model.RaiseChanged(this);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Left empty because a leaf node has no children to reorder.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {

        }

        #endregion
    }
}
