/*
 * Shows package manifests as a checkable tree: a root folder, one folder per content node of a
 * package dictionary view, nested view folders, and package leaves. SetPackages or SetDictionary
 * rebuilds the tree from the view that RepositoryView fills, and Update merges a changed
 * dictionary into the existing nodes. Checking a node goes through CheckNode or CheckAll into
 * OnNodeStateChanged, which pushes the state down to every descendant, recomputes ancestor state
 * images in SetParentState and raises SelectedPackagesChanged. State images are indexes into
 * imageListCheckIcons, in the order InitializeIcons adds them: 0 unchecked, 1 intermediate, 2
 * checked, 3 disabled. Folder and package icons are keys in ImageList that InitializeIcons
 * registers once per instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Lpk.Manifest;
using Lanrovel.Engineering.PackageDictionaries.Dictionary;
using Lanrovel.Engineering.PackageDictionaries.DictionaryView;
using Lanrovel.Engineering.PackageManagement.Contracts;
using Lanrovel.Engineering.PackageManagement.Contracts.Services;
using Lanrovel.PackageManager.Utilities.Properties;

namespace Lanrovel.PackageManager.Utilities.Gui
{
    /// <summary>
    /// Shows <see cref="PackageManifest"/>s and allows to select/deselect entries.
    /// </summary>
    [Localizable(true)]
    public class TreeViewPackageDictionary
        : TreeView
    {
        #region Constants

        /// <summary>
        /// Image keys for normal folders and packages, registered in InitializeIcons and assigned
        /// by UpdateTreeNodeIcons, CreatePackageNode and the expand and collapse handlers.
        /// </summary>
        protected const string FolderClosedIconKey = "FolderClosed";
        protected const string FolderOpenedIconKey = "FolderOpened";
        protected const string PackageIconKey = "Package";

        /// <summary>
        /// Image keys for unusable folders and packages; every one of them contains the
        /// UnusableIcons text, which the expand and collapse handlers test to keep a folder on its
        /// unusable variant.
        /// </summary>
        protected const string FolderClosedUnusableIconKey = "FolderClosedUnusable";
        protected const string FolderOpenedUnusableIconKey = "FolderOpenedUnusable";
        protected const string PackageUnusableIconKey = "PackageUnusable";

        /// <summary>
        /// Substring test in OnAfterExpand and OnAfterCollapse, matched against the current
        /// ImageKey; EngToolsEnv is both a content type and the label used when such a content node
        /// has no text.
        /// </summary>
        private const string UnusableIcons = "Unusable";
        private const string EngToolsEnv = "EngineeringToolsEnvironment";

        #endregion

        #region Fields

        /// <summary>
        /// True only while the base before-expand or before-collapse handler runs; a node click
        /// seen while it is set is skipped and clears the flag.
        /// </summary>
        private bool treeAction;
        /// <summary>
        /// The view the tree is built from; ImportView replaces it, and SetPackages creates one
        /// only when it is still null.
        /// </summary>
        private PackageDictionaryView packageDictionaryView;

        /// <summary>
        /// Cached services, resolved through SystemManager on first use by the properties below.
        /// </summary>
        private IRepositoryView repositoryView;
        private IPackagesRestrictions packagesRestrictions;

        #endregion

        #region Services

        /// <summary>
        /// Looks the service up on the first call and reuses the cached instance after that.
        /// </summary>
        private IRepositoryView RepositoryView
        {
            get { return repositoryView ?? (repositoryView = SystemManager.GetService<IRepositoryView>()); }
        }

        /// <summary>
        /// Same lazy lookup as RepositoryView; used by FormatPackageNode to find unusable packages.
        /// </summary>
        private IPackagesRestrictions PackagesRestrictions
        {
            get { return packagesRestrictions ?? (packagesRestrictions = SystemManager.GetService<IPackagesRestrictions>()); }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of <see cref="TreeViewPackageDictionary"/>.
        /// </summary>
        public TreeViewPackageDictionary()
        {
            // InitializeComponent must run first so imageListCheckIcons exists before it becomes
            // the StateImageList and InitializeIcons fills it.
            InitializeComponent();

            ShowNodeToolTips = true;
            StateImageList = imageListCheckIcons;
            // Sort and the TreeView's own sorting order nodes with this comparer: folders before
            // packages, then by view order or text.
            TreeViewNodeSorter = new TreeNodeComparer();

            // InitializeIcons throws on a duplicate key, so it runs exactly once per constructor.
            InitializeIcons();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="TreeViewPackageDictionary"/>.
        /// </summary>
        /// <param name="treeNodeComparer">An instance that implements the <see cref="IComparer"/> interface.</param>
        public TreeViewPackageDictionary(IComparer treeNodeComparer)
        {
            InitializeComponent();

            ShowNodeToolTips = true;
            StateImageList = imageListCheckIcons;
            // Caller-supplied comparer replaces TreeNodeComparer for every later Sort.
            TreeViewNodeSorter = treeNodeComparer;

            InitializeIcons();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The <see cref="PackageDictionaryView"/> instance.
        /// </summary>
        public PackageDictionaryView PackageDictionaryView
        {
            get { return packageDictionaryView; }
        }

        /// <summary>
        /// Imports a view.
        /// </summary>
        /// <param name="viewFile">The view file.</param>
        [Localizable(false)]
        public void ImportView(FileInfo viewFile)
        {
            if (viewFile == null)
            {
                throw new ArgumentNullException(nameof(viewFile));
            }

            // Only replaces the view; the tree is not redrawn until SetPackages, SetDictionary or
            // Update runs.
            packageDictionaryView = RepositoryView.LoadView(viewFile);
        }

        /// <summary>
        /// Sets the <see cref="Lanrovel.Engineering.IReadOnlyCollection{PackageManifest}"/> as source for presentation.
        /// </summary>
        /// <param name="packages">The package manifests to be shown.</param>
        public void SetPackages(Lanrovel.Engineering.IReadOnlyCollection<PackageManifest> packages)
        {
            // In the designer no services are resolved and the tree stays empty.
            if (DesignMode)
            {
                return;
            }

            // Keeps a view set by ImportView or an earlier call, so repeated calls reuse the same
            // view.
            if (packageDictionaryView == null)
            {
                packageDictionaryView = RepositoryView.CreateView();
            }

            // Rebuilds from scratch: the root is recreated even when packages is null, so RootNode
            // is then a lone empty folder.
            Nodes.Clear();

            // root node containing all packages
            var rootNode = new PackageTreeNode
                               {
                                   Text = packageDictionaryView.PackagesNodeText,
                                   StateImageIndex = 0,
                                   ImageKey = FolderClosedIconKey
                               };
            // The root carries neither a Tag nor a manifest; RootNode relies on it being Nodes[0].
            Nodes.Add(rootNode);

            if (packages == null)
            {
                return;
            }

            // Fills the view with the manifests before its content nodes are read below.
            RepositoryView.SetPackageDictionary(packageDictionaryView, packages);

            foreach (var viewNode in packageDictionaryView.GetContentNodes(false))
            {
                // Content nodes with neither child folders nor manifests are skipped, so no empty
                // top-level folder appears.
                if (viewNode.GetChildNodes(false).Count != 0 || viewNode.PackageManifests.Count != 0)
                {
                    string nodeName = viewNode.GetText(CultureSettings.Language);
                    // A content node of the EngToolsEnv type without localized text falls back to
                    // that constant as its label.
                    if (string.IsNullOrEmpty(nodeName) && viewNode.ContentType.Equals(EngToolsEnv))
                    {
                        nodeName = EngToolsEnv;
                    }

                    // The ViewNode goes into Tag, which TreeNodeComparer and GetContentTypeNode
                    // use later.
                    var contentNode = new PackageTreeNode(nodeName)
                                          {
                                              Tag = viewNode,
                                              ImageKey = FolderClosedIconKey,
                                              StateImageIndex = 0
                                          };

                    rootNode.Nodes.Add(contentNode);

                    AddTreeNodes(contentNode, viewNode);
                }
            }

            // Icons are set after all nodes exist, then the whole tree is sorted once.
            UpdateTreeNodeIcons();
            Sort();

            rootNode.Expand();
            rootNode.EnsureVisible();
        }

        /// <summary>
        /// Fill the GUI with data from the <see cref="PackageDictionary"/>.
        /// </summary>
        /// <param name="packageDictionary">The <see cref="PackageDictionary"/>.</param>
        public void SetDictionary(PackageDictionary packageDictionary)
        {
            // A null dictionary becomes null packages, which leaves only the empty root.
            SetPackages(packageDictionary == null ? null : new ReadOnlyCollection<PackageManifest>(packageDictionary.PackageManifests));
        }

        /// <summary>
        /// Recursively mirrors one view node: its manifests become package leaves first, then each
        /// child view node becomes a folder filled the same way.
        /// </summary>
        private void AddTreeNodes(PackageTreeNode treeNode, ViewNode viewNode)
        {
            foreach (var package in viewNode.PackageManifests)
            {
                CreatePackageNode(treeNode, package);
            }

            foreach (var viewSubNode in viewNode.GetChildNodes(false))
            {
                var childTreeNode = new PackageTreeNode(viewSubNode.GetText(CultureSettings.Language))
                                        {
                                            Tag = viewSubNode,
                                            ImageKey = FolderClosedIconKey,
                                            StateImageIndex = 0
                                        };
                treeNode.Nodes.Add(childTreeNode);

                AddTreeNodes(childTreeNode, viewSubNode);
            }
        }

        /// <summary>
        /// All <see cref="PackageManifest"/>s.
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<PackageManifest> Packages
        {
            // Collects package leaves at any depth under the root; folders are left out because
            // GetAllNodes is called without includeFolders.
            get
            {
                if (Nodes.Count == 0)
                {
                    // Without even a root node, an empty collection comes back rather than null.
                    return new ReadOnlyCollection<PackageManifest>(new PackageManifest[] { });
                }

                var retVal = new List<PackageManifest>();

                foreach (var node in GetAllNodes(RootNode))
                {
                    if (node.HasPackageManifest)
                    {
                        retVal.Add(node.PackageManifest);
                    }
                }

                return new ReadOnlyCollection<PackageManifest>(retVal);
            }
        }

        /// <summary>
        /// The selected <see cref="PackageManifest"/>s.
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<PackageManifest> SelectedPackages
        {
            // Walks every top-level node; a package counts only when IsPackageNodeSelected returns
            // true, so a null result from an override leaves it out.
            get
            {
                var retVal = new List<PackageManifest>();

                foreach (PackageTreeNode node in Nodes)
                {
                    foreach (var packageTreeNode in GetAllNodes(node))
                    {
                        var selected = IsPackageNodeSelected(packageTreeNode);
                        if (selected.HasValue && selected.Value)
                        {
                            retVal.Add(packageTreeNode.PackageManifest);
                        }
                    }
                }

                return new ReadOnlyCollection<PackageManifest>(retVal);
            }
        }

        /// <summary>
        /// True only for PackageTreeNode instances that carry a manifest; folders and other
        /// TreeNode types give false.
        /// </summary>
        public static bool IsPackageNode(TreeNode node)
        {
            var packageNode = node as PackageTreeNode;
            return packageNode != null && packageNode.HasPackageManifest;
        }

        /// <summary>
        /// Returns null for folders and for nodes that are not PackageTreeNode.
        /// </summary>
        public static PackageManifest GetPackageManifest(TreeNode node)
        {
            var packageNode = node as PackageTreeNode;
            return packageNode == null ? null : packageNode.PackageManifest;
        }

        /// <summary>
        /// Updates the contents of the tree using the accompanying <see cref="PackageDictionary"/>.
        /// </summary>
        public void Update(PackageDictionary packageDictionary)
        {
            // Refills the held view first, because the path lookups below read it; the
            // presentation is only merged, not rebuilt.
            RepositoryView.SetPackageDictionary(packageDictionaryView, new ReadOnlyCollection<PackageManifest>(packageDictionary.PackageManifests));

            if (Nodes.Count == 0)
            {
                return;
            }

            // remove in dict1 not contained in dict2
            var removed = new List<PackageManifest>();
            // GetAllNodes returns a finished list, so removing nodes inside this loop does not
            // disturb the iteration.
            foreach (var node in GetAllNodes(RootNode))
            {
                var manifest = GetPackageManifest(node);
                if (manifest != null)
                {
                    // A manifest no longer in the dictionary is unchecked and ancestor states
                    // recomputed before the node is removed, then folders left empty are pruned
                    // upward.
                    if (!packageDictionary.Contains(manifest))
                    {
                        node.Checked = false;
                        SetParentState(node);

                        var parent = node.Parent;

                        node.Remove();

                        RemoveParents(parent);
                    }
                    else
                    {
                        // Despite the name, this list holds the manifests that stay in the tree,
                        // so the next loop adds only the ones not yet shown.
                        removed.Add(manifest);
                    }
                }
            }

            // add in dictionary not contained in presentation
            foreach (var manifest in packageDictionary.PackageManifests)
            {
                if (!removed.Contains(manifest))
                {
                    var path = packageDictionaryView.GetViewNodesPath(manifest).ToList();
                    // Manifests whose view path is empty or whose first path node holds no
                    // packages are not shown.
                    if (path == null || path.Count == 0 || !path[0].ContainsPackages)
                    {
                        continue;
                    }

                    // The first path node picks or creates the top-level content folder; each
                    // later path node finds or creates a folder by its localized text.
                    PackageTreeNode parent = GetContentTypeNode(RootNode, path[0].ContentType);
                    for (int i = 1; i < path.Count; ++i)
                    {
                        parent = GetNode(parent, path[i]);
                    }

                    // The new leaf starts unchecked, and SetParentState updates its ancestors to
                    // match.
                    var packageNode = CreatePackageNode(parent, manifest);
                    SetParentState(packageNode);
                }
            }

            UpdateTreeNodeIcons();
            Sort();

            RootNode.Expand();
        }

        /// <summary>
        /// Either Check or Uncheck all nodes recursively.
        /// </summary>
        /// <param name="value">The check value.</param>
        public void CheckAll(bool value)
        {
            // Setting the root and calling OnNodeStateChanged copies the value to every descendant
            // and raises SelectedPackagesChanged; a disabled root instead just shows the disabled
            // image.
            RootNode.Checked = value;
            OnNodeStateChanged(RootNode);
        }

        public event EventHandler<EventArgs> SelectedPackagesChanged;

        #endregion

        #region Operations

        /// <summary>
        /// Sets the root and every folder to the open or closed folder icon by expansion state, and
        /// each package leaf to its usable or unusable icon through FormatPackageNode.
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
                if (IsPackageNode(node))
                {
                    FormatPackageNode(node);
                }
                else
                {
                    // Folders get the plain folder icons here, not the unusable variants.
                    node.Update(node.IsExpanded ? FolderOpenedIconKey : FolderClosedIconKey);
                }
            }
        }

        /// <summary>
        /// Looks up the restriction per manifest; only PackageRestriction.Unusable changes the
        /// icon, and it also replaces the node's tooltip.
        /// </summary>
        protected virtual void FormatPackageNode(PackageTreeNode node)
        {
            var manifest = GetPackageManifest(node);
            if (manifest == null)
            {
                return;
            }

            var restriction = PackagesRestrictions.GetPackageRestriction(manifest);
            // Packages restricted as Unusable get the unusable icon, and their file tooltip is
            // replaced by the unusable text.
            if (restriction == PackageRestriction.Unusable)
            {
                node.Update(PackageUnusableIconKey, Resources.Unusable);
            }
            else
            {
                node.Update(PackageIconKey);
            }
        }

        [Localizable(false)]
        protected void AddTreeNodeIcon(string key, Image image)
        {
            // ImageList is created on first use, so icons can be added before any list has been
            // assigned.
            if (ImageList == null)
            {
                ImageList = new ImageList();
            }

            if (ImageList.Images.ContainsKey(key))
            {
                // Each key may be registered only once; a second call with the same key throws.
                throw new ArgumentException("ImageList already contains key.");
            }

            ImageList.Images.Add(key, image);
        }

        protected void OnSelectedPackagesChanged()
        {
            // Copies the delegate first so a handler removed between the null check and the call
            // does not cause a null call.
            var handler = SelectedPackagesChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// Climbs from a node, removing each one that has no children, and stops at the first node
        /// that still has children or has no parent, so the root is never removed.
        /// </summary>
        private static void RemoveParents(TreeNode node)
        {
            if (node.Nodes.Count == 0 && node.Parent != null)
            {
                var parent = node.Parent;
                node.Remove();
                RemoveParents(parent);
            }
        }

        /// <summary>
        /// Builds a package leaf with its display text and, when PackageDictionary is set and knows
        /// the file, a tooltip listing the file name and its hash as a byte string; the node gets
        /// no Tag, so sorting uses its text.
        /// </summary>
        protected virtual PackageTreeNode CreatePackageNode(TreeNode parent, PackageManifest packageManifest)
        {
            // text formatted in GetPackageNodeText to be consistent when updating
            var text = GetPackageNodeText(packageManifest);

            // build tooltip information
            var fileInfo = PackageDictionary?.GetPackageFileInfo(packageManifest);
            var toolTip = new StringBuilder();
            if (fileInfo != null)
            {
                toolTip.AppendLine(Resources.PackageFileInformation);

                toolTip.AppendLine(
                                   string.Format(
                                       CultureSettings.Language,
                                       Resources.FileNameTooltip,
                                       fileInfo.Name));
                toolTip.AppendLine(
                                   string.Format(
                                       CultureSettings.Language,
                                       Resources.HashValueToolTip,
                                       fileInfo.GetBestHashValue().ToByteArrayString()));
            }

            var packageNode = new PackageTreeNode(text)
                                  {
                                      PackageManifest = packageManifest,
                                      ImageKey = PackageIconKey,
                                      SelectedImageKey = PackageIconKey,
                                      StateImageIndex = 0,
                                      ToolTipText = toolTip.ToString()
                                  };

            // Added without sorting; callers run UpdateTreeNodeIcons and Sort afterwards.
            parent.Nodes.Add(packageNode);

            return packageNode;
        }

        /// <summary>
        /// Resolves the module repository on every call instead of caching it; used for new leaves
        /// and by UpdatePackageNode.
        /// </summary>
        protected virtual string GetPackageNodeText(PackageManifest packageManifest)
        {
            var repo = SystemManager.GetService<IModuleRepository>();
            return repo.GetDisplayName(packageManifest);
        }

        /// <summary>
        /// Matches direct children by localized text and returns the first hit, otherwise appends a
        /// new folder for the view node.
        /// </summary>
        private static PackageTreeNode GetNode(PackageTreeNode parent, ViewNode viewNode)
        {
            foreach (PackageTreeNode node in parent.Nodes)
            {
                if (node.Text == viewNode.GetText(CultureSettings.Language))
                {
                    return node;
                }
            }

            var newNode = new PackageTreeNode(viewNode.GetText(CultureSettings.Language))
                              {
                                  Tag = viewNode,
                                  ImageKey = FolderClosedIconKey,
                                  StateImageIndex = 0
                              };
            parent.Nodes.Add(newNode);

            return newNode;
        }

        /// <summary>
        /// Matches top-level folders by the ContentType of their ViewNode tag; if none fits, a
        /// folder is created from the view's content node for that type.
        /// </summary>
        private PackageTreeNode GetContentTypeNode(PackageTreeNode rootNode, string contentType)
        {
            foreach (PackageTreeNode node in rootNode.Nodes)
            {
                if (node.Tag != null && node.Tag is ViewNode && ((ViewNode)node.Tag).ContentType == contentType)
                {
                    return node;
                }
            }

            var contentTypeViewNode = packageDictionaryView.GetContentViewNode(contentType);

            var contentTypeNode = new PackageTreeNode(contentTypeViewNode.GetText(CultureSettings.Language))
                                      {
                                          Tag = contentTypeViewNode,
                                          ImageKey = FolderClosedIconKey,
                                          StateImageIndex = 0
                                      };
            rootNode.Nodes.Add(contentTypeNode);

            return contentTypeNode;
        }

        /// <summary>
        /// Keeps the state image in step with Checked: 3 for disabled or foreign nodes, 2 when
        /// checked and 0 when not.
        /// </summary>
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);

            var node = e.Node as PackageTreeNode;
            if (node == null || !node.Enabled)
            {
                e.Node.StateImageIndex = 3;
            }
            else
            {
                e.Node.StateImageIndex = e.Node.Checked ? 2 : 0;
            }
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);

            // A click that arrives while an expand or collapse is in progress is ignored and
            // clears the flag.
            if (treeAction)
            {
                treeAction = false;
                return;
            }

            var info = HitTest(e.X, e.Y);
            // A right click on the label only selects the node, for example to show a context
            // menu, without toggling it.
            if (info.Location == TreeViewHitTestLocations.Label && e.Button == MouseButtons.Right)
            {
                SelectedNode = e.Node;
                return;
            }

            // Only clicks on the state image toggle the check; clicks elsewhere, such as on the
            // expand glyph, do nothing here.
            if (info.Location != TreeViewHitTestLocations.StateImage)
            {
                return;
            }

            CheckNode(e.Node);
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            // The flag covers only the base handler call and is cleared right after it.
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

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);

            // Package leaves keep their package icon; only folders switch between open and closed
            // images.
            if (IsPackageNode(e.Node))
            {
                return;
            }

            // A folder showing an unusable icon keeps the unusable variant when opened, for
            // example FolderClosedUnusable becomes FolderOpenedUnusable.
            e.Node.ImageKey = e.Node.SelectedImageKey =
                              e.Node.ImageKey.Contains(UnusableIcons) ?
                                  FolderOpenedUnusableIconKey :
                                  FolderOpenedIconKey;
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);

            if (IsPackageNode(e.Node))
            {
                return;
            }

            e.Node.ImageKey = e.Node.SelectedImageKey =
                              e.Node.ImageKey.Contains(UnusableIcons) ?
                                  FolderClosedUnusableIconKey :
                                  FolderClosedIconKey;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // Space toggles the selected node the same way a state image click does; with no
            // selection CheckNode returns at once.
            if (e.KeyChar == ' ')
            {
                var node = SelectedNode;
                CheckNode(node);
            }
        }

        /// <summary>
        /// Toggles only enabled PackageTreeNode instances, then propagates through
        /// OnNodeStateChanged.
        /// </summary>
        private void CheckNode(TreeNode node)
        {
            var packageNode = node as PackageTreeNode;
            if (packageNode == null || !packageNode.Enabled)
            {
                return;
            }

            packageNode.Checked = !packageNode.Checked;

            OnNodeStateChanged(packageNode);
        }

        /// <summary>
        /// Recomputes the parent's state image from all package leaves under the parent, at any
        /// depth, then repeats for the next level up until a node without a parent is reached.
        /// </summary>
        protected virtual void SetParentState(PackageTreeNode node)
        {
            if (node.Parent == null)
            {
                return;
            }

            // look at child node states
            var hasChecked = false;
            var hasUnchecked = false;
            foreach (var childNode in GetAllNodes(node.Parent))
            {
                var selected = IsPackageNodeSelected(childNode);
                // A null selection result from an override is counted neither as checked nor as
                // unchecked.
                if (selected.HasValue)
                {
                    if (selected.Value == true)
                    {
                        hasChecked = true;
                    }
                    else
                    {
                        hasUnchecked = true;
                    }
                }
            }

            // Mixed children give the intermediate image 1; all checked gives 2, all unchecked 0;
            // with no package leaves at all the image stays as it was.
            if (hasChecked & hasUnchecked)
            {
                // intermediate
                node.Parent.StateImageIndex = 1;
            }
            else
            {
                if (hasChecked)
                {
                    node.Parent.StateImageIndex = 2;
                }
                if (hasUnchecked)
                {
                    node.Parent.StateImageIndex = 0;
                }
            }

            // The cast assumes every parent in the tree is a PackageTreeNode, which holds for all
            // nodes this class creates.
            SetParentState((PackageTreeNode)node.Parent);
        }

        /// <summary>
        /// Disabled nodes only show image 3 and return before anything is propagated or raised.
        /// </summary>
        protected virtual void OnNodeStateChanged(PackageTreeNode node)
        {
            if (!node.Enabled)
            {
                node.StateImageIndex = 3;
                return;
            }

            // Copies the check value to every descendant, folders included; disabled descendants
            // keep their value because the Checked setter ignores them.
            foreach (var childNode in GetAllNodes(node, true))
            {
                childNode.Checked = node.Checked;
            }

            SetParentState(node);
            // The event fires once per user toggle or CheckAll, after the whole tree reflects the
            // change.
            OnSelectedPackagesChanged();
        }

        #endregion

        #region Protected Properties

        /// <summary>
        /// Null when the tree is empty; otherwise the first top-level node, cast to
        /// PackageTreeNode.
        /// </summary>
        protected PackageTreeNode RootNode
        {
            get
            {
                if (Nodes.Count == 0)
                {
                    return null;
                }

                return (PackageTreeNode)Nodes[0];
            }
        }

        /// <summary>
        /// Optional source of file details for package tooltips; CreatePackageNode skips the
        /// tooltip details when it is null.
        /// </summary>
        public PackageDictionary PackageDictionary { get; set; }

        #endregion

        /// <summary>
        /// Depth-first, preorder: each child comes before its descendants, and every node below the
        /// given node is visited. Folders are included only when includeFolders is true; the given
        /// node itself is never in the result, and a null node yields an empty list.
        /// </summary>
        protected static IEnumerable<PackageTreeNode> GetAllNodes(TreeNode node, bool includeFolders = false)
        {
            var retVal = new List<PackageTreeNode>();

            if (node == null)
            {
                return retVal;
            }

            // The foreach cast requires every child to be a PackageTreeNode.
            foreach (PackageTreeNode child in node.Nodes)
            {
                if (includeFolders || child.HasPackageManifest)
                {
                    retVal.Add(child);
                }
                retVal.AddRange(GetAllNodes(child, includeFolders));
            }

            return retVal;
        }

        /// <summary>
        /// Swaps the manifest on an existing leaf and refreshes its text; a null node is ignored,
        /// and the icon and tooltip are left unchanged.
        /// </summary>
        protected void UpdatePackageNode(PackageTreeNode packageNode, PackageManifest packageManifest)
        {
            if (packageNode == null)
            {
                return;
            }
            packageNode.PackageManifest = packageManifest;
            packageNode.Text = GetPackageNodeText(packageManifest);
        }

        /// <summary>
        /// Base rule: checked package leaves count as selected, and folders give false. Overrides
        /// may return null so a node counts as neither checked nor unchecked.
        /// </summary>
        protected virtual bool? IsPackageNodeSelected(PackageTreeNode packageNode)
        {
            return packageNode.PackageManifest != null && packageNode.Checked;
        }

        #region ComparerClass

        /// <summary>
        /// Order: non-PackageTreeNode nodes last, folders before package leaves, two
        /// ViewNode-tagged folders by ViewNode.CompareTo, everything else by ordinal text.
        /// </summary>
        protected class TreeNodeComparer
            : IComparer
        {
            public virtual int Compare(object x, object y)
            {
                // compare the tag objects of the node
                var node1 = x as PackageTreeNode;
                var node2 = y as PackageTreeNode;

                if (node1 == null && node2 == null)
                {
                    return 0; // no attached Node -> undefined index -> no sorting
                }
                else if (node1 == null)
                {
                    return 1; // back if no taggedNode (null at the end of a declared list(ViewItems...))
                }
                else if (node2 == null)
                {
                    return -1; // front if no taggedNode (null at the end of a declared list(ViewItems...))
                }
                else if (node1.HasPackageManifest != node2.HasPackageManifest)
                {
                    // A package leaf sorts after a folder, so within one parent all folders come
                    // first.
                    if (node1.HasPackageManifest)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    var view1 = node1.Tag as ViewNode;
                    var view2 = node2.Tag as ViewNode;

                    if (view1 != null && view2 != null)
                    {
                        return view1.CompareTo(view2);
                    }
                    else
                    {
                        // Package leaves have no Tag and land here; ordinal comparison orders by
                        // character codes, so uppercase letters come before lowercase.
                        return string.Compare(node1.Text, node2.Text, StringComparison.Ordinal);
                    }
                }
            }
        }

        #endregion

        #region PackageTreeNodeClass

        /// <summary>
        /// Tree node that marks a package leaf by a non-null manifest, and that can be disabled so
        /// its check state cannot change.
        /// </summary>
        [Serializable]
        protected class PackageTreeNode
            : TreeNode
        {
            /// <summary>
            /// Nodes start enabled; the Checked setter below consults this flag.
            /// </summary>
            private bool enabled = true;

            public PackageTreeNode()
            {
            }

            public PackageTreeNode(string text)
                : base(text)
            {
            }

            /// <summary>
            /// Serialization constructor needed by the Serializable attribute.
            /// </summary>
            protected PackageTreeNode(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            public PackageManifest PackageManifest { get; set; }

            public bool HasPackageManifest
            {
                get
                {
                    return PackageManifest != null;
                }
            }

            /// <summary>
            /// Setting the value refreshes the node through the owning tree's OnNodeStateChanged,
            /// so the node must already belong to a TreeViewPackageDictionary.
            /// </summary>
            public bool Enabled
            {
                get { return enabled; }
                set
                {
                    enabled = value;
                    if (enabled)
                    {
                        ((TreeViewPackageDictionary)TreeView).OnNodeStateChanged(this);
                    }
                    else
                    {
                        ((TreeViewPackageDictionary)TreeView).OnNodeStateChanged(this);
                    }
                }
            }

            /// <summary>
            /// Hides TreeNode.Checked: writes through this property are dropped while the node is
            /// disabled, but writes through a TreeNode-typed reference reach the base property
            /// directly.
            /// </summary>
            public new bool Checked
            {
                get { return base.Checked; }
                set
                {
                    if (Enabled)
                    {
                        base.Checked = value;
                    }
                }
            }

            /// <summary>
            /// Sets the normal and selected image to the same key and replaces the tooltip.
            /// </summary>
            public void Update(string imageKey, string tooltip)
            {
                ImageKey = imageKey;
                SelectedImageKey = imageKey;

                ToolTipText = tooltip;
            }

            /// <summary>
            /// Same as the overload above, but leaves the tooltip untouched.
            /// </summary>
            public void Update(string imageKey)
            {
                ImageKey = imageKey;
                SelectedImageKey = imageKey;
            }
        }

        #endregion

        /// <summary>
        /// Registers the six tree icons by key, then the state images, whose add order defines the
        /// indexes 0 to 5 used across the class.
        /// </summary>
        private void InitializeIcons()
        {
            AddTreeNodeIcon(FolderClosedIconKey, TreeViewImages.ic_directory_closed_16x16);
            AddTreeNodeIcon(FolderOpenedIconKey, TreeViewImages.ic_directory_open_16x16);
            AddTreeNodeIcon(PackageIconKey, TreeViewImages.ic_package_16x16);

            AddTreeNodeIcon(FolderClosedUnusableIconKey, TreeViewImages.ic_directory_closed_unusable_16x16);
            AddTreeNodeIcon(FolderOpenedUnusableIconKey, TreeViewImages.ic_directory_open_unusable_16x16);
            AddTreeNodeIcon(PackageUnusableIconKey, TreeViewImages.ic_package_unusable_16x16);

            // Indexes 4 and 5 (radio images) are added here but not set by any code in this class.
            imageListCheckIcons.Images.Add(Resources.CheckBoxUnchecked);
            imageListCheckIcons.Images.Add(Resources.CheckBoxIntermediate);
            imageListCheckIcons.Images.Add(Resources.CheckBoxChecked);
            imageListCheckIcons.Images.Add(Resources.CheckBoxDisabled);
            imageListCheckIcons.Images.Add(Resources.RadioUnselected);
            imageListCheckIcons.Images.Add(Resources.RadioSelected);
        }

        /// <summary>
        /// Disposes the component container that owns imageListCheckIcons before the base control
        /// is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the state image list inside the components container, so Dispose releases it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeViewPackageDictionary));
            this.imageListCheckIcons = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // imageListCheckIcons
            // 
            this.imageListCheckIcons.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            resources.ApplyResources(this.imageListCheckIcons, "imageListCheckIcons");
            this.imageListCheckIcons.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // TreeViewPackageDictionary
            // 
            this.LineColor = System.Drawing.Color.Black;
            this.StateImageList = this.imageListCheckIcons;
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Container owning the components created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// State image list; the order of its images is the check state index scheme.
        /// </summary>
        private ImageList imageListCheckIcons;
    }
}
