namespace PELTELOR.ElreVia.LibManObject
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core;

    /// <summary>
    /// Node class to resolve lib man items just in time.
    /// </summary>
    internal class LibManNode : ILibManNode3
    {
        private readonly LibManNodeContextInformation _ci;

        private readonly ILibManItem _item;

        private LibManNode() { }

        /// <summary>
        /// Recursion is detected by matching display name against ancestors; the first match found
        /// stops expansion below this node.
        /// </summary>
        internal LibManNode(LibManNode parentNode, IManagedLibrary managedLibrary, ILibManItem item, LibManNodeContextInformation ci) 
        {
            this.ParentNode = parentNode;
            this.ManagedLibrary = managedLibrary;
            _ci = ci;
            _item = item;

            if (this.ManagedLibrary != null)
            {
                for (var temp = this.ParentNode; temp != null; temp = temp.ParentNode)
                {
                    if (temp.ManagedLibrary != null && temp.ManagedLibrary.DisplayName == managedLibrary.DisplayName)
                    {
                        this.RecursionNode = temp;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The parent node. Used for recursion detection.
        /// </summary>
        public ILibManNode ParentNode { get; }

        /// <summary>
        /// Returns the child nodes of this lib man node.
        /// </summary>
        public IEnumerable<ILibManNode> ChildNodes
        {
            get
            {
                ILibManItem [] dependencies;
                // Cache is keyed by item Name and shared across the whole tree, so every node with
                // the same name reuses the first dependency list, including placeholders resolved
                // per device.
                if (!_ci.dependencyCache.TryGetValue(_item.Name, out dependencies))
                {
                    dependencies = _item.GetDependencies(_ci.ctx);
                    _ci.dependencyCache[_item.Name] = dependencies;
                }
                // A recursion node yields no children, which keeps the lazily built tree finite.
                if (dependencies != null && this.RecursionNode == null)
                {
                    for (var i = 0; i < dependencies.Length; i++)
                    {
                        // New child nodes are created on every enumeration; only the dependency
                        // arrays are cached.
                        var node = LibManObject.CreateLibManNode(_ci, this, dependencies[i]);
                        yield return node;
                    }
                }
            }
        }

        public ILibManNode RecursionNode { get; }

        public long Id => _item.Id;

        /// <summary>
        /// Falls back to Id when the item carries no static id.
        /// </summary>
        public long StaticId => _item is ILibManItemWithStaticId withStaticId ? withStaticId.StaticId : this.Id;

        public ILibManItem Item => _item;

        public IManagedLibrary ManagedLibrary { get; }
    }

    internal class LibManNodeContextInformation
    {
        /// <summary>
        /// Holds the exhanged data between build request and lib man item.
        /// </summary>
        public ILibraryResolutionContext ctx;

        /// <summary>
        /// Cache for the resolved managed library objects.
        /// </summary>
        public Dictionary<string, IManagedLibrary> managedLibraryCache;

        /// <summary>
        /// Cache for resolved dependencies of a lib man item.
        /// </summary>
        public Dictionary<string, ILibManItem[]> dependencyCache;
    } //end class
} //end namespace
