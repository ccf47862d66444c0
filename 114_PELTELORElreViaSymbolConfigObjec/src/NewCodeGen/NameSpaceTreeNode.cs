using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigObject.NewCodeGen
{
    /// <summary>
    /// A node of the symbol tree (the root, a namespace branch or a symbol); a node joins its
    /// parent when it is created.
    /// </summary>
    internal abstract class NameSpaceTreeNode
    {
        /// <summary>
        /// The index a node has before its parent sorts its children.
        /// </summary>
        internal const int MIN_VALUE = -2;

        internal readonly SymbolConfigDataModel Model;
        internal readonly AbstractNameSpaceContainerNode ParentNode;
        internal readonly string Name;
        /// <summary>
        /// The array of the parent that holds this node's implementation (branches, variables).
        /// </summary>
        internal readonly SuffixType ImplementationArraySuffix;
        /// <summary>
        /// The variable whose path created the node, for messages.
        /// </summary>
        internal readonly AbstractExportedVariable PositionVariable;

        internal NamespaceNodeFlags NamespaceNodeFlagsValue { get; set; }

        /// <summary>
        /// The node's position among the sorted children of its parent.
        /// </summary>
        internal int InterfaceIndex { get; set; }

        private string _lowerCaseName;

        internal NameSpaceTreeNode(SymbolConfigDataModel model, AbstractNameSpaceContainerNode parentNode, string name, SuffixType suffix,
                                   AbstractExportedVariable positionVariable, NamespaceNodeFlags flags)
        {
            Model = model;
            ParentNode = parentNode;
            Name = name;
            ImplementationArraySuffix = suffix;
            PositionVariable = positionVariable;
            NamespaceNodeFlagsValue = flags;
            InterfaceIndex = MIN_VALUE;
            if (parentNode != null)
                parentNode.Add(this);
        }

        internal bool Hidden
        {
            get { return NamespaceNodeFlagsValue.HasFlag(NamespaceNodeFlags.NodeFlagHidden); }
        }

        internal string LowerCaseName
        {
            get { return _lowerCaseName ?? (_lowerCaseName = Name.ToLowerInvariant()); }
        }

        internal virtual NameSpaceRootNode RootNode
        {
            get { return ParentNode.RootNode; }
        }

        /// <summary>
        /// The names from below the root down to this node, joined by dots.
        /// </summary>
        internal string GetFullPath()
        {
            var names = new List<string>();
            for (NameSpaceTreeNode node = this; node != null && node.ParentNode != null; node = node.ParentNode)
                names.Insert(0, node.Name);
            return string.Join(".", names);
        }

        internal abstract void Visit(INameSpaceTreeVisitor visitor);

        /// <summary>
        /// Takes this node's index among its parent's children of its kind and counts it.
        /// </summary>
        public abstract void IncreaseYourCounter(AbstractNameSpaceContainerNode node);

        public override string ToString()
        {
            return GetFullPath();
        }
    }
}
