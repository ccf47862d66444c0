using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DrameTro.DictionaryView
{
    /// <summary>
    /// Class to build a tree view to a package dictionary.
    /// </summary>
    public class PackageDictionaryView
    {
        /// <summary>
        /// Create a new PackageDictionaryView.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <param name="uiCulture">The user interface culture.</param>
        public PackageDictionaryView(string rootNodeName, CultureInfo uiCulture)
        {
            this.PackagesNodeText = rootNodeName;
            this.UiCulture = uiCulture;
            // The root node has no ContentType, so walks up the tree toward a content node end
            // here.
            this.packagesNode = new ViewNode() { Name = this.PackagesNodeText };
        }

        /// <summary>
        /// Gets the nodes.
        /// </summary>
        /// <param name="includeEmptyNodes">if set to <c>true</c> [include empty nodes].</param>
        public ReadOnlyCollection<ViewNode> GetContentNodes(bool includeEmptyNodes)
        {
            List<ViewNode> packagesWithPackageManifests = new List<ViewNode>();
            foreach (ViewNode viewNode in this.contentNodes)
            {
                if (includeEmptyNodes || viewNode.ContainsPackages)
                {
                    packagesWithPackageManifests.Add(viewNode);
                }
            }

            return new ReadOnlyCollection<ViewNode>(packagesWithPackageManifests);
        }

        /// <summary>
        /// Searches for a content view node.
        /// </summary>
        /// <param name="name">The node name.</param>
        /// <param name="parent">The parent view node.</param>
        /// <returns></returns>
        public IEnumerable<ViewNode> SearchViewNode(string name, ViewNode parent = null)
        {
            if (parent == null)
            {
                parent = this.packagesNode;
            }

            List<ViewNode> readOnlyCollection = new List<ViewNode>();
            // Exact comparison against the text in the UI culture. The search covers the whole
            // subtree and returns every match, not only the first one.
            if (parent.GetText(this.UiCulture) == name)
            {
                readOnlyCollection.Add(parent);
            }

            foreach (ViewNode childViewNode in parent.GetChildNodes(true))
            {
                readOnlyCollection.AddRange(this.SearchViewNode(name, childViewNode));
            }

            return readOnlyCollection;
        }

        /// <summary>
        /// Delete the package dictionary.
        /// </summary>
        public void Clear()
        {
            // The compiled regex cache and the cultures are kept; the root node is replaced by an
            // empty one.
            this.packagesNode = new ViewNode() { Name = this.PackagesNodeText };
            this.contentNodes.Clear();
            this.packageManifests.Clear();
            this.includePatterns.Clear();
        }

        /// <summary>
        /// Adds the content view node.
        /// </summary>
        /// <param name="contentViewNode">Content view node.</param>
        internal void AddContentViewNode(ViewNode contentViewNode)
        {
            this.contentNodes.Add(contentViewNode);
            this.packagesNode.AddViewNode(contentViewNode);
        }

        /// <summary>
        /// Adds the include patern for the node for matching packages.
        /// </summary>
        /// <param name="pattern">Include pattern.</param>
        /// <param name="viewNode">View node.</param>
        internal void AddIncludePattern(string pattern, ViewNode viewNode)
        {
            // The first node registered for a pattern wins; later registrations of the same
            // pattern are ignored.
            if (!this.includePatterns.ContainsKey(pattern))
            {
                this.includePatterns.Add(pattern, viewNode);
            }
        }

        /// <summary>
        /// Gets or sets the packages node text.
        /// </summary>
        /// <value>
        /// The packages node text.
        /// </value>
        public string PackagesNodeText { get; internal set; }

        /// <summary>
        ///     Gets the user interface language.
        /// </summary>
        /// <value>The user interface language.</value>
        public CultureInfo UiCulture { get; }

        /// <summary>
        /// Gets the view nodes path.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <returns> </returns>
        public IEnumerable<ViewNode> GetViewNodesPath(Manifest.PackageManifest packageManifest)
        {
            if (this.packageManifests.ContainsKey(packageManifest))
            {
                ViewNode packageNode = this.packageManifests[packageManifest];
                if (packageNode != null)
                {
                    return this.GetViewNodesPath(packageNode);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the view nodes path.
        /// </summary>
        /// <param name="viewNode">The view node.</param>
        /// <returns> </returns>
        public IEnumerable<ViewNode> GetViewNodesPath(ViewNode viewNode)
        {
            if (viewNode != null)
            {
                ViewNode currentViewNode = viewNode;
                List<ViewNode> readOnlyCollection = new List<ViewNode> { currentViewNode };
                // Walks up to the nearest node with a ContentType and puts it first in the list. A
                // chain that never reaches such a node ends with a null Parent, and the next loop
                // test throws NullReferenceException.
                while (currentViewNode.ContentType == null)
                {
                    currentViewNode = currentViewNode.Parent;
                    readOnlyCollection.Insert(0, currentViewNode);
                }

                return new ReadOnlyCollection<ViewNode>(readOnlyCollection);
            }

            return null;
        }

        /// <summary>
        /// Gets the root view node of the specified content type.
        /// </summary>
        /// <param name="contentType">Type of the content.</param>
        /// <returns> </returns>
        public ViewNode GetContentViewNode(string contentType)
        {
            foreach (ViewNode viewNode in this.contentNodes)
            {
                if (viewNode.ContentType == contentType)
                {
                    return viewNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the cultures.
        /// </summary>
        /// <value>
        /// The cultures.
        /// </value>
        public IEnumerable<CultureInfo> Cultures
        {
            get
            {
                return this.cultures;
            }

            internal set
            {
                // Stores a copy, so later changes to the caller's sequence have no effect here.
                this.cultures = new List<CultureInfo>(value);
            }
        }

        /// <summary>
        /// Updates the specified packages in the package dictionary view.
        /// </summary>
        /// <param name="packages">The packages.</param>
        public void Update(IEnumerable<Manifest.PackageManifest> packages)
        {
            // Clear()
            foreach (ViewNode viewNode in this.contentNodes)
            {
                // Subgroup nodes created by earlier updates stay in the tree; only their package
                // lists are cleared.
                viewNode.ClearPackageManifests();
            }

            this.packageManifests.Clear();

            // Add packages
            foreach (Manifest.PackageManifest packageManifest in packages)
            {
                // Search for include pattern
                ViewNode packageNode = this.SearchViewNode(packageManifest);

                // A package matching an include pattern goes directly to that node, and any
                // display node path is ignored.
                if (packageNode != null)
                {
                    this.AddPackageManifest(packageNode, packageManifest);
                }
                else
                {
                    // Search for package in content root view node
                    ViewNode parentNode = this.GetContentViewNode(packageManifest);

                    // Search package in subgroup
                    ReadOnlyCollection<string> displayNodeNames =
                        Manifest.PackageManifest.SplitDisplayNodes(
                            packageManifest.DisplayNodesText.GetLocalizedText(this.UiCulture));
                    // A null result means no subgroup, and the package goes into the content node
                    // itself.
                    if (displayNodeNames != null)
                    {
                        int index = 0;
                        foreach (string displayNode in displayNodeNames)
                        {
                            // Search existing path
                            ViewNode childNode = null;
                            if (parentNode.GetChildNodes(false) != null)
                            {
                                foreach (ViewNode node in parentNode.GetChildNodes(false).OfType<ViewNode>())
                                {
                                    // Existing children are matched by Name, which holds the
                                    // display name text in the UI culture from when the node was
                                    // created.
                                    if (node.Name == displayNode)
                                    {
                                        childNode = node;
                                        break;
                                    }
                                }
                            }

                            // Create new path
                            if (childNode == null)
                            {
                                childNode = new ViewNode() { Name = displayNode, AdditionalNode = true };

                                // Add translations in every used language
                                foreach (CultureInfo culture in packageManifest.Cultures)
                                {
                                    ReadOnlyCollection<string> nodeNames =
                                        Manifest.PackageManifest.SplitDisplayNodes(
                                            packageManifest.DisplayNodesText.GetLocalizedText(culture));
                                    // Cultures whose display path is shorter than the one in the
                                    // UI culture get no text at this depth.
                                    if (nodeNames.Count > index)
                                    {
                                        childNode.SetText(culture, nodeNames[index]);
                                    }
                                }

                                parentNode.AddViewNode(childNode);
                            }

                            parentNode = childNode;
                            ++index;
                        }
                    }

                    this.AddPackageManifest(parentNode, packageManifest);
                }
            }
        }

        /// <summary>
        /// Searches the content view node of the specified package manifest.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <returns></returns>
        public ViewNode GetContentViewNode(Manifest.PackageManifest packageManifest)
        {
            ViewNode contentNode = null;

            // Search content node
            foreach (ViewNode viewNode in this.contentNodes)
            {
                // Matched on ContentForView, while the include-pattern check in SearchViewNode
                // compares against Content.
                if (viewNode.ContentType == packageManifest.ContentForView)
                {
                    contentNode = viewNode;
                    break;
                }
            }

            // No node found? creaty new one
            if (contentNode == null)
            {
                contentNode = new ViewNode
                {
                    ContentType = packageManifest.ContentForView,
                    AdditionalNode = true,
                    Name = packageManifest.ContentText.GetLocalizedText(CultureInfo.InvariantCulture)
                };
                foreach (CultureInfo culture in packageManifest.Cultures)
                {
                    contentNode.SetText(culture, packageManifest.ContentText.GetLocalizedText(culture));
                }

                this.contentNodes.Add(contentNode);
                this.packagesNode.AddViewNode(contentNode);

                // Only the first content node created fills the culture list. Later manifests
                // never add cultures to it.
                if (this.cultures.Count == 0)
                {
                    // Copy supported cultures
                    foreach (CultureInfo culture in packageManifest.ContentText.Cultures)
                    {
                        this.cultures.Add(culture);
                    }
                }
            }

            return contentNode;
        }

        private void AddPackageManifest(ViewNode viewNode, Manifest.PackageManifest packageManifest)
        {
            viewNode.AddPackageManifest(packageManifest);

            // A manifest added again keeps the node it was first mapped to in this index, but is
            // still added to the new node.
            if (!this.packageManifests.ContainsKey(packageManifest))
            {
                this.packageManifests.Add(packageManifest, viewNode);
            }
        }

        internal ViewNode SearchViewNode(Manifest.PackageManifest packageManifest)
        {
            foreach (KeyValuePair<string, ViewNode> keyValuePair in this.includePatterns)
            {
                Regex regex;
                // Compiled regexes are cached by pattern text, so each pattern is compiled only
                // once for the lifetime of this view.
                if (this.regularExpressions.ContainsKey(keyValuePair.Key))
                {
                    regex = this.regularExpressions[keyValuePair.Key];
                }
                else
                {
                    regex = new Regex(keyValuePair.Key);
                    this.regularExpressions.Add(keyValuePair.Key, regex);
                }

                foreach (Manifest.PackageModule module in packageManifest.Modules)
                {
                    // Unanchored search, so a pattern matches anywhere in a module name unless it
                    // uses ^ or $ itself.
                    if (regex.Match(module.Name).Success)
                    {
                        // Check for correct package content type
                        ViewNode viewNode = keyValuePair.Value;
                        while (viewNode.ContentType == null && viewNode.Parent != null)
                        {
                            viewNode = viewNode.Parent;
                        }

                        // A pattern node applies only when its nearest ancestor with a ContentType
                        // (or the node itself) has the same content as the package. Otherwise the
                        // next pattern is tried.
                        if (viewNode.ContentType == packageManifest.Content)
                        {
                            return keyValuePair.Value;
                        }
                    }
                }
            }

            return null;
        }

        private ViewNode packagesNode;
        private readonly List<ViewNode> contentNodes = new List<ViewNode>();
        /// <summary>
        /// Maps each manifest to the node it was first placed in. GetViewNodesPath relies on it,
        /// and Update rebuilds it.
        /// </summary>
        private readonly Dictionary<Manifest.PackageManifest, ViewNode> packageManifests =
            new Dictionary<Manifest.PackageManifest, ViewNode>();
        private readonly Dictionary<string, ViewNode> includePatterns = new Dictionary<string, ViewNode>();
        private List<CultureInfo> cultures = new List<CultureInfo>();
        private readonly Dictionary<string, Regex> regularExpressions = new Dictionary<string, Regex>();
    }
}
