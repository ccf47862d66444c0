/*
 * Represents one library item in the diff tree and serves as the anchor that its child setters use
 * to reach the matching item in a target object. Create always adds a namespace node. It adds a
 * default-resolution node only for placeholder items, and then adds the attribute node, so there
 * are two or three children in that order. Each child gets this node as Parent, and its setter
 * calls GetModifiableLibManItem to find the item by Id before writing. Items are matched across
 * the two sides by name.
 */
namespace PELTELOR.ElreVia.LibManEditor.GenericDiffNodes
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.ProjectCompare;

    [System.Diagnostics.DebuggerDisplay("{Item.Name,nq}")]
    public class LibraryItemDiffGenericNode : IDiffGenericListMemberNodeWithParent
    {
        public int VirtualIndex { get; set; } = -1;

        private LibraryItemDiffGenericNode(ILibManItem item, params IDiffGenericNode[] children)
        {
            Item = item ?? throw new ArgumentNullException(nameof(item));
            ChildNodes = children;
        }

        public static LibraryItemDiffGenericNode Create(ILibManItem item, ILibManObject lmo)
        {
            var children = new List<IDiffGenericNode>();
            // The setter is typed to ILibManItem, so it applies to any item that Find returns.
            var namespaceNode = new NamedSimpleValueDiffGenericNode<LibraryItemDiffGenericNode, string>(Strings.Diff_NamespaceNode, item.Namespace, MakeSetter<ILibManItem>((itm, value) => itm.Namespace = value));

            children.Add(namespaceNode);

            // Stays null for items that are not placeholders, which is why the Parent assignment
            // below is guarded.
            NamedSimpleValueDiffGenericNode<LibraryItemDiffGenericNode, string> defaultResolutionNode = null;

            if (item is IPlaceholderLibManItem ph)
            {
                defaultResolutionNode = new NamedSimpleValueDiffGenericNode<LibraryItemDiffGenericNode, string>(Strings.Diff_DefaultResolutionNode, ph.DefaultResolution, MakeSetter<IPlaceholderLibManItem>((itm, value) => itm.DefaultResolution = value));

                children.Add(defaultResolutionNode);
            }
            var attributeNode = LibManAttributesDiffGenericNode.Create(ExtendedLibManItemAttributes.CreateFromItem(item));

            children.Add(attributeNode);

            var result = new LibraryItemDiffGenericNode(item, children.ToArray());

            // Parents are set after the node exists because the constructor takes the finished
            // child array. The setters depend on these links.
            namespaceNode.Parent = result;
            attributeNode.Parent = result;

            if (defaultResolutionNode != null)
                defaultResolutionNode.Parent = result;

            return result;
        }

        /// <summary>
        /// Wraps a typed setter. At assignment it finds the item in the modifiable object and
        /// applies the setter only when that item is a TItem. Otherwise, or when no item is found,
        /// nothing is written.
        /// </summary>
        private static Action<IObject, LibraryItemDiffGenericNode, string> MakeSetter<TItem>(Action<TItem, string> setter)
        {
            return (obj, node, value) =>
            {
                var libManItem = node.GetModifiableLibManItem(obj);

                if (libManItem is TItem item)
                    setter(item, value);
            };
        }

        public ILibManItem GetModifiableLibManItem(IObject obj)
        {
            // Returns null when the object is not an ILibManObject. Lookup uses this node's
            // Item.Id, while EqualsFlat compares by name.
            return (obj as ILibManObject)?.Find(Item.Id);
        }

        public IDiffGenericListNode Parent { get; set; }

        public ILibManItem Item { get; }

        public IList<IDiffGenericNode> ChildNodes { get; }

        public Icon Icon => APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryItemDiffGenericNode), @"PELTELOR.ElreVia.LibManEditor.Resources.ManagedLibrary.ico");

        public bool EqualsFlat(IDiffGenericNode other) => EqualsFlat(other as LibraryItemDiffGenericNode);

        /// <summary>
        /// A null or non-item argument gives false.
        /// </summary>
        public bool EqualsFlat(LibraryItemDiffGenericNode other) => other != null && Item.Name == other.Item.Name;

        public string GetString() => Item.Name;
    }
}
