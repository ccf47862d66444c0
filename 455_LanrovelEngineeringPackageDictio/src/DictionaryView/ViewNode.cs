using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Lanrovel.Engineering.Lpk.Manifest;

namespace Lanrovel.Engineering.PackageDictionaries.DictionaryView
{
    /// <summary>
    /// A node in the structure of the <see cref="PackageDictionaryView">package directory view</see>. 
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1604:ElementDocumentationMustHaveSummary", Justification = "Property is documented with its field")]
    public class ViewNode : IComparable
    {
        /// <summary>
        /// Stores the text in different cultures.
        /// </summary>
        private readonly Dictionary<CultureInfo, string> culturedTexts = new Dictionary<CultureInfo, string>();

        /// <summary>
        /// List of include patterns for this ViewNode.
        /// </summary>
        private readonly List<string> includePatterns = new List<string>();

        /// <summary>
        /// Stores the <see cref="PackageManifest">package manifests</see>.
        /// </summary>
        private readonly List<PackageManifest> packageManifests = new List<PackageManifest>();

        /// <summary>
        /// Stores the view nodes that contains the <see cref="PackageManifest"/>
        /// </summary>
        private readonly List<ViewNode> viewNodes = new List<ViewNode>();

        /// <summary>
        /// Gets a value indicating whether this is an additional node, that wasn't defined in the dictionary view.
        /// </summary>
        /// <value>
        /// <c>true</c> if [additional node]; otherwise, <c>false</c>.
        /// </value>
        public bool AdditionalNode { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has <see cref="PackageManifest">package manifests</see>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance contains packages; otherwise, <c>false</c>.
        /// </value>
        public bool ContainsPackages
        {
            get
            {
                if (this.packageManifests.Count > 0)
                {
                    return true;
                }

                // Recursive over the whole subtree. A node counts as non-empty when any descendant
                // has a manifest.
                foreach (ViewNode viewNode in this.viewNodes)
                {
                    if (viewNode.ContainsPackages)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the content types for which the package directory view is intended.
        /// </summary>
        /// <value>The content.</value>
        public string ContentType { get; set; }

        /// <summary>
        /// A list of include patterns the platform directory tree uses to read package manifests.
        /// </summary>
        /// <value>The include patterns.</value>
        public IEnumerable<string> IncludePattern
        {
            get
            {
                return new ReadOnlyCollection<string>(this.includePatterns);
            }
        }

        /// <summary>
        /// Gets or sets the name of this <see cref="ViewNode"/>.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        /// <param name="includeEmptyNodes">if set to <c>true</c> the child view nodes, that didn't contain package manifests, are included.</param>
        /// <returns>
        /// The child nodes.
        /// </returns>
        public ReadOnlyCollection<ViewNode> GetChildNodes(bool includeEmptyNodes)
        {
            var childViewNodes = new List<ViewNode>();
            foreach (ViewNode viewNode in this.viewNodes)
            {
                if (includeEmptyNodes || viewNode.ContainsPackages)
                {
                    childViewNodes.Add(viewNode);
                }
            }

            return new ReadOnlyCollection<ViewNode>(childViewNodes);
        }

        /// <summary>
        /// A list of <see cref="PackageManifest">package manifests</see> included by this node in the package directory tree. 
        /// </summary>
        /// <value>The package manifests.</value>
        public ReadOnlyCollection<PackageManifest> PackageManifests
        {
            get
            {
                // The getter sorts the stored list in place on every read, ordinal by package
                // name, so the order is the same whatever order packages were added in.
                this.packageManifests.Sort(ComparePackageManifests);
                return new ReadOnlyCollection<PackageManifest>(this.packageManifests);
            }
        }

        /// <summary>
        /// Gets or sets the parent <see cref="ViewNode"/>.
        /// </summary>
        /// <value>
        /// The parent <see cref="ViewNode"/>.
        /// </value>
        public ViewNode Parent { get; set; }

        #region Methodes

        /// <summary>
        /// Adds the include pattern.
        /// </summary>
        /// <param name="includePattern">The include pattern.</param>
        public void AddIncludePattern(string includePattern)
        {
            if (string.IsNullOrEmpty(includePattern))
            {
                return;
            }

            if (!this.includePatterns.Contains(includePattern))
            {
                this.includePatterns.Add(includePattern);
            }
        }

        /// <summary>
        /// Adds the package manifest.
        /// </summary>
        /// <param name="packageManifest">The package manifest.</param>
        public void AddPackageManifest(PackageManifest packageManifest)
        {
            if (packageManifest == null)
            {
                return;
            }

            // List.Contains uses the manifest's equality, so a manifest already on this node is
            // not added again.
            if (!this.packageManifests.Contains(packageManifest))
            {
                this.packageManifests.Add(packageManifest);
            }
        }

        /// <summary>
        /// Adds the view node.
        /// </summary>
        /// <param name="viewNode">The view node.</param>
        public void AddViewNode(ViewNode viewNode)
        {
            if (viewNode == null)
            {
                return;
            }

            if (!this.viewNodes.Contains(viewNode))
            {
                this.viewNodes.Add(viewNode);
                // The node's Parent is set only when it is first added. The same node added to a
                // second parent stays in the first parent's list too, and Parent then points to
                // the latest parent.
                viewNode.Parent = this;
            }
        }

        /// <summary>
        /// Clears the package manifests.
        /// </summary>
        /// <remarks>Clears the child view nodes recursivly.</remarks>
        public void ClearPackageManifests()
        {
            this.packageManifests.Clear();

            foreach (ViewNode viewNode in this.viewNodes)
            {
                viewNode.ClearPackageManifests();
            }
        }

        /// <summary>
        /// Gets the text of this node for the given culture.
        /// </summary>
        /// <param name="culture">The ui culture.</param>
        /// <returns>
        /// The node text at given culture. If no culture-specific text is found, the 
        /// <see cref="P:System.Globalization.CultureInfo.InvariantCulture">Invariant</see> culture is used.
        /// </returns>
        public string GetText(CultureInfo culture)
        {
            // Lookup falls back from the requested culture to the invariant text and then to Name,
            // so it does not return null unless the stored text is null.
            if (this.culturedTexts.ContainsKey(culture))
            {
                return this.culturedTexts[culture];
            }

            if (this.culturedTexts.ContainsKey(CultureInfo.InvariantCulture))
            {
                return this.culturedTexts[CultureInfo.InvariantCulture];
            }

            return Name;
        }

        /// <summary>
        /// Sets the node text for the specified culture.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <param name="text">The text.</param>
        public void SetText(CultureInfo culture, string text)
        {
            // Setting text again for a culture replaces the earlier text.
            this.culturedTexts[culture] = text;
        }

        /// <summary>
        ///     Compares the text of the two metadata tree package manifests.
        /// </summary>
        /// <param name="pm1">The first package manifest.</param>
        /// <param name="pm2">The second package manifest.</param>
        /// <returns>
        ///     -1 if the first package manifest is less than the second package manifest, 0 if the two package manifests are
        ///     equal and 1 if the first package manifest is greater than the second package manifest.
        /// </returns>
        private static int ComparePackageManifests(PackageManifest pm1, PackageManifest pm2)
        {
            return string.Compare(pm1.PackageName.Text, pm2.PackageName.Text, StringComparison.Ordinal);
        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an integer that
        /// indicates whether the current instance precedes, follows, or occurs in the same position in the sort
        /// order as the other object.
        /// </summary>
        /// <param name="obj">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared.
        /// The return value has these meanings: Value Meaning Less than zero This instance precedes
        /// <paramref name="obj"/> in the sort order. Zero This instance occurs in the same position in the sort
        /// order as <paramref name="obj"/>. Greater than zero This instance follows <paramref name="obj"/> in the
        /// sort order.
        /// </returns>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                // Null sorts before every node.
                return 1;
            }

            try
            {
                var viewNode = obj as ViewNode;
                if (viewNode == null)
                {
                    throw new ArgumentException("Object is not a ViewNode");
                }

                // Nodes from the view file are ordered by where they sit in their parent's list,
                // so the order in the XML file is kept.
                if (this.Parent != null && !this.AdditionalNode && !viewNode.AdditionalNode)
                {
                    // If the other node has no parent, the check is skipped and IndexOf returns
                    // -1, so this node sorts after it.
                    if (viewNode.Parent != null && this.Parent != viewNode.Parent)
                    {
                        throw new ArgumentException(
                           "Only ViewNodes at the same level (with the same parent) can be compared.");
                    }

                    int thisIndex = this.Parent.viewNodes.IndexOf(this);
                    int compareToIndex = this.Parent.viewNodes.IndexOf(viewNode);
                    return thisIndex.CompareTo(compareToIndex);
                }

                // Generated nodes sort after nodes from the view file, and generated nodes sort
                // among themselves by ordinal Name.
                if (this.AdditionalNode && !viewNode.AdditionalNode)
                {
                    return 1;
                }

                if (!this.AdditionalNode && viewNode.AdditionalNode)
                {
                    return -1;
                }

                return string.Compare(this.Name, viewNode.Name, StringComparison.Ordinal);
            }
            catch
            {
                return 1; // if any other exception occurred, report this object to be "greater".
            }
        }
        #endregion
    }
}
