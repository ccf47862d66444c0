/*
 * Represents the attribute flags of one library item as a node in the generic diff tree, with one
 * boolean child per flag. Create reads the current flag values from an
 * ExtendedLibManItemAttributes, builds the named children and links each child back to the new
 * node. A write goes from a child's Setter into a CreateSetter closure, then to the owning
 * LibraryItemDiffGenericNode, which finds the matching item in the target object. Because the
 * closures reach the item through Parent, the Parent of this node must be set before any value is
 * assigned.
 */
namespace PELTELOR.ElreVia.LibManEditor.GenericDiffNodes
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.ProjectCompare;

    public class LibManAttributesDiffGenericNode : IDiffGenericNode
    {
        private LibManAttributesDiffGenericNode(IDiffGenericNode[] children)
        {
            ChildNodes = children;
        }

        public static LibManAttributesDiffGenericNode Create(ExtendedLibManItemAttributes attributes)
        {
            // Each child captures a setter typed to the attribute interface that declares its
            // flag. Sorting by Name makes the displayed order follow the display strings, not the
            // order written here.
            var children = new[]
            {
                new NamedSimpleValueDiffGenericNode<LibManAttributesDiffGenericNode, bool>(Strings.Diff_OptionalAttributeNodeName, attributes.Optional, CreateSetter<IExtendedLibManItemAttributes5>((x, v) => x.Optional = v)),
                new NamedSimpleValueDiffGenericNode<LibManAttributesDiffGenericNode, bool>(Strings.Diff_QualifiedOnlyAttributeNodeName, attributes.QualifiedOnly, CreateSetter<IExtendedLibManItemAttributes4>((x, v) => x.QualifiedOnly = v)),
                new NamedSimpleValueDiffGenericNode<LibManAttributesDiffGenericNode, bool>(Strings.Diff_LinkAllContentAttributeNodeName, attributes.LinkAllContent, CreateSetter<IExtendedLibManItemAttributes3>((x, v) => x.LinkAllContent = v)),
                new NamedSimpleValueDiffGenericNode<LibManAttributesDiffGenericNode, bool>(Strings.Diff_SystemLibraryAttributeNodeName, attributes.SystemLibrary, CreateSetter<IExtendedLibManItemAttributes2>((x, v) => x.SystemLibrary = v)),
                new NamedSimpleValueDiffGenericNode<LibManAttributesDiffGenericNode, bool>(Strings.Diff_HideWhenReferencedAsDependecyAttributeNodeName, attributes.HideWhenReferencedAsDependency, CreateSetter<IExtendedLibManItemAttributes>((x, v) => x.HideWhenReferencedAsDependency = v)),
				new NamedSimpleValueDiffGenericNode<LibManAttributesDiffGenericNode, bool>(Strings.Diff_PublishSymbolsInContainerAttributeNodeName, attributes.PublishSymbolsInContainer, CreateSetter<IExtendedLibManItemAttributes>((x, v) => x.PublishSymbolsInContainer = v)),
            }.OrderBy(x => x.Name).ToArray();
            var result = new LibManAttributesDiffGenericNode(children);

            // The back reference is needed because each child's setter receives this node as its
            // parent argument.
            foreach (var child in children)
                child.Parent = result;

            return result;
        }
		
        /// <summary>
        /// Adapts a typed setter to the delegate shape NamedSimpleValueDiffGenericNode expects. At
        /// assignment it finds the item in the modifiable object through parent.Parent. If no item
        /// is found, or the item does not implement T, the assignment does nothing.
        /// </summary>
        private static Action<IObject, LibManAttributesDiffGenericNode, bool> CreateSetter<T>(Action<T, bool> setter)
        {
            return (obj, parent, value) =>
            { 
                var item = parent.Parent.GetModifiableLibManItem(obj);

                if (item is T itemAsSpecificType)
                    setter(itemAsSpecificType, value);
            };
        }

        public LibraryItemDiffGenericNode Parent { get; set; }


        public IList<IDiffGenericNode> ChildNodes { get; }

        public Icon Icon => null;

        /// <summary>
        /// Any two attribute nodes match at this level, so differences show up only among the flag
        /// children.
        /// </summary>
        public bool EqualsFlat(IDiffGenericNode other) => other is LibManAttributesDiffGenericNode;

        public string GetString() => Strings.Diff_AttributeNodeName;
    }
}
