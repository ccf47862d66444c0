/*
 * Base for nodes of the hotkeys comparison tree. Each node holds the content provider that built
 * it and an ordered list of child nodes, which derived nodes fill through AddChild and may sort by
 * display text once all children are in place; single-node equality and the text are left to
 * derived classes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    internal abstract class DiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider
    {
        protected readonly HotkeysDiffContentProvider _provider;
        /// <summary>
        /// Children in insertion order until SortChildrenByString is called.
        /// </summary>
        private readonly LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();

        protected DiffNodeBase(HotkeysDiffContentProvider provider)
        {
            Debug.Assert(provider != null, "provider != null");
            _provider = provider;
        }

        internal void AddChild(IDiffGenericNode node)
        {
            Debug.Assert(node != null, "node != null");
            _children.Add(node);
        }

        public IList<IDiffGenericNode> ChildNodes
        {
            get { return _children; }
        }

        public virtual Icon Icon
        {
            get { return null; }
        }

        public IDiffGenericContentProviderBase Provider
        {
            get { return _provider; }
        }

        /// <summary>
        /// Sorts the child list by the child texts
        /// To be used by derived classes constructor invoked AFTER initialization of all children
        /// </summary>
        internal void SortChildrenByString()
        {
            // string.Compare without a culture argument orders by the current culture, and a null
            // text sorts before any other.
            _children.Sort((left, right) => string.Compare(left.GetString(), right.GetString()));
        }

        public abstract bool EqualsFlat(IDiffGenericNode other);

        public abstract string GetString();
    }
}
