/*
 * Forms the root diff node for library parameters, with one child per library that has parameter
 * values. Create asks the ILibManObject11 view for those library names, sorts them and builds a
 * LibManParametersLibraryListDiffGenericNode for each name. When the diff adds or removes whole
 * libraries, InsertAndDeleteFromList hands the work to the children: RemoveAll clears a library's
 * parameters and AddAll writes them.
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
    using PELTELOR.ElreVia.ObjectManager;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.Core.Objects;

    [System.Diagnostics.DebuggerDisplay("Parameters {ChildNodes.Length}")]
    public class LibManParametersListDiffGenericNode : IDiffGenericListNode
    {
        private LibManParametersListDiffGenericNode(LibManParametersLibraryListDiffGenericNode[] childNodes)
        {
            ChildNodes = childNodes ?? throw new ArgumentNullException(nameof(childNodes));
        }

        public static LibManParametersListDiffGenericNode Create(ILibManObject lmo)
        {
            // If the object does not implement ILibManObject11, the list is empty.
            var children = (lmo as ILibManObject11)?.GetAllLibrariesWithParameterValues() ?? Enumerable.Empty<string>();
            // Library names are sorted ordinally by default string ordering, so both sides of the
            // comparison line up.
            var childNodes = children.OrderBy(x => x).Select(x => LibManParametersLibraryListDiffGenericNode.Create(lmo, x)).ToArray();
            var result = new LibManParametersListDiffGenericNode(childNodes);

            foreach (var child in childNodes)
                child.Parent = result;

            return result;
        }

        public LibManParametersLibraryListDiffGenericNode[] ChildNodes { get; }
        IList<IDiffGenericNode> IDiffGenericNode.ChildNodes => ChildNodes;

        public Icon Icon => APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibManParametersListDiffGenericNode), @"PELTELOR.ElreVia.LibManEditor.Resources.VarParameter.ico");

        /// <summary>
        /// Any two parameter roots match, so only the library children can differ.
        /// </summary>
        public bool EqualsFlat(IDiffGenericNode other) => other is LibManParametersListDiffGenericNode;

        /// <summary>
        /// Deletions are applied first. A library that is both deleted and inserted therefore ends
        /// with the inserted parameter set. Objects that do not implement ILibManObject11 are left
        /// unchanged.
        /// </summary>
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            if (obj is ILibManObject11 lmo)
            {
                foreach (var deletion in deletions.OfType<LibManParametersLibraryListDiffGenericNode>())
                    deletion.RemoveAll(lmo);

                foreach (var insertion in insertions.OfType<LibManParametersLibraryListDiffGenericNode>())
                    insertion.AddAll(lmo);
            }
        }

        public string GetString() => Strings.Diff_ParametersNode;
    }
}
