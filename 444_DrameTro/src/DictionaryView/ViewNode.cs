/*
 * Represents one node of the package dictionary tree. Each node holds per-culture display texts,
 * the module include patterns assigned to it, the package manifests placed under it, and its child
 * nodes with a back-link to their parent. AddViewNode attaches children and sets their Parent.
 * ContainsPackages and GetChildNodes walk the subtree so empty branches can be hidden, and
 * ClearPackageManifests empties a whole subtree before manifests are reassigned. CompareTo orders
 * siblings by insertion order, placing additional nodes after regular ones and ordering those by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using DrameTro.Manifest;

namespace DrameTro.DictionaryView
{
    public class ViewNode : IComparable
    {
        /// <summary>
        /// Keyed by CultureInfo equality; SetText overwrites any earlier text for the same culture.
        /// </summary>
        private readonly Dictionary<CultureInfo, string> culturedTexts = new Dictionary<CultureInfo, string>();
        private readonly List<string> includePatterns = new List<string>();
        private readonly List<PackageManifest> packageManifests = new List<PackageManifest>();
        private readonly List<ViewNode> viewNodes = new List<ViewNode>();
        
        public bool AdditionalNode { get; set; }
        /// <summary>
        /// Recursive: true when this node or any descendant holds at least one manifest, so a leaf
        /// with no manifests is empty.
        /// </summary>
        public bool ContainsPackages
        {
            get
            {
                if (packageManifests.Count > 0)
                    return true;
                foreach (ViewNode viewNode in viewNodes)
                {
                    if (viewNode.ContainsPackages)
                        return true;
                }
                return false;
            }
        }
        public string ContentType { get; set; }
        /// <summary>
        /// Wraps the live list read-only, so patterns added later are visible through an earlier
        /// result.
        /// </summary>
        public IEnumerable<string> IncludePattern => new ReadOnlyCollection<string>(includePatterns);
        public string Name { get; set; }

        /// <summary>
        /// With includeEmptyNodes false, children whose whole subtree has no packages are dropped;
        /// the remaining children keep insertion order.
        /// </summary>
        public ReadOnlyCollection<ViewNode> GetChildNodes(bool includeEmptyNodes)
        {
            var nodes = new List<ViewNode>();
            foreach (ViewNode viewNode in viewNodes)
            {
                if (includeEmptyNodes || viewNode.ContainsPackages)
                    nodes.Add(viewNode);
            }
            return new ReadOnlyCollection<ViewNode>(nodes);
        }

        public ReadOnlyCollection<PackageManifest> PackageManifests
        {
            get
            {
                // Each read sorts the underlying list in place by package name, so the stored
                // order changes as a side effect of reading.
                packageManifests.Sort(ComparePackageManifests);
                return new ReadOnlyCollection<PackageManifest>(packageManifests);
            }
        }

        public ViewNode Parent { get; set; }

        public void AddIncludePattern(string includePattern)
        {
            if (String.IsNullOrEmpty(includePattern))
                return;
            // Duplicate patterns are ignored using exact, case-sensitive string equality.
            if (!includePatterns.Contains(includePattern))
            {
                includePatterns.Add(includePattern);
            }
        }

        public void AddPackageManifest(PackageManifest packageManifest)
        {
            if (packageManifest == null)
                return;
            // Duplicates are detected with the manifest type's Equals.
            if (!packageManifests.Contains(packageManifest))
            {
                packageManifests.Add(packageManifest);
            }
        }

        public void AddViewNode(ViewNode viewNode)
        {
            if (viewNode == null)
                return;
            if (!viewNodes.Contains(viewNode))
            {
                viewNodes.Add(viewNode);
                // Setting Parent here is what CompareTo relies on to find sibling positions.
                viewNode.Parent = this;
            }
        }

        public void ClearPackageManifests()
        {
            // Clears this node and, recursively, every descendant.
            packageManifests.Clear();
            foreach (ViewNode viewNode in viewNodes)
                viewNode.ClearPackageManifests();
        }

        /// <summary>
        /// Falls back from the exact culture to invariant and then to Name; for a node with de-DE
        /// and invariant texts, asking for fr-FR returns the invariant text.
        /// </summary>
        public string GetText(CultureInfo culture)
        {
            if (culturedTexts.ContainsKey(culture))
            {
                return culturedTexts[culture];
            }
            if (culturedTexts.ContainsKey(CultureInfo.InvariantCulture))
            {
                return culturedTexts[CultureInfo.InvariantCulture];
            }
            return Name;
        }

        public void SetText(CultureInfo culture, string text)
        {
            culturedTexts[culture] = text;
        }
        
        private static int ComparePackageManifests(PackageManifest pm1, PackageManifest pm2)
        {
            // Ordinal comparison puts uppercase before lowercase, so "Zeta" sorts before "alpha".
            return string.Compare(pm1.PackageName.Text, pm2.PackageName.Text, StringComparison.Ordinal);
        }

        public int CompareTo(object obj)
        {
            if (obj == null)
                return 1;
            try
            {
                ViewNode otherNode = obj as ViewNode;
                if (otherNode == null)
                    throw new ArgumentException("Object is not a ViewNode");
                // Two regular nodes under a parent compare by their position in the parent's child
                // list; if the other node is not in that list, IndexOf gives -1 and this node
                // sorts after it.
                if (Parent != null && AdditionalNode == false && otherNode.AdditionalNode == false)
                {
                    if (otherNode.Parent != null && !ReferenceEquals(Parent, otherNode.Parent))
                        throw new ArgumentException("Only ViewNodes at the same level (with the same parent) can be compared.");
                    int index = Parent.viewNodes.IndexOf(this);
                    int index2 = Parent.viewNodes.IndexOf(otherNode);
                    return index.CompareTo(index2);
                }
                // Additional nodes always follow regular ones; two additional nodes, or nodes
                // without a parent, are ordered by Name using ordinal comparison.
                if (AdditionalNode && otherNode.AdditionalNode == false)
                    return 1;
                if (AdditionalNode == false && otherNode.AdditionalNode)
                    return -1;
                return String.Compare(Name, otherNode.Name, StringComparison.Ordinal);
            }
            catch
            {
                // The ArgumentExceptions thrown above are caught here too, so the method never
                // throws and returns 1 for a non-ViewNode or a node under a different parent.
                return 1;
            }
        }
    }
}
