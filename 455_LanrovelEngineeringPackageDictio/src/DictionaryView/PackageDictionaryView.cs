using Lanrovel.Engineering.Lpk.Manifest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanrovel.Engineering.PackageDictionaries.DictionaryView
{
    /// <summary>
    ///     Represents a view on a package dictionary
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1604:ElementDocumentationMustHaveSummary", Justification
        = "property is documented with parent property")]
    public class PackageDictionaryView
    {
        /// <summary>
        /// Stores the ViewNode that represents the packages node.
        /// </summary>
        private ViewNode packagesNode;

        /// <summary>
        /// Initializes a new instance of the <see cref="PackageDictionaryView"/> class.
        /// </summary>
        /// <param name="rootNodeName">Name of the root node.</param>
        /// <param name="uiCulture">The ui culture.</param>
        public PackageDictionaryView(string rootNodeName, CultureInfo uiCulture)
        {
            PackagesNodeText = rootNodeName;
            this.UiCulture = uiCulture;
            this.packagesNode = new ViewNode { Name = this.PackagesNodeText };
        }

        /// <summary>
        ///     Gets the content view nodes.
        /// </summary>
        /// <param name="includeEmptyNodes">
        ///     if set to <c>true</c> the method returns all content view nodes even if they don't have child nodes with
        ///     package manifests.
        /// </param>
        /// <returns>
        ///     All content view nodes.
        /// </returns>
        public ReadOnlyCollection<ViewNode> GetContentNodes(bool includeEmptyNodes)
        {
            var contentViewNodes = new List<ViewNode>();
            foreach (ViewNode viewNode in this.contentNodes)
            {
                // ContainsPackages checks the whole subtree, so a content node with packages only
                // in descendants is still returned.
                if (includeEmptyNodes || viewNode.ContainsPackages)
                {
                    contentViewNodes.Add(viewNode);
                }
            }

            return new ReadOnlyCollection<ViewNode>(contentViewNodes);
        }

        /// <summary>
        /// Searches the view nodes with the given name and the subordinate view nodes.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="parent">The parent view node to start search at. If null, the complete view node structure is searched.</param>
        /// <returns>
        /// The view nodes with the given name. The nodes are in the structure, given by the names.
        /// </returns>
        public IEnumerable<ViewNode> SearchViewNode(string name, ViewNode parent = null)
        {
            if (parent == null)
            {
                parent = this.packagesNode;
            }

            var nodes = new List<ViewNode>();
            // Matching uses the text in the view's UI culture, not Name, so the same search can
            // give other results under another UI culture.
            if (parent.GetText(this.UiCulture) == name)
            {
                nodes.Add(parent);
            }

            // Search child nodes
            foreach (var childViewNode in parent.GetChildNodes(true))
            {
                nodes.AddRange(this.SearchViewNode(name, childViewNode));
            }

            return nodes;
        }

        /// <summary>
        /// Clears all informations of the <see cref="PackageDictionaryView"/>.
        /// </summary>
        public void Clear()
        {
            // Compiled regexes stay cached; the packages node is replaced by an empty one.
            this.packagesNode = new ViewNode { Name = this.PackagesNodeText };
            this.contentNodes.Clear();
            this.packageManifests.Clear();
            this.includePatterns.Clear();
        }

        /// <summary>
        /// Adds a view node that represents a package content type.
        /// </summary>
        /// <param name="contentViewNode">The content view node.</param>
        internal void AddContentViewNode(ViewNode contentViewNode)
        {
            this.contentNodes.Add(contentViewNode);
            this.packagesNode.AddViewNode(contentViewNode);
        }

        /// <summary>
        /// Adds the include pattern and the associated view node.
        /// </summary>
        /// <param name="pattern">The pattern.</param>
        /// <param name="viewNode">The view node.</param>
        /// <remarks>
        /// The pattern is read from the stream master dictionary view. The view node is the generated view node for the stream master dictionary package.
        /// A dictionary package with the same package name will be anchored under the view node that contains the pattern.
        /// </remarks>
        internal void AddIncludePattern(string pattern, ViewNode viewNode)
        {
            // The first view node given a pattern keeps it. A later node with the same pattern in
            // the view file is ignored here, though ViewNode still lists it.
            if (!this.includePatterns.ContainsKey(pattern))
            {
                this.includePatterns.Add(pattern, viewNode);
            }
        }

        #region Properties

        /// <summary>
        /// Gets the text of the internal root node.
        /// </summary>
        /// <value>
        /// The packages node text.
        /// </value>
        public string PackagesNodeText { get; internal set; }

        /// <summary>
        ///     Gets the ui culture used for internal use.
        /// </summary>
        /// <value>
        ///     The ui culture.
        /// </value>
        public CultureInfo UiCulture { get; }

        /// <summary>
        /// Gets the view node path of a package manifest.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <returns>
        /// The list of view nodes, the package manifest is anchored.
        /// If the package manifest isn't anchored, <c>null</c> is returned.
        /// </returns>
        public IEnumerable<ViewNode> GetViewNodesPath(PackageManifest packageManifest)
        {
            if (this.packageManifests.ContainsKey(packageManifest))
            {
                ViewNode viewNode = this.packageManifests[packageManifest];
                if (viewNode != null)
                {
                    return this.GetViewNodesPath(viewNode);
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the view node path of a <see cref="ViewNode"/>.
        /// </summary>
        /// <param name="viewNode">The view node.</param>
        /// <returns>
        /// The path of the view node.
        /// </returns>
        public IEnumerable<ViewNode> GetViewNodesPath(ViewNode viewNode)
        {
            if (viewNode != null)
            {
                ViewNode node = viewNode;
                var nodePath = new List<ViewNode> { node };
                // Content view nodes are the only nodes with a content type, so the path stops at
                // them and never includes the internal packages node.
                while (node.ContentType == null)
                {
                    // Climbs parents until a node with a content type is reached. A node whose
                    // chain never reaches a content node would hit a null parent here, so every
                    // anchored node must sit below a content view node.
                    node = node.Parent;
                    // Inserting at the front keeps the path ordered from the content node down to
                    // the given node, e.g. [content, group, subgroup].
                    nodePath.Insert(index: 0, item: node);
                }

                return new ReadOnlyCollection<ViewNode>(nodePath);
            }

            return null;
        }

        /// <summary>
        /// Gets the content view node with the given content type.
        /// </summary>
        /// <param name="contentType">Type of the content.</param>
        /// <returns>
        /// The content view node. If the package directory view doesn't contains a corresponding content view node,
        /// <c>null</c> is returned.
        /// </returns>
        public ViewNode GetContentViewNode(string contentType)
        {
            foreach (ViewNode contentViewNode in this.contentNodes)
            {
                if (contentViewNode.ContentType == contentType)
                {
                    return contentViewNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets all cultures used in this instance.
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
                // The sequence is copied, so later changes to the caller's collection do not
                // affect the view.
                this.cultures = new List<CultureInfo>(value);
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Updates this instance depending on the package manifests.
        /// </summary>
        /// <param name="packages">The packages.</param>
        public void Update(IEnumerable<PackageManifest> packages)
        {
            // First clear all package manifests
            foreach (ViewNode viewNode in this.contentNodes)
            {
                viewNode.ClearPackageManifests();
            }

            this.packageManifests.Clear();

            // Then search the view node of every package manifest
            foreach (PackageManifest packageManifest in packages)
            {
                ViewNode viewNode = this.SearchViewNode(packageManifest);
                if (viewNode != null)
                {
                    this.AddPackageManifest(viewNode, packageManifest);
                    continue;
                }

                // Not found: Create or search additional view node pattern.
                viewNode = this.GetContentViewNode(packageManifest);
                ReadOnlyCollection<string> viewNodeSteps =
                    PackageManifest.SplitDisplayNodes(packageManifest.DisplayNodesText.GetLocalizedText(this.UiCulture));
                if (viewNodeSteps != null)
                {
                    var level = 0;
                    foreach (string step in viewNodeSteps)
                    {
                        ViewNode stepNode = null;
                        // Only nodes named exactly like the step are reused. GetChildNodes(false)
                        // skips children without packages, and those were just cleared, so a step
                        // node may not be found here and a second node with the same name is
                        // added.
                        if (viewNode.GetChildNodes(false) != null)
                        {
                            foreach (ViewNode childNode in viewNode.GetChildNodes(false).OfType<ViewNode>())
                            {
                                if (childNode.Name == step)
                                {
                                    stepNode = childNode;
                                    break;
                                }
                            }
                        }

                        if (stepNode == null)
                        {
                            // The additional node patterns has to be created.
                            stepNode = new ViewNode { Name = step, AdditionalNode = true };
                            foreach (CultureInfo culture in packageManifest.Cultures)
                            {
                                ReadOnlyCollection<string> stepNodes =
                                    PackageManifest.SplitDisplayNodes(
                                        packageManifest.DisplayNodesText.GetLocalizedText(culture));
                                // Localized paths can have fewer steps than the UI culture path,
                                // so a culture gets text for this level only if its own path
                                // reaches it.
                                if (stepNodes.Count > level)
                                {
                                    stepNode.SetText(culture, stepNodes[level]);
                                }
                            }

                            viewNode.AddViewNode(stepNode);
                        }

                        viewNode = stepNode;
                        level++;
                    }
                }

                // When SplitDisplayNodes yields null, the package is anchored directly on the
                // content view node.
                this.AddPackageManifest(viewNode, packageManifest);
            }
        }

        /// <summary>
        /// Gets the content view node for the given package manifest.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <returns>
        /// The content view node.
        /// </returns>
        public ViewNode GetContentViewNode(PackageManifest packageManifest)
        {
            ViewNode viewNode = null;
            foreach (ViewNode contentViewNode in this.contentNodes)
            {
                // Matching here uses ContentForView, while pattern matching compares Content, so
                // the two placement routes may use different content values.
                if (contentViewNode.ContentType == packageManifest.ContentForView)
                {
                    viewNode = contentViewNode;
                    break;
                }
            }

            // If no content view nodes are found, at the content view nodes
            if (viewNode == null)
            {
                viewNode = new ViewNode
                {
                    ContentType = packageManifest.ContentForView,
                    AdditionalNode = true,
                    Name = packageManifest.ContentText.GetLocalizedText(CultureInfo.InvariantCulture)
                };

                foreach (CultureInfo culture in packageManifest.Cultures)
                {
                    viewNode.SetText(culture, packageManifest.ContentText.GetLocalizedText(culture));
                }

                this.contentNodes.Add(viewNode);
                this.packagesNode.AddViewNode(viewNode);

                // With an empty view file there are no cultures, so the first created content node
                // supplies the culture list from the package's content text. Later packages do not
                // add cultures.
                if (this.cultures.Count == 0)
                {
                    // Maybe the dictionary package directory view is empty. Then, read all cultures from package manifest.
                    foreach (CultureInfo culture in packageManifest.ContentText.Cultures)
                    {
                        this.cultures.Add(culture);
                    }
                }
            }

            return viewNode;
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Adds the package manifest to the list of package manifests and to the view node.
        /// </summary>
        /// <param name="viewNode">The view node.</param>
        /// <param name="packageManifest">The package manifest.</param>
        private void AddPackageManifest(ViewNode viewNode, PackageManifest packageManifest)
        {
            viewNode.AddPackageManifest(packageManifest);
            // The first node a manifest is anchored at is the one kept for path lookup; later
            // additions only add it to the node.
            if (!this.packageManifests.ContainsKey(packageManifest))
            {
                this.packageManifests.Add(packageManifest, viewNode);
            }
        }

        /// <summary>
        /// Searches the package manifest in the include patterns.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        /// <returns>
        /// If found, the ViewNode that contains the include pattern, else <c>null</c>.
        /// </returns>
        internal ViewNode SearchViewNode(PackageManifest packageManifest)
        {
            // Patterns are tried in dictionary enumeration order, and the first matching pattern
            // with the right content type wins.
            foreach (var includePattern in this.includePatterns)
            {
                Regex regex;
                // Each distinct pattern string is compiled once and cached for later Update calls,
                // since the same patterns are matched against every module of every package.
                if (this.regularExpressions.ContainsKey(includePattern.Key))
                {
                    regex = this.regularExpressions[includePattern.Key];
                }
                else
                {
                    // An invalid pattern string throws here, and the exception leaves Update part
                    // way through.
                    regex = new Regex(includePattern.Key);
                    this.regularExpressions.Add(includePattern.Key, regex);
                }

                foreach (PackageModule module in packageManifest.Modules)
                {
                    if (regex.Match(module.Name).Success)
                    {
                        ViewNode viewNode = includePattern.Value;

                        // Search the content view node
                        while (viewNode.ContentType == null && viewNode.Parent != null)
                        {
                            viewNode = viewNode.Parent;
                        }

                        // A module name match alone is not enough: the package is only anchored by
                        // the pattern when its Content equals the content type of the branch
                        // holding the pattern. Otherwise the next pattern is tried.
                        if (viewNode.ContentType == packageManifest.Content)
                        {
                            // Returns the node holding the pattern, not the content node found
                            // while walking up.
                            return includePattern.Value;
                        }
                    }
                }
            }

            return null;
        }
        #endregion

        /// <summary>
        /// Stores the <see cref="ViewNode"/>s that represents the content types.
        /// </summary>
        private readonly List<ViewNode> contentNodes = new List<ViewNode>();

        /// <summary>
        /// Stores the view nodes by the package manifest.
        /// </summary>
        private readonly Dictionary<PackageManifest, ViewNode> packageManifests =
            new Dictionary<PackageManifest, ViewNode>();

        /// <summary>
        /// Stores the include patterns and the associated packages nodes.
        /// </summary>
        private readonly Dictionary<string, ViewNode> includePatterns = new Dictionary<string, ViewNode>();

        /// <summary>
        /// Stores the cultures read from the master package.
        /// </summary>
        private List<CultureInfo> cultures = new List<CultureInfo>();

        /// <summary>
        /// Stores the already used regular expressions
        /// </summary>
        private readonly Dictionary<string, Regex> regularExpressions = new Dictionary<string, Regex>();
    }
}
