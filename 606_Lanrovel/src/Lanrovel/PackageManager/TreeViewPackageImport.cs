// In no part; written from the package import dialog, its caller.
namespace Lanrovel.PackageManager
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Lanrovel.Engineering;
    using Lanrovel.Engineering.Lpk;
    using Lanrovel.Engineering.Lpk.Manifest;
    using Lanrovel.Engineering.PackageDictionaries.Dictionary;
    using Lanrovel.Engineering.PackageDictionaries.DictionaryView;
    using Lanrovel.Engineering.PackageManagement.Contracts.Model;
    using Lanrovel.Engineering.PackageManagement.Contracts.Services;

    /// <summary>
    /// The packages found for import as a tree with check boxes: one node per content of the
    /// package dictionary view (or per package content where no view is imported), the packages
    /// below it. Checking a content node checks its packages.
    /// </summary>
    internal class TreeViewPackageImport : TreeView
    {
        /// <summary>
        /// Maps each manifest to the file it came from, so that GetFileSupplement can look it up.
        /// It is refilled by SetPackages; when two entries have equal manifests, both get nodes,
        /// but the later one replaces the earlier here.
        /// </summary>
        private readonly Dictionary<PackageManifest, IImportFileSupplement> fileSupplements = new Dictionary<PackageManifest, IImportFileSupplement>();

        /// <summary>
        /// Set by ImportView. It only affects grouping if it is set before SetPackages; while it is
        /// null, packages are grouped by their manifest Content.
        /// </summary>
        private PackageDictionaryView view;

        /// <summary>
        /// Set while code changes check states, so OnAfterCheck ignores those changes instead of
        /// cascading again and raising the event for each node.
        /// </summary>
        private bool checking;

        public TreeViewPackageImport()
        {
            this.CheckBoxes = true;
        }

        public event EventHandler<EventArgs> SelectedPackagesChanged;

        public PackageDictionary PackageDictionary { get; set; }

        public ReadOnlyCollection<LPK> SelectedPackages
        {
            get
            {
                // Package nodes are the second-level nodes, and their Tag holds the supplement. A
                // package counts as selected when its own box is checked, whatever the state of
                // its content node.
                return new ReadOnlyCollection<LPK>(this.PackageNodes().Where(n => n.Checked).Select(n => ((IImportFileSupplement)n.Tag).Package));
            }
        }

        /// <summary>Arranges the packages set afterwards by the package dictionary view in the file.</summary>
        public void ImportView(FileInfo viewFile)
        {
            var repositoryView = SystemManager.GetService<IRepositoryView>();
            // Uses the repository view service when one is registered; otherwise it reads the file
            // itself with the "Packages" name and the current UI culture.
            this.view = repositoryView != null ? repositoryView.LoadView(viewFile) : PackageDictionaryViewReader.Read(viewFile, "Packages", CultureInfo.CurrentUICulture);
        }

        public void SetPackages(IEnumerable<IImportFileSupplement> packages)
        {
            this.BeginUpdate();
            try
            {
                // Clears the tree and the map together, so the map only ever holds packages that
                // are shown.
                this.Nodes.Clear();
                this.fileSupplements.Clear();
                foreach (var fileSupplement in packages)
                {
                    var manifest = fileSupplement.Package.PackageManifest;
                    this.fileSupplements[manifest] = fileSupplement;
                    // Finds or creates the content node by its text, so packages whose content
                    // resolves to the same text end up under one node.
                    var contentNode = this.GetContentNode(manifest);
                    var packageNode = contentNode.Nodes.Add(manifest.PackageName.Text);
                    // Only package nodes get a Tag; content nodes keep a null Tag, and
                    // OnAfterCheck relies on this to tell the two kinds apart.
                    packageNode.Tag = fileSupplement;
                    packageNode.ToolTipText = fileSupplement.PackageFileName;
                }

                this.ExpandAll();
            }
            finally
            {
                this.EndUpdate();
            }
        }

        public void CheckAll(bool check)
        {
            // With the guard set, each assignment below returns early in OnAfterCheck, and
            // SelectedPackagesChanged is raised only once at the end.
            this.checking = true;
            try
            {
                foreach (TreeNode contentNode in this.Nodes)
                {
                    contentNode.Checked = check;
                    foreach (TreeNode packageNode in contentNode.Nodes)
                    {
                        packageNode.Checked = check;
                    }
                }
            }
            finally
            {
                this.checking = false;
            }

            this.SelectedPackagesChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The file a package set in the tree was read from, or null.</summary>
        public IImportFileSupplement GetFileSupplement(PackageManifest packageManifest)
        {
            IImportFileSupplement fileSupplement;
            return this.fileSupplements.TryGetValue(packageManifest, out fileSupplement) ? fileSupplement : null;
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            if (this.checking)
            {
                return;
            }

            this.checking = true;
            try
            {
                // For a content node, its new state is copied to all of its packages.
                if (e.Node.Tag == null)
                {
                    foreach (TreeNode packageNode in e.Node.Nodes)
                    {
                        packageNode.Checked = e.Node.Checked;
                    }
                }
                else if (e.Node.Parent != null)
                {
                    // For a package node, the parent is checked only when every sibling is
                    // checked. With three packages, unchecking one unchecks the parent and
                    // checking it again rechecks the parent; the guard keeps this from copying the
                    // state back down.
                    e.Node.Parent.Checked = e.Node.Parent.Nodes.Cast<TreeNode>().All(n => n.Checked);
                }
            }
            finally
            {
                this.checking = false;
            }

            this.SelectedPackagesChanged?.Invoke(this, EventArgs.Empty);
        }

        private IEnumerable<TreeNode> PackageNodes()
        {
            return this.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>());
        }

        private TreeNode GetContentNode(PackageManifest manifest)
        {
            var viewNode = this.view?.GetContentViewNode(manifest);
            // The text comes from the view node's localized text, then its Name, and otherwise
            // from the manifest Content. An empty result falls back to Content, or to "" when
            // Content is null.
            string text = viewNode != null ? viewNode.GetText(CultureInfo.CurrentUICulture) ?? viewNode.Name : manifest.Content;
            text = string.IsNullOrEmpty(text) ? manifest.Content ?? string.Empty : text;
            var node = this.Nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text == text);
            return node ?? this.Nodes.Add(text);
        }
    }
}
