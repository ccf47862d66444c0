/*
 * Wraps an existing library manager node and gives it a child list that is filled by hand instead
 * of computed from dependencies. Identity, managed library and item are read through from the
 * wrapped node. Parent links and children are set by the caller, and recursion is never reported,
 * so the shape of the tree depends only on what the caller adds.
 */
namespace PELTELOR.ElreVia.LibManObject
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Library manager node class used for "static" requests.
    /// </summary>
    internal class LibManNodeStatic : ILibManNode3
    {
        /// <summary>
        /// List of child nodes.
        /// </summary>
        private List<ILibManNode> _childNodes;
        private readonly ILibManNode _lim;

        public LibManNodeStatic(ILibManNode lim)
        {
            _lim = lim;
        }

        public IEnumerable<ILibManNode> ChildNodes
        {
            get
            {
                // The list is created on the first AddChildNode, so a node that never got children
                // returns an empty sequence instead of null.
                if (_childNodes == null)
                    return Enumerable.Empty<ILibManNode>();
                return _childNodes;
            }
        }

        /// <summary>
        /// The child's ParentNode is not set here; the caller has to assign it separately.
        /// </summary>
        public void AddChildNode(LibManNodeStatic lms)
        {
            if (_childNodes == null)
            {
                _childNodes = new List<ILibManNode>();
            }
            _childNodes.Add(lms);
        }

        public long Id => _lim.Id;

        /// <summary>
        /// If the wrapped node does not implement ILibManNode2, the static id falls back to the
        /// plain Id.
        /// </summary>
        public long StaticId => this._lim is ILibManNode2 withStaticId ? withStaticId.StaticId : this.Id;
        
        public IManagedLibrary ManagedLibrary => _lim.ManagedLibrary;

        public ILibManNode ParentNode { get; set; }

        public ILibManNode RecursionNode => null;

        public ILibManNode LMOrg => _lim;

        /// <summary>
        /// Null when the wrapped node is not an ILibManNode3.
        /// </summary>
        public ILibManItem Item => _lim is ILibManNode3 node ? node.Item : null;
    }
}
