/*
 * Abstract base for the nodes of a diff tree over hierarchical properties. Each node keeps its
 * child list and the content provider that built it. Subclasses add children through AddChild and
 * define flat equality and display text, and Provider hands the diff framework the provider that
 * performs accept operations for the node.
 */
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// Base class for all DiffGeneric Node types.
    /// </summary>
    internal abstract class DiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        /// <summary>
        /// Children in the order AddChild received them; ChildNodes returns this list itself, not a
        /// copy.
        /// </summary>
        private readonly List<IDiffGenericNode> _children;
        protected readonly HierarchicalPropertiesDiffContentProvider _provider;

        /// <summary>
        /// Guard.NotNull rejects a null provider, so Provider never returns null for a constructed
        /// node.
        /// </summary>
        protected DiffNodeBase(HierarchicalPropertiesDiffContentProvider provider)
        {
            Guard.NotNull(provider, "provider");
            _children = new List<IDiffGenericNode>();
            _provider = provider;
        }

        internal void AddChild(IDiffGenericNode node)
        {
            _children.Add(node);
        }

        #region IDiffNodeBase Members

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);
        #endregion

        #region IDiffNode Members

        /// <summary>
        /// Always null; these nodes carry no icon of their own.
        /// </summary>
        public Icon Icon
        {
            get { return null; }
        }

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        /// <summary>
        /// Returns the string representation of the node.
        /// </summary>
        public abstract string GetString();
        #endregion
    }
}
