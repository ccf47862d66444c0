/*
 * Builds the diff tree for a library manager object: a root node holds three children for
 * libraries, redirections and parameters, in that order. The library list node sorts its libraries
 * by name, builds one child per library and points each child's Parent back at itself. Flat
 * equality checks only the node type, so the nodes' contents take no part in it. When list
 * differences are applied, deleted libraries are removed by Id first, and then clones of the
 * inserted libraries are added.
 */
namespace PELTELOR.ElreVia.LibManEditor.GenericDiffNodes {

    using System;
    using System.Linq;
    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.ProjectCompare;
    using System.Collections.Generic;
    using System.Drawing;

    [System.Diagnostics.DebuggerDisplay("Libraries {ChildNodes.Length}")]
    public class LibraryItemListDiffGenericNode : _3S.ElreVia.ProjectCompare.IDiffGenericListNode {
        LibraryItemListDiffGenericNode(LibraryItemDiffGenericNode[] libraries) {
            ChildNodes = libraries ?? throw new System.ArgumentNullException(nameof(libraries));
        }

        public static LibraryItemListDiffGenericNode Create(ILibManItem[] libraries, ILibManObject lmo) {
            // Ordering by Name fixes the child order whatever order the array arrives in; an empty
            // array yields a list node with no children.
            var children = (from item in libraries orderby item.Name select LibraryItemDiffGenericNode.Create(item, lmo)).ToArray();
            var node = new LibraryItemListDiffGenericNode(children);
            // Parent is set only after the constructor, because the node must exist before its
            // children can reference it.
            foreach(var item in children) {
                item.Parent = node;
            }
            return node;
        }

        public LibraryItemDiffGenericNode[] ChildNodes { get; }

		System.Collections.Generic.IList<IDiffGenericNode> IDiffGenericNode.ChildNodes => ChildNodes;


		public System.Drawing.Icon Icon => APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryItemListDiffGenericNode), "PELTELOR.ElreVia.LibManEditor.Resources.LibManEditorSmall.ico");

        public bool EqualsFlat(IDiffGenericNode other) {
            // Any two library list nodes match at this level, whatever libraries they hold.
            return other is LibraryItemListDiffGenericNode;
        }

        public string GetString() {
            return Strings.Diff_LibrariesNode;
        }

		public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions) {
			// Objects that are not ILibManObject are left unchanged.
			if (obj is ILibManObject libMan) {
				var deletedLibraries = deletions
						.OfType<LibraryItemDiffGenericNode>();
				// Removals run before additions, so a library both deleted and inserted under the
				// same Id is removed and then added back as a clone.
				foreach (LibraryItemDiffGenericNode member in deletedLibraries) {
					libMan.Remove(member.Item.Id);
				}
				var insertedLibraries = insertions
						.OfType<LibraryItemDiffGenericNode>();
				foreach (LibraryItemDiffGenericNode member in insertedLibraries) {
					// Adding a clone means the target object does not hold the same item instance
					// as the diff node.
					libMan.Add(((ICloneable)member.Item).Clone() as ILibManItem);
				}
			}
		}
    }

    public class LibManDiffGenericNode : _3S.ElreVia.ProjectCompare.IDiffGenericNode {
        private LibManDiffGenericNode(params IDiffGenericNode[] childNodes) {
            ChildNodes = childNodes ?? throw new System.ArgumentNullException(nameof(childNodes));
        }

        public static LibManDiffGenericNode Create(PELTELOR.ElreVia.LibManObject.ILibManObject lmo) {
            var libraries = LibraryItemListDiffGenericNode.Create(lmo.GetAllLibraries(false), lmo);
            var lmRecords = LibManRedirectionsListDiffGenericNode.Create(lmo.GetRedirections());
            var libManParameters = LibManParametersListDiffGenericNode.Create(lmo);
            // The params constructor stores the three nodes in this order as ChildNodes.
            return new LibManDiffGenericNode(libraries, lmRecords, libManParameters);
        }

        public System.Collections.Generic.IList<IDiffGenericNode> ChildNodes { get; }

        public System.Drawing.Icon Icon => null;

        public bool EqualsFlat(IDiffGenericNode other) {
            return other is LibManDiffGenericNode;
        }

        public string GetString() {
            return Strings.Diff_LibManNode;
        }
    }
}
