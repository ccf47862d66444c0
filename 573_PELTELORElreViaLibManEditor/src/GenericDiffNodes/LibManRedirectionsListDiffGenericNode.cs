/*
 * Lists the placeholder redirections of a library-manager object as a diff node. Create turns a
 * placeholder-to-target dictionary into LibManRedirectionDiffGenericNode children, sorted by
 * placeholder, and links each child back to this list. InsertAndDeleteFromList applies whole-entry
 * changes through the ILibManObject5 PlaceholderRedirection of the target object. Changes to a
 * single target go through the children instead.
 */
namespace PELTELOR.ElreVia.LibManEditor.GenericDiffNodes
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.LibManObject;

    [System.Diagnostics.DebuggerDisplay("Redirections {ChildNodes.Length}")]
    public class LibManRedirectionsListDiffGenericNode : IDiffGenericListNode
    {
        private LibManRedirectionsListDiffGenericNode(LibManRedirectionDiffGenericNode[] childNodes)
        {
            ChildNodes = childNodes ?? throw new ArgumentNullException(nameof(childNodes));
        }

        public static LibManRedirectionsListDiffGenericNode Create(Dictionary<string, string> redirections)
        {
            // Sorting by key gives both sides of the comparison the same order, whatever the
            // dictionary's enumeration order.
            var childNodes = redirections.OrderBy(r => r.Key).Select(r => LibManRedirectionDiffGenericNode.Create(r.Key, r.Value)).ToArray();
            var result = new LibManRedirectionsListDiffGenericNode(childNodes);

            foreach (var childNode in childNodes)
                childNode.Parent = result;

            return result;
        }

        public LibManRedirectionDiffGenericNode[] ChildNodes { get; }

        IList<IDiffGenericNode> IDiffGenericNode.ChildNodes => ChildNodes;

        public Icon Icon => APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibManRedirectionsListDiffGenericNode), @"PELTELOR.ElreVia.LibManEditor.Resources.Placeholders.ico");

        /// <summary>
        /// Any two redirection lists match, so only the entries can differ.
        /// </summary>
        public bool EqualsFlat(IDiffGenericNode other) => other is LibManRedirectionsListDiffGenericNode;

        /// <summary>
        /// Deleted placeholders are given a null resolution, and inserted ones are given their
        /// node's value. Because deletions run first, a placeholder in both sets keeps the inserted
        /// target. Objects without ILibManObject5 are left unchanged.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            if (obj is ILibManObject5 lmo)
            {
                foreach (var deletion in deletions.OfType<LibManRedirectionDiffGenericNode>())
                    lmo.PlaceholderRedirection.SetRedirectedPlaceholderResolution(deletion.Placeholder, null);

                foreach (var insertion in insertions.OfType<LibManRedirectionDiffGenericNode>())
                    lmo.PlaceholderRedirection.SetRedirectedPlaceholderResolution(insertion.Placeholder, insertion.RedirectionNode.Value);
            }
        }

        public string GetString() => Strings.Diff_RedirectionsNode;
    }
}
