/*
 * Represents one placeholder redirection as a diff list member. The placeholder is the node's
 * identity, and the redirection target is its single SimpleValueDiffGenericNode child. Create sets
 * that child's Context to this node. When a changed target is written, the child calls AssignValue
 * here, which stores the placeholder resolution on the ILibManObject5 view of the target object.
 */
namespace PELTELOR.ElreVia.LibManEditor.GenericDiffNodes
{
    using System.Collections.Generic;
    using System.Drawing;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.LibManObject;

    [System.Diagnostics.DebuggerDisplay("{Placeholder,nq}")]
    public class LibManRedirectionDiffGenericNode : IDiffGenericListMemberNodeWithParent, ISimpleValueContext<string>
    {
        public readonly string Placeholder;

        /// <summary>
        /// Always holds exactly one element, the redirection value node, which is exposed both as
        /// RedirectionNode and as ChildNodes.
        /// </summary>
        private readonly SimpleValueDiffGenericNode<string>[] _children;
        public int VirtualIndex { get; set; } = -1;

        private LibManRedirectionDiffGenericNode(string placeholder, SimpleValueDiffGenericNode<string> redirectionNode)
        {
            Placeholder = placeholder;

            _children = new[] { redirectionNode };
        }

        public static LibManRedirectionDiffGenericNode Create(string placeholder, string redirection)
        {
            var redirectionNode = new SimpleValueDiffGenericNode<string>(redirection);
            var result = new LibManRedirectionDiffGenericNode(placeholder, redirectionNode);

            // Without this link, the child's AssignValue would do nothing.
            redirectionNode.Context = result;

            return result;
        }

        public IDiffGenericListNode Parent { get; set; }

        public SimpleValueDiffGenericNode<string> RedirectionNode => _children[0];

        public IList<IDiffGenericNode> ChildNodes => _children;

        public Icon Icon => null;

        /// <summary>
        /// Nodes match on the placeholder only. A changed redirection target is therefore reported
        /// on the child value node, not on this node.
        /// </summary>
        public bool EqualsFlat(IDiffGenericNode other) => other is LibManRedirectionDiffGenericNode node && node.Placeholder == Placeholder;

        public string GetString() => Placeholder;

        /// <summary>
        /// Objects that do not implement ILibManObject5 are left unchanged.
        /// </summary>
        public void AssignValue(IObject modifiableObject, string value)
        {
            if (modifiableObject is ILibManObject5 lmo)
                lmo.PlaceholderRedirection.SetRedirectedPlaceholderResolution(Placeholder, value);
        }
    }
}
