/*
 * Builds the tree-table model behind the wizard's device catalogue. A sentinel folder with an
 * empty name is never listed itself, and its children are the roots the model exposes. Folders and
 * devices share one base node that keeps an ordered child list and a parent link; the link is set
 * when a folder adds a child. Column 0 hands the node itself to the coloured symbol renderer,
 * which shows its name and icon. Column 1 holds the vendor, which only device nodes supply. A
 * device node shows the first of its sorted versions.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    /// <summary>The device catalogue of the wizard: folders of devices below a sentinel folder, one column (name) drawn by the coloured symbol renderer and one of the vendor.</summary>
    internal class StandardWizardTreeTableModel : ITreeTableModel
    {
        /// <summary>
        /// Every folder and device added below this node becomes a root, so GetRootCount and
        /// GetRoot just delegate to it.
        /// </summary>
        public StandardWizardTreeTableNodeFolder Sentinel { get; } = new StandardWizardTreeTableNodeFolder(string.Empty);

        ITreeTableNode ITreeTableModel.Sentinel => Sentinel;
        public int ColumnCount => 2;
        public string GetColumnName(int nColumnIndex) => nColumnIndex == 0 ? "Name" : "Vendor";
        /// <summary>
        /// Column 0 gets the node object (see GetValue), so its renderer can read Name and Icon.
        /// Column 1 gets a plain label of the vendor string.
        /// </summary>
        public ITreeTableViewRenderer GetRenderer(int nColumnIndex) => nColumnIndex == 0 ? ColoredSymbolDeviceRenderer.Singleton : (ITreeTableViewRenderer)LabelTreeTableViewRenderer.NormalString;
        public int GetRootCount() => Sentinel.ChildCount;
        public ITreeTableNode GetRoot(int nIndex) => Sentinel.GetChild(nIndex);
        public event TreeTableModelEventHandler StructureChanged;
        public event TreeTableModelEventHandler NodesChanged;
        /// <summary>
        /// Insertions and removals both go out through StructureChanged, so listeners treat them
        /// alike. With no subscriber, nothing is raised.
        /// </summary>
        public void RaiseInserted(TreeTableModelEventArgs e) => StructureChanged?.Invoke(this, e);
        public void RaiseRemoved(TreeTableModelEventArgs e) => StructureChanged?.Invoke(this, e);
    }

    /// <summary>The common part of the catalogue's folders and devices: the parent and the children.</summary>
    internal abstract class StandardWizardTreeTableNode : ITreeTableNode
    {
        /// <summary>
        /// Kept in insertion order. GetChild and GetIndex use positions in this list directly.
        /// </summary>
        protected readonly List<StandardWizardTreeTableNode> _children = new List<StandardWizardTreeTableNode>();

        public abstract string Name { get; }
        public abstract Icon Icon { get; }
        public ITreeTableNode Parent { get; private set; }
        public int ChildCount => _children.Count;
        public bool HasChildren => _children.Count > 0;
        public ITreeTableNode GetChild(int nIndex) => _children[nIndex];
        /// <summary>
        /// Gives -1 for a node that is not a child here, including one of another node type, since
        /// the cast then yields null.
        /// </summary>
        public int GetIndex(ITreeTableNode node) => _children.IndexOf(node as StandardWizardTreeTableNode);
        /// <summary>
        /// Column 0 returns the node itself, for the symbol renderer. Other columns are null unless
        /// a subclass overrides this.
        /// </summary>
        public virtual object GetValue(int nColumnIndex) => nColumnIndex == 0 ? this : null;
        public bool IsEditable(int nColumnIndex) => false;
        public void SetValue(int nColumnIndex, object value) { }

        /// <summary>
        /// Both indices must be in range, or the list throws. Parent links need no change because
        /// both nodes stay below this folder. The swap raises no model event.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            StandardWizardTreeTableNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        /// <summary>
        /// The parent link is set before appending, so Parent is correct as soon as the node is in
        /// the list. New children always go to the end.
        /// </summary>
        protected void AddChild(StandardWizardTreeTableNode node)
        {
            node.Parent = this;
            _children.Add(node);
        }

        public override string ToString() => Name;
    }

    /// <summary>A folder of the catalogue (controllers, drives, or a sub-category of them).</summary>
    internal class StandardWizardTreeTableNodeFolder : StandardWizardTreeTableNode
    {
        private readonly string _stName;

        public StandardWizardTreeTableNodeFolder(string stName)
        {
            _stName = stName;
        }

        public override string Name => _stName;
        /// <summary>
        /// Folders have no icon, so the symbol renderer gets null for them.
        /// </summary>
        public override Icon Icon => null;

        public void AddFolderChildNode(StandardWizardTreeTableNodeFolder folder) => AddChild(folder);

        public void AddDeviceChildNode(StandardWizardTreeTableNodeDevice device) => AddChild(device);

        /// <summary>The sub-folder of that name directly below this one; null where there is none.</summary>
        public StandardWizardTreeTableNodeFolder FindSubFolder(string stName) => _children.OfType<StandardWizardTreeTableNodeFolder>().FirstOrDefault(f => f.Name == stName);
    }

    /// <summary>A device of the catalogue with all its versions; it shows the preferred (first sorted) version.</summary>
    internal class StandardWizardTreeTableNodeDevice : StandardWizardTreeTableNode
    {
        public StandardWizardTreeTableNodeDevice(DeviceDescriptionEntry entry)
        {
            DeviceDescriptionEntry = entry;
        }

        public DeviceDescriptionEntry DeviceDescriptionEntry { get; }

        /// <summary>
        /// This is the first entry of the sorted versions, or null when there are none. In that
        /// case Name is empty and Icon and vendor are null.
        /// </summary>
        public IDeviceDescription DeviceDescription => DeviceDescriptionEntry.SortedVersions.Count > 0 ? DeviceDescriptionEntry.SortedVersions[0].DeviceDescription : null;

        public override string Name => DeviceDescription?.DeviceInfo.Name ?? string.Empty;
        public override Icon Icon => DeviceDescription?.DeviceInfo.Icon;
        /// <summary>
        /// The object cast gives both branches of the conditional one type. A device without
        /// versions shows an empty vendor cell.
        /// </summary>
        public override object GetValue(int nColumnIndex) => nColumnIndex == 0 ? this : (object)DeviceDescription?.DeviceInfo.Vendor;
    }
}
