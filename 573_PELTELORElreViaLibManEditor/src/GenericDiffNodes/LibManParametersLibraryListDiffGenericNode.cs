/*
 * Represents the parameter values of one library as a diff node, keyed by library name. It is a
 * list node, because its children are the individual parameter nodes, and also a member of the
 * top-level parameters list. Create reads the values from the ILibManObject11 view of the object.
 * InsertAndDeleteFromList edits single parameters. RemoveAll and AddAll replace the whole set when
 * the parent list inserts or deletes this library. All writes go into the dictionary that
 * GetParameterValues returns for this node's Name.
 */
namespace PELTELOR.ElreVia.LibManEditor.GenericDiffNodes
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;
    using PELTELOR.ElreVia.ObjectManager;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.Core.Objects;

    [System.Diagnostics.DebuggerDisplay("Parameters {ChildNodes.Length}")]
    public class LibManParametersLibraryListDiffGenericNode : IDiffGenericListNode, IDiffGenericListMemberNodeWithParent
    {
        /// <summary>
        /// Starts at -1 so the node has no virtual position until one is assigned.
        /// </summary>
        public int VirtualIndex { get; set; } = -1;

        private LibManParametersLibraryListDiffGenericNode(string name, LibManParameterDiffGenericNode[] childNodes)
        {
            Name = name;
            ChildNodes = childNodes ?? throw new ArgumentNullException(nameof(childNodes));
        }

        public static LibManParametersLibraryListDiffGenericNode Create(ILibManObject lmo, string itemName)
        {
            // If the object does not implement ILibManObject11, an empty dictionary is used, so
            // the node is created with no children.
            var children = (lmo as ILibManObject11)?.GetParameterValues(itemName) ?? new Dictionary<string, IExpression>();
            // Parameters are ordered by name, so both sides of a comparison list them in the same
            // order.
            var childNodes = children.OrderBy(x => x.Key).Select(x => LibManParameterDiffGenericNode.Create(x.Key, x.Value)).ToArray();
            var result = new LibManParametersLibraryListDiffGenericNode(itemName, childNodes);

            foreach (var child in childNodes)
                child.Parent = result;

            return result;
        }

        public string Name { get; }

        public LibManParameterDiffGenericNode[] ChildNodes { get; }
        IList<IDiffGenericNode> IDiffGenericNode.ChildNodes => ChildNodes;

        public IDiffGenericListNode Parent { get; set; }

        public Icon Icon => APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibManParametersLibraryListDiffGenericNode), @"PELTELOR.ElreVia.LibManEditor.Resources.ManagedLibrary.ico");

        /// <summary>
        /// Matching uses the library name, so the parameters of the same library on both sides are
        /// compared child by child.
        /// </summary>
        public bool EqualsFlat(IDiffGenericNode other) => other is LibManParametersLibraryListDiffGenericNode node && Name == node.Name;

        /// <summary>
        /// Deletions run before insertions. A parameter that appears in both sets therefore ends up
        /// with the inserted value. Inserted values are stored as the result of Duplicate() on the
        /// source expression, not as the source instance itself.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            if (obj is ILibManObject11 lmo)
            {
                var parameters = lmo.GetParameterValues(Name);

                foreach (var deletion in deletions.OfType<LibManParameterDiffGenericNode>())
                    parameters.Remove(deletion.Parameter);

                foreach (var insertion in insertions.OfType<LibManParameterDiffGenericNode>())
                    parameters[insertion.Parameter] = (IExpression)((_IExprement)insertion.ValueNode.Value).Duplicate();
            }
        }

        /// <summary>
        /// The parent list calls this when the whole library entry is deleted.
        /// </summary>
        public void RemoveAll(ILibManObject11 lmo)
        {
            lmo.GetParameterValues(Name).Clear();
        }

        /// <summary>
        /// The parent list calls this when the whole library entry is inserted. Each child's value
        /// is written under its parameter name and replaces any existing entry.
        /// </summary>
        public void AddAll(ILibManObject11 lmo)
        {
            var parameters = lmo.GetParameterValues(Name);

            foreach (var child in ChildNodes)
                parameters[child.Parameter] = (IExpression)((_IExprement)child.ValueNode.Value).Duplicate();
        }

        /// <summary>
        /// Sets a single parameter for this library. Objects that do not implement ILibManObject11
        /// are left unchanged.
        /// </summary>
        internal void AssignParameterValue(IObject modifiableObject, string parameter, IExpression value)
        {
            if (modifiableObject is ILibManObject11 lmo)
                lmo.GetParameterValues(Name)[parameter] = (IExpression)((_IExprement)value).Duplicate();
        }

        public string GetString() => Name;
    }
}
