/*
 * Shows IO-Link device descriptions (IoddLeaflet) as a checkable tree with the levels root,
 * vendor, device family and device, then reports which device leaflets are checked. SetIodds
 * rebuilds the whole tree: AddTreeNodes groups the leaflets into sorted dictionaries, and the
 * icons and sorting are applied afterwards. Check marks are drawn as state images, not with the
 * built-in TreeView checkboxes. A click on a state image or the space key toggles a node through
 * CheckNode. OnNodeStateChanged then pushes the new value down to the node's descendants and
 * SetParentState recomputes every ancestor's image, marked fully, partly or not checked. Listeners
 * learn of each change through SelectedIoddsChanged.
 */
using Iodd.Repository;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Resources;
using Lanrovel.PackageManager.Utilities.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Lanrovel.PackageManager.Utilities.Gui
{
  [CLSCompliant(false)]
  public class TreeViewIoddDictionary : TreeView
  {
    protected const string FolderClosedIconKey = "FolderClosed";
    protected const string FolderOpenedIconKey = "FolderOpened";
    protected const string PackageIconKey = "Package";

    /// <summary>
    /// Set only while the base BeforeCollapse/BeforeExpand handlers run. A node click handled
    /// during that window clears the flag and is ignored.
    /// </summary>
    private bool treeAction;

    private IContainer components;
    private ImageList imageListCheckIcons;

    public TreeViewIoddDictionary()
    {
      InitializeComponent();

      ShowNodeToolTips = true;
      StateImageList = imageListCheckIcons;

      InitializeIcons();
    }

    /// <summary>
    /// A null list leaves only the empty root folder. In design mode the existing nodes are kept
    /// untouched.
    /// </summary>
    public void SetIodds(IList<IoddLeaflet> leafletList)
    {
      if (DesignMode)
      {
        return;
      }

      Nodes.Clear();
      var iddRootNode = new IoddTreeNode { Text = Resources.IoLinkDeviceDescriptions, StateImageIndex = 0, ImageKey = FolderClosedIconKey };
      Nodes.Add(iddRootNode);

      if (leafletList == null)
      {
        return;
      }

      // Icons are applied after all nodes exist, so UpdateTreeNodeIcons can reach every folder and
      // device node.
      AddTreeNodes(leafletList, iddRootNode);

      UpdateTreeNodeIcons();

      Sort();

      iddRootNode.Expand();
      iddRootNode.EnsureVisible();
    }

    /// <summary>
    /// Builds the tree in two passes. The first pass groups leaflets by vendor, then by localized
    /// device family, in sorted dictionaries. The second pass creates one node per group and per
    /// leaflet.
    /// </summary>
    private void AddTreeNodes(IList<IoddLeaflet> leafletList, IoddTreeNode rootNode)
    {
      var vendorList = new SortedDictionary<string, VendorData>();

      foreach (var leaflet in leafletList)
      {
        // The key joins name and id, so vendors order by name text first. For example, name "X"
        // with id 7 gives "X_7". Two ids sharing a name stay separate vendors.
        string vendorKey = leaflet.VendorName + "_" + leaflet.VendorId;
        if (!vendorList.ContainsKey(vendorKey))
        {
          vendorList.Add(vendorKey, new VendorData(leaflet.VendorId, leaflet.VendorName));
        }

        var vendorData = vendorList[vendorKey];

        string deviceFamilyKey = leaflet.GetDeviceFamily(CultureSettings.Language.TwoLetterISOLanguageName);
        if (!vendorData.DeviceFamilies.ContainsKey(deviceFamilyKey))
        {
          vendorData.DeviceFamilies.Add(deviceFamilyKey,
                                        new DeviceFamilyData(leaflet.GetDeviceFamily(CultureSettings.Language.TwoLetterISOLanguageName)));
        }

        var deviceFamilyData = vendorData.DeviceFamilies[deviceFamilyKey];

        // Duplicates are dropped: the first leaflet with the same vendor id, device id and
        // localized device name wins, so a later document version of that device is not shown.
        string id = leaflet.VendorId + "_" + leaflet.DeviceId + "_" + leaflet.GetDeviceName(CultureSettings.Language.TwoLetterISOLanguageName);
        if (!deviceFamilyData.IoddLeaflets.ContainsKey(id))
        {
          deviceFamilyData.IoddLeaflets.Add(id, leaflet);
        }
      }

      foreach (var vendorData in vendorList.Values)
      {
        var vendorNode = new IoddTreeNode(vendorData.VendorName ?? "") { ImageKey = FolderClosedIconKey, StateImageIndex = 0 };
        rootNode.Nodes.Add(vendorNode);

        foreach (var deviceFamilyData in vendorData.DeviceFamilies.Values)
        {
          var deviceFamilyNode = new IoddTreeNode(deviceFamilyData.DeviceFamily ?? "") { ImageKey = FolderClosedIconKey, StateImageIndex = 0 };
          vendorNode.Nodes.Add(deviceFamilyNode);

          foreach (var leaflet in deviceFamilyData.IoddLeaflets.Values)
          {
            // The label is the localized device name followed by the document version in
            // parentheses. Only these leaf nodes carry an IoddLeaflet.
            var node = new IoddTreeNode(leaflet.GetDeviceName(CultureSettings.Language.TwoLetterISOLanguageName) + " (" + leaflet.DocumentVersion + ")")
            {
              IoddLeaflet = leaflet,
              ImageKey = PackageIconKey,
              SelectedImageKey = PackageIconKey,
              StateImageIndex = 0
            };
            deviceFamilyNode.Nodes.Add(node);
          }
        }
      }
    }

    #region Properties

    [Browsable(false)]
    public ReadOnlyCollection<IoddLeaflet> SelectedIodds
    {
      // Walks every top-level node and collects, in tree order, each leaflet node under it for
      // which IsIoddNodeSelected returns true. Folder nodes never appear because GetAllNodes is
      // called without folders.
      get
      {
        var selectedIoddLeaflets = new List<IoddLeaflet>();

        foreach (IoddTreeNode vendorNode in Nodes)
        {
          foreach (var deviceFamilyNode in GetAllNodes(vendorNode, false))
          {
            var isSelected = IsIoddNodeSelected(deviceFamilyNode);
            if (isSelected.HasValue && isSelected.Value)
            {
              selectedIoddLeaflets.Add(deviceFamilyNode.IoddLeaflet);
            }
          }
        }

        return new ReadOnlyCollection<IoddLeaflet>(selectedIoddLeaflets);
      }
    }
    #endregion

    public static bool IsIoddNode(TreeNode node)
    {
      var package = node as IoddTreeNode;
      return (package != null) && (package.IoddLeaflet != null);
    }

    public static IoddLeaflet GetIoddLeaflet(TreeNode node)
    {
      var package = node as IoddTreeNode;
      return (package == null) ? null : package.IoddLeaflet;
    }

    #region Events

    public event EventHandler<EventArgs> SelectedIoddsChanged;

    #endregion

    #region Methods

    /// <summary>
    /// Sets the root and every folder to the open or closed icon to match its current expanded
    /// state. Device nodes are passed to FormatIoddNode, which subclasses can override.
    /// </summary>
    protected virtual void UpdateTreeNodeIcons()
    {
      if (RootNode != null)
      {
        if (RootNode.IsExpanded)
        {
          RootNode.ImageKey = RootNode.SelectedImageKey = FolderOpenedIconKey;
        }
        else
        {
          RootNode.ImageKey = RootNode.SelectedImageKey = FolderClosedIconKey;
        }
      }

      foreach (var node in GetAllNodes(RootNode, true))
      {
        if (IsIoddNode(node))
        {
          FormatIoddNode(node);
        }
        else
        {
          node.Update(node.IsExpanded ? FolderOpenedIconKey : FolderClosedIconKey);
        }
      }
    }

    protected virtual void FormatIoddNode(IoddTreeNode node)
    {
      var iodd = GetIoddLeaflet(node);
      if (iodd == null)
      {
        return;
      }
      node.Update(PackageIconKey);
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Creates the node ImageList on first use. Reusing a key throws ArgumentException, so each key
    /// may be registered only once.
    /// </summary>
    [Localizable(false)]
    protected void AddTreeNodeIcon(string key, Image image)
    {
      if (ImageList == null)
      {
        ImageList = new ImageList();
      }
      if (ImageList.Images.ContainsKey(key))
      {
        throw new ArgumentException("ImageList already contains key.");
      }
      ImageList.Images.Add(key, image);
    }

    protected void OnSelectedIoddsChanged()
    {
      SelectedIoddsChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// The three check images are added in the order unchecked, intermediate, checked, which fixes
    /// their state image indexes at 0, 1 and 2.
    /// </summary>
    private void InitializeIcons()
    {
      AddTreeNodeIcon(FolderClosedIconKey, TreeViewImages.ic_directory_closed_16x16);
      AddTreeNodeIcon(FolderOpenedIconKey, TreeViewImages.ic_directory_open_16x16);
      AddTreeNodeIcon(PackageIconKey, TreeViewImages.ic_package_16x16);

      imageListCheckIcons.Images.Add(Resources.CheckBoxUnchecked);
      imageListCheckIcons.Images.Add(Resources.CheckBoxIntermediate);
      imageListCheckIcons.Images.Add(Resources.CheckBoxChecked);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// A node that is not an IoddTreeNode, or is disabled, always shows the Disabled state image,
    /// whatever its Checked value.
    /// </summary>
    protected override void OnAfterCheck(TreeViewEventArgs e)
    {
      base.OnAfterCheck(e);

      var node = e.Node as IoddTreeNode;
      if ((node == null) || !node.Enabled)
      {
        e.Node.StateImageIndex = (int)IoddCheckBoxState.Disabled;
        return;
      }

      e.Node.StateImageIndex = e.Node.Checked ? (int)IoddCheckBoxState.Checked : (int)IoddCheckBoxState.Unchecked;
    }

    /// <summary>
    /// Only two clicks act: a right click on a label makes that node the selection, and any click
    /// on the state image toggles the node. Clicks elsewhere do nothing beyond the base handler.
    /// </summary>
    protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
    {
      base.OnNodeMouseClick(e);

      if (treeAction)
      {
        treeAction = false;
        return;
      }

      var info = HitTest(e.X, e.Y);

      if (info.Location == TreeViewHitTestLocations.Label && e.Button == MouseButtons.Right)
      {
        // Select the right clicked node
        SelectedNode = e.Node;
        return;
      }

      if (info.Location != TreeViewHitTestLocations.StateImage)
      {
        return;
      }
      CheckNode(e.Node);
    }

    protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
    {
      treeAction = true;
      base.OnBeforeCollapse(e);
      treeAction = false;
    }

    protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
    {
      treeAction = true;
      base.OnBeforeExpand(e);
      treeAction = false;
    }

    /// <summary>
    /// Device nodes keep the package icon. Only folder nodes switch to the opened folder image.
    /// </summary>
    protected override void OnAfterExpand(TreeViewEventArgs e)
    {
      base.OnAfterExpand(e);

      if (IsIoddNode(e.Node))
      {
        return;
      }

      e.Node.ImageKey = e.Node.SelectedImageKey = FolderOpenedIconKey;
    }

    protected override void OnAfterCollapse(TreeViewEventArgs e)
    {
      base.OnAfterCollapse(e);

      if (IsIoddNode(e.Node))
      {
        return;
      }

      e.Node.ImageKey = e.Node.SelectedImageKey = FolderClosedIconKey;
    }

    /// <summary>
    /// The space key toggles the selected node the same way a click on its state image does.
    /// </summary>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress(e);

      if (e.KeyChar == ' ')
      {
        var node = SelectedNode;
        CheckNode(node);
      }
    }

    /// <summary>
    /// Disabled nodes and nodes that are not IoddTreeNode are ignored. Otherwise the check is
    /// inverted and propagated through OnNodeStateChanged.
    /// </summary>
    private void CheckNode(TreeNode node)
    {
      var packageNode = node as IoddTreeNode;
      if ((packageNode == null) || !packageNode.Enabled)
      {
        return;
      }

      packageNode.Checked = !packageNode.Checked;

      OnNodeStateChanged(packageNode);
    }

    /// <summary>
    /// components owns imageListCheckIcons, so disposing it also releases the check images.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Check Mechanism

    /// <summary>
    /// Recomputes the parent's state image from all leaflet nodes beneath it, then repeats the same
    /// step for the grandparent and higher until it reaches the root. For example, 2 of 3 checked
    /// leaves gives Intermediate, 3 of 3 gives Checked and 0 of 3 gives Unchecked. A null result
    /// from IsIoddNodeSelected leaves that node out; if every node is left out, the image stays as
    /// it was.
    /// </summary>
    protected virtual void SetParentState(IoddTreeNode node)
    {
      if (node.Parent == null)
      {
        return;
      }

      bool isSelected = false;
      bool isNotSelected = false;

      foreach (var treeNode in GetAllNodes(node.Parent, false))
      {
        var isTreeNodeSelected = IsIoddNodeSelected(treeNode);
        if (isTreeNodeSelected.HasValue)
        {
          if (isTreeNodeSelected.Value)
          {
            isSelected = true;
          }
          else
          {
            isNotSelected = true;
          }
        }
      }

      if (isSelected && isNotSelected)
      {
        node.Parent.StateImageIndex = (int)IoddCheckBoxState.Intermediate;
      }
      else
      {
        if (isSelected)
        {
          node.Parent.StateImageIndex = (int)IoddCheckBoxState.Checked;
        }
        if (isNotSelected)
        {
          node.Parent.StateImageIndex = (int)IoddCheckBoxState.Unchecked;
        }
      }

      SetParentState((IoddTreeNode)node.Parent);
    }

    /// <summary>
    /// A disabled node only gets the Disabled image. Otherwise its Checked value is copied to every
    /// descendant, folders included; descendants that are themselves disabled keep their value
    /// because of the Checked setter. Ancestors are then updated and the change event fires.
    /// </summary>
    protected virtual void OnNodeStateChanged(IoddTreeNode node)
    {
      if (!node.Enabled)
      {
        node.StateImageIndex = (int)IoddCheckBoxState.Disabled;
        return;
      }

      foreach (var treeNode in GetAllNodes(node, true))
      {
        treeNode.Checked = node.Checked;
      }
      SetParentState(node);

      OnSelectedIoddsChanged();
    }
    #endregion

    #region Accessors

    /// <summary>
    /// The first top-level node, which SetIodds always creates as the folder holding all vendors.
    /// </summary>
    protected IoddTreeNode RootNode
    {
      get
      {
        if (Nodes.Count == 0)
        {
          return null;
        }
        return (IoddTreeNode)Nodes[0];
      }
    }
    #endregion

    #region Finder
    /// <summary>
    /// Collects descendants depth-first, each node before its children. Without folders, only
    /// leaflet nodes are returned. Every child must be an IoddTreeNode, since the foreach casts
    /// each one.
    /// </summary>
    protected static IEnumerable<IoddTreeNode> GetAllNodes(TreeNode node, bool includeFolders)
    {
      var nodes = new List<IoddTreeNode>();

      if (node == null)
      {
        return nodes;
      }

      foreach (IoddTreeNode childNode in node.Nodes)
      {
        if (includeFolders || (childNode.IoddLeaflet != null))
        {
          // Add folders if requested
          nodes.Add(childNode);
        }
        nodes.AddRange(GetAllNodes(childNode, includeFolders));
      }

      return nodes;
    }

    /// <summary>
    /// The base version never returns null. A subclass can return null to keep a node out of both
    /// the parent-state count and SelectedIodds.
    /// </summary>
    protected virtual bool? IsIoddNodeSelected(IoddTreeNode treeNode)
    {
      if ((treeNode.IoddLeaflet == null) || !treeNode.Checked)
        return false;
      return true;
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// The check image list is 16x16 with 8-bit colour and belongs to components so that Dispose
    /// releases it.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.imageListCheckIcons = new System.Windows.Forms.ImageList(this.components);
      this.SuspendLayout();
      // 
      // imageListCheckIcons
      // 
      this.imageListCheckIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      this.imageListCheckIcons.ImageSize = new System.Drawing.Size(16, 16);
      this.imageListCheckIcons.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // TreeViewIoddDictionary
      // 
      this.LineColor = System.Drawing.Color.Black;
      this.StateImageList = this.imageListCheckIcons;
      this.ResumeLayout(false);
    }

    #endregion

    #region TreeViewIoddDictionary Implementation

    /// <summary>
    /// Groups one vendor's device families, sorted by localized family name.
    /// </summary>
    internal class VendorData
    {
      internal VendorData(uint vendorId, string vendorName)
      {
        VendorId = vendorId;
        VendorName = vendorName;
      }

      internal uint VendorId { get; }
      internal string VendorName { get; }
      internal SortedDictionary<string, DeviceFamilyData> DeviceFamilies = new SortedDictionary<string, DeviceFamilyData>();
    }

    /// <summary>
    /// Holds one family's leaflets, sorted by the vendor, device and name key built in
    /// AddTreeNodes.
    /// </summary>
    internal class DeviceFamilyData
    {
      internal DeviceFamilyData(string deviceFamily)
      {
        DeviceFamily = deviceFamily;
      }

      internal string DeviceFamily { get; }
      internal SortedDictionary<string, IoddLeaflet> IoddLeaflets = new SortedDictionary<string, IoddLeaflet>();
    }

    [Serializable]
    protected class IoddTreeNode : TreeNode
    {
      #region Fields

      private bool enabled = true;

      #endregion

      #region Constructors
      public IoddTreeNode()
      {
      }

      public IoddTreeNode(string text)
        : base(text)
      {
      }

      /// <summary>
      /// Serialization constructor used when TreeNode deserializes a node. The IoddLeaflet and
      /// enabled values are not restored by it.
      /// </summary>
      protected IoddTreeNode(SerializationInfo info, StreamingContext context)
        : base(info, context)
      {
      }
      #endregion

      #region Properties
      public IoddLeaflet IoddLeaflet { get; set; }

      /// <summary>
      /// Setting this calls back into the owning tree, so the node must already belong to a
      /// TreeViewIoddDictionary. Disabling shows the Disabled image; enabling reapplies the node's
      /// check to its subtree and ancestors.
      /// </summary>
      public bool Enabled
      {
        get
        {
          return enabled;
        }
        set
        {
          enabled = value;
          if (enabled)
          {
            ((TreeViewIoddDictionary)TreeView).OnNodeStateChanged(this);
          }
          else
          {
            ((TreeViewIoddDictionary)TreeView).OnNodeStateChanged(this);
          }
        }
      }

      /// <summary>
      /// Hides TreeNode.Checked, so writes made through an IoddTreeNode reference are ignored while
      /// the node is disabled.
      /// </summary>
      public new bool Checked
      {
        get
        {
          return base.Checked;
        }
        set
        {
          if (Enabled)
          {
            base.Checked = value;
          }
        }
      }
      #endregion

      #region Methods

      /// <summary>
      /// Both image keys get the same value so the icon does not change when the node is selected.
      /// </summary>
      public void Update(string imageKey, string tooltip)
      {
        ImageKey = imageKey;
        SelectedImageKey = imageKey;
        ToolTipText = tooltip;
      }

      public void Update(string imageKey)
      {
        ImageKey = imageKey;
        SelectedImageKey = imageKey;
      }

      #endregion
    }
    #endregion
  }
}
