using System.Drawing;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.UnitConversionObject;

namespace PELTELOR.ElreVia.UnitConversionEditor.UnitConversionCompare
{
    /// <summary>The base class for all DiffNodes</summary>
    internal abstract class UnitConversionDiffNodeBase : IDiffGenericNode, IDiffGenericNodeWithProvider {
        /// <summary>
        /// Children are kept in insertion order, which is the order shown in the tree.
        /// </summary>
        protected LList<IDiffGenericNode> _children = new LList<IDiffGenericNode>();
        private IDiffGenericContentProviderBase _provider;
        protected UnitConversionDiffNodeBase(IDiffGenericContentProviderBase provider) {
            _provider = provider;
        }

        #region  IDiffGenericNode stuff

        /// The child nodes to this node
        public IList<IDiffGenericNode> ChildNodes
        {
            get
            {
                return _children;
            }
        }

        /// The Icon distinguishing this type of node. Blank for all.
        public virtual Icon Icon
        {
            get
            {
                return null;
            }
        }

        /// Determines whether the node is equal to another node.
        public abstract bool EqualsFlat(IDiffGenericNode other);

        /// The string for displaying in the tree
        public abstract string GetString();

        #endregion // IDiffGenericNode stuff

        #region IDiffGenericNodeWithProvider stuff

        /// Adds a child to the node
        internal void AddChild(IDiffGenericNode node) {
            _children.Add(node);
        }

        
        public IDiffGenericContentProviderBase Provider {
            get {
                return _provider;
            }
        }
        #endregion // IDiffGenericNodeWithProvider stuff

    }

    /// Acts as the root node of the tree and is used as a target node for the list operations
    internal sealed class SentinelDiffNode : UnitConversionDiffNodeBase, IDiffGenericListNode
    {
        internal SentinelDiffNode(IDiffGenericContentProviderBase provider)
            : base(provider) { }

        /// <summary>
        /// The root never compares equal, so it is never treated as an unchanged node.
        /// </summary>
        public override bool EqualsFlat(IDiffGenericNode other) {
            return false;
        }

        public override string GetString() {
            // The root is never displayed, so asking it for text is an error.
            throw new System.InvalidOperationException("SentinelDiffNode must not be used for displaying to the user");
        }

        /// Insert and delete list's child nodes in the Object
        public void InsertAndDeleteFromList(IObject obj, IEnumerable<IDiffGenericListMemberNode> insertions, IEnumerable<IDiffGenericListMemberNode> deletions)
        {
            // Rebuilds the whole list: existing conversions are keyed by virtual index, deletions
            // are removed, insertions are added, and everything is written back in key order.
            IUnitConversionObject convObj = obj as IUnitConversionObject;
            
            if (convObj == null)
            {
                throw new System.ArgumentException("Wrong object type for UnitConversionObject");
            }
            // sort conversions by their position in their tree
            SortedList<int, IUnitConversionBase> virtIndex2Conversion = new SortedList<int, IUnitConversionBase>();
            InsertConversionsAtVirtualIndex(convObj, virtIndex2Conversion);

            // remove the children to deleted, as far as there were some in the object, and remove them from sorted list
            foreach (IDiffGenericListMemberNode delNode in deletions)
            {
                // Removing a key that is not present does nothing.
                virtIndex2Conversion.Remove(delNode.VirtualIndex);
            }

            // insert the new children (every child is a ConversionDiffNode
            foreach (IDiffGenericListMemberNode insNode in insertions)
            {
                ConversionDiffNode converNode = insNode as ConversionDiffNode;
                // SortedList.Add throws on a duplicate key. An insertion whose virtual index is
                // still occupied after the deletions fails here.
                virtIndex2Conversion.Add(insNode.VirtualIndex, converNode.Conversion);
            }

            // remove all old conversions
            while (convObj.ConversionList.Count > 0)
            {
                // Always removes the first entry by name until the list is empty. Conversions are
                // added back afterwards in key order.
                string name = convObj.ConversionList[0].ConversionName;
                convObj.RemoveConversion(name);
            }

            // insert conversions at new appropriate position
            foreach (IUnitConversionBase conv in virtIndex2Conversion.Values)
            {
                convObj.AddConversion(conv);
            }
        }

        // insert conversions into new data structure sorted by virtual index
        private void InsertConversionsAtVirtualIndex(IUnitConversionObject convObj, System.Collections.Generic.SortedList<int, IUnitConversionBase> virtIndex2Conversion)
        {
            foreach (IUnitConversionBase conv in convObj.ConversionList)
            {
                // Every conversion in the object must have a child node with the same
                // ConversionId, otherwise DeriveVirtualIndex throws.
                int key = DeriveVirtualIndex(conv);
                virtIndex2Conversion.Add(key, conv);
            }
        }

        // needed for deriving the entry order (before or after ) to keep when writing back conversions...
        private int DeriveVirtualIndex(IUnitConversionBase conv)
        {
            // Assumes every child of the root is a ConversionDiffNode.
            for (int i = 0; i < ChildNodes.Count; ++i)
            {
                ConversionDiffNode dif_node = ChildNodes[i] as ConversionDiffNode;
                if (dif_node.Conversion.ConversionId == conv.ConversionId)
                {
                    return dif_node.VirtualIndex;
                }
            }
            throw new System.InvalidOperationException("Unexpected Conversion for deriving virtual index");
        }
    }
}
